using System.Collections;
using UnityEngine;

/// <summary>
/// A hero in its lane: walks forward (+x) to meet the monsters of its lane and fights them on its
/// own, waits when it is far ahead of the rear-most hero, picks up items of its class, levels up
/// on kills, and can be revived.
/// </summary>
public class GameHero : GameCharacter
{
    /// <summary>The item picked up in this stage (shown on the result screen).</summary>
    public Item acquiredItem;

    private float waitRemain;

    /// <summary>
    /// Called once by the stage set-up, before PlayManager.RegisterLiveHero.
    /// </summary>
    public void Setup(Hero hero, int lane, Weapon newWeapon, Armor newArmor, Skill newSkill)
    {
        SetupBase(hero, lane, "Hero", newWeapon, newArmor, newSkill, null);
        MakeGauges(1, GaugeView.ItemGaugeType.Right);
    }

    /// <summary>
    /// Heads for the target when there is one (also backwards), else advances, except that a hero
    /// more than PlayManager.waitColleagueDistance ahead of the rear-most hero waits
    /// waitColleagueTime seconds for the others.
    /// </summary>
    protected override bool UpdateMove(GameCharacter enemy, float deltaTime)
    {
        if (0f < waitRemain)
        {
            waitRemain -= deltaTime;
            return false;
        }

        float direction = 1f;
        if (enemy != null)
        {
            if (enemy.transform.position.x < transform.position.x)
                direction = -1f;
        }
        else if (PlayManager.SP != null)
        {
            GameCharacter rearHero = PlayManager.SP.GetLeftEndHero();
            if (rearHero != null && rearHero != this
                && PlayManager.SP.waitColleagueDistance < transform.position.x - rearHero.transform.position.x)
            {
                waitRemain = PlayManager.SP.waitColleagueTime;
                return false;
            }
        }

        float step = MoveSpeed() * deltaTime;
        if (step <= 0f)
            return false;

        transform.position += new Vector3(direction * step, 0f, 0f);
        return true;
    }

    protected override void OnDead()
    {
        PlaySound(EnumClass.EffectSound.ch_hero_down, EnumClass.SoundChannel.Nomal);
        if (PlayManager.SP != null)
            PlayManager.SP.DeleteLiveCharacter(this);
        StartCoroutine(HideAfterDeath(false));
    }

    /// <summary>
    /// A dead hero shows up again at the start of its lane with the revive effect; it comes back
    /// to life with ReserveRevive.
    /// </summary>
    public void PrepareRevive()
    {
        if (!isDead)
            return;

        // A body still waiting to be hidden stays.
        deathCount++;
        gameObject.SetActive(true);
        if (PlayManager.SP != null)
            transform.position = PlayManager.SP.GetHeroStartPosition(lineIndex);
        SetAnimationSpeed(1f);
        ShowParticle(Particle.ParticleType.ef_buff_revive, 0f, 0f);
    }

    /// <summary>
    /// Revives with full HP after PlayManager.characterReviveTime seconds. startMovement: fight on
    /// right away (false: stand until StartMovement).
    /// </summary>
    public void ReserveRevive(bool startMovement)
    {
        if (!isDead)
            return;

        StartCoroutine(ReviveAfterDelay(100f, startMovement));
    }

    private IEnumerator ReviveAfterDelay(float hpRate, bool startMovement)
    {
        float delay = PlayManager.SP != null ? PlayManager.SP.characterReviveTime : 0f;
        yield return new WaitForSeconds(delay);

        ReviveWithHP(hpRate, startMovement);
    }

    /// <summary>
    /// The Revive skill effect: back at the lane start with hpRate percent of HP, after the same
    /// delay (the skill is still going through the list of dead heroes at this point).
    /// </summary>
    public override void Revive(float hpRate)
    {
        if (!isDead)
            return;

        PrepareRevive();
        StartCoroutine(ReviveAfterDelay(hpRate, true));
    }

    /// <summary>
    /// Live again: new HP bar, registered in its lane (which becomes selectable again) and counted
    /// as a live hero again.
    /// </summary>
    private void ReviveWithHP(float hpRate, bool startMovement)
    {
        if (!isDead || PlayManager.SP == null)
            return;

        gameObject.SetActive(true);
        isDead = false;
        casting = false;
        effector.Clear();
        ChangeState(State.Idle);
        ChangeFace(FaceSlot.FaceType.Normal, true, 0f);

        MakeGauges(1, GaugeView.ItemGaugeType.Right);
        if (hpGauge != null && hpRate < 100f)
            hpGauge.SubHP(MaxHP * (1f - hpRate * 0.01f));

        PlayManager.SP.RegisterLiveHero(this);
        PlayManager.SP.cHeroCount = PlayManager.SP.cHeroCount + 1;

        if (startMovement)
            StartMovement();
    }

    /// <summary>
    /// After a level-up: full HP at the new maximum.
    /// </summary>
    public void RecoverHpForLevelUp()
    {
        if (hpGauge != null && !isDead)
            hpGauge.ResetForLevelUp(MaxHP);
    }

    /// <summary>
    /// Takes a weapon, armor or skill of its class that a monster dropped: replaces the one in use,
    /// moves the equipment bonuses over, refreshes the skill icon and, in the normal play mode,
    /// records the item's keyword in the hero's saved data.
    /// </summary>
    public void AcquireItem(Item item)
    {
        if (item == null)
            return;

        // Bonuses come off the old set first: cooldown cuts work on whichever skill is in use.
        if (weapon != null)
            weapon.RestoreOwnerStet();
        if (armor != null)
            armor.RestoreOwnerStet();

        switch (item.cItemType)
        {
            case Item.ItemType.Weapon:
                weapon = item as Weapon;
                break;
            case Item.ItemType.Armor:
                armor = item as Armor;
                break;
            case Item.ItemType.Skill:
                skill = item as Skill;
                if (skill != null)
                {
                    skill.cOwner = this;
                    skill.InitSkillEffects();
                }
                break;
        }

        item.cOwner = this;
        item.ChangeOwner(this);

        if (weapon != null)
        {
            weapon.cOwner = this;
            weapon.InitEquipEffects();
        }
        if (armor != null)
        {
            armor.cOwner = this;
            armor.InitEquipEffects();
        }

        UpdateWeaponModel();
        if (itemGauge != null)
            itemGauge.ResetLinkedCharacterItem();

        acquiredItem = item;
        SaveItemKeyword(item);
    }

    private void SaveItemKeyword(Item item)
    {
        ModeManager modeManager = Singleton<ModeManager>.instance;
        if (modeManager == null || modeManager.CurrentMode != Mode.Normal)
            return;

        HeroData heroData = DataBank.GetHeroData(((Hero)model).cClassType);
        if (heroData == null)
            return;

        if (item.cItemType == Item.ItemType.Weapon)
            heroData.cWeapon = item.keyword;
        else if (item.cItemType == Item.ItemType.Armor)
            heroData.cArmor = item.keyword;
        else if (item.cItemType == Item.ItemType.Skill)
            heroData.cSkill = item.keyword;
    }
}
