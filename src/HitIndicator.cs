/*
 * Floats the text upward at one unit per second while fading it, then destroys it after one
 * second.
 */
using TMPro;
using UnityEngine;

public class HitIndicator : MonoBehaviour
{
    public TextMeshPro text;
    private float timer;

    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime;
        transform.position += new Vector3(0, 1 * Time.deltaTime);
        text.alpha -= Time.deltaTime;
        if (timer > 1) Destroy(gameObject);
    }
}
