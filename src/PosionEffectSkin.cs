/*
 * Holds one potion effect that can be edited on a GameObject.
 */
using UnityEngine;

public class PosionEffectSkin : MonoBehaviour {

	public PosionEffect	posionEffect = new PosionEffect();

}
