using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using Parse;
using JsonFx.Json;
using static EnumClass;

/// <summary>
/// 전투씬에서 쓰이는 인스턴스들을 관리하는 매니저 클래스.<para/>
/// 위치 참조용 Transform void Get()메서드가 있는 List에 Transform 인스턴스를 배열해놓고,
/// 이 배열의 인덱스번호를 GameCharacter 인스턴스에 런타임 배정해서 사용.
/// <para/> 1. GameCharacter : 전투씬에 배치되는 모든 Character/Monster의 공통 Class.
/// <para/> 2. GameCharacter-GameHero : Character를 상속받아, 미션 캐릭터 Character model에 GameObject factory method를 적용한 것. Animator, particle, 아웃라인 컨트롤 등 관리.
/// <para/> 3. GameCharacter-GameMonster : Character와 Monster를 상속받아, 미션 몬스터 Monster model에 GameObject factory method를 적용한 것. Animator, particle, 아웃라인 컨트롤 등 관리.
/// </summary>
public class PlayManager : MonoBehaviour
{
	/// <summary>
	/// Static instance for other components; the most recent Awake overwrites it, so only one
	/// PlayManager should exist per scene.
	/// </summary>
	public static PlayManager SP;


	// *미션에 배치된 캐릭터 정보
	// liveHero/Monster: 현재 미션 내에 배치되어 활동 중인 영웅/몬스터GameObject들을 저장
	// HeroStartPosition / MonsterStartPosition : 캐릭터/몬스터 가 탄생하는 위치를 각 라인별로 저장하는 Transform.
	//			태생 좌표가 다른 Transform의 x,z 좌표에 대해 상대적일 때, 
	//			Random 메서드로 생성되는 위치의 범위가 현재 라인 내에 있도록 하기 위해 이 Transform을 참조한다.
	private Dictionary<int, GameCharacter> liveHeroDic;
	/// <summary>
	/// Heroes in registration order. liveHeroDic holds the same heroes keyed by lane index, so a
	/// lane can hold at most one live hero.
	/// </summary>
	private List<GameCharacter> liveHeroList; // order by line index
	/// <summary>
	/// One list per lane, indices 0 to 4. Every per-lane switch in this class maps only these five
	/// lanes.
	/// </summary>
	private List<GameCharacter> liveMonsterList1, liveMonsterList2, liveMonsterList3, liveMonsterList4, liveMonsterList5;
	private List<GameCharacter> deadHeroList, deadMonsterList;
	public List<Transform> heroStartPositionList, monsterStartPositionList;
	private GameCharacter leftEndHero, rightEndHero;
	private GameCharacter leftEndMonster1, leftEndMonster2, leftEndMonster3, leftEndMonster4, leftEndMonster5;
	public Transform projectiles;  // 투사체GameObject들의 부모Transform
	private int timeCount, heroCount, monsterCount;
	private int funcTimeCount, funcReviveCount;
	private GameCharacter concentratingMonster, concentratingHero;
	private bool isEnd;
	private GameMonster travelMonster;

	/// <summary>
	/// Interval between scans for the left-end units. The cached ends can be up to this many
	/// seconds stale between scans.
	/// </summary>
	public float waitCheckCharacter = 1f; // 숫자가 크면: 맨 앞/뒤 몬스터를 오래된 정보로 측정한 게 많아지고, 작으면 매번 측정해서 cpu 부하가 커진다.

	public float waitColleagueDistance = 100f;
	public float waitColleagueTime = 1f;
	public float monsterSpawnRange = 10f; // 몬스터가 배치될 때 z좌표에 부여되는 오차범위
	public float characterReviveTime = 1.5f;
	public float targetNoticeMagnif = 2f;

	public int cTimeCount { get => timeCount; set => timeCount = value; }
	public int cHeroCount { get => heroCount; set => heroCount = value; }
	public int cMonsterCount { get => monsterCount; set => monsterCount = value; }
	public int cFuncTimeCount { get => funcTimeCount; set => funcTimeCount = value; }
	public int cFuncReviveCount { get => funcReviveCount; set => funcReviveCount = value; }
	public GameCharacter cConcentratingMonster
	{
		get => concentratingMonster;
		set => concentratingMonster = value;
	}
	public GameCharacter cConcentratingHero
	{
		get => concentratingHero;
		set => concentratingHero = value;
	}


	private void Awake()
	{
		SP = this;
		liveHeroDic = new Dictionary<int, GameCharacter>();
		liveHeroList = new List<GameCharacter>();
		liveMonsterList1 = new List<GameCharacter>();
		liveMonsterList2 = new List<GameCharacter>();
		liveMonsterList3 = new List<GameCharacter>();
		liveMonsterList4 = new List<GameCharacter>();
		liveMonsterList5 = new List<GameCharacter>();
		deadHeroList = new List<GameCharacter>();
		deadMonsterList = new List<GameCharacter>();
	}


