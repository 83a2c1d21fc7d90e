using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A unit on the battlefield (hero, monster, golem, spirit): the GameObject side of a Character
/// model. It finds its target in its lane, walks, attacks (directly or with a projectile), takes
/// damage, shows it on its HP gauge, and dies. Animator int parameter "State": 0 idle, 1 move,
/// 2 attack, 3 skill, 4 stun, 5 fall, 6 dead.
/// <para/> The GameObject carries this component, a non-trigger collider and a Rigidbody; it is
/// tagged "Hero" or "Monster" by the set-up code.
/// </summary>
public class GameCharacter : MonoBehaviour
{
    public enum State
    {
        Idle,
        Attack,
        Fall,
        Stun,
        Travel,
        Move,
        Dead
    }

    public enum HitType
    {
        None,
        Hit,
        Avoid,
        Critical
    }

    protected const int ANIM_IDLE = 0;
    protected const int ANIM_MOVE = 1;
    protected const int ANIM_ATTACK = 2;
    protected const int ANIM_SKILL = 3;
    protected const int ANIM_STUN = 4;
    protected const int ANIM_FALL = 5;
    protected const int ANIM_DEAD = 6;

    /// <summary>Speed of a knock-back, world units per second.</summary>
    protected const float KNOCKBACK_SPEED = 100f;
    /// <summary>How long a push lasts when only physics is switched on (the golem skill).</summary>
    protected const float KNOCKBACK_TIME = 0.2f;
    /// <summary>A projectile is released this long after it is made (it follows the muzzle until then).</summary>
    protected const float PROJECTILE_RELEASE_DELAY = 0.1f;
    /// <summary>Time the dead body stays before it is hidden.</summary>
    protected const float DEAD_HIDE_DELAY = 1f;

    // Parts of the model (prefab); missing points fall back to the root.
    [SerializeField] protected Animator animator;
    [SerializeField] protected Transform middlePoint;
    [SerializeField] protected Transform topPoint;
    [SerializeField] protected Transform weaponPoint;
    [SerializeField] protected Transform projectileSpawner;
    [SerializeField] protected Transform anchor;
    [SerializeField] protected FaceSlot faceSlot;

    protected int lineIndex = -1;
    protected Character model;
    protected HPGauge hpGauge;
    protected ItemGauge itemGauge;
    protected Effector effector;
    protected Skill skill;
    protected Weapon weapon;
    protected Armor armor;
    protected Posion posion;
    protected GameCharacter target;
    protected bool targetForced;
    protected Rigidbody physicsBody;
    protected State state = State.Idle;
    protected bool moveable;
    protected bool movementStarted;
    protected bool isDead;
    protected bool deathUnnoticed;
    protected bool casting;
    protected bool physicsEnabled;
    protected float physicsTime;
    protected float attackCoolRemain;
    protected int deathCount;
    protected WeaponAnimator weaponAnimator;
    protected GameObject weaponModel;
    protected bool gaugeRegistered;

    /// <summary>Who hit last: a hero's class name ("Warrior" ...) or the unit's keyword.</summary>
    public string lastAttacker = string.Empty;
    public HitType lastHitType = HitType.None;

    //------------------------------------------------------------------------------------------
    // Properties
    //------------------------------------------------------------------------------------------

    /// <summary>Lane 0..4.</summary>
    public int cLineIndex
    {
        get { return lineIndex; }
        set { lineIndex = value; }
    }

    public Character cModel
    {
        get { return model; }
    }

    public HPGauge cHpGauge
    {
        get { return hpGauge; }
    }

    public ItemGauge cItemGauge
    {
        get { return itemGauge; }
    }

    public Effector cEffector
    {
        get
        {
            if (effector == null)
                effector = new Effector(this);
            return effector;
        }
    }

    public Skill cSkill
    {
        get { return skill; }
    }

    public Weapon cWeapon
    {
        get { return weapon; }
    }

    public Armor cArmor
    {
        get { return armor; }
    }

    public Posion cPosion
    {
        get { return posion; }
    }

    /// <summary>
    /// Set from outside (a golem drawing the enemies), the target is kept while it can be hit.
    /// </summary>
    public GameCharacter cTarget
    {
        get { return target; }
        set
        {
            target = value;
            targetForced = value != null;
        }
    }

