/*
 * Creates a projectile that destroys itself after 20 seconds. On its first solid hit with
 * something not tagged as its user, Projectile or Parry, it passes healthEvent to the Character on
 * the collider or its parents. If the event is not cancelled, it also adds poison, and it may
 * spawn explodey before destroying itself.
 */
using UnityEngine;

public class Projectile : MonoBehaviour
{
    private bool hasHit = false;
    public GameObject explodey;
    public HealthEvent healthEvent;

    public string user;
    public int poisonAmount = 0;

    // Start is called before the first frame update
    void Start()
    {
        if (user == "Player")
        {
            healthEvent.dealer = GameObject.Find("Player").GetComponent<Character>();
        }
        Destroy(this.gameObject, 20);
    }


    public void OnTriggerEnter(Collider collision)
    {
        if (collision.isTrigger)
            return;

        if (!collision.CompareTag(user) && !collision.CompareTag("Projectile") && !collision.CompareTag("Parry") && !hasHit)
        {
            hasHit = true;
            Character character = collision.GetComponent<Character>();
            HealthEvent result = healthEvent;

            if (!character)
                character = collision.GetComponentInParent<Character>();

            if (character != null)
            {
                result = character.ProcessEvent(healthEvent);

                if (result.cancelReason.Equals(""))
                {
                    if (character.poisonTimer <= 0)
                    {
                        // The timer starts only when it has already run out, so further hits do
                        // not restart an ongoing countdown, while currentPoison still stacks.
                        character.poisonTimer = character.timePerPoisonTick;
                    }

                    character.currentPoison += poisonAmount;
                }
            }

            // A dodged hit spawns no explosion, but the projectile is still destroyed.
            if (explodey && result.cancelReason != "Dodge")
                Instantiate(explodey, transform.position, transform.rotation);

            Destroy(this.gameObject);
        }
    }
}
