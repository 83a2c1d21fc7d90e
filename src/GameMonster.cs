using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A monster: waits in its state panel's queue until the player sends it into a lane, then walks
/// (-x) to the hero of its lane and fights it. A monster whose lane has lost its hero moves to the
/// lane of a live hero. One monster of a panel may carry items for the heroes; it drops them when
/// it dies. A boss with a layered HP bar lets the player move it to another lane each time a layer
/// breaks.
/// </summary>
public class GameMonster : GameCharacter
{
    /// <summary>Seconds a boss takes to change lanes.</summary>
    private const float TRAVEL_TIME = 0.5f;

    private int buttonIndex;
    private bool regeonable = true;
    private bool targetable = true;
    private bool gaugesMade;
    private readonly List<Item> dropItems = new List<Item>();

    /// <summary>Index of the state panel the monster is queued in.</summary>
    public int cButtonIndex
    {
        get { return buttonIndex; }
        set { buttonIndex = value; }
    }

    public override bool IsTargetable
    {
        get { return targetable; }
    }

    public bool IsBoss
    {
        get
        {
            Monster monster = model as Monster;
            return monster != null && monster.classType == Monster.ClassType.Boss;
        }
    }

    /// <summary>
    /// Called by the stage set-up while the monster waits (inactive) in its panel. Items a
    /// monster cannot use themselves (usable class other than Monster) and the potion are carried
    /// for the heroes and dropped at death.
    /// </summary>
    public void Setup(Monster monster, int panelIndex, Weapon newWeapon, Armor newArmor, Skill newSkill, Posion newPosion)
    {
        SetupBase(monster, -1, "Monster", newWeapon, newArmor, newSkill, newPosion);
        buttonIndex = panelIndex;

        dropItems.Clear();
        Item[] items = { newWeapon, newArmor, newSkill };
        foreach (Item item in items)
        {
            if (item != null && item.cUsableClass != Item.UsableClass.Monster)
                dropItems.Add(item);
        }
        if (newPosion != null)
            dropItems.Add(newPosion);
    }

    /// <summary>
    /// Items this monster drops, in the order weapon, armor, skill, potion.
    /// </summary>
    public List<Item> GetDropItems()
    {
        return dropItems;
    }

    /// <summary>
    /// Readies the monster for a lane, before it is activated: its HP bar (full, layered for a
    /// boss) the first time, and a fresh state.
    /// </summary>
    public void Initialize()
    {
        FindParts();
        if (!gaugesMade)
        {
            int gauges = 1;
            if (IsBoss)
                gauges = Mathf.Min(5, Mathf.Max(2, ((Monster)model).cMonsterInfo.bossGaugeCount));
            MakeGauges(gauges, GaugeView.ItemGaugeType.Left);
            gaugesMade = true;
        }

        state = State.Idle;
        casting = false;
        target = null;
        targetForced = false;
        regeonable = true;
        targetable = true;
        SetEnablePhysics(false);
    }

    public void SetRegeonable(bool enable)
    {
        regeonable = enable;
    }

    public void SetTargetable(bool enable)
    {
        targetable = enable;
    }

    protected override void UpdateBattle(float deltaTime)
    {
        Regenerate();

        if (CheckBossTrigger())
            return;

        PlayManager playManager = PlayManager.SP;
        if (playManager != null && !targetForced && playManager.GetLiveHeroInLine(lineIndex) == null)
        {
            // The lane's hero is dead: go to the lane of a live hero, or wait when none is left.
            if (0 < playManager.GetLiveHeroCount())
                playManager.ReplaceLiveMonster(this, -1);
            else
                ChangeState(State.Idle);
            return;
        }

        base.UpdateBattle(deltaTime);
    }

    /// <summary>
    /// Walks to the target along x and lines up with it in depth.
    /// </summary>
    protected override bool UpdateMove(GameCharacter enemy, float deltaTime)
    {
        if (enemy == null)
            return false;

        float step = MoveSpeed() * deltaTime;
        if (step <= 0f)
            return false;

        Vector3 position = transform.position;
        Vector3 goal = enemy.transform.position;
        position.x += goal.x < position.x ? -step : step;
        if (Mathf.Abs(goal.z - position.z) <= step)
            position.z = goal.z;
        else
            position.z += goal.z < position.z ? -step : step;
        transform.position = position;
        return true;
    }

