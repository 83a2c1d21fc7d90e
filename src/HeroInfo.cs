using System;
using UnityEngine;

/// <summary>
/// Authored data of one hero class (held by a HeroSkin, copied into each stage entry).
/// Stats of a hero of level L: baseStet + levelUpStet * (L - 1).
/// </summary>
[Serializable]
public class HeroInfo
{
    public Hero.ClassType classType;
    public string keyword = string.Empty;
    /// <summary>
    /// The hero's GameObject (model) to instantiate; GameHero is added when it has none.
    /// </summary>
    public UnityEngine.Object prefab;
    public Sprite profileSprite;

    public Character.AttackType attackType;
    public Character.DealType dealType;
    public Character.RoleType roleType;
    public float attackRange = 10f;
    public UnityEngine.Object projectilePrefab;
    public EnumClass.EffectSound attackSound;
    public Particle.ParticleType hitParticle;

    public Stet baseStet = new Stet();
    public Stet levelUpStet = new Stet();

    public HeroInfo()
    {
    }

    /// <summary>
    /// Prefabs and sprites are shared references; the stats are copied.
    /// </summary>
    public HeroInfo(HeroInfo origin)
    {
        classType = origin.classType;
        keyword = origin.keyword;
        prefab = origin.prefab;
        profileSprite = origin.profileSprite;
        attackType = origin.attackType;
        dealType = origin.dealType;
        roleType = origin.roleType;
        attackRange = origin.attackRange;
        projectilePrefab = origin.projectilePrefab;
        attackSound = origin.attackSound;
        hitParticle = origin.hitParticle;
        baseStet = new Stet(origin.baseStet);
        levelUpStet = new Stet(origin.levelUpStet);
    }
}
