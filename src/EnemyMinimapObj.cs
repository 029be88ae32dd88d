using UnityEngine;

public class EnemyMinimapObj : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        // Follows the parent's ground position at a fixed height of 10 so the marker stays at one
        // level on the minimap.
        transform.position = new Vector3(transform.parent.position.x, 10, transform.parent.position.z);
    }
}
