using System;
using UnityEngine;

/// <summary>Starts the host as a user does and reaches into the loaded scene.</summary>
public static class Play
{
    public static Host Title()
    {
        PlayerPrefs.DeleteAll();
        return new Host();
    }

    /// <summary>From the title: Play with this seed, then wait for floor 1 to load and start.</summary>
    public static Host Floor(int seed)
    {
        Host host = Title();
        host.Run("seed " + seed);
        host.Run("click Play");
        host.Wait(1.2f);
        return host;
    }

    public static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

    public static Transform Player => GameObject.Find("Player").transform;

    /// <summary>Holds Move toward the point (the camera looks north) until the condition holds, then lets go.</summary>
    public static void WalkTo(Host host, Vector3 point, System.Func<bool> until, float seconds = 10)
    {
        for (float t = 0; t < seconds && !until(); t += 0.05f)
        {
            Vector3 to = point - Player.position;
            host.Run(FormattableString.Invariant($"press Move {to.x / to.magnitude} {to.z / to.magnitude}"));
            host.Wait(0.05f);
        }
        host.Run("press Move 0 0");
    }

    /// <summary>Spawns an enemy kind of the floor (0 slime, 1 projectile slime, 2 skeleton) as a room does.</summary>
    public static Character Spawn(Host host, int kind, Vector3 at)
    {
        GameObject enemy = UnityEngine.Object.Instantiate(Find<LevelGeneration>("Tilemap").enemies[kind], at, Quaternion.identity);
        host.Wait(0.02f);
        return enemy.GetComponent<Character>();
    }

    public static GameObject Rune(int index) => Find<LevelGeneration>("Tilemap").chests[0].GetComponent<Chest>().runeChances[index].item;

    /// <summary>Drops a mask (0 fire, 1 bomb, 2 punch, 3 laser, 4 deflect) beside the player and takes it with Interact.</summary>
    public static Mask TakeMask(Host host, int index, int potency = 100)
    {
        Mask mask = UnityEngine.Object.Instantiate(Find<MaskHandler>("Player").masks[index], Player.position + new Vector3(1, 0, 0), Quaternion.identity).GetComponent<Mask>();
        mask.SetPotency(potency);
        host.Wait(0.05f);
        host.Run("press Interact");
        host.Wait(0.05f);
        return Find<MaskHandler>("Player").mask;
    }

    public static Vector3 Centre(Room room) => LevelGeneration.TilePosToWorld((Vector3)room.position + (Vector3)room.rect.size / 2 - new Vector3(0.5f, 0.5f), -4);
}
