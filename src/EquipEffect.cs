/*
 * Equipment effect data: an effect type on top of the shared Effect parameters, an optional spirit
 * prefab, and a tooltip builder that turns the type into localized text. Equipment sorts effects
 * into offence and defence lists by comparing the type's name with string lists, and Armor and
 * Weapon act on them by type.
 */
using System;
using UnityEngine;

/// <summary>
/// 장비 효과
/// </summary>
[Serializable]
public class EquipEffect : Effect 
{
    /// <summary>
    /// Equipment's effect lists match these member names as strings, so renaming a member changes
    /// which list its effects land in.
    /// </summary>
    public enum EffectType    // 장비 효과
    {
        IncreaseStetValue,      // 스텟 증가(값)
        IncreaseStetRate,       // 스텟 증가(비율)

        ReflectDamage,          // 데미지 반사
        ReduceDamage,           // 데미지 감소
        AvoidProjectile,        // 원거리 공격 회피
        AvoidSkill,             // 마법 공격 회피
        SummonSpirit,           // 정령 소환

        FreezeTarget,           // 타겟의 행동 정지
        PushTarget,             // 타겟 밀리기
        RepeatedlyAttack,       // 타겟 연속 공격
        DamageAddition,         // 타겟 추가 데미지
        DeadlyAttack,           // 즉발 치명적 공격
        DecreaseSkillCool,      // 스킬 쿨 감소
        HardenTarget,           // 타겟 경직
        IncreaseTargetCool,     // 타겟 스킬 쿨 증가
        IncreaseTargetCasting,  // 타겟 스킬 캐스팅 시간 증가
        Bloodsucking,           // 흡혈 공격
        RecoverAddition,        // 회복 추가

    }

    public EffectType effectType;   // 장비 효과
    public UnityEngine.Object spiritPrefab = null;

    /// <summary>
    /// Used with no argument, it yields a blank effect whose type is the first member,
    /// IncreaseStetValue. Otherwise the type and spirit prefab are copied after the base fields.
    /// </summary>
    public EquipEffect(EquipEffect origin = null) : base(origin)
    {
        if (origin == null)
            return;

        effectType = origin.effectType;
        spiritPrefab = origin.spiritPrefab;
    }

    /// <summary>
    /// 스킬 툴팁에 들어갈 정보 생성
    /// </summary>
    public string GetEffectInfo()
    {
        // The result stays empty when effectType matches none of the branches.
        string _effectString = string.Empty;
        string _effectResult = string.Empty;

        if (effectType == EffectType.AvoidProjectile)
        {
            // Each branch loads a text template by key, info_item_effect plus a number fixed per
            // type, and fills its placeholders with the fields that type uses: probability for
            // chance effects, rate for percent effects, seconds for timed ones.
            _effectString = Singleton<DataManager>.instance.GetVaule("info_item_effect" + 3);
            _effectResult = string.Format(_effectString, probability);
        }
        else if (effectType == EffectType.AvoidSkill)
        {
            _effectString = Singleton<DataManager>.instance.GetVaule("info_item_effect" + 4);
            _effectResult = string.Format(_effectString, probability);
        }
        else if (effectType == EffectType.Bloodsucking)
        {
            _effectString = Singleton<DataManager>.instance.GetVaule("info_item_effect" + 15);
            _effectResult = string.Format(_effectString, rate);
        }
        else if (effectType == EffectType.DamageAddition)
        {
            _effectString = Singleton<DataManager>.instance.GetVaule("info_item_effect" + 9);
            _effectResult = string.Format(_effectString, rate);
        }
        else if (effectType == EffectType.DeadlyAttack)
        {
            _effectString = Singleton<DataManager>.instance.GetVaule("info_item_effect" + 10);
            // Placeholder {0} gets probability and {1} gets rate.
            _effectResult = string.Format(_effectString, probability, rate);
        }
        else if (effectType == EffectType.DecreaseSkillCool)
        {
            _effectString = Singleton<DataManager>.instance.GetVaule("info_item_effect" + 11);
            // DecreaseSkillCool shows decrease, the amount InitEquipEffects takes off the skill's
            // cooldown.
            _effectResult = string.Format(_effectString, decrease);
        }
        else if (effectType == EffectType.FreezeTarget)
        {
            _effectString = Singleton<DataManager>.instance.GetVaule("info_item_effect" + 6);
            _effectResult = string.Format(_effectString, probability);
        }
        else if (effectType == EffectType.HardenTarget)
        {
            _effectString = Singleton<DataManager>.instance.GetVaule("info_item_effect" + 12);
            _effectResult = string.Format(_effectString, seconds);
        }
        else if (effectType == EffectType.IncreaseStetRate )
        {
            _effectString = Singleton<DataManager>.instance.GetVaule("info_item_effect" + 1);

            // Adds 1 to the StetType number, so a stat whose enum value is 2 reads name_stat3.
            int stetNumber = ((int)stetType) + 1;
            string stetName = Singleton<DataManager>.instance.GetVaule("name_stat" + stetNumber.ToString());

            // For this type the text is built here from the stat name, a plus sign and the rate
            // with a percent sign, so rate 10 on a stat named Attack gives "Attack + 10%".
            _effectResult = string.Format("{0} + {1}%", stetName, rate);
        }
        else if (effectType == EffectType.IncreaseStetValue)
        {
            _effectString = Singleton<DataManager>.instance.GetVaule("info_item_effect" + 1);      

            int stetNumber = ((int)stetType) + 1;
            string stetName = Singleton<DataManager>.instance.GetVaule("name_stat" + stetNumber.ToString());

            // Same form without the percent sign, showing the flat value.
            _effectResult = string.Format("{0} + {1}", stetName, value);
        }
        else if (effectType == EffectType.IncreaseTargetCasting)
        {
            _effectString = Singleton<DataManager>.instance.GetVaule("info_item_effect" + 13);
            _effectResult = string.Format(_effectString, seconds);
        }
        else if (effectType == EffectType.IncreaseTargetCool)
        {
            _effectString = Singleton<DataManager>.instance.GetVaule("info_item_effect" + 14);
            _effectResult = string.Format(_effectString, seconds);
        }
        else if (effectType == EffectType.PushTarget)
        {
            _effectString = Singleton<DataManager>.instance.GetVaule("info_item_effect" + 7);
            _effectResult = string.Format(_effectString, probability);
        }
        else if (effectType == EffectType.RecoverAddition)
        {
            _effectString = Singleton<DataManager>.instance.GetVaule("info_item_effect" + 16);
            _effectResult = string.Format(_effectString, rate);
        }
        else if (effectType == EffectType.ReduceDamage)
        {
            _effectString = Singleton<DataManager>.instance.GetVaule("info_item_effect" + 2);
            _effectResult = string.Format(_effectString, rate);
        }
        else if (effectType == EffectType.ReflectDamage)
        {
            _effectString = Singleton<DataManager>.instance.GetVaule("info_item_effect" + 1);
            _effectResult = string.Format(_effectString, rate);
        }
        else if (effectType == EffectType.RepeatedlyAttack)
        {
            _effectString = Singleton<DataManager>.instance.GetVaule("info_item_effect" + 8);
            _effectResult = string.Format(_effectString, probability);
        }
        else if (effectType == EffectType.SummonSpirit)
        {
            _effectString = Singleton<DataManager>.instance.GetVaule("info_item_effect" + 5);
            _effectResult = string.Format(_effectString, probability, rate);
        }

        return _effectResult;
    }
}
