/*
 * Timed trap that either tweens along Y or X on a repeating schedule or, for rolling blades,
 * toggles blade objects and loops audio. Any enemy entering its trigger loses a share of its max
 * health. Awake records the start position and turns the trap on at once. TurnOn and TurnOff
 * branch on trapType the same way, and for moving types TurnOff cancels the repeat and snaps the
 * trap back to its start.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class DeathTrap : MonoBehaviour
{
    [Serializable]
    public struct DeathTrapData
    {
        public bool isActive;
    }

    public DeathTrapData deathTrapData;
    /// <summary>
    /// Seconds between Animate calls. One cycle takes moveDownTime + 0.2 + moveUpTime, which is 1.7
    /// s with the defaults and fits within the default 2.
    /// </summary>
    public float activationRate = 2f;
    public float moveDownTime = 0.5f;
    public float moveUpTime = 1f;
    public float damagePercentage = 10f;
    public bool playAudio = true;

    public enum TrapType
    {
        CeilingToFloor,
        SideLeftToRight,
        SideRightToLeft,
        SideLefToRightHalf,
        SideRightToLeftHalf,
        RollingBladesOnFloor,
    }

    public TrapType trapType;

    public float startDelay;

    protected float startYposition;
    protected float startXposition;
    private Vector3 startPosition;

    private AudioSource audioSource;

    public List<GameObject> rollingBlades;

    private void Awake()
    {
        audioSource = GetComponent<AudioSource>();
        startYposition = transform.position.y;
        startXposition = transform.position.x;
        // Saved so TurnOff can put a moving trap back where it began.
        startPosition = new(transform.position.x, transform.position.y, transform.position.z);
        TurnOn();
    }

    public void TurnOn()
    {
        deathTrapData.isActive = true;
        if (trapType == TrapType.RollingBladesOnFloor)
        {
            foreach (var blade in rollingBlades)
            {
                blade.SetActive(true);
            }

            if (playAudio)
            {
                // Rolling blades loop their sound continuously, while moving types replay it once
                // per Animate call.
                audioSource.loop = true;
                audioSource.Play();
            }
        }
        else
        {
            // The first Animate runs after startDelay and then every activationRate seconds; the
            // method is named by string, so renaming Animate stops the calls.
            InvokeRepeating("Animate", startDelay, activationRate);
        }
    }

    public void TurnOff()
    {
        deathTrapData.isActive = false;

        if (trapType == TrapType.RollingBladesOnFloor)
        {
            foreach (var blade in rollingBlades)
            {
                blade.SetActive(false);
            }

            if (playAudio)
            {
                audioSource.Pause();
            }
        }
        else
        {
            CancelInvoke();
            transform.DOKill();
            // Restores the position saved in Awake after future Animate calls and running tweens are cancelled.
            transform.position = startPosition;
        }
    }

    public float GetDamagePercentage()
    {
        return damagePercentage;
    }

    private void Animate()
    {
        if (playAudio)
        {
            audioSource.Play();
        }

        if (trapType == TrapType.CeilingToFloor)
        {
            // Moves to world Y 0.3, not a relative offset, then returns to startYposition after a
            // 0.2 s pause.
            transform.DOMoveY(0.3f, moveDownTime).SetEase(Ease.OutQuad).OnComplete(() =>
            {
                transform.DOMoveY(startYposition, moveUpTime).SetEase(Ease.InQuad).SetDelay(0.2f);
            });
        }
        else if (trapType == TrapType.SideLefToRightHalf)
        {
            // Side moves are relative: from x = 1 this goes to x = -1.3, then back to the absolute
            // startXposition.
            transform.DOMoveX(-2.3f, moveDownTime).SetRelative().SetEase(Ease.OutQuad).OnComplete(() =>
            {
                transform.DOMoveX(startXposition, moveUpTime).SetEase(Ease.InQuad).SetDelay(0.2f);
            });
        }
        else if (trapType == TrapType.SideRightToLeftHalf)
        {
            transform.DOMoveX(2.3f, moveDownTime).SetRelative().SetEase(Ease.OutQuad).OnComplete(() =>
            {
                transform.DOMoveX(startXposition, moveUpTime).SetEase(Ease.InQuad).SetDelay(0.2f);
            });
        }
        else if (trapType == TrapType.SideLeftToRight)
        {
            // The full-width variants move 5 units left or 4.5 units right, compared with 2.3 for
            // the half variants.
            transform.DOMoveX(-5f, moveDownTime).SetRelative().SetEase(Ease.OutQuad).OnComplete(() =>
            {
                transform.DOMoveX(startXposition, moveUpTime).SetEase(Ease.InQuad).SetDelay(0.2f);
            });
        }
        else if (trapType == TrapType.SideRightToLeft)
        {
            transform.DOMoveX(4.5f, moveDownTime).SetRelative().SetEase(Ease.OutQuad).OnComplete(() =>
            {
                transform.DOMoveX(startXposition, moveUpTime).SetEase(Ease.InQuad).SetDelay(0.2f);
            });
        }
    }

    public void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "enemy")
        {
            // Damage is maxHealthPoints × damagePercentage / 400. With the default 10, an enemy
            // with 200 max HP takes 200 × 0.025 = 5, once for each trigger entry.
            float damage = other.transform.GetComponent<BaseEnemy>().maxHealthPoints *
                           (damagePercentage / 4 / 100f);
            other.transform.GetComponent<BaseEnemy>().Hurt(damage, null, true, false, true);
        }
    }
}
