/*
 * Drives an enemy each physics tick. After a spawn delay it picks and runs abilities from its
 * moveset, and it steers a NavMeshAgent toward the player. Start caches components, finds the
 * player and scales health by floor. MovesetThink runs one move at a time, with a random global
 * cooldown between moves, and ticks each idle move's own cooldown. MovementThink keeps the agent's
 * speed and the animator's parameters in step with the Character.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public abstract class BaseEnemy : MonoBehaviour
{
    [Header("Info")]
    public List<BaseAbility> moveset = new List<BaseAbility>();

    /// <summary>
    /// Rolled once in Start as the first global cooldown before any move.
    /// </summary>
    [Header("Variables")]
    public NumberRange initialCooldown = new NumberRange { min = 0.1f, max = 0.7f };
    /// <summary>
    /// A new gap is rolled from this range after each move ends or is interrupted.
    /// </summary>
    public NumberRange globalMoveCooldown = new NumberRange { min = 0.25f, max = 0.4f };
    /// <summary>
    /// FixedUpdate counts this down; until it reaches zero no moves run and the agent is given no
    /// destination.
    /// </summary>
    public float spawnDisabledTime = 0.5f;

    [Header("Internal")]
    public float currentGlobalCD;

    [HideInInspector]
    public Transform target;
    Character targetCharacter;

    public BaseAbility currentMove;

    [Header("References")]
    protected Character character;
    protected NavMeshAgent agent;
    protected Animator animator;

    protected void Start()
    {
        character = GetComponent<Character>();
        agent = GetComponent<NavMeshAgent>();
        animator = GetComponent<Animator>();
        // Needs a scene object named Player that carries a Character.
        target = GameObject.Find("Player").transform;
        targetCharacter = target.GetComponent<Character>();
        currentGlobalCD = Random.Range(initialCooldown.min, initialCooldown.max);

        // Difficulty scale
        int floorClamp = Mathf.Clamp(LevelGeneration.floor, 1, 12);
        // The floor is clamped to 1–12, so the multiplier runs from 0.87 to 2.19; floor 5 gives
        // 0.87 + 0.48 = 1.35. Current health is scaled as well, which keeps the health ratio.
        float healthMult = 0.87f + (0.12f * (floorClamp - 1));

        character.maxHealth *= healthMult;
        character.health *= healthMult;
    }

    protected void MovesetThink()
    {
        if (moveset.Count == 0) return;

        bool canMove = true;
        if (currentGlobalCD > 0f)
        {
            // The clamp keeps the counter from going below zero: 0.01 left with a 0.02 step
            // becomes 0.
            currentGlobalCD = Mathf.Clamp(currentGlobalCD - Time.fixedDeltaTime, 0f, currentGlobalCD);
            canMove = false;
        }
        else if (character.isStunned() || !character.isAlive)
        {
            canMove = false;
        }

        // The early return also skips the per-move cooldown loop, so move cooldowns freeze during
        // the global cooldown, stuns and death.
        if (!canMove)
        {
            // An interrupted move is deactivated, which in BaseAbility rolls its own cooldown, and
            // a global cooldown follows.
            if (currentMove != null)
            {
                if (currentMove.isActive)
                {
                    currentMove.OnDeactivate();
                }
                currentGlobalCD = Random.Range(globalMoveCooldown.min, globalMoveCooldown.max);
                currentMove = null;
            }
            return;
        }

        if (currentMove != null)
        {
            if (currentMove.isActive)
            {
                // The enemy advances the move's elapsed time itself before calling ActiveUpdate.
                currentMove.currentDuration += Time.fixedDeltaTime;
                currentMove.ActiveUpdate(Time.fixedDeltaTime);
            }

            // Checked again after ActiveUpdate, so a move that clears isActive during this tick
            // ends now.
            if (!currentMove.isActive)
            {
                currentGlobalCD = Random.Range(globalMoveCooldown.min, globalMoveCooldown.max);
                currentMove = null;
            }
        }
        else
        {
            // Moves are tried in list order and the first one that CanActivate wins, so earlier
            // entries take priority.
            foreach (BaseAbility move in moveset)
            {
                if (move.CanActivate())
                {
                    currentMove = move;
                    move.OnActivate();
                    break;
                }
            }
        }

        foreach (BaseAbility move in moveset)
        {
            if (!move.isActive && move.currentCooldown > 0f)
            {
                // The drain scales with cooldownMultiplier: a 0.6 cooldown with multiplier 2
                // clears in 0.3 seconds.
                move.currentCooldown = Mathf.Clamp(move.currentCooldown - (Time.fixedDeltaTime * move.cooldownMultiplier), 0f, move.currentCooldown);
            }
        }
    }

    protected void MovementThink()
    {
        agent.speed = character.moveSpeed * character.moveSpeedMult;
        if (target && agent.enabled && spawnDisabledTime <= 0f)
        {
            // While the player is dead, the destination stays where it was last set.
            if (targetCharacter.isAlive)
            {
                agent.destination = target.position;
            }
            
            if (animator)
            {
                animator.SetBool("IsMoving", agent.velocity.magnitude > 0f);
                animator.SetFloat("RunSpeedMult", character.moveSpeedMult);
            }
        }
        else if (animator)
        {
            animator.SetBool("IsMoving", false);
            // A dead enemy's idle animation gets a speed parameter of zero.
            if (!character.isAlive)
            {
                animator.SetFloat("IdleSpeedMult", 0f);
            }
        }
    }

    protected void FixedUpdate()
    {
        if (spawnDisabledTime > 0f)
        {
            spawnDisabledTime -= Time.fixedDeltaTime;
        }

        // Checked after the decrement, so moves can start on the tick the delay runs out; movement
        // updates on every tick.
        if (spawnDisabledTime <= 0f)
        {
            MovesetThink();
        }

        MovementThink();
    }

    public BaseAbility GetAbility(string abilityName)
    {
        // Returns the first ability with that name, or null if none matches.
        return moveset.Find(x => x.abilityName == abilityName);
    }
}
