/*
 * Creates a damage volume that lives for destroyTime seconds. It applies damageEvent once to each
 * Character that enters it, skipping colliders tagged as its user and trigger colliders. The
 * hasHit list stops a Character from taking damage twice through repeated entries.
 */
using System.Collections.Generic;
using UnityEngine;

public class Explosion : MonoBehaviour
{
    public HealthEvent damageEvent;
    public float destroyTime = 0.7f;
    public string user = "Player";
    List<Character> hasHit = new List<Character>();

    void Start()
    {
        if (user == "Player")
        {
            damageEvent.dealer = GameObject.Find("Player").GetComponent<Character>();
        }
        Destroy(gameObject, destroyTime);
        AudioManager.Instance.PlaySound("explode", transform, 1f, -1, 1f, 1f);
    }

    void OnTriggerEnter(Collider other)
    {
        Character character = other.gameObject.GetComponent<Character>();

        if (!character || hasHit.Contains(character) || other.CompareTag(user) || other.isTrigger)
            return;

        hasHit.Add(character);
        character.ProcessEvent(damageEvent);
    }
}
