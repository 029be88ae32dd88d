/*
 * Runs the title, credits and pause scenes through the test host. Each test starts from cleared
 * PlayerPrefs. The tests check when the record labels appear, what Play resets, the Delete key,
 * wrapping of credit slides, and pause toggling, refusal and exit.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests
{
    [Fact]
    public void TitleShowsRecordsOnlyWhenSetAndPlayResetsTheRunOnce()
    {
        Host host = Play.Title();
        // With no records saved, the layer label is absent.
        Assert.Null(GameObject.Find("LayerText"));
        Assert.Equal(384, Play.Find<MenuUiUpdate>("MenuUiUpdate").gameplayTexture.width);
        float yaw = GameObject.Find("CameraRig").transform.localEulerAngles.y;
        host.Wait(1);
        // A second of play must turn the camera rig on the title screen.
        Assert.NotEqual(yaw, GameObject.Find("CameraRig").transform.localEulerAngles.y);

        PlayerPrefs.SetInt("HighestLayer", 3);
        // A kill record of 0 still counts as set and is shown.
        PlayerPrefs.SetInt("HighestKills", 0);
        // Reloading the title lets the labels read the new records.
        host.Run("scene Title");
        Assert.Equal("Highest Layer: 3", Play.Find<TMP_Text>("LayerText").text);
        Assert.Equal("Highest Kills: 0", Play.Find<TMP_Text>("KillText").text);

        // Stale run state is planted so that Play can be seen clearing it.
        Inventory.runes.Add(new RuneData { name = "Old" });
        LevelGeneration.floor = 4;
        LevelGeneration.playerKills = 9;
        host.Run("click Play");
        // Credits clicked during the Play transition must not win. The scene is still Title at 0.5
        // seconds and SampleScene by 1.1.
        host.Run("click Credits");
        host.Wait(0.5f);
        Assert.Equal("Title", SceneManager.GetActiveScene().name);
        host.Wait(0.6f);
        Assert.Equal("SampleScene", SceneManager.GetActiveScene().name);
        host.Wait(0.1f);
        // Entering the game resets the floor to 1, kills to 0 and empties the rune list.
        Assert.Equal(1, LevelGeneration.floor);
        Assert.Equal(0, LevelGeneration.playerKills);
        Assert.Empty(Inventory.runes);
    }

    [Fact]
    public void DeleteKeySetsTheRecordsBack()
    {
        Host host = Play.Title();
        PlayerPrefs.SetInt("HighestLayer", 2);
        host.Run("scene Title");
        host.Run("key Delete");
        host.Wait(0.1f);
        // The default of 5 proves both keys exist and now hold -1, not that they were removed.
        Assert.Equal(-1, PlayerPrefs.GetInt("HighestLayer", 5));
        Assert.Equal(-1, PlayerPrefs.GetInt("HighestKills", 5));
        // A record of -1 hides the label just as no record does.
        Assert.Null(GameObject.Find("LayerText"));
    }
}

public class CreditsAndPauseTests
{
    [Fact]
    public void CreditsStepThroughTheSlidesWrappingAtBothEnds()
    {
        Host host = Play.Title();
        host.Run("click wordle");
        // Clicking the wordle object removes it from the scene.
        Assert.Null(GameObject.Find("wordle"));
        host.Run("click Credits");
        host.Wait(0.05f);
        Assert.Equal("Credits", SceneManager.GetActiveScene().name);
        var slides = Play.Find<Credits>("Credits").slides;
        // Four slides, with only the first shown at start.
        Assert.Equal(new[] { true, false, false, false }, slides.Select(s => s.activeSelf));
        host.Run("click Right");
        Assert.Equal(new[] { false, true, false, false }, slides.Select(s => s.activeSelf));
        // Clicking an arrow plays the click clip through the AudioManager's sources.
        Assert.Contains(GameObject.Find("AudioManager").GetComponents<AudioSource>(), s => s.clip.name == "click");
        host.Run("click Left");
        // Two steps left from slide 1 wrap from 0 to the last slide, 3.
        host.Run("click Left");
        Assert.Equal(new[] { false, false, false, true }, slides.Select(s => s.activeSelf));
        // Right from the last slide wraps back to the first.
        host.Run("click Right");
        Assert.True(slides[0].activeSelf);
        host.Run("click Menu");
        Assert.Equal("Title", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void PauseTogglesTheMenuAndStopsTimeUnlessRefused()
    {
        Host host = Play.Floor(40);
        var time = Play.Find<TimeManager>("TimeManager");
        // Pause sets isPaused and stops time.
        host.Run("press Pause");
        Assert.True(time.isPaused);
        Assert.Equal(0, Time.timeScale);
        host.Run("click Resume");
        Assert.False(time.isPaused);
        // Resume unpauses and removes the pause menu.
        Assert.Null(GameObject.Find("PauseMenu"));
        host.Run("press Pause");
        // A second press toggles the pause back off and restores time scale 1.
        host.Run("press Pause");
        Assert.False(time.isPaused);
        Assert.Equal(1, Time.timeScale);
        // A nonzero noPause on the ScaleHUD's Pause component refuses the pause key.
        Play.Find<Pause>("ScaleHUD").noPause = 1;
        host.Run("press Pause");
        Assert.False(time.isPaused);
        Play.Find<Pause>("ScaleHUD").noPause = 0;
        host.Run("press Pause");
        host.Run("click Exit");
        // Exit asks the host to quit rather than changing scene.
        Assert.True(host.Quit);
        host.Run("click Menu");
        Assert.Equal("Title", SceneManager.GetActiveScene().name);
    }
}
