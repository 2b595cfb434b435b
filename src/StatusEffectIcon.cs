/*
 * Shows one status effect's icon with a countdown that starts from the effect's remaining time
 * when Init runs and then counts down locally each frame. The icon destroys itself when the
 * countdown reaches zero.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class StatusEffectIcon : MonoBehaviour
{
    public Image icon;
    public TextMeshProUGUI timeText;
    public float remainingTime;
    public BaseStatusEffect statusEffect;

    public void Init(BaseStatusEffect _statusEffect)
    {
        statusEffect = _statusEffect;
        icon.sprite = GameManager.instance.skillsAtlas.GetSprite(statusEffect.icon);
        remainingTime = statusEffect.remainingTime;
        UpdateTime();
    }

    void Update()
    {
        // This decrements a copy and never reads the effect's own time again.
        remainingTime -= Time.deltaTime;
        if (remainingTime <= 0)
        {
            remainingTime = 0;
            // Destroy takes effect at the end of the frame, so UpdateTime still runs once and
            // shows "0".
            Destroy(gameObject);
        }
        UpdateTime();
    }

    void UpdateTime()
    {
        // Rounds up per unit: 59.2 s shows "60", 75 s shows ceil(1.25) = "2m", and 3700 s shows
        // ceil(1.03) = "2h".
        if(remainingTime < 60)
        {
            timeText.text = (System.Math.Ceiling(remainingTime)).ToString("0");
        } 
        else if(remainingTime < 3600)
        {
            timeText.text = (System.Math.Ceiling(remainingTime/60)).ToString("0") + "m";
        } else
        {
            timeText.text = (System.Math.Ceiling((remainingTime / 60) / 60)).ToString("0") + "h";
        }
    }
}
