using UnityEngine;

/// <summary>
/// The golem of a SummonGolem skill: it appears in front of its owner, in the owner's lane, with
/// cStetScale percent of the owner's stats, holds its ground and hits the enemies of the lane
/// (which the skill has turned against it) for cUsableTime seconds or until it falls.
/// </summary>
public class GameGolem : GameCharacter
{
    public float cStetScale;
    public float cUsableTime;
    public GameCharacter cOwner;
    /// <summary>True while the golem is out: its removal is pending, so it is not summoned again.</summary>
    public bool cDestroyReserveed;

    [SerializeField] private float attackRange = 10f;

    private float remainTime;

    protected override bool IsFrozenByPause
    {
        get { return GameTimer.SP != null && GameTimer.SP.cStopped; }
    }

    /// <summary>
    /// Called when the owner's skill is set up (again); the golem waits hidden until summoned.
    /// </summary>
    public void Initialize()
    {
        FindParts();
        if (cOwner != null)
            gameObject.tag = cOwner.gameObject.tag;
    }

    /// <summary>
    /// The skill has placed and activated the golem: it takes its stats from the owner as it is now.
    /// </summary>
    public void Summon()
    {
        if (cOwner == null || cOwner.cModel == null)
            return;

        float scale = 0f < cStetScale ? cStetScale : 100f;
        model = new Character(cOwner.cModel, scale, Character.AttackType.Short, attackRange);
        lineIndex = cOwner.cLineIndex;
        gameObject.tag = cOwner.gameObject.tag;
        isDead = false;
        casting = false;
        effector.Clear();
        ChangeState(State.Idle);

        MakeGauges(1, model.cEgoType == Character.EgoType.Hero ? GaugeView.ItemGaugeType.Right : GaugeView.ItemGaugeType.Left);
        remainTime = 0f < cUsableTime ? cUsableTime : 10f;
        cDestroyReserveed = true;

        ShowParticle(Particle.ParticleType.ef_skl_summon_golem, 0f, 0f);
        StartMovement();
    }

    protected override void Update()
    {
        base.Update();

        if (!cDestroyReserveed || isDead)
            return;

        remainTime -= GameTimer.SP != null ? GameTimer.cDeltaTime : Time.deltaTime;
        if (remainTime <= 0f)
            Unsummon();
    }

    protected override void OnDead()
    {
        Unsummon();
    }

    /// <summary>
    /// Gone until the skill summons it again; enemies aiming at it choose new targets.
    /// </summary>
    private void Unsummon()
    {
        RemoveGauges();
        cDestroyReserveed = false;
        isDead = true;
        movementStarted = false;
        transform.position = new Vector3(-1000f, 100f, 0f);
        gameObject.SetActive(false);
    }
}
