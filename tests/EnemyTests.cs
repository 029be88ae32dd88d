/*
 * Checks each enemy type's behaviour against the player. These are the slime's hop and contact
 * damage, the ranged slime's poison shot and retreat, and the skeleton's approach and swing. The
 * last test covers the Moveset rules that gate any move: a spawn delay, a global cooldown, and
 * dropping the current move on stun or death. Loops poll in small time steps up to a cap, so a
 * test fails rather than hanging if an event never comes.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class EnemyTests
{
    /// <summary>
    /// Straight-line distance, including height, so a leaping slime reads farther away.
    /// </summary>
    static float Distance(Character enemy) => Vector3.Distance(enemy.transform.position, Play.Player.position);

    [Fact]
    public void SlimeHopsToThePlayerAndHurtsOnContactOncePerDebounce()
    {
        Host host = Play.Floor(30);
        Character player = Play.Find<Character>("Player");
        Character slime = Play.Spawn(host, 0, Play.Player.position + new Vector3(5, 0, 0));
        float start = Distance(slime);
        host.Wait(0.3f);
        // For the first 0.3 s after spawning the slime stays still with no move chosen.
        Assert.Equal(start, Distance(slime), 1);
        Assert.Null(slime.GetComponent<Slime>().currentMove);
        float ground = slime.transform.position.y, top = ground;
        // Polls up to 5 s, recording the highest y, until the player has been hurt.
        for (int i = 0; i < 100 && player.health == 100; i++) { host.Wait(0.05f); top = Mathf.Max(top, slime.transform.position.y); }
        Assert.True(top > ground + 0.5f);
        Assert.Equal(92, player.health);
        host.Wait(0.7f);
        // Contact deals 8, and no second hit lands within the next 0.7 s.
        Assert.Equal(92, player.health);
        Assert.True(Distance(slime) < 2);
    }

    [Fact]
    public void ProjectileSlimeShootsPoisonWhenInRangeAndHopsAwayWhenNear()
    {
        Host host = Play.Floor(31);
        Character player = Play.Find<Character>("Player");
        Character slime = Play.Spawn(host, 1, Play.Player.position + new Vector3(8, 0, 0));
        var hop = slime.GetComponent<ProjectileSlimeMove>();
        for (int i = 0; i < 100 && player.health == 100; i++) host.Wait(0.05f);
        Assert.Equal(95, player.health);
        // The shot deals 5 and adds 3 poison stacks.
        Assert.Equal(3, player.currentPoison);
        for (int i = 0; i < 100 && !hop.isActive; i++) host.Wait(0.05f);
        Assert.Equal("MoveAway", hop.slimeThink);
        float near = Distance(slime);
        host.Wait(0.5f);
        // Once the player is near, the slime's hop is "MoveAway" and it gains more than 1 unit of
        // distance in 0.5 s.
        Assert.True(Distance(slime) > near + 1);
    }

    [Fact]
    public void SkeletonWalksUpAndSwingsHittingOncePerSwing()
    {
        Host host = Play.Floor(32);
        Character player = Play.Find<Character>("Player");
        Character skeleton = Play.Spawn(host, 2, Play.Player.position + new Vector3(10, 0, 0));
        var swing = skeleton.GetComponent<SkeletonSwordMelee>();
        host.Wait(1);
        Assert.True(Distance(skeleton) < 8);
        for (int i = 0; i < 100 && !swing.sword.activeSelf; i++) host.Wait(0.02f);
        // The swing starts only once the skeleton is within 3.2 units.
        Assert.True(Distance(skeleton) <= 3.2f);
        host.Wait(0.1f);
        Assert.Equal(90, player.health);
        // A swing hits once for 10 and cuts the skeleton's speed to 0.3 until it ends.
        Assert.Equal(0.3f, skeleton.moveSpeedMult, 3);
        for (int i = 0; i < 100 && swing.isActive; i++) host.Wait(0.02f);
        Assert.Equal(90, player.health);
        Assert.False(swing.sword.activeSelf);
        Assert.Equal(1, skeleton.moveSpeedMult, 3);
    }

    [Fact]
    public void MovesetWaitsForSpawnAndGlobalCooldownAndDropsTheMoveWhenStunnedOrDead()
    {
        Host host = Play.Floor(33);
        Character skeleton = Play.Spawn(host, 2, Play.Player.position + new Vector3(2, 0, 0));
        var brain = skeleton.GetComponent<MeleeSkeleton>();
        var swing = skeleton.GetComponent<SkeletonSwordMelee>();
        host.Wait(0.4f);
        // Even at 2 units, no swing starts in the first 0.4 s.
        Assert.False(swing.isActive);
        for (int i = 0; i < 100 && !swing.isActive; i++) host.Wait(0.02f);
        Assert.Same(swing, brain.currentMove);
        skeleton.ProcessEvent(new HealthEvent { postureDamage = 100, noIFrame = true });
        host.Wait(0.05f);
        Assert.Null(brain.currentMove);
        Assert.False(swing.isActive);
        // Posture stun clears the current move and leaves a global cooldown between 0.2 and 0.4.
        Assert.InRange(brain.currentGlobalCD, 0.2f, 0.4f);
        host.Wait(1);
        Assert.False(swing.isActive);
        // Clearing posture ends the stun, so the skeleton can swing again.
        skeleton.currentPosture = 0;
        for (int i = 0; i < 100 && !swing.isActive; i++) host.Wait(0.02f);
        Assert.True(swing.isActive);
        skeleton.Kill();
        host.Wait(0.05f);
        Assert.Null(brain.currentMove);
        Assert.False(swing.sword.activeSelf);
    }
}