    public Rigidbody cPhysicsBody
    {
        get
        {
            FindParts();
            return physicsBody;
        }
    }

    public State cState
    {
        get { return state; }
        set { ChangeState(value); }
    }

    /// <summary>False while the battle is paused or the unit is frozen by the game flow.</summary>
    public bool cMoveable
    {
        get { return moveable; }
    }

    public bool cIsDead
    {
        get { return isDead; }
    }

    public Transform cWeaponPoint
    {
        get { return weaponPoint; }
    }

    public Transform cProtectileSpawner
    {
        get { return projectileSpawner; }
    }

    public Transform cMiddlePoint
    {
        get { return middlePoint != null ? middlePoint : transform; }
    }

    public Transform cTopPoint
    {
        get { return topPoint != null ? topPoint : transform; }
    }

    public Transform cAnchor
    {
        get { return anchor != null ? anchor : transform; }
    }

    /// <summary>Monsters can be made untouchable (after a lost stage).</summary>
    public virtual bool IsTargetable
    {
        get { return true; }
    }

    protected float MaxHP
    {
        get { return Math.Max(1f, model.cStet.GetValue(Stet.StetType.MaxHP)); }
    }

    /// <summary>Golems and spirits are not in PlayManager's lists, so they watch the pause themselves.</summary>
    protected virtual bool IsFrozenByPause
    {
        get { return false; }
    }

    //------------------------------------------------------------------------------------------
    // Life cycle
    //------------------------------------------------------------------------------------------

    protected virtual void Awake()
    {
        FindParts();
    }

    /// <summary>
    /// Safe to call more than once, and before Awake (monsters are set up while inactive).
    /// </summary>
    protected void FindParts()
    {
        if (physicsBody == null)
            physicsBody = GetComponent<Rigidbody>();
        if (physicsBody == null)
            physicsBody = gameObject.AddComponent<Rigidbody>();
        if (animator == null)
            animator = GetComponentInChildren<Animator>();
        if (faceSlot == null)
            faceSlot = GetComponentInChildren<FaceSlot>();
        if (effector == null)
            effector = new Effector(this);
    }

    protected virtual void Update()
    {
        if (deathUnnoticed)
        {
            deathUnnoticed = false;
            OnDead();
        }
        if (model == null || isDead)
            return;

        effector.Tick(GameTimer.SP != null ? GameTimer.cDeltaTime : Time.deltaTime);
        if (isDead)
            return;

        UpdatePhysics();
        UpdateStatusState();

        if (!movementStarted || !moveable || IsFrozenByPause)
            return;
        if (physicsEnabled || casting)
            return;
        if (state == State.Stun || state == State.Fall || state == State.Travel)
            return;

        UpdateBattle(Time.deltaTime);
    }

    /// <summary>
    /// Gives the unit its model, lane, tag and items. Items get this unit as owner; skill effects
    /// are set up before the equipment, whose cooldown cuts work on the skill.
    /// </summary>
    protected void SetupBase(Character character, int lane, string unitTag, Weapon newWeapon, Armor newArmor, Skill newSkill, Posion newPosion)
    {
        FindParts();
        model = character;
        lineIndex = lane;
        if (!string.IsNullOrEmpty(unitTag))
            gameObject.tag = unitTag;

        isDead = false;
        casting = false;
        state = State.Idle;

        skill = newSkill;
        if (skill != null)
        {
            skill.cOwner = this;
            skill.InitSkillEffects();
        }

        weapon = newWeapon;
        if (weapon != null)
        {
            weapon.cOwner = this;
            weapon.InitEquipEffects();
        }

        armor = newArmor;
        if (armor != null)
        {
            armor.cOwner = this;
            armor.InitEquipEffects();
        }

        posion = newPosion;
        if (posion != null)
            posion.cOwner = this;

        UpdateWeaponModel();
    }

