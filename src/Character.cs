/*
 * Tracks a combatant's health, posture, poison and death, and applies each incoming HealthEvent
 * through ProcessEvent. Events first run through the healthMods list in order, and any mod can
 * cancel one by setting cancelReason. An event that is not cancelled then applies posture,
 * knockback and health damage, and a lethal hit calls Kill. Update runs down the flash, freeze and
 * ability-cooldown timers, bleeds posture back toward zero and turns poison stacks into periodic
 * damage events. A damaging hit adds the shared HitIFrameMod to healthMods, and the NoMoreMod
 * coroutine removes it after iFrameTime, so non-negative damage in that window is cancelled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.AI;

public class Character : MonoBehaviour
{
    [Header("Character")]
    public bool isAlive = true;
    public float health = 10;
    public float maxHealth = 10;
    /// <summary>
    /// Seconds that the HitIFrameMod stays in healthMods after a damaging hit.
    /// </summary>
    public float iFrameTime = 0.5f;
    /// <summary>
    /// Posture at or above this stuns; ProcessEvent caps posture at 1.2 times this value, e.g. 50
    /// gives a cap of 60.
    /// </summary>
    public float postureToStun = 50;
    public float postureRegenPerSecond = 15;
    [Header("Movement")]
    public float moveSpeed = 10;
    public float moveSpeedMult = 1;
    [Header("Enemy-Only")]
    public string enemyType = "";
    public GameObject heart;
    /// <summary>
    /// Percent chance checked against an integer roll of 0 to 99 in Kill; zero or less never drops
    /// a heart.
    /// </summary>
    public float dropHeartChance;

    [Header("Special Damage")]
    public float timePerPoisonTick = 0.75f;
    /// <summary>
    /// Remaining poison ticks; each tick deals 2 damage and removes one stack.
    /// </summary>
    public int currentPoison;

    public UnityEvent onDeathEvent = new UnityEvent();
    [Header("Events")]
    public DeathType deathType;
    /// <summary>
    /// Applied in list order by ProcessEvent, each mod receiving the previous mod's output.
    /// </summary>
    public List<HealthEventMod> healthMods = new List<HealthEventMod>();
    float defaultFlashTime = 0.2f;
    /// <summary>
    /// One shared instance that is added to and removed from healthMods around each damaging hit.
    /// </summary>
    HitIFrameMod hitMod = new HitIFrameMod();

    public UnityEvent onStunEvent = new UnityEvent();
    public UnityEvent onStunRecoverEvent = new UnityEvent();

    [Header("Internal State")]
    public float currentPosture;
    public float currentFlashTime;
    public float currentFreezeTime;
    public float poisonTimer;
    public float maskAbilityCooldown;
    public bool isPostureStunned;

    /// <summary>
    /// Holds every event that got past the dead checks, cancelled ones included.
    /// </summary>
    public List<HealthEvent> pastHealthEvents = new List<HealthEvent>();

    [Header("References")]
    Rigidbody body;
    MeshRenderer mesh;
    SkinnedMeshRenderer skinnedMesh;
    MaskHandler maskHandler;

    [Header("Boom")]
    public ParticleSystem boomPart;

    public GameObject spawnVFX;

    /// <summary>
    /// The skinned mesh is only looked up when this object has no MeshRenderer, and Update and Kill
    /// use whichever one is set.
    /// </summary>
    void Start(){
        body = GetComponent<Rigidbody>();
        mesh = GetComponent<MeshRenderer>();
        maskHandler = GetComponent<MaskHandler>();

        if(!mesh){
            skinnedMesh = GetComponentInChildren<SkinnedMeshRenderer>();
        }
        
        // Non-players spawn their VFX at a fixed height of -5 below their own x and z.
        if(tag != "Player"){
            Instantiate(spawnVFX, new Vector3(transform.position.x, -5, transform.position.z), transform.rotation);
        }
    }

    void Update(){
        // Clamping with the old value as the upper bound means the timer can only count down,
        // stopping at zero.
        currentFlashTime = Mathf.Clamp(currentFlashTime - Time.deltaTime, 0, currentFlashTime);
        currentFreezeTime = Mathf.Clamp(currentFreezeTime - Time.deltaTime, 0, currentFreezeTime);
        // Needs a MaskHandler on this object whenever the cooldown is above zero.
        if(maskAbilityCooldown > 0){
            Mask mask = maskHandler.mask;
            float mult = 1f;
            if(mask && mask.activeAbility){
                mult = mask.activeAbility.cooldownMultiplier;
            }
            // Both multipliers speed up the drain, e.g. an ability multiplier of 2 and an equipped
            // speedMult of 1.5 drain 3 seconds of cooldown per second.
            if(Inventory.equippedMask != null) {
                maskAbilityCooldown = Mathf.Clamp(maskAbilityCooldown - Time.deltaTime * mult * Inventory.equippedMask.speedMult, 0, maskAbilityCooldown);
            }
            else{
                maskAbilityCooldown = Mathf.Clamp(maskAbilityCooldown - Time.deltaTime * mult, 0, maskAbilityCooldown);
            }
        }
        // Flash, posture regen and poison only run while alive, so the full whiteness set in Kill
        // is not overwritten afterward.
        if(isAlive){
            if(skinnedMesh){
                // While flashing, the material's goal whiteness is copied in; otherwise whiteness
                // is reset to zero each frame.
                if(currentFlashTime > 0f && isAlive){
                    skinnedMesh.material.SetFloat("_CurrentWhiteness", skinnedMesh.material.GetFloat("_GoalWhiteness"));
                }
                else{
                    skinnedMesh.material.SetFloat("_CurrentWhiteness", 0f);
                }
            }
            else{
                if(currentFlashTime > 0f && isAlive){
                    mesh.material.SetFloat("_CurrentWhiteness", mesh.material.GetFloat("_GoalWhiteness"));
                }
                else{
                    mesh.material.SetFloat("_CurrentWhiteness", 0f);
                }
            }
            // Posture bleeds toward zero; from a cap of 60 with regen 15 it takes 4 seconds, and a
            // stun ends only once posture reaches zero.
            currentPosture = Mathf.Clamp(currentPosture - Time.deltaTime * postureRegenPerSecond, 0, currentPosture);
            if(currentPosture <= 0 && isPostureStunned){ UnStun(); }

            if(currentPoison > 0){
                // The timer starts at zero, so the first tick fires on the first frame poison is
                // present, then every timePerPoisonTick seconds.
                poisonTimer = Mathf.Clamp(poisonTimer - Time.deltaTime, 0, poisonTimer);
                if(poisonTimer <= 0){
                    poisonTimer = timePerPoisonTick;
                    currentPoison--;
                    
                    HealthEvent poison = new HealthEvent();
                    // Poison skips hitstop and grants no i-frames, but it still runs through
                    // healthMods, so an active hit i-frame or dodge mod cancels the tick.
                    poison.noTimestop = true;
                    poison.healthDamage = 2f;
                    poison.noIFrame = true;
                    // A tick is skipped when health is at or below its 2 damage, though the stack
                    // is still used up.
                    if(health > poison.healthDamage){
                        ProcessEvent(poison);
                    }
                    // The UI is told to refresh once the last stack is gone.
                    if(currentPoison <= 0){
                        UiManager.changeHp.Invoke();
                    }
                }
            }
        }
    }

    /// <summary>
    /// The base speed times the multiplier, floored at zero so a negative multiplier stops
    /// movement.
    /// </summary>
    public float GetMoveSpeed(){ return Mathf.Max(moveSpeed * moveSpeedMult, 0); }
    public bool isStunned(){ return isPostureStunned || currentFreezeTime > 0f; }

    /// <summary>
    /// Returns the event as finally modified; a null or empty cancelReason means it was applied.
    /// </summary>
    public HealthEvent ProcessEvent(HealthEvent healthEvent){
        // Events against a dead target or from a dead dealer return before the mods run and are
        // not recorded.
        if(!isAlive){
            healthEvent.cancelReason = "Dead";
            return healthEvent;
        }
        if(healthEvent.dealer != null && !healthEvent.dealer.isAlive){
            healthEvent.cancelReason = "DealerDead";
            return healthEvent;
        }
        //Do mods here
        foreach(HealthEventMod mod in healthMods){
            healthEvent = mod.Modify(healthEvent);
        }

        // Cancelled events are recorded too, after the mods have run.
        pastHealthEvents.Add(healthEvent);
        if(healthEvent.cancelReason != null && healthEvent.cancelReason != ""){
            // A dodge shows a zero-value hit indicator here and applies nothing.
            if (healthEvent.cancelReason == "Dodge")
            {
                UiManager.spawnHitIndicator.Invoke(transform.position, 0f, false);
            }
            return healthEvent;
        }
        //Add damage etc
        //Posture
        if(healthEvent.postureDamage != 0){
            // Negative posture damage lowers posture but never below zero; e.g. with postureToStun
            // 50, a hit of 70 sets posture to 60 and stuns.
            currentPosture = Mathf.Clamp(currentPosture + healthEvent.postureDamage, 0, postureToStun * 1.2f);
            if(currentPosture >= postureToStun){ Stun(); }
        }
        //Knockback
        if(healthEvent.knockback.vector.magnitude > 0){
            // Scaling by mass makes the impulse change velocity by exactly the knockback vector,
            // whatever the body's mass.
            Vector3 addedVec = healthEvent.knockback.vector * body.mass;
            KnockbackRelative relative = healthEvent.knockback.relativeTo;
            // In the relative modes the vector's x, y and z map to the right, up and forward axes
            // of the chosen transform; RelativeToDealer needs a non-null dealer.
            if(relative == KnockbackRelative.World){
                //Use world space
                body.AddForce(addedVec, ForceMode.Impulse);
            }
            else if(relative == KnockbackRelative.RelativeToTarget){
                //Use local space
                Vector3 rotatedVec = (transform.forward * addedVec.z) + (transform.right * addedVec.x) + (transform.up * addedVec.y);

                body.AddForce(rotatedVec, ForceMode.Impulse);
            }
            else if(relative == KnockbackRelative.RelativeToDealer){
                //Use dealer local space
                Transform dealerTransform = healthEvent.dealer.transform;
                Vector3 rotatedVec = (dealerTransform.forward * addedVec.z) + (dealerTransform.right * addedVec.x) + (dealerTransform.up * addedVec.y);

                body.AddForce(rotatedVec, ForceMode.Impulse);
            }
        }
        //Health Damage
        if(healthEvent.healthDamage != 0){
            // Damage from the player is multiplied by the equipped mask's attackMult, and damage
            // to the player is divided by its defenseMult; heals to the player are divided too,
            // e.g. -10 with defenseMult 2 heals 5.
            if(healthEvent.dealer != null && healthEvent.dealer.gameObject.CompareTag("Player") && Inventory.equippedMask != null){
                healthEvent.healthDamage *= Inventory.equippedMask.attackMult;
            }
            if(CompareTag("Player") && Inventory.equippedMask != null){
                healthEvent.healthDamage /= Inventory.equippedMask.defenseMult;
            }
            // Health stays between zero and maxHealth, so healing beyond the maximum is lost.
            health = Mathf.Clamp(health - healthEvent.healthDamage, 0, maxHealth);
            // The indicator shows the damage rounded to one decimal, e.g. 3.46 shows as 3.5.
            UiManager.spawnHitIndicator.Invoke(transform.position, Mathf.Round(healthEvent.healthDamage*10)/10, CompareTag("Player"));
            if(healthEvent.healthDamage > 0){
                currentFlashTime = defaultFlashTime;
                // Unless the event opts out, the shared i-frame mod cancels further non-negative
                // damage until NoMoreMod removes it.
                if(!healthEvent.noIFrame){
                    healthMods.Add(hitMod);
                    StartCoroutine(NoMoreMod());
                }
                if(health <= 0){
                    if(CompareTag("Player"))
                    {
                        AudioManager.Instance.PlaySound("playerdeath", transform, 0.84f);
                    }
                    Kill();
                }
                else
                {
                    if(CompareTag("Player"))
                    {
                        AudioManager.Instance.PlaySound("playerhurt", transform, 0.731f);
                    }
                }
            }
            else if(healthEvent.healthDamage < 0)
            {
                if(CompareTag("Player"))
                {
                    AudioManager.Instance.PlaySound("playerheal", transform, 0.731f);
                }
            }
        }
        //UI Calls Here
        if(tag == "Player"){ 
            UiManager.changeHp.Invoke();
            if(healthEvent.healthDamage > 0 && !healthEvent.noTimestop){
                TimeManager.Instance.AddMod("HitStop", 0.15f);
            }
        }
        return healthEvent;
    }

    //Stun
    public void Stun(){
        // Stun and UnStun fire their events only on an actual change of state.
        if(isPostureStunned){
            return;
        }
        isPostureStunned = true;
        onStunEvent.Invoke();
    }

    public void UnStun()
    {
        if(!isPostureStunned){
            return;
        }
        isPostureStunned = false;
        onStunRecoverEvent.Invoke();
    }

    //Death
    public void Kill(){
        // The alive check stops a second call from re-running drops, events and enemy counters.
        if(!isAlive){ return; }
        isAlive = false;
        health = 0;
        onDeathEvent.Invoke();
        // Integer roll of 0 to 99 compared with <=, so a chance of 25 succeeds on 26 of 100 rolls.
        if(dropHeartChance > 0 && Random.Range(0, 100) <= dropHeartChance){
            Vector3 heartSpawn = transform.position;
            // The heart goes 1.35 above the ground hit directly below, or at the character if the
            // downward ray hits nothing.
            if(Physics.Raycast(transform.position, (transform.up * -1), out RaycastHit hit)){
                heartSpawn = hit.point + new Vector3(0, 1.35f, 0);
            }
            Instantiate(heart, heartSpawn, Quaternion.identity);
        }
        if(deathType == DeathType.InstantDestroy){
            Destroy(gameObject);
        }
        else if(deathType == DeathType.BudgetRagdoll){
            // The ragdoll stops navigation, hides a child named Quad and shows full whiteness
            // before the body is freed.
            NavMeshAgent navAgent = GetComponent<NavMeshAgent>();
            if(navAgent){ navAgent.enabled = false; }

            Transform quad = transform.Find("Quad");
            if(quad != null){ quad.gameObject.SetActive(false); }

            if(skinnedMesh){
                skinnedMesh.material.SetFloat("_CurrentWhiteness", 1f);
            }
            else{
                mesh.material.SetFloat("_CurrentWhiteness", 1f);
            }
            if(tag == "Player"){ body.mass = 50; }
            else{ body.mass = 10; }
            body.constraints = RigidbodyConstraints.None;

            // One random factor scales both the launch and the spin, so a weak launch also spins
            // slowly.
            float multi = Random.Range(0.05f, 1f);

            // VelocityChange ignores mass, so the masses set above only affect later physics
            // contacts.
            body.AddForce(new Vector3(0, 5, -10) * multi, ForceMode.VelocityChange);
            body.AddTorque(new Vector3(20, 0, 0) * multi, ForceMode.VelocityChange);
            // Non-players are destroyed 3.5 seconds later and play their boom particles; the
            // player's body stays.
            if(tag != "Player"){
                Destroy(gameObject, 3.5f);
                boomPart.Play();
            }
        }
        // Every non-player death counts as a kill and lowers the room's alive count, whoever dealt
        // the blow.
        if(tag != "Player"){
            Room.enemiesAlive--;
            LevelGeneration.playerKills++;
        }
    }

    /// <summary>
    /// Removes the hit i-frame mod iFrameTime seconds after it was added.
    /// </summary>
    IEnumerator NoMoreMod(){
        yield return new WaitForSeconds(iFrameTime);
        healthMods.Remove(hitMod);
    }
}
