/*
 * Lets a slime shoot at its target when within shootDistance. Activation turns the slime to face
 * the target on the horizontal plane and spawns the bullet 0.2 above it with a speed of 10 along
 * its facing. The projectile's damage is credited to the slime's Character. The ability ends after
 * activeDuration.
 */
using UnityEngine;

public class ProjectileSlimeShoot : BaseAbility
{
    [Header("Slime Shoot")]

    public float shootDistance = 18;
    public float activeDuration = 0.85f;

    [HideInInspector]
    public GameObject slimeProjectile;
    public GameObject bullet;

    private Slime slime;

    private void Start()
    {
        slime = GetComponent<Slime>();
    }

    public override bool CanActivate()
    {
        float dist = Vector3.Distance(slime.target.position, transform.position);
        return base.CanActivate() && dist <= shootDistance;
    }

    public override void OnActivate()
    {
        base.OnActivate();

        AudioManager.Instance.PlaySound("shoot_bullet", transform, 0.9f, -1, 0.8f, 1f);
        // Uses the slime's own height so that LookAt changes only yaw.
        Vector3 lookPos = new Vector3(slime.target.position.x, transform.position.y, slime.target.position.z);
        transform.LookAt(lookPos);

        slimeProjectile = Instantiate(
            bullet,
            new Vector3(transform.position.x, transform.position.y + 0.2f, transform.position.z),
            transform.rotation
        );

        // Same yaw-to-direction conversion as the player's fireball: yaw 0 gives velocity (0, 0,
        // 10) and yaw 90 gives (10, 0, 0).
        float angle = (Mathf.Atan2(0, 10) - transform.eulerAngles.y * Mathf.Deg2Rad + Mathf.PI / 2);

        slimeProjectile.GetComponent<Rigidbody>().linearVelocity = new Vector3(
            Mathf.Cos(angle) * 10,
            0,
            Mathf.Sin(angle) * 10
        );

        slimeProjectile.GetComponent<Projectile>().healthEvent.dealer = GetComponent<Character>();
    }

    public override void ActiveUpdate(float deltaTime)
    {
        if (currentDuration >= activeDuration) 
        {
            OnDeactivate();
        }
    }

    public override void OnDeactivate()
    {
        base.OnDeactivate();
    }
}
