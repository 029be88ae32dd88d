// The host (not engine code): "SampleScene", the dungeon floor, with the player, HUD, tilemap and every prefab its
// scripts spawn.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using Unity.AI.Navigation;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.Tilemaps;
using UnityEngine.UI;
using UnityEngine.VFX;
using static Build;

public static partial class Scenes
{
    /// <summary>
    /// Wraps the named action in the current Actions dictionary, so it only works after SampleScene
    /// has filled it; an absent name throws KeyNotFoundException.
    /// </summary>
    static InputActionReference Ref(string action) => InputActionReference.Create(Actions[action]);

    /// <summary>As the engine's player-input component does: the method hears every phase of the action.</summary>
    static void Bind(string action, System.Action<InputAction.CallbackContext> method)
    {
        // Started, performed and canceled all reach the same method, which has to tell the phase
        // apart from the context itself.
        Actions[action].started += method;
        Actions[action].performed += method;
        Actions[action].canceled += method;
    }

    static Interaction Interactable(GameObject g, UnityAction onInteract, UnityAction onShown, UnityAction onHidden)
    {
        // The Interaction listens to the Interact action. Its three events go to whatever handlers
        // the caller passes, so the same helper serves runes, mask pickups and chests.
        return g.Add<Interaction>(i =>
        {
            i.inputAction = Ref("Interact");
            i.onInteract.AddListener(onInteract);
            i.onShown.AddListener(onShown);
            i.onHidden.AddListener(onHidden);
        });
    }

