/*
 * Holds one NPC dialogue action and its parameters. Perform carries the action out through the
 * GameManager passed to the constructor, recording diary entries, granting an artifact or adding
 * an item.
 */
using UnityEngine;

public class TalkAction
{
	public enum Type
	{
		GIVE_ITEM,
		GIVE_GEM_BLACKSMITH,
		GIVE_ARTIFACT_BLACKSMITH,
		TALK_BLACKSMITH_WHY_ARE_YOU_HERE,
		GIVE_ITEM_GUARD_AT_LEVEL_3,
		GIVE_ARTIFACT_GUARD_AT_LEVEL_9,
	}

	public Type type;

	public int gemAmount;
	public int artifactId;
	public int itemId;

	private GameManager gameManager;

	public TalkAction(GameManager gameManager, Type type
		, int gemAmount = 0, int artifactId = 0, int itemId = 0)
	{
		this.gameManager = gameManager;
		this.type = type;
		this.gemAmount = gemAmount;
		this.artifactId = artifactId;
		this.itemId = itemId;
	}

	/// <summary>
	/// Returns false only when the guard's item cannot be added to the inventory.
	/// </summary>
	public bool Perform()
	{
		if (type == Type.GIVE_ARTIFACT_BLACKSMITH)
		{
			gameManager.audioManager.DropPickup();
			gameManager.DiaryEntryFound(6);
			gameManager.ArtifactFound(artifactId);
			return true;
		}
		else if (type == Type.TALK_BLACKSMITH_WHY_ARE_YOU_HERE)
		{
			gameManager.DiaryEntryFound(2);
			return true;
		}
		else if (type == Type.GIVE_ITEM_GUARD_AT_LEVEL_3)
		{
			// The pickup sound and the inventory refresh happen only after the item has actually
			// been added.
			if (gameManager.inventoryManager.AddItemById(itemId))
			{
				gameManager.audioManager.DropPickup();
				gameManager.inventoryManager.UpdateInventory();
				return true;
			}
			return false;
		}

		// Any type without a branch above reaches this line and returns true without acting.
		return true;
	}
}