    /// <summary>
    /// New HP bar (and item icon) for this unit, full HP. gaugeCount above 1 makes a layered boss
    /// bar. An old bar is removed first.
    /// </summary>
    protected void MakeGauges(int gaugeCount, GaugeView.ItemGaugeType side)
    {
        RemoveGauges();
        if (GaugeView.SP == null)
            return;

        Transform follow = cTopPoint;
        hpGauge = GaugeView.SP.MakeHpGauge(this, follow);
        if (hpGauge == null)
            return;

        gaugeRegistered = true;
        itemGauge = GaugeView.SP.MakeItemGauge(follow, side);
        hpGauge.InitGage(MaxHP, gaugeCount);
        hpGauge.StartUpdate();
        if (itemGauge != null)
            itemGauge.SetLinkedCharacter(this);
    }

    protected void RemoveGauges()
    {
        if (gaugeRegistered && GaugeView.SP != null)
            GaugeView.SP.RemoveGauge(this);
        gaugeRegistered = false;

        if (hpGauge != null)
            Destroy(hpGauge.gameObject);
        hpGauge = null;
        itemGauge = null;
    }

    /// <summary>
    /// Puts the weapon's model (Equipment.prefab) in the hand; its WeaponAnimator follows the
    /// unit's animations.
    /// </summary>
    protected void UpdateWeaponModel()
    {
        if (weaponModel != null)
            Destroy(weaponModel);
        weaponModel = null;
        weaponAnimator = null;

        GameObject source = AsGameObject(weapon == null ? null : weapon.prefab);
        if (source == null || weaponPoint == null)
            return;

        weaponModel = Instantiate(source);
        weaponModel.transform.SetParent(weaponPoint, false);
        weaponModel.transform.localPosition = Vector3.zero;
        weaponModel.SetActive(true);
        weaponAnimator = weaponModel.GetComponentInChildren<WeaponAnimator>();
    }

    //------------------------------------------------------------------------------------------
    // Battle
    //------------------------------------------------------------------------------------------

    /// <summary>
    /// The unit may act from now on (start of play, summoned into a lane, revived).
    /// </summary>
    public void StartMovement()
    {
        movementStarted = true;
        moveable = GameTimer.SP == null || !GameTimer.SP.cStopped;
        SetAnimationSpeed(moveable ? 1f : 0.001f);
        attackCoolRemain = 0f;
    }

    public void SetMoveable(bool enable)
    {
        moveable = enable;
    }

    /// <summary>
    /// One step of fighting: face the target in range and attack it, or walk.
    /// </summary>
    protected virtual void UpdateBattle(float deltaTime)
    {
        attackCoolRemain -= deltaTime;

        GameCharacter enemy = FindTarget();
        target = enemy;

        if (enemy != null && IsInAttackRange(enemy))
        {
            ChangeState(State.Attack);
            if (attackCoolRemain <= 0f)
            {
                Attack(enemy);
                attackCoolRemain = AttackInterval();
            }
            return;
        }

        ChangeState(UpdateMove(enemy, deltaTime) ? State.Move : State.Idle);
    }

    /// <summary>
    /// A target set from outside while valid, else an enemy taunting in this lane, else the
    /// default enemy of the lane.
    /// </summary>
    protected GameCharacter FindTarget()
    {
        if (targetForced && IsValidTarget(target))
            return target;
        targetForced = false;

        if (PlayManager.SP != null)
        {
            GameCharacter taunt = model.cEgoType == Character.EgoType.Hero ? PlayManager.SP.cConcentratingMonster : PlayManager.SP.cConcentratingHero;
            if (IsValidTarget(taunt) && taunt.cLineIndex == lineIndex)
                return taunt;
        }

        return FindLaneTarget();
    }

    /// <summary>
    /// For the hero side the front monster of the lane, for the monster side the lane's hero.
    /// </summary>
    protected virtual GameCharacter FindLaneTarget()
    {
        if (PlayManager.SP == null || lineIndex < 0 || 4 < lineIndex)
            return null;

        if (model.cEgoType == Character.EgoType.Monster)
        {
            GameCharacter hero = PlayManager.SP.GetLiveHeroInLine(lineIndex);
            return IsValidTarget(hero) ? hero : null;
        }

        // The cached front monster is refreshed about once a second; when it is no longer valid
        // the lane is searched now.
        GameCharacter front = PlayManager.SP.GetLeftEndMonster(lineIndex);
        if (IsValidTarget(front))
            return front;

        GameCharacter nearest = null;
        foreach (GameCharacter monster in PlayManager.SP.GetLiveMonsterList(lineIndex))
        {
            if (!IsValidTarget(monster))
                continue;
            if (nearest == null || monster.transform.position.x < nearest.transform.position.x)
                nearest = monster;
        }
        return nearest;
    }

