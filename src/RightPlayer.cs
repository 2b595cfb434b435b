/*
 * Sets up the right-hand hero. SetUp binds the "Hero2..." UI objects by name, names the hero and
 * sets its position to "right" before the default stat values are set up. Start sets the strike
 * effect's offsets, hides the cast bar and starts mana regeneration.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class RightPlayer : BasePlayerManager
{
    public override void SetUp()
    {
        castBarPanel = GameObject.Find("Hero2CastBarPanel");
        hpBarImage = GameObject.Find("Hero2HpBar").GetComponent<Image>();
        manaBarImage = GameObject.Find("Hero2ManaBar").GetComponent<Image>();
        castBarImage = GameObject.Find("Hero2CastBar").GetComponent<Image>();
        skullImage = GameObject.Find("Hero2Dead").GetComponent<Image>();
        bloodImage = GameObject.Find("Hero2Blood").GetComponent<Image>();
        levelUpImage = GameObject.Find("Hero2LevelUp").GetComponent<Image>();

        hpText = GameObject.Find("Hero2HpText").GetComponent<TextMeshProUGUI>();
        manaText = GameObject.Find("Hero2ManaText").GetComponent<TextMeshProUGUI>();

        damageAmountText = GameObject.Find("Hero2DamageAmountText").GetComponent<TextMeshProUGUI>();
        damageAmountTextGo = GameObject.Find("Hero2DamageAmountText");
        // No damage number shows until the first hit.
        damageAmountText.text = string.Empty;

        stat.name = "Elwyn";
        playerPosition = "right";
        stat.SetupDefaultValues();
    }

    void Start()
    {
        strikeEffectPositionShift = 0.5f;
        strikeEffectRotationShift = 40;
        HideCastBar();
        // The regeneration coroutine runs on the GameManager, not on this component, and its
        // handle is kept in regenManaCoroutine.
        regenManaCoroutine = gameManager.StartCoroutine(RegenMana());
    }
}
