/*
 * Each frame, moves this object to a weighted average of the player's position and the mouse's
 * world point with Y set to zero, pulling the view toward the cursor.
 */
using UnityEngine;
using UnityEngine.AI;

public class MouseCamera : MonoBehaviour
{
    private Transform player;

    [Range(1f, 30f)] public float camDivider = 7f;
    [Range(1f, 20f)] public float dist = 8f;

    void Start() {
        player = GameObject.Find("Player").transform;
    }

    void Update()
    {
        Vector3 pos = Input.mousePosition;
        pos = new Vector3(Mathf.Clamp(pos.x, 0, Screen.width), Mathf.Clamp(pos.y, 0, Screen.height), 0);
        pos.z = dist;

        Vector3 mouseWorld = Camera.main.ScreenToWorldPoint(pos);
        mouseWorld.y = 0;

        // With camDivider 7, the result lies one seventh of the way from the player to the mouse
        // point.
        Vector3 moveToPos = (mouseWorld + (camDivider-1) * player.position) / camDivider;

        this.transform.position = moveToPos; 
    }
}
