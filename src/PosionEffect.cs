/*
 * Serializable potion effect that adds an effect type to the base Effect.
 */
using UnityEngine;
using System;

[Serializable]
public class PosionEffect : Effect
{
	public enum EffectType
	{
		RecoverHP,
		Damage,
		FastCool,
		SlowCool,
		FastMove,
		SlowMove,
		Avoid
	}
	
	public EffectType							effectType;
	
	public PosionEffect(PosionEffect origin = null):base(origin){
		// With no origin, this constructor acts as the default constructor and keeps default field
		// values.
		if (origin == null){
				return;
		}
		effectType							= origin.effectType;
	}
}
