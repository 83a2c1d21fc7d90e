/*
 * Serializable potion data that adds an effect list to the base item info.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PosionInfo : ItemInfo
{
	List<PosionEffect>	posionEffectList;
	
	protected PosionInfo()
	{
	}

	/// <summary>
	/// The copy constructor builds a new list of copied effects, so editing the copy never changes
	/// the origin's effects.
	/// </summary>
	public PosionInfo(PosionInfo origin) : base(origin)
	{
		this.profileSprite = origin.profileSprite;
		posionEffectList = new List<PosionEffect>();
		// The origin's list must be non-null here, or the foreach throws.
		foreach( PosionEffect effect in origin.posionEffectList)
		{
			posionEffectList.Add(new PosionEffect(effect));
		}
	}

	public List<PosionEffect> cPosionEffectList
	{
		get{ return posionEffectList; }
		set{ posionEffectList = value; }
	}
}
