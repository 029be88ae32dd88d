/*
 * Throws a punch. It spawns a hitbox as a child and scales the hitbox's damage and knockback by
 * potency. For abilityDuration it lowers the player's slerpMult and the character's move speed,
 * and OnDeactivate restores both.
 */
using UnityEngine;

public class PunchAbility : BaseAbility
{
    [Header("Ability")]
    public GameObject punchPrefab;

    public float moveSpeedMult = 0.6f;
    public float abilityDuration = 1.1f;
    public float slerpMult = 0.3f;

    private Player player;
    private Character character;

    private void Start()
    {
        player = GetComponentInParent<Player>();
        character = GetComponentInParent<Character>();
    }

    public override bool CanActivate()
    {
        return base.CanActivate();
    }

    public override void OnActivate()
    {
        base.OnActivate();

        // Lowers slerpMult by 1 minus slerpMult. With the default 0.3 that is 0.7, so a value of 1
        // becomes 0.3, and OnDeactivate adds the same 0.7 back.
        player.slerpMult -= 1 - slerpMult;
        character.moveSpeedMult -= moveSpeedMult;

        GameObject punchHitbox = Instantiate(
            punchPrefab,
            transform
        );

        AudioManager.Instance.PlaySound("punch_activate", punchHitbox.transform, 0.8f, -1, 0.65f, 0.65f);

        float potencyMult = GetComponent<Mask>().GetPotencyMult();

        PunchHitbox ph = punchHitbox.GetComponent<PunchHitbox>();
        ph.damageEvent.healthDamage *= potencyMult;
        // Knockback never drops below 0.8 of its base even at low potency, while damage scales
        // with the raw multiplier.
        ph.damageEvent.knockback.vector *= Mathf.Clamp(potencyMult, 0.8f, 999f);
    }

    public override void ActiveUpdate(float deltaTime)
    {
        if (currentDuration >= abilityDuration)
        {
            OnDeactivate();
        }
    }

    public override void OnDeactivate()
    {
        player.slerpMult += 1 - slerpMult;
        character.moveSpeedMult += moveSpeedMult;

        base.OnDeactivate();
    }
}
