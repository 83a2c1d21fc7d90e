/*
 * A skill item built from a SkillInfo that sends its effects to characters chosen through
 * PlayManager. InitSkillEffects binds every effect to the owner and creates a golem once for
 * summon effects, so the owner must be set first. Direct skills run ActivateDirect, which summons
 * the golem or sends each effect to ActivateSkillEffect to pick its targets. Projectile skills run
 * ActivateProjectile; the spawned Projectile applies the effects on hit and clears cProjectile
 * when it ends. Target lists depend on the owner's ego type: for a Hero, colleagues are the live
 * heroes and enemies the monsters; for a Monster, the reverse. Any other ego type finds no list,
 * and nothing happens.
 */
using UnityEngine;
using System.Collections.Generic;

public class Skill : Item
{
	public enum ActiveCondition
	{
		Immediately,
		ExistTarget,
		ExistEnemy
	}

	public enum ApplyType
	{
		Direct,
		Projectile
	}
	
	public enum CancelInterruptType
	{
		None,
		PhysDamage,
		MagDamage,
		AnyDamage
	}
	
	private ApplyType					applyType;
	string									motion = string.Empty;
	ActiveCondition						activeCondition;
	/// <summary>
	/// The prefab handed to owner.MakeProjectile on each projectile activation.
	/// </summary>
	Object								projectilePrefab = null;
	float									coolTime = 0f;
	float									castingTime = 0f;
	CancelInterruptType					cancelInterruptType = CancelInterruptType.None;
	Particle.ParticleType 				motionParticle = Particle.ParticleType.None;
	EnumClass.EffectSound 				motionSound = EnumClass.EffectSound.None;
	float								motionParticleDelay = 0f;
	List<SkillEffect>					skillEffectList;
	/// <summary>
	/// The live projectile, if any. Projectile.StopMoving sets this to null.
	/// </summary>
	Projectile							projectile;
	/// <summary>
	/// Created only on the first InitSkillEffects that has a summon prefab, then reused for every
	/// later summon.
	/// </summary>
	GameGolem							golem;

	
	public Skill(SkillInfo skillInfo)
	{
		keyword				= skillInfo.keyword;
		itemType			= Item.ItemType.Skill;
		usableClass			= skillInfo.usableClass;
		profileSprite		= skillInfo.profileSprite;

		applyType			= skillInfo.applyType;
		activeCondition		= skillInfo.activeCondition;
		projectilePrefab 	= skillInfo.projectile;
		coolTime 			= skillInfo.coolTime;
		castingTime 		= skillInfo.castingTime;
		cancelInterruptType	= skillInfo.cancelType;
		motion 				= skillInfo.motion;
		motionParticle 		= skillInfo.motionParticle;
		motionParticleDelay	= skillInfo.motionParticleDelay;
		motionSound 		= skillInfo.motionSound;
		// Shares the info's list reference, so both objects see the same effect objects.
		skillEffectList		= skillInfo.cSkillEffectList;
	}

	public ApplyType cApplyType
	{
		get{ return applyType; }
	}

	public ActiveCondition cActiveCondition
	{
		get{ return activeCondition; }
	}
	
	public Object cProjectilePrefab
	{
		get{ return projectilePrefab; }
	}
	
	public float cCoolTime
	{
		get{ return coolTime; }
		set{ coolTime = value; }
	}
	
	public float cCastingTime
	{
		get{ return castingTime; }
	}
	
	public CancelInterruptType cCancelInterruptType
	{
		get{ return cancelInterruptType; }
	}
	
	public string cMotion
	{
		get{ return motion; }
	}
	
	public Particle.ParticleType cMotionParticle
	{
		get{ return motionParticle; }
	}
	
	public EnumClass.EffectSound cMotionSound
	{
		get{ return motionSound; }
	}

	public float cMotionParticleDelay
	{
		get{ return motionParticleDelay; }
	}

	public List<SkillEffect> cSkillEffectList
	{
		get{ return skillEffectList; }
	}

	public Projectile cProjectile
	{
		get{ return projectile; }
		set{ projectile = value; }
	}
	
	public GameGolem cGolem
	{
		get{ return golem; }
	}

	public void InitSkillEffects()
	{
		foreach(SkillEffect skillEffect in skillEffectList)
		{
			// Every effect records the owner and the skill's sprite. Calling this again reassigns
			// the golem's owner and re-initializes it without creating a new golem.
			skillEffect.cOwner = owner;
			skillEffect.sprite = profileSprite;
			
			// 골렘 소환 스킬의 경우 소환될 골렘 인스턴스화.
			if(skillEffect.effectType == SkillEffect.EffectType.SummonGolem){
				if(skillEffect.prefab == null){
					continue;
				}
				if(golem == null){
					// The golem is parked far away at (-1000,100,0) and kept inactive until
					// ActivateDirect summons it. The effect's rate and seconds are copied onto it.
					GameObject droid = (GameObject)GameObject.Instantiate(skillEffect.prefab);
					golem = droid.GetComponent<GameGolem>();
					golem.transform.position = new Vector3(-1000, 100, 0);
					golem.cStetScale = skillEffect.rate;
					golem.cUsableTime = skillEffect.seconds;
					golem.gameObject.SetActive(false);
				}
				golem.cOwner = owner;
				golem.Initialize();
			}
		}
	}

