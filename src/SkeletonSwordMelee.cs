/*
 * Skeleton melee attack, usable within meleeDistance of the target. Activation slows the character
 * and picks a random reaction delay. After that delay the sword hitbox, model and animation turn
 * on, and the model is hidden again shortly after. The swing ends swingDuration after the delay,
 * restoring speed and turning everything off.
 */
using UnityEngine;
using UnityEngine.AI;

public class SkeletonSwordMelee : BaseAbility
{
    [Header("Sword Melee")]

    public float meleeDistance = 3;
    public float swingDuration = 0.9f;
    public float modelDuration = 0.5f;
    public float speedMult = 0.3f;
    public NumberRange reactionTime = new NumberRange() { min = 0f, max = 0.5f };

    private float thisWait;

    public GameObject sword;
    public GameObject swordModel;

    private MeleeSkeleton skeleton;
    private NavMeshAgent agent;
    private Rigidbody body;
    private Character character;
    private Animator animator;

    private void Start()
    {
        agent = GetComponent<NavMeshAgent>();
        body = GetComponent<Rigidbody>();
        character = GetComponent<Character>();
        animator = GetComponent<Animator>();
        skeleton = GetComponent<MeleeSkeleton>();
    }

    public override bool CanActivate()
    {
        float dist = Vector3.Distance(skeleton.target.position, transform.position);
        return base.CanActivate() && dist <= meleeDistance;
    }

    public override void OnActivate()
    {
        base.OnActivate();
        // Subtracting 1 minus speedMult (0.7 by default) brings a multiplier of 1 down to 0.3;
        // OnDeactivate adds the same 0.7 back.
        character.moveSpeedMult -= 1 - speedMult;

        thisWait = Random.Range(reactionTime.min, reactionTime.max);
    }

    public override void ActiveUpdate(float deltaTime)
    {
        // The else branch below can only succeed once the sword is active, so the end check waits
        // until the swing has started.
        if (currentDuration >= thisWait && !sword.activeSelf) 
        {
            animator.SetBool("Sword", true);
            sword.SetActive(true);
            swordModel.SetActive(true);
        }
        else if (currentDuration >= (swingDuration + thisWait)) 
        {
            OnDeactivate();
        }

        // With a reaction delay of 0.2 and modelDuration 0.5, the model hides at 0.6 seconds (0.2
        // + 0.4), and the swing ends at 1.1 seconds with swingDuration 0.9.
        if (currentDuration >= thisWait + modelDuration / 1.25f && swordModel.activeSelf)
        {
            swordModel.SetActive(false);
        }

    }

    public override void OnDeactivate()
    {
        base.OnDeactivate();

        animator.SetBool("Sword", false);

        character.moveSpeedMult += 1 - speedMult;
        sword.SetActive(false);
        swordModel.SetActive(false);
    }
}
