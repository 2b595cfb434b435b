/*
 * Keeps the equipped items of two players, left and right, as slot-to-item dictionaries, and
 * mirrors them onto two on-screen character sheets. The constructor builds a table that maps each
 * slot to its child object name and item type, then caches the scene objects it needs, so it must
 * run after those objects exist. Equip and unequip calls change the dictionaries only. UpdateSheet
 * and UpdateStatsText redraw the sheets, bars and stat text from that state afterwards. The
 * highlight methods tint matching slots green and show their frames while an item is handled, and
 * HighlightNone resets them.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using TMPro;
using I2.Loc;

public class CharacterSheetManager
{
	/// <summary>
	/// Chooses which of the two item dictionaries and sheets a call acts on; any value other than
	/// LEFT is treated as the right player.
	/// </summary>
	public enum PlayerPosition { LEFT, RIGHT };
	/// <summary>
	/// Slot identifiers, kept apart from item types because two slots can take the same type: RING1
	/// and RING2 both accept RING, and NECKLACE1 and NECKLACE2 both accept NECKLACE.
	/// </summary>
	public enum SlotId { SHIELD, WEAPON, HAT, ARMOR, BOOTS, RING1, RING2, NECKLACE1, NECKLACE2, CONSUMABLE, CLOAK, BELT, GLOVES, BRACERS };

	/// <summary>
	/// Items equipped by the left player, keyed by slot; a missing key means the slot is empty, and
	/// each slot holds at most one item.
	/// </summary>
	public Dictionary<SlotId, Item> itemsLeftPlayer = new Dictionary<SlotId, Item>();
	public Dictionary<SlotId, Item> itemsRightPlayer = new Dictionary<SlotId, Item>();
	/// <summary>
	/// Maps every slot to its child object name on a sheet and its accepted item type;
	/// UpdateSheetForPlayer walks this table, so a slot missing here is never drawn.
	/// </summary>
	private Dictionary<SlotId, SlotData> slotData = new Dictionary<SlotId, SlotData>();
	/// <summary>
	/// Fetched once in the constructor and used by every later call to reach the player managers
	/// and sheet objects.
	/// </summary>
	private GameManager gameManager;

	// Stats
	private TextMeshProUGUI leftPlayerStatsText;
	private TextMeshProUGUI rightPlayerStatsText;

	// Names
	private Text leftPlayerNameText;
	private Text rightPlayerNameText;

	// Sheets
	private Transform leftSheet;
	private Transform rightSheet;

	// Slots that need to be colored
	private Image leftShieldSlot;
	private Image leftWeaponSlot;
	private Image rightShieldSlot;
	private Image rightWeaponSlot;

	private Image leftHatSlot;
	private Image rightHatSlot;

	private Image leftArmorSlot;
	private Image rightArmorSlot;

	private Image leftNecklace1Slot;
	private Image rightNecklace1Slot;
	private Image leftNecklace2Slot;
	private Image rightNecklace2Slot;

	private Image leftRing1Slot;
	private Image rightRing1Slot;
	private Image leftRing2Slot;
	private Image rightRing2Slot;

	private Image leftBootsSlot;
	private Image rightBootsSlot;

	private Image leftConsumableSlot;
	private Image rightConsumableSlot;
	private Image leftCloakSlot;
	private Image rightCloakSlot;
	private Image leftBeltSlot;
	private Image rightBeltSlot;
	private Image leftGlovesSlot;
	private Image rightGlovesSlot;
	private Image leftBracersSlot;
	private Image rightBracersSlot;

	/// <summary>
	/// GameObject.Find only returns active objects, so every named object must exist and be active
	/// when this runs, or the GetComponent and transform calls below throw.
	/// </summary>
	public CharacterSheetManager()
	{
		// Setup Dictionary
		slotData.Add(SlotId.SHIELD, new SlotData(SlotId.SHIELD, "ShieldSlot", Item.ItemType.SHIELD));
		slotData.Add(SlotId.WEAPON, new SlotData(SlotId.WEAPON, "WeaponSlot", Item.ItemType.WEAPON));
		slotData.Add(SlotId.HAT, new SlotData(SlotId.HAT, "HatSlot", Item.ItemType.HAT));
		slotData.Add(SlotId.ARMOR, new SlotData(SlotId.ARMOR, "ArmorSlot", Item.ItemType.ARMOR));
		slotData.Add(SlotId.BOOTS, new SlotData(SlotId.BOOTS, "BootsSlot", Item.ItemType.BOOTS));
		slotData.Add(SlotId.RING1, new SlotData(SlotId.RING1, "Ring1Slot", Item.ItemType.RING));
		slotData.Add(SlotId.RING2, new SlotData(SlotId.RING2, "Ring2Slot", Item.ItemType.RING));
		slotData.Add(SlotId.NECKLACE1, new SlotData(SlotId.NECKLACE1, "Necklace1Slot", Item.ItemType.NECKLACE));
		slotData.Add(SlotId.NECKLACE2, new SlotData(SlotId.NECKLACE2, "Necklace2Slot", Item.ItemType.NECKLACE));
		slotData.Add(SlotId.CONSUMABLE, new SlotData(SlotId.CONSUMABLE, "ConsumableSlot", Item.ItemType.CONSUMABLE));
		slotData.Add(SlotId.CLOAK, new SlotData(SlotId.CLOAK, "CloakSlot", Item.ItemType.CLOAK));
		slotData.Add(SlotId.BELT, new SlotData(SlotId.BELT, "BeltSlot", Item.ItemType.BELT));
		slotData.Add(SlotId.GLOVES, new SlotData(SlotId.GLOVES, "GlovesSlot", Item.ItemType.GLOVES));
		slotData.Add(SlotId.BRACERS, new SlotData(SlotId.BRACERS, "BracersSlot", Item.ItemType.BRACERS));

		// Cached here and never looked up again, so a GameManager created after this constructor
		// would not be seen.
		gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();

		// Sheet Stats
		leftPlayerStatsText = GameObject.Find("LeftSheetStatsText").GetComponent<TextMeshProUGUI>();
		rightPlayerStatsText = GameObject.Find("RightSheetStatsText").GetComponent<TextMeshProUGUI>();

		// Player names
		leftPlayerNameText = GameObject.Find("LeftPlayerName").GetComponent<Text>();
		rightPlayerNameText = GameObject.Find("RightPlayerName").GetComponent<Text>();


		// Sheets
		leftSheet = GameObject.Find("LeftSheet").transform;
		rightSheet = GameObject.Find("RightSheet").transform;

		// Slots
		leftShieldSlot = leftSheet.Find("ShieldSlot").GetComponent<Image>();
		leftWeaponSlot = leftSheet.Find("WeaponSlot").GetComponent<Image>();

		rightShieldSlot = rightSheet.Find("ShieldSlot").GetComponent<Image>();
		rightWeaponSlot = rightSheet.Find("WeaponSlot").GetComponent<Image>();

		leftHatSlot = leftSheet.Find("HatSlot").GetComponent<Image>();
		rightHatSlot = rightSheet.Find("HatSlot").GetComponent<Image>();

		leftArmorSlot = leftSheet.Find("ArmorSlot").GetComponent<Image>();
		rightArmorSlot = rightSheet.Find("ArmorSlot").GetComponent<Image>();

		leftNecklace1Slot = leftSheet.Find("Necklace1Slot").GetComponent<Image>();
		leftNecklace2Slot = leftSheet.Find("Necklace2Slot").GetComponent<Image>();
		rightNecklace1Slot = rightSheet.Find("Necklace1Slot").GetComponent<Image>();
		rightNecklace2Slot = rightSheet.Find("Necklace2Slot").GetComponent<Image>();

		leftRing1Slot = leftSheet.Find("Ring1Slot").GetComponent<Image>();
		leftRing2Slot = leftSheet.Find("Ring2Slot").GetComponent<Image>();
		rightRing1Slot = rightSheet.Find("Ring1Slot").GetComponent<Image>();
		rightRing2Slot = rightSheet.Find("Ring2Slot").GetComponent<Image>();

		leftBootsSlot = leftSheet.Find("BootsSlot").GetComponent<Image>();
		rightBootsSlot = rightSheet.Find("BootsSlot").GetComponent<Image>();

		leftConsumableSlot = leftSheet.Find("ConsumableSlot").GetComponent<Image>();
		rightConsumableSlot = rightSheet.Find("ConsumableSlot").GetComponent<Image>();

		leftCloakSlot = leftSheet.Find("CloakSlot").GetComponent<Image>();
		rightCloakSlot = rightSheet.Find("CloakSlot").GetComponent<Image>();

		leftBeltSlot = leftSheet.Find("BeltSlot").GetComponent<Image>();
		rightBeltSlot = rightSheet.Find("BeltSlot").GetComponent<Image>();

		leftGlovesSlot = leftSheet.Find("GlovesSlot").GetComponent<Image>();
		rightGlovesSlot = rightSheet.Find("GlovesSlot").GetComponent<Image>();

		leftBracersSlot = leftSheet.Find("BracersSlot").GetComponent<Image>();
		rightBracersSlot = rightSheet.Find("BracersSlot").GetComponent<Image>();
	}

	// Refresh the stats in the left and right character sheets, based on the level and items of each player
	public void UpdateStatsText()
	{
		// Item modifiers are applied before any text is built, so the calculated values read below
		// already include the current equipment of each player.
		gameManager.leftPlayerManager.stat.ApplyItemModifiers(itemsLeftPlayer);
		gameManager.rightPlayerManager.stat.ApplyItemModifiers(itemsRightPlayer);

		// Called after the modifiers are applied, so the mana bars are drawn from the stats just
		// recomputed.
		gameManager.leftPlayerManager.UpdateManaBar();
		gameManager.rightPlayerManager.UpdateManaBar();

		// Labels come from the localization tables and values are joined by newlines, with a blank
		// line between groups; the two critical values use the format "0.0", so 12.345 is shown as
		// "12.3".
		leftPlayerStatsText.text =
			LocalizationManager.GetTranslation("Dynamic/Level") + " " + gameManager.leftPlayerManager.stat.level + "\n" +
			LocalizationManager.GetTranslation("Dynamic/Experience") + ": " + gameManager.leftPlayerManager.stat.xp + "\n" +
			LocalizationManager.GetTranslation("Dynamic/Next level") +": " + gameManager.leftPlayerManager.GetNextLevelXP() + "\n\n" +
			LocalizationManager.GetTranslation("Dynamic/Power") + ": " + gameManager.leftPlayerManager.stat.calculatedPower + "\n" +
			LocalizationManager.GetTranslation("Dynamic/Dexterity") + ": " + gameManager.leftPlayerManager.stat.calculatedDexterity + "\n" +
			LocalizationManager.GetTranslation("Dynamic/Vitality") + ": " + gameManager.leftPlayerManager.stat.calculatedVitality + "\n" +
			LocalizationManager.GetTranslation("Dynamic/Spirit") + ": " + gameManager.leftPlayerManager.stat.calculatedSpirit + "\n" +
			LocalizationManager.GetTranslation("Dynamic/Defense") + ": " + gameManager.leftPlayerManager.stat.calculatedDefense + "\n" +
			LocalizationManager.GetTranslation("Dynamic/Luck") + ": " + gameManager.leftPlayerManager.stat.calculatedLuck + "\n\n" +
			LocalizationManager.GetTranslation("Dynamic/Maximum Health") + ":" + gameManager.leftPlayerManager.stat.maxHealthPoints + "\n" +
			LocalizationManager.GetTranslation("Dynamic/Maximum Mana") + ":" + gameManager.leftPlayerManager.stat.maxManaPoints + "\n\n" +
			LocalizationManager.GetTranslation("Dynamic/Critical hit chance") + ": " + gameManager.leftPlayerManager.GetCriticalHitChance().ToString("0.0") + "%\n" +
			LocalizationManager.GetTranslation("Dynamic/Damage") + ": " + gameManager.leftPlayerManager.GetCriticalHitDamageInPercentage().ToString("0.0") + "%\n\n" +
			LocalizationManager.GetTranslation("Dynamic/Kills count") + ": " + gameManager.leftPlayerManager.stat.killsCount +"\n" +
			LocalizationManager.GetTranslation("Dynamic/Highest damage dealt") + ": " + gameManager.leftPlayerManager.stat.highestDamage +
			string.Empty;

		// Same layout as the left text, built from the right player manager.
		rightPlayerStatsText.text =
			LocalizationManager.GetTranslation("Dynamic/Level") + " " + gameManager.rightPlayerManager.stat.level + "\n" +
			LocalizationManager.GetTranslation("Dynamic/Experience") + ": " + gameManager.rightPlayerManager.stat.xp + "\n" +
			LocalizationManager.GetTranslation("Dynamic/Next level") + ": " + gameManager.rightPlayerManager.GetNextLevelXP() + "\n\n" +
			LocalizationManager.GetTranslation("Dynamic/Power") + ": " + gameManager.rightPlayerManager.stat.calculatedPower + "\n" +
			LocalizationManager.GetTranslation("Dynamic/Dexterity") + ": " + gameManager.rightPlayerManager.stat.calculatedDexterity + "\n" +
			LocalizationManager.GetTranslation("Dynamic/Vitality") + ": " + gameManager.rightPlayerManager.stat.calculatedVitality + "\n" +
			LocalizationManager.GetTranslation("Dynamic/Spirit") + ": " + gameManager.rightPlayerManager.stat.calculatedSpirit + "\n" +
			LocalizationManager.GetTranslation("Dynamic/Defense") + ": " + gameManager.rightPlayerManager.stat.calculatedDefense + "\n" +
			LocalizationManager.GetTranslation("Dynamic/Luck") + ": " + gameManager.rightPlayerManager.stat.calculatedLuck + "\n\n" +
			LocalizationManager.GetTranslation("Dynamic/Maximum Health") + ":" + gameManager.rightPlayerManager.stat.maxHealthPoints + "\n" +
			LocalizationManager.GetTranslation("Dynamic/Maximum Mana") + ":" + gameManager.rightPlayerManager.stat.maxManaPoints + "\n\n" +
			LocalizationManager.GetTranslation("Dynamic/Critical hit chance") + ": " + gameManager.rightPlayerManager.GetCriticalHitChance().ToString("0.0") + "%\n" +
			LocalizationManager.GetTranslation("Dynamic/Damage") + ": " + gameManager.rightPlayerManager.GetCriticalHitDamageInPercentage().ToString("0.0") + "%\n\n" +
			LocalizationManager.GetTranslation("Dynamic/Kills count") + ": " + gameManager.rightPlayerManager.stat.killsCount + "\n" +
			LocalizationManager.GetTranslation("Dynamic/Highest damage dealt") + ": " + gameManager.rightPlayerManager.stat.highestDamage +
			string.Empty;

		// Update the gear scores
		GuiManager.instance.UpdateGearScores();
	}

	/// <summary>
	/// Copies each player's stat name into its name label; it does not touch stats or items.
	/// </summary>
	public void UpdatePlayerNames()
	{
		leftPlayerNameText.text = gameManager.leftPlayerManager.stat.name;
		rightPlayerNameText.text = gameManager.rightPlayerManager.stat.name;
	}

	/********** COLORING SLOTS *********/
	internal void HighlightShieldSlots()
	{
		leftShieldSlot.color = Color.green;
		rightShieldSlot.color = Color.green;
		ShowHighlightFrame("ShieldSlot");
	}

	internal void HighlightBootsSlots()
	{
		leftBootsSlot.color = Color.green;
		rightBootsSlot.color = Color.green;
		ShowHighlightFrame("BootsSlot");
	}

	/// <summary>
	/// Both ring slots on both sheets are marked, because either slot takes a ring item; the images
	/// are looked up again by name rather than read from the cached fields.
	/// </summary>
	internal void HighlightRingSlots()
	{
		GameObject.Find("LeftSheet").transform.Find("Ring1Slot").GetComponent<Image>().color = Color.green;
		GameObject.Find("LeftSheet").transform.Find("Ring2Slot").GetComponent<Image>().color = Color.green;
		GameObject.Find("RightSheet").transform.Find("Ring1Slot").GetComponent<Image>().color = Color.green;
		GameObject.Find("RightSheet").transform.Find("Ring2Slot").GetComponent<Image>().color = Color.green;
		ShowHighlightFrame("Ring1Slot");
		ShowHighlightFrame("Ring2Slot");
	}

	/// <summary>
	/// Marks both necklace slots on each sheet for the same reason as rings, looking the objects up
	/// by name each time.
	/// </summary>
	internal void HighlightNecklaceSlots()
	{
		GameObject.Find("LeftSheet").transform.Find("Necklace1Slot").GetComponent<Image>().color = Color.green;
		GameObject.Find("LeftSheet").transform.Find("Necklace2Slot").GetComponent<Image>().color = Color.green;
		GameObject.Find("RightSheet").transform.Find("Necklace1Slot").GetComponent<Image>().color = Color.green;
		GameObject.Find("RightSheet").transform.Find("Necklace2Slot").GetComponent<Image>().color = Color.green;
		ShowHighlightFrame("Necklace1Slot");
		ShowHighlightFrame("Necklace2Slot");
	}

	/// <summary>
	/// The remaining highlight methods differ only in the slot name: they tint that slot green on
	/// both sheets and show its frame.
	/// </summary>
	internal void HighlightConsumableSlots()
	{
		GameObject.Find("LeftSheet").transform.Find("ConsumableSlot").GetComponent<Image>().color = Color.green;
		GameObject.Find("RightSheet").transform.Find("ConsumableSlot").GetComponent<Image>().color = Color.green;
		ShowHighlightFrame("ConsumableSlot");
	}

	internal void HighlightCloakSlots()
	{
		GameObject.Find("LeftSheet").transform.Find("CloakSlot").GetComponent<Image>().color = Color.green;
		GameObject.Find("RightSheet").transform.Find("CloakSlot").GetComponent<Image>().color = Color.green;
		ShowHighlightFrame("CloakSlot");
	}

	internal void HighlightBeltSlots()
	{
		GameObject.Find("LeftSheet").transform.Find("BeltSlot").GetComponent<Image>().color = Color.green;
		GameObject.Find("RightSheet").transform.Find("BeltSlot").GetComponent<Image>().color = Color.green;
		ShowHighlightFrame("BeltSlot");
	}

	internal void HighlightGlovesSlots()
	{
		GameObject.Find("LeftSheet").transform.Find("GlovesSlot").GetComponent<Image>().color = Color.green;
		GameObject.Find("RightSheet").transform.Find("GlovesSlot").GetComponent<Image>().color = Color.green;
		ShowHighlightFrame("GlovesSlot");
	}

	internal void HighlightArmorSlots()
	{
		GameObject.Find("LeftSheet").transform.Find("ArmorSlot").GetComponent<Image>().color = Color.green;
		GameObject.Find("RightSheet").transform.Find("ArmorSlot").GetComponent<Image>().color = Color.green;
		ShowHighlightFrame("ArmorSlot");
	}
	internal void HighlightHatSlots()
	{
		GameObject.Find("LeftSheet").transform.Find("HatSlot").GetComponent<Image>().color = Color.green;
		GameObject.Find("RightSheet").transform.Find("HatSlot").GetComponent<Image>().color = Color.green;
		ShowHighlightFrame("HatSlot");
	}

	/// <summary>
	/// Same pattern as the other highlight methods, but public rather than internal.
	/// </summary>
	public void HighlightWeaponSlots()
	{
		GameObject.Find("LeftSheet").transform.Find("WeaponSlot").GetComponent<Image>().color = Color.green;
		GameObject.Find("RightSheet").transform.Find("WeaponSlot").GetComponent<Image>().color = Color.green;
		ShowHighlightFrame("WeaponSlot");
	}

	public void HighlightBracersSlots()
	{
		GameObject.Find("LeftSheet").transform.Find("BracersSlot").GetComponent<Image>().color = Color.green;
		GameObject.Find("RightSheet").transform.Find("BracersSlot").GetComponent<Image>().color = Color.green;
		ShowHighlightFrame("BracersSlot");
	}

	/// <summary>
	/// Expects each slot object to have a child named "ValidSlotFrame" on both sheets; a missing
	/// child makes the chained Find calls throw.
	/// </summary>
	private void HideHighlightFrame(string slot)
	{
		GameObject.Find("LeftSheet").transform.Find(slot).transform.Find("ValidSlotFrame").gameObject.SetActive(false);
		GameObject.Find("RightSheet").transform.Find(slot).transform.Find("ValidSlotFrame").gameObject.SetActive(false);
	}

	/// <summary>
	/// The counterpart of HideHighlightFrame; each Highlight method calls it after coloring its
	/// slots.
	/// </summary>
	private void ShowHighlightFrame(string slot)
	{
		GameObject.Find("LeftSheet").transform.Find(slot).transform.Find("ValidSlotFrame").gameObject.SetActive(true);
		GameObject.Find("RightSheet").transform.Find(slot).transform.Find("ValidSlotFrame").gameObject.SetActive(true);
	}

	/// <summary>
	/// Clears every frame and sets every slot tint back to white in one pass.
	/// </summary>
	public void HighlightNone()
	{
		// Does nothing while the inventory panel is inactive, so any highlight set while it is
		// hidden stays until a later call made with the panel open.
		if (!GameManager.instance.inventoryPanel.activeSelf)
		{
			return;
		}
		// Covers all fourteen slot names, the same set as slotData.
		HideHighlightFrame("WeaponSlot");
		HideHighlightFrame("ShieldSlot");
		HideHighlightFrame("HatSlot");
		HideHighlightFrame("ArmorSlot");
		HideHighlightFrame("ConsumableSlot");
		HideHighlightFrame("BootsSlot");
		HideHighlightFrame("Necklace1Slot");
		HideHighlightFrame("Necklace2Slot");
		HideHighlightFrame("Ring1Slot");
		HideHighlightFrame("Ring2Slot");
		HideHighlightFrame("BeltSlot");
		HideHighlightFrame("CloakSlot");
		HideHighlightFrame("GlovesSlot");
		HideHighlightFrame("BracersSlot");

		// White is the neutral tint that each highlight replaces with green.
		leftWeaponSlot.color = Color.white;
		rightWeaponSlot.color = Color.white;
		leftShieldSlot.color = Color.white;
		rightShieldSlot.color = Color.white;
		leftHatSlot.color = Color.white;
		rightHatSlot.color = Color.white;
		leftArmorSlot.color = Color.white;
		rightArmorSlot.color = Color.white;
		leftNecklace1Slot.color = Color.white;
		leftNecklace2Slot.color = Color.white;
		rightNecklace1Slot.color = Color.white;
		rightNecklace2Slot.color = Color.white;
		leftRing1Slot.color = Color.white;
		leftRing2Slot.color = Color.white;
		rightRing1Slot.color = Color.white;
		rightRing2Slot.color = Color.white;
		leftBootsSlot.color = Color.white;
		rightBootsSlot.color = Color.white;
		leftConsumableSlot.color = Color.white;
		rightConsumableSlot.color = Color.white;
		leftCloakSlot.color = Color.white;
		rightCloakSlot.color = Color.white;
		leftBeltSlot.color = Color.white;
		rightBeltSlot.color = Color.white;
		leftGlovesSlot.color = Color.white;
		rightGlovesSlot.color = Color.white;
		leftBracersSlot.color = Color.white;
		rightBracersSlot.color = Color.white;
	}

	/// <summary>
	/// Stores the item only when the slot is empty; if the slot already holds an item, the
	/// dictionary is left unchanged. The check also keeps Dictionary.Add from throwing on a
	/// duplicate key.
	/// </summary>
	public void AddItemAtSlot(SlotId slotId, Item item, PlayerPosition playerPosition)
	{
		Item existingItemAtSlot = GetItemAtSlot(slotId, playerPosition);
		if (existingItemAtSlot == null)
		{
			Dictionary<SlotId, Item> items = GetItemsForPlayer(playerPosition);
			items.Add(slotId, item);
		}

		// Update the consumable button if needed
		if(item.itemType == Item.ItemType.CONSUMABLE)
		{
			if(playerPosition == PlayerPosition.LEFT)
			{
				GameObject.Find("ConsumableButtonLeft").GetComponent<ConsumableButton>().SetItem();
			}
			else
			{
				GameObject.Find("ConsumableButtonRight").GetComponent<ConsumableButton>().SetItem();
			}
		}
	}

	/// <summary>
	/// Dictionary.Remove does nothing when the key is missing, so removing from an empty slot is
	/// harmless.
	/// </summary>
	public void RemoveItemAtSlot(SlotId slotId, PlayerPosition playerPosition)
	{
		Dictionary<SlotId, Item> items = GetItemsForPlayer(playerPosition);
		items.Remove(slotId);

		// If needed, update the consumable button
		if (slotId == SlotId.CONSUMABLE)
		{
			if(playerPosition == PlayerPosition.LEFT)
			{
				GameObject.Find("ConsumableButtonLeft").GetComponent<ConsumableButton>().SetItem();
			}
			else
			{
				GameObject.Find("ConsumableButtonRight").GetComponent<ConsumableButton>().SetItem();
			}
		}
	}

	/// <summary>
	/// Returns the live dictionary rather than a copy, so callers that change it change the
	/// player's equipment directly.
	/// </summary>
	public Dictionary<SlotId, Item> GetItemsForPlayer(PlayerPosition playerPosition)
	{
		if (playerPosition == PlayerPosition.LEFT)
		{
			return itemsLeftPlayer;
		}
		else
		{
			return itemsRightPlayer;
		}
	}

	/// <summary>
	/// Returns null for an empty slot instead of throwing, which is how AddItemAtSlot decides
	/// whether a slot is free.
	/// </summary>
	public Item GetItemAtSlot(SlotId slotId, PlayerPosition playerPosition)
	{
		Dictionary<SlotId, Item> items = GetItemsForPlayer(playerPosition);

		if (items.ContainsKey(slotId))
		{
			return items[slotId];
		}
		return null;
	}

	/// <summary>
	/// Shortcut for the WEAPON slot; it returns null when no weapon is equipped.
	/// </summary>
	public Item GetEquippedWeapon(PlayerPosition playerPosition)
	{
		return GetItemAtSlot(SlotId.WEAPON, playerPosition);
	}

	/// <summary>
	/// Redraws every slot in slotData on the given sheet from the items dictionary, whether the
	/// slot is filled or empty. Each slot object needs the children "Image", "RarityColor" and
	/// "TypeImage", and the Image child needs an ItemDraggable component.
	/// </summary>
	public void UpdateSheetForPlayer(Dictionary<SlotId, Item> items, GameObject sheetGO)
	{
		foreach (var entry in slotData)
		{
			// slotData[entry.Key] is the same SlotData as entry.Value; its stored name locates the
			// slot object under the sheet.
			Transform slotTransform = sheetGO.transform.Find(slotData[entry.Key].gameObjectName).transform;
			GameObject slotImageGO = slotTransform.Find("Image").gameObject;
			Image slotImage = slotImageGO.GetComponent<Image>();
			Image rarityColorImage = slotTransform.Find("RarityColor").GetComponent<Image>();
			Image typeImage = slotTransform.Find("TypeImage").GetComponent<Image>();

			// A filled slot shows the rarity color and the item sprite from the atlas and hides
			// the type placeholder. It also binds the item to ItemDraggable so it can be dragged
			// out.
			if (items.ContainsKey(entry.Key))
			{
				rarityColorImage.enabled = true;
				rarityColorImage.color = items[entry.Key].GetColor();
				typeImage.enabled = false;
				slotImage.enabled = true;
				slotImage.sprite = GameManager.instance.itemsAtlas.GetSprite(items[entry.Key].image);
				slotImageGO.GetComponent<ItemDraggable>().SetItem(items[entry.Key]);
			}
			else
			{
				// An empty slot goes back to showing its type placeholder. The sprite and the
				// draggable item are cleared so the slot does not keep showing the previous item.
				rarityColorImage.enabled = false;
				typeImage.enabled = true;
				slotImage.enabled = false;
				slotImage.sprite = null;
				slotImageGO.GetComponent<ItemDraggable>().SetItem(null);
			}
		}
	}

	/// <summary>
	/// Redraws both sheets from the current dictionaries, then refreshes each player's health and
	/// mana bars; call it after any equip or unequip.
	/// </summary>
	public void UpdateSheet()
	{
		UpdateSheetForPlayer(itemsLeftPlayer, gameManager.leftSheetGO);
		UpdateSheetForPlayer(itemsRightPlayer, gameManager.rightSheetGO);

		gameManager.leftPlayerManager.UpdateHealthBar();
		gameManager.leftPlayerManager.UpdateManaBar();
		gameManager.rightPlayerManager.UpdateHealthBar();
		gameManager.rightPlayerManager.UpdateManaBar();
	}

	/// <summary>
	/// Gathers the equipped items of both players, left first, into one list and passes it on in a
	/// single call.
	/// </summary>
	public void UpdateItemImagesToAtlas()
	{
		List<Item> items = new List<Item>();

		foreach (KeyValuePair<SlotId, Item> entry in itemsLeftPlayer)
		{
			items.Add(entry.Value);
		}
		foreach (KeyValuePair<SlotId, Item> entry in itemsRightPlayer)
		{
			items.Add(entry.Value);
		}

		GameManager.instance.inventoryManager.UpdateItemImagesToAtlas(items);
	}

	/// <summary>
	/// Adds up GetGearScore over the left player's equipped items, skipping the consumable slot.
	/// The float total is cast to int, which drops the fraction: 12.7 + 8.6 = 21.3 gives 21. With
	/// no items the result is 0.
	/// </summary>
	public int GetGearScoreForLeft()
	{
		float score = 0;
		foreach (KeyValuePair<SlotId, Item> entry in itemsLeftPlayer)
		{
			if(entry.Key == SlotId.CONSUMABLE) { continue; }
			score += entry.Value.GetGearScore();
		}
		return (int)score;
	}

	/// <summary>
	/// Same sum as GetGearScoreForLeft, over the right player's items.
	/// </summary>
	public int GetGearScoreForRight()
	{
		float score = 0;
		foreach (KeyValuePair<SlotId, Item> entry in itemsRightPlayer)
		{
			if(entry.Key == SlotId.CONSUMABLE) { continue; }
			score += entry.Value.GetGearScore();
		}
		return (int)score;
	}
}
