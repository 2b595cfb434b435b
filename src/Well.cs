/*
 * A clickable well that the player can use once every 600 seconds, timed by the wall-clock value
 * in wellData. A click that passes the UI, distance and cooldown checks notifies the game manager,
 * plays a sound and records the time. UpdateState then shrinks the particle effect away. Update
 * brings the effect back once the cooldown ends, and UpdateStateInstantly sets the visible state
 * without animation.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class Well : MonoBehaviour
{
    public WellData wellData;
    private GameManager gameManager;
    public AudioSource useAudioSource;
    public GameObject particleGo;
    private double cooldownInSeconds = 600;
    
    private Vector3 initialScale;

    [Serializable]
    public struct WellData
    {
        public DateTime lastUsedAt;
    }

    void Awake()
    {
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        // DateTime.MinValue counts as long expired, so a new well starts usable.
        wellData.lastUsedAt = DateTime.MinValue;
        initialScale = particleGo.transform.localScale;
    }

    private void Update()
    {
        // This runs every frame while the well is ready, resetting the scale each time. During the
        // cooldown it does nothing, so the shrink tween is left alone. Example: used at 12:00:00,
        // the effect returns on the first frame after 12:10:00.
        if (wellData.lastUsedAt.AddSeconds(cooldownInSeconds) < DateTime.Now)
        {
            SetToActive();
            return;
        }
        
    }
    
    public void UpdateStateInstantly()
    {
        if (wellData.lastUsedAt.AddSeconds(cooldownInSeconds) > DateTime.Now)
        {
            particleGo.SetActive(false);
            return;
        }
        
        SetToActive();
    }

    public void UpdateState()
    {
        if (wellData.lastUsedAt.AddSeconds(cooldownInSeconds) > DateTime.Now)
        {
            SetToInactive();
            return;
        }
        
        SetToActive();
    }

    private void SetToActive()
    {
        // Restores the scale because SetToInactive's tween left Y at zero.
        particleGo.transform.localScale = initialScale;
        particleGo.SetActive(true);
    }

    private void SetToInactive()
    {
        particleGo.transform.DOScaleY(0, 1.3f).SetEase(Ease.OutQuad).OnComplete(() =>
        {
            particleGo.SetActive(false);
        });
    }

    private void OnMouseDown()
    {
        if (gameManager.IsPointerOverUIObject())
        {
            return;
        }

        var playerDistance = Vector3.Distance(this.transform.position, gameManager.playerPrefab.transform.position);
        // Clicks made farther than 8 world units from the player are ignored without feedback.
        if (playerDistance > 8f)
        {
            return;
        }

        if (wellData.lastUsedAt.AddSeconds(cooldownInSeconds)  > DateTime.Now)
        {
            AudioManager.instance.DecorativeElementClick();
            FloatingTextManager.instance.ShowText(I2.Loc.LocalizationManager.GetTranslation("Dynamic/The well's power is not restored yet."), 2.5f);
            return;
        }
        
        gameManager.WellUsed();
        FloatingTextManager.instance.ShowText(I2.Loc.LocalizationManager.GetTranslation("Dynamic/The Well of Luminous Power restored"), 4f);
        useAudioSource.Play();
        wellData.lastUsedAt = DateTime.Now;
        
        UpdateState();
    }
}
