/*
 * Attack skill with id 302, a 15-second cooldown and 20 mana cost; it overrides no behaviour.
 */
using System;
using UnityEngine;
[Serializable]
public class TempSkill2 : Skill
{
    public TempSkill2(GameManager gameManager) : base(gameManager)
    {
        id = 302;
        name = "Holy Flux";
        image = "SpellBook06_08";
        cooldownInSeconds = 15f;
        type = "attack";
        description = string.Empty;
        manaCost = 20f;
    }
}
