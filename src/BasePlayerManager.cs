/*
 * Base MonoBehaviour for one hero, shared by the left and right player. playerPosition picks the
 * matching skill slots, equipment and manager on GameManager. It keeps the hero's Stat and writes
 * health, mana and cast progress into the UI images and texts after each change. Experience runs
 * through xpForLevel: AddXp raises xp, HandleLevelUp promotes level by level, and AfterLoad
 * derives the level back from saved xp. Damage, healing, death, resurrection and respawn share the
 * health checks here, and status effects in activeStatusEffects are ticked each frame and found by
 * their className string.
 */
using System;
using TMPro;
using System.Linq;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using Random = System.Random;

public abstract class BasePlayerManager : MonoBehaviour
{
    public Image hpBarImage;
    public Image manaBarImage;
    public Image castBarImage;
    public TextMeshProUGUI hpText;
    public TextMeshProUGUI manaText;
    public TextMeshProUGUI damageAmountText;    
    public GameObject damageAmountTextGo;
    public Image skullImage;
    public Image bloodImage;
    public Image levelUpImage;
    public GameObject castBarPanel;

    protected GameManager gameManager;

    protected String playerName = "Player";
    protected float strikeEffectPositionShift; //ofset
    protected float strikeEffectRotationShift; //ofset

    public bool isCasting;
    public Skill lastUsedSkill;
    public Stat stat;
    /// <summary>
    /// Total xp needed to reach each level, cumulative rather than per level; level 32 is the cap.
    /// A lookup that finds no higher key yields a default pair whose Key is 0, which the methods
    /// below treat as the cap.
    /// </summary>
    public Dictionary<int, int> xpForLevel = new Dictionary<int, int>{
                {1,0},
                {2,40},
                {3,110},
                {4,200},
                {5,320},
                {6,500},
                {7,1500},
                {8,2500},
                {9,3700},
                {10,5000},
                {11,6500},
                {12,9000},
                {13,13000},
                {14,20000},
                {15,30000},
                {16,45000},
                {17,60000},
                {18,80000},
                {19,100000},
                {20,120000},
                {21,140000},
                {22,170000},
                {23,210000},
                {24,280000},
                {25,350000},
                {26,400000},
                {27,460000},
                {28,530000},
                {29,620000},
                {30,720000},
                {31,840000},
                {32,990000}
            };

    public bool isBlocking;

    /// <summary>
    /// Started on the GameManager by Resurrect and Respawn and stopped there by Die, so start and
    /// stop must use the same host.
    /// </summary>
    protected Coroutine regenManaCoroutine;

    /// <summary>
    /// Compared only against "left"; any other value is treated as the right player.
    /// </summary>
    public String playerPosition;

    public float lastStatusEffectUpdate;
    public List<BaseStatusEffect> activeStatusEffects = new List<BaseStatusEffect>();

    /// <summary>
    /// Called from Awake after stat and gameManager are assigned, so implementations may use both.
    /// </summary>
    public abstract void SetUp();

    public bool IsAbilityLearned(int abilityId)
    {
        return stat.learnedAbilities.ContainsKey(abilityId);
    }

    public float GetManaPoints()
    {
        return stat.manaPoints;
    }

    public void AddXp(int xp)
    {
        // At the level cap no xp is added at all, so the total stays frozen.
        if (GetNextLevel().Key == 0)
        {
            return;
        }

        stat.xp += xp;

        HandleLevelUp();
    }

    public string GetNextLevelXP()
    {
        var _nextLevel = GetNextLevel();

        if(_nextLevel.Key == 0)
        {
            return "Level Cap";
        }
        return _nextLevel.Value.ToString();
    }

    public int GetCurrentLevelXP()
    {
        return this.xpForLevel[this.stat.level];
    }

    private KeyValuePair<int, int> GetNextLevel()
    {
        // Returns the first entry above the current level, e.g. level 5 gives {6, 500}; at level
        // 32 it returns the default pair with Key 0.
        return this.xpForLevel.FirstOrDefault(x => x.Key > this.stat.level);
    }