	/// <summary>
	/// Check monsterList/heroList cyclically to find the farthest monster/hero from Base, 
	/// and assign look-up targets to opposite-faction GameCharacter instances which is near to the monster/hero.
	/// 항상 yield return 몬스터/영웅 리스트에서 기지로부터 가장 먼(wave의 가장 앞선) 몬스터/영웅을 찾아, 상대 진영의 캐릭터들의 접근/포착 타겟으로 지정
	/// </summary>
	private IEnumerator CheckSideEndCharacters()
	{
		while (true)
		{
			// Only left ends are computed here. The right-end fields are never assigned in this
			// class.
			leftEndHero = GetSideEndOfList(liveHeroList, SideOpt.left);
			leftEndMonster1 = GetSideEndOfList(liveMonsterList1, SideOpt.left);
			leftEndMonster2 = GetSideEndOfList(liveMonsterList2, SideOpt.left);
			leftEndMonster3 = GetSideEndOfList(liveMonsterList3, SideOpt.left);
			leftEndMonster4 = GetSideEndOfList(liveMonsterList4, SideOpt.left);
			leftEndMonster5 = GetSideEndOfList(liveMonsterList5, SideOpt.left);
			yield return new WaitForSeconds(waitCheckCharacter);
		}
	}


	public void StartGamePlay()
	{
		// This loop runs until the object is disabled or destroyed, so calling StartGamePlay twice
		// starts a second scanning loop.
		StartCoroutine(CheckSideEndCharacters());
		foreach (GameCharacter hero in liveHeroList)
			hero.StartMovement();
		TileManager.SP.StartSpawn();
		MonsterStatePanelGroup.SP.SetAllSelectable(true);
		MonsterStatePanelGroup.SP.RefreshAllItemColor();
		GameTimer.SP.StartCount();
		
		MonsterStatePanelGroup.SP.SetOnSelectState(0);
		HoverView.SP.HideHoverMoster();

		// 장비 튜토리얼
		if (!TutorialManager.IsTutorialPlayed(TutorialManager.TutorialKind.Posion)
			&& MonsterStatePanelGroup.SP.monsterStatePanelList[0].cItemMonster != null &&
			MonsterStatePanelGroup.SP.monsterStatePanelList[0].cItemMonster.cPosion != null)
		{
			TutorialManager.ShowTutorial(TutorialManager.TutorialKind.Posion, 0, Vector3.zero);
		}

		if (!TutorialManager.IsTutorialPlayed(TutorialManager.TutorialKind.Equip)
			&& MonsterStatePanelGroup.SP.monsterStatePanelList[0].cItemMonster != null &&
			MonsterStatePanelGroup.SP.monsterStatePanelList[0].cItemMonster.cWeapon != null)
		{
			TutorialManager.ShowTutorial(TutorialManager.TutorialKind.Equip, 0, Vector3.zero);
		}

		if (!TutorialManager.IsTutorialPlayed(TutorialManager.TutorialKind.Skill)
			&& MonsterStatePanelGroup.SP.monsterStatePanelList[0].cItemMonster != null &&
			MonsterStatePanelGroup.SP.monsterStatePanelList[0].cItemMonster.cSkill != null)
		{
			TutorialManager.ShowTutorial(TutorialManager.TutorialKind.Skill, 0, Vector3.zero);
		}

		if (!TutorialManager.IsTutorialPlayed(TutorialManager.TutorialKind.Boss)
			&& MonsterStatePanelGroup.SP.cBossMonsterIndex != -1)
		{
			// The boss panel must have a child named "TutPos", or Find returns null and reading
			// position throws.
			Vector3 cuePos = MonsterStatePanelGroup.SP.monsterStatePanelList[MonsterStatePanelGroup.SP.cBossMonsterIndex].transform.Find("TutPos").position;
			TutorialManager.ShowTutorial(TutorialManager.TutorialKind.Boss, 0, cuePos);
		}

		if (Singleton<ModeManager>.instance.CurrentMode == Mode.Normal)
		{
		}

	}


	public List<GameCharacter> GetLiveHeroList(bool isDead)
	{
		if (isDead)
			return deadHeroList;
		return liveHeroList;
	}


	/// <summary>
	/// Valid lanes are 0 to 4. Any other index returns null, which callers that call Add or Remove
	/// on the result do not check.
	/// </summary>
	public List<GameCharacter> GetLiveMonsterList(int lineIndex)
	{
		if (lineIndex == 0) return liveMonsterList1;
		else if (lineIndex == 1) return liveMonsterList2;
		else if (lineIndex == 2) return liveMonsterList3;
		else if (lineIndex == 3) return liveMonsterList4;
		else if (lineIndex == 4) return liveMonsterList5;
		return null;
	}


