/*
 * Drives a short deflect move. Activation raises the player's noSlerp counter. At 0.1 seconds in,
 * one fireball is spawned facing along the player's yaw. At 0.45 seconds the ability ends and the
 * counter is lowered again. The spawned object's damage, length and potency come from the mask's
 * potency multiplier, and its damage is credited to the parent Character.
 */
using UnityEngine;

public class DeflectAbility : BaseAbility
{
    [Header("Ability")]
    public GameObject fireballPrefab;
    public float fireballSpeed = 10f;

    [HideInInspector]
    public GameObject currentFireball;

    private bool madeFireball;
    private Player player;
    private Camera cam;

    // Start is called before the first frame update
    private void Start()
    {
        player = GetComponentInParent<Player>();
        cam = Camera.main;
    }

    public override bool CanActivate()
    {
        return base.CanActivate();
    }

    public override void OnActivate()
    {
        base.OnActivate();
        // Reset on each activation so ActiveUpdate spawns exactly one fireball per use.
        madeFireball = false;
        player.noSlerp += 1;
    }

    public override void ActiveUpdate(float deltaTime)
    {
        if (currentDuration >= 0.45f) 
        {
            OnDeactivate();
            // Returning here keeps the spawn branch below from running in the same call that
            // deactivated the ability.
            return;
        }

        if (currentDuration >= 0.1f && !madeFireball)
        {
            madeFireball = true;

            var distanceToCamera = (cam.transform.position - transform.position).magnitude;
            Vector3 mouseWorldPoint = cam.ScreenToWorldPoint(
                new Vector3(Input.mousePosition.x, Input.mousePosition.y, distanceToCamera)
            );

            DeflectMask mask = GetComponent<DeflectMask>();

            // Placed below the holder by the mask's vertical offset and rotated to the player's
            // yaw turned by -90 degrees around Y.
            currentFireball = Instantiate(
                fireballPrefab,
                transform.position - new Vector3(0, mask.offset.y, 0),
                Quaternion.Euler(player.transform.eulerAngles + new Vector3(0, -90, 0))
            );

            DeflectScript db = currentFireball.GetComponent<DeflectScript>();
            db.slimeDamage.dealer = GetComponentInParent<Character>();

            AudioManager.Instance.PlaySound("deflect_activate", currentFireball.transform, 0.9f, -1, 1f, 1f);

            float potencyMult = GetComponent<Mask>().GetPotencyMult();

            Vector3 oldScale = currentFireball.transform.localScale;
            currentFireball.transform.localScale = new Vector3(oldScale.x, oldScale.y, oldScale.z * potencyMult);
            // Damage is only ever raised. Potency 0.8 clamps to 1 and leaves damage unchanged,
            // while potency 1.5 gives 1.5 times damage. The Z scale above uses the unclamped
            // value.
            currentFireball.GetComponent<DeflectScript>().slimeDamage.healthDamage *= Mathf.Clamp(potencyMult, 1f, 500);
            currentFireball.GetComponent<DeflectScript>().potencyMult = potencyMult;
        }
    }

    public override void OnDeactivate()
    {
        // Undoes the increment from OnActivate; the two must stay paired or noSlerp drifts.
        player.noSlerp -= 1;
        base.OnDeactivate();
    }
}
