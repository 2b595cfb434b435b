/*
 * Animates a UI element into place each time it is enabled: it stores the anchored position,
 * shifts the element by moveAmount, and tweens it back after delay. It can also fade the element
 * in through a CanvasGroup.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class AnimateUiElement : MonoBehaviour
{
    public enum AnimType { SWIPE_FROM_LEFT, SWIPE_FROM_BOTTOM };

    public bool isFade;
    public AnimType animType;
    public float animTime = 0.5f;
    public float delay;
    public Ease ease = Ease.InOutQuad;
    public float moveAmount = 100;

    private Vector2 originalAnchoredPosition;

    // we use OnEnable instead of Start, because Start is only called the first time
    private void OnEnable()
    {
        originalAnchoredPosition = transform.GetComponent<RectTransform>().anchoredPosition;

        if (animType == AnimType.SWIPE_FROM_BOTTOM)
        {
            // Shifted down by moveAmount, so with 100 and an original y of 0 the element starts at
            // -100 and moves up to 0.
            transform.GetComponent<RectTransform>().anchoredPosition -= new Vector2(0, moveAmount);
            transform.GetComponent<RectTransform>().DOAnchorPosY(originalAnchoredPosition.y, animTime).SetEase(ease).SetDelay(delay);
        }

        if (animType == AnimType.SWIPE_FROM_LEFT)
        {
            // Shifted left by moveAmount and tweened back to the stored x.
            transform.GetComponent<RectTransform>().anchoredPosition -= new Vector2(moveAmount, 0);
            transform.GetComponent<RectTransform>().DOAnchorPosX(originalAnchoredPosition.x, animTime).SetEase(ease).SetDelay(delay);
        }

        if (isFade)
        {
            // A CanvasGroup is added if missing, so the fade works on any element. Alpha starts at
            // 0 and reaches 1 after delay plus animTime.
            if (gameObject.GetComponent<CanvasGroup>() == null)
            {
                gameObject.AddComponent<CanvasGroup>();
            }
            gameObject.GetComponent<CanvasGroup>().alpha = 0f;
            gameObject.GetComponent<CanvasGroup>().DOFade(1, animTime).SetEase(ease).SetDelay(delay);
        }
    }

    void Start()
    {
    }
}