	/// <summary>
	/// spawn(from backup to heroList) or deploy(from heroList to playScene) 되는 Hero의 초기위치 설정.
	/// </summary>
	public void RegisterLiveHero(GameCharacter hero)
	{
		if (hero == null) return;
		liveHeroList.Add(hero);
		// Dictionary.Add throws if a hero is already registered on this lane, so remove the old
		// hero first.
		liveHeroDic.Add(hero.cLineIndex, hero);
		if (deadHeroList.Contains(hero))
			deadHeroList.Remove(hero);
		LineTouchManager.SP.SetLineTouchPanelSelectable(hero.cLineIndex, true);

		// deploy 좌표를 StartPositions를 참조해 설정
		Vector3 fixedPosition = heroStartPositionList[hero.cLineIndex].position;
		hero.transform.position = fixedPosition;
	}


	/// <summary>
	/// spawn(from backup to monsterList) or deploy(from monsterList to playScene) 된 Monster 좌표를 PlayScene에 배치.
	/// </summary>
	public void RegisterLiveMonster(GameCharacter monster, PlaceType type)
	{
		if (monster == null) return;
		List<GameCharacter> monsterLine = GetLiveMonsterList(monster.cLineIndex);
		monsterLine.Add(monster);
		if (deadMonsterList.Contains(monster))
			deadMonsterList.Remove(monster);

		// With PlaceType.none the monster is only tracked and keeps its current position.
		if (type != PlaceType.none)
		{
			PlaceLiveMonster(monster, type);
		}

	}


	/// <summary>
	/// Character/Monster의 모든 객체를 이 method를 통해 소멸시킴. spawn 전 선택화면에서 지워진 객체 말고, spawn 후 지워진 객체면 이 method 하나만 쓰면 됨.
	/// </summary>
	public void DeleteLiveCharacter(GameCharacter character)
	{
		if (character == null) return;

		if (character.cModel.cEgoType == Character.EgoType.Hero)
		{
			// The counters are decremented per death. The end check below fires as soon as either
			// side reaches zero.
			heroCount = PlayManager.SP.cHeroCount - 1;
			DeleteLiveHero(character);
		}
		else if (character.cModel.cEgoType == Character.EgoType.Monster)
		{
			Monster monster = character.cModel as Monster;
			bool isBoss = monster.classType == Monster.ClassType.Boss;
			// Kill experience is granted before the monster is removed. It goes only to heroes
			// that are alive at this moment. A boss adds 5000 score and any other monster adds
			// 500.
			OfferKillExp(isBoss);
			if (isBoss)
				GameScorePanel.SP.AddScore(5000);
			else
				GameScorePanel.SP.AddScore(500);
			monsterCount = PlayManager.SP.cMonsterCount - 1;
			DeleteLiveMonster(character);
		}

		// check end of play.
		if (monsterCount == 0 || heroCount == 0)
		{
			// Repeated calls are harmless: CheckEndOfPlay exits while an end sequence is already
			// running.
			StartCoroutine(CheckEndOfPlay());
		}
	}
	public void DeleteLiveHero(GameCharacter hero)
	{
		if (hero == null) return;
		if (concentratingHero == hero)
			concentratingHero = null;
		liveHeroList.Remove(hero);
		liveHeroDic.Remove(hero.cLineIndex);
		deadHeroList.Add(hero);
		LineTouchManager.SP.SetLineTouchPanelSelectable(hero.cLineIndex, false);
	}


	/// <summary>
	/// DeleteLiveMonster() removes monster at liveMonsterList not a skillStateMonster.
	/// deadMonster is monster at GameMonsterStatePanel, skillStateMonster from queue(see MonsterStatePanelGroup class).
	/// EndIndicator can't find left end monster at the end of the line 
	/// because deadMonster is not existing at liveMonsterList.
	/// </summary>
	public bool DeleteLiveMonster(GameCharacter monster)
	{
		if (monster == null) return false;
		// find left end monster in line. set left end monster null if the monster will be die.
		GameCharacter leftEndMonster = GetLeftEndMonster(monster.cLineIndex);
		// Clears the cached left end right away so GetLeftEndMonster does not return a dead
		// monster before the next scan.
		if (leftEndMonster == monster)
		{
			if (monster.cLineIndex == 0) leftEndMonster1 = null;
			else if (monster.cLineIndex == 1) leftEndMonster2 = null;
			else if (monster.cLineIndex == 2) leftEndMonster3 = null;
			else if (monster.cLineIndex == 3) leftEndMonster4 = null;
			else if (monster.cLineIndex == 4) leftEndMonster5 = null;
		}
		if (concentratingMonster == monster)
			concentratingMonster = null;
		List<GameCharacter> monsterLine = GetLiveMonsterList(monster.cLineIndex);
		bool isSuccess = monsterLine.Remove(monster);
		deadMonsterList.Add(monster);
		// This tutorial is offered on every monster death until it has been played once.
		if (!TutorialManager.IsTutorialPlayed(TutorialManager.TutorialKind.Summon))
		{
			TutorialManager.ShowTutorial(TutorialManager.TutorialKind.Summon, 5, Vector3.zero);
		}
		return isSuccess;
	}