    protected static bool IsValidTarget(GameCharacter character)
    {
        return character != null && character.gameObject.activeInHierarchy && !character.isDead
            && character.model != null && character.hpGauge != null && 0f < character.hpGauge.cCurHP
            && character.IsTargetable;
    }

    protected bool IsInAttackRange(GameCharacter enemy)
    {
        return Math.Abs(enemy.transform.position.x - transform.position.x) <= model.cAttackRange;
    }

    /// <summary>
    /// Walks when there is no enemy in range; returns whether it moved. Units that stand still
    /// keep the default.
    /// </summary>
    protected virtual bool UpdateMove(GameCharacter enemy, float deltaTime)
    {
        return false;
    }

    protected float MoveSpeed()
    {
        return model.cStet.GetValue(Stet.StetType.MoveSpeed);
    }

    protected float AttackInterval()
    {
        float speed = model.cStet.GetValue(Stet.StetType.AttackSpeed);
        return 0f < speed ? 1f / speed : 1f;
    }

    /// <summary>
    /// One normal attack: a second strike while a repeat-attack effect runs, and one more for each
    /// extra strike a weapon granted.
    /// </summary>
    protected virtual void Attack(GameCharacter enemy)
    {
        SetAnimationInteager(ANIM_ATTACK);
        ChangeFace(FaceSlot.FaceType.Attack, false, 0.5f);
        PlaySound(model.cAttackSound, EnumClass.SoundChannel.Nomal);

        int strikes = 1;
        if (0 < effector.repeatAttackCount)
            strikes++;
        if (0 < effector.pendingExtraAttacks)
        {
            strikes++;
            effector.pendingExtraAttacks--;
        }

        for (int i = 0; i < strikes && IsValidTarget(enemy); i++)
            Strike(enemy);
    }

    /// <summary>
    /// A Long attacker shoots its weapon's projectile (or its own); without one it hits directly.
    /// </summary>
    protected void Strike(GameCharacter enemy)
    {
        if (model.cAttackType == Character.AttackType.Long)
        {
            UnityEngine.Object prefab = weapon != null && AsGameObject(weapon.projectilePrefab) != null ? weapon.projectilePrefab : model.cProjectilePrefab;
            Projectile projectile = MakeProjectile(prefab);
            if (projectile != null)
            {
                projectile.transform.position = MuzzlePosition();
                projectile.gameObject.SetActive(true);
                projectile.ReserveShoot(enemy.transform.position, PROJECTILE_RELEASE_DELAY);
                return;
            }
        }

        enemy.SetDamage(this);
    }

    protected Vector3 MuzzlePosition()
    {
        if (weaponPoint != null)
            return weaponPoint.position;
        if (projectileSpawner != null)
            return projectileSpawner.position;
        return transform.position;
    }

    /// <summary>
    /// A copy of the prefab (a GameObject with Projectile) under PlayManager.projectiles, owned by
    /// this unit; null when the prefab is not one.
    /// </summary>
    public Projectile MakeProjectile(UnityEngine.Object prefab)
    {
        GameObject source = AsGameObject(prefab);
        if (source == null)
            return null;

        GameObject instance = Instantiate(source);
        Projectile projectile = instance.GetComponent<Projectile>();
        if (projectile == null)
        {
            Destroy(instance);
            return null;
        }

        if (PlayManager.SP != null && PlayManager.SP.projectiles != null)
            instance.transform.SetParent(PlayManager.SP.projectiles, true);
        projectile.SetOwner(this);
        return projectile;
    }

