/*
 * Fades the attached AudioSource in from silence after Start, adding fadeSpeed per second to its
 * volume every frame until it reaches 1.
 */
using UnityEngine;
using System.Collections;

public class FadeInOnAwake : MonoBehaviour {
	AudioSource audioSource;
	public float fadeSpeed = 1.0f;       
	
	void Start()
	{
		audioSource = GetComponent<AudioSource>();
		if (audioSource == null) return;
		
		audioSource.volume = 0;
		StartCoroutine(FadIn());
	}
	
	IEnumerator FadIn()
	{
		while(audioSource.volume < 1)
		{
			float vol = audioSource.volume + Time.deltaTime*fadeSpeed;
			// Clamping makes the loop end at exactly 1 instead of overshooting.
			if(vol > 1)vol = 1;
			audioSource.volume = vol;
			
			yield return null;
		}
	}
}
