/*
 * Holding the pointer down for one second toggles the dummy objects, the FPS display and the KV
 * button together. It also flips GameManager's visibleDummy flag, which Start reads to restore the
 * dummy objects' visibility.
 */
using UnityEngine;
using System.Collections;

public class DummyManager : MonoBehaviour
{
	private bool pointDown = false;
	private float downTime;

	[SerializeField]
	private	GameObject dummys;

	void Start()
	{
		dummys.SetActive(Singleton<GameManager>.instance.visibleDummy);
			
	}
			
	public void OnPointDown()
	{
		if (pointDown)
			return;
		
		pointDown = true;
		downTime = Time.time;

		StartCoroutine(ReserveChangeVisible());
	}

	public void OnPointUp()
	{
		pointDown = false;
	}

	private IEnumerator ReserveChangeVisible()
	{
		// Releasing before one second clears pointDown and ends the wait without any toggle.
		while (Time.time < downTime + 1f && pointDown)
		{
			yield return null;
		}

		if (pointDown)
		{
			// Dummy Object
			if (dummys != null)
				dummys.SetActive(!dummys.activeInHierarchy);

			// FPS Display
			if (FPSDisplay.SP != null)
				FPSDisplay.SP.enable = !FPSDisplay.SP.enable;

			// KeyOrValueButton
			if (KVButton.SP != null)
				KVButton.SP.gameObject.SetActive(!KVButton.SP.gameObject.activeInHierarchy);

			Singleton<GameManager>.instance.visibleDummy = !Singleton<GameManager>.instance.visibleDummy;
		}
	}
}
