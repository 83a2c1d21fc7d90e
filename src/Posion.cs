/*
 * Potion item built from a PosionInfo.
 */
using UnityEngine;
using System.Collections.Generic;

public class Posion : Item 
{
	private List<PosionEffect>	posionEffectList;

	public Posion(PosionInfo posionInfo){
		itemType		= Item.ItemType.Posion;
		usableClass		= posionInfo.usableClass;
		this.keyword		= posionInfo.keyword;
		this.profileSprite	= posionInfo.profileSprite;
		// Stores the info's list reference, so the potion and its info share the same effect
		// objects.
		this.posionEffectList = posionInfo.cPosionEffectList;
	}

	public List<PosionEffect> cPosionEffectList
	{
		get{ return posionEffectList; }
	}
}
