/*
 * Drives one summon button in the battle UI: it queues GameMonster objects, shows their profile,
 * count and optional item icons, and releases them one at a time into a lane.
 * MonsterStatePanelGroup feeds it through AddMonster, controls it through SetSelectable and
 * onSelect, and forwards mobilize requests to the selected panel. The queue is first-in first-out:
 * MobilizeMonster takes index 0. itemMonster marks which queued monster carries an item, and that
 * mark drives icon graying and the potion, skill and equip tutorials. Update fades the whole panel
 * while GameTimer reports stopped, except under a parent named TutorialUIRoot.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using static EnumClass;
using TMPro;
using UnityEngine.EventSystems;

public class MonsterStatePanel : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerUpHandler
{
	public Image profileImage;
	public Image itemImage;
    public Image itemHeroImage;

    public Transform itemParticle;
	public TextMeshProUGUI countText;
	public Image bgImage;
	/// <summary>
	/// Shared tint that Update writes to every graphic; its alpha fades between downAlpha and 1,
	/// and it is set to white in Start.
	/// </summary>
	Color alphaColor;

	/// <summary>
	/// Becomes true once any added monster's model has the Boss class and is never reset here, so
	/// one boss gives the whole panel the boss background.
	/// </summary>
	bool boss = false;	
    public List<Sprite> heroSpriteList;

    public enum GrayType
    {
        None,
        Gray,
    }

    /// <summary>
    /// Queue of waiting monsters; index 0 is the next one mobilized and the one whose name, HP and
    /// item status the panel reports.
    /// </summary>
    private List<GameMonster> monsterList;

	private bool selectable = false;
	/// <summary>
	/// Queued monster that carries the item shown in itemImage; it is compared by reference against
	/// the front of the queue.
	/// </summary>
	private GameMonster itemMonster = null;
	/// <summary>
	/// Alpha the panel fades down to while the game timer is stopped.
	/// </summary>
	private float downAlpha = 0.2f;

	public GameMonster cItemMonster
	{
		get { return itemMonster; }
	}

    void Awake()
    {
        monsterList = new List<GameMonster>();
    }

    void Start()
    {
        alphaColor = new Color(1, 1, 1, 1);

        bgImage = gameObject.GetComponent<Image>();

        // Image materials are shared assets, so each one is cloned before this panel writes _Color
        // and _GrayscaleAmount; otherwise graying one panel would gray every panel that uses the
        // same material.
        if (bgImage.material != null)
        {
            bgImage.material = new Material(bgImage.material);
        }

        if (profileImage.material != null)
        {
            profileImage.material = new Material(profileImage.material);
        }

        if (itemImage.material != null)
        {
            itemImage.material = new Material(itemImage.material);
        }

        if (itemHeroImage.material != null)
        {
            itemHeroImage.material = new Material(itemHeroImage.material);
        }
    }

    void Update()
    {
        // Alpha moves 10 units per second, so a full fade from 1 to 0.2 takes 0.08 seconds; colors
        // are rewritten only while alpha is still changing.
        if (GameTimer.SP.cStopped && transform.parent.name != "TutorialUIRoot")
        {
            if (downAlpha < alphaColor.a)
            {
                alphaColor.a -= Time.deltaTime * 10f;

                if (alphaColor.a < downAlpha)
                {
                    alphaColor.a = downAlpha;
                }

                bgImage.color = alphaColor;
                profileImage.color = alphaColor;
                itemImage.color = alphaColor;
                itemHeroImage.color = alphaColor;
                countText.color = alphaColor;
            }
        }
        else
        {
            if (alphaColor.a < 1f)
            {
                alphaColor.a += Time.deltaTime * 10f;

                if (1f < alphaColor.a)
                {
                    alphaColor.a = 1f;
                }

                bgImage.color = alphaColor;
                profileImage.color = alphaColor;
                itemImage.color = alphaColor;
                itemHeroImage.color = alphaColor;
                countText.color = alphaColor;
            }
        }
    }

	public void SetSelectable(bool usable)
	{
		// An empty panel stays unselectable whatever is requested, so onSelect and UnSelect both
		// do nothing on it.
		if(monsterList.Count == 0)
		{
			selectable = false;
			return;
		}
		
		selectable = usable;
	}

	public void RefreshItemColor()
	{
		// Item icons are in full color only while the item carrier is next in line; any other
		// front monster grays them.
		if(itemImage.sprite != null && monsterList.Count > 0)
		{
			if(monsterList[0] == itemMonster)	itemImage.material.SetFloat("_GrayscaleAmount", 0);
			else								itemImage.material.SetFloat("_GrayscaleAmount", 1);
		}

        if (itemHeroImage.sprite != null && monsterList.Count > 0)
        {
            if (monsterList[0] == itemMonster) itemHeroImage.material.SetFloat("_GrayscaleAmount", 0);
            else itemHeroImage.material.SetFloat("_GrayscaleAmount", 1);
        }
    }

	public void SetProfileImage(Sprite sprite)
	{
		// A null sprite leaves the panel untouched; otherwise the profile and count become visible
		// and any gray left by an empty queue is removed.
		if (sprite == null)
			return;

		profileImage.enabled = true;
		profileImage.sprite = sprite;

		countText.gameObject.SetActive(true);

		ChangeImageGray(GrayType.None);
	}

	public void onSelect()
    { 
        // The hover is hidden before the guards, so even a rejected press clears a preview left by
        // a previous panel.
        HoverView.SP.HideHoverMoster();

        if (!selectable) 
        { 
            return;
        }

        if (monsterList.Count == 0)
        {
            return;
        }

        if (GameTimer.SP.cStopped && transform.parent.name != "TutorialUIRoot")
        {
            return;
        }

        // The group unselects the previously selected panel, which restores that panel's normal or
        // boss background.
        bgImage.sprite = MonsterStatePanelGroup.SP.bgSelect;
		MonsterStatePanelGroup.SP.onChangeSelectMonsterPanel(this);
        
        if(0 < monsterList.Count)
        {
            string name = monsterList[0].name;
            // The last seven characters are dropped without checking what they are, so the front
            // monster's object name is expected to end in Monster; for example GoblinMonster gives
            // Goblin.
            name = name.Remove(name.Length - "Monster".Length, "Monster".Length);
            HoverView.SP.ShowHoverMonster(name);
        }
    }

	public void UnSelect()
    {
        // Unselectable panels are skipped, so their background stays as it is.
        if (!selectable)
        {
            return;
        }

        if (boss)
        {
            bgImage.sprite = MonsterStatePanelGroup.SP.bgBoss;
        }
        else
        {
            bgImage.sprite = MonsterStatePanelGroup.SP.bgNomal;
        }
    }

	public void AddMonster(GameMonster monster)
	{
		if(monster == null)
			return;

		// The model is cast to Monster only to read its class type.
		Monster monsterModel = monster.cModel as Monster;

		if(Monster.ClassType.Boss == monsterModel.classType)
		{
			boss = true;
		}

        monsterList.Add(monster);
        // The count text shows the queue length, for example x3 after the third add.
        countText.text = string.Format("x{0}", monsterList.Count);

        if (boss)
        {
            bgImage.sprite = MonsterStatePanelGroup.SP.bgBoss;
        }
        else
        {
            bgImage.sprite = MonsterStatePanelGroup.SP.bgNomal;
        }
    }

    public void SetItem(Item item)
    {
        if (item == null)
            return;

        itemImage.sprite = item.cProfileSprite;
        itemImage.gameObject.SetActive(true);

        // The item's usable class value indexes heroSpriteList; when it is out of range, the hero
        // icon keeps whatever sprite and visibility it already had.
        if ((int)item.cUsableClass < heroSpriteList.Count)
        {
            itemHeroImage.sprite = heroSpriteList[(int)item.cUsableClass];
            itemHeroImage.gameObject.SetActive(true);
        }
    }

	public void SetItemMonster(GameMonster monster)
	{
		// A null monster keeps the previous item carrier.
		if(monster == null)
			return;

		itemMonster = monster;
	}

	public void MobilizeMonster(int lineIndex)
	{
        if (monsterList.Count == 0)
        {
            return;
        }

		// The front monster is initialized, activated, given its lane and removed from the queue
		// before it is registered with PlayManager and starts moving.
		GameMonster liveMonster = monsterList[0];


        liveMonster.Initialize();
		liveMonster.gameObject.SetActive(true);
		liveMonster.cLineIndex = lineIndex;

		monsterList.RemoveAt(0);
		countText.text = string.Format("x{0}", monsterList.Count);
        
		PlayManager.SP.RegisterLiveMonster(liveMonster, PlayManager.PlaceType.place);

		// 몬스터 이동 시작
		liveMonster.StartMovement();

        Singleton<ParticleManager>.instance.ShowParticle(liveMonster, Particle.ParticleType.ef_summon);

        Singleton<SoundManager>.instance.PlaySound(EffectSound.ch_summon, 1f); 

        // When the carrier leaves, its item icons are hidden. A potion or skill carrier also
        // closes any open tutorial and queues that tutorial's second step, if the tutorial has not
        // been played yet.
        if (liveMonster == itemMonster)
        {
            itemImage.gameObject.SetActive(false);
            itemHeroImage.gameObject.SetActive(false);

            if (itemMonster.cPosion != null)
            {
                if (!TutorialManager.IsTutorialPlayed(TutorialManager.TutorialKind.Posion))
                {
                    if (GameTutorial.SP.IsTutorialShown())
                    {
                        GameTutorial.SP.HideTutorial();
                    }

                    // Invoke calls the method by name after half a second, so renaming
                    // TutorialPosionMonsterSummoned or TutorialSkillMonsterSummoned breaks this
                    // without a compile error.
                    Invoke("TutorialPosionMonsterSummoned", 0.5f);
                }
            }
            else if (itemMonster.cSkill != null)
            {
                if (!TutorialManager.IsTutorialPlayed(TutorialManager.TutorialKind.Skill))
                {
                    if (GameTutorial.SP.IsTutorialShown())
                    {
                        GameTutorial.SP.HideTutorial();
                    }

                    Invoke("TutorialSkillMonsterSummoned", 0.5f);
                }
            }
        }
        else
        {
            // A different monster left, so the new front may be the carrier and its icon color is
            // recomputed.
            RefreshItemColor();
        }

        if (monsterList.Count == 0)
        {
            ChangeImageGray(GrayType.Gray);
        }

        if(IsNextMonsterHasItem())
        {
            if (itemMonster.cPosion != null)
            {
                if (!TutorialManager.IsTutorialPlayed(TutorialManager.TutorialKind.Posion))
                {
                    TutorialManager.ShowTutorial(TutorialManager.TutorialKind.Posion, 1);
                }
            }
            else if (itemMonster.cWeapon != null)
            {
                if (!TutorialManager.IsTutorialPlayed(TutorialManager.TutorialKind.Equip))
                {
                    if (PlayManager.SP.GetLiveHeroInLine(2) != null)
                    {
                        TutorialManager.ShowTutorial(TutorialManager.TutorialKind.Equip, 2);
                    }
                }
            }

            Singleton<ParticleManager>.instance.ShowParticle(itemParticle, Particle.ParticleType.ef_drop_ready);
            Singleton<SoundManager>.instance.PlaySound(EffectSound.stage_appearance, 1f, SoundChannel.System);    
        }
    }

    private void TutorialPosionMonsterSummoned()
    {
        // Runs after the delay and expects the carrier's HP gauge to have a child named TutPos for
        // the tutorial to point at.
        Vector3 cuePos = itemMonster.cHpGauge.transform.Find("TutPos").position;
        TutorialManager.ShowTutorial(TutorialManager.TutorialKind.Posion, 2, cuePos);
    }

    private void TutorialSkillMonsterSummoned()
    {
        Vector3 cuePos = itemMonster.cHpGauge.transform.Find("TutPos").position;
        TutorialManager.ShowTutorial(TutorialManager.TutorialKind.Skill, 2, cuePos);
    }

    public void MobilizeAllMonster()
    {
        // The coroutine is started by name, so the same string can stop it, and renaming the
        // coroutine breaks this call.
        StartCoroutine("AutoMobilizeMonster");
    }

	IEnumerator AutoMobilizeMonster()
	{
		// Waits while the timer is stopped, and ends early with the rest still queued when
		// GetRandomLineIndex returns -1. Otherwise one monster leaves every 0.1 seconds, so five
		// monsters take about 0.4 seconds after the first.
		while(0 < monsterList.Count)
		{
            while (GameTimer.SP.cStopped)
            {
                yield return null;
            }

            int lineIndex = PlayManager.SP.GetRandomLineIndex();

            if (-1 == lineIndex)
            {
                yield break;
            }

            MobilizeMonster(lineIndex);

			yield return new WaitForSeconds(0.1f);
		}
	}

	public int GetMonsterCount()
	{
		return monsterList.Count;
	}

    public bool IsNextMonsterHasItem()
    {
        // An empty queue has no next monster, so the result is false even when itemMonster is set.
        if (monsterList.Count == 0)
            return false;

        if (monsterList[0] == itemMonster)
        {
            return true;
        }

        return false;
    }

    public void ChangeImageGray(GrayType type)
    {
        // Only the background and profile change: None gives a white tint with no grayscale, and
        // Gray gives a half-gray tint with full grayscale. RefreshItemColor grays the item icons
        // separately.
        if(type == GrayType.None)
        {
            Color c = new Color(1f, 1f, 1f);
            bgImage.material.SetColor("_Color", c);
            profileImage.material.SetColor("_Color", c);

            bgImage.material.SetFloat("_GrayscaleAmount", 0f);
            profileImage.material.SetFloat("_GrayscaleAmount", 0f);
        }
        else if(type == GrayType.Gray)
        {
            Color c = new Color(0.5f, 0.5f, 0.5f);
            bgImage.material.SetColor("_Color", c);
            profileImage.material.SetColor("_Color", c);

            bgImage.material.SetFloat("_GrayscaleAmount", 1f);
            profileImage.material.SetFloat("_GrayscaleAmount", 1f);
        }
    }

    /// <summary>
    /// Dragging keeps the hover preview repositioned; ending the drag or releasing the pointer
    /// hides it.
    /// </summary>
    public void OnBeginDrag(PointerEventData eventData)
    {
        HoverView.SP.ResetHoverMonsterPosition();
    }

    public void OnDrag(PointerEventData eventData)
    {
        HoverView.SP.ResetHoverMonsterPosition();
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        HoverView.SP.HideHoverMoster();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        HoverView.SP.HideHoverMoster();
    }

	public List<GameMonster> GetMonsterList()
	{
		// Returns the panel's own queue, not a copy, so changes made by callers alter what this
		// panel mobilizes.
		return monsterList;
	}

	public float GetRemainMonstersHp()
	{
		if(monsterList.Count == 0)
		{
			return 0f;
		}

		// Every queued monster is assumed to have the front monster's MaxHP; for example, three
		// queued monsters with MaxHP 120 give 360.
		return monsterList[0].cModel.cStet.GetValue(Stet.StetType.MaxHP) * monsterList.Count;
	}
}
