/*
 * Fires UiManager's floor-reset event when a collider tagged Player enters this trigger.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class EndFloorTrigger : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            UiManager.resetFloor.Invoke();
        }
    }
}
