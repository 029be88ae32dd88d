/*
 * Moves a UI element to the mouse on a canvas 216 units tall whose width follows the screen's
 * aspect ratio.
 */
using UnityEngine;

public class CursorPosition : MonoBehaviour
{
    RectTransform r;

    void Start()
    {
        r = GetComponent<RectTransform>();
    }

    // Update is called once per frame
    void LateUpdate()
    {
        if (Time.timeScale > 0)
        {
            // At 1920x1080 the width is 384, so a mouse at (960,540) maps to (192,108).
            r.anchoredPosition = (Vector2)Input.mousePosition / new Vector2(Screen.width, Screen.height) * new Vector2(Mathf.RoundToInt(Screen.width / (Screen.height / 216f)), 216);
        }
    }
}