    private void Regenerate()
    {
        if (!regeonable || hpGauge == null)
            return;

        float rate = ((Monster)model).cMonsterInfo.hpRegenRate;
        float deltaTime = GameTimer.SP != null ? GameTimer.cDeltaTime : Time.deltaTime;
        if (0f < rate && hpGauge.cCurHP < hpGauge.cMaxHP)
            hpGauge.AddHP(MaxHP * rate * 0.01f * deltaTime);
    }

    /// <summary>
    /// A broken layer of the boss bar: the player picks the lane the boss goes to (the Boss_2
    /// tutorial explains it the first time).
    /// </summary>
    private bool CheckBossTrigger()
    {
        if (!IsBoss || hpGauge == null || !hpGauge.cBossTriggered)
            return false;

        hpGauge.cBossTriggered = false;
        PlayManager playManager = PlayManager.SP;
        if (playManager == null || playManager.isTravelSelectMode() || playManager.GetLiveHeroCount() == 0)
            return false;

        playManager.StartTravelSelectMode(this);
        if (!TutorialManager.IsTutorialPlayed(TutorialManager.TutorialKind.Boss))
            TutorialManager.ShowTutorial(TutorialManager.TutorialKind.Boss, 1, Vector3.zero);
        return true;
    }

    /// <summary>
    /// Moves the boss to the chosen lane (one with a live hero): it leaves its lane and enters the
    /// new one from the monster side.
    /// </summary>
    public void StartTravel(int newLineIndex)
    {
        if (isDead || PlayManager.SP == null)
            return;
        if (newLineIndex < 0 || 4 < newLineIndex || PlayManager.SP.GetLiveHeroInLine(newLineIndex) == null)
            return;

        ChangeState(State.Travel);
        StartCoroutine(Travel(newLineIndex));
    }

    private IEnumerator Travel(int newLineIndex)
    {
        yield return new WaitForSeconds(TRAVEL_TIME);

        if (isDead || PlayManager.SP.GetLiveHeroInLine(newLineIndex) == null)
        {
            if (!isDead)
                ChangeState(State.Idle);
            yield break;
        }

        PlayManager.SP.ReplaceLiveMonster(this, newLineIndex);
        ShowParticle(Particle.ParticleType.ef_summon, 0f, 0f);
    }

    protected override void OnDying()
    {
        if (PlayManager.SP != null)
            PlayManager.SP.CheckAchievementForKill(this);
    }

    protected override void OnDead()
    {
        PlaySound(EnumClass.EffectSound.ch_fall, EnumClass.SoundChannel.Nomal);
        DropItems();
        if (PlayManager.SP != null)
            PlayManager.SP.DeleteLiveCharacter(this);
        StartCoroutine(HideAfterDeath(true));
        gaugesMade = false;
    }

    /// <summary>
    /// The carried items fall where the monster died, on the middle line of its lane (where the
    /// lane's hero walks), and the hero picks them up by walking over them.
    /// </summary>
    private void DropItems()
    {
        foreach (Item item in dropItems)
        {
            DropItem dropItem = DropItemSpawner.MakeDropItem(item, lineIndex);
            if (dropItem == null)
                continue;

            Vector3 position = transform.position;
            if (PlayManager.SP != null)
                position.z = PlayManager.SP.GetHeroStartPosition(lineIndex).z;
            dropItem.transform.position = position;
            dropItem.gameObject.SetActive(true);
            dropItem.SetVelocity(Vector3.zero, false);
            dropItem.ReserveStopCollision();
        }
        dropItems.Clear();
    }

    /// <summary>
    /// The Revive skill effect of the monster side: back where it fell with hpRate percent of HP,
    /// counted as a live monster again. Waits a frame, as the skill is still going through the list
    /// of dead monsters.
    /// </summary>
    public override void Revive(float hpRate)
    {
        if (!isDead || PlayManager.SP == null)
            return;

        deathCount++;
        gameObject.SetActive(true);
        StartCoroutine(ReviveNextFrame(hpRate));
    }

    private IEnumerator ReviveNextFrame(float hpRate)
    {
        yield return null;

        if (!isDead)
            yield break;

        isDead = false;
        effector.Clear();
        Initialize();
        if (hpGauge != null && hpRate < 100f)
            hpGauge.SubHP(MaxHP * (1f - hpRate * 0.01f));
        ChangeFace(FaceSlot.FaceType.Normal, true, 0f);
        ShowParticle(Particle.ParticleType.ef_buff_revive, 0f, 0f);

        PlayManager.SP.RegisterLiveMonster(this, PlayManager.PlaceType.none);
        PlayManager.SP.cMonsterCount = PlayManager.SP.cMonsterCount + 1;
        StartMovement();
    }
}