	/// <summary>
	///  Place simulation monster from the standby room in playScene.
	/// </summary>
	public void PlaceLiveMonster(GameCharacter monster, PlaceType type)
	{
		// The base position is the lane's monster start transform, indexed by cLineIndex.
		Vector3 pos = monsterStartPositionList[monster.cLineIndex].position;
		// zIndex를 다음 번 몬스터의 X위치를 멀리서 시작하도록 함.
		if (type == PlaceType.replace)
		{
			// Re-placed monsters start 20 units further along x than freshly placed ones.
			pos = new Vector3(pos.x + 20f, pos.y, pos.z);
		}
		float monsterSpawnRange = SP.monsterSpawnRange;
		// Only z is randomised, within ±monsterSpawnRange. With the default 10, z lands anywhere
		// from pos.z - 10 to pos.z + 10.
		Vector3 position = new Vector3(pos.x, pos.y, pos.z + Random.Range(-monsterSpawnRange, monsterSpawnRange));
		monster.transform.position = position;
		monster.cState = GameCharacter.State.Idle;

	}

	public void ReplaceLiveMonster(GameCharacter monster, int newLineIndex = -1)
	{
		DeleteLiveMonster(monster);
		// -1 picks the lane of a random live hero (with none alive the monster keeps its lane). 0 to
		// 4 re-place on that lane, and 5 hands the monster back to the state panel group. Above 5
		// the monster is only deleted.
		if (newLineIndex < 5)
		{
			if (newLineIndex == -1) newLineIndex = GetRandomLineIndex(); // this class has random method of line changing.
			if (newLineIndex != -1) monster.cLineIndex = newLineIndex;
			PlayManager.SP.RegisterLiveMonster(monster, PlayManager.PlaceType.replace);
		}
		else if (newLineIndex == 5)
		{
			MonsterStatePanelGroup.SP.RefillLiveMonster(monster as GameMonster);
		}

	}


	public Vector3 GetHeroStartPosition(int lineIndex)
	{
		return heroStartPositionList[lineIndex].position;
	}
	public Vector3 GetMonsterStartPosition(int lineIndex)
	{
		return monsterStartPositionList[lineIndex].position;
	}
	public GameCharacter GetLeftEndHero()
	{
		return leftEndHero;
	}
	public GameCharacter GetLeftEndMonster(int lineIndex)
	{
		if (lineIndex == 0) return leftEndMonster1;
		else if (lineIndex == 1) return leftEndMonster2;
		else if (lineIndex == 2) return leftEndMonster3;
		else if (lineIndex == 3) return leftEndMonster4;
		else if (lineIndex == 4) return leftEndMonster5;
		return null;
	}

	public GameCharacter GetRandomMonsterInLine(int lineIndex)
	{
		List<GameCharacter> charactersInMonster = null;
		if (lineIndex == 0) charactersInMonster = liveMonsterList1;
		else if (lineIndex == 1) charactersInMonster = liveMonsterList2;
		else if (lineIndex == 2) charactersInMonster = liveMonsterList3;
		else if (lineIndex == 3) charactersInMonster = liveMonsterList4;
		else if (lineIndex == 4) charactersInMonster = liveMonsterList5;
		else return null;
		if (charactersInMonster.Count == 0) return null;
		// The int overload of Random.Range excludes its upper bound, so the index stays within
		// Count - 1.
		return charactersInMonster[Random.Range(0, charactersInMonster.Count)];
	}

	public int GetLiveHeroCount()
	{
		return liveHeroList.Count;
	}

	/// <summary>
	/// GameMonster의 Indicator 제어용. 이 몬스터 lane 위의 가장 뒤 영웅을 찾음. worldPosition 산출용으로 GameCharacter를 return
	/// </summary>
	public GameCharacter GetLiveHeroInLine(int lineIndex)
	{
		if (!liveHeroDic.ContainsKey(lineIndex)) return null;
		return liveHeroDic[lineIndex];
	}
	public List<GameCharacter> GetAllLiveMonsterList(bool isDead = false)
	{
		if (isDead)
			return deadMonsterList;
		List<GameCharacter> list = new List<GameCharacter>();
		list.AddRange(liveMonsterList1);
		list.AddRange(liveMonsterList2);
		list.AddRange(liveMonsterList3);
		list.AddRange(liveMonsterList4);
		list.AddRange(liveMonsterList5);
		return list;
	}


	public int GetAllLiveMonsterCount(bool isDead = false)
	{
		if (isDead)
			return deadMonsterList.Count;
		int count = 0;
		count += liveMonsterList1.Count;
		count += liveMonsterList2.Count;
		count += liveMonsterList3.Count;
		count += liveMonsterList4.Count;
		count += liveMonsterList5.Count;
		return count;
	}