	public void ActivateDirect()
	{
		if(skillEffectList == null){
			return;
		}
		if(skillEffectList.Count == 0){
			return;
		}
		foreach(SkillEffect skillEffect in skillEffectList)
		{
			// 골렘 소환은 스킬 발동시 따로 처리한다.
			if(skillEffect.effectType == SkillEffect.EffectType.SummonGolem){
				// Summoning is skipped when no golem was created or the golem is marked for
				// destruction.
				if(golem == null){
					continue;
				}
				if(golem.cDestroyReserveed){
					continue;
				}
				// For a hero owner, every live monster in the owner's lane gets physics, a +100 x
				// push and the golem as its target. For a monster owner, that lane's hero is
				// pushed by -100 x instead.
				if(owner.cModel.cEgoType == Character.EgoType.Hero){
					List<GameCharacter> monsterList = PlayManager.SP.GetLiveMonsterList(owner.cLineIndex);
					foreach( GameCharacter monster in monsterList)
					{
						monster.SetEnablePhysics(true);
						monster.cPhysicsBody.velocity = new Vector3(100, 0, 0);
						monster.cTarget = golem;
					}
				} else if(owner.cModel.cEgoType == Character.EgoType.Monster){
					// A lane without a live hero has no one to push.
					GameCharacter hero = PlayManager.SP.GetLiveHeroInLine(owner.cLineIndex);
					if(hero != null){
						hero.SetEnablePhysics(true);
						hero.cPhysicsBody.velocity = new Vector3(-100, 0, 0);
						hero.cTarget = golem;
					}
				}
				
				// For example, a hero at (0,0,0) places the golem at (8,0,10) facing 135 degrees;
				// a monster owner uses +5 x instead and -135 degrees.
				Vector3 placePos = owner.transform.position;
				if(owner.cModel.cEgoType == Character.EgoType.Hero){
					placePos.x += 8;
					placePos.z += 10;
					golem.cAnchor.transform.localRotation = Quaternion.Euler(0, 135, 0);
				} else if(owner.cModel.cEgoType == Character.EgoType.Monster)
				{
					placePos.x += 5;
					placePos.z += 10;
					golem.cAnchor.transform.localRotation = Quaternion.Euler(0, -135, 0);
				}
				
				golem.transform.position = placePos;
				golem.gameObject.SetActive(true);
				golem.Summon();
			} 
			else {
				ActivateSkillEffect(skillEffect);	
			}
		}
	}

