/*
 * Shows a chain of five tutorial messages on one panel. Each step slides the panel up, types its
 * text character by character, waits for a condition or a delay, slides the panel back down, marks
 * that step complete and starts the next. Steps 2 and 3 wait for the player to act. The other
 * steps wait two seconds.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class Tutorial : MonoBehaviour
{
    public static readonly string[] tutorialTexts = {
        "Welcome to Plaguebreaker! The goal of this game is to reach the highest floor in the dungeon that you can without dying.",
        "Each floor has one staircase that you must find to progress. Be careful though, enemies lurk in every new room you enter.",
        "Use the WASD keys to move, and press the left mouse button to swing your sword.",
        "Press the spacebar to dash. This will give you a boost in the direction that you are walking and provide you with a brief moment of invincibility..",
        "The gates of this room are now open, though every time you enter a room they will close until you defeat all the enemies. Good luck!"
    };
    /// <summary>
    /// One flag per entry in tutorialTexts, set when that step finishes.
    /// </summary>
    public static bool[] tutorialsComplete = new bool[5];
    public TMP_Text text;
    RectTransform rectT;
    void Start()
    {
        rectT = GetComponent<RectTransform>();
        StartCoroutine(TutorialSequence(0));
    }

    IEnumerator TutorialSequence(int tutorial)
    {
        Player player = GameObject.FindWithTag("Player").GetComponent<Player>();

        text.text = "Tutorial: ";
        float t = 0;
        float u;
        while (t < 1)
        {
            // Sine-squared easing from 0 to 1 moves the panel from y -200 to 200. Example: at t =
            // 0.5, u = sin(45°)² = 0.5, so y is 0. The loop runs for about one second.
            u = Mathf.Pow(Mathf.Sin(t * Mathf.PI/2), 2);
            rectT.anchoredPosition = new Vector2(-300, -200 + 400*u);
            yield return null;
            t += Time.deltaTime;
        }
        rectT.anchoredPosition = new Vector2(-300, 200);
        float time = 0;
        for(int i = 0; i < tutorialTexts[tutorial].Length;)
        {
            time += Time.deltaTime;
            // Adds one character per 0.03 seconds of collected frame time, so a slow frame adds
            // several characters at once. After each '.' or '!', it waits an extra half second.
            while (time > 0.03f && i < tutorialTexts[tutorial].Length)
            {
                text.text += tutorialTexts[tutorial][i];
                if(tutorialTexts[tutorial][i] == '.' || tutorialTexts[tutorial][i] == '!')
                {
                    yield return new WaitForSeconds(0.5f);
                }
                time -= 0.03f;
                i++;
            }
            yield return null;
        }
        switch (tutorial)
        {
            case 2:
                {
                    MeleeHandler melee = player.gameObject.GetComponent<MeleeHandler>();
                    // The sword step first waits until the player's x position differs from 15,
                    // then until the melee handler reports activation.
                    yield return new WaitUntil(() => player.transform.position.x != 15);
                    yield return new WaitUntil(() => melee.isActivated);
                    break;
                }
            case 3:
                // The dash step waits until the player starts a dodge.
                yield return new WaitUntil(()=>player.isDodging);
                break;
            default:
                yield return new WaitForSeconds(2f);
                break;
        }
        t=0;
        while(t < 1)
        {
            u = Mathf.Pow(Mathf.Sin(t * Mathf.PI / 2), 2);
            rectT.anchoredPosition = new Vector2(-300, 200-400*u);
            yield return null;
            t += Time.deltaTime;
        }
        rectT.anchoredPosition = new Vector2(-300, -200);

        tutorialsComplete[tutorial] = true;
        // Steps 0 to 3 start the next step; step 4 ends the chain.
        if (tutorial < 4)
        {
            StartCoroutine(TutorialSequence(tutorial + 1));
        }

    }
}
