/*
 * Slides a door's bars down to open and back up to close, one frame at a time.
 */
using System.Collections;
using UnityEngine;

public class Door : MonoBehaviour
{
    public GameObject bars;
    public void Open()
    {
        StartCoroutine(OpenSequence());
    }

    IEnumerator OpenSequence()
    {
        // t gains deltaTime/2 each frame, so opening takes about two seconds; the assignment after
        // the loop snaps the bars to the exact end point.
        for (float t = 0; t < 1; t += Time.deltaTime / 2)
        {
            bars.transform.localPosition = Vector3.Lerp(Vector3.zero, new Vector3(0, -2.2f), t);
            yield return null;
        }
        bars.transform.localPosition = new Vector3(0, -2.2f);
    }

    public void Close()
    {
        StartCoroutine(CloseSequence());
    }

    IEnumerator CloseSequence()
    {
        // t gains deltaTime*2 each frame, so closing takes about half a second.
        for (float t = 0; t < 1; t += Time.deltaTime * 2)
        {
            bars.transform.localPosition = Vector3.Lerp(new Vector3(0, -2.2f), Vector3.zero, t);
            yield return null;
        }
        bars.transform.localPosition = Vector3.zero;
    }
}
