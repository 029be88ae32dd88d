using UnityEngine;

/// <summary>
/// Sets cursor visibility once at scene start.
/// </summary>
public class CursorScript : MonoBehaviour
{
    public bool showCursor;
    // Start is called before the first frame update
    void Start()
    {
        Cursor.visible = showCursor;
    }
}
