using System;
using UnityEngine;

/// <summary>
/// Authored data of one monster kind (held by a MonsterSkin, copied into each stage entry).
/// Stats of a monster of level L: baseStet + levelUpStet * (L - 1).
/// </summary>
[Serializable]
public class MonsterInfo
{
    public Monster.ClassType classType;
    /// <summary>
    /// Monster id such as "mon_0001": instances are named keyword + "Monster", which the drag ghost
    /// (HoverView, by name without "Monster") and the kill achievements (by id) rely on.
    /// </summary>
    public string keyword = string.Empty;
    public UnityEngine.Object prefab;
    /// <summary>
    /// Picture on the monster's state panel.
    /// </summary>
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

    /// <summary>
    /// Percent of max HP regained per second while regeneration is on (0 = none).
    /// </summary>
    public float hpRegenRate;
    /// <summary>
    /// Layers of a boss HP bar (2..5); each broken layer lets the player move the boss to another
    /// lane. Ignored for normal monsters.
    /// </summary>
    public int bossGaugeCount = 3;

    public MonsterInfo()
    {
    }

    public MonsterInfo(MonsterInfo origin)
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
        hpRegenRate = origin.hpRegenRate;
        bossGaugeCount = origin.bossGaugeCount;
    }
}
