/*
 * Spawns a bomb prefab at the holder's position when the ability activates and scales its fuse by
 * the mask's potency multiplier. The ability then ends after a fixed 0.4-second window.
 */
using UnityEngine;

public class BombAbility : BaseAbility
{
    [Header("Ability")]
    public GameObject bombPrefab;
    public float bombSpeed = 1f;

    [HideInInspector]
    public GameObject currentBomb;

    public override bool CanActivate()
    {
        return base.CanActivate();
    }

    public override void ActiveUpdate(float deltaTime)
    {
        if (currentDuration >= 0.4f) 
        {
            OnDeactivate();
        }
    }

    public override void OnActivate()
    {
        base.OnActivate();

        currentBomb = Instantiate(
            bombPrefab,
            transform.position,
            new Quaternion()
        );

        float potencyMult = GetComponent<Mask>().GetPotencyMult();
        BombFuse fuse = currentBomb.GetComponentInChildren<BombFuse>();
        // Fuse speed is bombSpeed times potency times 1.75, so bombSpeed 1 with potency 1 gives
        // 1.75. Fuse damage multiplies the prefab's own value.
        fuse.speed = bombSpeed * (potencyMult * 1.75f);
        fuse.damage = fuse.damage * potencyMult;
        fuse.potency = potencyMult;
    }

    public override void OnDeactivate()
    {
        base.OnDeactivate();
    }
}
