/*
 * Rebuilds posionInfo's effect list from every PosionEffectSkin on this GameObject, in component
 * order.
 */
using UnityEngine;
using System.Collections.Generic;

public class PosionSkin : MonoBehaviour {

	public PosionInfo	posionInfo;
	
	public void InitializeEffectList()
	{
		PosionEffectSkin[] skins = GetComponents<PosionEffectSkin>();

		posionInfo.cPosionEffectList = new List<PosionEffect>();
		foreach(PosionEffectSkin skin in skins)
		{
			// Adds each skin's own effect object rather than a copy. posionInfo must already be
			// set.
			posionInfo.cPosionEffectList.Add(skin.posionEffect);
		}
	}
}
