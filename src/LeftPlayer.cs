/*
 * Sets up the left-hand hero. SetUp binds its bars, texts and images to scene objects found by
 * Hero1-prefixed names, names the hero and loads default stats. Start then sets strike effect
 * offsets, hides the cast bar and starts mana regeneration.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;

public class LeftPlayer : BasePlayerManager
{
    public override void SetUp()
    {
        castBarPanel = GameObject.Find("Hero1CastBarPanel");
        hpBarImage = GameObject.Find("Hero1HpBar").GetComponent<Image>();
        manaBarImage = GameObject.Find("Hero1ManaBar").GetComponent<Image>();
        castBarImage = GameObject.Find("Hero1CastBar").GetComponent<Image>();
        skullImage = GameObject.Find("Hero1Dead").GetComponent<Image>();
        bloodImage = GameObject.Find("Hero1Blood").GetComponent<Image>();
        levelUpImage = GameObject.Find("Hero1LevelUp").GetComponent<Image>();

        hpText = GameObject.Find("Hero1HpText").GetComponent<TextMeshProUGUI>();
        manaText = GameObject.Find("Hero1ManaText").GetComponent<TextMeshProUGUI>();

        damageAmountText = GameObject.Find("Hero1DamageAmountText").GetComponent<TextMeshProUGUI>();
        damageAmountTextGo = GameObject.Find("Hero1DamageAmountText");
        // The damage text starts empty, so nothing shows until damage is reported.
        damageAmountText.text = string.Empty;

        stat.name = "Harlan";
        playerPosition = "left";
        stat.SetupDefaultValues();
    }

    void Start()
    {
        strikeEffectPositionShift = -0.5f;
        strikeEffectRotationShift = -40;
        HideCastBar();
        // The coroutine is started on the game manager rather than on this component, and its
        // handle is kept in regenManaCoroutine.
        regenManaCoroutine = gameManager.StartCoroutine(RegenMana());
    }
}
