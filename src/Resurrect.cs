/*
 * Resurrection spell with a single level and a five-second cast. After the silence check, DoRun
 * plays the sound and calls Resurrect on both player managers, whichever side cast it. It then
 * stops the caster side's heal-globe particles. Name and description are literal strings, not
 * localized through the lookup the other skills use. Both globe objects must be active in the
 * scene at construction, since Find returns null otherwise.
 */
using System;
using UnityEngine;

[Serializable]
public class Resurrect : Skill
{
    public Resurrect(GameManager gameManager) : base(gameManager)
    {
        id = 14;
        name = "Resurrect";
        image = "SpellBook01_34";
        cooldownInSeconds = 6000f;
        manaCost = 60f;
        castTime = 5f;
        requiredLevel = 1;
        description = "Resurrects dead player.";
        maxLevel = 1;

        effectObjectLeft = GameObject.Find("SubShield01_heal_globe_left");
        effectObjectParticleSystemLeft = effectObjectLeft.GetComponent<ParticleSystem>();
        effectObjectSpellProjectileLeft = effectObjectLeft.GetComponent<SpellProjectile>();

        effectObjectRight = GameObject.Find("SubShield01_heal_globe_right");
        effectObjectParticleSystemRight = effectObjectRight.GetComponent<ParticleSystem>();
        effectObjectSpellProjectileRight = effectObjectRight.GetComponent<SpellProjectile>();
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
            gameManager.audioManager.SkillSound(id, playerPosition);
            // Both sides are called unconditionally; whether a given player actually changes is up
            // to each manager's Resurrect.
            gameManager.leftPlayerManager.Resurrect();
            gameManager.rightPlayerManager.Resurrect();
            if (this.playerPosition == "left")
            {
                effectObjectParticleSystemLeft.Stop(true);
            }
            else
            {
                // The globe is stopped only after the resurrect calls, and only on the caster's
                // side.
                effectObjectParticleSystemRight.Stop(true);
            }
        }
    }

    /// <summary>
    /// Returns 0 because this skill deals no damage.
    /// </summary>
    public override float GetDamage()
    {
        return 0f;
    }
}
