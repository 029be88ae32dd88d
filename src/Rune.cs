/*
 * Rune pickups in the world: RuneData holds a rune's stats, and Rune shows them in a shared HUD
 * panel while its Interaction is shown, then adds the data to Inventory.runes on interaction.
 * Events from Interaction call OnShown, OnHidden and OnInteract, and LateUpdate keeps the panel
 * over the rune on screen.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

[System.Serializable]
public class RuneData
{
    public int spriteIndex;

    public string name;
    /// <summary>
    /// Used as a 1-based index into rarityColors, so values outside 1 to 4 go outside that array.
    /// </summary>
    public int rarity;//common (1), uncommon (2), rare (3), and legendary (4).
    public float attackMult;
    public float defenseMult;
    public float speedMult;
    public int potencyAddition;
}
public class Rune : MonoBehaviour
{
    /// <summary>
    /// Ordered by rarity: index 0 is common through index 3 legendary.
    /// </summary>
    public static readonly Color[] rarityColors = { new Color(0.58f,0.58f,0.58f), Color.green, new Color(0,0.5f,1), new Color(1, 1, 0) };

    public RuneData data;

    public Vector3 hudOffset;
    GameObject pickupHUD;
    Canvas canvas;
    TMP_Text runeNameText;
    TMP_Text runeDescription;
    TMP_Text runeRarity;
    Interaction interact;
    void Start()
    {
        interact = GetComponent<Interaction>();
        canvas = GameObject.Find("HUD").GetComponent<Canvas>();
        // All runes find and fill the same HUD panel, so whichever rune's OnShown ran last sets
        // its contents.
        pickupHUD = canvas.transform.Find("MaskHUD").gameObject;
        runeNameText = pickupHUD.transform.Find("MaskName").GetComponent<TMP_Text>();
        runeDescription = pickupHUD.transform.Find("Description").GetComponent<TMP_Text>();
        runeRarity = pickupHUD.transform.Find("Potency").GetComponent<TMP_Text>();
    }
    void LateUpdate()
    {
        if (interact.isCurrentlyShown)
        {
            var screenPos = Camera.main.WorldToScreenPoint(transform.position + hudOffset);
            // Moves the screen point so the screen centre is zero, then divides by the canvas
            // scale. Example: at 1920x1080 with scale 2, a point at (1460,540) becomes (500,0)/2 =
            // (250,0).
            pickupHUD.GetComponent<RectTransform>().anchoredPosition = (screenPos - new Vector3(Screen.width, Screen.height)/2)/canvas.scaleFactor;
        }
    }
    public bool CanPickup()
    {
        bool cantPickup = false;
        if (!cantPickup) return true;
        else return false;
    }
    public void OnInteract()
    {
        // Any nonzero disable count on the Interaction blocks pickup.
        if (interact.disable > 0) return;
        if (CanPickup())
        {
            // Only the data is kept; the world object is destroyed right after.
            Inventory.runes.Add(data);
            AudioManager.Instance.PlaySound("pickup_rune", interact.playerChar.transform, 0.6f, -1, 1, 0.7f);
            Destroy(gameObject);
        }
    }
    public void OnShown()
    {
        runeNameText.text = data.name;
        // Only stats other than zero get a line, so a rune with no bonuses shows an empty
        // description.
        runeDescription.text = "";
        if (data.attackMult != 0) runeDescription.text += "Attack damage +" + data.attackMult.ToString()+ "x\r\n";
        if (data.defenseMult != 0) runeDescription.text += "Defense +" + data.defenseMult.ToString() + "x\r\n";
        if (data.speedMult != 0) runeDescription.text += "Movement/cooldown speed +" + data.speedMult.ToString() + "x\r\n";
        if (data.potencyAddition != 0) runeDescription.text += "Potency +" + data.potencyAddition.ToString() + "\r\n";

        runeRarity.color = rarityColors[data.rarity - 1];

        switch (data.rarity)
        {
            case 1:
                runeRarity.text = "Common";
                break;
            case 2:
                runeRarity.text = "Uncommon";
                break;
            case 3:
                runeRarity.text = "Rare";
                break;
            case 4:
                runeRarity.text = "Legendary";
                break;
        }
        pickupHUD.SetActive(true);
    }
    public void OnHidden()
    {
        if (pickupHUD) pickupHUD.SetActive(false);
    }
}