	public int GetRandomLineIndex()
	{
		// Returns -1 when no hero is alive, so callers get no valid lane.
		if (liveHeroList.Count == 0)
			return -1;
		int selectNumber = Random.Range(0, liveHeroList.Count);
		GameHero hero = liveHeroList[selectNumber].GetComponent<GameHero>();
		return hero.cLineIndex;
	}


	/// <summary>
	/// 플레이 조건이 자료형 지역변수를 뺀 조건을 다 갖추었으면, 파라미터를 지정해서 fail/win 대본을 실행
	/// </summary>
	private IEnumerator CheckEndOfPlay()
	{
		// Guards against overlapping end sequences, since every death that brings a count to zero
		// starts this coroutine.
		if (isEnd)
		{
			// 이미 게임 종료 시퀀스 실행 중임.
			yield break;
		}
		// Set true here and flipped back at the end of ReserveEndOfPlay.
		isEnd = !isEnd;

		// Waits until every child under projectiles is inactive, polling every 0.1 s, so hits
		// already in flight resolve before the result is decided.
		while (ExistActiveProjectile())
		{

			yield return new WaitForSeconds(0.1f);
		}
		// Heroes are checked first, so if both sides reach zero together the result is a loss.
		if (heroCount == 0)
		{
			StartCoroutine(ReserveEndOfPlay(GameResultPanel.ResultType.Lose));
		}
		else if (monsterCount == 0)
		{
			StartCoroutine(ReserveEndOfPlay(GameResultPanel.ResultType.Win));
		}
	}

	private bool ExistActiveProjectile()
	{
		bool exist = false;
		for (int j = 0; j < projectiles.childCount; j++)
		{
			if (projectiles.GetChild(j).gameObject.activeInHierarchy)
			{
				exist = true;
				break;
			}
		}
		return exist;
	}

	private IEnumerator ReserveEndOfPlay(GameResultPanel.ResultType result)
	{
		GameTimer.SP.StopCount();
		DataBank.SaveHeroDatas();
		if (result == GameResultPanel.ResultType.Win)
		{
			int totalCount = DropItemSpawner.GetDropItemTotalCount();
			// On a win, waits frame by frame until no drop items remain on the lanes of live
			// heroes. Drops on lanes without a hero are not counted after the first pass.
			while (0 < totalCount)
			{
				totalCount = 0;
				for (int i = 0; i < liveHeroList.Count; i++)
				{
					totalCount += DropItemSpawner.GetDropItemCount(liveHeroList[i].cLineIndex);
				}
				yield return null;
			}

			// Remaining time is clamped at zero and scored at 1000 per second. For example,
			// countTime 120 and cTime 90 give 30 s, which is 30000 points. Each surviving hero
			// adds another 10000.
			float remainTime = StageInfoSender.SP.GetStageInfoBundle().countTime - GameTimer.cTime;
			if (remainTime < 0)
				remainTime = 0;
			GameScorePanel.SP.AddScore((int)(remainTime * 1000f));
			GameScorePanel.SP.AddScore(SP.GetLiveHeroCount() * 10000);
			// Invoked by name after one second, so the string must match the method name exactly.
			Invoke("OfferClearExp", 1);
			if (Singleton<ModeManager>.instance.CurrentMode == Mode.Normal)
			{
				CheckAchievementForClear();
			}
		}

		// 캐릭터들의 액션 정지
		SetAllCharactersMoveable(false, true);

		// 취소해야 공격범위 indicator의 애니메이션이 멈춤
		SetAllCharactersAnimatorSpeed(1f);

		// 결과창 표시 시퀀스 예약
		GameSceneUI.SP.ReserveShowResultWindow(result, 3.0f);
		isEnd = !isEnd;
	}


	public void SetAllCharactersMoveable(bool moveable, bool finished = false)
	{
		SetAllCharactersMoveableInList(liveHeroList, moveable, finished);
		SetAllCharactersMoveableInList(liveMonsterList1, moveable, finished);
		SetAllCharactersMoveableInList(liveMonsterList2, moveable, finished);
		SetAllCharactersMoveableInList(liveMonsterList3, moveable, finished);
		SetAllCharactersMoveableInList(liveMonsterList4, moveable, finished);
		SetAllCharactersMoveableInList(liveMonsterList5, moveable, finished);
	}

	private void SetAllCharactersMoveableInList(List<GameCharacter> list, bool moveable, bool finished = false)
	{
		foreach (GameCharacter character in list)
		{
			character.SetMoveable(moveable);
			if (finished)
			{
				character.SetAnimationInteager(0);
				if (character.cModel.cEgoType == Character.EgoType.Hero)
				{
					character.PlayAnimation("Win");
					character.ChangeFace(FaceSlot.FaceType.Clear, true, 0f);
				}
				else
				{
					character.PlayAnimation("Idle");
				}
			}
		}
	}

