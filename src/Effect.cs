/*
 * Base for effect data: it holds the numeric parameters, visuals and owner that derived effects
 * read, and its copy constructor clones another effect field by field.
 */
using UnityEngine;
using System;

public abstract class Effect
{
	protected GameCharacter owner;

	public Stet.StetType stetType;
	public float value;
	public float rate;
	public float rateD;
	public float power;
	public float casting;
	public float increase;
	public float decrease;
	public float seconds;
	public float distance;
	public int probability = 0;
	public int count = 0;
	public Sprite sprite = null;
	public UnityEngine.Object prefab = null; 

	public Particle.ParticleType targetParticle;
	public EnumClass.EffectSound targetEffectSound;

	public int division;		// 슬롯은 0

	/// <summary>
	/// With a null origin every field keeps its default. The copy refers to the same sprite and
	/// prefab objects as the origin.
	/// </summary>
	public Effect(Effect origin)
	{
		if (origin == null)
			return;

		if (origin.owner != null)
			owner = origin.owner;

        stetType = origin.stetType;
		value = origin.value;
		rate = origin.rate;
		// A zero rateD falls back to rate, so a copy of an effect with rate 30 and rateD 0 gets
		// rateD 30.
		if(origin.rateD == 0)
			rateD = origin.rate;
		else
			rateD = origin.rateD;
		power = origin.power;
		casting = origin.casting;
		increase = origin.increase;
		decrease = origin.decrease;
		seconds = origin.seconds;
		distance = origin.distance;

		probability = origin.probability;
		count = origin.count;

		sprite = origin.sprite;
		prefab = origin.prefab;

		targetParticle = origin.targetParticle;
		targetEffectSound = origin.targetEffectSound;

		division = origin.division;
	}

	public GameCharacter cOwner
	{
		get { return owner; }
		set { owner = value; }
	}

	
}
