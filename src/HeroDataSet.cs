/// <summary>
/// One hero's saved record (see HeroData).
/// </summary>
[System.Serializable]
public class HeroDataSet
{
    public int classType;
    public bool usable;
    public int level;
    public double exp;
    public string weapon;
    public string armor;
    public string skill;
}
