/*
 * Runs the player's melee swing. Input or a direct Activate call checks CanActivate, then spawns
 * the weapon prefab, raises the slerp and dodge counters, and sets the sword animation.
 * StopActivation undoes all of that and starts a cooldown coroutine. While a swing is live,
 * RegisterHit turns contacts into a damage event on the hit Character. Each BaseMeleeMod in
 * modList is notified on activation and on each hit that finds a Character.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MeleeHandler : MonoBehaviour
{
    [Header("Internal State")]
    public GameObject activeWeapon;

    public bool isActivated = false;
    public bool onCooldown = false;

    /// <summary>
    /// Counter of blockers; any value above zero prevents swings.
    /// </summary>
    public int noActivate;

    [Header("References")]
    public GameObject weapon;
    public GameObject weaponModelParent;

    [Header("External")]
    public float attackCooldown = 0.5f;
    public List<BaseMeleeMod> modList = new List<BaseMeleeMod>();

    private Player player;
    private Character character;
    private MaskHandler maskHandler;
    private Animator animator;

    void Start()
    {
        player = GetComponent<Player>();
        character = GetComponent<Character>();
        maskHandler = GetComponent<MaskHandler>();
        animator = GetComponentInChildren<Animator>();
    }

    public bool CanActivate() 
    {
        // Swings are also refused while time is frozen (timeScale 0) or the character is dead.
        if (isActivated || onCooldown || noActivate > 0 || Time.timeScale == 0 || !character.isAlive) 
        {
            return false;
        }
        // A melee swing cannot start while the worn mask's ability is running.
        if (maskHandler.mask && maskHandler.mask.activeAbility && maskHandler.mask.activeAbility.isActive) 
        {
            return false;
        }

        return true;
    }

    public void MeleeInputAction(UnityEngine.InputSystem.InputAction.CallbackContext context) 
    {
        // Input callbacks fire for the started, performed and canceled phases; only started
        // triggers a swing, so one press gives one attack.
        if (!context.started) 
        { 
            return; 
        }

        Activate();
    }

    public void Activate() 
    {
        if (!CanActivate()) {  return; }

        isActivated = true;

        player.noSlerp += 1;
        player.noDodge += 1;
        player.currentDodgeTime = 0f;

        animator.SetBool("Sword", true);

        AudioManager.Instance.PlaySound("swing", transform, 0.807f, -1, 1f, 0.65f);
        activeWeapon = Instantiate(
            weapon,
            transform
        );

        activeWeapon.GetComponent<MeleeWeapon>().parentTransform = weaponModelParent.transform;

        foreach (BaseMeleeMod activeMod in modList) 
        {
            activeMod.OnActivated(activeWeapon);
        }
    }

    public void RegisterHit(GameObject hit) 
    {
        Character enemy = hit.GetComponent<Character>();

        // A collider on a child object is resolved to the Character on a parent. Contacts with no
        // Character are ignored, and mods are not notified of them.
        if (!enemy) 
        {
            enemy = hit.GetComponentInParent<Character>();
            if (!enemy) 
            {
                return;
            }
        }

        foreach (BaseMeleeMod activeMod in modList)
        {
            activeMod.OnHit(activeWeapon, hit);
        }

        MeleeWeapon mw = activeWeapon.GetComponent<MeleeWeapon>();
        // An empty cancelReason is treated as the damage landing, and the hit sound plays only
        // then.
        bool hitEffect = enemy.ProcessEvent(mw.damageEvent).cancelReason == "";

        if (hitEffect) 
        { 
            AudioManager.Instance.PlaySound("swordhit", transform, 0.807f, -1, 1f, 1f); 
        }
    }

    public void StopActivation() 
    {
        // Returning when idle keeps noSlerp and noDodge from being decremented without a matching
        // Activate.
        if (!isActivated) 
        { 
            return; 
        }

        // onCooldown is set before the coroutine starts, so CanActivate refuses new swings until
        // attackCooldown seconds have passed.
        onCooldown = true;
        isActivated = false;

        player.noSlerp -= 1;
        player.noDodge -= 1;

        animator.SetBool("Sword", false);

        Destroy(activeWeapon);
        activeWeapon = null;
        StartCoroutine(Cooldown());
    }

    IEnumerator Cooldown() 
    { 
        // WaitForSeconds uses scaled time, so the cooldown does not advance while timeScale is 0.
        yield return new WaitForSeconds(attackCooldown); 
        onCooldown = false;
    }
}
