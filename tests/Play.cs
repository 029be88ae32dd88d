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
}
