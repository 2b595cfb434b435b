/*
 * Teleports the party to "level1" unless the caster is silenced, in which case it only shows and
 * logs a message. Before teleporting it stops the caster side's particle system and plays the
 * skill sound. The left and right fields are both filled from the same scene object name, so both
 * sides refer to one globe. That globe's projectile component is pointed back at this skill.
 * Damage is always 0.
 */
using System;
using UnityEngine;

[Serializable]
public class Homeward : Skill
{
    public Homeward(GameManager gameManager) : base(gameManager)
    {
        id = 15;
        name = I2.Loc.LocalizationManager.GetTranslation("Skill/Homeward");
        image = "yellow_26";
        cooldownInSeconds = 2000f;
        manaCost = 70f;
        castTime = 6f;
        requiredLevel = 3;
        description = I2.Loc.LocalizationManager.GetTranslation("Skill/HomewardDesc");
        maxLevel = 1;

        // Find returns null for a missing or inactive object, which makes the GetComponent call
        // throw during construction.
        effectObjectLeft = GameObject.Find("SubShield01_sonic_globe");
        effectObjectParticleSystemLeft = effectObjectLeft.GetComponent<ParticleSystem>();
        effectObjectSpellProjectileLeft = effectObjectLeft.GetComponent<SpellProjectile>();

        effectObjectRight = GameObject.Find("SubShield01_sonic_globe");
        effectObjectParticleSystemRight = effectObjectRight.GetComponent<ParticleSystem>();
        effectObjectSpellProjectileRight = effectObjectRight.GetComponent<SpellProjectile>();
        effectObjectSpellProjectileLeft.skill = this;
        effectObjectSpellProjectileRight.skill = this;
    }

    protected override void DoRun()
    {
        if (IsSilenced())
        {
            FloatingTextManager.instance.ShowText(I2.Loc.LocalizationManager.GetTranslation("Dynamic/You are silenced!"), 1.5f);
            gameManager.AddChatLine(I2.Loc.LocalizationManager.GetTranslation("Dynamic/You are silenced!"));
        }
        else
        {
            if (this.playerPosition == "left")
            {
                effectObjectParticleSystemLeft.Stop(true);
            }
            else
            {
                effectObjectParticleSystemRight.Stop(true);
            }
            gameManager.audioManager.SkillSound(id, playerPosition);
            // The teleport is the last step, after the effect is stopped and the sound starts.
            gameManager.TeleportToLevel("level1", false);
        }
    }

    public override float GetDamage()
    {
        return 0f;
    }
}
