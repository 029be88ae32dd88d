/*
 * Skeleton sword hitbox that damages each Player-tagged Character at most once while enabled.
 * Disabling it clears the record, so the next swing can hit the same target again.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkeleHitbox : MonoBehaviour
{
    public HealthEvent damageEvent;

    private List<Character> hitList = new List<Character>();

    private void OnEnable()
    {
        // The dealer is refreshed on each enable so damage is credited to the owning Character.
        damageEvent.dealer = GetComponentInParent<Character>();
    }

    private void OnDisable()
    {
        hitList.Clear();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Player")) { return; }

        Character hitChar = other.GetComponent<Character>();
        if (!hitChar || hitList.Contains(hitChar)) { return; }
        hitList.Add(hitChar);

        hitChar.ProcessEvent(damageEvent);
    }
}
