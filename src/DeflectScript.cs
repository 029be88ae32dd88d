/*
 * Creates a deflect zone that lasts half a second. An enemy Projectile entering it is switched to
 * the Player, gets stronger damage, and is sent back at speed 20. A slime found on the collider or
 * one of its parents, either a SlimeMove or a ProjectileSlimeMove, is bounced back and takes
 * slimeDamage, credited to the Player's Character.
 */
using UnityEngine;
using UnityEngine.AI;

public class DeflectScript : MonoBehaviour
{
    public float potencyMult;
    public HealthEvent slimeDamage;
    void Start()
    {
        Destroy(gameObject, 0.5f);
        slimeDamage.dealer = GameObject.Find("Player").GetComponent<Character>();
    }

    private void OnTriggerEnter(Collider other)
    {
        var p = other.GetComponent<Projectile>();
        if (p != null && p.user == "Enemy")
        {
            p.user = "Player";
            // Clamping the multiplier to at least 1 means a potencyMult below 1 never weakens the
            // returned shot.
            p.healthEvent.healthDamage *= Mathf.Clamp(potencyMult, 1f, 9999f);
            // Atan2(0, 10) is 0, so rotation reduces to minus the yaw in radians. With yaw 0 the
            // velocity is (20, 0, 0), and with yaw 90 it is (0, 0, -20), which is along this
            // object's right axis.
            var rotation = Mathf.Atan2(0, 10) - (transform.eulerAngles.y + 90) * Mathf.Deg2Rad + Mathf.PI / 2;
            p.GetComponent<Rigidbody>().linearVelocity = new Vector3(Mathf.Cos(rotation) * 20, 0, Mathf.Sin(rotation) * 20);
            AudioManager.Instance.PlaySound("deflect_hit", transform, 0.9f, -1, 1f, 0.9f);
        }
        else
        {
            var slimeScript = other.GetComponent<SlimeMove>();
            var projSlimeScript = other.GetComponent<ProjectileSlimeMove>();
            if (!slimeScript && !projSlimeScript)
            {
                slimeScript = other.GetComponentInParent<SlimeMove>();
                projSlimeScript = other.GetComponentInParent<ProjectileSlimeMove>();

                if (!slimeScript && !projSlimeScript)
                    return;
            }

            if (slimeScript)
            {
                // Only a slime in mid-jump is bounced: it must be active, not yet deflected, and
                // have its NavMeshAgent disabled, as SlimeMove does at takeoff.
                // SlimeMove.OnActivate resets wasDeflected, so each jump can be deflected at most
                // once.
                if (slimeScript.isActive && !slimeScript.wasDeflected && !slimeScript.GetComponent<NavMeshAgent>().enabled)
                {
                    slimeScript.wasDeflected = true;
                    AudioManager.Instance.PlaySound("deflect_hit", slimeScript.transform, 0.9f, -1, 1f, 0.9f);
                    var body = slimeScript.GetComponent<Rigidbody>();
                    var modifier = body.linearVelocity;
                    // Negating x and z reverses the horizontal travel but keeps the vertical arc.
                    body.linearVelocity = new Vector3(-modifier.x, modifier.y, -modifier.z);

                    Character character = slimeScript.GetComponent<Character>();
                    if (character != null)
                    {
                        character.ProcessEvent(slimeDamage);
                    }
                }
            }
            else
            {
                if (projSlimeScript.isActive && !projSlimeScript.wasDeflected && !projSlimeScript.GetComponent<NavMeshAgent>().enabled)
                {
                    projSlimeScript.wasDeflected = true;
                    AudioManager.Instance.PlaySound("deflect_hit", projSlimeScript.transform, 0.9f, -1, 1f, 0.9f);
                    var body = projSlimeScript.GetComponent<Rigidbody>();
                    var modifier = body.linearVelocity;
                    body.linearVelocity = new Vector3(-modifier.x, modifier.y, -modifier.z);

                    Character character = projSlimeScript.GetComponent<Character>();
                    if (character != null)
                    {
                        character.ProcessEvent(slimeDamage);
                    }
                }
            }
        }
    }
}