    /// <summary>
    /// A normal attack of the attacker lands on this unit: avoid roll, double damage on a
    /// critical roll, defence, the attacker's weapon and damage buffs, this unit's armor and
    /// damage-reduction and reflection buffs; then the weapon's and the armor's on-hit effects.
    /// </summary>
    public virtual HitType SetDamage(GameCharacter attacker)
    {
        if (isDead || model == null || hpGauge == null || !IsTargetable)
            return HitType.None;
        if (attacker == null || attacker.cModel == null)
            return HitType.None;

        RecordAttacker(attacker);

        if (CommonMath.RandomIsUnderProbability(model.cStet.GetValue(Stet.StetType.Avoid)))
        {
            lastHitType = HitType.Avoid;
            return HitType.Avoid;
        }

        Stet attackerStet = attacker.cModel.cStet;
        bool critical = CommonMath.RandomIsUnderProbability(attackerStet.GetValue(Stet.StetType.Critical));
        float damage = attackerStet.GetValue(Stet.StetType.Attack) * (critical ? 2f : 1f);
        damage *= 1f + attacker.cEffector.addDamageRate * 0.01f;
        damage = ApplyDefence(damage, attacker.cModel.cDealType);

        if (attacker.cWeapon != null)
            damage += attacker.cWeapon.AdjustDamage(this, damage);
        if (armor != null)
            damage += armor.AdjustDamage(attacker, damage, false);
        damage = effector.ReduceIncomingDamage(damage);

        if (0f < effector.reflectRate && 0f < damage)
            attacker.SetDirectDamage(damage * effector.reflectRate * 0.01f, false);

        HitType hitType = critical ? HitType.Critical : HitType.Hit;
        lastHitType = hitType;

        ShowParticle(HitParticle(attacker, critical), 0f, 0f);
        TakeDamage(damage, critical);

        if (attacker.cWeapon != null)
            attacker.cWeapon.ActivateEffect(this);
        if (armor != null && !isDead)
            armor.ActivateEffect(attacker);

        return hitType;
    }

    /// <summary>
    /// Damage that bypasses avoidance and defence (skills, reflection, potions, tiles). showText
    /// shows the amount over the unit.
    /// </summary>
    public void SetDirectDamage(float damage, bool showText)
    {
        if (isDead || model == null || hpGauge == null || !IsTargetable)
            return;

        TakeDamage(damage, showText);
    }

    /// <summary>
    /// Damage lowered by the defence stat of the deal type: damage * 100 / (100 + defence).
    /// </summary>
    public float ApplyDefence(float damage, Character.DealType dealType)
    {
        float defence = model.cStet.GetValue(dealType == Character.DealType.Physical ? Stet.StetType.PhysDef : Stet.StetType.MagDef);
        return damage * 100f / (100f + defence);
    }

    public void RecordAttacker(GameCharacter attacker)
    {
        if (attacker == null || attacker.cModel == null)
            return;

        Hero hero = attacker.cModel as Hero;
        lastAttacker = hero != null ? hero.cClassType.ToString() : attacker.cModel.cKeyword;
    }

    protected void TakeDamage(float damage, bool showText)
    {
        if (damage <= 0f || isDead)
            return;

        hpGauge.SubHP(damage);

        if (showText && FloatingTextManager.SP != null)
            FloatingTextManager.SP.ShowFloatingTextToWorld(cTopPoint.position, Math.Ceiling(damage).ToString());

        if (hpGauge.cCurHP <= 0f)
            Die();
        else
            ChangeFace(FaceSlot.FaceType.Damage, false, 0.5f);
    }

    /// <summary>
    /// HP back, raised by the RecoverAddition effects of the unit's equipment.
    /// </summary>
    public void Heal(float amount)
    {
        if (isDead || hpGauge == null || amount <= 0f)
            return;

        hpGauge.AddHP(amount * (1f + RecoverAdditionRate() * 0.01f));
    }

    private float RecoverAdditionRate()
    {
        float rate = 0f;
        Equipment[] equipments = { weapon, armor };
        foreach (Equipment equipment in equipments)
        {
            if (equipment == null || equipment.cEquipEffectList == null)
                continue;
            foreach (EquipEffect effect in equipment.cEquipEffectList)
            {
                if (effect.effectType == EquipEffect.EffectType.RecoverAddition)
                    rate += effect.rate;
            }
        }
        return rate;
    }

