/*
 * Checks effects that run per call or per frame rather than in combat. These are audio sources
 * added and removed by AudioManager, floating hit numbers, torch flicker, the minimap marker and
 * spawn effect on a new enemy, and the mapping of the mouse and screen resolution onto the
 * low-resolution gameplay view. Each check advances time with host.Wait and reads component values
 * directly.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.VFX;
using Xunit;

public class EffectTests
{
    [Fact]
    public void SoundsPlayByNameAndTheirSourcesGoWhenTheyEnd()
    {
        Host host = Play.Floor(41);
        GameObject manager = GameObject.Find("AudioManager");
        AudioManager.Instance.PlaySound("swing", Play.Player, 0.5f, -1, 1.5f, 0.4f);
        // Given a Transform, the sound gets its own AudioSource on that object, with the passed
        // blend, pitch and volume.
        AudioSource spatial = Play.Player.gameObject.GetComponents<AudioSource>().Single();
        Assert.Equal(("swing", 0.5f, 1.5f, 0.4f, true), (spatial.clip.name, spatial.spatialBlend, spatial.pitch, spatial.volume, spatial.isPlaying));
        AudioManager.playSound.Invoke("click", null, 0, -1);
        // A channel of 3 makes this a loop counted in loopChannels[3], while -1 plays once.
        AudioManager.Instance.PlaySound("laser_loop", null, 0, 3);
        Assert.Equal(2, manager.GetComponents<AudioSource>().Length);
        host.Wait(0.5f);
        // One-shot sources are removed when their clip ends, and the loop's source stays.
        Assert.Empty(Play.Player.gameObject.GetComponents<AudioSource>());
        Assert.Equal("laser_loop", manager.GetComponents<AudioSource>().Single().clip.name);
        host.Wait(1);
        Assert.Equal(1, AudioManager.loopChannels[3]);
        AudioManager.EndLoop(3);
        host.Wait(0.05f);
        Assert.Empty(manager.GetComponents<AudioSource>());
        // EndLoop removes the loop's source and resets its channel count to 0.
        Assert.Equal(0, AudioManager.loopChannels[3]);
    }

    [Fact]
    public void PerFrameEffectsFollowTheirRules()
    {
        Host host = Play.Floor(42);
        UiManager.spawnHitIndicator.Invoke(new Vector3(20, -4, 20), 3, false);
        host.Wait(0.05f);
        TextMeshPro number = Object.FindObjectsByType<TextMeshPro>().Single();
        float y = number.transform.position.y;
        host.Wait(0.5f);
        // The number rises at 1 unit per second (0.5 in 0.5 s) and is half faded. A dot product of
        // 1 means it faces the camera.
        Assert.Equal(y + 0.5f, number.transform.position.y, 1);
        Assert.InRange(number.alpha, 0.4f, 0.6f);
        Vector3 toCamera = Camera.main.transform.position - number.transform.position;
        Assert.Equal(1, Vector3.Dot(number.transform.forward, toCamera.normalized), 3);
        host.Wait(0.6f);
        Assert.False(number);

        Light torch = Play.Find<Light>("Torch");
        for (int i = 0; i < 30; i++)
        {
            host.Wait(0.05f);
            // Over 30 samples the flicker keeps range within 11.9–12 and green within 0.3–0.5.
            Assert.InRange(torch.range, 11.9f, 12);
            Assert.InRange(torch.color.g, 0.3f, 0.5f);
        }

        Character slime = Play.Spawn(host, 0, new Vector3(45, -4, 45));
        host.Wait(0.05f);
        // The minimap marker is held at y 10 above the enemy's x and z.
        Assert.Equal(new Vector3(45, 10, 45), slime.transform.Find("Minimap").position);
        VisualEffect spawn = Object.FindObjectsByType<SetStubby>().Single().GetComponent<VisualEffect>();
        Assert.Equal(new Vector3(45, -5, 45), spawn.GetVector3("Stubby"));

        host.Run("mouse 960 540");
        // The gameplay view is a fifth of the screen: 960 / 5 = 192, 540 / 5 = 108.
        Assert.Equal(new Vector2(192, 108), Play.Find<RectTransform>("Cursor").anchoredPosition);
        Screen.SetResolution(1280, 1024, false);
        host.Wait(0.05f);
        RenderTexture texture = Play.Find<UiManager>("HUD").gameplayTexture;
        // Height stays 216 and width follows the aspect ratio: 216 × 1280 / 1024 = 270.
        Assert.Equal((270, 216), (texture.width, texture.height));
        // Restores the default resolution for later tests.
        Screen.SetResolution(1920, 1080, false);
    }
}
