/// <summary>
/// 장비
/// </summary>
using System;
using System.Collections.Generic;
using UnityEngine;

/// <para>무기, 방어구 클래스 부모 클래스</para>
public class Equipment : Item
{
    // 장비 효과 종류

    public static List<string> initialEffectNames = new List<string>
	{
		"IncreaseStetValue", 
		"IncreaseStetRate", 
		"DecreaseSkillCool"
	};

	/// <summary>
	/// Names of effect types that Weapon keeps in its offence list; a type counts as offensive only
	/// if its name appears here exactly.
	/// </summary>
	public static List<string> offenceEffectNames = new List<string>
	{
		"FreezeTarget", 
		"PushTarget", 
		"RepeatedlyAttack", 
		"DamageAddition", 
		"DeadlyAttack", 
		"HardenTarget", 
		"IncreaseTargetCool",
		"IncreaseTargetCasting",
		"Bloodsucking"
	};

	/// <summary>
	/// Names of effect types that Armor keeps in its defence list. Types in neither list, such as
	/// RecoverAddition, are held only in equipEffectList.
	/// </summary>
	public static List<string> diffenceEffectNames = new List<string>
	{
		"ReflectDamage", 
		"ReduceDamage", 
		"AvoidProjectile", 
		"AvoidSkill",
		"SummonSpirit"
	};

    /// <summary>
    /// Refers to the same list object as the EquipmentInfo passed in, so changes made here, such as
    /// setting effect owners, show through that info too.
    /// </summary>
    protected List<EquipEffect> equipEffectList; //장비 효과 리스트
    /// <summary>
    /// Created on the first SummonSpirit effect in InitEquipEffects and reused afterwards; it is
    /// null when there is no such effect.
    /// </summary>
    protected GameSpirit spirit = null;

    public UnityEngine.Object prefab = null;
    public UnityEngine.Object projectilePrefab = null;

    /// <param name="equipInfo">장비 정보 객체</param>
    public Equipment(EquipmentInfo equipInfo)
    {
        keyword = equipInfo.keyword;

        itemType = equipInfo.itemType;
        usableClass = equipInfo.usableClass;
        profileSprite = equipInfo.profileSprite;
        equipEffectList = equipInfo.cEquipEffectList;
        prefab = equipInfo.prefab;
        projectilePrefab = equipInfo.projectilePrefab;
    }

    public List<EquipEffect> cEquipEffectList
    {
        get { return equipEffectList; }
    }

    public GameSpirit cSpirit
    {
        get { return spirit; }
    }

    /// <summary>
    /// Applies the passive effects to owner, which must be set first: flat and percent stat boosts,
    /// a cooldown cut, and creation of the spirit. RestoreOwnerStet undoes the stat and cooldown
    /// parts, so the two calls should be paired; calling this twice without it applies the boosts
    /// twice.
    /// </summary>
    public void InitEquipEffects()
    {
        foreach (EquipEffect _effect in equipEffectList)
        {
            _effect.cOwner = owner;
            _effect.sprite = profileSprite;

            if (_effect.effectType == EquipEffect.EffectType.IncreaseStetValue)
            {
                owner.cModel.cStet.AdjustStetValue(_effect.stetType, _effect.value);
            }
            else if (_effect.effectType == EquipEffect.EffectType.IncreaseStetRate)
            {
                owner.cModel.cStet.AdjustStetRate(_effect.stetType, _effect.rate);
            }
            else if (_effect.effectType == EquipEffect.EffectType.DecreaseSkillCool)
			{
				// A character without a skill gets no cooldown change.
				if (owner.cSkill != null)
					owner.cSkill.cCoolTime -= _effect.decrease;
			}
            else if (_effect.effectType == EquipEffect.EffectType.SummonSpirit)
            {
                if (_effect.spiritPrefab == null)
                    continue;

                if (spirit == null)
                {
                    // The spirit is created once, parked far off at x = -1000 and deactivated.
                    // Armor.ActivateEffect later moves it beside the owner and activates it.
                    GameObject spiritPrebafObj = UnityEngine.Object.Instantiate(_effect.spiritPrefab) as GameObject;
                    spiritPrebafObj.transform.position = new Vector3(-1000, 0, 0);

                    spirit = spiritPrebafObj.GetComponent<GameSpirit>();
                    spirit.cEffect = _effect;

                    spirit.gameObject.SetActive(false);
                }

                // Owner and initialization are redone on every call, even when the spirit already
                // exists.
                spirit.cOwner = owner;
                spirit.Initialize();
            }
        }
    }

