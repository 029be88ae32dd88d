/*
 * Creates a beam that sits in front of the player and turns, together with the player, toward the
 * mouse rotation. Each frame its box collider is stretched to the raycast distance, so
 * OnTriggerStay only damages enemies up to the first obstacle. While the beam exists, the player's
 * noSlerp counter stays raised, and OnDestroy lowers it and deactivates the ability.
 */
using UnityEngine;

public class LaserShoot : MonoBehaviour
{
    public HealthEvent healthEvent;
    public float deathTime;
    public float potencyMult;
    BoxCollider bx;
    public UnityEngine.VFX.VisualEffect asset;
    Player player;
    Vector2 originalScale;

    public LaserAbility ability;

    // Start is called before the first frame update
    void Start()
    {
        AudioManager.Instance.PlaySound("laser_loop", transform, 0.5f, 0, 0.65f, 1f);
        var potency = Mathf.Clamp(potencyMult, 1, 99);
        Destroy(gameObject, deathTime * potency);
        // Damage uses the raw multiplier, so a potencyMult of 3 gives 2.25 times the damage.
        // Lifetime uses the clamped value instead, so deathTime 2 with a potencyMult of 3 gives 6
        // seconds.
        healthEvent.healthDamage *= potencyMult * 0.75f;
        player = GameObject.Find("Player").GetComponent<Player>();
        healthEvent.dealer = player.GetComponent<Character>();
        player.noSlerp++;
        bx = GetComponent<BoxCollider>();
        originalScale = new Vector2(transform.localScale.x, transform.localScale.y);
    }
    void OnDestroy()
    {
        player.noSlerp--;
        ability.OnDeactivate();
    }
    // Update is called once per frame
    void Update()
    {
        gameObject.transform.SetPositionAndRotation(player.transform.forward + player.transform.position, Quaternion.Slerp(transform.localRotation, player.GetMouseRotation(), Time.deltaTime * 0.5f));
        player.transform.rotation = Quaternion.Slerp(transform.localRotation, player.GetMouseRotation(), Time.deltaTime * 0.4f);

        var dist = 50f;
        // Layer mask 7 picks layers 0, 1 and 2. The collider is stretched to the hit distance, or
        // 50 when nothing is hit, with its center at half of it.
        if (Physics.Raycast(new Ray(transform.position, transform.forward), out var hit, 100, 7))
        {
            dist = hit.distance;
        }
        bx.center = new Vector3(bx.center.x, 0f, dist / 2f);
        bx.size = new Vector3(bx.size.x, bx.size.y, dist);
        transform.localScale = new Vector3(originalScale.x * 2f, originalScale.y * 2f, transform.localScale.z);
    }

    private void OnTriggerStay(Collider other)
    {
        if (!other.CompareTag("Enemy") || other.name == "Hitbox")
            return;

        // This runs on every physics step while an enemy stays inside, so damage keeps building up
        // for as long as it remains in the beam.
        other.GetComponent<Character>().ProcessEvent(healthEvent);
    }
}
