/*
 * Tracks active purchased buffs and counts their seconds down once per second through a coroutine
 * started on the GameManager when the manager is constructed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IAPBuffManager
{
    private GameManager gameManager;
    
    public List<BaseIAPBuff> activeBuffs = new List<BaseIAPBuff>();
    public Dictionary<int, BaseIAPBuff> buffs = new Dictionary<int, BaseIAPBuff>();

    public IAPBuffManager(GameManager gameManager)
    {
        this.gameManager = gameManager;
        this.gameManager.StartCoroutine(UpdateRemainingSeconds());
    }

    public void AddBuff(BaseIAPBuff buff)
    {
        // Contains uses reference equality, since BaseIAPBuff does not override Equals; gems are
        // removed before the buff is listed.
        if (!activeBuffs.Contains(buff))
        {
            gameManager.RemoveGems(buff.cost);
            activeBuffs.Add(buff);   
        }
        else
        {
            gameManager.ShowOverlayInfoWithBg("You already activated the same scroll.");
        }
    }

    public void UseDoubleXP()
    {
        BaseIAPBuff buff = new DoubleXP();

        // The gem check happens here because AddBuff does not check gems itself.
        if (gameManager.GetCurrentGemAmount() >= buff.cost)
        {
            AddBuff(buff);
        }
        else
        {
            gameManager.ShowOverlayInfoWithBg("You don't have enough gem to use this scroll.");
        }
    }

    public IEnumerator UpdateRemainingSeconds()
    {
        while (true)
        {
            foreach (BaseIAPBuff buff in activeBuffs)
            {
                buff.DecreaseRemainingSeconds();
            }

            // WaitForSeconds uses scaled time, so the countdown stops while Time.timeScale is 0;
            // the loop never ends on its own.
            yield return new WaitForSeconds(1f);
        }
    }
}
