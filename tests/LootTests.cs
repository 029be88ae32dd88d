/*
 * Drives floors through the test host to check chest locking and opening, the potency range and
 * rune count of each rarity, potency colour bands, taking and swapping masks, and applying runes
 * from the inventory screen.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class LootTests
{
    [Fact]
    public void ChestStaysLockedUntilItsRoomIsClearedThenOpensOnce()
    {
        Host host = Play.Floor(5);
        Room room = LevelGeneration.rooms[1];
        // Walking into the room stops once enemies are alive. That keeps the chest locked for the
        // first Interact.
        Play.WalkTo(host, Play.Centre(room), () => Room.enemiesAlive > 0);
        // The target is offset from the chest, and the walk ends as soon as the chest's prompt is
        // showing.
        Play.WalkTo(host, room.chest.transform.position + new Vector3(1, 4.5f, 0), () => room.chest.GetComponent<Interaction>().isCurrentlyShown);
        host.Wait(0.05f);
        Assert.Equal("Locked", Play.Find<TMP_Text>("Title").text);
        Play.Find<Canvas>("HUD").scaleFactor = 2;
        host.Wait(0.05f);
        Vector3 at = Camera.main.WorldToScreenPoint(room.chest.transform.position + room.chest.hudOffset);
        // With the HUD scale at 2, the prompt's anchored x is the screen offset from centre
        // halved. For example, at.x 1400 on a 1920-wide screen gives (1400 - 960) / 2 = 220.
        Assert.Equal((at.x - Screen.width / 2f) / 2, Play.Find<RectTransform>("GenericInteract").anchoredPosition.x, 1);
        // Interact on the locked chest must leave it closed.
        host.Run("press Interact");
        Assert.False(room.chest.isOpened);
        // Killing every Enemy-tagged character clears the room, so the title switches to the open
        // prompt.
        foreach (Character enemy in Object.FindObjectsByType<Character>().Where(c => c.CompareTag("Enemy"))) enemy.Kill();
        host.Wait(0.1f);
        Assert.Equal("Open " + room.chest.rarity + " Chest", Play.Find<TMP_Text>("Title").text);
        host.Run("press Interact");
        Assert.True(room.chest.isOpened);
        // One mask is dropped. The second Interact below must not drop another.
        Assert.Single(Object.FindObjectsByType<Mask>());
        host.Run("press Interact");
        Assert.Single(Object.FindObjectsByType<Mask>());
        host.Wait(1.5f);
        // 1.5 seconds after opening, the lid hinge sits at 135 degrees about z, compared to whole
        // degrees.
        Assert.Equal(135, room.chest.hinge.localEulerAngles.z, 0);
    }

    [Theory]
    [InlineData(ChestRarity.Common, 0, 50, 75)]
    [InlineData(ChestRarity.Uncommon, 1, 50, 160)]
    [InlineData(ChestRarity.Legendary, 2, 50, 200)]
    public void ChestRarityRollsPotencyAndRunes(ChestRarity rarity, int runes, int least, int most)
    {
        Host host = Play.Floor(6);
        // The chests array is indexed by the rarity's value minus one.
        GameObject prefab = Play.Find<LevelGeneration>("Tilemap").chests[(int)rarity - 1];
        for (int i = 0; i < 4; i++)
        {
            // Each chest is spawned 40 units further along x, starting 30 units from the player.
            Chest chest = Object.Instantiate(prefab, Play.Player.position + new Vector3(40 * i + 30, -0.5f, 0), Quaternion.identity).GetComponent<Chest>();
            // Unlocking by hand lets OnInteract open it without clearing a room.
            chest.locked = false;
            // The short wait gives the new chest a frame before it is opened.
            host.Wait(0.02f);
            chest.OnInteract();
        }
        // Four chests were opened, so every dropped mask must fall inside the row's range and
        // there must be four times the row's rune count.
        Assert.All(Object.FindObjectsByType<Mask>(), m => Assert.InRange(m.potency, least, most));
        Assert.Equal(4 * runes, Object.FindObjectsByType<Rune>().Length);
    }

    [Theory]
    [InlineData(75, 1, 0, 0)]
    [InlineData(99, 1, 0.46f, 0)]
    [InlineData(125, 0.58f, 0.58f, 0.58f)]
    [InlineData(170, 0, 1, 0)]
    [InlineData(171, 1, 1, 0)]
    public void PotencyShowsInItsColourBand(int potency, float r, float g, float b)
    {
        Host host = Play.Floor(9);
        Mask pickup = Object.Instantiate(Play.Find<MaskHandler>("Player").masks[3], Play.Player.position + new Vector3(1, 0, 0), Quaternion.identity).GetComponent<Mask>();
        pickup.SetPotency(potency);
        host.Wait(0.05f);
        Assert.Equal(new Color(r, g, b), Play.Find<TMP_Text>("Potency").color);
    }

    [Fact]
    public void TakingMasksEquipsThemKeepsOneHeldAndLeavesTheThirdSwappableWithSwap()
    {
        Host host = Play.Floor(7);
        var handler = Play.Find<MaskHandler>("Player");
        Mask pickup = Object.Instantiate(handler.masks[0], Play.Player.position + new Vector3(1, 0, 0), Quaternion.identity).GetComponent<Mask>();
        // Potency 90 plus the rune's potencyAddition of 10 is the 100 checked once the mask is
        // taken. Its speedMult of 0.2 gives 1 + 0.2 = 1.2.
        pickup.SetPotency(90);
        pickup.runes[0] = new RuneData { name = "Rune of Haste", rarity = 3, spriteIndex = 2, speedMult = 0.2f, potencyAddition = 10 };
        host.Wait(0.05f);
        Assert.Equal("Fire Mask", Play.Find<TMP_Text>("MaskName").text);
        Assert.Equal("90% potency", Play.Find<TMP_Text>("Potency").text);
        Assert.Equal(new Color(1, 0.46f, 0), Play.Find<TMP_Text>("Potency").color);
        Play.Find<Canvas>("HUD").scaleFactor = 2;
        host.Wait(0.05f);
        MaskPickup shown = pickup.GetComponentInChildren<MaskPickup>();
        Vector3 at = Camera.main.WorldToScreenPoint(shown.transform.position + shown.hudOffset);
        // The same halving as for x, applied to the vertical offset from screen centre.
        Assert.Equal((at.y - Screen.height / 2f) / 2, Play.Find<RectTransform>("MaskHUD").anchoredPosition.y, 1);
        host.Run("press Interact");
        host.Wait(0.05f);
        Assert.Equal("Fire Mask", Inventory.equippedMask.maskName);
        Assert.Equal(100, Inventory.equippedMask.potency);
        Assert.Equal(1.2f, Inventory.equippedMask.speedMult, 3);
        Assert.Null(Inventory.heldMask);
        var ui = Play.Find<UiManager>("HUD");
        // The Fire Mask uses sprite 0. Its first child is shown and its second is hidden.
        Assert.Same(ui.maskSprites[0], ui.maskMain.sprite);
        Assert.True(ui.maskMain.transform.GetChild(0).gameObject.activeSelf);
        Assert.False(ui.maskMain.transform.GetChild(1).gameObject.activeSelf);

        Play.TakeMask(host, 1);
        Assert.Equal("Bomber Mask", Inventory.equippedMask.maskName);
        Assert.Equal("Fire Mask", Inventory.heldMask.maskName);
        Assert.True(ui.maskAlt.gameObject.activeSelf);
        // With both slots full, taking a third mask equips it and leaves the previous equipped
        // mask, the Bomber, on the ground. The Fire Mask stays held.
        Play.TakeMask(host, 2);
        Assert.Equal("Punch Mask", Inventory.equippedMask.maskName);
        // Apart from the handler's own mask, the only Mask object left must be the Bomber.
        Mask left = Object.FindObjectsByType<Mask>().Single(m => m != handler.mask);
        Assert.Equal("Bomber Mask", left.maskName);

        // Swap exchanges the equipped and held data and replaces the handler's mask component with
        // the matching type.
        host.Run("press Swap");
        Assert.Equal("Fire Mask", Inventory.equippedMask.maskName);
        Assert.Equal("Punch Mask", Inventory.heldMask.maskName);
        Assert.IsType<FireMask>(handler.mask);
        host.Wait(0.05f);
        host.Run("press Ability");
        // A Swap pressed right after Ability leaves the Fire Mask equipped.
        host.Run("press Swap");
        Assert.Equal("Fire Mask", Inventory.equippedMask.maskName);
        // Taking the Bomber Mask leaves the Fire Mask, rune and all, in its place; taking that back counts the rune once.
        host.Run("press Interact");
        host.Wait(0.05f);
        host.Run("press Interact");
        Assert.Equal("Fire Mask", Inventory.equippedMask.maskName);
        // 100 is 90 plus the rune's 10 counted once.
        Assert.Equal(100, handler.mask.potency);
    }

    [Fact]
    public void RunesGoIntoTheInventoryAndApplyToTheFirstEmptySlot()
    {
        Host host = Play.Floor(8);
        // Without an equipped mask, the Inventory key does not open the screen.
        host.Run("press Inventory");
        Assert.False(GameObject.Find("Inventory"));
        Play.TakeMask(host, 0);
        // Rune 0 is the Rune of Might. Its description ends with a CRLF line break.
        Object.Instantiate(Play.Rune(0), Play.Player.position + new Vector3(0, 0, 1), Quaternion.identity);
        host.Wait(0.05f);
        Assert.Equal("Attack damage +0.25x\r\n", Play.Find<TMP_Text>("Description").text);
        Assert.Equal("Common", Play.Find<TMP_Text>("Potency").text);
        host.Run("press Interact");
        // Rune of Power goes straight into the list as a second rune.
        Inventory.runes.Add(new RuneData { name = "Rune of Power", rarity = 4, spriteIndex = 3, potencyAddition = 25 });
        host.Run("press Inventory");
        Assert.True(GameObject.Find("Inventory"));
        // The open inventory sets time scale to 0. Closing it at the end restores 1.
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(2, GameObject.Find("RuneBoxes").transform.childCount);
        // Selecting Might previews no potency change and a green +0.25 on the attack multiplier.
        host.Run("click RuneBox(Clone)");
        var texts = Play.Find<UiManager>("HUD").inventoryTexts;
        Assert.Equal("100% potency ", texts[1].text);
        Assert.Contains("Attack multiplier: 1<color=#00FF00> +0.25</color>", texts[2].text);
        // A second box is named with a trailing 2. Selecting it previews Power's +25 potency.
        host.Run("click RuneBox(Clone) 2");
        Assert.Equal("100% potency <color=#00FF00> +25</color>", texts[1].text);
        host.Run("click ApplyRune");
        Assert.Equal("Rune of Power", Inventory.equippedMask.runes[0].name);
        // Applying fills slot 0 and raises potency 100 + 25 = 125, both in the stored data and on
        // the live mask.
        Assert.Equal(125, Inventory.equippedMask.potency);
        Assert.Equal(125, Play.Find<MaskHandler>("Player").mask.potency);
        // The applied rune leaves the list, and the boxes are rebuilt down to one.
        Assert.Equal("Rune of Might", Inventory.runes.Single().name);
        Assert.Single(GameObject.Find("RuneBoxes").transform.Cast<Transform>());
        // With slots 1 to 3 filled as well, no empty slot remains, so the apply button reads Mask
        // Full.
        for (int i = 1; i < 4; i++) Inventory.equippedMask.runes[i] = new RuneData { name = "Filler", rarity = 1 };
        host.Run("click RuneBox(Clone)");
        Assert.Equal("Mask Full", Play.Find<TMP_Text>("ApplyText").text);
        host.Run("press Inventory");
        host.Wait(0.05f);
        Assert.False(GameObject.Find("Inventory"));
        Assert.Equal(1, Time.timeScale);
    }
}