    /// <summary>
    /// Rebuilds the level from xp alone, using the first threshold the xp has not reached. With xp
    /// 150, the first value above it is 200 at level 4, so the level becomes 3. With xp of 990000
    /// or more nothing is found, and the highest key, 32, is used.
    /// </summary>
    public void AfterLoad()
    {
        int level = 0;
        KeyValuePair<int, int> _nextLevel = this.xpForLevel.FirstOrDefault(x => x.Value > this.stat.xp);

        if (_nextLevel.Key == 0)
        {
            level = xpForLevel.Keys.Max();
        }
        else
        {
            level = _nextLevel.Key - 1;
        }

        this.stat.level = level;
    }

    public void ResetAbilityPoints()
    {
        // Each ability level cost one point in LearnAbility and UpgradeAbility, so summing the
        // stored levels gives the exact refund.
        int _totalAbilityPoints = 0;

        foreach (KeyValuePair<int, int> pair in this.stat.learnedAbilities)
        {
            _totalAbilityPoints += pair.Value;
        }


        this.stat.learnedAbilities.Clear();
        this.stat.unusedAbilityPoints += _totalAbilityPoints;

        // Slots 1 to 8 on the matching side are emptied. Each button is then found by the name
        // "AttackButtonSlot" + i + "Left" or "Right" and refreshed so it stops showing a forgotten
        // skill.
        if (this.playerPosition == "left")
        {
            for (int i = 1; i <= 8; i++)
            {
                this.gameManager.leftPlayerSkillSlots[i] = null;
                GameObject.Find("AttackButtonSlot" + i + "Left").GetComponent<AttackButton>().SetSkill();
            }
        }
        else
        {
            for (int i = 1; i <= 8; i++)
            {
                this.gameManager.rightPlayerSkillSlots[i] = null;
                GameObject.Find("AttackButtonSlot" + i + "Right").GetComponent<AttackButton>().SetSkill();
            }
        }
    }

    private void HandleLevelUp()
    {
        KeyValuePair<int, int> _nextLevel = GetNextLevel();

        if (_nextLevel.Key == 0)
        {
            return;
        }

        // Each level grants 10 stat points and one ability point, then fully restores health and
        // mana. The recursive call handles awards that cross several thresholds: going from 0 to
        // 120 xp reaches level 2 (40), then level 3 (110), and stops below 200.
        if (this.stat.xp >= _nextLevel.Value)
        {
            // Level up
            this.stat.level = _nextLevel.Key;
            this.stat.unusedStatPointsForLevelUp += 10;
            this.stat.unusedAbilityPoints += 1;

            this.gameManager.AddChatLine(string.Format(I2.Loc.LocalizationManager.GetTranslation("Dynamic/X is now level y and got an ability point."), this.stat.name, this.stat.level));
            FloatingTextManager.instance.ShowText(string.Format(I2.Loc.LocalizationManager.GetTranslation("Dynamic/X is now level y and got an ability point."), this.stat.name, this.stat.level), 1.5f);
            this.levelUpImage.enabled = true;

            this.gameManager.audioManager.PlayerLevelUp();
            Analytics.CustomEvent("PlayerLevelUp", new Dictionary<string, object>
            {
                {"level", this.stat.level },
            });

            AddHp(stat.maxHealthPoints);
            AddMana(stat.maxManaPoints);
            UpdateHealthBar();
            UpdateManaBar();

            // one award may cross several levels
            HandleLevelUp();
        }
    }

    /// <summary>
    /// Virtual, so an override that skips base.Awake leaves stat and gameManager unset and SetUp
    /// uncalled.
    /// </summary>
    public virtual void Awake()
    {
        this.stat = new Stat();

        this.gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();

        SetUp();
    }

    /// <summary>
    /// Runs until the game is over. Mana is added once per manaRegenTickSeconds, not once per
    /// second, and only while the hero is alive and below maximum mana.
    /// </summary>
    public IEnumerator RegenMana()
    {
        while (!this.gameManager.isGameOver)
        {
            if (this.stat.healthPoints > 0
                &&
                this.stat.manaPoints < this.stat.maxManaPoints)
            {
                AddMana(GetManaRegenPerSecond());
            }
            yield return new WaitForSeconds(this.stat.manaRegenTickSeconds);
            // A dead hero's regeneration ends; Resurrect and Respawn start a new one.
            if (IsDead())
            {
                yield break;
            }
        }
    }

