/*
 * Lets the player gather one weighted random item from a spot within 5 units, then locks the spot
 * for secondsBetweenCollectible seconds using TimeCheatPrevention UTC time. Start fills the
 * randomizer from the id and weight lists. The saved last-collected time decides whether the
 * active decoration shows. The cooldown begins only when the inventory accepts the item.
 */
using I2.Loc;
using System;
using System.Collections.Generic;
using UnityEngine;
using Weighted_Randomizer;

public class CollectibleIngredient : MonoBehaviour
{
    public GameObject activeDecorationGo;
    public List<int> collectibleItemIds;
    public List<int> collectibleItemIdWeights;

    public CollectibleIngredientData collectibleIngredientData;

    /// <summary>
    /// 14400 seconds is four hours.
    /// </summary>
    public float secondsBetweenCollectible = 14400;

    IWeightedRandomizer<int> dropRandomizer = new DynamicWeightedRandomizer<int>();

    void Start()
    {
        // When the two lists differ in length, every id gets weight 10, so all drops are equally
        // likely and the weights are ignored. Otherwise weights pair with ids by index: ids [5, 8]
        // with weights [3, 1] give 5 three times as often as 8.
        if (collectibleItemIdWeights.Count != collectibleItemIds.Count)
        {
            foreach (var itemId in collectibleItemIds)
            {
                dropRandomizer.Add(itemId, 10);
            }
        }
        else
        {
            var index = 0;
            foreach (var itemId in collectibleItemIds)
            {
                dropRandomizer.Add(itemId, collectibleItemIdWeights[index]);
                index++;
            }
        }
    }

    public void UpdateStateAfterLoad(CollectibleIngredientData collectibleIngredientDataInSave)
    {
        collectibleIngredientData.lastCollectedDateTime = collectibleIngredientDataInSave.lastCollectedDateTime;
        UpdateStatus();
    }

    private void UpdateStatus()
    {
        // Spots without an active decoration skip the visual update.
        if(activeDecorationGo == null)
        {
            return;
        }

        if (collectibleIngredientData.lastCollectedDateTime.AddSeconds(secondsBetweenCollectible) > TimeCheatPrevention.GetDateTimeUTC())
        {
            activeDecorationGo.SetActive(false);
        }
        else
        {
            activeDecorationGo.SetActive(true);
        }
    }

    private void OnMouseDown()
    {
        if (GameManager.instance.IsPointerOverUIObject())
        {
            return;
        }
        var distance = Vector3.Distance(this.transform.position, GameManager.instance.playerPrefab.transform.position);
        if (distance > 5.0f)
        {
            return;
        }

        if (collectibleIngredientData.lastCollectedDateTime.AddSeconds(secondsBetweenCollectible) > TimeCheatPrevention.GetDateTimeUTC())
        {
            //sound
            AudioManager.instance.DecorativeElementClick();

            GameManager.instance.AddChatLine(I2.Loc.LocalizationManager.GetTranslation("Dynamic/Be patient, nature needs time to recover its magical power."));
            FloatingTextManager.instance.ShowText(I2.Loc.LocalizationManager.GetTranslation("Dynamic/Be patient, nature needs time to recover its magical power."), 1.5f);
            return;
        }

        // NextWithReplacement leaves the pool unchanged, so every collection draws from the same
        // weights.
        var collectedItemId = dropRandomizer.NextWithReplacement();
        
        var isItemAddSuccess = GameManager.instance.inventoryManager.AddItemById(collectedItemId);

        // If the inventory rejects the item, the timestamp stays as it was, so the player can try
        // again right away.
        if(isItemAddSuccess)
        {
            collectibleIngredientData.lastCollectedDateTime = TimeCheatPrevention.GetDateTimeUTC();
            GameManager.instance.audioManager.DropPickup();
            UpdateStatus();
        }
    }

    [System.Serializable]
    public struct CollectibleIngredientData
    {
        public DateTime lastCollectedDateTime;
    }
}
