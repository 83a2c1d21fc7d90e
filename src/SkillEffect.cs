using UnityEngine;
using System;

[Serializable]
public class SkillEffect : Effect
{
	public enum EffectType
	{
		UpStetValue,										
		UpStetRate,										
		DownStetValue,										
		DownStetRate,										
		Reflect,											
		ReduceDamage,										
		PhysicalAttack,										
		MagicalAttack,										
		AddDamage,	  								
		Die,												
		Faint,												
		Freeze,												
		ThrowDown,										
		FastCool,										
		Push,											
		RepeatAttack,									
		ThroghProjectile,									
		FastSkillCool,
		Concentrating,
		Shield,											
		CancelBuff,										
		CancelDebuff,									
		MakeShort,										// 기본 공격 속도 증가	
		RecoverHP,										// 지속적 체력 회복
		Revive,											
		SlowMove,									
		SlowCool,										
		FastMove,
		SummonGolem,									//골렘 소환		
		ShieldAttack,									// 보호막이 있으면 데미지 추가....		
	}
	
	public enum BuffType
	{
		Buff,
		Debuff
	}
	
	public enum PeriodType
	{
		OnceImmediately,
		OnceAffterSec,
		DuringSec,
		DuringSecEach
	}
	
	public enum TargetType
	{
		Self,
		AttackTarget,
		AllColleagues,
		AllEnemys,
		SpecialOptColleague,
		SpecialOptEnemy,
		ColleagueExceptSelf,
		LinesHighestHPEnemy,
		Anyone
	}
	
	public enum TargetSpecipic
	{
		ID,
		RoleType,
		AttackType,
		DealType,
		HighestStet,
		LowesStet
	}
	
	public enum SplashType
	{
		None,
		Rectangle,
		Line
	}

	public EffectType						effectType;
	
	public BuffType							buffType;								// Buff / Debuff 여부
	public PeriodType						periodType;								// 주기적 or 단발성
	/// <summary>
	/// For DuringSecEach, X is the tick interval and Y the total duration.
	/// </summary>
	public float							periodSecondX;							// 지속 시간 or 주기 (주기 - Periodic timer)
	public float							periodSecondY;							// 지속 시간 (주기 - Duration timer)
	public TargetType						targetType;								// 대상 타입
	public TargetSpecipic					targetSpecipic;							// 특수 대상 지정을 선택했을 경우
	public string							specipicID = string.Empty;						// 대상 지정이 ID일 경우 참조할 부분
	public Character.RoleType				specipicRoleType;						// 역할에 따른 대상 지정시 사용할 역할 타입
	public Character.AttackType				specipicAttackType;						// 공격형에 따른 대상 지정시 사용할 공격형
	public Character.DealType				specipicDealType;						// 딜량 타입에 따른 대상 지정시 사용할 타입
	public Stet.StetType					specipicStetType;						// 능력치에 따른 대상 지정시 사용할 능력치 타입
	public SplashType						splashType;								// 범위 타입 (광역기 / 라인내 광역)
	public float							splashRectHorizontal;					// 사각형 광역일 경우 가로폭
	public float							splashRectVertical;						// 사각형 광역일 경우 세로폭
	
	/// <summary>
	/// Also copies Effect base fields through base(origin).
	/// </summary>
	public SkillEffect(SkillEffect origin = null):base(origin){			// 아무 파라메터 없이 origin이 비어있을 경우 기본 생성자 역할을 한다.
		if (origin == null){
				return;
		}
		buffType							= origin.buffType;
		periodType							= origin.periodType;
		periodSecondX						= origin.periodSecondX;
		periodSecondY						= origin.periodSecondY;
		targetType							= origin.targetType;
		targetSpecipic						= origin.targetSpecipic;
		specipicID							= origin.specipicID;
		specipicRoleType					= origin.specipicRoleType;
		specipicAttackType					= origin.specipicAttackType;
		specipicDealType					= origin.specipicDealType;
		specipicStetType					= origin.specipicStetType;
		splashType							= origin.splashType;
		splashRectHorizontal				= origin.splashRectHorizontal;
		splashRectVertical					= origin.splashRectVertical;
		effectType							= origin.effectType;
	}
}
