/*
 * Per-class hero progress held in memory and converted to and from HeroDataSet for saving.
 */
using UnityEngine;

public class HeroData
{
    public Hero.ClassType classType;

    private bool usable = false;
    /// <summary>
    /// Level and experience come in R and W pairs: the W setters write both fields, while only the
    /// R values are read back and saved.
    /// </summary>
    private int levelR = 1;
    private double expR;
    private int levelW = 1;
    private double expW;

    private string weapon = string.Empty;
    private string armor = string.Empty;
    private string skill = string.Empty;

    public HeroData() { }
    /// <summary>
    /// Level and exp from the data set go through the W setters, so both copies of each start out
    /// equal.
    /// </summary>
    public HeroData(HeroDataSet hds)
    {
        classType = (Hero.ClassType)hds.classType;

        usable = hds.usable;
        cLevelW = hds.level;
        cExpW = hds.exp;

        weapon = hds.weapon;
        armor = hds.armor;
        skill = hds.skill;
    }

    public bool cUsable
    {
        get { return usable; }
        set { usable = value; }
    }

    public int cLevelR
    {
        get { return levelR; }
    }
    public int cLevelW
    {
        set { levelR = levelW = value; }
    }
    public double cExpR
    {
        get { return expR; }
    }
    public double cExpW
    {
        set { expR = expW = value; }
    }

    public string cWeapon
    {
        get { return weapon; }
        set { weapon = value; }
    }
    public string cArmor
    {
        get { return armor; }
        set { armor = value; }
    }
    public string cSkill
    {
        get { return skill; }
        set { skill = value; }
    }

    public HeroDataSet MakeHeroDataSet()
    {
        HeroDataSet _dataSet = new HeroDataSet();
        _dataSet.classType = (int)classType;

        _dataSet.usable = usable;
        _dataSet.level = levelR;
        _dataSet.exp = expR;

        _dataSet.weapon = cWeapon;
        _dataSet.armor = cArmor;
        _dataSet.skill = cSkill;

        return _dataSet;
    }

    /// <summary>
    /// Resets progress to level 1 with no gear or skill, but keeps classType.
    /// </summary>
    public void Claear()
    {
        usable = false;
        cLevelW = 1;
        cExpW = 0;
        cWeapon = string.Empty;
        cArmor = string.Empty;
        cSkill = string.Empty;
    }
}
