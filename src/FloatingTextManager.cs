/*
 * Keeps one shared instance that shows a single TextMeshPro message. ShowText resets the text
 * object, fades and slides it in, then fades it out after a delay and hides it. Hide cancels that
 * sequence at once.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

public class FloatingTextManager : MonoBehaviour
{
    public static FloatingTextManager instance;

    private GameObject floatingTextGo;
    private RectTransform floatingTextRT;
    private CanvasGroup floatingTextCanvasGroup;
    private TextMeshProUGUI floatingText;

    private float animTime = 0.4f;

    private void Awake()
    {
        // Any later copy destroys its own GameObject, so instance keeps pointing at the first one.
        if (instance != null)
        {
            DestroyImmediate(this.gameObject);
            return;
        }

        instance = this;

        floatingTextGo = GameObject.Find("FloatingTextManagerTextGo");
        floatingText = floatingTextGo.GetComponent<TextMeshProUGUI>();
        floatingTextRT = floatingTextGo.GetComponent<RectTransform>();
        floatingTextCanvasGroup = floatingTextGo.GetComponent<CanvasGroup>();
        floatingTextGo.SetActive(false);
    }

    public void Hide()
    {
        floatingTextCanvasGroup.DOKill();
        floatingTextRT.DOKill();
        floatingTextGo.SetActive(false);
    }

    public void ShowText(string text, float delayTime = 1.5f)
    {
        //kill animation from any previous tween
        floatingTextCanvasGroup.DOKill();
        floatingTextRT.DOKill();

        floatingTextGo.SetActive(false);
        floatingText.text = text;

        // Each message starts at y -60 with alpha 0. It moves to -115 over 0.4 s, stays visible
        // for delayTime, then fades out over 0.4 s.
        floatingTextRT.anchoredPosition = new Vector2(floatingTextRT.anchoredPosition.x, -60f);
        floatingTextCanvasGroup.alpha = 0f;

        floatingTextGo.SetActive(true);
        // SetUpdate(true) runs these tweens on unscaled time, so they still play while
        // Time.timeScale is 0.
        floatingTextCanvasGroup.DOFade(1, animTime).SetEase(Ease.OutQuart).SetUpdate(true);
        floatingTextRT.DOAnchorPosY(-115, animTime).SetEase(Ease.OutQuart).SetUpdate(true).OnComplete(() => floatingTextCanvasGroup.DOFade(0, animTime).SetDelay(delayTime).SetUpdate(true).OnComplete(() => floatingTextGo.SetActive(false)));
    }

}
