/*
 * Spawns a charge-up object in front of the holder, parents it to the holder's parent, and hands
 * it this ability and the potency multiplier. While the ability is active, the character is slowed
 * and noDodge is raised. ActiveUpdate does nothing, so this class never ends the ability itself;
 * it ends only when OnDeactivate is called from elsewhere.
 */
using UnityEngine;

public class LaserAbility : BaseAbility
{
    [Header("Ability")]
    public GameObject fireballPrefab;
    public float fireballSpeed = 10f;
    public float moveSpeedMult = 0.6f;
    public float duration = 0.5f;

    [HideInInspector]
    public GameObject currentFireball;

    private Character playerChar;
    private Player player;

    private void Start()
    {
        playerChar = GetComponentInParent<Character>();
        player = GetComponentInParent<Player>();
    }

    public override bool CanActivate()
    {
        return base.CanActivate();
    }

    public override void OnActivate()
    {
        base.OnActivate();
        playerChar.moveSpeedMult -= moveSpeedMult;
        player.noDodge++;

        float angle = (Mathf.Atan2(0, 10) - transform.eulerAngles.y * Mathf.Deg2Rad + Mathf.PI / 2);

        currentFireball = Instantiate(
            fireballPrefab,
            transform.parent.position,
            transform.rotation
        );
        float potencyMult = GetComponent<Mask>().GetPotencyMult();

        currentFireball.GetComponent<ChargeUp>().potencyMult = potencyMult;
        currentFireball.GetComponent<ChargeUp>().ability = this;
        currentFireball.transform.SetParent(transform.parent);
        // Placed one unit along the parent's forward axis from the parent's position.
        currentFireball.transform.position = transform.parent.forward + transform.parent.position;
    }

    public override void ActiveUpdate(float deltaTime)
    {
    }

    public override void OnDeactivate()
    {
        playerChar.moveSpeedMult += moveSpeedMult;
        // Reverses the slow and the noDodge increment from OnActivate; both must stay paired.
        player.noDodge--;
        base.OnDeactivate();
    }
}
