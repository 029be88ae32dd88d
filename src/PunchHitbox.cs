/*
 * Punch hitbox that destroys itself after destroyTime. It applies its damage event once to each
 * Character it touches, provided the collider carries hitTag and is not a trigger.
 */
using System.Collections.Generic;
using UnityEngine;

public class PunchHitbox : MonoBehaviour
{
    public float destroyTime = 1.6f;
    public string hitTag = "Enemy";

    public HealthEvent damageEvent;
    /// <summary>
    /// Keeps a Character from being hit twice by one punch, even if its collider enters the trigger
    /// again.
    /// </summary>
    private List<Character> hasHit = new List<Character>();

    private Character playerChar;

    private void Awake()
    {
        Destroy(gameObject, destroyTime);
        playerChar = GetComponentInParent<Character>();

        // Set in Awake so the dealer is known before any trigger can fire.
        damageEvent.dealer = playerChar;
    }

    private void OnTriggerEnter(Collider other)
    {
        Character enemy = other.gameObject.GetComponent<Character>();

        if (!enemy || hasHit.Contains(enemy) || !other.CompareTag(hitTag) || other.isTrigger)
        {
            return;
        }

        AudioManager.Instance.PlaySound("punch_land", enemy.transform, 0.9f, -1, 1f, 0.75f);
        hasHit.Add(enemy);
        enemy.ProcessEvent(damageEvent);
    }
}
