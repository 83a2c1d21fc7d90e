/*
 * Applies potion effects to Hero-tagged characters that enter this trigger. It does nothing until
 * cPosionEffectList is assigned. Each character gets every listed effect once, on its first entry
 * only.
 */
using UnityEngine;
using System.Collections.Generic;

public class GamePosion : MonoBehaviour
{
	private List<PosionEffect>		posionEffectList;
	/// <summary>
	/// Characters already hit by this trigger. A later re-entry finds them here and applies
	/// nothing.
	/// </summary>
	private List<GameCharacter>		onTargetList;

	public List<PosionEffect> cPosionEffectList
	{
		get{ return posionEffectList; }
		set{ posionEffectList = value; }
	}

	void Start () {
		onTargetList = new List<GameCharacter>();
	}

	void OnTriggerEnter(Collider other)
	{
		if(posionEffectList == null){
			return;
		}
		if(other.gameObject.tag == "Hero")
		{
			GameCharacter character = other.gameObject.GetComponent<GameCharacter>();
			// A Hero-tagged collider without a GameCharacter component is ignored.
			if(character != null && !onTargetList.Contains(character))
			{
				onTargetList.Add(character);
				foreach(PosionEffect effect in posionEffectList)
				{
					character.cEffector.ActivatePosionEffect(effect);
				}
			}
		}
	}
}
