/*
 * Shows the floor intro after 1.3 seconds. It sets the title from LevelGeneration.floor and picks
 * a description by floor. Both texts fade in over 141 steps, hold for 3.5 seconds, then fade out
 * the same way.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class OnLoad : MonoBehaviour
{
    private TMP_Text introTitle;
    private TMP_Text introDesc;

    // Start is called before the first frame update
    void Start()
    {
        introTitle = transform.Find("IntroTitle").GetComponent<TMP_Text>();
        introDesc = transform.Find("IntroDesc").GetComponent<TMP_Text>();
        StartCoroutine(FadeText());
    }

    IEnumerator FadeText() 
    {
        yield return new WaitForSeconds(1.3f);
        introTitle.text = "Layer " + LevelGeneration.floor;

        Vector3 color = new Vector3(0.75f, 0.75f, 0.75f);

        // Floor 1 or lower keeps the grey description colour; later floors switch to a different
        // tint and text.
        if (LevelGeneration.floor <= 1)
        {
            introDesc.text = "The beginning.";
        }
        else 
        {
            introDesc.text = "The plague spreads."; 
            color = new Vector3(145/255f, 18/255f, 120/255f);
        }
        
        int amount = 140;

        for (int i = 0; i <= amount; i++) 
        {
            introTitle.color = new Color(1, 1, 1, (float)i/amount);
            introDesc.color = new Color(color.x, color.y, color.z, (float)i/amount);
            // Each step waits at least 0.005 seconds, but a wait cannot finish within the same
            // frame, so the fade length depends on frame rate. At 60 fps, 141 steps take about
            // 2.35 seconds.
            yield return new WaitForSeconds(0.005f);
        }

        yield return new WaitForSeconds(3.5f);

        for (int i = amount; i >= 0; i--)
        {
            introTitle.color = new Color(1, 1, 1, (float)i / amount);
            introDesc.color = new Color(color.x, color.y, color.z, (float)i / amount);
            yield return new WaitForSeconds(0.005f);
        }
    }
}