    /// <summary>
    /// Spirit raised to 0.35, divided by 2.9, then scaled by one plus the ManaRegen effect
    /// fraction. Spirit 20 gives about 2.853 / 2.9 ≈ 0.98, and a 50% effect turns that into about
    /// 1.48.
    /// </summary>
    public float GetManaRegenPerSecond()
    {
        var _manaRegenPerSecond = (float)Math.Pow(this.stat.calculatedSpirit, 0.35f) / 2.9f;
        var _additionalManaRegenMultiplier = GetManaRegenMultiplierFromStatusEffects();
        _manaRegenPerSecond += _manaRegenPerSecond * _additionalManaRegenMultiplier;
        return _manaRegenPerSecond;
    }

    public void ShowCastBar()
    {
        castBarPanel.SetActive(true);
    }

    public void HideCastBar()
    {
        this.castBarPanel.SetActive(false);
    }

    public void SetCastBarFillAmount(float fillAmount)
    {
        castBarImage.fillAmount = fillAmount;
    }

    public void UseMana(float manaAmount)
    {
        // Zero or negative costs are ignored.
        if (manaAmount > 0)
        {
            this.stat.manaPoints = this.stat.manaPoints - manaAmount;
            UpdateManaBar();
        }
    }

    public void UpdateHealthBar()
    {
        // Health above maximum is cut back to maximum here, so callers may overshoot before
        // updating the bar.
        if (this.stat.healthPoints > this.stat.maxHealthPoints)
        {
            this.stat.healthPoints = this.stat.maxHealthPoints;
        }

        this.hpBarImage.fillAmount = this.stat.healthPoints / this.stat.maxHealthPoints;

        if (this.stat.healthPoints <= 0)
        {
            this.skullImage.enabled = true;
        }

        this.hpText.text = this.stat.healthPoints.ToString("0") + "/" + this.stat.maxHealthPoints.ToString("0");

    }

    public void UpdateManaBar()
    {
        this.manaBarImage.fillAmount = this.stat.manaPoints / this.stat.maxManaPoints;
        this.manaText.text = this.stat.manaPoints.ToString("0") + "/" + this.stat.maxManaPoints.ToString("0");
    }

    public void AddMana(float manaAmount)
    {
        if (this.stat.healthPoints <= 0)
        {
            // Dead can't use mana potion    
            return;
        }
        
        // The amount is trimmed so mana lands exactly on maximum; nothing happens when mana is
        // already full.
        if (this.stat.manaPoints < this.stat.maxManaPoints)
        {
            if (this.stat.manaPoints + manaAmount > this.stat.maxManaPoints)
            {
                manaAmount = this.stat.maxManaPoints - this.stat.manaPoints;
            }

            this.stat.manaPoints += manaAmount;
            UpdateManaBar();
        }
    }

    public void AddHp(float healAmount)
    {
        if (this.stat.healthPoints <= 0)
        {
            // Player is dead -> Can not be healed by potions
            return;
        }
        
        // Same trimming as AddMana. With 90 of 100 health and a heal of 25, 10 is added and the
        // chat reports 10.0.
        if (this.stat.healthPoints < this.stat.maxHealthPoints)
        {
            if (this.stat.healthPoints + healAmount > this.stat.maxHealthPoints)
            {
                healAmount = this.stat.maxHealthPoints - this.stat.healthPoints;
            }

            this.stat.healthPoints += healAmount;
            this.gameManager.AddChatLine(string.Format(I2.Loc.LocalizationManager.GetTranslation("Dynamic/X got y health points."), this.stat.name, healAmount.ToString("0.0")));
            UpdateHealthBar();
        }
    }

