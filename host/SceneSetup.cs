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
            Root("MainMenuManager", h, typeof(MainMenuManager));
            Root("GooglePlayManager", h, typeof(GooglePlayManager));
        }
        else
        {
            GameObject player = Root("PlayerPrefab", h, typeof(GridMovement), typeof(FPSDisplay));
            EngineLoop.CreateSceneObject("LeftPlayer", player.transform, typeof(LeftPlayer));
            EngineLoop.CreateSceneObject("RightPlayer", player.transform, typeof(RightPlayer));
            EngineLoop.CreateSceneObject("Main Camera", player.transform, typeof(Camera)).tag = "MainCamera";
            Root("GameManager", h, typeof(GameManager));
            Root("Canvas", h, typeof(Canvas), typeof(GuiManager));
            foreach (Type manager in new[] { typeof(ConsumableBuffManager), typeof(DailyDungeonManagerUi), typeof(DamageTextManager),
                typeof(FloatingTextManager), typeof(IAPManager), typeof(LocalNotificationManager), typeof(MagicForgeManager),
                typeof(SideQuestManagerUi), typeof(StorageChestManager), typeof(LootOverlayManager) })
            {
                Root(manager.Name, h, manager);
            }
            foreach (string button in HudButtons)
            {
                Root(button, h, typeof(Button), typeof(UiButtons));
            }
        }
        foreach (Transform root in holder.transform.Cast<Transform>().ToArray())
        {
            root.SetParent(null);
        }
        Object.DestroyImmediate(holder);
    }

    static GameObject Root(string name, Transform holder, params Type[] components)
    {
        return EngineLoop.CreateSceneObject(name, holder, components);
    }
}
