/*
 * Moves a slime by hopping. Activation enables the NavMeshAgent and chooses to flee or approach
 * based on distance to the target. Once the agent has a path and a velocity, that velocity
 * (reversed when fleeing) is assigned to the Rigidbody, the agent is switched off, and an upward
 * force is added. After activeDuration the ability ends when ground lies within one unit below, or
 * at timeoutDuration regardless.
 */
using UnityEngine;
using UnityEngine.AI;

public class ProjectileSlimeMove : BaseAbility
{
    [Header("Slime Move")]

    public float jumpPower = 400;
    public float activeDuration = 0.8f;
    public float timeoutDuration = 2.5f;
    public float runAwayDistance = 10;

    [HideInInspector]
    public string slimeThink;

    [HideInInspector]
    public bool wasDeflected;

    private NavMeshAgent agent;
    private Rigidbody body;
    private Slime slime;

    private void Start()
    {
        agent = GetComponent<NavMeshAgent>();
        body = GetComponent<Rigidbody>();
        slime = GetComponent<Slime>();
    }

    public override bool CanActivate()
    {
        return base.CanActivate();
    }

    public override void OnActivate()
    {
        base.OnActivate();
        wasDeflected = false;

        float dist = Vector3.Distance(slime.target.position, transform.position);
        agent.enabled = true;

        if (dist <= runAwayDistance)
        {
            // Within runAwayDistance (10 by default) the slime flees; a target 12 units away makes
            // it approach.
            slimeThink = "MoveAway";
        }
        else
        {
            slimeThink = "MoveTo";
        }
    }

    public override void ActiveUpdate(float deltaTime)
    {
        if (agent.hasPath && agent.enabled)
        {
            if (agent.velocity.magnitude > 0)
            {
                if (slimeThink == "MoveAway")
                {
                    body.linearVelocity = -agent.velocity;
                } 
                else
                {
                    body.linearVelocity = agent.velocity;
                }
                // Switching the agent off hands movement to physics and stops this branch from
                // repeating, so the jump is applied once per activation.
                agent.enabled = false;
                // Scaling by mass makes the resulting acceleration equal jumpPower for any body
                // mass; ForceMode.Force applies it for this one physics step.
                body.AddForce(Vector3.up * (jumpPower * body.mass), ForceMode.Force);
                return;
            }
        }

        if (currentDuration >= activeDuration)
        {
            // The one-unit downward raycast works as a landing check. A hop that has landed ends
            // at activeDuration, and one still airborne ends at timeoutDuration.
            if (currentDuration >= timeoutDuration || Physics.Raycast(transform.position, transform.up * -1, 1f))
            {
                OnDeactivate();
            }
        }
    }

    public override void OnDeactivate()
    {
        base.OnDeactivate();

        agent.enabled = false;

        // Horizontal velocity is cleared so the slime stops sliding, while vertical velocity is
        // kept.
        body.linearVelocity = new Vector3(0, body.linearVelocity.y, 0);
    }
}
