using UnityEngine;

/// <summary>
/// Battle model of a unit (hero, monster, or a golem or spirit made from its owner): what it is and
/// what it can do, with no GameObject. GameCharacter.cModel holds it. Not to be confused with
/// Server.Character, the saved hero record on the server.
/// </summary>
public class Character
{
    public enum EgoType
    {
        Hero,
        Monster
    }

    /// <summary>
    /// Short: hits the target directly; Long: shoots a projectile. Stored as int in effect data.
    /// </summary>
    public enum AttackType
    {
        Short,
        Long
    }

    /// <summary>
    /// Which defence stat takes the hit: PhysDef or MagDef. Stored as int in effect data.
    /// </summary>
    public enum DealType
    {
        Physical,
        Magical
    }

    /// <summary>
    /// Stored as int in effect data.
    /// </summary>
    public enum RoleType
    {
        Dealer,
        Tanker,
        Healer
    }

    protected EgoType egoType;
    protected string keyword = string.Empty;
    protected int level = 1;
    protected Stet stet;
    protected AttackType attackType;
    protected DealType dealType;
    protected RoleType roleType;
    protected float attackRange;
    protected Object projectilePrefab;
    protected EnumClass.EffectSound attackSound;
    protected Particle.ParticleType hitParticle;

    protected Character()
    {
        stet = new Stet();
    }

    /// <summary>
    /// A unit made from another one (a summoned golem or spirit): same side, keyword and deal type,
    /// stats scaled by stetPercent (100 = equal), with its own way of attacking.
    /// </summary>
    public Character(Character origin, float stetPercent, AttackType attackType, float attackRange)
    {
        egoType = origin.egoType;
        keyword = origin.keyword;
        level = origin.level;
        stet = origin.stet.MakeScaled(stetPercent);
        this.attackType = attackType;
        dealType = origin.dealType;
        roleType = origin.roleType;
        this.attackRange = attackRange;
        projectilePrefab = origin.projectilePrefab;
        attackSound = origin.attackSound;
        hitParticle = origin.hitParticle;
    }

    public EgoType cEgoType
    {
        get { return egoType; }
    }

    public string cKeyword
    {
        get { return keyword; }
    }

    public int cLevel
    {
        get { return level; }
    }

    public Stet cStet
    {
        get { return stet; }
    }

    public AttackType cAttackType
    {
        get { return attackType; }
    }

    public DealType cDealType
    {
        get { return dealType; }
    }

    public RoleType cRoleType
    {
        get { return roleType; }
    }

    /// <summary>
    /// Distance along x at which the unit stops and attacks.
    /// </summary>
    public float cAttackRange
    {
        get { return attackRange; }
    }

    /// <summary>
    /// Projectile of a Long attacker without a weapon projectile (a GameObject with Projectile).
    /// </summary>
    public Object cProjectilePrefab
    {
        get { return projectilePrefab; }
    }

    public EnumClass.EffectSound cAttackSound
    {
        get { return attackSound; }
    }

    /// <summary>
    /// Particle shown on the target of a normal attack; None picks one by attack and deal type.
    /// </summary>
    public Particle.ParticleType cHitParticle
    {
        get { return hitParticle; }
    }
}
