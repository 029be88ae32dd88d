using UnityEngine;
using UnityEngine.AI;

public class SlimeMove : BaseAbility
{
    [Header("Slime Move")]
    public float jumpPower = 10f;
    public float activeDuration = 0.8f;
    public float timeoutDuration = 2.5f;
    [HideInInspector]
    public bool wasDeflected = false;

    NavMeshAgent agent;
    Rigidbody body;
    Slime slime;
    Character character;

    private void Start()
    {
        agent = GetComponent<NavMeshAgent>();
        body = GetComponent<Rigidbody>();
        slime = GetComponent<Slime>();
        character = GetComponent<Character>();
    }

    public override bool CanActivate()
    {
        return base.CanActivate();
    }

    public override void OnActivate()
    {
        base.OnActivate();
        wasDeflected = false;
        // The agent is switched on only to plan a path; ActiveUpdate turns it off as soon as it
        // moves.
        agent.enabled = true;
    }

    public override void ActiveUpdate(float deltaTime)
    {
        // Disable NavMeshAgent and jump with the RB once the agent starts moving
        if (agent.hasPath && agent.enabled)
        {
            if (agent.velocity.magnitude > 0)
            {
                // Copy the agent's velocity before disabling it so the jump keeps the path
                // direction; the upward impulse is scaled by mass so jumpPower is the upward speed
                // it gives.
                body.linearVelocity = agent.velocity;
                agent.enabled = false;
                body.AddForce(Vector3.up * (jumpPower * body.mass), ForceMode.Impulse);
                return;
            }
        }

        // Check if NPC is airborne, else deactivate
        if (currentDuration >= activeDuration && !character.isStunned())
        {
            // Lands when a short downward ray (1 unit) hits anything, or after timeoutDuration
            // seconds, but only once activeDuration has passed so the takeoff frame doesn't count
            // as landing.
            if (currentDuration >= timeoutDuration || Physics.Raycast(transform.position, transform.up * -1f, 1f))
                OnDeactivate();
        }
    }

    public override void OnDeactivate()
    {
        base.OnDeactivate();
        agent.enabled = false;
        // Horizontal velocity is cleared on landing while vertical is kept, so the slime stops
        // sliding but still falls.
        body.linearVelocity = new Vector3(0, body.linearVelocity.y, 0);
    }
}
