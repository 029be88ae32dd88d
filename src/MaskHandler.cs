/*
 * Keeps the mask model on the player in step with the equipped and held mask data in Inventory.
 * PickUpMask builds a new mask from a pickup, folds in its rune bonuses, moves the previously
 * equipped mask to the held slot if that slot is free, and stores a snapshot as equipped. SetMask
 * rebuilds the model from the equipped data, and Swap exchanges the two slots and then calls it.
 * AbilityInputAction fires the current mask's active ability. Each rebuild destroys the previous
 * model first and invokes UiManager.changeMask.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class MaskHandler : MonoBehaviour
{
    public Mask mask;
    public GameObject maskParent;
    public GameObject[] masks;
    
    MeleeHandler melee;
    Character character;

    // Start is called before the first frame update
    void Start()
    {
        melee = GetComponent<MeleeHandler>();
        character = GetComponent<Character>();
        SetMask();
    }

    public void Swap(InputAction.CallbackContext context){
        // Swapping needs a held mask and is blocked while paused or while the current mask's
        // ability is active.
        if(!context.started || Time.timeScale == 0f || Inventory.heldMask == null || (mask != null && mask.IsAbilityActive()) ){ return; }
        StoredMaskData currentMask = Inventory.equippedMask;
        StoredMaskData newMask = Inventory.heldMask;
        Inventory.heldMask = currentMask;
        Inventory.equippedMask = newMask;
        SetMask();
    }

    public StoredMaskData PickUpMask(Mask maskPickup){
        StoredMaskData oldMask = Inventory.equippedMask;
        if(mask)
        {  
            Destroy(mask.gameObject);
        }
        // The model comes from the masks array at the pickup's maskIndex and is parented under
        // maskParent.
        GameObject inst = Instantiate(masks[maskPickup.maskIndex], maskParent.transform);
        mask = inst.GetComponent<Mask>();
        // The base potency is copied, then rune bonuses are added on top, along with their stat
        // multipliers.
        mask.basePotency = maskPickup.basePotency;
        mask.potencySet = true;
        mask.maskIndex = maskPickup.maskIndex;
        mask.runes = maskPickup.runes;
        mask.potency = maskPickup.basePotency;
        // Reads four rune slots, so runes needs at least four entries; a slot with an empty name
        // adds nothing, and each filled slot adds onto the prefab's own multipliers.
        for(int i = 0; i < 4; i++){
            if(mask.runes[i].name != ""){
            mask.attackMult += mask.runes[i].attackMult;
            mask.defenseMult += mask.runes[i].defenseMult;
            mask.speedMult += mask.runes[i].speedMult;
            mask.potency += mask.runes[i].potencyAddition;
            }
        }

        Vector3 holdOffset = new Vector3(0.00034f, 0.00263f, -0.00071f);
        inst.transform.SetLocalPositionAndRotation(holdOffset, Quaternion.identity);
        inst.transform.localScale = new Vector3(0.006f, 0.006f, 0.006f);
        // When the held slot is free, the old equipped mask moves there and null is returned, so
        // the caller drops nothing; otherwise the caller gets the old equipped data back.
        if(Inventory.heldMask == null && Inventory.equippedMask != null){
            Inventory.heldMask = Inventory.equippedMask;
            oldMask = null;
        }
        Inventory.equippedMask = MaskToData(mask);
        // The pickup component that comes with the prefab is removed from the worn copy.
        MaskPickup pickup = inst.GetComponentInChildren<MaskPickup>();
        if(pickup != null){
            Destroy(pickup.gameObject);
        }
        UiManager.changeMask.Invoke();

        return oldMask;
    }

    public void SetMask(){
        if(Inventory.equippedMask != null){
            if(mask)
            {
                Destroy(mask.gameObject);
            }
            GameObject inst = Instantiate(masks[Inventory.equippedMask.maskIndex], maskParent.transform);
            mask = inst.GetComponent<Mask>();
            // Only potency is restored onto the new instance; the stored multipliers stay in
            // Inventory.equippedMask, which Character reads directly.
            mask.potency = Inventory.equippedMask.potency;
            // The prefab's first child is destroyed on this worn copy.
            Destroy(inst.transform.GetChild(0).gameObject);

            Vector3 holdOffset = new Vector3(0.00034f, 0.00263f, -0.00071f);
            inst.transform.SetLocalPositionAndRotation(holdOffset, Quaternion.identity);
            inst.transform.localScale = new Vector3(0.006f, 0.006f, 0.006f);
            UiManager.changeMask.Invoke();
        }
    }

    public void AbilityInputAction(InputAction.CallbackContext context){
        // The ability fires only on press, while unpaused and alive, with no melee attack active,
        // and when the ability allows it.
        if(!context.started || Time.timeScale == 0f || !character.isAlive){ return; }
        if(mask != null && !melee.isActivated && mask.activeAbility != null && mask.activeAbility.CanActivate()){
            mask.activeAbility.OnActivate();
        }
    }

    /// <summary>
    /// Snapshot of the mask's stats kept in Inventory, so the stats outlive the model.
    /// </summary>
    StoredMaskData MaskToData(Mask m){
        return new StoredMaskData{
            maskName = m.maskName,
            maskDescription = m.maskDescription,
            potency = m.potency,
            basePotency = m.basePotency,
            potencySet = m.potencySet,
            activeAbility = m.activeAbility,
            material = m.material,
            maskIndex = m.maskIndex,
            attackMult = m.attackMult,
            defenseMult = m.defenseMult,
            speedMult = m.speedMult,
            invincibilityMult = m.invincibilityMult,
            offset = m.offset,
            rotationOffset = m.rotationOffset,
            runes = m.runes
        };
    }
}
