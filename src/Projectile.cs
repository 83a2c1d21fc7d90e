/*
 * A projectile that sits at its owner's spawn point until shot, then flies straight along x and
 * hits opposing characters. SetOwner must come first, because Update and every hit read owner.
 * ReserveShoot fixes the direction and starts Shoot after a delay. Update moves the projectile,
 * and the trigger callbacks route to CheckCollider. A hit either deals plain damage or, with an
 * owner skill, applies that skill's effects. StopMoving is the single exit: it clears the skill's
 * reference and destroys the object. While GameTimer is stopped, movement halts and the child
 * particle systems are paused.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Projectile : MonoBehaviour 
{
	[SerializeField]
	private float					moveSpeed = 30;
	GameCharacter 					owner;
	Skill									ownerSkill;
	[SerializeField]
	private float 					stopDelay = 0f;
	[SerializeField]
	private bool 						throughable = false;
	
	/// <summary>
	/// Hits count only while this is true. Shoot sets it, and a stopping hit or StopMoving clears
	/// it.
	/// </summary>
	bool									effective = false;
	/// <summary>
	/// Set at the start of StopMoving so neither Update nor a hit starts a second stop coroutine.
	/// </summary>
	bool									stopReserved = false;
	bool									particlePaused = false;

	[SerializeField]
	public Vector3					positionOffset;	

	[SerializeField]
	private Particle.ParticleType 	explosionParticle;
	[SerializeField]
	private EnumClass.EffectSound 	explosionSound;
	
	Vector3							moveDirection;
	/// <summary>
	/// Last character hit. OnTriggerStay fires every physics step, so without this the same target
	/// would be hit repeatedly.
	/// </summary>
	Transform						hitEnemy;

	public bool 					moveable { get; set; }	// 발사 중인 상태인가?

	
	void Start () {
		moveable = false;
		effective = false;
	}
	
	// Update is called once per frame
	void Update () {
		
		if(owner == null){
			return;
		}
		// 영점 조준
		if(moveable == false){
			// Before launch, the projectile tracks the same spawn point Skill.ActivateProjectile
			// uses: the weapon point, then the projectile spawner, then the owner's own position.
			if(owner.cWeaponPoint != null){
				transform.position	= owner.cWeaponPoint.position;
			} else if(owner.cProtectileSpawner != null){
				transform.position	= owner.cProtectileSpawner.position;
			} else {
				transform.position	= owner.transform.position;
			}
		}else{

			// The particlePaused flag makes pausing and resuming happen once per stop rather than
			// every frame.
			if(GameTimer.SP.cStopped == true){
				if(!particlePaused){
					PauseParticle();	
				}
				return;
			}
			if(particlePaused == true){
				ResumeParticle();
			}

			// With moveSpeed 30 at 60 fps, each frame moves about 0.5 units.
			Vector3	delta = moveDirection * moveSpeed * Time.deltaTime;
			transform.position	+= delta;
			
			if( false == stopReserved )
			{

				Vector3 startPos = PlayManager.SP.GetMonsterStartPosition(0);
				// Leaving the field ends the flight. For example, with lane 0's monster start at
				// x=40, the projectile stops past x=55; it also stops 15 units before the hero
				// start x.
				if( startPos.x + 15 < transform.position.x ){
						StartCoroutine(StopMoving());
				}
				else
				{
					Vector3 curPos = transform.position;
					if( curPos.x < PlayManager.SP.GetHeroStartPosition(0).x - 15 )
					{
						StartCoroutine(StopMoving());
					}
				}
			}
		}
	}
	
	void PauseParticle()
	{

		ParticleSystem[] systems = GetComponentsInChildren<ParticleSystem>();
		if(systems != null){
			for(int i = 0; i < systems.Length; i++)
			{
				systems[i].Pause();
			}
		}
		particlePaused = true;
	}
	
	void ResumeParticle()
	{
	
		ParticleSystem[] systems = GetComponentsInChildren<ParticleSystem>();
		if(systems != null){
			for(int i = 0; i < systems.Length; i++)
			{
				systems[i].Play();	
			}
		}

		particlePaused = false;
	}
	
	public void SetOwner(GameCharacter character)
	{
		owner = character;
	}

	public void SetOwnerSkill( Skill skill)
	{
		ownerSkill = skill;
	}
	
	public void ReserveShoot(Vector3 hitPos, float waitTime)
	{
		Vector3 dstPos		= hitPos;
		// Copying y and z from the current position makes the direction purely along x. For
		// example, a hit point 10 to the right gives (1,0,0); an equal x gives a zero vector, and
		// the projectile does not move.
		dstPos.y			= transform.position.y;
		dstPos.z			= transform.position.z;
		Vector3 delta		= dstPos - transform.position;

		moveDirection		= delta.normalized;
		
		transform.LookAt(dstPos);
		StartCoroutine(Shoot(waitTime));
	}
	
	IEnumerator Shoot(float delay)
	{
		yield return new WaitForSeconds(delay);
		
		moveable			= true;
		effective			= true;

		transform.localScale	= new Vector3(1f, 1f, 1f);

		// A nonzero through count on the owner's effector makes the projectile pierce. The flag is
		// never reset afterwards.
		if( owner.cEffector.throughProjectileCount != 0)
		{
			throughable		= true;
		}
	}
	
	void OnTriggerEnter(Collider other) {
		if(effective){
			CheckCollider(other);
		}
	}
	
	void OnTriggerStay(Collider other)
	{
		if(effective){
			// for Collider.enable == false
			if(throughable == false){
				CheckCollider(other);
			}
		}
	}
	
	void CheckCollider(Collider other)
	{
		// Only solid colliders count. Hero-owned shots hit only Monster tags and Monster-owned
		// shots hit only Hero tags; an owner with neither tag passes both checks.
		if(other.isTrigger == true){
			return;
		}
		if(owner.gameObject.tag == "Hero" && other.tag != "Monster")
		{
			return;
		}
		if(owner.gameObject.tag == "Monster" && other.tag != "Hero")
		{
			return;
		}
		GameCharacter character = other.gameObject.GetComponent<GameCharacter>();
		if(character != null){

			if(hitEnemy != null && hitEnemy == character.transform)
			{
				return;
			}
			hitEnemy	= character.transform;
			GameCharacter.HitType hitType = GameCharacter.HitType.None;
			// A target at 0 HP takes no damage and shows no particle or sound, but it can still
			// stop the projectile below.
			if(character.cHpGauge.cCurHP != 0){
				// With no skill, SetDamage decides the hit type, and it may return Avoid. Skill
				// hits always count as Hit.
				if(ownerSkill == null) {
					hitType			= character.SetDamage(owner);
				} 
				else 
				{
					ActivateSkill(character);
					hitType = GameCharacter.HitType.Hit;
				}

				if(explosionParticle != Particle.ParticleType.None){
       				Singleton<ParticleManager>.instance.ShowParticle(character, explosionParticle);
				}
				if( explosionSound != EnumClass.EffectSound.None){
					Singleton<SoundManager>.instance.PlaySound(explosionSound, 1f, EnumClass.SoundChannel.Nomal);
				}
			}

			// An avoided attack leaves the projectile flying so it can reach the next character.
			if(!throughable && hitType != GameCharacter.HitType.Avoid)	
			{
				effective			= false;

				if(!stopReserved)
				{
					StartCoroutine(StopMoving());
				}
			}
		}
	}

	private void ActivateSkill(GameCharacter target)
	{
		if(target == null){
			return;
		}
		foreach( SkillEffect skillEffect in ownerSkill.cSkillEffectList)
		{
			if(skillEffect.splashType == SkillEffect.SplashType.Rectangle){
				// The box is centred on the projectile and 30 high. For example, a horizontal size
				// of 10 and a vertical size of 6 cover x±5 and z±3.
				Bounds bound = new Bounds(transform.position, new Vector3(skillEffect.splashRectHorizontal, 30, skillEffect.splashRectVertical));
				
				List<GameCharacter> targetlist = null;
				if(owner.cModel.cEgoType == Character.EgoType.Hero){
					targetlist = PlayManager.SP.GetAllLiveMonsterList(false);
				} else if(owner.cModel.cEgoType == Character.EgoType.Monster)
				{
					targetlist = PlayManager.SP.GetLiveHeroList(false);
				}
				
				// Returning here ends the whole method, so later effects in the list are not
				// applied either.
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
						character.cEffector.ActivateSkillEffect(skillEffect);	
					}
				}
			}
			else
			{
				// Non-rectangle effects reach only the character actually hit.
				target.cEffector.ActivateSkillEffect(skillEffect);	
			}
		}
	}

	IEnumerator StopMoving()
	{
		stopReserved			= true;
		yield return new WaitForSeconds(stopDelay);
		
		moveable				= false;
		effective				= false;
		hitEnemy				= null;

		// Clearing the skill's reference keeps Skill.ActivateProjectile from destroying this
		// object a second time.
		if(ownerSkill != null){
			ownerSkill.cProjectile	= null;
		}
		
		Destroy(gameObject);
	}

}
