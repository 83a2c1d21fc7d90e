/*
 * Holds one default-built skill effect that can be edited on a GameObject.
 */
using UnityEngine;

public class SkillEffectSkin : MonoBehaviour {

	public SkillEffect	skillEffect = new SkillEffect();

}
