/*
 * Shows the skill or item icon and cooldown fill for one linked GameCharacter. It fires that
 * character's skill by itself once the cooldown is zero and the skill's trigger condition holds.
 * SetLinkedCharacter sets the icon and starts a full cooldown, and Update then counts it down
 * through CheckCool each frame. When the cooldown is done, UseSkill checks the condition, and a
 * coroutine waits out the camera zoom and cast time before RestartCool starts the next cooldown.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ItemGauge : MonoBehaviour
{
	public Image itemImage;
	public Image coolImage;

	GameCharacter linkedCharacter;
	float skillCoolTime;
	float skillCoolRemain;
	float fillValue;
	/// <summary>
	/// True from the moment a skill starts until CheckCool runs the next cooldown out.
	/// skillCoolRemain stays 0 during the cast, so this flag is what stops UseSkill firing again
	/// each frame.
	/// </summary>
	bool skillActivated;

	public float cFillValue
	{
		get { return fillValue; }
		// Setting the fill also rescales the remaining cooldown: with a 10 s cooldown, 0.4 leaves
		// 4 s.
		set 
		{
			fillValue = value;
			skillCoolRemain = fillValue * skillCoolTime;
		}
	}

	Animator animator;

	void Awake()
	{
	}

	void Update()
	{
		if (linkedCharacter == null)
			return;

		// Nothing counts down or fires while the character cannot move, has no skill, or is in the
		// Travel state.
		if (!linkedCharacter.cMoveable)
			return;

		if (linkedCharacter.cSkill == null)
			return;

		if (linkedCharacter.cState == GameCharacter.State.Travel)
			return;

		coolImage.fillAmount = fillValue;

		if(linkedCharacter != null && 0.0f < linkedCharacter.cHpGauge.cCurHP && linkedCharacter.cSkill != null)
		{
			UpdateSkill();
		}
	}

	void UpdateSkill()
	{
		Skill skill = linkedCharacter.cSkill;

		// Exactly zero only after CheckCool clamps it. A skill whose condition is unmet, or that
		// is blocked by Fall or Stun, is tried again next frame.
		if (skillCoolRemain == 0.0f)
		{
			if(!skillActivated && linkedCharacter.cState != GameCharacter.State.Fall && linkedCharacter.cState != GameCharacter.State.Stun)
				UseSkill(skill);
		}
		else
		{
			CheckCool();
		}
	}

	void UseSkill(Skill skill)
    {

		// No skill starts while the player is holding a line.
		if (LineTouchManager.SP.GetPointState())
			return;

        if (skill.cApplyType == Skill.ApplyType.Direct)
        {
            if (skill.cActiveCondition == Skill.ActiveCondition.Immediately)
            {
				ActiveDirectSkill(skill);
			}
            else if (skill.cActiveCondition == Skill.ActiveCondition.ExistTarget)
            {
				if (linkedCharacter.cState == GameCharacter.State.Attack)
				{
					ActiveDirectSkill(skill);
				}
            }
			else if (skill.cActiveCondition == Skill.ActiveCondition.ExistEnemy)
			{
				// Needs a live unit on the opposing side: heroes check monsters, monsters check
				// heroes.
				if (linkedCharacter.cModel.cEgoType == Character.EgoType.Hero)
				{
					if (0 < PlayManager.SP.GetAllLiveMonsterCount())
					{
						ActiveDirectSkill(skill);
					}
				}
				else if(linkedCharacter.cModel.cEgoType == Character.EgoType.Monster)
				{
					if (0 < PlayManager.SP.GetLiveHeroCount())
					{
						ActiveDirectSkill(skill);
					}
				}
			}
        }
        else if (skill.cApplyType == Skill.ApplyType.Projectile)
		{
			if (skill.cProjectilePrefab != null)
			{
				if (skill.cActiveCondition == Skill.ActiveCondition.Immediately)
				{
					ActiveProjectileSkill(skill);
				}
				else if (skill.cActiveCondition == Skill.ActiveCondition.ExistTarget)
				{
					if (linkedCharacter.cState == GameCharacter.State.Attack)
					{
						ActiveProjectileSkill(skill);
					}
				}
				else if (skill.cActiveCondition == Skill.ActiveCondition.ExistEnemy)
				{
					if (linkedCharacter.cModel.cEgoType == Character.EgoType.Hero)
					{
						if (0 < PlayManager.SP.GetAllLiveMonsterCount())
						{
							ActiveProjectileSkill(skill);
						}
					}
					else if (linkedCharacter.cModel.cEgoType == Character.EgoType.Monster)
					{
						if (0 < PlayManager.SP.GetLiveHeroCount())
						{
							ActiveProjectileSkill(skill);
						}
					}
				}
			}
        }
	}

	void CheckCool()
	{
		if(GameTimer.SP.cStopped)
		{
			return;
		}

		// skillCoolFastRate is a percentage: 50 gives 1.5, so a 10 s cooldown runs out in about
		// 6.7 s.
		float fastRate = 1.0f + (0.01f * linkedCharacter.cEffector.skillCoolFastRate);
		skillCoolRemain -= Time.deltaTime * fastRate;

		// Status 1 is set once when 3 s or less remain; RestartCool sets 0 and a finished skill
		// sets 2.
		if(skillCoolRemain <= 3.0f)
		{
			if (animator.GetInteger("Status") == 0)
				animator.SetInteger("Status", 1);
		}

		if (skillCoolRemain < 0.0f)
        {
			skillCoolRemain = 0.0f;
			skillActivated = false;
        }

		fillValue = skillCoolRemain / skillCoolTime;
	}

	void RestartCool()
	{
		linkedCharacter.PrepareRestartSkillCool();
		skillCoolRemain = skillCoolTime;
		fillValue = 1.0f;
		animator.SetInteger("Status", 0);
	}

	void ActiveDirectSkill(Skill skill)
	{
        if (GameTimer.SP.cStopped)
        {
            return;
        }
        PlayManager.SP.StartZoomMode(linkedCharacter);
		SkillPanel.SP.SetSkillKeyword(skill.keyword);

		StartCoroutine(StartDirectSkillAction(skill));

		skillActivated = true;
	}

	IEnumerator StartDirectSkillAction(Skill skill)
	{
		// Waits for the camera zoom, then for the character to be able to move, before animating;
		// the effect applies after the cast time.
		yield return new WaitForSeconds(GameCamera.SP.zoomDelay);
		while(!linkedCharacter.cMoveable)
			yield return null;

		linkedCharacter.StartSkillAnimation();

		yield return new WaitForSeconds(skill.cCastingTime);

		skill.ActivateDirect();
		PlayManager.SP.StopZoomMode(linkedCharacter);

		animator.SetInteger("Status", 2);
		yield return null;

		RestartCool();
	}
		
	void ActiveProjectileSkill(Skill skill)
	{
        if (GameTimer.SP.cStopped)
        {
            return;
        }

        PlayManager.SP.StartZoomMode(linkedCharacter);
		SkillPanel.SP.SetSkillKeyword(skill.keyword);

		StartCoroutine(StartProjectileSkillAction(skill));

		skillActivated = true;
	}

	IEnumerator StartProjectileSkillAction(Skill skill)
	{
		yield return new WaitForSeconds(GameCamera.SP.zoomDelay);
		while (!linkedCharacter.cMoveable)
			yield return null;

		linkedCharacter.StartSkillAnimation();

		// Unlike the direct skill, the projectile leaves at the start of the animation, before the
		// cast time.
		linkedCharacter.ShootSkillProjectile();

		yield return new WaitForSeconds(skill.cCastingTime);

		PlayManager.SP.StopZoomMode(linkedCharacter);

		animator.SetInteger("Status", 2);
		yield return null;

		RestartCool();
	}


	public void SetLinkedCharacter(GameCharacter character)
	{
		if (character == null)
			return;

		linkedCharacter = character;

		if (linkedCharacter.cModel.cEgoType == Character.EgoType.Monster)
        {
			// Monsters mirror the whole gauge; turning the icon another 180 degrees cancels that
			// for the icon so it is not drawn flipped.
			transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 180.0f, 0.0f));
			itemImage.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 180.0f, 0.0f));
		}

		ResetLinkedCharacterItem();
	}

    public void ResetLinkedCharacterItem()
    {
        if (linkedCharacter.cSkill != null)
        {
            itemImage.sprite = linkedCharacter.cSkill.cProfileSprite;
            skillCoolTime = linkedCharacter.cSkill.cCoolTime;
            // A newly linked skill starts with a full cooldown, not ready.
            skillCoolRemain = skillCoolTime;
            fillValue = 1.0f; ;

			if (linkedCharacter.cModel.cEgoType == Character.EgoType.Hero && TutorialManager.IsTutorialPlayed(TutorialManager.TutorialKind.Skill) == false)
			{
				Vector3 cuePos =  transform.Find("TutPos").position;

				TutorialManager.ShowTutorial(TutorialManager.TutorialKind.Skill, 3, cuePos);
			}

			if (animator == null)
			{
				animator = GetComponent<Animator>();
				animator.enabled = true;
			}
			animator.SetInteger("Status", 0);
		}
		else
		{
			itemImage.sprite = null;
		}


		// For monsters an equipped item's icon replaces the skill icon, checked in the order
		// weapon, armor, then cPosion. A weapon usable only by monsters leaves the current icon
		// and also skips the armor and cPosion checks.
		if (linkedCharacter.cModel.cEgoType == Character.EgoType.Monster)
        {
			if (linkedCharacter.cWeapon != null)
			{
				if (linkedCharacter.cWeapon.cUsableClass != Item.UsableClass.Monster)
					itemImage.sprite = linkedCharacter.cWeapon.cProfileSprite;
			}
			else if (linkedCharacter.cArmor != null)
			{
				if (linkedCharacter.cArmor.cUsableClass != Item.UsableClass.Monster)
					itemImage.sprite = linkedCharacter.cArmor.cProfileSprite;
			}
			else if (linkedCharacter.cPosion != null)
			{
				itemImage.sprite = linkedCharacter.cPosion.cProfileSprite;
			}
		}

		// With no icon, the gauge, icon and cooldown images are all hidden.
		if (itemImage.sprite == null)
        {
			itemImage.enabled = false;
			coolImage.enabled = false;
			GetComponent<Image>().enabled = false;
        }
        else
        {
			itemImage.enabled = true;
			coolImage.enabled = true;
			GetComponent<Image>().enabled = true;
		}
    }


}
