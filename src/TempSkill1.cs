/*
 * Attack skill with id 301, a 15-second cooldown, 20 mana cost, an empty description and no
 * overridden behaviour.
 */
using System;
using UnityEngine;
[Serializable]
public class TempSkill1 : Skill
{
    public TempSkill1(GameManager gameManager) : base(gameManager)
    {
        id = 301;
        name = "Divinity of Heat";
        image = "SpellBook01_26";
        cooldownInSeconds = 15f;
        type = "attack";
        description = string.Empty;
        manaCost = 20f;
    }
}