    /// <summary>
    /// Reverses InitEquipEffects by applying the same amounts negated, so a +5 value boost becomes
    /// -5. It must run against the same owner and effect values, or the stats drift. The spirit is
    /// left as it is.
    /// </summary>
    public void RestoreOwnerStet()
    {
        foreach (EquipEffect _effect in equipEffectList)
        {
            if (_effect.effectType == EquipEffect.EffectType.IncreaseStetValue)
                owner.cModel.cStet.AdjustStetValue(_effect.stetType, _effect.value * (-1));
            else if (_effect.effectType == EquipEffect.EffectType.IncreaseStetRate)
                owner.cModel.cStet.AdjustStetRate(_effect.stetType, _effect.rate * (-1));
            else if (_effect.effectType == EquipEffect.EffectType.DecreaseSkillCool)
            {
                if (owner.cSkill != null)
                    owner.cSkill.cCoolTime += _effect.decrease;
            }
        }
    }
}

/// <summary>
/// 장비 정보
/// </summary>
[Serializable]
public class EquipmentInfo : ItemInfo
{
    public UnityEngine.Object prefab = null;
    public UnityEngine.Object projectilePrefab = null;

	private List<EquipEffect> equipEffectList;

	public List<EquipEffect> cEquipEffectList
	{
		get { return equipEffectList; }
		set { equipEffectList = value; }
	}

	protected EquipmentInfo()
	{
	}

	/// <summary>
	/// Deep-copies the effect list so the new info owns separate EquipEffect objects;
	/// origin.cEquipEffectList must not be null.
	/// </summary>
	public EquipmentInfo(EquipmentInfo origin) : base(origin)
	{
		prefab = origin.prefab;
		projectilePrefab = origin.projectilePrefab;

		equipEffectList = new List<EquipEffect>();
		foreach(EquipEffect _effect in origin.cEquipEffectList)
		{
			equipEffectList.Add(new EquipEffect(_effect));
		}
	}
}

/// <summary>
/// 장비 정보 스킨
/// </summary>
public class EquipmentSkin : MonoBehaviour
{
    // 인스펙터
	public EquipmentInfo equipmentInfo;

    /// <summary>
    /// Rebuilds the list from every EquipEffectSkin on the same GameObject, in component order,
    /// dropping whatever was there before. It stores the skins' own effect objects, not copies.
    /// </summary>
    public void InitializeEffectList()
    {
        EquipEffectSkin[] _skins = GetComponents<EquipEffectSkin>();
        equipmentInfo.cEquipEffectList = new List<EquipEffect>();
        foreach(EquipEffectSkin _skin in _skins)
        {
            equipmentInfo.cEquipEffectList.Add(_skin.equipEffect);
        }
    }
}

/// <summary>
/// 무기
/// </summary>
public class Weapon : Equipment
{
    private List<EquipEffect> offenceEffectList; // 무기의 효과 리스트

    /// <summary>
    /// Mirrors Armor's constructor: it keeps only effects whose type name is in offenceEffectNames.
    /// </summary>
    public Weapon(EquipmentInfo info ) : base(info)
    {
        itemType = Item.ItemType.Weapon;

        offenceEffectList = new List<EquipEffect>();
        foreach (EquipEffect _effect in equipEffectList)
        {
            if(offenceEffectNames.Contains(_effect.effectType.ToString()))
            {
                offenceEffectList.Add(_effect);
            }
        }
    }

    public List<EquipEffect> cOffenceEffectList
    {
        get { return offenceEffectList; }
    }

