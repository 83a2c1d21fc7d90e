/*
 * Keeps the buffs, debuffs and status effects running on one battle unit and applies its one-off
 * effects. Each lasting effect is stored as an ActiveEffect holding a begin, tick and end action,
 * and these actions change the public counters and rates or the owner's Stet. Add starts an effect
 * at once unless it has a delay, and Tick counts delays, tick intervals and remaining time down by
 * the frame's game time. Finish removes an effect and runs its end only if its begin ran, so each
 * begin is undone at most once. The owning GameCharacter reads the public fields and calls the
 * Activate methods when skills, weapons, potions or tiles take effect.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Buffs, debuffs and status effects of one GameCharacter (its cEffector): it applies skill
/// effects, on-hit equipment effects and potion or tile effects, keeps the lasting ones and takes
/// them back when they run out. Time counts in game time (GameTimer.cDeltaTime), so effects stand
/// still while the battle is paused.
/// <para/> Period of a skill effect: OnceImmediately starts now, OnceAffterSec after periodSecondX;
/// a lasting effect (stat change, stun, shield, ...) then lasts Effect.seconds (0 = to the end of the
/// stage). DuringSec lasts periodSecondX. DuringSecEach repeats an instant effect (damage, heal,
/// ...) every periodSecondX for periodSecondY seconds, or keeps a lasting one for periodSecondY.
/// </summary>
public class Effector
{
    /// <summary>
    /// One running effect: begin when its delay is over, tick every interval, end when time is up.
    /// </summary>
    private class ActiveEffect
    {
        /// <summary>
        /// CancelBuff and CancelDebuff use this to pick which effects to end (FinishAll).
        /// </summary>
        public SkillEffect.BuffType buffType;
        /// <summary>
        /// Seconds still to wait before begin runs; 0 or less when added starts it inside Add.
        /// </summary>
        public float delay;
        public float remain = -1f;      // below 0: until cleared
        /// <summary>
        /// Seconds between tick calls; with 0 the tick action never runs.
        /// </summary>
        public float interval;
        /// <summary>
        /// Counts down to the next tick; it starts at interval, so the first tick comes one
        /// interval after the start, not at once.
        /// </summary>
        public float tickRemain;
        /// <summary>
        /// Only a started effect has its end run, so an effect cancelled during its delay leaves
        /// nothing to undo.
        /// </summary>
        public bool started;
        public Action begin;
        public Action tick;
        public Action end;
    }

    /// <summary>
    /// The unit these effects act on; every stat, counter and gauge change goes to it.
    /// </summary>
    private readonly GameCharacter owner;
    /// <summary>
    /// Running effects in start order; begin, tick and end actions may remove entries while Tick
    /// walks it.
    /// </summary>
    private readonly List<ActiveEffect> effects = new List<ActiveEffect>();

    /// <summary>Above 0: the owner's projectiles pass through targets.</summary>
    public int throughProjectileCount;
    /// <summary>Percent by which the skill cooldown runs faster (negative: slower).</summary>
    public float skillCoolFastRate;
    /// <summary>Above 0 while fainted / frozen / hardened (stunned) or thrown down.</summary>
    public int faintingCount, freezeCount, hardenCount, fallCount;
    /// <summary>Percent of incoming normal-attack damage sent back to the attacker.</summary>
    public float reflectRate;
    /// <summary>Percent taken off incoming damage.</summary>
    public float reduceRate;
    /// <summary>Percent added to the owner's normal-attack damage.</summary>
    public float addDamageRate;
    /// <summary>Above 0: every normal attack strikes twice.</summary>
    public int repeatAttackCount;
    /// <summary>Extra strikes granted once (weapon effect), used up by the next attacks.</summary>
    public int pendingExtraAttacks;

    /// <summary>
    /// Shield effects begun and not yet ended; the gauge's shield mode ends only when this drops
    /// back to 0 or the shield is broken.
    /// </summary>
    private int shieldCount;

    /// <summary>
    /// The effector belongs to one character for its whole life; nothing here replaces the owner.
    /// </summary>
    public Effector(GameCharacter character)
    {
        owner = character;
    }

    public bool IsStunned
    {
        // Being thrown down (fallCount) is not a stun; IsFallen reports it on its own.
        get { return 0 < faintingCount || 0 < freezeCount || 0 < hardenCount; }
    }

    public bool IsFallen
    {
        get { return 0 < fallCount; }
    }

    /// <summary>
    /// Called every frame by the owner with game time.
    /// </summary>
    public void Tick(float deltaTime)
    {
        // With no running effect there is nothing to count down, but a shield broken by damage is
        // still checked.
        if (effects.Count == 0)
        {
            CheckShieldBroken();
            return;
        }

        // The walk uses a copy because an action can remove other effects (CancelBuff calls
        // FinishAll) or clear the list; entries already gone are skipped.
        foreach (ActiveEffect effect in effects.ToArray())
        {
            if (!effects.Contains(effect))
                continue;

            // A waiting effect only loses delay time; it begins on the frame its delay reaches 0
            // and then also ticks and counts down on that same frame.
            if (!effect.started)
            {
                effect.delay -= deltaTime;
                if (0f < effect.delay)
                    continue;
                Start(effect);
                // The begin action may have removed this effect (or cleared all of them), so it is
                // checked again before going on.
                if (!effects.Contains(effect))
                    continue;
            }

            if (effect.tick != null && 0f < effect.interval)
            {
                effect.tickRemain -= deltaTime;
                // The loop catches up when a frame is longer than the interval: interval 1,
                // tickRemain 0.2 and deltaTime 1.5 give -1.3, then a tick at -0.3 and another at
                // 0.7, so two ticks. The Contains check stops it if a tick ended the effect.
                while (effect.tickRemain <= 0f && effects.Contains(effect))
                {
                    effect.tickRemain += effect.interval;
                    effect.tick();
                }
            }

            // A remain below 0 never counts down; such an effect lasts until Finish is called by
            // Clear or a cancel.
            if (0f <= effect.remain && effects.Contains(effect))
            {
                effect.remain -= deltaTime;
                // Ticks run before this check, so a repeating effect that ends on the same frame
                // as a tick still gets that tick.
                if (effect.remain <= 0f)
                    Finish(effect);
            }
        }

        // A shield broken by damage this frame ends shield mode even though its effect keeps
        // running to its time.
        CheckShieldBroken();
    }

    /// <summary>
    /// Ends every running effect (death, revival).
    /// </summary>
    public void Clear()
    {
        // Finish runs each end action, so every counter, rate and stat change made by a begin is
        // undone in the same pass.
        foreach (ActiveEffect effect in effects.ToArray())
            Finish(effect);

        // Extra strikes are plain counts, not running effects, so the loop above does not reset
        // them.
        pendingExtraAttacks = 0;
    }

    //------------------------------------------------------------------------------------------
    // Skill effects
    //------------------------------------------------------------------------------------------

    public void ActivateSkillEffect(SkillEffect se)
    {
        if (se == null || owner == null || owner.cModel == null)
            return;

        // A golem is placed by the skill itself.
        if (se.effectType == SkillEffect.EffectType.SummonGolem)
            return;

        // Only Revive works on the dead, and only on them.
        if (owner.cIsDead != (se.effectType == SkillEffect.EffectType.Revive))
            return;

        // The particle and sound play once when the skill lands, even when the change itself comes
        // later or repeats.
        ShowFeedback(se.targetParticle, se.targetEffectSound);

        if (IsInstant(se.effectType))
        {
            // The lambda reads se each time it runs, so delayed and repeated applications use the
            // caster and values as they are then.
            Action apply = () => ApplyInstant(se);
            if (se.periodType == SkillEffect.PeriodType.OnceAffterSec && 0f < se.periodSecondX)
            {
                // remain 0 with a delay makes a one-shot: Tick begins it when the delay is over
                // and finishes it on that same frame.
                Add(new ActiveEffect { buffType = se.buffType, delay = se.periodSecondX, begin = apply, remain = 0f });
            }
            else if (se.periodType == SkillEffect.PeriodType.DuringSecEach && 0f < se.periodSecondX && 0f < se.periodSecondY)
            {
                // The first application is immediate; the repeats come every periodSecondX. With X
                // 1 and Y 3 it lands now and about once a second until the 3 seconds are over.
                apply();
                Add(new ActiveEffect { buffType = se.buffType, interval = se.periodSecondX, tickRemain = se.periodSecondX, tick = apply, remain = se.periodSecondY });
            }
            else
            {
                // Any other period, or a period with a zero time, applies once at once and keeps
                // nothing.
                apply();
            }
            return;
        }

        Action begin, end;
        // Types that are neither instant nor lasting (MakeLasting returns false) do nothing beyond
        // the feedback already shown.
        if (!MakeLasting(se, out begin, out end))
            return;

        float delay = 0f;
        float duration;
        switch (se.periodType)
        {
            case SkillEffect.PeriodType.OnceAffterSec:
                // Only this period waits: with X 2 and seconds 5 the change begins after 2 s and
                // ends 5 s after that, because remain counts only once begun.
                delay = se.periodSecondX;
                duration = se.seconds;
                break;
            case SkillEffect.PeriodType.DuringSec:
                // A DuringSec effect without a period time falls back to Effect.seconds.
                duration = 0f < se.periodSecondX ? se.periodSecondX : se.seconds;
                break;
            case SkillEffect.PeriodType.DuringSecEach:
                duration = 0f < se.periodSecondY ? se.periodSecondY : se.seconds;
                break;
            default:
                duration = se.seconds;
                break;
        }

        // A duration of 0 or less becomes -1, so the change lasts until cleared and does not start
        // and end at once in Add.
        Add(new ActiveEffect { buffType = se.buffType, delay = delay, remain = 0f < duration ? duration : -1f, begin = begin, end = end });
    }

    /// <summary>
    /// Instant types change something once per application and have nothing to undo; everything
    /// else goes through MakeLasting.
    /// </summary>
    private static bool IsInstant(SkillEffect.EffectType type)
    {
        switch (type)
        {
            case SkillEffect.EffectType.PhysicalAttack:
            case SkillEffect.EffectType.MagicalAttack:
            case SkillEffect.EffectType.ShieldAttack:
            case SkillEffect.EffectType.Die:
            case SkillEffect.EffectType.Push:
            case SkillEffect.EffectType.RecoverHP:
            case SkillEffect.EffectType.Revive:
            case SkillEffect.EffectType.CancelBuff:
            case SkillEffect.EffectType.CancelDebuff:
            case SkillEffect.EffectType.FastSkillCool:
                return true;
        }
        return false;
    }

    private void ApplyInstant(SkillEffect se)
    {
        // The caster can be null; the damage paths then deal 0 base damage and knockback falls
        // back to the owner's side.
        GameCharacter caster = se.cOwner;
        // rateD is the share of an attack split over several targets; 0 means not split.
        float percent = se.rateD != 0f ? se.rateD : se.rate;

        switch (se.effectType)
        {
            case SkillEffect.EffectType.PhysicalAttack:
                // Skill attacks use no attack bonus; only ShieldAttack passes one.
                DealSkillDamage(caster, Character.DealType.Physical, percent, 0f);
                break;
            case SkillEffect.EffectType.MagicalAttack:
                DealSkillDamage(caster, Character.DealType.Magical, percent, 0f);
                break;
            case SkillEffect.EffectType.ShieldAttack:
                // The caster's shield adds to the blow.
                float shield = 0f;
                if (caster != null && caster.cHpGauge != null)
                    shield = caster.cHpGauge.cShieldCurHP;
                DealSkillDamage(caster, caster != null && caster.cModel != null ? caster.cModel.cDealType : Character.DealType.Physical, percent, shield);
                break;
            case SkillEffect.EffectType.Die:
                // A probability of 0 or less makes the effect always happen; above that it is a
                // roll.
                if (se.probability <= 0 || CommonMath.RandomIsUnderProbability(se.probability))
                {
                    owner.RecordAttacker(caster);
                    // Current HP plus the shield is dealt, so the blow goes through any shield.
                    owner.SetDirectDamage(owner.cHpGauge == null ? 0f : owner.cHpGauge.cCurHP + owner.cHpGauge.cShieldCurHP, true);
                }
                break;
            case SkillEffect.EffectType.Push:
                owner.Knockback(AwayFrom(caster), se.distance);
                break;
            case SkillEffect.EffectType.RecoverHP:
                // value wins when above 0; otherwise rate percent of max HP, e.g. MaxHP 800 and
                // rate 25 heal 200.
                owner.Heal(0f < se.value ? se.value : MaxHP() * se.rate * 0.01f);
                break;
            case SkillEffect.EffectType.Revive:
                // Without a rate the unit comes back at 100.
                owner.Revive(0f < se.rate ? se.rate : 100f);
                break;
            case SkillEffect.EffectType.CancelBuff:
                FinishAll(SkillEffect.BuffType.Buff);
                break;
            case SkillEffect.EffectType.CancelDebuff:
                FinishAll(SkillEffect.BuffType.Debuff);
                break;
            case SkillEffect.EffectType.FastSkillCool:
                // Takes rate percent off the cooldown still to run.
                if (owner.cItemGauge != null)
                    owner.cItemGauge.cFillValue = Math.Max(0f, owner.cItemGauge.cFillValue - se.rate * 0.01f);
                break;
        }
    }

    /// <summary>
    /// Damage = the caster's Attack * percent / 100 (+ bonus), lowered by the owner's defence of
    /// that kind, by its armor (which may avoid skills) and by damage-reduction buffs.
    /// </summary>
    private void DealSkillDamage(GameCharacter caster, Character.DealType dealType, float percent, float bonus)
    {
        // Attack is the caster's current stat, buffs included, read when the damage is dealt.
        float attack = 0f;
        if (caster != null && caster.cModel != null)
            attack = caster.cModel.cStet.GetValue(Stet.StetType.Attack);

        // With Attack 200, percent 150 and no bonus this gives 300 before defence, armor and
        // damage reduction.
        float damage = attack * percent * 0.01f + bonus;
        damage = owner.ApplyDefence(damage, dealType);

        if (owner.cArmor != null && caster != null)
            damage += owner.cArmor.AdjustDamage(caster, damage, true);

        damage = ReduceIncomingDamage(damage);

        // The caster is recorded before the damage, on every path here that deals damage on its
        // behalf.
        owner.RecordAttacker(caster);
        owner.SetDirectDamage(damage, true);
    }

    private bool MakeLasting(SkillEffect se, out Action begin, out Action end)
    {
        // Everything the actions need is copied to locals when the skill lands, so end takes back
        // the same amount that begin applied.
        Stet stet = owner.cModel.cStet;
        Stet.StetType stetType = se.stetType;
        float value = se.value;
        float rate = se.rate;
        begin = null;
        end = null;

        switch (se.effectType)
        {
            case SkillEffect.EffectType.UpStetValue:
                begin = () => stet.AdjustStetValue(stetType, value);
                // Each end is the exact opposite of its begin; overlapping effects of one kind add
                // up and come off one by one.
                end = () => stet.AdjustStetValue(stetType, -value);
                break;
            case SkillEffect.EffectType.UpStetRate:
                begin = () => stet.AdjustStetRate(stetType, rate);
                end = () => stet.AdjustStetRate(stetType, -rate);
                break;
            case SkillEffect.EffectType.DownStetValue:
                begin = () => stet.AdjustStetValue(stetType, -value);
                end = () => stet.AdjustStetValue(stetType, value);
                break;
            case SkillEffect.EffectType.DownStetRate:
                begin = () => stet.AdjustStetRate(stetType, -rate);
                end = () => stet.AdjustStetRate(stetType, rate);
                break;
            case SkillEffect.EffectType.MakeShort:
                begin = () => stet.AdjustStetRate(Stet.StetType.AttackSpeed, rate);
                end = () => stet.AdjustStetRate(Stet.StetType.AttackSpeed, -rate);
                break;
            case SkillEffect.EffectType.FastMove:
                begin = () => stet.AdjustStetRate(Stet.StetType.MoveSpeed, rate);
                end = () => stet.AdjustStetRate(Stet.StetType.MoveSpeed, -rate);
                break;
            case SkillEffect.EffectType.SlowMove:
                begin = () => stet.AdjustStetRate(Stet.StetType.MoveSpeed, -rate);
                end = () => stet.AdjustStetRate(Stet.StetType.MoveSpeed, rate);
                break;
            case SkillEffect.EffectType.FastCool:
                begin = () => skillCoolFastRate += rate;
                end = () => skillCoolFastRate -= rate;
                break;
            case SkillEffect.EffectType.SlowCool:
                begin = () => skillCoolFastRate -= rate;
                end = () => skillCoolFastRate += rate;
                break;
            case SkillEffect.EffectType.Reflect:
                begin = () => reflectRate += rate;
                end = () => reflectRate -= rate;
                break;
            case SkillEffect.EffectType.ReduceDamage:
                begin = () => reduceRate += rate;
                end = () => reduceRate -= rate;
                break;
            case SkillEffect.EffectType.AddDamage:
                begin = () => addDamageRate += rate;
                end = () => addDamageRate -= rate;
                break;
            case SkillEffect.EffectType.RepeatAttack:
                // Counters rather than flags, so two overlapping effects of one kind keep it on
                // until both have ended.
                begin = () => repeatAttackCount++;
                end = () => repeatAttackCount--;
                break;
            case SkillEffect.EffectType.ThroghProjectile:
                begin = () => throughProjectileCount++;
                end = () => throughProjectileCount--;
                break;
            case SkillEffect.EffectType.Faint:
                begin = () => faintingCount++;
                end = () => faintingCount--;
                break;
            case SkillEffect.EffectType.Freeze:
                begin = () => freezeCount++;
                end = () => freezeCount--;
                break;
            case SkillEffect.EffectType.ThrowDown:
                begin = () => fallCount++;
                end = () => fallCount--;
                break;
            case SkillEffect.EffectType.Concentrating:
                begin = () => SetConcentrating(true);
                end = () => SetConcentrating(false);
                break;
            case SkillEffect.EffectType.Shield:
                // The amount is fixed when the skill lands: value if above 0, else rate percent of
                // the max HP at that time.
                float amount = 0f < value ? value : MaxHP() * rate * 0.01f;
                begin = () => StartShield(amount);
                // All shields share one gauge, so ending is counted in EndShield rather than
                // undone per effect.
                end = EndShield;
                break;
            default:
                return false;
        }
        return true;
    }

    /// <summary>
    /// A taunt: the enemies of the owner's lane attack the owner while it lasts.
    /// </summary>
    private void SetConcentrating(bool on)
    {
        if (PlayManager.SP == null)
            return;

        bool isHero = owner.cModel.cEgoType == Character.EgoType.Hero;
        // The current holder is read before any change, for the check when turning off.
        GameCharacter current = isHero ? PlayManager.SP.cConcentratingHero : PlayManager.SP.cConcentratingMonster;

        if (on)
        {
            if (isHero) PlayManager.SP.cConcentratingHero = owner;
            else PlayManager.SP.cConcentratingMonster = owner;
        }
        else if (current == owner)
        {
            if (isHero) PlayManager.SP.cConcentratingHero = null;
            else PlayManager.SP.cConcentratingMonster = null;
        }
    }

    private void StartShield(float amount)
    {
        // A missing gauge or an amount of 0 or less starts no shield and is not counted.
        if (owner.cHpGauge == null || amount <= 0f)
            return;

        shieldCount++;
        owner.cHpGauge.StartShieldMode(amount);
        PlaySound(EnumClass.EffectSound.ch_shield);
    }

    private void EndShield()
    {
        // A shield already broken set the count to 0, so its later end does nothing.
        if (shieldCount <= 0)
            return;

        shieldCount--;
        if (shieldCount == 0 && owner.cHpGauge != null)
            owner.cHpGauge.EndShieldMode();
    }

    private void CheckShieldBroken()
    {
        // Broken means the gauge's shield HP is 0 or less; every running shield is then dropped at
        // once.
        if (0 < shieldCount && owner.cHpGauge != null && owner.cHpGauge.cShieldCurHP <= 0f)
        {
            shieldCount = 0;
            owner.cHpGauge.EndShieldMode();
        }
    }

    //------------------------------------------------------------------------------------------
    // Equipment effects (on a hit)
    //------------------------------------------------------------------------------------------

    /// <summary>
    /// Called on the effector of the weapon's target (RepeatedlyAttack: of the weapon's owner).
    /// Returns whether the effect took place; the rolls use the effect's probability.
    /// </summary>
    public bool ActivateEquipEffect(EquipEffect ee)
    {
        if (ee == null || owner == null || owner.cModel == null || owner.cIsDead)
            return false;

        switch (ee.effectType)
        {
            // FreezeTarget, RepeatedlyAttack, PushTarget and DeadlyAttack need a successful roll,
            // so a probability of 0 never fires; HardenTarget and the two delay types fire always
            // when the probability is 0 or less.
            case EquipEffect.EffectType.FreezeTarget:
                if (!CommonMath.RandomIsUnderProbability(ee.probability))
                    return false;
                // AddTimed with 0 seconds makes the freeze last until cleared.
                AddTimed(SkillEffect.BuffType.Debuff, ee.seconds, () => freezeCount++, () => freezeCount--);
                return true;

            case EquipEffect.EffectType.RepeatedlyAttack:
                if (!CommonMath.RandomIsUnderProbability(ee.probability))
                    return false;
                // The count grows on the effector this is called on, and attacks use it up later.
                pendingExtraAttacks++;
                return true;

            case EquipEffect.EffectType.HardenTarget:
                if (0 < ee.probability && !CommonMath.RandomIsUnderProbability(ee.probability))
                    return false;
                AddTimed(SkillEffect.BuffType.Debuff, ee.seconds, () => hardenCount++, () => hardenCount--);
                return true;

            case EquipEffect.EffectType.IncreaseTargetCool:
            case EquipEffect.EffectType.IncreaseTargetCasting:
                // Both put the target's next skill off by the given seconds.
                if (0 < ee.probability && !CommonMath.RandomIsUnderProbability(ee.probability))
                    return false;
                return DelaySkill(ee.seconds);

            case EquipEffect.EffectType.PushTarget:
                if (!CommonMath.RandomIsUnderProbability(ee.probability))
                    return false;
                // The weapon's owner is the source, so the target is pushed away from it along x.
                owner.Knockback(AwayFrom(ee.cOwner), ee.distance);
                return true;

            case EquipEffect.EffectType.DeadlyAttack:
                // A blow worth rate percent of the target's max HP.
                if (!CommonMath.RandomIsUnderProbability(ee.probability))
                    return false;
                owner.RecordAttacker(ee.cOwner);
                // Max HP is the target's own, and the blow skips defence and armor: MaxHP 1000 and
                // rate 10 deal 100.
                owner.SetDirectDamage(MaxHP() * ee.rate * 0.01f, true);
                return true;
        }
        return false;
    }

    private bool DelaySkill(float seconds)
    {
        ItemGauge gauge = owner.cItemGauge;
        Skill skill = owner.cSkill;
        // Without a gauge, a skill or a positive cooldown nothing can be delayed, and false is
        // returned.
        if (gauge == null || skill == null || skill.cCoolTime <= 0f || seconds <= 0f)
            return false;

        // The fill is the part of the cooldown still to run: cooldown 10 s, 2 s added and fill 0.5
        // make 0.7, and it never goes past 1.
        gauge.cFillValue = Math.Min(1f, gauge.cFillValue + seconds / skill.cCoolTime);
        return true;
    }

    //------------------------------------------------------------------------------------------
    // Potion and tile effects
    //------------------------------------------------------------------------------------------

    /// <summary>
    /// Heal or damage = value, or rate percent of max HP when value is 0; the other effects last
    /// Effect.seconds (0 = to the end of the stage).
    /// </summary>
    public void ActivatePosionEffect(PosionEffect pe)
    {
        if (pe == null || owner == null || owner.cModel == null || owner.cIsDead)
            return;

        ShowFeedback(pe.targetParticle, pe.targetEffectSound);

        Stet stet = owner.cModel.cStet;
        float rate = pe.rate;
        // The amount is worked out before the switch; only RecoverHP and Damage use it.
        float amount = 0f < pe.value ? pe.value : MaxHP() * rate * 0.01f;

        switch (pe.effectType)
        {
            case PosionEffect.EffectType.RecoverHP:
                owner.Heal(amount);
                break;
            case PosionEffect.EffectType.Damage:
                owner.SetDirectDamage(amount, true);
                break;
            case PosionEffect.EffectType.FastCool:
                AddTimed(SkillEffect.BuffType.Buff, pe.seconds, () => skillCoolFastRate += rate, () => skillCoolFastRate -= rate);
                break;
            case PosionEffect.EffectType.SlowCool:
                AddTimed(SkillEffect.BuffType.Debuff, pe.seconds, () => skillCoolFastRate -= rate, () => skillCoolFastRate += rate);
                break;
            case PosionEffect.EffectType.FastMove:
                AddTimed(SkillEffect.BuffType.Buff, pe.seconds, () => stet.AdjustStetRate(Stet.StetType.MoveSpeed, rate), () => stet.AdjustStetRate(Stet.StetType.MoveSpeed, -rate));
                break;
            case PosionEffect.EffectType.SlowMove:
                AddTimed(SkillEffect.BuffType.Debuff, pe.seconds, () => stet.AdjustStetRate(Stet.StetType.MoveSpeed, -rate), () => stet.AdjustStetRate(Stet.StetType.MoveSpeed, rate));
                break;
            case PosionEffect.EffectType.Avoid:
                // Avoid is added as a flat stat value, taken from value when set, else from rate.
                float avoid = 0f < pe.value ? pe.value : rate;
                AddTimed(SkillEffect.BuffType.Buff, pe.seconds, () => stet.AdjustStetValue(Stet.StetType.Avoid, avoid), () => stet.AdjustStetValue(Stet.StetType.Avoid, -avoid));
                break;
        }
    }

    //------------------------------------------------------------------------------------------
    // Used by GameCharacter
    //------------------------------------------------------------------------------------------

    /// <summary>
    /// Damage after damage-reduction buffs.
    /// </summary>
    public float ReduceIncomingDamage(float damage)
    {
        if (reduceRate <= 0f)
            return damage;

        // The factor is clamped at 0: with damage 100, reduceRate 30 gives 70, and 120 gives 0
        // rather than a negative hit.
        return damage * Math.Max(0f, 1f - reduceRate * 0.01f);
    }

    //------------------------------------------------------------------------------------------

    private void AddTimed(SkillEffect.BuffType buffType, float seconds, Action begin, Action end)
    {
        // Seconds of 0 or less give -1, which lasts until cleared rather than ending at once.
        Add(new ActiveEffect { buffType = buffType, remain = 0f < seconds ? seconds : -1f, begin = begin, end = end });
    }

    private void Add(ActiveEffect effect)
    {
        effects.Add(effect);
        // An effect without a delay begins within this call; one with remain exactly 0 also ends
        // here, so it leaves nothing in the list.
        if (effect.delay <= 0f)
        {
            Start(effect);
            if (effect.remain == 0f)
                Finish(effect);
        }
    }

    private void Start(ActiveEffect effect)
    {
        effect.started = true;
        if (effect.begin != null)
            effect.begin();
    }

    private void Finish(ActiveEffect effect)
    {
        // Remove fails for an effect already finished, so a second Finish does nothing and its end
        // never runs twice.
        if (!effects.Remove(effect))
            return;

        if (effect.started && effect.end != null)
            effect.end();
    }

    private void FinishAll(SkillEffect.BuffType buffType)
    {
        // A copy again, because Finish removes from the list being walked.
        foreach (ActiveEffect effect in effects.ToArray())
        {
            if (effect.buffType == buffType)
                Finish(effect);
        }
    }

    private float MaxHP()
    {
        // The current stat as Stet reports it, so a MaxHP change running at that time counts.
        return owner.cModel.cStet.GetValue(Stet.StetType.MaxHP);
    }

    /// <summary>
    /// Direction along x from the source to the owner (heroes are pushed back to -x, monsters to +x
    /// when there is no source).
    /// </summary>
    private Vector3 AwayFrom(GameCharacter source)
    {
        float direction;
        // With equal x there is no direction to take, so the side rule below is used: owner at x 5
        // and source at x 3 give +1.
        if (source != null && source.transform.position.x != owner.transform.position.x)
            direction = owner.transform.position.x > source.transform.position.x ? 1f : -1f;
        else
            direction = owner.cModel.cEgoType == Character.EgoType.Hero ? -1f : 1f;

        return new Vector3(direction, 0f, 0f);
    }

    private void ShowFeedback(Particle.ParticleType particle, EnumClass.EffectSound sound)
    {
        if (particle != Particle.ParticleType.None)
        {
            // Particle and sound managers may be missing; feedback is then skipped and the effect
            // still applies.
            ParticleManager particleManager = Singleton<ParticleManager>.instance;
            if (particleManager != null)
                particleManager.ShowParticle(owner, particle);
        }
        PlaySound(sound);
    }

    private static void PlaySound(EnumClass.EffectSound sound)
    {
        // None means no sound, so nothing is played.
        if (sound == EnumClass.EffectSound.None)
            return;

        SoundManager soundManager = Singleton<SoundManager>.instance;
        if (soundManager != null)
            soundManager.PlaySound(sound, 1f, EnumClass.SoundChannel.Nomal);
    }
}
