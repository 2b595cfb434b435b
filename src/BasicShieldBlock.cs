/*
 * Raises the caster's shield for five seconds. DoRun tweens that side's shield to a local x of 0.5
 * or -0.5 and sets that player manager's isBlocking. It then starts a coroutine on the game
 * manager that waits five seconds, tweens the shield back and clears the flag. Both shield objects
 * are found by name once, in the constructor.
 */
using UnityEngine;
using I2.Loc;
using System;
using System.Collections;
using DG.Tweening;

[System.Serializable]
public class BasicShieldBlock : Skill
{
    private GameObject shieldLeft;
    private GameObject shieldRight;
    public BasicShieldBlock(GameManager gameManager) : base(gameManager)
    {
        id = 13;
        name = "Basic Shield Block";
        image = "skill_atlas_59";
        cooldownInSeconds = 10;
        type = "block";
        manaCost = 0;

        shieldLeft = GameObject.Find("ShieldLeft");
        shieldRight = GameObject.Find("ShieldRight");
    }

    protected override void DoRun()
    {
        if (playerPosition == "left")
        {
            shieldLeft.transform.DOLocalMoveX(0.5f, 0.3f);
            gameManager.leftPlayerManager.isBlocking = true;
        }
        else
        {
            shieldRight.transform.DOLocalMoveX(-0.5f, 0.3f);
            gameManager.rightPlayerManager.isBlocking = true;
        }
        // A second cast before the first ends starts another timer. The earlier timer still clears
        // isBlocking when it fires.
        gameManager.StartCoroutine(BlockEnd());
    }

    public IEnumerator BlockEnd()
    {
        yield return new WaitForSeconds(5);
        // playerPosition is read after the wait, so the side is the field's value at that moment.
        if (playerPosition == "left")
        {
            shieldLeft.transform.DOLocalMoveX(-0.17f, 0.5f);
            gameManager.leftPlayerManager.isBlocking = false;
        }
        else
        {
            shieldRight.transform.DOLocalMoveX(0.17f, 0.5f);
            gameManager.rightPlayerManager.isBlocking = false;
        }
    }

    public override float GetDamage()
    {
        throw new NotImplementedException();
    }

    public override float GetDamageModifier(float baseDamage)
    {
        throw new NotImplementedException();
    }

    public override void StartCasting(string playerPosition)
    {
        throw new NotImplementedException();
    }

}
