/*
 * Attack skill with id 303, a 15-second cooldown, 20 mana cost, an empty description and no
 * overridden behaviour.
 */
using System;
using UnityEngine;
[Serializable]
public class TempSkill3 : Skill
{
    public TempSkill3(GameManager gameManager) : base(gameManager)
    {
        id = 303;
        name = "Division Wave";
        image = "SpellBookPage09_105";
        cooldownInSeconds = 15f;
        type = "attack";
        description = string.Empty;
        manaCost = 20f;
    }
}
