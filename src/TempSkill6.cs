/*
 * Attack skill with id 306, a 15-second cooldown and 20 mana cost; it overrides no behaviour.
 */
using System;
using UnityEngine;

[Serializable]
public class TempSkill6 : Skill
{
    public TempSkill6(GameManager gameManager) : base(gameManager)
    {
        id = 306;
        name = "Turn to Ash";
        image = "red_32";
        cooldownInSeconds = 15f;
        type = "attack";
        description = string.Empty;
        manaCost = 20f;
    }
}
