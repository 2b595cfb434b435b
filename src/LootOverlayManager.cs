/*
 * Shows an item the player got (or presses on) as an overlay: its sprite, name in its rarity
 * color and description. Each ShowLoot adds one overlay from the prefab; it stays for a few
 * seconds, also while the game is paused, then fades out and is removed. CloseAll removes every
 * overlay at once.
 */
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LootOverlayManager : MonoBehaviour
{
    public static LootOverlayManager instance;

    public GameObject lootOverlayPrefab;
    public Transform lootOverlayContainer;

    private List<GameObject> overlays = new List<GameObject>();
    private float showTime = 2.5f;
    private float fadeTime = 0.3f;

    private void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;
    }

    public void ShowLoot(Item item)
    {
        GameObject overlay = Instantiate(lootOverlayPrefab, lootOverlayContainer);
        overlay.transform.Find("Image").GetComponent<Image>().sprite = GameManager.instance.itemsAtlas.GetSprite(item.image);
        TextMeshProUGUI nameText = overlay.transform.Find("Name").GetComponent<TextMeshProUGUI>();
        nameText.text = item.GetColoredName();
        nameText.color = item.GetColor();
        overlay.transform.Find("Description").GetComponent<TextMeshProUGUI>().text = item.GetMainDescription(string.Empty) + item.GetStatsDescription();
        overlays.Add(overlay);

        CanvasGroup canvasGroup = overlay.GetComponent<CanvasGroup>();
        canvasGroup.alpha = 1f;
        canvasGroup.DOFade(0f, fadeTime).SetDelay(showTime).SetUpdate(true).OnComplete(() =>
        {
            overlays.Remove(overlay);
            Destroy(overlay);
        });
    }

    public void CloseAll()
    {
        foreach (GameObject overlay in overlays)
        {
            overlay.GetComponent<CanvasGroup>().DOKill();
            Destroy(overlay);
        }
        overlays.Clear();
    }
}