	public void SetAllCharactersAnimatorSpeed(float speed)
	{
		SetAllCharactersAnimatorSpeedInList(liveHeroList, speed);
		SetAllCharactersAnimatorSpeedInList(liveMonsterList1, speed);
		SetAllCharactersAnimatorSpeedInList(liveMonsterList2, speed);
		SetAllCharactersAnimatorSpeedInList(liveMonsterList3, speed);
		SetAllCharactersAnimatorSpeedInList(liveMonsterList4, speed);
		SetAllCharactersAnimatorSpeedInList(liveMonsterList5, speed);
	}
	private void SetAllCharactersAnimatorSpeedInList(List<GameCharacter> list, float speed)
	{
		foreach (GameCharacter character in list)
		{
			character.SetAnimationSpeed(speed);
		}
	}


	public void StartZoomMode(GameCharacter target)
	{
		PauseTime();
		// The zoom target is exempted from the pause and runs at full speed while everyone else is
		// frozen.
		target.SetMoveable(true);
		target.SetAnimationSpeed(1f);
		GameCamera.SP.StartZoom(target);
		SkillPanel.SP.ShowSkillName();
	}


	/// <summary>
	/// 당사자를 zoom in 상태에서 나가는 경우는 항상 ZoomOut(zoom하고 있는 영웅/몹의 객체pool의 개별멤버 당사자 객체를 target변수값으로 전달)
	/// 그리고 난 다음 Zoom In이 진행되는 경우도 ZoomOut 다음 항상 ZoomIn(zoom할 객체pool의 개별멤버 당사자 객체를 target변수값으로 전달)
	/// </summary>
	public void StopZoomMode(GameCharacter target)
	{
		ResumeTime();
		GameCamera.SP.StopZoom(target);
		SkillPanel.SP.HideSkillName();
	}


	public void StartTravelSelectMode(GameMonster target)
	{
		if (target == null) return;
		if (GameCamera.SP.IsZooming())
		{
			// Zoom is stopped first because StopZoomMode resumes time. PauseTime below then takes
			// effect for the travel selection.
			StopZoomMode(GameCamera.SP.GetZoomingCharacter());
		}
		travelMonster = target;
		PauseTime();
		LineTouchManager.SP.StartBossMode();
	}


	public void StopTravelSelectMode(int lineIndex)
	{
		// Time resumes and the travel state clears even when no monster was selected.
		if (travelMonster != null)
			travelMonster.StartTravel(lineIndex);
		ResumeTime();
		travelMonster = null;
	}


	public bool isTravelSelectMode()
	{
		return (travelMonster != null);
	}


	/// <summary>
	/// 시간을 정지한다.
	/// </summary>
	public void PauseTime()
	{
		LineTouchManager.SP.CancelPointDown();
		FloatingTextManager.SP.PauseAllMessagesAnimation();
		SetAllCharactersMoveable(false);
		// Characters are slowed to a near-zero animator speed, and timer stop and movement lock
		// are applied together. ResumeTime undoes each of these.
		SetAllCharactersAnimatorSpeed(0.001f);
		GameTimer.SP.cStopped = true;
	}


	/// <summary>
	/// 시간을 재개한다.
	/// </summary>
	public void ResumeTime()
	{
		FloatingTextManager.SP.ResumeAllMessagesAnimation();
		SetAllCharactersMoveable(true);
		SetAllCharactersAnimatorSpeed(1f);
		GameTimer.SP.cStopped = false;
	}


	public void StartReviveRetry(float delay)
	{
		GameSceneUI.SP.ReserveHideResultWindow(0f);
		StartCoroutine(ReserveReviveRetry(delay));
	}


	/// <summary>
	/// result window가 꺼진 후 객체 활성화/물리 엔진 초기화 후, 게임 타이머 초기 시작시간 부여를 위해 1초 지연.
	/// </summary>
	private IEnumerator ReserveReviveRetry(float delay)
	{
		yield return new WaitForSeconds(delay);
		// Each dead hero is prepared and then scheduled for revive.
		for (int i = 0; i < deadHeroList.Count; i++)
		{
			GameHero hero = deadHeroList[i] as GameHero;
			hero.PrepareRevive();
			hero.ReserveRevive(true);
		}

		// Waits one second after the heroes revive before monsters move again and the timer
		// resumes.
		yield return new WaitForSeconds(1.0f);
		List<GameCharacter> liveMonsterList = GetAllLiveMonsterList(false);
		for (int i = 0; i < liveMonsterList.Count; i++)
		{
			GameMonster monster = liveMonsterList[i] as GameMonster;
			monster.SetMoveable(true);
			monster.SetRegeonable(true);
			monster.SetTargetable(true);
		}
		GameTimer.SP.ResumeCount();

		// If no monster is left, the end check runs again after 0.5 s. Otherwise play continues
		// with the background music.
		if (GetAllLiveMonsterCount(false) == 0)
		{
			yield return new WaitForSeconds(0.5f);
			StartCoroutine(CheckEndOfPlay());
		}
		else
		{
			Singleton<SoundManager>.instance.ResumeBGM();
		}
	}


