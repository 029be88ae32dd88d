/*
 * Tells the UI which rune slot was pressed, using this button's position among its siblings as the
 * index.
 */
using UnityEngine;

public class RuneButton : MonoBehaviour
{
    public void Pressed()
    {
        UiManager.selectRune.Invoke(transform.GetSiblingIndex());
    }
}
