/*
 * Plays each mask ability through a Host that takes scripted input commands and advances time in
 * given steps, then checks the ability's effects on the player, enemies and HUD. Every test starts
 * from Wearing, which turns the player toward +x and gives a mask by index. Enemies are spawned at
 * offsets along x, and where a target must stay put its BaseEnemy component is disabled. The
 * expected numbers are fixed contracts of each ability: 15 fireball damage, 20 bomb damage, 12
 * punch damage and so on.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class AbilityTests
{
    /// <summary>Floor 1 with the player facing east (the mouse on the right) wearing the given mask.</summary>
    static Host Wearing(int mask, out Mask worn)
    {
        Host host = Play.Floor(20 + mask);
        host.Run("mouse 1800 540");
        // The one-second wait lets the player turn toward the mouse before the mask is taken,
        // since every ability below is asserted along +x.
        host.Wait(1);
        worn = Play.TakeMask(host, mask);
        return host;
    }

    [Fact]
    public void FireballFliesAlongTheFacingAndSlowsThePlayerWhileCast()
    {
        Host host = Wearing(0, out Mask mask);
        Character player = Play.Find<Character>("Player");
        Character enemy = Play.Spawn(host, 2, Play.Player.position + new Vector3(6, 0, 0));
        // With BaseEnemy off, the target stays 6 units out on the fireball's path.
        enemy.GetComponent<BaseEnemy>().enabled = false;
        float health = enemy.health;
        Object.Instantiate(Play.Find<MaskHandler>("Player").masks[1], Play.Player.position + new Vector3(0, 0, 8), Quaternion.identity);
        host.Run("press Ability");
        Assert.True(mask.activeAbility.isActive);
        // While the cast is active, the player moves at 0.4 of normal speed. The multiplier is
        // back to 1 by 0.7 s.
        Assert.Equal(0.4f, player.moveSpeedMult, 3);
        // Single also proves that exactly one projectile was spawned. An x speed above 9.9 shows
        // that it flies along the facing.
        Assert.True(Object.FindObjectsByType<Projectile>().Single().GetComponent<Rigidbody>().linearVelocity.x > 9.9f);
        host.Wait(0.7f);
        Assert.Equal(1f, player.moveSpeedMult, 3);
        Assert.Equal(health - 15, enemy.health, 3);
        Assert.True(player.maskAbilityCooldown > 0);
        // The HUD mask group dims to 0.3 while the cooldown runs, and is back at 1 once it ends.
        Assert.Equal(0.3f, Play.Find<UiManager>("HUD").maskGroup.alpha);
        // This press comes while maskAbilityCooldown is above zero, so the ability stays inactive.
        host.Run("press Ability");
        Assert.False(mask.activeAbility.isActive);
        host.Wait(0.8f);
        Assert.Equal(1f, Play.Find<UiManager>("HUD").maskGroup.alpha);
        player.maskAbilityCooldown = 1;
        // With the equipped mask's speedMult at 2, the cooldown runs at twice real time: 1 - 0.25
        // × 2 = 0.5 after 0.25 s.
        Inventory.equippedMask.speedMult = 2;
        host.Wait(0.25f);
        Assert.Equal(0.5f, player.maskAbilityCooldown, 1);
    }

    [Fact]
    public void BombFuseSinksThenTheExplosionHitsEachCharacterOnce()
    {
        Host host = Wearing(1, out Mask mask);
        Character player = Play.Find<Character>("Player");
        Character enemy = Play.Spawn(host, 2, Play.Player.position + new Vector3(2, 0, 0));
        enemy.GetComponent<BaseEnemy>().enabled = false;
        float health = enemy.health;
        host.Run("press Ability");
        BombFuse fuse = Object.FindObjectsByType<BombFuse>().Single();
        host.Wait(1);
        // After one second the fuse has sunk to a local height between 0.6 and 0.8, and the enemy
        // 2 units away is still untouched.
        Assert.InRange(fuse.transform.localPosition.y, 0.6f, 0.8f);
        Assert.Equal(health, enemy.health);
        host.Wait(2);
        // Unity's bool conversion on an Object is false once it is destroyed, so this asserts that
        // the fuse is gone after the blast.
        Assert.False(fuse);
        Assert.Equal(health - 20, enemy.health, 3);
        // The blast takes exactly 20 from the enemy, not one hit per overlap, and leaves the
        // player who threw it at full health.
        Assert.Equal(100, player.health);
    }

    [Fact]
    public void PunchHitsEachEnemyOnceWithKnockbackAndSlowsTurning()
    {
        Host host = Wearing(2, out Mask mask);
        Player player = Play.Find<Player>("Player");
        Character enemy = Play.Spawn(host, 2, Play.Player.position + new Vector3(2, 0, 0));
        float health = enemy.health;
        host.Run("press Ability");
        // During the punch, slerpMult drops to 0.3, so the player turns more slowly.
        Assert.Equal(0.3f, player.slerpMult, 3);
        host.Wait(0.05f);
        Assert.Equal(health - 12, enemy.health, 3);
        Assert.True(enemy.GetComponent<Rigidbody>().linearVelocity.x > 5);
        host.Wait(1.2f);
        // Health is still 12 down after another 1.2 s, which proves a single punch hits each enemy
        // only once.
        Assert.Equal(health - 12, enemy.health, 3);
        Assert.Equal(1f, player.slerpMult, 3);
        Assert.False(mask.activeAbility.isActive);
    }

    [Fact]
    public void LaserChargesThenBurnsEnemiesInItsBeamAndEndsTheAbility()
    {
        Host host = Wearing(3, out Mask mask);
        Player player = Play.Find<Player>("Player");
        Character enemy = Play.Spawn(host, 0, Play.Player.position + Play.Player.forward * 5);
        enemy.GetComponent<BaseEnemy>().enabled = false;
        float health = enemy.health;
        host.Run("press Ability");
        // noDodge is 1 from the press until the beam ends, when it returns to 0.
        Assert.Equal(1, player.noDodge);
        Assert.Single(Object.FindObjectsByType<ChargeUp>());
        host.Wait(0.5f);
        // The first half second of the charge deals no damage. The LaserShoot beam appears and
        // burns the enemy only by the one-second mark.
        Assert.Equal(health, enemy.health);
        host.Wait(0.5f);
        Assert.Single(Object.FindObjectsByType<LaserShoot>());
        Assert.True(enemy.health < health);
        host.Wait(1.5f);
        // By 2.5 s after the press the beam is gone and the ability has ended.
        Assert.Empty(Object.FindObjectsByType<LaserShoot>());
        Assert.False(mask.activeAbility.isActive);
        Assert.Equal(0, player.noDodge);
    }

    [Fact]
    public void DeflectTurnsEnemyShotsAndLeapingSlimesBack()
    {
        Host host = Wearing(4, out Mask mask);
        // Uses the same bullet prefab that the level's second enemy type fires.
        GameObject bullet = Play.Find<LevelGeneration>("Tilemap").enemies[1].GetComponent<ProjectileSlimeShoot>().bullet;
        Projectile shot = Object.Instantiate(bullet, Play.Player.position + new Vector3(4, 0, 0), Quaternion.identity).GetComponent<Projectile>();
        shot.GetComponent<Rigidbody>().linearVelocity = new Vector3(-10, 0, 0);
        host.Run("press Ability");
        host.Wait(0.3f);
        Assert.Equal("Player", shot.user);
        // Deflection makes the shot the player's own and turns its velocity round, doubled: -10 on
        // x becomes 20.
        Assert.Equal(20, shot.GetComponent<Rigidbody>().linearVelocity.x, 1);

        host.Wait(1);
        Character slime = Play.Spawn(host, 0, Play.Player.position + new Vector3(3.5f, 0, 0));
        var hop = slime.GetComponent<SlimeMove>();
        // Polls in 0.01 s steps, up to 200 times (2 s), until the slime's hop is active with its
        // NavMeshAgent off, that is, mid-leap. Deflect is then pressed at that moment.
        for (int i = 0; i < 200 && !(hop.isActive && !slime.GetComponent<NavMeshAgent>().enabled); i++) host.Wait(0.01f);
        host.Run("press Ability");
        host.Wait(0.5f);
        Assert.True(hop.wasDeflected);
        // A deflected leap costs the slime 10 health.
        Assert.Equal(slime.maxHealth - 10, slime.health, 3);
    }
}
