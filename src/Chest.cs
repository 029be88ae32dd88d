/*
 * Runs an openable loot chest. While its Interaction prompt is shown, the shared GenericInteract
 * HUD element is placed over the chest and titled by lock state and rarity. OnInteract, which is
 * wired through the Interaction events, rolls once against the mask table and spawns the result.
 * It then sets the mask's potency by rarity, may spawn rune drops beside it, and plays the lid
 * animation. Opening sets isOpened and raises the Interaction's disable count, so the prompt is no
 * longer offered.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class Chest : MonoBehaviour
{
    [Header("Chest")]
    public bool isOpened;
    public Vector3 hudOffset;

    public bool locked = true;

    [Header("Loot Odds")]
    public ChestRarity rarity = ChestRarity.Common;
    public List<LootEntry> maskChances = new List<LootEntry>();
    public List<LootEntry> runeChances = new List<LootEntry>();

    public Transform hinge;
    Interaction interact;
    
    GameObject interactHUD;
    Canvas canvas;

    TMP_Text hudTitle;
    
    void Start()
    {
        interact = GetComponent<Interaction>();
        canvas = GameObject.Find("HUD").GetComponent<Canvas>();
        interactHUD = canvas.transform.Find("GenericInteract").gameObject;
        hudTitle = interactHUD.transform.Find("Title").GetComponent<TMP_Text>();
    }

    void LateUpdate()
    {
        if(interact.isCurrentlyShown){
            Vector3 screenPos = Camera.main.WorldToScreenPoint(transform.position + hudOffset);
            // The screen position is shifted to a centre origin for the HUD anchor and divided by
            // scaleFactor into canvas units.
            interactHUD.GetComponent<RectTransform>().anchoredPosition = (screenPos - new Vector3(Screen.width, Screen.height)/2)/canvas.scaleFactor;
            SetText();
        }
    }

    public void OnInteract(){
        // Locked, already opened or disabled chests ignore the interaction.
        if(interact.disable > 0 || isOpened || locked){ return; }
        interact.disable++;
        isOpened = true;
        // The roll is 0 to 99, and the first entry whose belowChance is at least the roll wins, so
        // the list order decides the odds.
        int chanceResult = Random.Range(0, 100);
        GameObject didGet = null;
        foreach(LootEntry entry in maskChances){
            if(chanceResult <= entry.belowChance){
                didGet = entry.item;
                break;
            }
        }
        // If no entry matches, the chest still counts as opened and disabled but spawns nothing
        // and does not animate.
        if(didGet){
            GameObject hold = Instantiate(didGet, transform.position, transform.rotation);
            Mask holdMask = hold.GetComponent<Mask>();
            if(holdMask != null){
                // Common masks get an integer potency of 50 to 75 and no runes.
                if(rarity == ChestRarity.Common){
                    holdMask.SetPotency(Random.Range(50, 76));
                }
                else{
                    float mult = 1f;
                    if(rarity == ChestRarity.Uncommon){
                        mult = 2f;
                    }
                    else if(rarity == ChestRarity.Rare){
                        mult = 3f;
                    }
                    else if(rarity == ChestRarity.Legendary){
                        mult = 10f;
                    }
                    // Potency is 50 plus 5 times floor(7.5 times (min(mult, 3) + 1) times r to the
                    // power 2/mult), for r in [0, 1); e.g. Legendary with r = 0.5 gives 0.5^0.2 ≈
                    // 0.87, floor(26.1) = 26, so 180.
                    int calculatedPotency = (int)((Mathf.Floor(7.5f * (Mathf.Min(mult, 3f)+1f) * Mathf.Pow(Random.Range(0, 100f) / 100f, 2f / mult)) * 5f) + 50);
                    holdMask.SetPotency(calculatedPotency);
                    // Legendary gets two rune rolls, while Uncommon and Rare get one.
                    int rerolls = 1;
                    switch(rarity){
                        case ChestRarity.Common: if(Random.Range(0, 2) == 0){ rerolls = 0; } break;
                        case ChestRarity.Rare: if(Random.Range(0, 2) == 0){ rerolls = 1; } break;
                        case ChestRarity.Legendary: rerolls = 2; break;
                    }
                    for(int i = 0; i < rerolls; i++){
                        // Rune rolls use 0 to 100 with the same first-match rule; the first rune
                        // lands to the left of the chest and the second to the right.
                        chanceResult = Random.Range(0, 101);
                        didGet = null;
                        foreach(LootEntry entry in runeChances){
                            if(chanceResult <= entry.belowChance){
                                didGet = entry.item;
                                break;
                            }
                        }
                        if(i == 0){
                            Instantiate(didGet, transform.position + (Vector3.left * 0.8f), transform.rotation);
                        }
                        else{
                            Instantiate(didGet, transform.position + (Vector3.right * 0.8f), transform.rotation);
                        }
                    }
                }
            }
            // The first child is hidden before the lid starts to open.
            transform.GetChild(0).gameObject.SetActive(false);
            StartCoroutine(OpenAnim());
        }
    }

    void SetText(){
        if(locked){ hudTitle.text = "Locked"; return; }
        hudTitle.text = "Open " + rarity + " Chest";
    }

    IEnumerator OpenAnim(){
        AudioManager.Instance.PlaySound("chest_open", transform, 0.85f);
        // Swings the hinge about z from 0 toward 135 degrees at 100 degrees per second, one step
        // per frame.
        for(float i = 0; i < 135; i += Time.deltaTime * 100){
            hinge.localRotation = Quaternion.Euler(0, 0, i);
            yield return null;
        }
    }

    public void OnShown(){
        SetText();
        interactHUD.SetActive(true);
    }

    /// <summary>
    /// The null check lets this run before Start has found the HUD.
    /// </summary>
    public void OnHidden(){
        if(interactHUD){ interactHUD.SetActive(false); }
    }
}
