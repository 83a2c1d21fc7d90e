/*
 * Keeps the object that carries this component alive across scene loads.
 */
using UnityEngine;

public class DontDestroy : MonoBehaviour
{
	void Awake()
    {
	    DontDestroyOnLoad(gameObject);
	}
}
