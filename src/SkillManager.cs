/*
 * Holds the fixed list of every skill, built once with the game manager, and the ids the player
 * has found, starting with only id 1. Lookups match each skill's id field, not its list position.
 * The order does not follow ids: BrutalStrike (id 3) comes after ChainLightning (id 4).
 * ClearDraggedSkill resets the shared drag element the same way the draggable does.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;
using I2.Loc;

public class SkillManager
{
    /// <summary>
    /// Skills such as AoeHeal and ChainLightning find scene objects in their constructors, so those
    /// objects must exist when this manager is built.
    /// </summary>
    List<Skill> allSkill = new List<Skill>();
    /// <summary>
    /// AddSkillToFound appends without checking, so duplicates can appear; Contains still answers
    /// correctly.
    /// </summary>
    public List<int> foundSkills = new List<int>();

    private GameObject skillDragElement;
    private Image skillDragElementImage;


    public SkillManager(GameManager gameManager)
    {
        skillDragElement = GameObject.Find("SkillDragElement");
        skillDragElementImage = skillDragElement.GetComponent<Image>();

        allSkill.Add(new BasicMeleeAttack(gameManager));
        allSkill.Add(new AoeHeal(gameManager));
        allSkill.Add(new UnholyMight(gameManager));
        allSkill.Add(new MagicArrow(gameManager));
        allSkill.Add(new ChainLightning(gameManager));
        allSkill.Add(new BrutalStrike(gameManager));
        allSkill.Add(new Whirlwind(gameManager));
        allSkill.Add(new Homeward(gameManager));
        allSkill.Add(new Resurrect(gameManager));
        allSkill.Add(new MakeThemBleed(gameManager));
        allSkill.Add(new Fireball(gameManager));
        allSkill.Add(new HealOverTime(gameManager));
        allSkill.Add(new DetectHidden(gameManager));
        allSkill.Add(new Dispel(gameManager));
        allSkill.Add(new SilenceSkill(gameManager));
        allSkill.Add(new HasteSkill(gameManager));
        allSkill.Add(new BlindSkill(gameManager));
        allSkill.Add(new TempSkill1(gameManager));
        allSkill.Add(new TempSkill2(gameManager));
        allSkill.Add(new TempSkill3(gameManager));
        allSkill.Add(new TempSkill4(gameManager));
        allSkill.Add(new TempSkill5(gameManager));
        allSkill.Add(new TempSkill6(gameManager));

        // Id 1 belongs to BasicMeleeAttack, so it is found from the start.
        foundSkills.Add(1);
    }


    public List<Skill> GetAllSkill()
    {
        return allSkill;
    }

    
    public void AddSkillToFound(int skillId)
    {
        foundSkills.Add(skillId);
    }


    public Skill GetSkillById(int skillId)
    {
        // Returns the first skill whose id matches, or null if none does.
        return this.allSkill.Find(item => item.id == skillId);
    }


    public int GetNumberOfSkills()
    {
        return allSkill.Count;
    }


    public bool IsSkillFoundYet(int skillId)
    {
        return foundSkills.Contains(skillId);
    }

    /// <summary>
    /// Matches the draggable's end-of-drag reset but leaves the element's raycast blocking as it
    /// is.
    /// </summary>
    public void ClearDraggedSkill()
    {
        skillDragElementImage.enabled = false;
        skillDragElement.GetComponent<SkillDragElement>().skillId = 0;
    }
}