	private void ActivateSkillEffect(SkillEffect se)
	{
		if(se == null){
			return;
		}
		bool dead = false;
		// Only Revive passes true to the PlayManager list getters; every other effect passes
		// false.
		if(se.effectType == SkillEffect.EffectType.Revive){
			dead = true;
		}
		if(se.targetType == SkillEffect.TargetType.AllColleagues)
		{
			List<GameCharacter> targetList = null;
			if(owner.cModel.cEgoType == Character.EgoType.Hero){
				targetList = PlayManager.SP.GetLiveHeroList(dead);
			} else if(owner.cModel.cEgoType == Character.EgoType.Monster)
			{
				targetList = PlayManager.SP.GetAllLiveMonsterList(dead);
			}
			
			if(targetList == null){
				return;
			}
			if(targetList.Count == 0){
				return;
			}
			
			foreach(GameCharacter character in targetList)
			{
				character.cEffector.ActivateSkillEffect(se);
			}
		}
		else if(se.targetType == SkillEffect.TargetType.AllEnemys)
		{
			List<GameCharacter> targetList = null;
			if(owner.cModel.cEgoType == Character.EgoType.Hero){
				targetList = PlayManager.SP.GetAllLiveMonsterList(dead);
			} else if(owner.cModel.cEgoType == Character.EgoType.Monster)
			{
				targetList = PlayManager.SP.GetLiveHeroList(dead);
			}
			
			if(targetList == null){
				return;
			}
			if(targetList.Count == 0){
				return;
			}
			if(se.effectType == SkillEffect.EffectType.PhysicalAttack
			   || se.effectType == SkillEffect.EffectType.MagicalAttack)
			{
				// For example, a rate of 90 against 3 enemies gives rateD 30. The result is stored
				// on the effect object itself, which every target then reads.
				se.rateD = se.rate / targetList.Count;	// 광역기는 인원수로 공격력을 나눈다.
			}
			foreach(GameCharacter character in targetList)
			{
				character.cEffector.ActivateSkillEffect(se);
			}
		}
		else if(se.targetType == SkillEffect.TargetType.AttackTarget)
		{
			
			// A rectangle splash centres its box on the owner's target. With no target, the only
			// result is the effect's particle on the owner, and only if that particle spawns in
			// the Field.
			if(owner.cTarget != null){
				if(se.splashType == SkillEffect.SplashType.Rectangle){
					Bounds bound = new Bounds(owner.cTarget.transform.position, new Vector3(se.splashRectHorizontal, 30, se.splashRectVertical));
					
					List<GameCharacter> targetlist = null;
					if(owner.cModel.cEgoType == Character.EgoType.Hero){
						targetlist = PlayManager.SP.GetAllLiveMonsterList(false);
					} else if(owner.cModel.cEgoType == Character.EgoType.Monster)
					{
						targetlist = PlayManager.SP.GetLiveHeroList(false);
					}
					
					if(targetlist == null){
						return;
					}
					if(targetlist.Count == 0){
						return;
					}
					foreach(GameCharacter character in targetlist)
					{
						if(bound.Contains(character.transform.position))
						{
							character.cEffector.ActivateSkillEffect(se);	
						}
					}
				} else {
					owner.cTarget.cEffector.ActivateSkillEffect(se);
				}
			}else{
				ParticleSetting p = Singleton<ParticleManager>.instance.GetParticleSetting(se.targetParticle);
				if(p != null){
					if(p.spawnType == Particle.ParticleSpawnType.Field){
						Singleton<ParticleManager>.instance.ShowParticle(owner, se.targetParticle);
					}
				}
			}
		}
		else if(se.targetType == SkillEffect.TargetType.ColleagueExceptSelf)
		{
			
			List<GameCharacter> targetList = null;
			if(owner.cModel.cEgoType == Character.EgoType.Hero){
				targetList = PlayManager.SP.GetLiveHeroList(dead);
			} else if(owner.cModel.cEgoType == Character.EgoType.Monster)
			{
				targetList = PlayManager.SP.GetAllLiveMonsterList(dead);
			}
			
			if(targetList == null){
				return;
			}
			if(targetList.Count == 0){
				return;
			}
			
			foreach(GameCharacter character in targetList)
			{
				// The owner is excluded by reference.
				if(character != owner)
				{
					character.cEffector.ActivateSkillEffect(se);
				}
			}
		}
		else if(se.targetType == SkillEffect.TargetType.Self)
		{
			owner.cEffector.ActivateSkillEffect(se);
		}
		else if(se.targetType == SkillEffect.TargetType.SpecialOptColleague)
		{
			List<GameCharacter> targetList = null;
			if(owner.cModel.cEgoType == Character.EgoType.Hero){
				targetList = PlayManager.SP.GetLiveHeroList(dead);
			} else if(owner.cModel.cEgoType == Character.EgoType.Monster)
			{
				targetList = PlayManager.SP.GetAllLiveMonsterList(dead);
			}
			
			if(targetList == null){
				return;
			}
			if(targetList.Count == 0){
				return;
			}
			
			ActivateForSpecialOption(se, targetList);	
		}
		else if(se.targetType == SkillEffect.TargetType.SpecialOptEnemy)
		{
			List<GameCharacter> targetList = null;
			if(owner.cModel.cEgoType == Character.EgoType.Hero){
				targetList = PlayManager.SP.GetAllLiveMonsterList(dead);
			} else if(owner.cModel.cEgoType == Character.EgoType.Monster)
			{
				targetList = PlayManager.SP.GetLiveHeroList(dead);
			}
			
			if(targetList == null){
				return;
			}
			if(targetList.Count == 0){
				return;
			}
			
			ActivateForSpecialOption(se, targetList);
		}
		else if(se.targetType == SkillEffect.TargetType.LinesHighestHPEnemy)
		{
			if(owner.cModel.cEgoType == Character.EgoType.Hero){
				// 라인 별로 체력이 가장 높은 놈에게 발동
				for(int i = 0; i < 5; i++){
					List<GameCharacter> enemyLineList = PlayManager.SP.GetLiveMonsterList(i);
					if(enemyLineList.Count == 0){
						continue;
					}
					
					float highHP = 0;
					GameCharacter highEnemy = null;
					foreach(GameCharacter enemy in enemyLineList){
						if(highHP < enemy.cHpGauge.cCurHP){
							highHP = enemy.cHpGauge.cCurHP;
							highEnemy = enemy;
						}
					}
					if(highEnemy != null){
						highEnemy.cEffector.ActivateSkillEffect(se);
					}
				}
				
			} else if(owner.cModel.cEgoType == Character.EgoType.Monster)
			{
				// 모든 영웅에게 발동
				List<GameCharacter> targetList = PlayManager.SP.GetLiveHeroList(false);
				// A monster owner ignores lanes and hits every live hero.
				for(int i = 0; i < targetList.Count; i++)
				{
					targetList[i].cEffector.ActivateSkillEffect(se);	
				}
			}
		}
		else if(se.targetType == SkillEffect.TargetType.Anyone)
		{
			List<GameCharacter> targetList = null;
			if(owner.cModel.cEgoType == Character.EgoType.Hero){
				targetList = PlayManager.SP.GetAllLiveMonsterList(dead);
			} else if(owner.cModel.cEgoType == Character.EgoType.Monster)
			{
				targetList = PlayManager.SP.GetLiveHeroList(dead);
			}
			
			if(targetList == null){
				return;
			}
			if(targetList.Count == 0){
				return;
			}
			
			// Only the first character in PlayManager's list order is affected.
			targetList[0].cEffector.ActivateSkillEffect(se);
		}
	}

