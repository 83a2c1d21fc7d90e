/*
 * Animates a connecting indicator with four wifi images. Each half second lights one more image,
 * and after all four are lit the cycle starts again from none. Show and Hide both clear the step
 * and the timer, so every showing starts from the blank step.
 */
using UnityEngine;
using UnityEngine.UI;

// 通信中イメージ制御
public class ConnectImage : MonoBehaviour
{
	public Image wifi1;
	public Image wifi2;
	public Image wifi3;
	public Image wifi4;

	int wifiState;
	float connectTime;

	//----------------------------------
	// Update
	//----------------------------------
	void Update ()
	{
		UpdateWifi();
	}

	//----------------------------------
	// Wifiの更新
	//----------------------------------
	void UpdateWifi()
	{
		connectTime += Time.deltaTime;

		// The timer is reset to 0 rather than reduced by 0.5, so the extra time is dropped and a
		// long frame advances only one step.
		if (0.5f < connectTime)
		{
			connectTime = 0;
			wifiState ++;
		}

		// Steps run from 0 to 4, and reaching 5 wraps to 0, so a full cycle takes about 2.5 s.
		if (4 < wifiState)
			wifiState = 0;

		if (wifiState == 0)
		{
			wifi1.enabled = false;
			wifi2.enabled = false;
			wifi3.enabled = false;
			wifi4.enabled = false;
		}
		else if (wifiState == 1)
		{
			wifi1.enabled = true;
			wifi2.enabled = false;
			wifi3.enabled = false;
			wifi4.enabled = false;
		}
		else if (wifiState == 2)
		{
			wifi1.enabled = true;
			wifi2.enabled = true;
			wifi3.enabled = false;
			wifi4.enabled = false;
		}
		else if (wifiState == 3)
		{
			wifi1.enabled = true;
			wifi2.enabled = true;
			wifi3.enabled = true;
			wifi4.enabled = false;
		}
		else if (wifiState == 4)
		{
			wifi1.enabled = true;
			wifi2.enabled = true;
			wifi3.enabled = true;
			wifi4.enabled = true;
		}
	}

	//----------------------------------
	// 初期化
	//----------------------------------
	void Initialize()
	{
		wifi1.enabled = false;
		wifi2.enabled = false;
		wifi3.enabled = false;
		wifi4.enabled = false;
		wifiState = 0;
		connectTime = 0;
	}

	//----------------------------------
	// 表示
	//----------------------------------
	public void Show()
	{
		Initialize ();
		gameObject.SetActive (true);
	}

	//----------------------------------
	// 非表示
	//----------------------------------
	public void Hide()
	{
		Initialize ();
		gameObject.SetActive (false);
	}
}
