/*
 * Armor keeps only the defensive effects of its equipment, picked out by name in the constructor,
 * and applies them when its owner is hit. ActivateEffect rolls spirit summons, and AdjustDamage
 * reflects damage to the attacker and returns a change to add to the incoming damage. The summon
 * path uses the spirit that Equipment.InitEquipEffects creates, so that method must run first.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 방어구
/// </summary>
public class Armor : Equipment
{
    private List<EquipEffect> diffenceEffectList; // 방어구의 효과 리스트

    public Armor(EquipmentInfo info) : base(info)
    {
        itemType = Item.ItemType.Armor;

        diffenceEffectList = new List<EquipEffect>();
        // An effect joins the defensive list when its type's name is in diffenceEffectNames; other
        // types stay only in equipEffectList.
        foreach(EquipEffect _effect in equipEffectList)
        {
            if(diffenceEffectNames.Contains(_effect.effectType.ToString()))
            {
                diffenceEffectList.Add(_effect);
            }
        }
    }

    public List<EquipEffect> cDiffenceEffectList
    {
        get { return diffenceEffectList; }
    }

    public void ActivateEffect(GameCharacter attacker)
    {
        foreach(EquipEffect _effect in diffenceEffectList)
        {
            if (_effect.effectType == EquipEffect.EffectType.SummonSpirit)
            {
                if (spirit.cMoveable)
                    continue;

                if (CommonMath.RandomIsUnderProbability(_effect.probability))
                {
                    Vector3 _spiritPos = owner.transform.position;
                    // The spirit appears 10 units away from the owner along x: to the right of a
                    // Hero, to the left of a Monster, and on the owner for any other ego type.
                    if (owner.cModel.cEgoType == Character.EgoType.Hero)
                    {
                        _spiritPos.x = _spiritPos.x + 10;
                    }
                    else if (owner.cModel.cEgoType == Character.EgoType.Monster)
                    {
                        _spiritPos.x = _spiritPos.x - 10;
                    }

                    spirit.transform.position = _spiritPos;
                    spirit.gameObject.SetActive(true);

                    spirit.Summon();
                }
            }
        }
    }

    /// <summary>
    /// Returns a delta, not the final damage, and it is zero or negative. ReduceDamage and the
    /// avoid effects each overwrite the result, so when several match, the last one in list order
    /// wins. Reflection does not change the result.
    /// </summary>
    public float AdjustDamage(GameCharacter attacker, float damage, bool isSkill)
    {
        float _damage = 0;

        foreach (EquipEffect _effect in diffenceEffectList)
        {
            if (_effect.effectType == EquipEffect.EffectType.ReflectDamage)
            {                
                // Reflection uses the incoming damage before any reduction and treats rate as a
                // percent, so 200 damage at rate 15 sends 30 back to the attacker.
                attacker.SetDirectDamage(damage * _effect.rate * 0.01f, false);
				Singleton<ParticleManager>.instance.ShowParticle(owner, Particle.ParticleType.ef_buff_reflect, 0, 0);
            }
            else if(_effect.effectType == EquipEffect.EffectType.ReduceDamage)
            {
                // For example, 200 damage at rate 25 gives -50, which leaves 150 once added to the
                // damage.
                _damage = (-1)*damage * _effect.rate * 0.01f;
            }
            else if(_effect.effectType == EquipEffect.EffectType.AvoidProjectile)
            {
                if(attacker.cModel.cAttackType == Character.AttackType.Long)
                {
                    if (CommonMath.RandomIsUnderProbability(_effect.probability))
                    {
                        _damage = (-1) * damage;
                    }
                }
            }
            else if(_effect.effectType == EquipEffect.EffectType.AvoidSkill)
            {
                if (isSkill)
                {
                    if (CommonMath.RandomIsUnderProbability(_effect.probability))
                    {
                        _damage = (-1) * damage;
                    }
                }
            }
        }

        return _damage;
    }
}
