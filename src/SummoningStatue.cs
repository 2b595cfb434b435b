/*
 * A statue that summons an enemy once. Dropping the item requiredItemId on it spawns enemyToSummon
 * under "Enemies" at spawnLocation and spends the statue; activeDecorationGo shows only while it is
 * unspent. Any other item, or any item once spent, is refused (Drop returns false, so the item
 * stays in the inventory). The spent state is saved per level and restored by UpdateStateAfterLoad.
 */
using System;
using I2.Loc;
using UnityEngine;

public class SummoningStatue : MonoBehaviour
{
    [Serializable]
    public struct SummoningStatueData
    {
        public bool isUsed;
    }

    public SummoningStatueData summoningStatueData;
    public int requiredItemId;
    public GameObject enemyToSummon;
    public Transform spawnLocation;
    public GameObject activeDecorationGo;

    private void Start()
    {
        UpdateStatus();
    }

    public void UpdateStateAfterLoad(SummoningStatueData summoningStatueDataInSave)
    {
        summoningStatueData = summoningStatueDataInSave;
        UpdateStatus();
    }

    public bool Drop(Item item)
    {
        if (summoningStatueData.isUsed)
        {
            AudioManager.instance.DecorativeElementClick();
            GameManager.instance.AddChatLine(LocalizationManager.GetTranslation("Dynamic/The power of the statue is depleted."));
            FloatingTextManager.instance.ShowText(LocalizationManager.GetTranslation("Dynamic/The power of the statue is depleted."), 1.5f);
            return false;
        }

        if (item.id != requiredItemId)
        {
            FloatingTextManager.instance.ShowText(LocalizationManager.GetTranslation("Dynamic/This item won't fit."), 1.5f);
            return false;
        }

        GameObject enemy = Instantiate(enemyToSummon, GameObject.Find("Enemies").transform);
        enemy.GetComponent<BaseEnemy>().Spawn(spawnLocation.position);
        AudioManager.instance.PlayAltarBlessingReceived();

        summoningStatueData.isUsed = true;
        UpdateStatus();

        return true;
    }

    private void UpdateStatus()
    {
        activeDecorationGo.SetActive(!summoningStatueData.isUsed);
    }
}
