/*
 * Holds the row of MonsterStatePanel buttons and tracks which one is selected, and Awake exposes
 * the group through the static SP. Panels report a selection through onChangeSelectMonsterPanel,
 * and mobilize, count and item queries then go to the selected panel. The group also updates all
 * panels in bulk, returns live monsters to their panels by cButtonIndex, and sums the HP still
 * waiting.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class MonsterStatePanelGroup : MonoBehaviour
{
	public static MonsterStatePanelGroup SP;

    /// <summary>
    /// Indexed by each monster's cButtonIndex, so the list order must match the buttons the
    /// monsters were assigned to.
    /// </summary>
    public List<MonsterStatePanel> monsterStatePanelList;
    private MonsterStatePanel selectedMonsterStatusPanel;

    /// <summary>
    /// Background sprites that panels switch between for the normal, boss and selected states.
    /// </summary>
    [SerializeField]
    public Sprite bgNomal;
    [SerializeField]
    public Sprite bgBoss;
    [SerializeField]
    public Sprite bgSelect;

    private int bossMonsterIndex = -1;

	public int cBossMonsterIndex
	{
		get	{ return bossMonsterIndex; }
		set	{ bossMonsterIndex = value; }
	}

	void Awake()
	{
		SP = this;
	}

	public void SetAllSelectable(bool usable)
	{
		for(int i = 0; i < monsterStatePanelList.Count; i++)
		{
			monsterStatePanelList[i].SetSelectable(usable);
		}
	}

	public void SetOnSelectState(int index)
	{
		// The index is not range-checked, and the panel may still refuse selection when it is
		// unselectable, empty or the timer is stopped.
		monsterStatePanelList[index].onSelect();
	}

	public void RefreshAllItemColor()
	{
		for(int i = 0; i < monsterStatePanelList.Count; i++)
		{
			monsterStatePanelList[i].RefreshItemColor();
		}
	}

	public void onChangeSelectMonsterPanel(MonsterStatePanel monsterStatePanel)
	{
		// Reselecting the current panel does nothing; otherwise the previous panel is unselected
		// before the new one is stored.
		if(selectedMonsterStatusPanel == monsterStatePanel)
		{
			return;
		}

		if(selectedMonsterStatusPanel != null)
		{
			selectedMonsterStatusPanel.UnSelect();
		}

		selectedMonsterStatusPanel = monsterStatePanel;
	}

    public bool MobilizeSelectedMonster(int lineIndex)
    {
        // Returns false and mobilizes nothing when there is no selection or the selected panel is
        // empty.
        if (selectedMonsterStatusPanel == null)
            return false;

        if (selectedMonsterStatusPanel.GetMonsterCount() == 0)
        {
            return false;
        }
        
        selectedMonsterStatusPanel.MobilizeMonster(lineIndex);

        return true;
    }

    public bool IsSelectedNextMonsterHasItem()
    {
        if (selectedMonsterStatusPanel == null)
            return false;

        return selectedMonsterStatusPanel.IsNextMonsterHasItem();
    }

    public void MobilizeAllMonsterList()
    {
        for (int i = 0; i < monsterStatePanelList.Count; i++)
        {
            // Each panel runs its own coroutine, so all panels release their monsters at the same
            // time.
            monsterStatePanelList[i].UnSelect();
            monsterStatePanelList[i].MobilizeAllMonster();
        }
    }

    public int GetSelectedMonsterCount()
    {
        if (selectedMonsterStatusPanel == null)
            return 0;

		return selectedMonsterStatusPanel.GetMonsterCount();
    }

    public void RefillLiveMonster(GameMonster monster)
    {
        if (monster == null)
            return;

        // The returned monster is frozen and parked at x -1000, out of view, until it is mobilized
        // again.
        monster.SetMoveable(false);
        monster.SetEnablePhysics(false);

        monster.transform.position = new Vector3(-1000f, 0f, 0f);

        monsterStatePanelList[monster.cButtonIndex].AddMonster(monster);
        monsterStatePanelList[monster.cButtonIndex].ChangeImageGray(MonsterStatePanel.GrayType.None);
    }

    public void RefillAllLiveMonsters()
    {
		// Starts at 4 and keeps the smallest button index among the returned monsters; monsters on
		// buttons 3 and 1 select panel 1, and with no live monsters panel 4 is selected.
		int liveMonsterSelectIndex = 4;

		List<GameCharacter> liveMonsterList = PlayManager.SP.GetAllLiveMonsterList();

		for(int i = 0; i < liveMonsterList.Count; i++)
		{
			GameMonster monster = liveMonsterList[i] as GameMonster;

			RefillLiveMonster(monster);

			if(monster.cButtonIndex < liveMonsterSelectIndex)
			{
				liveMonsterSelectIndex = monster.cButtonIndex;
			}
		}
                
        SetOnSelectState(liveMonsterSelectIndex);
    }

    public bool ExistMobilizableMonsters()
    {
		bool isMobilizable = false;

		for(int i = 0; i < monsterStatePanelList.Count; i++)
		{
			// Stops at the first non-empty panel; with no panels the result is false.
			isMobilizable = monsterStatePanelList[i].GetMonsterCount() == 0 ? false : true;

			if(isMobilizable)
			{
				break;
			}
		}

		return isMobilizable;
    }

	public List<GameMonster> GetAllMoneterList()
	{
		// Builds a new list in panel order, with each panel's queue front first.
		List<GameMonster> moneterList = new List<GameMonster>();

		for(int i = 0; i < monsterStatePanelList.Count; i++)
		{
			if(0 < monsterStatePanelList[i].GetMonsterCount())
			{
				moneterList.AddRange(monsterStatePanelList[i].GetMonsterList());
			}
		}

		return moneterList;
	}

	public float GetRemainMonstersTotalHp()
	{
		float remainMonstersTotalHp = 0f;

		for(int i = 0; i < monsterStatePanelList.Count; i++)
		{
			remainMonstersTotalHp += monsterStatePanelList[i].GetRemainMonstersHp();
		}

		return remainMonstersTotalHp;
	}
}
