using UnityEngine;

/// <summary>
/// The spirit of an armor's SummonSpirit effect: called up beside the armor's owner when the owner
/// is hit (by chance), it fights the enemies of the owner's lane with cEffect.rate percent of the
/// owner's stats for cEffect.seconds seconds, then leaves. It cannot be hurt.
/// </summary>
public class GameSpirit : GameCharacter
{
    public EquipEffect cEffect;
    public GameCharacter cOwner;

    [SerializeField] private float attackRange = 40f;
    [SerializeField] private float lifeTime = 5f;

    private float remainTime;

    protected override bool IsFrozenByPause
    {
        get { return GameTimer.SP != null && GameTimer.SP.cStopped; }
    }

    /// <summary>
    /// Called when the armor is put on: the spirit waits hidden and free.
    /// </summary>
    public void Initialize()
    {
        FindParts();
        moveable = false;
    }

    /// <summary>
    /// The armor has placed and activated the spirit; it stays busy (cMoveable) until it leaves.
    /// </summary>
    public void Summon()
    {
        if (cOwner == null || cOwner.cModel == null)
            return;

        float scale = cEffect != null && 0f < cEffect.rate ? cEffect.rate : 100f;
        model = new Character(cOwner.cModel, scale, Character.AttackType.Short, attackRange);
        lineIndex = cOwner.cLineIndex;
        isDead = false;
        effector.Clear();
        ChangeState(State.Idle);
        remainTime = cEffect != null && 0f < cEffect.seconds ? cEffect.seconds : lifeTime;

        ShowParticle(Particle.ParticleType.ef_summon_spirit, 0f, 0f);
        StartMovement();
        moveable = true;
    }

    protected override void Update()
    {
        base.Update();

        if (!moveable || model == null || IsFrozenByPause)
            return;

        remainTime -= Time.deltaTime;
        if (remainTime <= 0f || cOwner == null || cOwner.cIsDead)
            Dismiss();
    }

    public override HitType SetDamage(GameCharacter attacker)
    {
        return HitType.None;
    }

    private void Dismiss()
    {
        moveable = false;
        movementStarted = false;
        transform.position = new Vector3(-1000f, 0f, 0f);
        gameObject.SetActive(false);
    }
}