	private void ActivateForSpecialOption(SkillEffect se, List<GameCharacter> targetList)
	{
		if(targetList == null){
			return;
		}
		if(targetList.Count == 0){
			return;
		}
		
		if(se.targetSpecipic == SkillEffect.TargetSpecipic.HighestStet)
		{
			GameCharacter highestTarget = null;
			// Starting at -1 lets the first non-negative stat win, and the strict compare keeps
			// the earliest on a tie. For example, stats 5, 9, 9 pick the second character.
			float highestStetValue = -1;
			foreach(GameCharacter character in targetList)
			{
				float stetValue = character.cModel.cStet.GetValue(se.specipicStetType);
				if(highestStetValue < stetValue){
					highestTarget = character;
					highestStetValue = stetValue;
				}
			}
			if(highestTarget != null){
				highestTarget.cEffector.ActivateSkillEffect(se);
			}
		}
		else if(se.targetSpecipic == SkillEffect.TargetSpecipic.LowesStet)
		{
			GameCharacter lowestTarget = null;
			// Starting this high lets the first character's stat replace it. Ties keep the
			// earliest.
			float lowestStetValue = 10000000000;
			foreach(GameCharacter character in targetList)
			{
				float stetValue = character.cModel.cStet.GetValue(se.specipicStetType);
				if(stetValue < lowestStetValue){
					lowestTarget = character;
					lowestStetValue = stetValue;
				}
			}
			if(lowestTarget != null){
				lowestTarget.cEffector.ActivateSkillEffect(se);
			}
		} 
		else 
		{
			// The other specifics act as filters: every matching character gets the effect, and no
			// match means no effect.
			foreach(GameCharacter character in targetList)
			{
				if(se.targetSpecipic == SkillEffect.TargetSpecipic.AttackType){
					if(character.cModel.cAttackType == se.specipicAttackType)
					{
						character.cEffector.ActivateSkillEffect(se);
					}
				} else if(se.targetSpecipic == SkillEffect.TargetSpecipic.DealType){
					if(character.cModel.cDealType == se.specipicDealType)
					{
						character.cEffector.ActivateSkillEffect(se);
					}
				} else if(se.targetSpecipic == SkillEffect.TargetSpecipic.ID){
					if(character.cModel.cKeyword == se.specipicID)
					{
						character.cEffector.ActivateSkillEffect(se);
					}
				} else if(se.targetSpecipic == SkillEffect.TargetSpecipic.RoleType){
					if(character.cModel.cRoleType == se.specipicRoleType)
					{
						character.cEffector.ActivateSkillEffect(se);
					}
				}
			}
		}
	}

	public void ActivateProjectile()
	{
		// Any earlier projectile is destroyed first, so each skill has at most one.
		if(projectile != null ){
			Object.Destroy(projectile.gameObject);
			projectile = null;
		}
		projectile	= owner.MakeProjectile(projectilePrefab);
		// If MakeProjectile returns null, nothing more happens and cProjectile stays null.
		if(projectile == null)return;

		projectile.SetOwnerSkill(this);
		
		// Uses the same spawn point order as Projectile.Update before launch.
		if(owner.cWeaponPoint != null){
			projectile.transform.position		= owner.cWeaponPoint.position;
		} else if(owner.cProtectileSpawner != null){
			projectile.transform.position		= owner.cProtectileSpawner.position;
		} else {
			projectile.transform.position		= owner.transform.position;
		}
		
		projectile.gameObject.SetActive(true);
	}

	public void UnactivateProjectile()
	{
		if(projectile != null)
		{
			// Hides the projectile but keeps the reference, so the next ActivateProjectile
			// destroys it.
			projectile.gameObject.SetActive(false);
		}
	}
}
