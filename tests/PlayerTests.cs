/*
 * Drives the player on seeded floors through the test host to check walking speed and camera
 * follow, dodge timing and damage cancelling, sword hits and cooldowns, and which nearby pickup is
 * shown and taken.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class PlayerTests
{
    [Fact]
    public void MoveWalksAtMoveSpeedAndTheCamerasFollowWhileThePlayerFacesTheMouse()
    {
        Host host = Play.Floor(1);
        var player = Play.Find<Player>("Player");
        var body = player.GetComponent<Rigidbody>();
        // The mouse on the right of the screen makes the player face +x.
        host.Run("mouse 1800 540");
        host.Run("press Move 1 0");
        host.Wait(1);
        // Walk speed is 10 units per second with no mask.
        Assert.Equal(10f, body.linearVelocity.magnitude, 2);
        Assert.Equal(25f, player.transform.position.x, 0);
        Assert.True(player.walkingPart.isPlaying);
        Assert.True(player.transform.forward.x > 0.9f);
        // The map camera tracks the player's x exactly.
        Assert.Equal(player.transform.position.x, player.mapCam.transform.position.x, 3);
        Assert.True(GameObject.Find("CameraRig").transform.position.x > 20);
        host.Run("press Move 0 0");
        host.Wait(0.1f);
        Assert.False(player.walkingPart.isPlaying);

        // An equipped speedMult of 1.5 scales the walk to 10 × 1.5 = 15.
        Inventory.equippedMask = new StoredMaskData { speedMult = 1.5f };
        host.Run("press Move 0 1");
        host.Wait(0.5f);
        Assert.Equal(15f, body.linearVelocity.z, 2);

        host.Run("press Move 1 1");
        host.Wait(2);
        Assert.Equal(28.5f, player.transform.position.x, 1);
        host.Run("press Move -1 1");
        host.Wait(1.5f);
        Assert.True(player.transform.position.x < 19);
        // Once z is held at 28.5, x keeps changing under the second diagonal input.
        Assert.Equal(28.5f, player.transform.position.z, 0.1f);
    }

    [Fact]
    public void DodgeDashesCancelsDamageThenCoolsDown()
    {
        Host host = Play.Floor(2);
        var player = Play.Find<Player>("Player");
        var character = player.GetComponent<Character>();
        // Dodging with no move input dashes at 15 along the (-0.71, -0.71) diagonal, about -10.65
        // on each axis.
        host.Run("press Dodge");
        host.Wait(0.1f);
        Assert.True(player.isDodging);
        Vector3 v = player.GetComponent<Rigidbody>().linearVelocity;
        Assert.Equal(-0.71f * 15, v.x, 2);
        Assert.Equal(-0.71f * 15, v.z, 2);
        // A hit during the dash is cancelled with reason Dodge, and health stays at 100.
        HealthEvent hit = character.ProcessEvent(new HealthEvent { healthDamage = 10 });
        Assert.Equal("Dodge", hit.cancelReason);
        Assert.Equal(100, character.health);
        host.Wait(0.02f);
        // A floating Dodge text appears a frame later.
        Assert.Contains(Object.FindObjectsByType<TextMeshPro>(), t => t.text == "Dodge");
        host.Wait(0.5f);
        Assert.False(player.isDodging);
        // By 0.6 seconds the dash is over and the cooldown has begun. A press now is ignored, and
        // the cooldown clears 0.5 seconds later.
        Assert.True(player.onDodgeCooldown);
        host.Run("press Dodge");
        Assert.False(player.isDodging);
        host.Wait(0.5f);
        Assert.False(player.onDodgeCooldown);

        host.Run("press Attack");
        // Dodge is refused while an attack is active.
        host.Run("press Dodge");
        Assert.False(player.isDodging);
    }

    [Fact]
    public void SwordHitsEachEnemyInItsBoxOncePerSwingThenCoolsDown()
    {
        Host host = Play.Floor(3);
        var melee = Play.Find<MeleeHandler>("Player");
        var character = melee.GetComponent<Character>();
        Transform player = melee.transform;
        // The slime is spawned 1.5 units ahead, inside the sword's box.
        Character enemy = Play.Spawn(host, 0, player.position + player.forward * 1.5f);
        float health = enemy.health;
        host.Run("press Attack");
        Assert.True(melee.isActivated);
        // Swinging cuts move speed to 0.6× and parents the sword to the weapon model holder.
        Assert.Equal(0.6f, character.moveSpeedMult, 3);
        Assert.Same(melee.weaponModelParent.transform, melee.activeWeapon.GetComponent<Sword>().parentTransform);
        host.Wait(0.1f);
        // One hit of 10 damage, a single health event and the swordhit sound.
        Assert.Equal(health - 10, enemy.health, 3);
        Assert.Single(enemy.pastHealthEvents);
        Assert.Contains(player.gameObject.GetComponents<AudioSource>(), s => s.clip.name == "swordhit");
        Assert.Single(melee.weaponModelParent.transform.Cast<Transform>());
        host.Wait(0.6f);
        // After 0.6 more seconds the enemy was not hit again. The swing has ended, speed is back
        // to 1 and the model is removed.
        Assert.Equal(health - 10, enemy.health, 3);
        Assert.False(melee.isActivated);
        Assert.Equal(1f, character.moveSpeedMult, 3);
        Assert.Empty(melee.weaponModelParent.transform.Cast<Transform>());
        host.Run("press Attack");
        // The cooldown blocks an immediate second swing.
        Assert.False(melee.isActivated);
        host.Wait(0.5f);
        host.Run("press Pause");
        // While paused, Attack is ignored even after the cooldown.
        host.Run("press Attack");
        Assert.False(melee.isActivated);
        host.Run("press Pause");
        host.Wait(0.1f);
        host.Run("press Attack");
        Assert.True(melee.isActivated);
    }

    [Fact]
    public void OnlyTheNearestInteractableInReachIsShownAndUsed()
    {
        Host host = Play.Floor(4);
        Transform player = Play.Player;
        // Might is 2 units away and Guard is 4, so only Might is shown.
        Rune might = Object.Instantiate(Play.Rune(0), player.position + new Vector3(2, 0, 0), Quaternion.identity).GetComponent<Rune>();
        Object.Instantiate(Play.Rune(1), player.position + new Vector3(0, 0, 4), Quaternion.identity);
        host.Wait(0.1f);
        Assert.Equal("Rune of Might", Play.Find<TMP_Text>("MaskName").text);
        Play.Find<Canvas>("HUD").scaleFactor = 2;
        host.Wait(0.05f);
        Vector3 at = Camera.main.WorldToScreenPoint(might.transform.position + might.hudOffset);
        // The prompt's anchored x is the offset from screen centre halved for the HUD scale of 2.
        Assert.Equal((at.x - Screen.width / 2f) / 2, Play.Find<RectTransform>("MaskHUD").anchoredPosition.x, 1);
        Interaction used = might.GetComponent<Interaction>();
        host.Run("press Pause");
        // While paused, Interact takes nothing and the pickup HUD is hidden.
        host.Run("press Interact");
        host.Wait(0.1f);
        Assert.Empty(Inventory.runes);
        Assert.Null(GameObject.Find("MaskHUD"));
        host.Run("press Pause");
        host.Wait(0.1f);
        host.Run("press Interact");
        host.Wait(0.1f);
        Assert.Equal("Rune of Might", Inventory.runes.Single().name);
        // With Might taken, the next nearest pickup, Guard, is shown as Uncommon.
        Assert.Equal("Rune of Guard", Play.Find<TMP_Text>("MaskName").text);
        Assert.Equal("Uncommon", Play.Find<TMP_Text>("Potency").text);
        host.Run("press Interact");
        // The taken rune's Interaction counted a single use, and the later press did not add to
        // it.
        Assert.Equal(1, used.timesInteracted);
    }
}
