/*
 * Checks the rules of Character.ProcessEvent and everything that follows from damage. This covers
 * floating numbers, hit stop through Time.timeScale, HUD updates, posture stun, knockback
 * direction, mask attack and defense multipliers, poison stacks, death, heart drops, and the
 * player's death flow back to the title scene. Each test starts a floor through Play.Floor, sets
 * fields directly to reach the state it needs, and advances time with host.Wait.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class CombatTests
{
    /// <summary>
    /// cancelReason starts as the empty string, so reading back "" means the event was accepted.
    /// </summary>
    static HealthEvent Damage(float amount, Character dealer = null) => new HealthEvent { healthDamage = amount, dealer = dealer, cancelReason = "" };

    [Fact]
    public void PlayerHitShowsNumbersStopsTimeAndUpdatesTheHud()
    {
        Host host = Play.Floor(8);
        var player = Play.Find<Character>("Player");
        var ui = Play.Find<UiManager>("HUD");
        Character slime = Play.Spawn(host, 0, new Vector3(60, -4, 60));
        Assert.Equal("", player.ProcessEvent(Damage(10, slime)).cancelReason);
        // The player starts at 100, so 10 damage leaves the slider at 0.9.
        Assert.Equal(0.9f, ui.hpSlider.value, 3);
        Assert.False(ui.fullHeart.activeSelf);
        host.Wait(0.02f);
        // Shortly after a hit, time slows to 0.15, and it is back to 1 by 1.5 s later.
        Assert.Equal(0.15f, Time.timeScale);
        TextMeshPro number = Object.FindObjectsByType<TextMeshPro>().Single(t => t.text == "-10");
        Assert.Equal((1f, 0f, 0f), (number.color.r, number.color.g, number.color.b));
        // A second hit inside the hit i-frame is cancelled with "HitIFrame".
        Assert.Equal("HitIFrame", player.ProcessEvent(Damage(10, slime)).cancelReason);
        // A negative healthDamage heals (90 + 5 = 95) and is not blocked by the i-frame. Its
        // number is shown without red.
        player.ProcessEvent(Damage(-5));
        Assert.Equal(95, player.health);
        host.Wait(0.02f);
        Assert.Equal(0f, Object.FindObjectsByType<TextMeshPro>().Single(t => t.text == "+5").color.r);
        host.Wait(1.5f);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(number);
        player.ProcessEvent(Damage(80, slime));
        host.Wait(0.5f);
        // 95 - 80 leaves the player at 15, and at that health the screen border tint becomes
        // visible.
        Assert.True(ui.borderTint.color.a > 0);
    }

    [Fact]
    public void ProcessEventRules()
    {
        Host host = Play.Floor(9);
        Character a = Play.Spawn(host, 2, Play.Player.position + Play.Player.forward), b = Play.Spawn(host, 2, new Vector3(80, -4, 60));
        a.GetComponent<BaseEnemy>().enabled = false;
        // DodgeMod cancels the whole event, so neither health nor posture changes.
        a.healthMods.Add(new DodgeMod());
        HealthEvent cancelled = a.ProcessEvent(new HealthEvent { healthDamage = 5, postureDamage = 100 });
        Assert.Equal("Dodge", cancelled.cancelReason);
        Assert.Equal(a.maxHealth, a.health);
        Assert.Equal(0, a.currentPosture);
        a.healthMods.Clear();

        host.Run("press Attack");
        host.Wait(1.15f);
        // The first player swing does not stun. The second, 1.15 s later, does, and the stun ends
        // between 3.55 and 4.15 s after it.
        Assert.False(a.isPostureStunned);
        host.Run("press Attack");
        host.Wait(0.05f);
        Assert.True(a.isPostureStunned);
        host.Wait(3.5f);
        Assert.True(a.isPostureStunned);
        host.Wait(0.6f);
        Assert.False(a.isPostureStunned);

        b.transform.rotation = Quaternion.Euler(0, 90, 0);
        a.GetComponent<Rigidbody>().mass = 4;
        // b faces +x after the 90° turn, so a (0, 0, 3) knockback relative to the dealer pushes a
        // along +x with no z.
        a.ProcessEvent(new HealthEvent { knockback = new Knockback { vector = new Vector3(0, 0, 3), relativeTo = KnockbackRelative.RelativeToDealer }, dealer = b, noIFrame = true });
        host.Wait(0.04f);
        Assert.InRange(a.GetComponent<Rigidbody>().linearVelocity.x, 2.5f, 3);
        Assert.Equal(0, a.GetComponent<Rigidbody>().linearVelocity.z, 3);

        Inventory.equippedMask = new StoredMaskData { attackMult = 2, defenseMult = 4 };
        var player = Play.Find<Character>("Player");
        a.health = a.maxHealth;
        a.ProcessEvent(Damage(5, player));
        // attackMult 2 doubles the player's outgoing damage: 5 becomes 10.
        Assert.Equal(a.maxHealth - 10, a.health, 3);
        player.ProcessEvent(Damage(8, a));
        // defenseMult 4 divides the damage the player takes: 8 / 4 = 2, so 100 becomes 98.
        Assert.Equal(98, player.health, 3);

        b.Kill();
        Assert.Equal("Dead", b.ProcessEvent(Damage(1)).cancelReason);
        // A dead target cancels with "Dead", and a dead dealer cancels with "DealerDead".
        Assert.Equal("DealerDead", player.ProcessEvent(Damage(1, b)).cancelReason);
    }

    [Fact]
    public void PoisonedShotAddsStacksThatTickButNeverKill()
    {
        Host host = Play.Floor(10);
        var player = Play.Find<Character>("Player");
        var ui = Play.Find<UiManager>("HUD");
        player.health = 14;
        GameObject bullet = Play.Find<LevelGeneration>("Tilemap").enemies[1].GetComponent<ProjectileSlimeShoot>().bullet;
        Object.Instantiate(bullet, player.transform.position + new Vector3(3, 0, 0), Quaternion.identity).GetComponent<Rigidbody>().linearVelocity = new Vector3(-10, 0, 0);
        host.Wait(0.4f);
        // The poisoned shot deals 5 (14 to 9) and adds 3 stacks.
        Assert.Equal(9, player.health);
        Assert.Equal(3, player.currentPoison);
        host.Wait(1);
        // A second later health has dropped by 2 more to 7, and the heart sprite switches to its
        // poisoned form.
        Assert.Equal(7, player.health);
        Assert.Same(ui.hearts[1], ui.heart.sprite);
        host.Wait(3);
        // After the remaining ticks, health is at 3 with no stacks left and the player is still
        // alive.
        Assert.Equal(3, player.health);
        Assert.Equal(0, player.currentPoison);
        Assert.True(player.isAlive);
        Assert.Same(ui.hearts[0], ui.heart.sprite);
    }

    [Fact]
    public void EnemyDiesOnceAndMayDropAHeartThatHealsOnce()
    {
        Host host = Play.Floor(12);
        var player = Play.Find<Character>("Player");
        player.health = 50;
        Character enemy = Play.Spawn(host, 0, player.transform.position + new Vector3(4, 0, 0));
        // A 100 drop chance makes the heart drop certain for this test.
        enemy.dropHeartChance = 100;
        Room.enemiesAlive = 1;
        enemy.Kill();
        // The second Kill is ignored: kills and enemiesAlive each change only once.
        enemy.Kill();
        Assert.Equal(1, LevelGeneration.playerKills);
        Assert.Equal(0, Room.enemiesAlive);
        Heart heart = Object.FindObjectsByType<Heart>().Single();
        // The heart sits 1.35 above the floor height of -5.
        Assert.Equal(-5 + 1.35f, heart.transform.position.y, 2);
        host.Wait(3.6f);
        Assert.False(enemy);
        host.Wait(0.6f);
        // The heart does not heal until the player touches it. The pickup then heals between 8 and
        // 15.
        Assert.Equal(50, player.health);
        Play.WalkTo(host, heart.transform.position, () => !heart);
        Assert.InRange(player.health, 58, 65);

        Character other = Play.Spawn(host, 0, player.transform.position + new Vector3(6, 0, 0));
        // InstantDestroy removes the body within 0.02 s instead of after the 3.6 s delay seen
        // above.
        other.deathType = DeathType.InstantDestroy;
        other.Kill();
        host.Wait(0.02f);
        Assert.False(other);
    }

    [Fact]
    public void PlayerDeathSavesTheRecordsAndReturnsToTitle()
    {
        Host host = Play.Floor(13);
        LevelGeneration.playerKills = 1;
        Room.enemiesAlive = 1;
        host.Run("key LeftShift+K");
        Assert.False(Play.Find<Character>("Player").isAlive);
        // Player death leaves enemiesAlive untouched.
        Assert.Equal(1, Room.enemiesAlive);
        Assert.Equal(1, PlayerPrefs.GetInt("HighestLayer"));
        Assert.Equal(1, PlayerPrefs.GetInt("HighestKills"));
        host.Wait(5);
        // The layer and kill count come from the records saved at death.
        Assert.Equal("Survived to Layer 1 with 1 Kill.", Play.Find<TMP_Text>("LayerDeath").text);
        Assert.True(Play.Find<Image>("GameFade").color.a > 0.8f);
        host.Wait(6);
        Assert.Equal("Title", SceneManager.GetActiveScene().name);

        host.Run("click Play");
        host.Wait(1.2f);
        Play.Player.position += new Vector3(1, 0, 0);
        host.Run("key LeftShift+P");
        host.Wait(0.1f);
        // After Play is clicked and the player is moved 1 unit, LeftShift+P brings x back to 15.
        Assert.Equal(15, Play.Player.position.x, 2);
    }
}