    /// <summary>
    /// Runs per hit. RepeatedlyAttack goes to the owner's effector and the other listed types go to
    /// the target's, and ActivateEquipEffect decides whether each one fires. DamageAddition and
    /// Bloodsucking are not sent here, because AdjustDamage handles them.
    /// </summary>
    public void ActivateEffect(GameCharacter target)
    {
        // 타격시 무기 효과
        foreach (EquipEffect _effect in offenceEffectList)
        {
            if (_effect.effectType == EquipEffect.EffectType.FreezeTarget)
            {
                if (target.cEffector.ActivateEquipEffect(_effect))
                {
                }

            }
            else if (_effect.effectType == EquipEffect.EffectType.RepeatedlyAttack)
            {
                if (cOwner.cEffector.ActivateEquipEffect(_effect))
                {
                }
            }
            else if (_effect.effectType == EquipEffect.EffectType.HardenTarget)
            {
                if (target.cEffector.ActivateEquipEffect(_effect))
                {
                }
            }
            else if (_effect.effectType == EquipEffect.EffectType.IncreaseTargetCool)
            {
                if (target.cEffector.ActivateEquipEffect(_effect))
                {
                }
            }
            else if (_effect.effectType == EquipEffect.EffectType.IncreaseTargetCasting)
            {
                if (target.cEffector.ActivateEquipEffect(_effect))
                {
                }
            }
            else if (_effect.effectType == EquipEffect.EffectType.PushTarget)
            {
                if (target.cEffector.ActivateEquipEffect(_effect))
                {
                }
            }
            else if (_effect.effectType == EquipEffect.EffectType.DeadlyAttack)
            {
                if (target.cEffector.ActivateEquipEffect(_effect))
                {

                }
            }

            // The particle and sound play for every offence effect in the list, whatever the
            // activation result was.
            if (_effect.targetParticle != Particle.ParticleType.None)
                Singleton<ParticleManager>.instance.ShowParticle(target, _effect.targetParticle, 0f, 0f);

            if(_effect.targetEffectSound != EnumClass.EffectSound.None)
                Singleton<SoundManager>.instance.PlaySound(_effect.targetEffectSound, 1f, EnumClass.SoundChannel.Nomal);
        }
    }

    /// <summary>
    /// Returns extra damage only, summed and truncated per effect, so 155 damage with
    /// DamageAddition at rate 10 adds 15. Bloodsucking heals the owner by rate percent of the
    /// damage, also truncated, without changing the return value.
    /// </summary>
    public float AdjustDamage(GameCharacter target, float damage)
    {
        int damageChanged = 0;

        // 타격시 무기 효과
        foreach (EquipEffect _effect in offenceEffectList)
        {
            if (_effect.effectType == EquipEffect.EffectType.DamageAddition)
            {
                damageChanged += (int)(damage * _effect.rate * 0.01f);
            }
            else if (_effect.effectType == EquipEffect.EffectType.Bloodsucking)
            {
                int HPValue = (int)(damage * _effect.rate * 0.01);
                cOwner.cHpGauge.AddHP(HPValue);

				Singleton<ParticleManager>.instance.ShowParticle(owner, Particle.ParticleType.ef_buff_healByAbsorb, 0, 0);
            }
        }

        return damageChanged;
    }
}

/// <summary>
/// Forwards play, the State integer and speed to all listed animators together; a null list makes
/// each call do nothing.
/// </summary>
public class WeaponAnimator : MonoBehaviour
{
    public List<Animator> animatorList;

    public void Play(string stateName)
    {
        if (animatorList == null)
            return;

        for (int i = 0; i < animatorList.Count; ++i)
        {
            animatorList[i].Play(stateName);
        }
    }

    public void SetStateInteger(int value)
    {
        if (animatorList == null)
            return;

        for (int i = 0; i < animatorList.Count; ++i)
        {
            animatorList[i].SetInteger("State", value);
        }
    }

    public void SetSpeed(float speed)
    {
        if (animatorList == null)
            return;

        for (int i = 0; i < animatorList.Count; ++i)
        {
            animatorList[i].speed = speed;
        }
    }
}
