/*
 * Shows a unit's HP as one bar or as a stack of colored bars, plus an optional shield bar, and
 * eases the drawn values toward the real ones. InitGage sets the maximum and bar count, then
 * StartUpdate launches two per-frame coroutines. AddHP, SubHP and the shield methods change only
 * curHP and shieldCurHP. The coroutines move gaugeHP and shieldGaugeHP toward those values, fading
 * each bar in while it moves and out once it matches.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;


public class HPGauge : MonoBehaviour
{
	/// <summary>
	/// Bar sprites by bar index. A single-bar gauge uses index 3; with several bars InitGage reads
	/// index count - 1 and the update reads up to index 4, clamped.
	/// </summary>
	public List<Sprite> gaugeSpriteList;
	public Sprite gaugeSpriteWhite;

	public Image hpBg;
	public Image hpTop;
	public Image hpBottom;
	public Image shieldBg;
	public Image shieldTop;

	private int multipleCount = 1;
	/// <summary>
	/// Fraction of maxHP held by one bar, 1 / multipleCount; set only when there are two or more
	/// bars.
	/// </summary>
	private float multipleDevide;
	private float maxHP;
	private float curHP;
	private float shieldMaxHP;
	private float shieldCurHP;

	/// <summary>
	/// Drawn HP value, which trails curHP; shieldGaugeHP does the same for the shield.
	/// </summary>
	private float gaugeHP;
	private float shieldGaugeHP;
	[SerializeField]
	private float gageSpeed = 1.0f;
	[SerializeField]
	private float gageAppearSpeed = 0.01f;
	[SerializeField]
	private float gageDisappearSpeed = 0.0005f;
	/// <summary>
	/// SubHP arms bossTriggerable on each hit, and UpdateHPGage turns it into bossTriggered the
	/// next time the top bar's sprite changes. Outside code reads and clears the flag through
	/// cBossTriggered.
	/// </summary>
	private bool bossTriggered = false;
	private bool bossTriggerable;

	public float cMaxHP
	{
		get { return maxHP; }
	}

	public float cCurHP
	{
		get { return curHP; }
	}

	public float cShieldMaxHP
	{
		get { return shieldMaxHP; }
		set { shieldMaxHP = value; }
	}

	public float cShieldCurHP
	{
		get { return shieldCurHP; }
		set { shieldCurHP = value; }
	}

	public bool cBossTriggered
	{
		get { return bossTriggered; }
		set { bossTriggered = value; }
	}

	/// <summary>
	/// With several bars the top image shows the highest bar and the bottom image the one beneath
	/// it. gageSpeed is scaled by 1 / count so the draw speed is counted in bars: with gageSpeed 1
	/// and 4 bars, delta per second is 0.25 * maxHP, one bar.
	/// </summary>
	public void InitGage(float max, int gaugeCount = 1)
	{
		maxHP = max;
		curHP = maxHP;
		gaugeHP = curHP;

		multipleCount = gaugeCount;
		hpTop.enabled = true;

		if (multipleCount == 1)
		{
			hpTop.sprite = gaugeSpriteList[3];
			hpTop.fillAmount = 1.0f;
		}
		else if (2 <= multipleCount)
		{
			hpBottom.enabled = true;
			hpTop.sprite = gaugeSpriteList[gaugeCount - 1];
			hpTop.fillAmount = 1.0f;
			hpBottom.sprite = gaugeSpriteList[gaugeCount - 2];
			hpBottom.fillAmount = 1.0f;
			multipleDevide = 1.0f / multipleCount;

			gageSpeed *= multipleDevide;
		}
	}

	/// <summary>
	/// Leaves gaugeHP alone, so the drawn bar eases to the new value; bar count and sprites stay as
	/// InitGage set them.
	/// </summary>
	public void ResetForLevelUp(float max)
	{
		maxHP = max;
		curHP = maxHP;
	}

	/// <summary>
	/// Call after InitGage: if curHP, gaugeHP and the HP background alpha are all zero, both
	/// coroutines end at once.
	/// </summary>
	public void StartUpdate()
	{
		StartCoroutine(UpdateHPGage());
		StartCoroutine(UpdateShieldHPGauge());
	}

	public void AddHP(float value)
	{
		float nextCurHP = curHP + value;

		if (multipleCount == 1)
		{
			if (maxHP < nextCurHP)
				nextCurHP = maxHP;
		}
		else if (2 <= multipleCount)
		{
			// Healing across bars stops just under the top of the bar curHP is in. Example: maxHP
			// 400, 4 bars, curHP 150 gives hpRate 0.375, gaugeIndex 2 and multipleRate 0.5, so a
			// heal of 100 ends at 199.99 rather than 250.
			float hpRate = 0.0f;
			if (0.0f < maxHP)
				hpRate = curHP / maxHP;

			int gaugeIndex = 1 + (int)(hpRate * multipleCount);
			float multipleRate = multipleDevide * gaugeIndex;

			if (hpRate < multipleRate && maxHP * multipleRate < nextCurHP)
				nextCurHP = maxHP * multipleRate - 0.01f;
		}

		curHP = nextCurHP;
	}

	public void SubHP(float value)
	{
		// While any shield remains it takes the whole hit; damage beyond the remaining shield is
		// dropped, not passed on to curHP.
		if (0.0f < shieldCurHP)
		{
			shieldCurHP -= value;
			
			if (shieldCurHP < 0.0f)
				shieldCurHP = 0.0f;
		}
		else
		{
			if(2 <= multipleCount)
			{
				// Caps a hit to what the top bar shows (its fill times one bar's HP) plus 0.1, so
				// one hit empties at most the current bar. Example: maxHP 400, 4 bars and fill 0.5
				// give 50, so a hit of 120 becomes 50.1.
				float maxValue = hpTop.fillAmount * (maxHP / multipleCount);
				if(maxValue < value)
				{
					value = maxValue + 0.1f;
				}
			}
			curHP -= value;

			if (curHP < 0.0f)
				curHP = 0.0f;
		}
		bossTriggerable = true;
	}

	IEnumerator UpdateHPGage()
	{

		float hpGaugeAlpha = GetHpGaugeAlpha();

		while (0.0f < curHP || 0.0f < gaugeHP || 0.0f < hpGaugeAlpha)
		{
			yield return null;

			hpGaugeAlpha = GetHpGaugeAlpha();

			if (gaugeHP != curHP)
			{
				// Fades the gauge fully in before any change is drawn; the drawn value holds still
				// during the fade.
				while (hpGaugeAlpha < 1.0f)
				{
					hpGaugeAlpha += Time.deltaTime * gageAppearSpeed;

					if (1.0f < hpGaugeAlpha)
						hpGaugeAlpha = 1.0f;

					SetHpGaugeAlpha(hpGaugeAlpha);

					yield return null;
				}

				// Moves at gageSpeed times maxHP per second and clamps at curHP so it never
				// overshoots.
				float delta = Time.deltaTime * gageSpeed * maxHP;

				if (curHP < gaugeHP)
				{
					gaugeHP -= delta;
					
					if (gaugeHP < curHP)
						gaugeHP = curHP;
				}
				else if(gaugeHP < curHP)
				{
					gaugeHP += delta;
					
					if (curHP < gaugeHP)
						gaugeHP = curHP;
				}

				float hpRate = 0.0f;
				if (0.0f < maxHP)
					hpRate = gaugeHP / maxHP;

				if (multipleCount == 1)
				{
					hpTop.fillAmount = hpRate;
				}
				else if (2 <= multipleCount)
				{
					// Fill of the current bar: with 4 bars and hpRate 0.6, 0.6 % 0.25 * 4 = 0.4,
					// and gaugeIndex 1 + 2 = 3 puts sprite 2 on top with sprite 1 beneath.
					float gaugeRate = hpRate % multipleDevide * multipleCount;

					if (0.0f <= gaugeRate)
					{
						Sprite bottomSprite = null;
						Sprite topSprite = null;

						int gaugeIndex = 1 + (int)(hpRate * multipleCount);
						if (5 < gaugeIndex)
							gaugeIndex = 5;

						if (gaugeIndex == 1)
						{
							hpBottom.enabled = false;
							bottomSprite = null;
							topSprite = gaugeSpriteList[0];
						}
						else if (2 <= gaugeIndex)
						{
							hpBottom.enabled = true;
							bottomSprite = gaugeSpriteList[gaugeIndex - 2];
							topSprite = gaugeSpriteList[gaugeIndex - 1];
						}

						if (bottomSprite != null && hpBottom.sprite != bottomSprite)
							hpBottom.sprite = bottomSprite;
						 
                        if (topSprite != null && hpTop.sprite != topSprite)
                        {
                            hpTop.sprite = topSprite;
							if(bossTriggerable)
							{
								bossTriggered = true;
								bossTriggerable = false;
							}
                        }
						
                       hpTop.fillAmount = gaugeRate;
					}
				}
			}
			else if (0 < hpGaugeAlpha)
			{
				// Once the drawn value matches, the gauge fades out at gageDisappearSpeed.
				hpGaugeAlpha -= Time.deltaTime * gageDisappearSpeed;

				if (hpGaugeAlpha < 0.0f)
					hpGaugeAlpha = 0.0f;

				SetHpGaugeAlpha(hpGaugeAlpha);
			}
		}
	}


	IEnumerator UpdateShieldHPGauge()
	{
		float hpGaugeAlpha = GetHpGaugeAlpha();

		while (0.0f < curHP || 0.0f < gaugeHP || 0.0f < hpGaugeAlpha)
		{
			yield return null;

			hpGaugeAlpha = GetHpGaugeAlpha();

			float shieldGaugeAlpha = GetShieldGaugeAlpha();

			// Runs while a shield is live, drawn or visible. Otherwise the outer loop waits a
			// frame and checks again, so a later StartShieldMode is picked up without restarting
			// anything.
			while (0.0f < shieldCurHP || 0.0f < shieldGaugeHP || 0.0f < shieldGaugeAlpha)
			{
				yield return null;

				shieldGaugeAlpha = GetShieldGaugeAlpha();

				if (shieldGaugeHP != shieldCurHP)
				{
					while (shieldGaugeAlpha < 1.0f)
					{
						shieldGaugeAlpha += Time.deltaTime * gageAppearSpeed;

						if (1.0f < shieldGaugeAlpha)
							shieldGaugeAlpha = 1.0f;

						SetShieldGaugeAlpha(shieldGaugeAlpha);

						yield return null;
					}

					float delta = Time.deltaTime * gageSpeed * shieldMaxHP;

					if (shieldCurHP < shieldGaugeHP)
					{
						shieldGaugeHP -= delta;

						if (shieldGaugeHP < shieldCurHP)
							shieldGaugeHP = shieldCurHP;
					}
					else if (shieldGaugeHP < shieldCurHP)
					{
						shieldGaugeHP += delta;

						if (shieldCurHP < shieldGaugeHP)
							shieldGaugeHP = shieldCurHP;
					}

					float shieldHpRate = 0.0f;
					if (0.0f < shieldMaxHP)
						shieldHpRate = shieldGaugeHP / shieldMaxHP;

						shieldTop.fillAmount = shieldHpRate;
				}
				else if (0 < shieldGaugeAlpha)
				{
					shieldGaugeAlpha -= Time.deltaTime * gageDisappearSpeed;

					if (shieldGaugeAlpha < 0.0f)
						shieldGaugeAlpha = 0.0f;

					SetShieldGaugeAlpha(shieldGaugeAlpha);
				}
			}
		}
	}

	float GetHpGaugeAlpha()
    {
		return hpBg.color.a;
    }

	float GetShieldGaugeAlpha()
	{
		return shieldBg.color.a;
	}
	void SetHpGaugeAlpha(float alpha)
	{
		// Sets all three images to white with the given alpha, replacing any other tint; hpBg's
		// alpha is read back as the gauge's fade state.
		Color color_ = new Color(1.0f, 1.0f, 1.0f, alpha);
		hpBg.color = color_;
		hpTop.color = color_;
		hpBottom.color = color_;
	}

	void SetShieldGaugeAlpha(float alpha)
	{
		Color color_ = new Color(1.0f, 1.0f, 1.0f, alpha);
		shieldBg.color = color_;
		shieldTop.color = color_;
	}

	public void SetHpGaugeAlphaMin()
    {
		SetHpGaugeAlpha(1.0f);
	}

    public void StartShieldMode(float max)
    {
		// Ignored for a unit with no HP left. The drawn shield value starts at max, so the shield
		// appears full without easing.
		if (curHP == 0.0f)
			return;

		shieldMaxHP = max;
		shieldCurHP = max;
		shieldGaugeHP = max;

		shieldBg.gameObject.SetActive(true);
	}

	public void EndShieldMode()
    {
		shieldMaxHP = 0.0f;
		shieldCurHP = 0.0f;
		shieldGaugeHP = 0.0f;
		SetShieldGaugeAlpha(0.0f);
		shieldBg.gameObject.SetActive(false);
	}

	public bool IsInvisible()
	{
		if (GetHpGaugeAlpha() == 0.0f && GetShieldGaugeAlpha() == 0.0f)
			return true;

		return false;
	}
}
