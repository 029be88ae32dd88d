/*
 * Deactivates its own GameObject whenever OnClick is invoked.
 */
using UnityEngine;

public class wordle : MonoBehaviour
{
    public void OnClick()
    {
        this.gameObject.SetActive(false);
    }
}
