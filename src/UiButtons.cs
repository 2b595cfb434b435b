/*
 * One script shared by many UI buttons, each getting its behavior from its GameObject name.
 * Forward and Back work while held: pointer down and pointer up set _pressed, and Update calls
 * grid movement every frame while it is true. Every other listed name gets one click listener in
 * Start that forwards to GameManager or GridMovement, and a name not listed gets none.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Analytics;

public class UiButtons : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	private GameManager gameManager;
	private Button button;
	private GridMovement gridMovement;
	/// <summary>
	/// Awake resets this to false, overriding any serialized value.
	/// </summary>
	public bool _pressed = false;

	private void Awake()
	{
		// Needs scene objects named GameManager and PlayerPrefab, the latter with a GridMovement
		// component.
		gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
		gridMovement = GameObject.Find("PlayerPrefab").GetComponent<GridMovement>();
		button = GetComponent<Button>();
		// Clears listeners added from script, so the ones added in Start are not doubled.
		// Listeners set in the Inspector are persistent and are not removed by this call.
		button.onClick.RemoveAllListeners();
		_pressed = false;
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		// Other buttons ignore pointer down and pointer up, leaving _pressed false.
		if (gameObject.name == "Forward" || gameObject.name == "Back")
		{
			_pressed = true;
		}
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		if (gameObject.name == "Forward" || gameObject.name == "Back")
		{
			_pressed = false;
		}
	}

	private void Update()
	{

		// A level change releases the hold, so movement stays stopped until the next pointer down
		// even if the finger never lifts.
		if (gameManager.isLevelChangingInProgress)
		{
			_pressed = false;
		}

		// These calls repeat every frame while the button is held, not once per press.
		if (gameObject.name == "Forward" && _pressed)
		{
			gridMovement.ButtonForward();
		}
		if (gameObject.name == "Back" && _pressed)
		{
			gridMovement.ButtonBack();
		}
	}

	public void Start()
	{
		// The ifs are not chained, but the names are all distinct, so each button registers at
		// most one listener.
		if (gameObject.name == "TurnLeft")
		{
			button.onClick.AddListener(() => { gridMovement.ButtonLeft(); });
		}

		if (gameObject.name == "TurnRight")
		{
			button.onClick.AddListener(() => { gridMovement.ButtonRight(); });
		}

		if (gameObject.name == "Left")
		{
			button.onClick.AddListener(() => { gridMovement.ButtonStepLeft(); });
		}

		if (gameObject.name == "Right")
		{
			button.onClick.AddListener(() => { gridMovement.ButtonStepRight(); });
		}

		if (gameObject.name == "LookDown")
		{
			button.onClick.AddListener(() => { gridMovement.LookDownToggle(); });
		}

		if (gameObject.name == "ButtonQuest")
		{
			// ButtonQuest passes an empty string, while ResurrectAfterGameOver below passes
			// "scrolls" to the same method.
			button.onClick.AddListener(() => { gameManager.OpenQuestPanel(string.Empty); });
		}

		if (gameObject.name == "ButtonSkills")
		{
			button.onClick.AddListener(() => { gameManager.OpenAbilitiesPanel(); });
		}

		if (gameObject.name == "CloseAbilitiesPanelButton")
		{
			button.onClick.AddListener(() => { gameManager.CloseAbilitiesPanel(); });
		}

		if (gameObject.name == "ChatWindowCloseGo")
		{
			button.onClick.AddListener(() => { gameManager.ToggleChatWindow(); });
		}

		if (gameObject.name == "MapsTabOverlayPanelClose")
		{
			button.onClick.AddListener(() => { gameManager.CloseGameMapOverlay(); });
		}

		if (gameObject.name == "ButtonInventory")
		{
			button.onClick.AddListener(() => { gameManager.OpenInventoryPanel(); });
		}

		if (gameObject.name == "CloseInventoryButton")
		{
			button.onClick.AddListener(() => { gameManager.CloseInventoryPanel(); });
		}

		// The hero portrait and ButtonInventory both open the inventory panel.
		if (gameObject.name == "HeroPortraitDisc")
		{
			button.onClick.AddListener(() => { gameManager.OpenInventoryPanel(); });
		}

		if (gameObject.name == "ButtonMenu")
		{
			button.onClick.AddListener(() =>
			{
				if (GameManager.instance.leftPlayerManager.IsDead()
					&& GameManager.instance.rightPlayerManager.IsDead())
				{
				}

				// Hides floating text and closes settings before the main menu opens.
				FloatingTextManager.instance.Hide();
				gameManager.CloseSettingsPanel();
				gameManager.OpenMainMenuPanel();
			});
		}

		if (gameObject.name == "ResurrectAfterGameOver")
		{
			button.onClick.AddListener(() =>
			{
				gameManager.OpenQuestPanel("scrolls");
			});
		}

		if (gameObject.name == "RespawnAtBlacksmith")
		{
			button.onClick.AddListener(() =>
			{
				gameManager.RespawnAtBlacksmith();
			});
		}

		if (gameObject.name == "SaveGame")
		{
			button.onClick.AddListener(() =>
			{
				gameManager.SaveAndExit();
			});
		}

		if (gameObject.name == "ResumeGame")
		{
			// ResumeGame only closes the main menu; settings closed by ButtonMenu stay closed.
			button.onClick.AddListener(() => { gameManager.CloseMainMenuPanel(); });
		}

		if (gameObject.name == "CloseNpcPanelButton")
		{
			button.onClick.AddListener(() => { gameManager.CloseNpcPanel(); });
		}

		if (gameObject.name == "CloseTeleportPanelButton")
		{
			button.onClick.AddListener(() => { gameManager.CloseTeleportPanel(); });
		}

		if (gameObject.name == "SettingsButton")
		{
			button.onClick.AddListener(() => { gameManager.OpenSettingsPanel(); });
		}

		if (gameObject.name == "CloseSettingsButton")
		{
			button.onClick.AddListener(() => { gameManager.CloseSettingsPanel(); });
		}

		if (gameObject.name == "CloseQuestPanelButton")
		{
			button.onClick.AddListener(() => { gameManager.CloseQuestPanel(); });
		}

		if (gameObject.name == "ScrollsTabButton")
		{
			button.onClick.AddListener(() => { gameManager.OpenScrollsTab(); });
		}

		if (gameObject.name == "IapTabButton")
		{
			button.onClick.AddListener(() => { gameManager.OpenIapTab(); });
		}

		if (gameObject.name == "DailyDungeonsTabButton")
		{
			button.onClick.AddListener(() => { gameManager.OpenDailyDungeonsTab(); });
		}

		if (gameObject.name == "NotesTabButton")
		{
			button.onClick.AddListener(() => { gameManager.OpenNotesTab(); });
		}

		if (gameObject.name == "MapsTabButton")
		{
			button.onClick.AddListener(() => { gameManager.OpenMapsTab(); });
		}

		if (gameObject.name == "ArtifactsTabButton")
		{
			button.onClick.AddListener(() => { gameManager.OpenArtifactsTab(); });
		}

		// Close overlay info with bg
		if (gameObject.name == "OverlayInfoWithBgCloseButton")
		{
			button.onClick.AddListener(() => { gameManager.CloseOverlayInfoWithBg(); });
		}

		if (gameObject.name == "BetaEndOverlayCloseButton")
		{
			button.onClick.AddListener(() => { gameManager.CloseBetaEndPopup(); });
		}

		if (gameObject.name == "BetaEndOverlayVisitIndiegogo")
		{
			button.onClick.AddListener(() =>
			{
				// Each of these beta end buttons logs a Unity Analytics custom event before
				// opening a page or the share sheet.
				Analytics.CustomEvent("OpenPaypalDonationUrlFromBetaEndPopup");
				Application.OpenURL("https://www.paypal.com/cgi-bin/webscr?cmd=_donations&business=YOUR_PAYPAL_BUSINESS_ID&item_name=Moonshades+game+donation&currency_code=USD&source=game");
			});
		}

		// Share (beta end overlay)
		if (gameObject.name == "BetaEndOverlayShare")
		{
			button.onClick.AddListener(() =>
			{
				Analytics.CustomEvent("ShareButtonPress");
				// The share sheet gets a fixed subject and a fixed text that contains the store
				// link.
				new NativeShare()
					.SetSubject("Moonshades")
					.SetText("A bewitching dungeon crawler with the immersive atmosphere of old-school RPG's. https://play.google.com/store/apps/details?id=com.elnozo.moonshades_dungeon_crawler")
					.Share();
			});
		}

		// Rate (beta end overlay)
		if (gameObject.name == "BetaEndOverlayRate")
		{
			button.onClick.AddListener(() =>
			{
				Analytics.CustomEvent("RateButtonPress");
				Application.OpenURL("https://play.google.com/store/apps/details?id=com.elnozo.moonshades_dungeon_crawler");
			});
		}

		if (gameObject.name == "NpcTalkPanelNextButton")
		{
			button.onClick.AddListener(() =>
			{
				// The NPC talk and ability panel buttons play the common click sound before
				// acting; the other buttons here do not.
				gameManager.audioManager.UiCommonClick();
				gameManager.NpcTalkPanelNextRow();
			});
		}

		if (gameObject.name == "NpcTalkPanelClose")
		{
			button.onClick.AddListener(() =>
			{
				gameManager.audioManager.UiCommonClick();
				gameManager.CloseNpcTalkPanel();
			});
		}

		if (gameObject.name == "NpcTalkPanelTradeButton")
		{
			button.onClick.AddListener(() =>
			{
				gameManager.audioManager.UiCommonClick();
				gameManager.OpenNpcPanel();
			});
		}

		if (gameObject.name == "AbilityPanelLeftAvatarButton")
		{
			button.onClick.AddListener(() =>
			{
				gameManager.audioManager.UiCommonClick();
				// The left and right avatar buttons pass "left" and "right" to the same refresh
				// method.
				gameManager.RefreshAbilityPanel("left");
			});
		}

		if (gameObject.name == "AbilityPanelRightAvatarButton")
		{
			button.onClick.AddListener(() =>
			{
				gameManager.audioManager.UiCommonClick();
				gameManager.RefreshAbilityPanel("right");
			});
		}

		// Open npc upgrade panel
		if (gameObject.name == "OpenNpcUpgradePanel")
		{
			button.onClick.AddListener(() => { gameManager.OpenNpcUpgradePanel(); });
		}

		if (gameObject.name == "UnstuckButton")
		{
			button.onClick.AddListener(() => { gameManager.Unstuck(); });
		}

		if (gameObject.name == "FixNetherChamberKey")
		{
			button.onClick.AddListener(() => { gameManager.FixNetherChamberKey(); });
		}

		if(gameObject.name == "BugReport")
		{
			// Opens a mail draft whose subject includes Application.version, with spaces written
			// as %20 for the mailto link.
			button.onClick.AddListener(() => { Application.OpenURL("mailto:bugreport@game-studio.example?subject=Bugreport%20(version%20" + Application.version + ")"); });
		}
	}
}
