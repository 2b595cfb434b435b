/*
 * Singleton that writes a damage string to the enemy info panel and fades it from full to zero
 * alpha over one second. A second instance destroys itself in Awake.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

public class DamageTextManager : MonoBehaviour
{
    public static DamageTextManager instance;

    public GameObject damageTextInEnemyInfoPanelGo;

    public TextMeshProUGUI damageTextInEnemyInfoPanelText;

    private void Awake()
    {
        if (instance != null)
        {
            DestroyImmediate(gameObject);
            return;
        }

        instance = this;
    }

    public void HideDamageText()
    {
        damageTextInEnemyInfoPanelText.text = string.Empty;
    }

    public void ShowDamageText(string text, Transform _showAtTransform)
    {
        // Kills any fade still running first, so a new hit restarts at full alpha.
        ShortcutExtensions.DOKill(damageTextInEnemyInfoPanelGo.GetComponent<CanvasGroup>());
        damageTextInEnemyInfoPanelText.text = text;
        damageTextInEnemyInfoPanelGo.GetComponent<CanvasGroup>().alpha = 1;
        damageTextInEnemyInfoPanelGo.GetComponent<CanvasGroup>().DOFade(0, 1).SetEase(Ease.InQuad);
    }
}
