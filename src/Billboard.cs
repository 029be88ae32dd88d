using UnityEngine;

/// <summary>
/// Turns the object to face the main camera after movement has been applied each frame.
/// </summary>
public class Billboard : MonoBehaviour
{
    // Update is called once per frame
    void LateUpdate()
    {
        transform.LookAt(Camera.main.transform);
    }
}
