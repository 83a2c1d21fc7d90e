/// <summary>
/// Battle model of a monster.
/// </summary>
public class Monster : Character
{
    public enum ClassType
    {
        Nomal,
        Boss
    }

    /// <summary>
    /// Set only in the constructor, from the MonsterInfo's classType.
    /// </summary>
    public readonly ClassType classType;
    private MonsterInfo info;

    public Monster(MonsterInfo monsterInfo, int monsterLevel)
    {
        // The MonsterInfo object itself is kept, not a copy, so cMonsterInfo returns the same
        // object the caller passed in.
        info = monsterInfo;
        classType = monsterInfo.classType;
        egoType = EgoType.Monster;
        keyword = monsterInfo.keyword;
        // A level of 0 or below becomes 1, and the stats are then derived from that clamped level.
        level = monsterLevel < 1 ? 1 : monsterLevel;
        stet = Stet.ForLevel(monsterInfo.baseStet, monsterInfo.levelUpStet, level);
        attackType = monsterInfo.attackType;
        dealType = monsterInfo.dealType;
        roleType = monsterInfo.roleType;
        attackRange = monsterInfo.attackRange;
        projectilePrefab = monsterInfo.projectilePrefab;
        attackSound = monsterInfo.attackSound;
        hitParticle = monsterInfo.hitParticle;
    }

    public MonsterInfo cMonsterInfo
    {
        get { return info; }
    }
}
