/*
 * Runs the title menu: it shows the saved best layer and kill counts, and the pressed flag lets
 * only the first of Play, Credits or Exit take effect. Play resets the static run state in
 * Inventory and LevelGeneration, then fades to black over about one second before loading the game
 * scene.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TitleScreen : MonoBehaviour
{
    public TMP_Text layerText;
    public TMP_Text killText;
    private bool pressed = false;
    private void Start()
    {
        // The value -1 means no record, both as the default and after a reset, so those labels are
        // not activated.
        var layer = PlayerPrefs.GetInt("HighestLayer", -1);
        var kills = PlayerPrefs.GetInt("HighestKills", -1);
        if (layer >= 0)
        {
            layerText.text = "Highest Layer: " + layer;
            layerText.gameObject.SetActive(true);
        }
        if (kills >= 0)
        {
            killText.text = "Highest Kills: " + kills;
            killText.gameObject.SetActive(true);
        }
    }

    private void Update()
    {
        // Pressing Delete clears both records by writing -1, then reloads the Title scene so the
        // labels start hidden again.
        if (Input.GetKeyDown(KeyCode.Delete))
        {
            PlayerPrefs.SetInt("HighestLayer", -1);
            PlayerPrefs.SetInt("HighestKills", -1);
            SceneManager.LoadScene("Title");
        }
    }
    public void Play()
    {
        if (pressed)
            return;
        pressed = true;
        AudioManager.Instance.PlaySound("click", null, 0f, -1, 1f, 0.75f);
        Inventory.equippedMask = null;
        Inventory.heldMask = null;
        Inventory.runes = new();
        LevelGeneration.floor = 0;
        LevelGeneration.playerKills = 0;
        StartCoroutine(FadeOutPlay());
    }

    public UnityEngine.UI.Image fadeOut;
    IEnumerator FadeOutPlay()
    {
        fadeOut.enabled = true;
        // Unscaled time keeps the fade running even when timeScale is 0.
        for (float t = 0; t < 1f; t += Time.unscaledDeltaTime)
        {
            fadeOut.color = new Color(0, 0, 0, t);
            yield return null;
        }
        fadeOut.color = new Color(0, 0, 0, 1);

        SceneManager.LoadScene("SampleScene");
    }

    public void Credits()
    {
        if (pressed)
            return;
        pressed = true;
        AudioManager.Instance.PlaySound("click", null, 0f, -1, 1f, 0.75f);
        SceneManager.LoadScene("Credits");
    }

    public void Exit()
    {
        if (pressed)
            return;
        pressed = true;
        AudioManager.Instance.PlaySound("click", null, 0f, -1, 1f, 0.75f);
        Application.Quit();
    }
}
