using System;

/// <summary>
/// A character's stats. The public fields are the authored base values (in HeroInfo / MonsterInfo
/// they are the level-1 values or the growth per level); on top of them the battle adds flat
/// bonuses (AdjustStetValue) and percent bonuses (AdjustStetRate), which equipment and effects add
/// and later take back. GetValue = (base + flat) * (1 + percent / 100), never below 0.
/// </summary>
[Serializable]
public class Stet
{
    /// <summary>
    /// Order matters: enum values are stored in effect data, and the stat name text is
    /// "name_stat" + (value + 1).
    /// </summary>
    public enum StetType
    {
        MaxHP,
        Attack,         // damage of a normal attack
        PhysDef,        // physical defence
        MagDef,         // magical defence
        AttackSpeed,    // normal attacks per second
        MoveSpeed,      // world units per second
        Critical,       // percent chance of a double-damage normal attack
        Avoid           // percent chance to avoid a normal attack
    }

    public const int StetTypeCount = 8;

    public float maxHP;
    public float attack;
    public float physDef;
    public float magDef;
    public float attackSpeed;
    public float moveSpeed;
    public float critical;
    public float avoid;

    [NonSerialized] private float[] addValues = new float[StetTypeCount];
    [NonSerialized] private float[] addRates = new float[StetTypeCount];

    public Stet()
    {
    }

    /// <summary>
    /// Copies the base values only; bonuses start at zero.
    /// </summary>
    public Stet(Stet origin)
    {
        if (origin == null)
            return;

        for (int i = 0; i < StetTypeCount; i++)
            SetBaseValue((StetType)i, origin.GetBaseValue((StetType)i));
    }

    /// <summary>
    /// Base values of a unit of the given level: baseStet + levelUpStet * (level - 1).
    /// </summary>
    public static Stet ForLevel(Stet baseStet, Stet levelUpStet, int level)
    {
        Stet stet = new Stet();
        stet.SetLevelValues(baseStet, levelUpStet, level);
        return stet;
    }

    /// <summary>
    /// Replaces the base values with those of the level and keeps every bonus, so equipment and
    /// running effects still take back exactly what they added.
    /// </summary>
    public void SetLevelValues(Stet baseStet, Stet levelUpStet, int level)
    {
        int steps = Math.Max(0, level - 1);
        for (int i = 0; i < StetTypeCount; i++)
        {
            StetType type = (StetType)i;
            float value = baseStet == null ? 0f : baseStet.GetBaseValue(type);
            if (levelUpStet != null)
                value += levelUpStet.GetBaseValue(type) * steps;
            SetBaseValue(type, value);
        }
    }

    /// <summary>
    /// Every base value multiplied by percent / 100 (a summoned golem with rate 50 has half of its
    /// owner's stats). Bonuses are not copied.
    /// </summary>
    public Stet MakeScaled(float percent)
    {
        Stet stet = new Stet();
        for (int i = 0; i < StetTypeCount; i++)
        {
            StetType type = (StetType)i;
            stet.SetBaseValue(type, GetValue(type) * percent * 0.01f);
        }
        return stet;
    }

    public float GetValue(StetType type)
    {
        EnsureBonusArrays();
        float value = (GetBaseValue(type) + addValues[(int)type]) * (1f + addRates[(int)type] * 0.01f);
        return value < 0f ? 0f : value;
    }

    public void AdjustStetValue(StetType type, float value)
    {
        EnsureBonusArrays();
        addValues[(int)type] += value;
    }

    public void AdjustStetRate(StetType type, float rate)
    {
        EnsureBonusArrays();
        addRates[(int)type] += rate;
    }

    public float GetBaseValue(StetType type)
    {
        switch (type)
        {
            case StetType.MaxHP: return maxHP;
            case StetType.Attack: return attack;
            case StetType.PhysDef: return physDef;
            case StetType.MagDef: return magDef;
            case StetType.AttackSpeed: return attackSpeed;
            case StetType.MoveSpeed: return moveSpeed;
            case StetType.Critical: return critical;
            case StetType.Avoid: return avoid;
        }
        return 0f;
    }

    public void SetBaseValue(StetType type, float value)
    {
        switch (type)
        {
            case StetType.MaxHP: maxHP = value; break;
            case StetType.Attack: attack = value; break;
            case StetType.PhysDef: physDef = value; break;
            case StetType.MagDef: magDef = value; break;
            case StetType.AttackSpeed: attackSpeed = value; break;
            case StetType.MoveSpeed: moveSpeed = value; break;
            case StetType.Critical: critical = value; break;
            case StetType.Avoid: avoid = value; break;
        }
    }

    /// <summary>
    /// Instances made by a deserializer skip the field initialisers.
    /// </summary>
    private void EnsureBonusArrays()
    {
        if (addValues == null)
            addValues = new float[StetTypeCount];
        if (addRates == null)
            addRates = new float[StetTypeCount];
    }
}
