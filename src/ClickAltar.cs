/*
 * Runs a statue that, when clicked from within 5 units, gives both player hands a timed mana
 * regeneration effect and then stays depleted for a cooldown measured against TimeCheatPrevention
 * UTC time. The saved last-use time is its only state. UpdateStatus compares that time with now to
 * show or hide the active decoration, so it runs again after every load and every use.
 */
using I2.Loc;
using System;
using UnityEngine;

public class ClickAltar : MonoBehaviour
{
    public ClickAltarData clickAltarData;

    [Header("Decoration Objects")]
    public GameObject activeDecorationGo;

    [Header("Decoration Type Variables")]
    public string statusEffectToGive;
    /// <summary>
    /// Cooldown in seconds: 4 * 60 * 60 = 14400, which is four hours.
    /// </summary>
    public int secondsBetweenUses = 4 * 60 * 60;
    public float givesAmount = 100;
    /// <summary>
    /// Effect duration in seconds: 60 * 10 = 600, which is ten minutes; it is copied into each
    /// ManaRegen's remainingTime.
    /// </summary>
    public float givesTime = 60 * 10;

    public void UpdateStateAfterLoad(ClickAltarData clickAltarDataInSave)
    {
        clickAltarData.lastUsedDateTime = clickAltarDataInSave.lastUsedDateTime;
        UpdateStatus();
    }

    private void OnMouseUpAsButton()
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

        //sound
        AudioManager.instance.DecorativeElementClick();

        // The statue is still on cooldown if the last use plus secondsBetweenUses is later than
        // now. An altar that was never used holds the default DateTime.MinValue, so it starts
        // available. Example: used at hour 10 with 14400 s, it becomes ready at hour 14, and a
        // click at 13:59 is refused.
        if (clickAltarData.lastUsedDateTime.AddSeconds(secondsBetweenUses) > TimeCheatPrevention.GetDateTimeUTC())
        {
            GameManager.instance.AddChatLine(I2.Loc.LocalizationManager.GetTranslation("Dynamic/The power of the statue is depleted."));
            FloatingTextManager.instance.ShowText(I2.Loc.LocalizationManager.GetTranslation("Dynamic/The power of the statue is depleted."), 1.5f);
            return;
        }

        if (statusEffectToGive == "ManaRegen")
        {
            // If either hand already has mana regen, nothing is granted, and the early return
            // means the cooldown is not started either.
            if (GameManager.instance.leftPlayerManager.IsManaRegenStatusEffectActive()
                || GameManager.instance.rightPlayerManager.IsManaRegenStatusEffectActive())
            {
                FloatingTextManager.instance.ShowText(I2.Loc.LocalizationManager.GetTranslation("Dynamic/Nothing happened."), 1.5f);
                return;
            }

            // Each hand gets its own ManaRegen instance, which is added to that hand's list and
            // then bound with SetToPlayer.
            var leftHandManaRegenStatusEffect = new ManaRegen();
            leftHandManaRegenStatusEffect.damageAmountPercentage = givesAmount;
            leftHandManaRegenStatusEffect.remainingTime = givesTime;
            GameManager.instance.leftPlayerManager.activeStatusEffects.Add(leftHandManaRegenStatusEffect);
            leftHandManaRegenStatusEffect.SetToPlayer(GameManager.instance.leftPlayerManager);

            var rightHandManaRegenStatusEffect = new ManaRegen();
            rightHandManaRegenStatusEffect.damageAmountPercentage = givesAmount;
            rightHandManaRegenStatusEffect.remainingTime = givesTime;
            GameManager.instance.rightPlayerManager.activeStatusEffects.Add(rightHandManaRegenStatusEffect);
            rightHandManaRegenStatusEffect.SetToPlayer(GameManager.instance.rightPlayerManager);

            FloatingTextManager.instance.ShowText(string.Format(I2.Loc.LocalizationManager.GetTranslation("Dynamic/You got x mana regeneration."), givesAmount), 2.5f);
            GameManager.instance.AddChatLine(string.Format(I2.Loc.LocalizationManager.GetTranslation("Dynamic/You got x mana regeneration."), givesAmount));
        }

        // This line is reached for any statusEffectToGive value, so a value other than ManaRegen
        // still starts the cooldown without granting anything.
        clickAltarData.lastUsedDateTime = TimeCheatPrevention.GetDateTimeUTC();
        UpdateStatus();
    }

    private void UpdateStatus()
    {
        if (clickAltarData.lastUsedDateTime.AddSeconds(secondsBetweenUses) > TimeCheatPrevention.GetDateTimeUTC())
        {
            activeDecorationGo.SetActive(false);
        }
        else
        {
            activeDecorationGo.SetActive(true);
        }
    }

    [System.Serializable]
    public struct ClickAltarData
    {
        public DateTime lastUsedDateTime;
    }
}