	/// <summary>
	/// 스테이지점프 조건에 따른 결과창 표시
	/// </summary>
	public void StartJumpStage()
	{
		GameScorePanel.SP.SetScore(StageInfoSender.SP.GetStageInfoBundle().star3Value);
		// Dead heroes are moved back to the live list so that clear experience in OfferClearExp
		// reaches every hero.
		liveHeroList.AddRange(deadHeroList);
		deadHeroList.Clear();
		OfferClearExp();
		GameSceneUI.SP.ReserveShowResultWindow(GameResultPanel.ResultType.Win, 0.1f);
	}


	/// <summary>
	/// argument가 left일 때 num값(포탈기준 x축 거리)이 가장 작은 GameCharacter 인스턴스를 return.
	/// argument가 right일 때 num값(포탈기준 x축 거리)이 가장 큰 GameCharacter 인스턴스를 return.
	/// </summary>
	enum SideOpt { left, right };
	/// <summary>
	/// Skips inactive objects and units with HP at or below zero. On equal x the earlier entry in
	/// the list wins. Returns null for a null list, an empty list or no qualifying unit.
	/// </summary>
	private GameCharacter GetSideEndOfList(List<GameCharacter> list, SideOpt opt)
	{
		GameCharacter end = null;

		if (list == null) return end;
		if (list.Count == 0) return end;

		foreach (GameCharacter target in list)
		{
			// live && root is active
			if (target.gameObject.activeInHierarchy && 0 < target.cHpGauge.cCurHP)
			{
				if (end == null)
				{
					end = target;
					continue;
				}
				if (opt == SideOpt.left)
				{
					if (target.transform.position.x < end.transform.position.x)
						end = target;
				}
				else if (opt == SideOpt.right)
				{
					if (target.transform.position.x > end.transform.position.x)
						end = target;
				}
			}
		}
		return end;
	}


	/// <summary>
	/// 살아있는 영웅들에게 몬스터 처치 경험치를 부여하고, 레벨업 시 능력치와 장비 효과를 갱신함
	/// </summary>
	public void OfferKillExp(bool isBoss = false)
	{
		for (int i = 0; i < liveHeroList.Count; i++)
		{
			GameCharacter heroChar = liveHeroList[i];
			Hero hero = heroChar.cModel as Hero;
			// On a possible level-up, equipment bonuses are removed before RemakeStet recomputes
			// the stats and are applied again after. This order keeps the bonuses from stacking on
			// the new stats.
			bool mayLvUp = hero.AddKillExp(isBoss);
			if (mayLvUp)
			{
				Singleton<ParticleManager>.instance.ShowParticle(heroChar, Particle.ParticleType.ef_ch_levelup);
				Singleton<SoundManager>.instance.PlaySound(EffectSound.stage_lvUp, 1f, SoundChannel.System);
				if (heroChar.cWeapon != null)
				{
					heroChar.cWeapon.RestoreOwnerStet();
				}
				if (heroChar.cArmor != null)
				{
					heroChar.cArmor.RestoreOwnerStet();
				}
				hero.RemakeStet();
				if (heroChar.cWeapon != null)
				{
					heroChar.cWeapon.InitEquipEffects();
				}
				if (heroChar.cArmor != null)
				{
					heroChar.cArmor.InitEquipEffects();
				}
				(heroChar as GameHero).RecoverHpForLevelUp();
			}
		}
	}


	/// <summary>
	/// 적을 다 죽이고 미션을 클리어하면 경험치를 라인에 있는 영웅들한테 준다
	/// </summary>
	private void OfferClearExp()
	{
		// Only heroes in liveHeroList receive clear experience. Hero data is saved after the loop.
		for (int i = 0; i < liveHeroList.Count; i++)
		{
			GameCharacter heroChar = liveHeroList[i];
			Hero hero = heroChar.cModel as Hero;
			bool mayLvUp = hero.AddClearExp();
			if (mayLvUp)
			{
				// 레벨업 처리 보내기 - 레벨업 소리 보내기
				Singleton<ParticleManager>.instance.ShowParticle(heroChar, Particle.ParticleType.ef_ch_levelup);
				Singleton<SoundManager>.instance.PlaySound(EffectSound.stage_lvUp, 1f, SoundChannel.System);
			}
		}
		DataBank.SaveHeroDatas();
	}


