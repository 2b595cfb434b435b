/*
 * Attack skill with id 305, a 15-second cooldown, 20 mana cost, an empty description and no
 * overridden behaviour.
 */
using System;
using UnityEngine;
[Serializable]
public class TempSkill5 : Skill
{
    public TempSkill5(GameManager gameManager) : base(gameManager)
    {
        id = 305;
        name = "Illusion of the Mind";
        image = "violet_02";
        cooldownInSeconds = 15f;
        type = "attack";
        description = string.Empty;
        manaCost = 20f;
    }
}
