/*
 * Turns an altar into a place to offer items. Drop matches the dropped item's type against
 * requiredItemTypes and uses the same index in statusEffectsToGive to pick a reward: a critical
 * hit or drop chance status effect for both players, a rune item added to the inventory, or a wave
 * of summoned enemies. A cooldown of secondsBetweenUses, measured from
 * prayingAltarData.lastUsedDateTime with TimeCheatPrevention time, gates every reward, and
 * UpdateStatus shows activeDecorationGo only while the altar is ready. Summoned enemies are kept
 * in summonedEnemies and counted through the static enemy death event, and gold is paid once the
 * whole batch is dead.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using UnityEngine.AI;
using System.Linq;
using DG.Tweening;

public class PrayingAltar : MonoBehaviour
{
    /// <summary>
    /// Holds the state that is saved and restored through UpdateStateAfterLoad. A default DateTime
    /// means the cooldown has already elapsed.
    /// </summary>
    [Serializable]
    public struct PrayingAltarData
    {
        public DateTime lastUsedDateTime;
    }

    public PrayingAltarData prayingAltarData;
    public GameObject activeDecorationGo;

    /// <summary>
    /// Cooldown length in seconds; the default 86400 is one day.
    /// </summary>
    public int secondsBetweenUses = 86400;
    /// <summary>
    /// Parallel to statusEffectsToGive: the reward for requiredItemTypes[i] is
    /// statusEffectsToGive[i], so that list needs at least as many entries. With duplicate types
    /// only the first match is used.
    /// </summary>
    public List<Item.ItemType> requiredItemTypes;

    /// <summary>
    /// Drop recognises "CriticalHitChance", "DropChance", "ForgeRune", "TierRune" and
    /// "SummonEnemies", compared as exact strings.
    /// </summary>
    public List<string> statusEffectsToGive = new List<string>();

    public List<GameObject> enemiesToSummon = new List<GameObject>();
    public List<Transform> spawnLocations = new List<Transform>();
    public int baseGoldAmountForSummon = 10;
    /// <summary>
    /// Enemies of the current summon batch; the list is cleared when all of them are dead. A second
    /// summon before then appends to the same batch.
    /// </summary>
    public List<BaseEnemy> summonedEnemies = new List<BaseEnemy>();
    /// <summary>
    /// Deaths counted among summonedEnemies since the batch began.
    /// </summary>
    public int summonedEnemiesKilled;

    // Start is called before the first frame update
    void Start()
    {
        // Subscribes to the static death event, so every enemy death in the game reaches
        // EnemyDead, not only summoned ones.
        BaseEnemy.enemyDeadEvent += EnemyDead;
    }

    // just used for the summon enemies status
    public void EnemyDead(BaseEnemy _enemy)
    {
        // Nothing to track when no batch is active.
        if (summonedEnemies.Count <= 0) return;

        if (summonedEnemies.Contains(_enemy))
        {
            summonedEnemiesKilled++;
        }

        // When the count reaches the batch size, the reward is the base amount times the batch
        // size; for example, 3 enemies with the default 10 give 30 gold. The counter and list are
        // then reset for the next summon.
        if (summonedEnemiesKilled >= summonedEnemies.Count)
        {
            GiveSummonEnemiesReward(baseGoldAmountForSummon * summonedEnemies.Count);
            summonedEnemiesKilled = 0;
            summonedEnemies.Clear();
        }
    }

    /// <summary>
    /// Copies the saved last-use time and refreshes the decoration, so a loaded altar shows whether
    /// its cooldown is still running.
    /// </summary>
    public void UpdateStateAfterLoad(PrayingAltarData prayingAltarDataInSave)
    {
        prayingAltarData.lastUsedDateTime = prayingAltarDataInSave.lastUsedDateTime;
        UpdateStatus();
    }

    // left click on top of the altar
    private void OnMouseUpAsButton()
    {
        // Clicks that land on UI, or come while the player is more than 5 units away, are ignored;
        // otherwise only a hint text is shown.
        if (GameManager.instance.IsPointerOverUIObject()) {
            return;
        }

        float distance = Vector3.Distance(transform.position, GameManager.instance.playerPrefab.transform.position);
        if (distance > 5) {
            return;
        }

        AudioManager.instance.DecorativeElementClick();
        FloatingTextManager.instance.ShowText(LocalizationManager.GetTranslation("Dynamic/PrayingAltarClick"), 4f);
        GameManager.instance.AddChatLine(LocalizationManager.GetTranslation("Dynamic/PrayingAltarClick"));
    }

    /// <summary>
    /// Returns true when the offering is accepted and false when it is refused or the reward cannot
    /// be given. The steps run in order: type lookup, cooldown and rarity checks (skipped for
    /// summons), the reward branch, then starting the cooldown and refreshing the decoration.
    /// </summary>
    public bool Drop(Item droppedItem)
    {
        int indexOfRequiredItemType = requiredItemTypes.FindIndex(it => it == droppedItem.GetItemType());

        if (indexOfRequiredItemType == -1)
        {
            FloatingTextManager.instance.ShowText(LocalizationManager.GetTranslation("Dynamic/Nothing happens, you take the item back."), 1.5f);
            return false;
        }

        // Summoning ignores both the cooldown and the rarity rule here; its cooldown is checked
        // only when the gold is paid in GiveSummonEnemiesReward.
        if (statusEffectsToGive[indexOfRequiredItemType] != "SummonEnemies")
        {
            if (prayingAltarData.lastUsedDateTime.AddSeconds(secondsBetweenUses) > TimeCheatPrevention.GetDateTimeUTC())
            {
                AudioManager.instance.DecorativeElementClick();
                GameManager.instance.AddChatLine(LocalizationManager.GetTranslation("Dynamic/The power of the statue is depleted."));
                FloatingTextManager.instance.ShowText(LocalizationManager.GetTranslation("Dynamic/The power of the statue is depleted."), 1.5f);
                return false;
            }

            // Only rarer items give a boost, so the rarity tables below never receive POOR or
            // COMMON through this path.
            if (droppedItem.rarity == Item.Rarity.POOR || droppedItem.rarity == Item.Rarity.COMMON)
            {
                FloatingTextManager.instance.ShowText(LocalizationManager.GetTranslation("Dynamic/The statue refuses to give anything."), 4f);
                return false;
            }
        }

        BaseStatusEffect newStatusEffect;

        if (statusEffectsToGive[indexOfRequiredItemType] == "CriticalHitChance")
        {
            // Refused while either player already has this effect, so the boosts never stack.
            if (GameManager.instance.leftPlayerManager.IsCriticalHitChanced() || GameManager.instance.rightPlayerManager.IsCriticalHitChanced())
            {
                FloatingTextManager.instance.ShowText(LocalizationManager.GetTranslation("Dynamic/The statue refuses to give anything."), 1.5f);
                return false;
            }

            // Each player gets a separate instance, so each tracks its own remaining time.
            newStatusEffect = new CriticalHitChance();
            newStatusEffect.damageAmountPercentage = GetPercentageForCriticalHitChance(droppedItem);
            newStatusEffect.remainingTime = GetTimeForCriticalHitChance(droppedItem);
            GameManager.instance.leftPlayerManager.activeStatusEffects.Add(newStatusEffect);
            newStatusEffect.SetToPlayer(GameManager.instance.leftPlayerManager);

            newStatusEffect = new CriticalHitChance();
            newStatusEffect.damageAmountPercentage = GetPercentageForCriticalHitChance(droppedItem);
            newStatusEffect.remainingTime = GetTimeForCriticalHitChance(droppedItem);
            GameManager.instance.rightPlayerManager.activeStatusEffects.Add(newStatusEffect);
            newStatusEffect.SetToPlayer(GameManager.instance.rightPlayerManager);

            AudioManager.instance.PlayAltarBlessingReceived();
            // The percentage is shown with one decimal place.
            FloatingTextManager.instance.ShowText(string.Format(LocalizationManager.GetTranslation("Dynamic/You got x Critical hit chance."), GetPercentageForCriticalHitChance(droppedItem).ToString("0.0")), 2.5f);
            GameManager.instance.AddChatLine(string.Format(LocalizationManager.GetTranslation("Dynamic/You got x Critical hit chance."), GetPercentageForCriticalHitChance(droppedItem).ToString("0.0")));
        }
        else if (statusEffectsToGive[indexOfRequiredItemType] == "DropChance")
        {
            if (GameManager.instance.leftPlayerManager.IsDropChanceStatusEffectActive() || GameManager.instance.rightPlayerManager.IsDropChanceStatusEffectActive())
            {
                FloatingTextManager.instance.ShowText(LocalizationManager.GetTranslation("Dynamic/The statue refuses to give anything."), 1.5f);
                return false;
            }

            newStatusEffect = new DropChance();
            newStatusEffect.damageAmountPercentage = GetPercentageForDropChance(droppedItem);
            newStatusEffect.remainingTime = GetTimeForDropChance(droppedItem);
            GameManager.instance.leftPlayerManager.activeStatusEffects.Add(newStatusEffect);
            newStatusEffect.SetToPlayer(GameManager.instance.leftPlayerManager);

            newStatusEffect = new DropChance();
            newStatusEffect.damageAmountPercentage = GetPercentageForDropChance(droppedItem);
            newStatusEffect.remainingTime = GetTimeForDropChance(droppedItem);
            GameManager.instance.rightPlayerManager.activeStatusEffects.Add(newStatusEffect);
            newStatusEffect.SetToPlayer(GameManager.instance.rightPlayerManager);

            AudioManager.instance.PlayAltarBlessingReceived();
            FloatingTextManager.instance.ShowText(string.Format(LocalizationManager.GetTranslation("Dynamic/You got x drop chance."), GetPercentageForDropChance(droppedItem).ToString("0.0")), 2.5f);
            GameManager.instance.AddChatLine(string.Format(LocalizationManager.GetTranslation("Dynamic/You got x drop chance."), GetPercentageForDropChance(droppedItem).ToString("0.0")));
        }
        else if (statusEffectsToGive[indexOfRequiredItemType] == "ForgeRune")
        {
            // If the inventory refuses the item, Drop returns false before the cooldown starts, so
            // the altar stays usable.
            bool itemSuccessfullyAdded = GameManager.instance.inventoryManager.AddItemById(30001);

            if (!itemSuccessfullyAdded) return false;
            AudioManager.instance.PlayAltarBlessingReceived();
        }
        else if (statusEffectsToGive[indexOfRequiredItemType] == "TierRune")
        {
            bool itemSuccessfullyAdded = GameManager.instance.inventoryManager.AddItemById(30002);
            if (!itemSuccessfullyAdded) return false;
            AudioManager.instance.PlayAltarBlessingReceived();
        }
        else if (statusEffectsToGive[indexOfRequiredItemType] == "SummonEnemies")
        {
            SummonEnemies();
        }

        // Every accepted offering other than a summon starts the cooldown here, including a reward
        // name that matched none of the branches above.
        if (statusEffectsToGive[indexOfRequiredItemType] != "SummonEnemies")
        {
            prayingAltarData.lastUsedDateTime = TimeCheatPrevention.GetDateTimeUTC();
        }
        UpdateStatus();

        return true;
    }

    /// <summary>
    /// Pays only when the cooldown has elapsed and then starts it, so a batch finished during a
    /// cooldown gives no gold.
    /// </summary>
    private void GiveSummonEnemiesReward(int _goldAmount)
    {
        if (prayingAltarData.lastUsedDateTime.AddSeconds(secondsBetweenUses) <= TimeCheatPrevention.GetDateTimeUTC())
        {
            GameManager.instance.inventoryManager.AddGold(_goldAmount, 3f);
            AudioManager.instance.PlayAltarBlessingReceived();
            prayingAltarData.lastUsedDateTime = TimeCheatPrevention.GetDateTimeUTC();
            UpdateStatus();
        }
    }

    private void SummonEnemies()
    {
        // Requires a scene object named "Enemies" to act as the parent of spawned enemies.
        Transform enemyParent = GameObject.Find("Enemies").transform;

        List<Item> possibleWeapons = new List<Item>();
        Item leftWeapon = GameManager.instance.characterSheetManager.GetEquippedWeapon(CharacterSheetManager.PlayerPosition.LEFT);
        Item rightWeapon = GameManager.instance.characterSheetManager.GetEquippedWeapon(CharacterSheetManager.PlayerPosition.RIGHT);
        if (leftWeapon != null)
        {
            possibleWeapons.Add(leftWeapon);
        }
        if (rightWeapon != null)
        {
            possibleWeapons.Add(rightWeapon);
        }
        if (GameManager.instance.inventoryManager.inventory.itemsDictionary.Count > 0)
        {
            possibleWeapons.AddRange(GameManager.instance.inventoryManager.GetAllWeaponsAsList());
        }

        // Enemy health scales with the strongest weapon among the equipped and inventory weapons.
        // With no weapon, or a maximum of 0, it falls back to 100.
        float maxWeaponDamage = 0;
        if (possibleWeapons.Count > 0)
        {
            maxWeaponDamage = possibleWeapons.Max(w => w.damageMax);
        }
        if (maxWeaponDamage == 0)
        {
            maxWeaponDamage = 100f;
        }

        // The integer Range excludes its upper bound, so for player level 10 this gives 7 to 10,
        // clamped to at least 1. It only sets the drop level.
        int randomEnemyLevel = UnityEngine.Random.Range(GameManager.instance.leftPlayerManager.stat.level - 3, GameManager.instance.leftPlayerManager.stat.level + 1);
        if (randomEnemyLevel < 1)
        {
            randomEnemyLevel = 1;
        }
        EnemyData enemyData = ScriptableObject.CreateInstance<EnemyData>();
        // Unlike baseDropLevel, this value is not clamped to 1.
        enemyData.level = GameManager.instance.leftPlayerManager.stat.level - 2; // enemies are weaker than the player
        // The divisor is an integer from 15 to 24, so damage is about a fifteenth to a
        // twenty-fourth of the left player's maximum health.
        enemyData.baseDamage = GameManager.instance.leftPlayerManager.stat.maxHealthPoints / UnityEngine.Random.Range(15, 25);
        enemyData.baseDropLevel = randomEnemyLevel;
        // The multiplier is an integer from 3 to 7; with a strongest weapon of 50 damage, health
        // is 150 to 350.
        enemyData.baseHp = maxWeaponDamage * UnityEngine.Random.Range(3, 8);
        enemyData.baseXp = 40;
        enemyData.attackRate = UnityEngine.Random.Range(2.1f, 3.2f);

        // One EnemyData instance is shared by the whole batch, so all summoned enemies get the
        // same values. With no spawn points or no prefabs nothing spawns, and no reward can
        // follow.
        if (spawnLocations.Count > 0 && enemiesToSummon.Count > 0)
        {
            // Spawns between 1 and the number of spawn points, inclusive. Enemies take the spawn
            // points in list order, so the first points are always used first.
            int randomEnemiesAmount = UnityEngine.Random.Range(1, spawnLocations.Count + 1);
            for (int i = 0; i < randomEnemiesAmount; i++)
            {
                GameObject newEnemy = Instantiate(enemiesToSummon[UnityEngine.Random.Range(0, enemiesToSummon.Count)], enemyParent);
                newEnemy.GetComponent<NavMeshAgent>().enabled = false; // we do this because we reposition the object
                newEnemy.GetComponent<BaseEnemy>().SetupAfterSpawn(enemyData);
                newEnemy.GetComponent<BaseEnemy>().Spawn(spawnLocations[i].position);
                // Values 61 to 99 pass, about a 39 percent chance. Such an enemy also casts
                // bleeding, blind and curse effects, with a cast chance from 0 to 29.
                if (UnityEngine.Random.Range(0, 100) > 60)
                {
                    newEnemy.GetComponent<BaseEnemy>().statusEffectChance = UnityEngine.Random.Range(0, 30);
                    newEnemy.GetComponent<BaseEnemy>().statusEffectsToCast.Add("Bleeding");
                    newEnemy.GetComponent<BaseEnemy>().statusEffectsToCast.Add("Blind");
                    newEnemy.GetComponent<BaseEnemy>().statusEffectsToCast.Add("Curse");
                    newEnemy.GetComponent<BaseEnemy>().statusEffectBleedDamageAmountPercentage = 2;
                }
                summonedEnemies.Add(newEnemy.GetComponent<BaseEnemy>());
            }
        }
    }

    /// <summary>
    /// The decoration is shown only once the cooldown has passed, marking the altar as usable.
    /// </summary>
    private void UpdateStatus()
    {
        if (prayingAltarData.lastUsedDateTime.AddSeconds(secondsBetweenUses) > TimeCheatPrevention.GetDateTimeUTC())
        {
            activeDecorationGo.SetActive(false);
        }
        else
        {
            activeDecorationGo.SetActive(true);
        }
    }

    /// <summary>
    /// Base percentage by rarity plus 0.15 per item level; an EPIC item of level 10 gives 3.2 + 1.5
    /// = 4.7 percent.
    /// </summary>
    private float GetPercentageForCriticalHitChance(Item _droppedItem)
    {
        float percentage = 0;

        if (_droppedItem.rarity == Item.Rarity.UNCOMMON)
        {
            percentage = 0.6f;
        }
        else if (_droppedItem.rarity == Item.Rarity.RARE)
        {
            percentage = 1.7f;
        }
        else if (_droppedItem.rarity == Item.Rarity.EPIC)
        {
            percentage += 3.2f;
        }
        else if (_droppedItem.rarity == Item.Rarity.LEGENDARY)
        {
            percentage += 4.6f;
        }
        else if (_droppedItem.rarity == Item.Rarity.RELIC)
        {
            percentage += 7.8f;
        }

        percentage += _droppedItem.level * 0.15f;

        return percentage;
    }

    /// <summary>
    /// Base time by rarity plus 30 per level; the same EPIC level 10 item gives 300 + 300 = 600.
    /// </summary>
    private float GetTimeForCriticalHitChance(Item _droppedItem)
    {
        float time = 0;

        if (_droppedItem.rarity == Item.Rarity.UNCOMMON)
        {
            time += 50;
        }
        else if (_droppedItem.rarity == Item.Rarity.RARE)
        {
            time += 120;
        }
        else if (_droppedItem.rarity == Item.Rarity.EPIC)
        {
            time += 300;
        }
        else if (_droppedItem.rarity == Item.Rarity.LEGENDARY)
        {
            time += 750;
        }
        else if (_droppedItem.rarity == Item.Rarity.RELIC)
        {
            time += 1800;
        }

        time += _droppedItem.level * 30;

        return time;
    }

    /// <summary>
    /// Much larger bases than the critical hit table, plus 0.34 per level; EPIC level 10 gives 90 +
    /// 3.4 = 93.4.
    /// </summary>
    private float GetPercentageForDropChance(Item _droppedItem)
    {
        float percentage = 0;

        if (_droppedItem.rarity == Item.Rarity.UNCOMMON)
        {
            percentage = 10;
        }
        else if (_droppedItem.rarity == Item.Rarity.RARE)
        {
            percentage = 35;
        }
        else if (_droppedItem.rarity == Item.Rarity.EPIC)
        {
            percentage += 90;
        }
        else if (_droppedItem.rarity == Item.Rarity.LEGENDARY)
        {
            percentage += 180;
        }
        else if (_droppedItem.rarity == Item.Rarity.RELIC)
        {
            percentage += 320;
        }

        percentage += _droppedItem.level * 0.34f;

        return percentage;
    }

    /// <summary>
    /// Base time by rarity plus only 3 per level; EPIC level 10 gives 350 + 30 = 380.
    /// </summary>
    private float GetTimeForDropChance(Item _droppedItem)
    {
        float time = 0;

        if (_droppedItem.rarity == Item.Rarity.UNCOMMON)
        {
            time += 65;
        }
        else if (_droppedItem.rarity == Item.Rarity.RARE)
        {
            time += 140;
        }
        else if (_droppedItem.rarity == Item.Rarity.EPIC)
        {
            time += 350;
        }
        else if (_droppedItem.rarity == Item.Rarity.LEGENDARY)
        {
            time += 790;
        }
        else if (_droppedItem.rarity == Item.Rarity.RELIC)
        {
            time += 2100;
        }

        time += _droppedItem.level * 3;

        return time;
    }
}