    static void SampleScene()
    {
        // A new InputAction is made for each name on every build of this scene, replacing the
        // previous dictionary. Bindings from an earlier load stay on the old actions.
        Actions = ActionNames.ToDictionary(n => n, n => new InputAction(n));
        Obj("AudioManager", null, null, typeof(AudioManager));
        Obj("TimeManager", null, null, typeof(TimeManager));
        Obj("slowmotion", null, null, typeof(AudioSource)).GetComponent<AudioSource>().loop = true;
        Obj("prism", null, null, typeof(AudioSource)).GetComponent<AudioSource>().loop = true;
        // The ground box is 4000×1×4000 centred at y -5.5, so its top face is at y -5. That is
        // just below the player's start height of -4.
        Obj("Ground", null, new Vector3(0, -5.5f, 0)).Box(new Vector3(4000, 1, 4000));

        // Prefabs the scripts spawn.
        GameObject spawnEffect = Prefab("SpawnEffect", typeof(VisualEffect), typeof(SetStubby));
        GameObject heart = Prefab("Heart", typeof(Heart));
        // As a trigger, the heart reports overlaps without blocking movement.
        heart.Box(new Vector3(1.5f, 3, 1.5f), default, true);
        heart.GetComponent<Heart>().rotateSpeed = 90;
        GameObject hitIndicator = Prefab("HitIndicator", typeof(TextMeshPro), typeof(HitIndicator), typeof(Billboard));
        hitIndicator.GetComponent<HitIndicator>().text = hitIndicator.GetComponent<TextMeshPro>();
        GameObject explosion = Prefab("Explosion", typeof(Explosion));
        explosion.Box(new Vector3(4, 4, 4), default, true);
        // The explosion deals 20 health and 30 posture damage. Its knockback is 4 straight up in
        // world space, not relative to the dealer.
        explosion.GetComponent<Explosion>().damageEvent = Hit(20, 30, new Vector3(0, 4, 0), KnockbackRelative.World);
        GameObject bomb = Prefab("Bomb");
        // The fuse is a child 1 unit above the bomb root and holds the explosion prefab.
        Obj("Fuse", bomb.transform, new Vector3(0, 1, 0)).Add<BombFuse>(f => f.explodey = explosion);
        GameObject fireball = Prefab("Fireball", typeof(Rigidbody), typeof(Projectile));
        fireball.tag = "Projectile";
        // With gravity off, the fireball does not fall while it moves.
        fireball.GetComponent<Rigidbody>().useGravity = false;
        fireball.Box(Vector3.one, default, true);
        // The fireball's user is "Player", while the enemy bullet below gets "Enemy".
        fireball.GetComponent<Projectile>().user = "Player";
        // Deals 15 health and 20 posture damage, with knockback 4 along z relative to the dealer.
        fireball.GetComponent<Projectile>().healthEvent = Hit(15, 20, new Vector3(0, 0, 4));
        GameObject bullet = Prefab("EnemyBullet", typeof(Rigidbody), typeof(Projectile), typeof(EnemyBullet));
        bullet.tag = "Projectile";
        bullet.GetComponent<Rigidbody>().useGravity = false;
        bullet.Box(new Vector3(0.5f, 0.5f, 0.5f), default, true);
        bullet.GetComponent<Projectile>().user = "Enemy";
        // Deals 5 health and no posture damage, with a poisonAmount of 3.
        bullet.GetComponent<Projectile>().poisonAmount = 3;
        bullet.GetComponent<Projectile>().healthEvent = Hit(5);
        GameObject laser = Prefab("Laser", typeof(LaserShoot), typeof(VisualEffect));
        // A 10-long box centred 5 ahead spans from the laser's origin to z = 10.
        laser.Box(new Vector3(1, 1, 10), new Vector3(0, 0, 5), true);
        laser.GetComponent<LaserShoot>().healthEvent = Hit(4);
        laser.GetComponent<LaserShoot>().deathTime = 1.5f;
        // The asset field points at the laser's own VisualEffect component.
        laser.GetComponent<LaserShoot>().asset = laser.GetComponent<VisualEffect>();
        GameObject chargeUp = Prefab("ChargeUp", typeof(ChargeUp));
        chargeUp.GetComponent<ChargeUp>().chargeTime = 0.6f;
        // ChargeUp carries a chargeTime of 0.6 and the laser prefab. The Laser Mask's ability is
        // given ChargeUp as its prefab, not the laser itself.
        chargeUp.GetComponent<ChargeUp>().laserFire = laser;
        GameObject deflect = Prefab("Deflect", typeof(DeflectScript));
        // Tagged Projectile, like the fireball and enemy bullet.
        deflect.tag = "Projectile";
        deflect.Box(new Vector3(2, 3, 6), default, true);
        deflect.GetComponent<DeflectScript>().slimeDamage = Hit(10, 30);
        GameObject punch = Prefab("Punch", typeof(PunchHitbox));
        // A 3×2×3 box centred 1.5 ahead reaches from the origin to z = 3; the sword uses the same
        // shape.
        punch.Box(new Vector3(3, 2, 3), new Vector3(0, 0, 1.5f), true);
        // Deals 12 health and 25 posture damage, with knockback 15 forward and 3 up, relative to
        // the dealer.
        punch.GetComponent<PunchHitbox>().damageEvent = Hit(12, 25, new Vector3(0, 3, 15));
        GameObject sword = Prefab("Sword", typeof(Sword));
        sword.Box(new Vector3(3, 2, 3), new Vector3(0, 0, 1.5f), true);
        // Deals 10 health and 40 posture damage, with knockback 5 forward.
        sword.GetComponent<Sword>().damageEvent = Hit(10, 40, new Vector3(0, 0, 5));
        sword.GetComponent<Sword>().modelScale = Vector3.one;
        Obj("Model", sword.transform, null, typeof(MeshRenderer));

        var runes = new List<GameObject>();
        // Each tuple is (name, rarity 1 to 4, attack, defense and speed multipliers, potency
        // addition).
        foreach (var (name, rarity, attack, defense, speed, potency) in new[] {
            ("Rune of Might", 1, 0.25f, 0f, 0f, 0), ("Rune of Guard", 2, 0f, 0.25f, 0f, 0),
            ("Rune of Haste", 3, 0f, 0f, 0.2f, 0), ("Rune of Power", 4, 0.1f, 0f, 0f, 25) })
        {
            GameObject rune = Prefab(name, typeof(Rune));
            Rune r = rune.GetComponent<Rune>();
            // spriteIndex is read before the Add, so the runes get indices 0 to 3 in list order.
            r.data = new RuneData { name = name, spriteIndex = runes.Count, rarity = rarity, attackMult = attack, defenseMult = defense, speedMult = speed, potencyAddition = potency };
            r.hudOffset = new Vector3(0, 1.5f, 0);
            Interactable(rune, r.OnInteract, r.OnShown, r.OnHidden);
            runes.Add(rune);
        }

        var masks = new List<GameObject>();
        // A local builder: the ability component is added and configured first, then the mask that
        // references it.
        void Mask<TMask, TAbility>(string name, string description, System.Action<TAbility> set) where TMask : Mask where TAbility : BaseAbility
        {
            GameObject g = Prefab(name);
            TAbility ability = g.Add<TAbility>(set);
            ability.abilityName = name;
            g.Add<TMask>(m =>
            {
                m.maskName = name;
                m.maskDescription = description;
                // potency and basePotency both start at 100.
                m.potency = m.basePotency = 100;
                m.activeAbility = ability;
                // masks.Count is read before this mask is added, so each maskIndex equals its
                // place in masks: Fire 0, Bomber 1, Punch 2, Laser 3, Deflect 4. That list becomes
                // MaskHandler.masks, so call order sets the indices.
                m.maskIndex = masks.Count;
                m.material = new Material { name = name };
                m.offset = new Vector3(0, 0.5f, 0);
            });
            // The interaction sits on a Pickup child, not on the mask root.
            GameObject pickup = Obj("Pickup", g.transform, null, typeof(MaskPickup));
            MaskPickup p = pickup.GetComponent<MaskPickup>();
            p.hudOffset = new Vector3(0, 1.5f, 0);
            Interactable(pickup, p.OnInteract, p.OnShown, p.OnHidden);
            // The mesh is nested as Model/Mesh under the mask root.
            Obj("Mesh", Obj("Model", g.transform).transform, null, typeof(MeshRenderer));
            masks.Add(g);
        }
        Mask<FireMask, FireballAbility>("Fire Mask", "Hurls a fireball where you face.", a => a.fireballPrefab = fireball);
        Mask<BomberMask, BombAbility>("Bomber Mask", "Drops a bomb that bursts when its fuse burns down.", a => a.bombPrefab = bomb);
        Mask<PunchMask, PunchAbility>("Punch Mask", "A heavy punch that throws enemies back.", a => a.punchPrefab = punch);
        // The Laser and Deflect abilities also store their prefabs in a field named
        // fireballPrefab.
        Mask<LaserMask, LaserAbility>("Laser Mask", "Charges, then fires a beam that burns what it touches.", a => a.fireballPrefab = chargeUp);
        Mask<DeflectMask, DeflectAbility>("Deflect Mask", "Turns shots and leaping slimes back on their makers.", a => a.fireballPrefab = deflect);

        var chests = new List<GameObject>();
        foreach (ChestRarity rarity in new[] { ChestRarity.Common, ChestRarity.Uncommon, ChestRarity.Rare, ChestRarity.Legendary })
        {
            // Chest prefabs are named after their rarity, for example "CommonChest".
            GameObject g = Prefab(rarity + "Chest", typeof(Chest));
            Chest c = g.GetComponent<Chest>();
            c.rarity = rarity;
            c.hudOffset = new Vector3(0, 2, 0);
            // In mask order the belowChance values are 20, 40, 60, 80 and 100. All four chests
            // share the same tables and differ only in rarity.
            c.maskChances = masks.Select((m, i) => new LootEntry { item = m, belowChance = 20 * (i + 1) }).ToList();
            // In rune order the belowChance values are 40, 70, 90 and 100.
            c.runeChances = runes.Select((r, i) => new LootEntry { item = r, belowChance = new[] { 40, 70, 90, 100 }[i] }).ToList();
            Obj("Lock", g.transform, null, typeof(MeshRenderer));
            // The lid hangs from a hinge at (0, 1, -0.5).
            c.hinge = Obj("Hinge", g.transform, new Vector3(0, 1, -0.5f)).transform;
            Obj("Lid", c.hinge, null, typeof(MeshRenderer));
            Interactable(g, c.OnInteract, c.OnShown, c.OnHidden);
            chests.Add(g);
        }

        GameObject Enemy(string name, float health, float speed, float size)
        {
            // A shared enemy shell that every enemy type builds on.
            GameObject g = Prefab(name, typeof(Rigidbody), typeof(MeshRenderer), typeof(Character), typeof(NavMeshAgent));
            g.tag = "Enemy";
            // The body box is 1 wide and deep, and size tall.
            g.Box(new Vector3(1, size, 1));
            // Frozen rotation keeps physics from tipping the body over.
            g.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;
            Character c = g.GetComponent<Character>();
            // Health and maxHealth are set together so every enemy spawns at full health.
            c.health = c.maxHealth = health;
            c.moveSpeed = speed;
            c.enemyType = name;
            c.heart = heart;
            // dropHeartChance is 10 for every enemy type.
            c.dropHeartChance = 10;
            c.spawnVFX = spawnEffect;
            c.boomPart = Obj("Boom", g.transform, null, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            Obj("Quad", g.transform, new Vector3(0, 1, 0), typeof(Billboard));
            Obj("Minimap", g.transform, null, typeof(EnemyMinimapObj));
            return g;
        }
        // The slime has 20 health, speed 6 and a 1.2-tall box.
        GameObject slime = Enemy("Slime", 20, 6, 1.2f);
        slime.Add<SlimeMove>(m => m.jumpPower = 4);
        // SlimeMove is added first, so GetComponent inside the set callback finds it when the
        // moveset is filled.
        slime.Add<Slime>(s => s.moveset.Add(slime.GetComponent<SlimeMove>()));
        GameObject hitbox = Obj("Hitbox", slime.transform, null, typeof(SlimeHitbox));
        hitbox.Box(new Vector3(1.6f, 1.6f, 1.6f), default, true);
        // Enemy hitboxes lie on layer 3, which LaserShoot's ray (layers 0-2) leaves out, so the beam reaches the body.
        hitbox.layer = 3;
        // The hitbox is tagged Enemy as well as the body.
        hitbox.tag = "Enemy";
        // Contact damage is 8 health and no posture, with knockback 6 forward and 2 up.
        hitbox.GetComponent<SlimeHitbox>().damageEvent = Hit(8, 0, new Vector3(0, 2, 6));
        // The shooter has 16 health, speed 6 and a 1.2-tall box.
        GameObject shooter = Enemy("ProjectileSlime", 16, 6, 1.2f);
        shooter.Add<ProjectileSlimeShoot>(s => s.bullet = bullet);
        shooter.Add<ProjectileSlimeMove>();
        // The moveset lists shooting before moving.
        shooter.Add<Slime>(s => { s.moveset.Add(shooter.GetComponent<ProjectileSlimeShoot>()); s.moveset.Add(shooter.GetComponent<ProjectileSlimeMove>()); });
        // The skeleton has 30 health, speed 5 and a 2-tall box.
        GameObject skeleton = Enemy("Skeleton", 30, 5, 2);
        skeleton.Add<Animator>();
        GameObject blade = Obj("SwordHitbox", skeleton.transform, null, typeof(SkeleHitbox));
        // A 2×2×2 box centred 1.2 ahead; it deals 10 health damage with knockback 8 forward and 2
        // up.
        blade.Box(new Vector3(2, 2, 2), new Vector3(0, 0, 1.2f), true);
        blade.GetComponent<SkeleHitbox>().damageEvent = Hit(10, 0, new Vector3(0, 2, 8));
        blade.layer = 3;
        // The blade hitbox and its model both start inactive; SkeletonSwordMelee is given both.
        blade.SetActive(false);
        GameObject bladeModel = Obj("SwordModel", skeleton.transform, null, typeof(MeshRenderer));
        bladeModel.SetActive(false);
        skeleton.Add<SkeletonSwordMelee>(s => { s.sword = blade; s.swordModel = bladeModel; });
        // The skeleton's moveset holds only its sword attack.
        skeleton.Add<MeleeSkeleton>(s => s.moveset.Add(skeleton.GetComponent<SkeletonSwordMelee>()));

        GameObject roomTrigger = Prefab("RoomTrigger", typeof(RoomTrigger));
        // Layer 2, the same layer the player is put on.
        roomTrigger.layer = 2;
        roomTrigger.Box(Vector3.one, default, true);
        GameObject Door()
        {
            // A door tile nests root, Door and Bars.
            GameObject door = Prefab("DoorTile");
            Door doorScript = Obj("Door", door.transform, null, typeof(Door)).GetComponent<Door>();
            // The bars sit at local y -2.2, which Host.Map reads as open (D).
            doorScript.bars = Obj("Bars", doorScript.transform, new Vector3(0, -2.2f, 0));
            // A solid 10×2×10 box, offset 4 further down, moves with the bars.
            doorScript.bars.Box(new Vector3(10, 2, 10), new Vector3(0, -4, 0));
            return door;
        }
        GameObject Stairs()
        {
            GameObject stairs = Prefab("Staircase", typeof(EndFloorTrigger));
            // An 8×4×8 trigger centred 4 below the tile.
            stairs.Box(new Vector3(8, 4, 8), new Vector3(0, -4, 0), true);
            return stairs;
        }

        // The player.
        GameObject playerObj = Obj("Player", null, new Vector3(15, -4, 15), typeof(Rigidbody), typeof(MeshRenderer), typeof(Animator),
            typeof(Character), typeof(Player), typeof(MaskHandler), typeof(MeleeHandler), typeof(InteractHandler));
        // Host finds the player by name; the tag is set as well. The start (15, -4, 15) is cell
        // (1, 1) on the 10-unit grid, with the same x and z as the camera rig.
        playerObj.tag = "Player";
        playerObj.layer = 2;
        playerObj.Box(new Vector3(1, 2, 1));
        playerObj.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;
        Character character = playerObj.GetComponent<Character>();
        // The player starts at 100 of 100 health.
        character.health = character.maxHealth = 100;
        Player player = playerObj.GetComponent<Player>();
        // The character's death event calls Player.OnDeathEvent.
        character.onDeathEvent.AddListener(player.OnDeathEvent);
        player.walkingPart = Obj("WalkParticles", playerObj.transform, new Vector3(0, -1, 0), typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        // The torch light, with range 12, sits 3 above the player and carries LightFlicker.
        Obj("Torch", playerObj.transform, new Vector3(0, 3, 0), typeof(LightFlicker)).Add<Light>(l => l.range = 12);
        player.dodgeVFX = Obj("DodgeVFX", playerObj.transform, null, typeof(VisualEffect)).GetComponent<VisualEffect>();
        MaskHandler maskHandler = playerObj.GetComponent<MaskHandler>();
        maskHandler.maskParent = Obj("Head", playerObj.transform, new Vector3(0, 0.8f, 0));
        // The head is scaled by 1/0.006, about 166.7 on each axis.
        maskHandler.maskParent.transform.localScale = Vector3.one / 0.006f;
        // Array order matches each mask's maskIndex.
        maskHandler.masks = masks.ToArray();
        MeleeHandler melee = playerObj.GetComponent<MeleeHandler>();
        melee.weapon = sword;
        melee.weaponModelParent = Obj("WeaponHold", playerObj.transform, new Vector3(0.6f, 0, 0.3f));
        // Six actions are bound to player methods. Interact and Pause are reached only through the
        // references given to Interaction and Pause.
        Bind("Move", player.Move);
        Bind("Dodge", player.DodgeInputAction);
        Bind("Inventory", player.SpawnInventory);
        Bind("Attack", melee.MeleeInputAction);
        Bind("Ability", maskHandler.AbilityInputAction);
        Bind("Swap", maskHandler.Swap);

        // The map camera sits 60 above the start, turned 90° about x to look straight down.
        player.mapCam = Obj("MapCamera", null, new Vector3(15, 60, 15), typeof(Camera));
        player.mapCam.transform.rotation = Quaternion.Euler(90, 0, 0);
        GameObject rig = Obj("CameraRig", null, new Vector3(15, -4, 15), typeof(MouseCamera));
        // The game camera sits (0, 24, -14) from the rig and looks along (0, -24, 14), back down
        // at the rig's origin.
        GameObject cam = Obj("GameCamera", rig.transform, new Vector3(0, 24, -14), typeof(Camera));
        cam.tag = "MainCamera";
        cam.transform.rotation = Quaternion.LookRotation(new Vector3(0, -24, 14));

        // The HUD.
        GameObject hud = Ui("HUD", null, typeof(Canvas));
        Transform h = hud.transform;
        GameObject interact = Ui("GenericInteract", h);
        Text("Title", interact.transform);
        // The interact prompt and the mask HUD below both start hidden.
        interact.SetActive(false);
        GameObject maskHud = Ui("MaskHUD", h);
        Text("MaskName", maskHud.transform);
        Text("Description", maskHud.transform);
        Text("Potency", maskHud.transform);
        maskHud.SetActive(false);
        // GameFade starts as a fully clear image.
        Ui("GameFade", h).Add<Image>(i => i.color = Color.clear);
        // Only the text component is disabled, so the object stays active; Show skips these texts
        // until they are enabled.
        Text("DeathText", h, "You Died").enabled = false;
        Text("LayerDeath", h).enabled = false;
        // Pause reads the Pause action.
        Pause pause = Ui("ScaleHUD", h).Add<Pause>(p => p.inputAction = Ref("Pause"));
        pause.pauseMenu = Ui("PauseMenu", pause.transform);
        Button("Resume", pause.pauseMenu.transform, pause.Resume);
        Button("Menu", pause.pauseMenu.transform, pause.Menu);
        Button("Exit", pause.pauseMenu.transform, pause.Exit);
        // The pause menu starts inactive, so Host's click finds none of its buttons until it is
        // shown.
        pause.pauseMenu.SetActive(false);
        GameObject intro = Ui("Intro", h, typeof(OnLoad));
        // The intro texts start fully transparent, which keeps them out of Show until they gain
        // colour.
        Text("IntroTitle", intro.transform).color = Color.clear;
        Text("IntroDesc", intro.transform).color = Color.clear;
        GameObject tutorial = Ui("Tutorial", h);
        // The tutorial text object is created inside the set callback and handed to the Tutorial
        // component.
        tutorial.Add<Tutorial>(t => t.text = Text("TutorialText", tutorial.transform));
        Ui("Cursor", h, typeof(Image), typeof(CursorPosition));

        // An image with four child slots, RuneSlot0 to RuneSlot3.
        Image MaskImage(string name, Transform parent)
        {
            Image image = Ui(name, parent).Add<Image>();
            for (int i = 0; i < 4; i++) Ui("RuneSlot" + i, image.transform, typeof(Image));
            return image;
        }
        UiManager ui = hud.Add<UiManager>();
        ui.player = character;
        // The slider starts at 1.
        ui.hpSlider = Ui("HpSlider", h).Add<Slider>(s => s.value = 1);
        ui.fullHeart = Ui("FullHeart", h);
        // hearts[0] is the plain heart and hearts[1] the poisoned one; the heart image starts with
        // hearts[0].
        ui.hearts = new[] { Blank("Heart"), Blank("PoisonedHeart") };
        ui.heart = Ui("Heart", h).Add<Image>(i => i.sprite = ui.hearts[0]);
        ui.borderTint = Ui("BorderTint", h).Add<Image>(i => i.color = Color.clear);
        // PixelTint starts opaque black.
        ui.pixelTint = Ui("PixelTint", h).Add<Image>(i => i.color = Color.black);
        ui.gameplayTexture = GameplayTexture();
        ui.pixelShaderMat = new Material();
        ui.hitIndicator = hitIndicator;
        ui.maskGroup = Ui("MaskGroup", h).Add<CanvasGroup>();
        ui.maskMain = MaskImage("MaskMain", ui.maskGroup.transform);
        ui.maskAlt = MaskImage("MaskAlt", ui.maskGroup.transform);
        ui.maskMain.gameObject.SetActive(false);
        ui.maskAlt.gameObject.SetActive(false);
        // There is one sprite per mask, in mask order.
        ui.maskSprites = masks.Select(m => Blank(m.name)).ToArray();
        // Each rune gets two sprites, left then right, so rune i sits at 2i and 2i + 1.
        ui.runeSprites = runes.SelectMany(r => new[] { Blank(r.name + " left"), Blank(r.name + " right") }).ToArray();
        ui.inventory = Ui("Inventory", h);
        ui.maskInventory = MaskImage("MaskInventory", ui.inventory.transform).gameObject;
        ui.inventoryTexts = new[] { Text("InventoryName", ui.inventory.transform), Text("InventoryPotency", ui.inventory.transform), Text("InventoryStats", ui.inventory.transform) };
        ui.runeBoxParent = Ui("RuneBoxes", h).transform;
        ui.addRuneButton = Button("ApplyRune", ui.inventory.transform, ui.AddRune);
        // The label is found under its built name "Label" before being renamed ApplyText, so this
        // lookup must run first.
        ui.runeButtonText = ui.addRuneButton.transform.Find("Label").GetComponent<TextMeshProUGUI>();
        ui.runeButtonText.name = "ApplyText";
        ui.inventory.SetActive(false);
        // The rune box is made a prefab while unparented. Its Button is added afterwards and wired
        // to its own RuneButton.Pressed.
        GameObject runeBox = Engine.MakePrefab(Ui("RuneBox", null, typeof(Image), typeof(RuneButton)));
        runeBox.Add<Button>().onClick.AddListener(runeBox.GetComponent<RuneButton>().Pressed);
        Ui("RuneIcon", runeBox.transform, typeof(Image));
        ui.newRuneBox = runeBox;

        // The floor.
        GameObject tilemapObj = Obj("Tilemap", null, Vector3.zero, typeof(Tilemap), typeof(NavMeshSurface));
        // A 10×10 cell size, which Host.Map divides positions by.
        tilemapObj.GetComponent<Tilemap>().cellSize = new Vector3(10, 10, 0);
        var floorTile = new TileScript { name = "Floor" };
        // The floor tile's default is itself, and the hall's default is the floor tile.
        floorTile.tileDefault = floorTile;
        var hallTile = new TileScript { name = "Hall", tileDefault = floorTile };
        // Each rule names all four neighbours: those on the sides whose bits are set must be empty (Null), the others laid
        // (NotNull), and the rule's object is walled on those empty sides (bit i is the side LevelGeneration.directions[i]).
        void Rule(TileScript tile, GameObject made, int emptySides) => tile.m_TilingRules.Add(new RuleTile.TilingRule
        {
            m_GameObject = Walls(made, emptySides),
            m_Neighbors = Enumerable.Range(0, 4).Select(i => (emptySides >> i & 1) == 1 ? TileScript.Neighbor.Null : TileScript.Neighbor.NotNull).ToList(),
            m_NeighborPositions = LevelGeneration.directions.Take(4).ToList()
        });
        // Sides 1 to 15 give 15 floor rules, each with its own walled FloorWalls prefab. No rule
        // is made for 0, where all four neighbours are laid.
        for (int sides = 1; sides < 16; sides++) Rule(floorTile, Prefab("FloorWalls"), sides);
        // 0b0101 leaves directions[0] and [2] empty and walled; 0b1010 covers the other pair. Each
        // door rule gets its own Door prefab.
        Rule(hallTile, Door(), 0b0101);
        Rule(hallTile, Door(), 0b1010);
        // Each mask clears one bit, leaving three empty sides. For example, i = 0 gives 0b1110, a
        // hall laid only toward directions[0]. That makes four stair rules, one per open side.
        for (int i = 0; i < 4; i++) Rule(hallTile, Stairs(), 0b1111 & ~(1 << i));
        // LevelGeneration is added last, after every prefab and tile it is given exists.
        tilemapObj.Add<LevelGeneration>(l =>
        {
            l.tile = floorTile;
            l.hallTile = hallTile;
            l.surface = tilemapObj.GetComponent<NavMeshSurface>();
            // The room templates are read from disk each time the scene is built.
            l.roomSprites = RoomSprites();
            l.roomTrigger = roomTrigger;
            l.enemies = new List<GameObject> { slime, shooter, skeleton };
            l.chests = chests;
            l.tutorials = tutorial;
        });
    }

    /// <summary>Gives a tile object a static wall box, 10 high, along each side of its cell that the bits name.</summary>
    static GameObject Walls(GameObject tileObject, int sides)
    {
        // Only the first four directions are used, one bit each. The wall sits 4.5 out, with the
        // direction's y mapped to world z. For d = (1, 0) the wall is at (4.5, 0, 0) with a
        // 1×10×10 box; for d = (0, 1) it is at (0, 0, 4.5) with a 10×10×1 box.
        for (int i = 0; i < 4; i++)
        {
            Vector3Int d = LevelGeneration.directions[i];
            if ((sides >> i & 1) == 1)
                Obj("Wall", tileObject.transform, new Vector3(d.x, 0, d.y) * 4.5f).Box(d.x == 0 ? new Vector3(10, 10, 1) : new Vector3(1, 10, 10));
        }
        return tileObject;
    }

    /// <summary>The room templates in Assets/Sprites/Rooms, in name order; the first is the start room.</summary>
    static Sprite[] RoomSprites() => Directory.GetFiles(Path.Combine(Application.dataPath, "Sprites", "Rooms"), "*.png").OrderBy(f => f).Select(f =>
    {
        // LoadImage resizes the 1×1 texture to the image, so the sprite rect covers the whole
        // picture.
        var texture = new Texture2D(1, 1);
        texture.LoadImage(File.ReadAllBytes(f));
        Sprite s = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
        // The sprite's name is the file name without its extension.
        s.name = Path.GetFileNameWithoutExtension(f);
        return s;
    }).ToArray();
}