    public bool IsDead()
    {
        if (this.stat.healthPoints <= 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Percentage is of maximum health: 20 on a 150 maximum means 30 damage before defense.
    /// </summary>
    public bool HurtPercentage(float percentage, bool needHurtSound = true)
    {
        float _damageAmount = this.stat.maxHealthPoints * (percentage / 100);
        return Hurt(_damageAmount, needHurtSound);
    }

    /// <summary>
    /// Returns false when the hit is ignored because the hero is already dead or is blocking, and
    /// true otherwise, including a fatal hit.
    /// </summary>
    public bool Hurt(float damage, bool needHurtSound = true)
    {
        if (IsDead())
        {
            return false;
        }

        if (isBlocking)
        {
            this.gameManager.AddChatLine(this.stat.name + " blocked <color=#ff0000ff>" + damage.ToString("0.0") + "</color> damage from Skeleton warrior");
            this.gameManager.audioManager.PlayerBlockWithShield();
            return false;
        }

        float _reducedDamage = GetReducedHurtDamage(damage);
        float _blockedDamage = damage - _reducedDamage;

        // A cursed hero takes the raw damage plus 10%, which skips the defense reduction. The
        // resisted figure in the chat still comes from the defense roll.
        if (IsCursed())
        {
            _reducedDamage = damage + damage * 0.1f;
        }

        // Respect god mode
        if (!this.gameManager.IsGodModeActive())
        {
            stat.healthPoints -= _reducedDamage;
        }

        this.gameManager.AddChatLine(string.Format(I2.Loc.LocalizationManager.GetTranslation("Dynamic/x took y damage z resisted"), this.stat.name, _reducedDamage.ToString("0.0"), _blockedDamage.ToString("0.0")));

        if (this.stat.healthPoints <= 0)
        {
            // Health is floored at 0 so the bar and text never show a negative value.
            this.stat.healthPoints = 0;
            Die();
        }
        else
        {
            if (needHurtSound) {
                this.gameManager.audioManager.PlayerHurt(this.playerPosition, this.stat.sex);
            }
            bloodImage.enabled = true;

            this.damageAmountText.text = _reducedDamage.ToString("0.0");
            // Invoked by method name, so renaming HideBloodImage breaks the delayed clearing of
            // the blood overlay and damage number.
            Invoke("HideBloodImage", 0.6f);
        }

        UpdateHealthBar();
        return true;
    }

    private void HideBloodImage()
    {
        bloodImage.enabled = false;
        this.damageAmountText.text = string.Empty;
    }

    /// <summary>
    /// Defense gives a flat reduction base of defense / 2 * 0.05. A random quarter to third of that
    /// base is then taken away, leaving two thirds to three quarters of it. Defense 40 gives a base
    /// of 1.0, so a hit of 10 becomes about 9.25 to 9.33. The result never falls below half the
    /// incoming damage.
    /// </summary>
    private float GetReducedHurtDamage(float damage)
    {
        float reduceAmountBase =stat.calculatedDefense / 2 * 0.05f;
        var _randomReducedDamagePercentageFromReduceAmount = UnityEngine.Random.Range(reduceAmountBase / 4, reduceAmountBase / 3);
        float _finalReducedDamagePercentageFromReduceAmount = reduceAmountBase - _randomReducedDamagePercentageFromReduceAmount;

        float newDamage = damage - _finalReducedDamagePercentageFromReduceAmount;

        if (newDamage < damage / 2)
        {
            newDamage = damage / 2;
        }

        return newDamage;
    }

    private void Die()
    {
        this.gameManager.PlayerIsDead();
        this.skullImage.enabled = true;

        // The coroutine was started on the GameManager, so it must be stopped there as well.
        this.gameManager.StopCoroutine(regenManaCoroutine);

        Analytics.CustomEvent("PlayerDiedAt" + SceneManager.GetActiveScene().name, new Dictionary<string, object>
            {
                {"position", "x:" + GameManager.instance.playerPrefab.transform.position.x + " z:" + GameManager.instance.playerPrefab.transform.position.z },
            });

        Analytics.CustomEvent("PlayerDied", new Dictionary<string, object>
            {
                {"name", this.stat.name },
            });

        this.gameManager.audioManager.PlayerDie(stat.sex);
    }

    public void Resurrect()
    {
        // Does nothing for a living hero. Otherwise it restarts mana regeneration and brings
        // health and mana back to a third of their maximums.
        if (IsDead())
        {
            regenManaCoroutine = gameManager.StartCoroutine(RegenMana());
            skullImage.enabled = false;
            stat.healthPoints = stat.maxHealthPoints / 3;
            stat.manaPoints = stat.maxManaPoints / 3;
            UpdateHealthBar();
            UpdateManaBar();
        }
    }

    /// <summary>
    /// Only 20% of the xp earned beyond the current level's threshold is lost, so the level never
    /// drops. At level 3 (110) with 190 xp, 80 is above the threshold, 16 is removed, and 174
    /// remains.
    /// </summary>
    public void RemoveXpAfterDeath()
    {
        var _xpOfCurrentLevel = this.GetCurrentLevelXP();
        var _xpInTotal = this.stat.xp;

        var xpToBeRemoved = (int)((_xpInTotal - _xpOfCurrentLevel) * 0.2f); // Calculate 20% of XP above current level lost

        this.stat.xp = this.stat.xp - xpToBeRemoved;
    }

    /// <summary>
    /// Unlike Resurrect this runs whether or not the hero is dead. It refills health and mana and
    /// clears up to 10 negative status effects.
    /// </summary>
    public void Respawn()
    {
        regenManaCoroutine = this.gameManager.StartCoroutine(RegenMana());
        this.skullImage.enabled = false;
        this.stat.healthPoints = this.stat.maxHealthPoints;
        this.stat.manaPoints = this.stat.maxManaPoints;
        UpdateHealthBar();
        UpdateManaBar();
        DispelCasted(10);
    }

    public Boolean LearnAbility(int abilityId)
    {
        // Only an unlearned ability can be learned; it starts at level 1 and costs one point. The
        // level-up indicator is hidden once no points are left.
        if (!this.stat.learnedAbilities.ContainsKey(abilityId))
        {
            if (this.stat.unusedAbilityPoints >= 1)
            {
                this.stat.learnedAbilities.Add(abilityId, 1);
                this.stat.unusedAbilityPoints--;

                if (this.stat.unusedAbilityPoints <= 0)
                {
                    this.levelUpImage.enabled = false;
                }

                return true;
            }

            return false;
        }

        return false;
    }

    public Boolean UpgradeAbility(Skill skill)
    {
        // Only a learned ability can be upgraded, one level per point.
        if (this.stat.learnedAbilities.ContainsKey(skill.id))
        {
            if (this.stat.unusedAbilityPoints >= 1)
            {
                this.stat.learnedAbilities[skill.id] = this.stat.learnedAbilities[skill.id] + 1;
                this.stat.unusedAbilityPoints--;

                if (this.stat.unusedAbilityPoints <= 0)
                {
                    this.levelUpImage.enabled = false;
                }

                return true;
            }

            return false;
        }

        return false;
    }

    public int GetAbilityLevel(int abilityId)
    {
        if (this.stat.learnedAbilities.ContainsKey(abilityId))
        {
            return this.stat.learnedAbilities[abilityId];
        }
        return 0;
    }

    /// <summary>
    /// Returns 0 for an unlearned ability rather than 1.
    /// </summary>
    public int GetAbilityNextLevel(int abilityId)
    {
        if (this.stat.learnedAbilities.ContainsKey(abilityId))
        {
            return GetAbilityLevel(abilityId) + 1;
        }
        return 0;
    }

    public bool IsBlinded()
    {
        return this.activeStatusEffects.Exists(x => x.className == "Blind");
    }

    public bool IsSilenced()
    {
        return this.activeStatusEffects.Exists(x => x.className == "Silence");
    }

    public bool IsWeaked()
    {
        return this.activeStatusEffects.Exists(x => x.className == "Weak");
    }

    public bool IsCursed()
    {
        return this.activeStatusEffects.Exists(x => x.className == "Curse");
    }

    public bool IsHasted()
    {
        return this.activeStatusEffects.Exists(x => x.className == "Haste");
    }

    public bool IsPoisoned()
    {
        return this.activeStatusEffects.Exists(x => x.className == "Poisoned");
    }

    public bool IsCriticalHitChanced()
    {
        return this.activeStatusEffects.Exists(x => x.className == "CriticalHitChance");
    }

    public bool IsManaRegenStatusEffectActive()
    {
        return this.activeStatusEffects.Exists(x => x.className == "ManaRegen");
    }

    public bool IsDropChanceStatusEffectActive()
    {
        return this.activeStatusEffects.Exists(x => x.className == "DropChance");
    }

    /// <summary>
    /// Returns the effect's percentage as stored, while GetManaRegenMultiplierFromStatusEffects
    /// below divides its value by 100 into a fraction.
    /// </summary>
    public float GetAdditionalDropChance()
    {
        var _dropChanceStatusEffect = this.activeStatusEffects.Find(x => x.className == "DropChance");

        if (_dropChanceStatusEffect != null)
        {
            return _dropChanceStatusEffect.damageAmountPercentage;
        }


        return 0;
    }

    public float GetManaRegenMultiplierFromStatusEffects()
    {
        var _manaRegenEffect = this.activeStatusEffects.Find(x => x.className == "ManaRegen");

        if (_manaRegenEffect != null)
        {
            return _manaRegenEffect.damageAmountPercentage / 100;
        }


        return 0;
    }

    public bool IsAdditionalDropIngredientsChanced()
    {
        return this.activeStatusEffects.Exists(x => x.className == "AdditionalDropIngredientsChance");
    }

    public float GetCriticalHitChanceStatusEffectAmount()
    {
        var _criticalHitChance = this.activeStatusEffects.Find(x => x.className == "CriticalHitChance");

        if (_criticalHitChance != null)
        {
            return _criticalHitChance.damageAmountPercentage;
        }

        return 0;
    }

    public float GetCriticalHitChanceFromGemstones()
    {
        return GetSpecialAbilityValue(Item.SpecialAbility.CRITICAL_HIT_CHANCE);
    }

    private float GetCriticalHitDamageFromGemstones()
    {
        return GetSpecialAbilityValue(Item.SpecialAbility.CRITICAL_HIT_DAMAGE);
    }

    public float GetExperienceFromGemstones()
    {
        return GetSpecialAbilityValue(Item.SpecialAbility.ADDITIONAL_EXPERIENCE);
    }

    public List<Item> GetAllEquippedItemsWithRunestoneAsList()
    {
        Dictionary<CharacterSheetManager.SlotId, Item> _items;
        if (this.playerPosition == "left")
        {
            _items = GameManager.instance.characterSheetManager.itemsLeftPlayer;
        }
        else
        {
            _items = GameManager.instance.characterSheetManager.itemsRightPlayer;
        }

        // Only items whose first socket holds a stone are returned.
        return _items.Where(pair => pair.Value.socket1ItemId != 0).Select(pair => pair.Value).ToList();
    }

    /// <summary>
    /// Search in all equipped items with gemstone after the specified special ability and returns the value.
    /// </summary>
    /// <param name="_specialAbility"></param>
    /// <returns></returns>
    private float GetSpecialAbilityValue(Item.SpecialAbility _specialAbility)
    {
        float _value = 0f;

        var _itemsWithRunestoneAsList = GetAllEquippedItemsWithRunestoneAsList();

        foreach (Item _item in _itemsWithRunestoneAsList)
        {
            if (_item.socket1ItemId != 0 && GameManager.instance.itemManager.GetItemById(_item.socket1ItemId).specialAbility == _specialAbility)
            {
                _value += GameManager.instance.itemManager.GetItemById(_item.socket1ItemId).specialAbilityValue;
            }
            if (_item.socket2ItemId != 0 && GameManager.instance.itemManager.GetItemById(_item.socket2ItemId).specialAbility == _specialAbility)
            {
                _value += GameManager.instance.itemManager.GetItemById(_item.socket2ItemId).specialAbilityValue;
            }
            if (_item.socket3ItemId != 0 && GameManager.instance.itemManager.GetItemById(_item.socket3ItemId).specialAbility == _specialAbility)
            {
                _value += GameManager.instance.itemManager.GetItemById(_item.socket3ItemId).specialAbilityValue;
            }
        }

        return _value;
    }


    public float GetCriticalHitChance()
    {
        // Dexterity counts 0.01 per point and luck 0.005 per point, so dexterity 20 and luck 10
        // give 0.25 before status effect and gem bonuses are added.
        return this.stat.calculatedDexterity * 0.01f + this.stat.calculatedLuck * 0.005f + GetCriticalHitChanceStatusEffectAmount() + GetCriticalHitChanceFromGemstones();
    }

    public float GetCriticalHitDamageInPercentage()
    {
        // Critical hits deal 150% by default, and gem bonuses from the manager on the same side
        // are added on top.
        float _criticalHitDamage = 150f;

        if (this.playerPosition == "left")
        {
            _criticalHitDamage += gameManager.leftPlayerManager.GetCriticalHitDamageFromGemstones();
        }
        else
        {
            _criticalHitDamage += gameManager.rightPlayerManager.GetCriticalHitDamageFromGemstones();
        }

        return _criticalHitDamage;
    }

    public void DispelCasted(int _amountToRemove)
    {
        var actionsRemoved = 0;
        // Iterates over a copy of the negative effects, so removing from activeStatusEffects does
        // not disturb the loop. The limit is checked after each removal, so an amount of 0 still
        // removes one effect.
        foreach (BaseStatusEffect _statusEffect in this.activeStatusEffects.FindAll(x => x.type == BaseStatusEffect.Type.NEGATIVE).ToList())
        {
            actionsRemoved++;
            _statusEffect.Dispel();
            this.activeStatusEffects.Remove(_statusEffect);
            if (actionsRemoved >= _amountToRemove)
            {
                break;
            }
        }

    }

    private void Update()
    {
        List<int> indexToRemove = new List<int>();
        for (int i = 0; i < this.activeStatusEffects.Count; i++)
        {
            this.activeStatusEffects[i].Tick();

            if (this.activeStatusEffects[i].isEnded)
            {
                indexToRemove.Add(i);
            }
        }

        // Indices are removed from highest to lowest so that earlier removals do not shift
        // positions still waiting to be removed.
        indexToRemove.Reverse();

        foreach (var _indexToRemove in indexToRemove)
        {
            if (this.activeStatusEffects.ElementAtOrDefault(_indexToRemove) != null)
            {
                this.activeStatusEffects.RemoveAt(_indexToRemove);
            }
        }
    }

    /// <summary>
    /// Rebuilds concrete effect objects from saved entries by className. Only Bleeding, Weak,
    /// Curse, Silence, Haste, Blind, CriticalHitChance and ManaRegen are recognised, and other
    /// names are dropped. Remaining time is restored for every effect, but amounts are copied only
    /// where shown below. A null list leaves the current effects unchanged.
    /// </summary>
    public void LoadStatusEffects(List<BaseStatusEffect> _activeStatusEffectsFromSave)
    {
        if (_activeStatusEffectsFromSave == null)
        {
            return;
        }

        foreach (var _activeStatusEffectFromSave in _activeStatusEffectsFromSave)
        {
            BaseStatusEffect _statusEffect = null;
            if (_activeStatusEffectFromSave.className == "Bleeding")
            {
                _statusEffect = new Bleeding();
                _statusEffect.damageAmount = _activeStatusEffectFromSave.damageAmount;
                _statusEffect.damageAmountPercentage = _activeStatusEffectFromSave.damageAmountPercentage;

            }
            if (_activeStatusEffectFromSave.className == "Weak")
            {
                _statusEffect = new Weak();
            }
            if (_activeStatusEffectFromSave.className == "Curse")
            {
                _statusEffect = new Curse();

            }
            if (_activeStatusEffectFromSave.className == "Silence")
            {
                _statusEffect = new Silence();
            }
            if (_activeStatusEffectFromSave.className == "Haste")
            {
                _statusEffect = new Haste();

            }
            if (_activeStatusEffectFromSave.className == "Blind")
            {
                _statusEffect = new Blind();

            }
            if (_activeStatusEffectFromSave.className == "CriticalHitChance")
            {
                _statusEffect = new CriticalHitChance();
                _statusEffect.damageAmountPercentage = _activeStatusEffectFromSave.damageAmountPercentage;
            }
            if (_activeStatusEffectFromSave.className == "ManaRegen")
            {
                _statusEffect = new ManaRegen();
                _statusEffect.damageAmountPercentage = _activeStatusEffectFromSave.damageAmountPercentage;
            }

            if (_statusEffect != null)
            {
                _statusEffect.remainingTime = _activeStatusEffectFromSave.remainingTime;

                // Each effect is bound to the manager on this hero's side before it joins the
                // list.
                if (this.playerPosition == "left")
                {
                    _statusEffect.SetToPlayer(GameManager.instance.leftPlayerManager);
                }
                else
                {
                    _statusEffect.SetToPlayer(GameManager.instance.rightPlayerManager);
                }
                this.activeStatusEffects.Add(_statusEffect);
            }
        }
    }
}
