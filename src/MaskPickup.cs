/*
 * Handles a mask lying in the world. While its Interaction is shown, it positions a shared HUD
 * panel and fills it with the mask's name, description and colour-coded potency. On interaction it
 * hands the mask to the player's MaskHandler. If the handler returns null, the pickup is
 * destroyed. If it returns stored data, this pickup takes on those fields and that material, so
 * the ground mask is replaced by the returned one. HUD elements are found by name in Start, so the
 * scene needs a HUD canvas with those children.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;


public class MaskPickup : MonoBehaviour
{
    private Mask mask;
    private Interaction interact;

    private GameObject pickupHUD;
    private Canvas canvas;
    private TMP_Text maskName;
    private TMP_Text maskDescription;
    private TMP_Text maskPotency;

    public Vector3 hudOffset;
    public Vector3 pickupRotation;

    private void Awake()
    {
        mask = GetComponentInParent<Mask>();
        // Applied in Awake so the mask is rotated before its first frame.
        mask.transform.localEulerAngles = pickupRotation;
    }

    // Start is called before the first frame update
    private void Start()
    {
        interact = GetComponent<Interaction>();
        canvas = GameObject.Find("HUD").GetComponent<Canvas>();
        pickupHUD = canvas.transform.Find("MaskHUD").gameObject;
        maskName = pickupHUD.transform.Find("MaskName").GetComponent<TMP_Text>();
        maskDescription = pickupHUD.transform.Find("Description").GetComponent<TMP_Text>();
        maskPotency = pickupHUD.transform.Find("Potency").GetComponent<TMP_Text>();
    }

    private void LateUpdate() 
    {
        if (interact.isCurrentlyShown) 
        {
            Vector3 posObj = Camera.main.WorldToScreenPoint(this.transform.position + hudOffset);
            // Converts the screen point to an offset from the screen centre, then divides by the
            // canvas scale. A point at the centre of a 1920x1080 screen gives (0, 0) before
            // scaling.
            pickupHUD.GetComponent<RectTransform>().anchoredPosition = (posObj - new Vector3(Screen.width, Screen.height, 0) / 2) / canvas.scaleFactor;
        }
    }

    public bool CanPickup() 
    {
        return true;
    }

    public void OnInteract() 
    {
        if (interact.disable > 0 || !CanPickup())
        {
            return;
        }

        MaskHandler handler = interact.playerChar.gameObject.GetComponent<MaskHandler>();

        // The branch below treats null as no mask coming back and any other result as data to copy
        // onto this pickup.
        StoredMaskData maybeMask = handler.PickUpMask(this.mask);

        AudioManager.Instance.PlaySound("pickup_mask", interact.playerChar.transform, 0.6f, -1, 1f, 0.85f);

        if (maybeMask == null) 
        {
            Destroy(mask.gameObject);
            return;
        }
        else 
        {
            this.mask.maskName = maybeMask.maskName;
            this.mask.maskDescription = maybeMask.maskDescription;
            this.mask.potency = maybeMask.potency;
            this.mask.basePotency = maybeMask.basePotency;
            this.mask.potencySet = maybeMask.potencySet;
            this.mask.activeAbility = maybeMask.activeAbility;
            this.mask.material = maybeMask.material;
            this.mask.maskIndex = maybeMask.maskIndex;
            this.mask.attackMult = maybeMask.attackMult;
            this.mask.defenseMult = maybeMask.defenseMult;
            this.mask.speedMult = maybeMask.speedMult;
            this.mask.invincibilityMult = maybeMask.invincibilityMult;
            this.mask.offset = maybeMask.offset;
            this.mask.rotationOffset = maybeMask.rotationOffset;
            this.mask.runes = maybeMask.runes;

            // Expects the parent's second child to have a MeshRenderer on its first child; the
            // visible model takes the swapped-in mask's material.
            transform.parent.GetChild(1).GetChild(0).GetComponent<MeshRenderer>().material = mask.material;
            // Refreshes the HUD so it shows the swapped-in mask's text and potency.
            OnShown();
        }
            
    }

    public void OnShown() 
    {
        maskName.text = mask.maskName;
        maskDescription.text = mask.maskDescription;

        Color potencyHex;

        // Potency bands are: 75 or below red, above 75 and below 100 orange, 100 up to 125 grey,
        // above 125 up to 170 green, and above 170 yellow. For example, 100 falls in the grey
        // band.
        if (mask.potency <= 75) 
        {
            potencyHex = new Color(1, 0, 0);
        }
        else if (mask.potency < 100) 
        {
            potencyHex = new Color(1f, 0.46f, 0f);
        }
        else if (mask.potency <= 125) 
        {
            potencyHex = new Color(0.58f, 0.58f, 0.58f);
        }
        else if (mask.potency <= 170) 
        {
            potencyHex = new Color(0, 1, 0);
        }
        else 
        {
            potencyHex = new Color(1, 1, 0);
        }

        maskPotency.text = mask.potency.ToString() + "% potency";
        maskPotency.color = potencyHex;

        pickupHUD.SetActive(true);
    }

    public void OnHidden() 
    {
        // Guarded so a call before Start has found the panel, or after the panel is destroyed,
        // does nothing.
        if (pickupHUD) 
        {
            pickupHUD.SetActive(false);
        }
    }
}
