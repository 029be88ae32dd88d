/*
 * Runs one melee swing from creation to destruction. Start slows the wielder, moves the Model
 * child under parentTransform and starts two timers. One timer closes the hitbox after
 * hitboxDuration; the other asks the MeleeHandler to stop after fullDuration. While the hitbox is
 * open, trigger contacts with Enemy colliders go to MeleeHandler.RegisterHit. OnDestroy gives the
 * speed back and destroys the moved model.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class MeleeWeapon : MonoBehaviour
{
    public HealthEvent damageEvent;
    [Header("Attack")]
    public float moveSpeedMult = 0.4f;
    public float hitboxDuration = 0.5f, fullDuration = 0.6f;

    [Header("State")]
    public bool isHitboxActive = true;
    [HideInInspector]
    public Transform parentTransform;

    [Header("Model")]
    public Vector3 modelPos;
    public Vector3 modelRot;
    public Vector3 modelScale;

    protected MeleeHandler meleeHandler;
    protected Character character;
    protected List<GameObject> hitObjects = new List<GameObject>();
    protected GameObject model;

    protected void Start()
    {
        // Needs a MeleeHandler in a parent, with a Character on the same object.
        meleeHandler = GetComponentInParent<MeleeHandler>();
        character = meleeHandler.gameObject.GetComponent<Character>();
        damageEvent.dealer = character;

        // Subtracts from the shared multiplier and OnDestroy adds the same amount back, so 1
        // becomes 0.6 during the swing with the default 0.4.
        character.moveSpeedMult -= moveSpeedMult;

        model = transform.Find("Model").gameObject;
        // Once reparented, the model is no longer in this object's hierarchy, so it is not
        // destroyed with it; OnDestroy removes it explicitly.
        model.transform.parent = parentTransform;
        model.transform.localPosition = modelPos;
        model.transform.localEulerAngles = modelRot;
        model.transform.localScale = modelScale;

        StartCoroutine(HitboxFinish());
        StartCoroutine(Finish());
    }

    protected void OnDestroy()
    {
        character.moveSpeedMult += moveSpeedMult;
        Destroy(model);
    }

    protected IEnumerator HitboxFinish()
    {
        yield return new WaitForSeconds(hitboxDuration);
        isHitboxActive = false;
    }

    protected IEnumerator Finish()
    {
        yield return new WaitForSeconds(fullDuration);
        meleeHandler.StopActivation();
    }

    protected void OnHit(GameObject hit)
    {
        meleeHandler.RegisterHit(hit);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!isHitboxActive) return;

        // Each enemy is hit at most once per swing, however many of its colliders the sword meets.
        GameObject target = other.attachedRigidbody ? other.attachedRigidbody.gameObject : other.gameObject;
        // The Enemy tag is read from the collider's own object, and that same object is what OnHit
        // passes on.
        if (other.CompareTag("Enemy") && !hitObjects.Contains(target))
        {
            hitObjects.Add(target);
            OnHit(other.gameObject);
        }
    }
}
