/*
 * Starts the room at index room in LevelGeneration.rooms when the player first enters, then
 * removes the trigger so this happens only once.
 */
using UnityEngine;

public class RoomTrigger : MonoBehaviour
{
    public int room;
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            LevelGeneration.rooms[room].Initialize();
            Destroy(gameObject);
        }
    }
}
