/*
 * Contact damage for a slime. A Player-tagged collider entering the trigger takes the damage
 * event, then further hits are blocked for hitDebounceTime seconds. Attacks are also refused while
 * the owner is dead or stunned, or while its spawnDisabledTime is above zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SlimeHitbox : MonoBehaviour
{
    public float hitDebounceTime = 1f;
    public HealthEvent damageEvent;

    private BaseEnemy enemy;
    private bool hitDebounce;
    private Character character;

    void Start()
    {
        enemy = GetComponentInParent<BaseEnemy>();
        character = GetComponentInParent<Character>();
        damageEvent.dealer = character;
    }

    private bool CanAttack() 
    {
        return !hitDebounce && character.isAlive && !character.isStunned() && enemy.spawnDisabledTime <= 0;
    }

    void OnTriggerEnter(Collider hit)
    {
        if (!CanAttack()) { return; }

        if (hit.gameObject.CompareTag("Player")) 
        {
            hitDebounce = true;
            StartCoroutine(DoDebounce());
            // The debounce is set before damage is processed, and the Player-tagged object is
            // expected to carry a Character component.
            hit.gameObject.GetComponent<Character>().ProcessEvent(damageEvent);
        }
    }

    IEnumerator DoDebounce() 
    {
        yield return new WaitForSeconds(hitDebounceTime);
        hitDebounce = false;
    }
}
