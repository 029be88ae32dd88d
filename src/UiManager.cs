/*
 * Runs the HUD and the rune inventory screen. Other code triggers it through the static events,
 * whose listeners call the matching instance methods. Update polls the screen size to rebuild the
 * gameplay render texture, and it dims the mask icon from Mask.coolingDown. Opening the inventory
 * pushes pauseMod into TimeManager's list, and closing it removes the mod. Selecting a rune
 * previews its bonuses. AddRune moves the rune from Inventory.runes into the equipped mask's first
 * free slot, and UpdateMask then recomputes the mask's stats.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using TMPro;

public class UiManager : MonoBehaviour
{
    /// <summary>
    /// Static events outlive a scene: Start adds listeners again after each reload in
    /// FloorResetSequence, and OnDestroy takes them off.
    /// </summary>
    public static UnityEvent changeHp = new UnityEvent();
    public static UnityEvent changeMask = new UnityEvent();
    public static UnityEvent spawnInventory = new UnityEvent();
    public static UnityEvent resetFloor = new UnityEvent();
    public static UnityEvent<int> selectRune = new UnityEvent<int>();
    public static UnityEvent<Vector3, float, bool> spawnHitIndicator = new UnityEvent<Vector3, float, bool>();

    public Character player;
    public Slider hpSlider;
    public GameObject fullHeart;
    public Sprite[] hearts;
    public Image heart;
    public Image borderTint;
    public RenderTexture gameplayTexture;
    public Material pixelShaderMat;
    public GameObject hitIndicator;
    public Image maskMain, maskAlt;
    public Sprite[] maskSprites;
    public Sprite[] runeSprites;
    public Image pixelTint;
    public CanvasGroup maskGroup;

    /// <summary>
    /// Set while the LowHealth coroutine runs, so ChangeHp never starts a second pulse; the
    /// coroutine clears it itself.
    /// </summary>
    private bool lowHealth;

    /// <summary>
    /// One shared instance, so the Remove in SpawnInventory takes out exactly the entry its Add put
    /// in.
    /// </summary>
    private TimeMod pauseMod = new TimeMod { modType = "StopTime" };

    [Header("Inventory")]
    public GameObject inventory;
    public GameObject maskInventory;
    public TMP_Text[] inventoryTexts;
    public GameObject newRuneBox;
    public Transform runeBoxParent;
    public Button addRuneButton;
    public TextMeshProUGUI runeButtonText;

    /// <summary>
    /// Starts at zero, so the first Update sees a changed size and builds the texture once.
    /// </summary>
    private Vector2 oldResolution;

    /// <summary>
    /// Index into Inventory.runes of the rune picked in the menu; -1 means none, which AddRune
    /// ignores.
    /// </summary>
    private int selectedRuneIndex;

    void Start()
    {
        changeHp.AddListener(ChangeHp);
        changeMask.AddListener(ChangeMask);
        spawnInventory.AddListener(SpawnInventory);
        resetFloor.AddListener(ResetFloor);
        selectRune.AddListener(SelectRune);
        spawnHitIndicator.AddListener(SpawnHitIndicator);

        StartCoroutine(FadeIn());

        // Draws the HUD masks from Inventory at load, without waiting for a changeMask event.
        ChangeMask();
    }

    void OnDestroy()
    {
        changeHp.RemoveListener(ChangeHp);
        changeMask.RemoveListener(ChangeMask);
        spawnInventory.RemoveListener(SpawnInventory);
        resetFloor.RemoveListener(ResetFloor);
        selectRune.RemoveListener(SelectRune);
        spawnHitIndicator.RemoveListener(SpawnHitIndicator);
    }

    IEnumerator FadeIn()
    {
        // Alpha falls from 1 by unscaled time, so the fade takes about a second and still runs
        // while time is stopped.
        for (float t = 1f; t > 0.0f; t -= Time.unscaledDeltaTime)
        {
            pixelTint.color = new Color(0, 0, 0, t);

            yield return null;
        }

        // The loop's last frame leaves a small positive alpha; this clears it fully.
        pixelTint.color = new Color(0, 0, 0, 0);
    }

    private void Update()
    {
        if (oldResolution != new Vector2(Screen.width, Screen.height))
        {
            ChangeResolution();
        }
        oldResolution = new Vector2(Screen.width, Screen.height);

        if (Mask.coolingDown)
        {
            maskGroup.alpha = 0.3f;
        }
        else
        {
            maskGroup.alpha = 1f;
        }
    }

    private void ChangeResolution()
    {
        // A created RenderTexture can't be resized, so it is released, given its new width and
        // created again.
        gameplayTexture.Release();

        // The width follows the screen's aspect for 216 rows and the height is left as is:
        // 1920x1080 gives 1920 / 5 = 384, and 2560x1080 gives 512.
        gameplayTexture.width = Mathf.RoundToInt(Screen.width / ((float)Screen.height / 216));

        gameplayTexture.Create();

        // The material's _Size vector must match the texture's new pixel size.
        pixelShaderMat.SetVector("_Size", new Vector4(gameplayTexture.width, gameplayTexture.height));

        // ResetAspect drops any fixed aspect, so the camera's aspect is computed again.
        GameObject.Find("GameCamera").GetComponent<Camera>().ResetAspect();
    }

    public void ChangeHp()
    {
        hpSlider.value = player.health / player.maxHealth;

        // The full heart shows only when health equals maxHealth exactly.
        fullHeart.SetActive(player.health == player.maxHealth);

        // The heart uses sprite 0 when the player has no poison and sprite 1 otherwise.
        if (player.currentPoison == 0)
        {
            heart.sprite = hearts[0];
        }
        else
        {
            heart.sprite = hearts[1];
        }

        // Starts the red pulse once health drops below a quarter, for example under 25 of 100.
        if (!lowHealth && player.health < player.maxHealth * 0.25f)
        {
            StartCoroutine(LowHealth());
        }
    }

    IEnumerator LowHealth()
    {
        lowHealth = true;

        float timer = 0f;
        while (lowHealth)
        {
            timer += Time.deltaTime * 2;
            // The timer gains 2 per second, so alpha swings between about 0.033 and 0.167 with a
            // period of about 3.14 seconds.
            borderTint.color = new Color(1, 0, 0, Mathf.Sin(timer) / 15f + 0.1f);

            yield return null;
            // Rechecked after each frame, so the loop ends once health is back to a quarter or
            // more, and the tint is then cleared.
            lowHealth = player.health < player.maxHealth * 0.25f;
        }

        borderTint.color = new Color(1, 0, 0, 0);
    }

    public void ChangeMask()
    {
        // The icons are only ever switched on here. With no equipped mask nothing changes, and the
        // alternate icon shows only when there is also a held mask.
        if (Inventory.equippedMask != null)
        {
            maskMain.gameObject.SetActive(true);
            UpdateMask(maskMain.gameObject, Inventory.equippedMask);

            if (Inventory.heldMask != null)
            {
                maskAlt.gameObject.SetActive(true);
                UpdateMask(maskAlt.gameObject, Inventory.heldMask);
            }
        }
    }

    public void SpawnHitIndicator(Vector3 pos, float damage = 0f, bool player = false)
    {
        TextMeshPro textMesh = Instantiate(hitIndicator, pos + Vector3.up, new Quaternion()).GetComponent<TextMeshPro>();

        // Positive damage shows as -N, in red when the player took it; zero shows Dodge; negative
        // damage is healing, so -5 shows +5 in green.
        if (damage > 0f)
        {
            if (player)
            {
                textMesh.color = Color.red;
            }
            textMesh.text = "-" + damage.ToString();
        }
        else if (damage == 0f)
        {
            textMesh.text = "Dodge";
        }
        else
        {
            textMesh.color = Color.green;
            textMesh.text = "+" + Mathf.Abs(damage).ToString();
        }
    }

    /// <summary>
    /// Recomputes the mask's multipliers and potency from scratch on each call, so repeated calls
    /// don't stack. Base 100 with runes of +10 and +15 potency gives 125, and attack runes of 0.2
    /// and 0.1 give 1.3.
    /// </summary>
    public void UpdateMask(GameObject maskObj, StoredMaskData mask)
    {
        maskObj.GetComponent<Image>().sprite = maskSprites[mask.maskIndex];

        mask.attackMult = 1f;
        mask.defenseMult = 1f;
        mask.speedMult = 1f;

        mask.potency = mask.basePotency;

        // Expects four rune slots and at least four child images on maskObj, in slot order.
        for (int i = 0; i < 4; i++)
        {
            GameObject runeObj = maskObj.transform.GetChild(i).gameObject;

            if (mask.runes[i].name != "")
            {
                runeObj.SetActive(true);
                // runeSprites holds two sprites per rune: slots 0 and 1 take the even one and
                // slots 2 and 3 the odd one, so spriteIndex 3 picks sprite 6 or 7.
                if (i > 1)
                {
                    runeObj.GetComponent<Image>().sprite = runeSprites[mask.runes[i].spriteIndex * 2 + 1];
                }
                else
                {
                    runeObj.GetComponent<Image>().sprite = runeSprites[mask.runes[i].spriteIndex * 2];
                }

                mask.attackMult += mask.runes[i].attackMult;
                mask.defenseMult += mask.runes[i].defenseMult;
                mask.speedMult += mask.runes[i].speedMult;

                mask.potency += mask.runes[i].potencyAddition;
            }
            else
            {
                runeObj.SetActive(false);
            }
        }
    }

    public void ResetFloor()
    {
        StartCoroutine(FloorResetSequence());
    }

    public IEnumerator FloorResetSequence()
    {
        // Fades to black over about a second of unscaled time before the active scene is reloaded.
        for (float t = 0f; t < 1f; t += Time.unscaledDeltaTime)
        {
            pixelTint.color = new Color(0, 0, 0, t);

            yield return null;
        }

        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void SpawnInventory()
    {
        // Toggles the screen. Opening needs a living player and stops time through pauseMod.
        // Closing restores time and clears the dark tint that UpdateInventory laid down.
        if (!inventory.activeInHierarchy)
        {
            if (!player.isAlive) return;

            TimeManager.Instance.timeMods.Add(pauseMod);
            UpdateInventory();
        }
        else
        {
            TimeManager.Instance.timeMods.Remove(pauseMod);
            inventory.SetActive(false);
            pixelTint.color = new Color(0, 0, 0, 0);
        }
    }

    public void SelectRune(int index)
    {
        selectedRuneIndex = index;

        // The potency line uses the same colour bands as UpdateInventory, and the texts show the
        // selected rune's bonuses beside the current values.
        AudioManager.Instance.PlaySound("click");

        // Update the menu
        if (Inventory.equippedMask.potency <= 75)
        {
            inventoryTexts[1].color = Color.red;
        }
        else if (Inventory.equippedMask.potency < 100)
        {
            inventoryTexts[1].color = new Color(1, 0.46f, 0);
        }
        else if (Inventory.equippedMask.potency <= 125)
        {
            inventoryTexts[1].color = new Color(0.58f, 0.58f, 0.58f);
        }
        else if (Inventory.equippedMask.potency <= 170)
        {
            inventoryTexts[1].color = new Color(0, 1, 0);
        }
        else
        {
            inventoryTexts[1].color = new Color(1, 1, 0);
        }

        inventoryTexts[1].text = Inventory.equippedMask.potency + "% potency " + AdditionString(Inventory.runes[index].potencyAddition);
        inventoryTexts[2].text = $"Attack multiplier: {Inventory.equippedMask.attackMult}{AdditionString(Inventory.runes[index].attackMult)}\r\nDefense multiplier: {Inventory.equippedMask.defenseMult}{AdditionString(Inventory.runes[index].defenseMult)}\r\nSpeed/cooldown multiplier: {Inventory.equippedMask.speedMult}{AdditionString(Inventory.runes[index].speedMult)}";

        bool shouldSwap = false;
        // The apply button is enabled only when the equipped mask has a free slot; otherwise it
        // stays disabled from UpdateInventory and reads Mask Full.
        foreach (RuneData rune in Inventory.equippedMask.runes)
        {
            if (rune.name == "")
            {
                shouldSwap = true;
                break;
            }
        }

        if (shouldSwap)
        {
            addRuneButton.interactable = true;
            runeButtonText.text = "Apply Rune <color=#F00>(PERMANANT)";
        }
        else
        {
            runeButtonText.text = "Mask Full";
        }
    }

    private string AdditionString(float addition)
    {
        // A zero addition prints nothing, and 0.2 prints a green +0.2.
        if (addition == 0) return "";

        return "<color=#00FF00>" + " +" + addition + "</color>";
    }

    public void AddRune()
    {
        // With a full mask no slot is found and the rune stays in Inventory.runes, but the click
        // still plays and the screen is rebuilt.
        if (selectedRuneIndex != -1)
        {
            for (int i = 0; i < 4; i++)
            {
                if (Inventory.equippedMask.runes[i].name == "")
                {
                    Inventory.equippedMask.runes[i] = Inventory.runes[selectedRuneIndex];
                    Inventory.runes.RemoveAt(selectedRuneIndex);
                    break;
                }
            }

            AudioManager.Instance.PlaySound("click");

            UpdateInventory();
            // Both the HUD and the inventory mask are refreshed, and UpdateMask also recalculates
            // the stats; the worn mask then takes the new potency.
            UpdateMask(maskMain.gameObject, Inventory.equippedMask);
            player.GetComponent<MaskHandler>().mask.potency = Inventory.equippedMask.potency;
        }
    }

    public void UpdateInventory()
    {
        // Clears the selection, so AddRune does nothing and the button stays disabled until
        // SelectRune runs.
        selectedRuneIndex = -1;
        addRuneButton.interactable = false;
        runeButtonText.text = "Select A Rune";

        List<GameObject> allRuneBoxes = new List<GameObject>();
        // Enumerating a Transform yields its direct children; they are collected first and then
        // destroyed.
        foreach (Transform t in runeBoxParent.GetComponentInChildren<Transform>())
        {
            allRuneBoxes.Add(t.gameObject);
        }

        foreach (GameObject go in allRuneBoxes)
        {
            Destroy(go);
        }

        inventory.SetActive(true);
        pixelTint.color = new Color(0, 0, 0, 0.75f);

        // UpdateMask here also recalculates the stats shown in the texts below.
        UpdateMask(maskInventory, Inventory.equippedMask);
        inventoryTexts[0].text = Inventory.equippedMask.maskName;
        // Potency colour bands: 75 or less is red, under 100 orange, up to 125 grey, up to 170
        // green and anything above yellow, so 130 shows green.
        if (Inventory.equippedMask.potency <= 75)
        {
            inventoryTexts[1].color = new Color(1, 0, 0);
        }
        else if (Inventory.equippedMask.potency < 100)
        {
            inventoryTexts[1].color = new Color(1, 0.46f, 0);
        }
        else if (Inventory.equippedMask.potency <= 125)
        {
            inventoryTexts[1].color = new Color(0.58f, 0.58f, 0.58f);
        }
        else if (Inventory.equippedMask.potency <= 170)
        {
            inventoryTexts[1].color = new Color(0, 1, 0);
        }
        else
        {
            inventoryTexts[1].color = new Color(1, 1, 0);
        }

        inventoryTexts[1].text = Inventory.equippedMask.potency + "% potency";

        inventoryTexts[2].text = $"Attack multiplier: {Inventory.equippedMask.attackMult}\r\nDefense multiplier: {Inventory.equippedMask.defenseMult}\r\nSpeed/cooldown multiplier: {Inventory.equippedMask.speedMult}\r\n";
        foreach (RuneData rune in Inventory.runes)
        {
            GameObject newRune = Instantiate(newRuneBox, runeBoxParent);

            // Rarity counts from 1, so rarity 1 takes the first colour; each box shows that colour
            // at 25% alpha with the rune's odd sprite.
            Color rarityColor = Rune.rarityColors[rune.rarity - 1];
            newRune.GetComponent<Image>().color = new Color(rarityColor.r, rarityColor.g, rarityColor.b, 0.25f);

            newRune.transform.GetChild(0).GetComponent<Image>().sprite = runeSprites[rune.spriteIndex * 2 + 1];
        }
    }
}
