// The host's scene setup: the root objects each scene file would hold. The main menu has the menu's
// roots; every other scene is a level, with the game's managers, the HUD and the party. Level content
// (walls, enemies, doors, chests, NPCs) is placed with the host's `new` and `set` commands.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class SceneSetup
{
    // The HUD buttons that UiButtons routes by their names.
    public static readonly string[] HudButtons =
    {
        "Forward", "Back", "TurnLeft", "TurnRight", "Left", "Right", "LookDown", "ButtonQuest", "ButtonSkills",
        "CloseAbilitiesPanelButton", "ChatWindowCloseGo", "MapsTabOverlayPanelClose", "ButtonInventory",
        "CloseInventoryButton", "HeroPortraitDisc", "ButtonMenu", "ResurrectAfterGameOver", "RespawnAtBlacksmith",
        "SaveGame", "ResumeGame", "CloseNpcPanelButton", "CloseTeleportPanelButton", "SettingsButton",
        "CloseSettingsButton", "CloseQuestPanelButton", "ScrollsTabButton", "IapTabButton", "DailyDungeonsTabButton",
        "NotesTabButton", "MapsTabButton", "ArtifactsTabButton", "OverlayInfoWithBgCloseButton",
        "BetaEndOverlayCloseButton", "BetaEndOverlayVisitIndiegogo", "BetaEndOverlayShare", "BetaEndOverlayRate",
        "NpcTalkPanelNextButton", "NpcTalkPanelClose", "NpcTalkPanelTradeButton", "AbilityPanelLeftAvatarButton",
        "AbilityPanelRightAvatarButton", "OpenNpcUpgradePanel", "UnstuckButton", "FixNetherChamberKey", "BugReport",
    };

    public static void Make(string scene)
    {
        // As in a scene file, every object exists before any Awake runs: the roots are made under an
        // inactive holder and come alive together.
        GameObject holder = new GameObject("SceneHolder");
        holder.SetActive(false);
        Transform h = holder.transform;
        Root("EventSystem", h, typeof(EventSystem));
        Root("AudioManager", h, typeof(AudioManager));
        if (scene == "mainMenu")
        {
            Root("Main Camera", h, typeof(Camera)).tag = "MainCamera";
            MainMenuManager menu = Root("MainMenuManager", h, typeof(MainMenuManager)).GetComponent<MainMenuManager>();
            // The rating row: each star knows its amount (inspector values).
            RateStar[] stars = { menu.star1, menu.star2, menu.star3, menu.star4, menu.star5 };
            for (int i = 0; i < stars.Length; i++)
            {
                stars[i].starAmount = i + 1;
            }
            Root("GooglePlayManager", h, typeof(GooglePlayManager));
        }
        else
        {
            GameObject player = Root("PlayerPrefab", h, typeof(GridMovement), typeof(FPSDisplay), typeof(BoxCollider));
            // The party's body: traps and projectiles know it by its tag; layer 9 is the player's.
            player.tag = "Player";
            player.layer = 9;
            EngineLoop.CreateSceneObject("LeftPlayer", player.transform, typeof(LeftPlayer));
            EngineLoop.CreateSceneObject("RightPlayer", player.transform, typeof(RightPlayer));
            EngineLoop.CreateSceneObject("Main Camera", player.transform, typeof(Camera)).tag = "MainCamera";
            // The party's four trigger boxes that count enemies on the next tile (layer 2, Ignore Raycast).
            foreach (EnemyCollisionCheck.Direction side in Enum.GetValues(typeof(EnemyCollisionCheck.Direction)))
            {
                GameObject box = EngineLoop.CreateSceneObject("EnemyCheck" + side, player.transform, typeof(BoxCollider), typeof(EnemyCollisionCheck));
                box.layer = 2;
                box.GetComponent<EnemyCollisionCheck>().direction = side;
                Vector3 along = side == EnemyCollisionCheck.Direction.Front ? Vector3.forward : side == EnemyCollisionCheck.Direction.Back ? Vector3.back
                    : side == EnemyCollisionCheck.Direction.Left ? Vector3.left : Vector3.right;
                BoxCollider collider = box.GetComponent<BoxCollider>();
                collider.isTrigger = true;
                collider.center = along * 4f;
                collider.size = new Vector3(along.x != 0 ? 5f : 3f, 2f, along.z != 0 ? 5f : 3f);
            }
            // The spells' effects, carried by the party (each hero's projectile starts at the party).
            foreach (string spell in new[] { "fire_left", "fire_right", "arrow_left", "arrow_right", "lightning_left", "lightning_right" })
            {
                EngineLoop.CreateSceneObject("Proj01_" + spell, player.transform, typeof(ParticleSystem), typeof(SpellProjectile));
            }
            GameManager gameManager = Root("GameManager", h, typeof(GameManager)).GetComponent<GameManager>();
            // Enemies see the party (layer 9) unless a wall (Default layer) is in between.
            gameManager.playerAndWallLayerMask = (1 << 0) | (1 << 9);
            // The GameManager's inspector list of level map sprites, each named after its scene.
            foreach (Level level in new LevelManager(null, null).levels)
            {
                gameManager.levelMapSprites.Add(new Sprite { name = level.id });
            }
            // The daily dungeons' enemy prefabs (an inspector list): a skeleton.
            GameObject skeleton = (GameObject)Resources.Load("DailyDungeonSkeleton");
            if (skeleton.GetComponents<BaseEnemy>().Length == 0)
            {
                skeleton.AddComponent<BlackSkeleton>();
                skeleton.AddComponent<UnityEngine.AI.NavMeshAgent>();
                skeleton.AddComponent<CapsuleCollider>();
                skeleton.AddComponent<Animator>();
                skeleton.tag = "enemy";
            }
            gameManager.enemiesForDailyDungeon.Add(skeleton);
            // The HUD compass: a tap shows the map of the level.
            Root("Compass", h, typeof(CompassUi));
            // The journal's artifact images: a tap shows the artifact's description (inspector ids).
            for (int i = 1; i <= 3; i++)
            {
                Root("ArtifactId" + i, h, typeof(Image), typeof(Button), typeof(ArtifactImage)).GetComponent<ArtifactImage>().artifactId = i;
            }
            // The Canvas, which the game keeps from level to level, with the dragged item's element (GuiManager's
            // inspector fields; the drop zones find it by name).
            Transform canvas = Root("Canvas", h, typeof(Canvas), typeof(GuiManager)).transform;
            GuiManager guiManager = canvas.GetComponent<GuiManager>();
            guiManager.inventoryDragElementObject = EngineLoop.CreateSceneObject("InventoryDragElement", canvas, typeof(Image), typeof(CanvasGroup), typeof(InventoryDragElement));
            guiManager.inventoryDragElement = guiManager.inventoryDragElementObject.GetComponent<InventoryDragElement>();
            // The heroes' death skull and blood images on the HUD, hidden while the heroes live.
            foreach (string image in new[] { "Hero1Dead", "Hero2Dead", "Hero1Blood", "Hero2Blood" })
            {
                EngineLoop.CreateSceneObject(image, canvas, typeof(Image)).GetComponent<Image>().enabled = false;
            }
            foreach (Type manager in new[] { typeof(ConsumableBuffManager), typeof(DailyDungeonManagerUi), typeof(DamageTextManager),
                typeof(FloatingTextManager), typeof(IAPManager), typeof(LocalNotificationManager), typeof(MagicForgeManager),
                typeof(SideQuestManagerUi), typeof(StorageChestManager), typeof(LootOverlayManager) })
            {
                Root(manager.Name, h, manager);
            }
            // The magic forge's six input slots (an inspector list).
            MagicForgeManager forge = h.Find("MagicForgeManager").GetComponent<MagicForgeManager>();
            for (int i = 1; i <= 6; i++)
            {
                forge.forgeInputs.Add(Root("ForgeInput" + i, h, typeof(ForgeInput)).GetComponent<ForgeInput>());
            }
            // The storage chest slot prefab (kept under an inactive root, as a prefab never wakes): the slot holds
            // its drop zone, its "Image" child the dragged item.
            GameObject prefabs = Root("Prefabs", h);
            prefabs.SetActive(false);
            GameObject storageSlot = EngineLoop.CreateSceneObject("StorageChestElement", prefabs.transform);
            StorageChestElement element = storageSlot.AddComponent<StorageChestElement>();
            element.storageChestDropzone = storageSlot.AddComponent<StorageChestDropzone>();
            element.rectTransform = storageSlot.GetComponent<RectTransform>();
            ItemSlotChildren(storageSlot.transform);
            element.image = storageSlot.transform.Find("Image").GetComponent<Image>();
            element.itemDraggable = element.image.GetComponent<ItemDraggable>();
            element.rarityColorImage = storageSlot.transform.Find("RarityColor").GetComponent<Image>();
            element.piecesGo = storageSlot.transform.Find("Pieces").gameObject;
            element.piecesText = element.piecesGo.transform.Find("PiecesText").GetComponent<TMPro.TextMeshProUGUI>();
            h.Find("StorageChestManager").GetComponent<StorageChestManager>().storageChestElementPrefab = storageSlot;
            // The storage chest's four page buttons (inspector list and onClick).
            for (int i = 1; i <= 4; i++)
            {
                StoragePageButton page = Root("StoragePageButton" + i, h, typeof(Button), typeof(StoragePageButton)).GetComponent<StoragePageButton>();
                page.pageNr = i;
                page.button = page.GetComponent<Button>();
                page.button.onClick.AddListener(page.Click);
                guiManager.storagePageButtons.Add(page);
            }
            // The NPC's stock slot prefab (from the Resources folder), built as the storage chest slot is, with the NPC's drop zone.
            GameObject npcSlot = EngineLoop.CreateSceneObject("NpcInventoryElement", prefabs.transform, typeof(InventoryDropzoneNpc));
            ItemSlotChildren(npcSlot.transform);
            Resources.Add("NpcInventoryElement", npcSlot);
            // The gem shop row prefab: its texts and Buy button (IAPElementUi's inspector fields).
            IAPElementUi row = EngineLoop.CreateSceneObject("iapElementPrefab", prefabs.transform, typeof(IAPElementUi)).GetComponent<IAPElementUi>();
            row.nameText = EngineLoop.CreateSceneObject("nameText", row.transform, typeof(TMPro.TextMeshProUGUI)).GetComponent<TMPro.TextMeshProUGUI>();
            row.priceText = EngineLoop.CreateSceneObject("priceText", row.transform, typeof(TMPro.TextMeshProUGUI)).GetComponent<TMPro.TextMeshProUGUI>();
            row.buyCountText = EngineLoop.CreateSceneObject("buyCountText", row.transform, typeof(TMPro.TextMeshProUGUI)).GetComponent<TMPro.TextMeshProUGUI>();
            row.buyButton = EngineLoop.CreateSceneObject("buyButton", row.transform, typeof(Image), typeof(Button)).GetComponent<Button>();
            h.Find("IAPManager").GetComponent<IAPManager>().iapElementPrefab = row.gameObject;
            // The loot bag prefab has a collider to be tapped: a trigger on the loot layer, which neither spells nor
            // the enemies' sight take for a wall.
            GameObject drop = (GameObject)Resources.Load("DropPrefab");
            if (drop.GetComponents<Collider>().Length == 0)
            {
                drop.AddComponent<BoxCollider>().isTrigger = true;
                drop.layer = 8;
            }
            // The support panel's code fields.
            Root("UnstuckCodeInput", h, typeof(InputField));
            Root("NetherChamberFixInput", h, typeof(InputField));
            foreach (string button in HudButtons)
            {
                Root(button, h, typeof(Button), typeof(UiButtons));
            }
            // The melee swing effect of each hero (a renderer each).
            Root("Arc_180Left", h, typeof(Renderer), typeof(BasicMeleeAttackEffect));
            Root("Arc_180Right", h, typeof(Renderer), typeof(BasicMeleeAttackEffect));
            // The backpack's drop zones belong to the Canvas.
            // The screen area over the world: an item dragged over it is used on the world object where it is dropped.
            EngineLoop.CreateSceneObject("InventoryUseAtWorldDropzone", canvas, typeof(Image), typeof(InventoryUseAtWorldDropzone));
            // The backpack's trash can: an item dropped on it is destroyed.
            EngineLoop.CreateSceneObject("InventoryTrash", canvas, typeof(Image), typeof(AudioSource), typeof(InventoryTrashDropzone));
            // The skill bar: each slot's button knows its slot and hero, its onClick attacks, a skill can be dropped on it
            // (inspector values); the ability panel's slots likewise. They sit on the Canvas.
            for (int i = 1; i <= 8; i++)
            {
                foreach (string side in new[] { "Left", "Right" })
                {
                    AttackButton slot = EngineLoop.CreateSceneObject("AttackButtonSlot" + i + side, canvas, typeof(Button), typeof(AttackButton), typeof(SkillDropzone)).GetComponent<AttackButton>();
                    slot.slotPosition = i;
                    slot.playerPosition = side.ToLower();
                    slot.GetComponent<Button>().onClick.AddListener(slot.Attack);
                    AbilityDropzone abilitySlot = EngineLoop.CreateSceneObject("AbilitySlot" + i + side, canvas, typeof(Image), typeof(AbilityDropzone)).GetComponent<AbilityDropzone>();
                    abilitySlot.slotPosition = i;
                    abilitySlot.playerPosition = side.ToLower();
                }
            }
            // The quick consumable buttons: each knows its hero, and its onClick uses the item (inspector values).
            foreach (string side in new[] { "Left", "Right" })
            {
                GameObject consumable = Root("ConsumableButton" + side, h, typeof(Button), typeof(ConsumableButton));
                consumable.GetComponent<ConsumableButton>().playerPosition = side.ToLower();
                consumable.GetComponent<Button>().onClick.AddListener(consumable.GetComponent<ConsumableButton>().Use);
            }
            // The character sheets: each gear slot's drop zone knows its slot, hero and item type (inspector values).
            string[] slotNames = { "ShieldSlot", "WeaponSlot", "HatSlot", "ArmorSlot", "BootsSlot", "Ring1Slot", "Ring2Slot",
                "Necklace1Slot", "Necklace2Slot", "ConsumableSlot", "CloakSlot", "BeltSlot", "GlovesSlot", "BracersSlot" };
            Item.ItemType[] slotTypes = { Item.ItemType.SHIELD, Item.ItemType.WEAPON, Item.ItemType.HAT, Item.ItemType.ARMOR,
                Item.ItemType.BOOTS, Item.ItemType.RING, Item.ItemType.RING, Item.ItemType.NECKLACE, Item.ItemType.NECKLACE,
                Item.ItemType.CONSUMABLE, Item.ItemType.CLOAK, Item.ItemType.BELT, Item.ItemType.GLOVES, Item.ItemType.BRACERS };
            foreach (CharacterSheetManager.PlayerPosition hero in new[] { CharacterSheetManager.PlayerPosition.LEFT, CharacterSheetManager.PlayerPosition.RIGHT })
            {
                GameObject sheet = EngineLoop.CreateSceneObject(hero == CharacterSheetManager.PlayerPosition.LEFT ? "LeftSheet" : "RightSheet", canvas);
                for (int i = 0; i < slotNames.Length; i++)
                {
                    CharacterSheetDropzone dropzone = EngineLoop.CreateSceneObject(slotNames[i], sheet.transform, typeof(Image), typeof(CharacterSheetDropzone)).GetComponent<CharacterSheetDropzone>();
                    dropzone.slotId = (CharacterSheetManager.SlotId)i;
                    dropzone.playerPosition = hero;
                    dropzone.allowedItemType = slotTypes[i];
                }
            }
            // The backpack's page tabs (GuiManager.inventoryPageButtons), each with its page and onClick.
            for (int page = 1; page <= 4; page++)
            {
                InventoryPageButton tab = Root("InventoryPageButton" + page, h, typeof(Button), typeof(InventoryPageButton)).GetComponent<InventoryPageButton>();
                tab.pageNr = page;
                tab.button = tab.GetComponent<Button>();
                tab.button.onClick.AddListener(tab.Click);
                guiManager.inventoryPageButtons.Add(tab);
            }
        }
        foreach (Transform root in holder.transform.Cast<Transform>().ToArray())
        {
            root.SetParent(null);
        }
        Object.DestroyImmediate(holder);
    }

    // An item slot prefab's children: the dragged item's "Image", its rarity colour and its piece count.
    static void ItemSlotChildren(Transform slot)
    {
        EngineLoop.CreateSceneObject("Image", slot, typeof(Image), typeof(ItemDraggable));
        EngineLoop.CreateSceneObject("RarityColor", slot, typeof(Image));
        EngineLoop.CreateSceneObject("PiecesText", EngineLoop.CreateSceneObject("Pieces", slot).transform, typeof(TMPro.TextMeshProUGUI));
    }

    static GameObject Root(string name, Transform holder, params Type[] components)
    {
        return EngineLoop.CreateSceneObject(name, holder, components);
    }
}
