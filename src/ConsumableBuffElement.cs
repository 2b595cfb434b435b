/*
 * Shows one icon in the buff bar. Init takes the item's specialAbilityValue as the duration in
 * seconds and records Time.time. Update counts down each frame and, once time runs out,
 * unregisters from ConsumableBuffManager before destroying itself. Pressing the icon shows the
 * item tooltip until release.
 */
using I2.Loc;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ConsumableBuffElement : MonoBehaviour, UnityEngine.EventSystems.IPointerDownHandler, UnityEngine.EventSystems.IPointerUpHandler
{
    public TextMeshProUGUI timeText;
    public Image image;
    public float lengthInSeconds;
    public float createdAt;
    public Item item;

    public void Init(Item _item)
    {
        this.item = _item;
        this.lengthInSeconds = _item.specialAbilityValue;
        this.createdAt = Time.time;

        this.image.sprite = GameManager.instance.itemsAtlas.GetSprite(this.item.image);
    }

    public void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData)
    {
        GameManager.instance.ShowTooltip(item);
    }

    public void OnPointerUp(UnityEngine.EventSystems.PointerEventData eventData)
    {
        GameManager.instance.HideTooltip();
    }

    void Update()
    {
        // Time.time is scaled game time, so the countdown stops while timeScale is 0.
        if(createdAt + lengthInSeconds < Time.time)
        {
            ConsumableBuffManager.instance.RemoveElement(this);
            Destroy(this.gameObject);
        }
        else
        {
            var remainingTime = lengthInSeconds - (Time.time - createdAt);
            // Above five minutes the time shows as rounded-up minutes: 301 s gives ceil(5.02) =
            // 6m. At 300 s or less it shows seconds, rounded by the "0" format.
            if(remainingTime > (60 * 5))
            {
                this.timeText.text = (Math.Ceiling(remainingTime / 60)).ToString("0") + "m";
            }
            else
            {
                this.timeText.text = remainingTime.ToString("0")+"s";
            }
                
        }
    }
}
