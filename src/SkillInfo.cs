using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Authored data of a skill (held by a SkillSkin, copied into stage entries); Skill is built from
/// it. The effects come from the SkillEffectSkin components next to the SkillSkin.
/// </summary>
[Serializable]
public class SkillInfo : ItemInfo
{
    public Skill.ApplyType applyType;
    public Skill.ActiveCondition activeCondition;
    /// <summary>
    /// Projectile of a Projectile-type skill (a GameObject with Projectile).
    /// </summary>
    public UnityEngine.Object projectile;
    public float coolTime;
    public float castingTime;
    public Skill.CancelInterruptType cancelType;
    /// <summary>
    /// Animator state played while casting; empty uses the caster's skill pose.
    /// </summary>
    public string motion = string.Empty;
    public Particle.ParticleType motionParticle;
    public float motionParticleDelay;
    public EnumClass.EffectSound motionSound;

    private List<SkillEffect> skillEffectList;

    /// <summary>
    /// An empty skill, as the inspector would make one.
    /// </summary>
    public SkillInfo()
    {
        itemType = Item.ItemType.Skill;
        keyword = string.Empty;
        skillEffectList = new List<SkillEffect>();
    }

    /// <summary>
    /// Deep-copies the effect list, so every owner of a copy can set its own effect owners.
    /// </summary>
    public SkillInfo(SkillInfo origin) : base(origin)
    {
        applyType = origin.applyType;
        activeCondition = origin.activeCondition;
        projectile = origin.projectile;
        coolTime = origin.coolTime;
        castingTime = origin.castingTime;
        cancelType = origin.cancelType;
        motion = origin.motion;
        motionParticle = origin.motionParticle;
        motionParticleDelay = origin.motionParticleDelay;
        motionSound = origin.motionSound;

        skillEffectList = new List<SkillEffect>();
        if (origin.skillEffectList != null)
        {
            foreach (SkillEffect effect in origin.skillEffectList)
                skillEffectList.Add(new SkillEffect(effect));
        }
    }

    public List<SkillEffect> cSkillEffectList
    {
        get { return skillEffectList; }
        set { skillEffectList = value; }
    }
}
