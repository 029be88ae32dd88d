/*
 * Fires a projectile along the holder's facing on activation and slows the parent Character while
 * the ability runs. The slow is applied by subtracting moveSpeedMult in OnActivate and adding it
 * back in OnDeactivate. ActiveUpdate calls OnDeactivate once currentDuration reaches duration.
 */
using UnityEngine;

public class FireballAbility : BaseAbility
{
    [Header("Ability")]
    public GameObject fireballPrefab;
    public float fireballSpeed = 10f;
    public float moveSpeedMult = 0.6f;
    public float duration = 0.5f;

    [HideInInspector]
    public GameObject currentFireball;

    private Character playerChar;

    private void Start()
    {
        playerChar = GetComponentInParent<Character>();
    }

    public override bool CanActivate()
    {
        return base.CanActivate();
    }

    public override void OnActivate()
    {
        base.OnActivate();
        playerChar.moveSpeedMult -= moveSpeedMult;

        // Atan2(0, 10) is 0, so angle is pi/2 minus the Y rotation in radians. Yaw 0 gives angle
        // pi/2 and a velocity of (0, 0, fireballSpeed); yaw 90 gives angle 0 and (fireballSpeed,
        // 0, 0).
        float angle = (Mathf.Atan2(0, 10) - transform.eulerAngles.y * Mathf.Deg2Rad + Mathf.PI / 2);

        currentFireball = Instantiate(
            fireballPrefab,
            transform.parent.position,
            transform.rotation
        );

        currentFireball.transform.position += currentFireball.transform.forward * 0.5f;

        currentFireball.GetComponent<Rigidbody>().linearVelocity = new Vector3(
            Mathf.Cos(angle) * fireballSpeed,
            0,
            Mathf.Sin(angle) * fireballSpeed
        );

        AudioManager.Instance.PlaySound("fireball_shoot", currentFireball.transform, 0.9f, -1, 1f, 0.35f);

        float potencyMult = GetComponent<Mask>().GetPotencyMult();

        currentFireball.GetComponent<Projectile>().healthEvent.healthDamage *= potencyMult;
        // Scale follows potency but is kept between 0.75 and 1.5, while damage above uses the raw
        // multiplier.
        currentFireball.transform.localScale *= Mathf.Clamp(value: potencyMult, min: 0.75f, max: 1.5f);

        // Lowers the projectile by 1 minus half its scaled height, so with a Y scale of 1 it drops
        // by 0.5.
        currentFireball.transform.position -= new Vector3(0, 1 - (currentFireball.transform.localScale.y / 2));
    }

    public override void ActiveUpdate(float deltaTime)
    {
        if (currentDuration >= duration) {
            OnDeactivate();
        }
    }

    public override void OnDeactivate()
    {
        playerChar.moveSpeedMult += moveSpeedMult;
        base.OnDeactivate();
    }
}
