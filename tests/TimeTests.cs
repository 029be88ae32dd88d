/*
 * Checks the time manager on an empty scene: pausing freezes time and shows the cursor, and a
 * timed HitStop slows time to 15% until it expires.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class TimeTests
{
    [Fact]
    public void PauseFreezesTimeAndHitStopRunsAtFifteenPercentForItsUnscaledLifetime()
    {
        SceneManager.Register("Empty", () => { });
        SceneManager.LoadScene("Empty");
        Engine.Tick(0.01f);
        var manager = new GameObject("TimeManager").AddComponent<TimeManager>();
        Engine.Tick(0.01f);

        manager.isPaused = true;
        Engine.Tick(0.01f);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Cursor.visible);

        manager.isPaused = false;
        // HitStop lasts 0.1 unscaled seconds, so it still applies at 0.05 and is gone after 0.15.
        // Other has no lifetime given and remains.
        manager.AddMod("HitStop", 0.1f);
        manager.AddMod("Other");
        Engine.Tick(0.05f);
        Assert.Equal(0.15f, Time.timeScale);
        Assert.False(Cursor.visible);
        Engine.Tick(0.05f);
        Engine.Tick(0.05f);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("Other", Assert.Single(manager.timeMods).modType);
    }
}
