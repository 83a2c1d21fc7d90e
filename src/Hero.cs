/// <summary>
/// Battle model of a hero: its class, level and experience. Experience comes from kills and from
/// clearing the stage (ExpCalculator); in the normal play mode level and experience are written to
/// the hero's saved HeroData as they change (PlayManager saves the file).
/// </summary>
public class Hero : Character
{
    /// <summary>
    /// The order is fixed: class indexes 0..4 are used by saved data and result screens, and the
    /// names by server records and item classes (Item.UsableClass).
    /// </summary>
    public enum ClassType
    {
        Warrior,
        Wizard,
        Druid,
        Archer,
        Thief
    }

    private ClassType classType;
    private HeroInfo info;
    private double exp;
    private double gainExp;

    public Hero(HeroInfo heroInfo, int heroLevel, double heroExp)
    {
        info = heroInfo;
        classType = heroInfo.classType;
        egoType = EgoType.Hero;
        keyword = heroInfo.keyword;
        level = heroLevel < 1 ? 1 : heroLevel;
        exp = heroExp < 0 ? 0 : heroExp;
        stet = Stet.ForLevel(heroInfo.baseStet, heroInfo.levelUpStet, level);
        attackType = heroInfo.attackType;
        dealType = heroInfo.dealType;
        roleType = heroInfo.roleType;
        attackRange = heroInfo.attackRange;
        projectilePrefab = heroInfo.projectilePrefab;
        attackSound = heroInfo.attackSound;
        hitParticle = heroInfo.hitParticle;
    }

    public ClassType cClassType
    {
        get { return classType; }
    }

    public HeroInfo cHeroInfo
    {
        get { return info; }
    }

    /// <summary>
    /// Experience inside the current level.
    /// </summary>
    public double cExp
    {
        get { return exp; }
    }

    /// <summary>
    /// Experience gained in this stage (the result screen fills the bar with it).
    /// </summary>
    public double cGainExp
    {
        get { return gainExp; }
    }

    /// <summary>
    /// Returns true when the hero reached a new level; the caller then rebuilds the stats.
    /// </summary>
    public bool AddKillExp(bool isBoss)
    {
        return AddExp(ExpCalculator.GetKillExp(level, isBoss));
    }

    public bool AddClearExp()
    {
        return AddExp(ExpCalculator.GetClearExp(level));
    }

    /// <summary>
    /// Base stats for the current level; equipment and effect bonuses stay as they are.
    /// </summary>
    public void RemakeStet()
    {
        stet.SetLevelValues(info.baseStet, info.levelUpStet, level);
    }

    private bool AddExp(double value)
    {
        if (value <= 0)
            return false;

        gainExp += value;
        exp += value;

        bool levelUp = false;
        double maxExp = ExpCalculator.GetMaxExpForNextLevel(level);
        while (maxExp <= exp)
        {
            exp -= maxExp;
            level++;
            levelUp = true;
            maxExp = ExpCalculator.GetMaxExpForNextLevel(level);
        }

        SaveToHeroData();
        return levelUp;
    }

    private void SaveToHeroData()
    {
        ModeManager modeManager = Singleton<ModeManager>.instance;
        if (modeManager == null || modeManager.CurrentMode != Mode.Normal)
            return;

        HeroData heroData = DataBank.GetHeroData(classType);
        if (heroData == null)
            return;

        heroData.cLevelW = level;
        heroData.cExpW = exp;
    }
}
