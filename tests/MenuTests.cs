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
        Assert.Null(GameObject.Find("LayerText"));
        Assert.Equal(384, Play.Find<MenuUiUpdate>("MenuUiUpdate").gameplayTexture.width);
        float yaw = GameObject.Find("CameraRig").transform.localEulerAngles.y;
        host.Wait(1);
        Assert.NotEqual(yaw, GameObject.Find("CameraRig").transform.localEulerAngles.y);

        PlayerPrefs.SetInt("HighestLayer", 3);
        PlayerPrefs.SetInt("HighestKills", 0);
        host.Run("scene Title");
        Assert.Equal("Highest Layer: 3", Play.Find<TMP_Text>("LayerText").text);
        Assert.Equal("Highest Kills: 0", Play.Find<TMP_Text>("KillText").text);

        Inventory.runes.Add(new RuneData { name = "Old" });
        LevelGeneration.floor = 4;
        LevelGeneration.playerKills = 9;
        host.Run("click Play");
        host.Run("click Credits");
        host.Wait(0.5f);
        Assert.Equal("Title", SceneManager.GetActiveScene().name);
        host.Wait(0.6f);
        Assert.Equal("SampleScene", SceneManager.GetActiveScene().name);
        host.Wait(0.1f);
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
        Assert.Equal(-1, PlayerPrefs.GetInt("HighestLayer", 5));
        Assert.Equal(-1, PlayerPrefs.GetInt("HighestKills", 5));
        Assert.Null(GameObject.Find("LayerText"));
    }
}