	public void CheckAchievementForKill(GameCharacter monster)
	{
		// Matches the attacker by exact class-name string and the monster type by a substring of
		// the GameObject name.
		if (monster.lastAttacker == "Warrior")
		{
			if (monster.gameObject.name.Contains("mon_0001"))
				AddAchievementCount(AchievementType.warriorKillSlime);
			else if (monster.gameObject.name.Contains("mon_0002"))
				AddAchievementCount(AchievementType.warriorKillLizard);
		}
		else if (monster.lastAttacker == "Wizard")
		{
			if (monster.cModel.cStet.GetValue(Stet.StetType.MagDef) < monster.cModel.cStet.GetValue(Stet.StetType.PhysDef))
				AddAchievementCount(AchievementType.wizardKillLowMagDef);
		}
		else if (monster.lastAttacker == "Druid")
		{
			AddAchievementCount(AchievementType.druidKillMon);
		}
		else if (monster.lastAttacker == "Archer")
		{
			AddAchievementCount(AchievementType.archerKillMon);
			if (monster.cModel.cStet.GetValue(Stet.StetType.PhysDef) < monster.cModel.cStet.GetValue(Stet.StetType.MagDef))
				AddAchievementCount(AchievementType.archerKillLowPhysDef);
		}
		// 도적 치명타
		else if (monster.lastAttacker == "Thief" && monster.lastHitType == GameCharacter.HitType.Critical)
		{
			AddAchievementCount(AchievementType.ThiefCritKillMon);
		}
		//몹 상테이상 달란트 체크
		if (0 < monster.cEffector.faintingCount)
		{
			AddAchievementCount(AchievementType.killStunMon);
		}
		if (0 < monster.cEffector.freezeCount)
		{
			AddAchievementCount(AchievementType.killFrozenMon);
		}
	}

	/// <summary>
	/// 클리어 했을 때 calculate achievement(6)
	/// </summary>
	public void CheckAchievementForClear()
	{
		// 킬 로그에 맨처음 올라간녀석이 보스라면
		if (0 < deadMonsterList.Count)
		{
			// deadMonsterList is in order of death, so index 0 is the first kill and the last
			// index is the final kill.
			if ((deadMonsterList[0].cModel as Monster).classType == Monster.ClassType.Boss)
			{
				AddAchievementCount(AchievementType.clearWithFirstBoss);
			}

			if ((deadMonsterList[deadMonsterList.Count - 1].cModel as Monster).classType == Monster.ClassType.Boss)
			{
				AddAchievementCount(AchievementType.clearWithLastBoss);
			}
		}

		// 남은 시간이 0초일 때
		if (GameTimer.SP.cCurrentCount <= 0)
		{
			AddAchievementCount(AchievementType.clearWithTimeZero);
		}
		// 남은 시간 30초 이상
		else if (30 <= GameTimer.SP.cCurrentCount)
		{
			AddAchievementCount(AchievementType.clearWithTime30);
		}

		// 기지에 영웅 캐릭터가 5명이고 보스 이외의 몬스터를 1마리 이상 남은 상태에서 클리어 했을 때
		if (GetLiveHeroCount() == 5 && 0 < MonsterStatePanelGroup.SP.cBossMonsterIndex)
		{
			AddAchievementCount(AchievementType.clearWithAllHero);
		}

		// 2스테이지 클리어 달성
		if (StageInfoSender.SP.GetStageNumber() == 2)
		{
			AddAchievementCount(AchievementType.clearStage02);
		}

		// 챕터 마무리 미션을 클리어했다면 
		int rawStageNumber = StageInfoSender.SP.GetStageNumber() - 1;
		// Every tenth stage closes a chapter. Stage 10 gives raw index 9, which is the last stage
		// of chapter 0 and maps to achievement value 22. Stage 20 gives chapter 1 and value 23.
		bool isLastStage = rawStageNumber % 10 == 9;
		if (isLastStage)
		{
			int chapter = rawStageNumber / 10;
			AchievementType chapterClear = AchievementType.clearChapter01 + chapter;
			// Counts only when that stage was not already recorded as cleared.
			if (!DataBank.IsStageClear(rawStageNumber))
			{
				AddAchievementCount(chapterClear);
			}
		}
	}


	/// <summary>
	/// Counts one for the achievement; each step whose goal the count reaches is completed on the
	/// server and lights the badge of the achievement's group.
	/// </summary>
	public void AddAchievementCount(EnumClass.AchievementType type)
	{
		AchievementData data = Singleton<AchievementDataList>.instance.GetAchievementData(type);
		if (data == null)
			return;

		data.Count++;
		for (int step = 0; step < data.achievementInfomation_.Length; step++)
		{
			if (data.achievementInfomation_[step].completeCount_ == data.Count)
			{
				Singleton<ServerManager>.instance.CompleteAchieve(AchievementData.GetAchieveId(type, step));
				Singleton<GameManager>.instance.SetNewAchievement((GameManager.EnumAchievementNewIconType)data.achievementGroup_);
			}
		}
	}

	public enum PlaceType { none, place, replace }
}