    private Particle.ParticleType HitParticle(GameCharacter attacker, bool critical)
    {
        if (0f < hpGauge.cShieldCurHP)
            return Particle.ParticleType.ef_damage_shield;
        if (critical)
            return Particle.ParticleType.ef_damage_critical;
        if (attacker.cModel.cHitParticle != Particle.ParticleType.None)
            return attacker.cModel.cHitParticle;
        if (attacker.cModel.cDealType == Character.DealType.Magical)
            return Particle.ParticleType.ef_damage_magic;
        if (attacker.cModel.cAttackType == Character.AttackType.Long)
            return Particle.ParticleType.ef_damage_range;
        return Particle.ParticleType.ef_damage_melee;
    }

    /// <summary>
    /// Pushed along direction by distance (10 when not given).
    /// </summary>
    public void Knockback(Vector3 direction, float distance)
    {
        if (isDead)
            return;
        if (distance <= 0f)
            distance = 10f;

        SetEnablePhysics(true);
        physicsBody.velocity = direction.normalized * KNOCKBACK_SPEED;
        physicsTime = distance / KNOCKBACK_SPEED;
    }

    /// <summary>
    /// On: the Rigidbody's velocity moves the unit for a moment (a push) and it does not act.
    /// Off: the unit stands still and moves by itself again.
    /// </summary>
    public void SetEnablePhysics(bool enable)
    {
        FindParts();
        physicsEnabled = enable;
        if (enable)
        {
            physicsTime = KNOCKBACK_TIME;
        }
        else
        {
            physicsBody.velocity = Vector3.zero;
            physicsBody.angularVelocity = Vector3.zero;
        }
    }

    private void UpdatePhysics()
    {
        if (!physicsEnabled)
            return;

        physicsTime -= Time.deltaTime;
        if (physicsTime <= 0f)
            SetEnablePhysics(false);
    }

    private void UpdateStatusState()
    {
        if (effector.IsFallen)
            ChangeState(State.Fall);
        else if (effector.IsStunned)
            ChangeState(State.Stun);
        else if (state == State.Stun || state == State.Fall)
            ChangeState(State.Idle);
    }

    /// <summary>
    /// Brings a dead unit back with hpRate percent of its HP (the Revive skill effect); units that
    /// cannot come back ignore it.
    /// </summary>
    public virtual void Revive(float hpRate)
    {
    }

    protected void Die()
    {
        if (isDead)
            return;

        OnDying();

        isDead = true;
        deathCount++;
        casting = false;
        target = null;
        targetForced = false;
        effector.Clear();
        SetEnablePhysics(false);
        ChangeState(State.Dead);
        ChangeFace(FaceSlot.FaceType.Dead, true, 0f);
        ShowParticle(Particle.ParticleType.ef_dead, 0f, 0f);

        deathUnnoticed = true;
    }

    /// <summary>Runs before the effects are cleared (achievements read them).</summary>
    protected virtual void OnDying()
    {
    }

    /// <summary>
    /// Game bookkeeping of the death, in the unit's next Update: a skill may still be going
    /// through the lists the dead leave.
    /// </summary>
    protected virtual void OnDead()
    {
    }

    /// <summary>
    /// Hides the body after a moment unless the unit came back meanwhile.
    /// </summary>
    protected IEnumerator HideAfterDeath(bool removeGauges)
    {
        int death = deathCount;
        yield return new WaitForSeconds(DEAD_HIDE_DELAY);

        if (!isDead || death != deathCount)
            yield break;

        if (removeGauges)
            RemoveGauges();
        gameObject.SetActive(false);
    }

    //------------------------------------------------------------------------------------------
    // Skills (driven by ItemGauge)
    //------------------------------------------------------------------------------------------

    /// <summary>
    /// Casting pose: the skill's motion (or the skill pose), its particle after its delay, and its
    /// sound. The unit does nothing else until PrepareRestartSkillCool.
    /// </summary>
    public void StartSkillAnimation()
    {
        if (skill == null || isDead)
            return;

        casting = true;
        if (!string.IsNullOrEmpty(skill.cMotion))
            PlayAnimation(skill.cMotion);
        else
            SetAnimationInteager(ANIM_SKILL);

        ShowParticle(skill.cMotionParticle, 0f, skill.cMotionParticleDelay);
        PlaySound(skill.cMotionSound, EnumClass.SoundChannel.Skill);
    }

