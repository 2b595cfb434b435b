/*
 * Attack skill with id 304, a 15-second cooldown and 20 mana cost; it overrides no behaviour.
 */
using System;
using UnityEngine;
[Serializable]
public class TempSkill4 : Skill
{
    public TempSkill4(GameManager gameManager) : base(gameManager)
    {
        id = 304;
        name = "Void Ceremony";
        image = "yellow_34";
        cooldownInSeconds = 15f;
        type = "attack";
        description = string.Empty;
        manaCost = 20f;
    }
}
