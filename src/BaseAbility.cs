/*
 * Tracks whether an ability is running, how long it has run, and its cooldown. Subclasses supply
 * the per-tick behaviour through ActiveUpdate. OnActivate and OnDeactivate flip isActive and the
 * animator's IsPushing flag. On a Mask, the cooldown is shared through the parent Character;
 * elsewhere currentCooldown alone gates reuse.
 */
using UnityEngine;

public abstract class BaseAbility : MonoBehaviour
{
    public string abilityName;

    [Header("Base Variables")]
    public NumberRange cooldownDuration = new NumberRange { min = 0.4f, max = 0.7f };
    public float cooldownMultiplier = 1f;

    [Header("Internal")]
    public bool isActive;
    public float currentDuration;
    public float currentCooldown;

    Animator animator;
    Character character;

    public abstract void ActiveUpdate(float deltaTime);

    private void Awake()
    {
        // Only masks look up Animator and Character; elsewhere both stay null, so the animator
        // calls and the shared cooldown are skipped.
        if (GetComponent<Mask>() != null)
        {
            animator = GetComponentInParent<Animator>();
            character = GetComponentInParent<Character>();
        }
    }

    public virtual bool CanActivate()
    {
        if (isActive)
        {
            return false;
        }

        if (character)
        {
            return character.maskAbilityCooldown <= 0f;
        }

        return currentCooldown <= 0f;
    }

    public virtual void OnActivate()
    {
        currentDuration = 0f;
        isActive = true;

        if (animator != null)
        {
            animator.SetBool("IsPushing", true);
        }
    }

    public virtual void OnDeactivate()
    {
        isActive = false;
        // Float Random.Range includes both ends, so the default cooldown lies between 0.4 and 0.7
        // seconds.
        float cooldown = Random.Range(cooldownDuration.min, cooldownDuration.max);
        if (character)
        {
            character.maskAbilityCooldown = cooldown;
        }
        currentCooldown = cooldown;

        if (animator != null)
        {
            animator.SetBool("IsPushing", false);
        }
    }
}