    /// <summary>
    /// Makes the skill's projectile at the muzzle and lets it fly at the target (or straight ahead)
    /// when the casting time is over.
    /// </summary>
    public void ShootSkillProjectile()
    {
        if (skill == null || isDead)
            return;

        skill.ActivateProjectile();
        if (skill.cProjectile == null)
            return;

        GameCharacter enemy = IsValidTarget(target) ? target : FindTarget();
        Vector3 aim;
        if (enemy != null)
            aim = enemy.transform.position;
        else
            aim = transform.position + new Vector3(model.cEgoType == Character.EgoType.Hero ? 100f : -100f, 0f, 0f);

        skill.cProjectile.ReserveShoot(aim, Math.Max(skill.cCastingTime, PROJECTILE_RELEASE_DELAY));
    }

    /// <summary>
    /// The cast is over: back to the pose of the current state.
    /// </summary>
    public void PrepareRestartSkillCool()
    {
        casting = false;
        if (!isDead)
            SetAnimationInteager(AnimationOf(state));
    }

    //------------------------------------------------------------------------------------------
    // Presentation
    //------------------------------------------------------------------------------------------

    protected void ChangeState(State newState)
    {
        if (state == newState)
            return;

        state = newState;
        if (!casting)
            SetAnimationInteager(AnimationOf(state));
    }

    protected static int AnimationOf(State value)
    {
        switch (value)
        {
            case State.Move:
            case State.Travel:
                return ANIM_MOVE;
            case State.Attack:
                return ANIM_ATTACK;
            case State.Stun:
                return ANIM_STUN;
            case State.Fall:
                return ANIM_FALL;
            case State.Dead:
                return ANIM_DEAD;
        }
        return ANIM_IDLE;
    }

    public void SetAnimationSpeed(float speed)
    {
        if (animator != null)
            animator.speed = speed;
        if (weaponAnimator != null)
            weaponAnimator.SetSpeed(speed);
    }

    public void SetAnimationInteager(int value)
    {
        if (animator != null)
            animator.SetInteger("State", value);
        if (weaponAnimator != null)
            weaponAnimator.SetStateInteger(value);
    }

    public void PlayAnimation(string stateName)
    {
        if (animator != null)
            animator.Play(stateName);
        if (weaponAnimator != null)
            weaponAnimator.Play(stateName);
    }

    /// <summary>
    /// Shows a face; unless keep is set it goes back to normal after time seconds.
    /// </summary>
    public void ChangeFace(FaceSlot.FaceType type, bool keep, float time)
    {
        if (faceSlot == null)
            return;

        CancelInvoke("ResetFace");
        faceSlot.SetFace(type);
        if (!keep)
            Invoke("ResetFace", 0f < time ? time : 0.5f);
    }

    private void ResetFace()
    {
        if (!isDead && faceSlot != null)
            faceSlot.SetFace(FaceSlot.FaceType.Normal);
    }

    protected void ShowParticle(Particle.ParticleType type, float maintain, float delay)
    {
        if (type == Particle.ParticleType.None)
            return;

        ParticleManager particleManager = Singleton<ParticleManager>.instance;
        if (particleManager != null)
            particleManager.ShowParticle(this, type, maintain, delay);
    }

    protected static void PlaySound(EnumClass.EffectSound sound, EnumClass.SoundChannel channel)
    {
        if (sound == EnumClass.EffectSound.None)
            return;

        SoundManager soundManager = Singleton<SoundManager>.instance;
        if (soundManager != null)
            soundManager.PlaySound(sound, 1f, channel);
    }

    /// <summary>
    /// A prefab reference as a GameObject (a component stands for its object).
    /// </summary>
    protected static GameObject AsGameObject(UnityEngine.Object prefab)
    {
        GameObject gameObject = prefab as GameObject;
        if (gameObject != null)
            return gameObject;

        Component component = prefab as Component;
        return component != null ? component.gameObject : null;
    }
}
