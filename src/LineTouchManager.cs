/*
 * Tracks the pointer across the lane panels: which line is under it, whether it is held, and which
 * lane floor is lit. LineTouchPanel events call SetTouchLineIndex and SetPointState. Releasing on
 * a line mobilizes the selected monster there; in boss mode the release instead ends the boss
 * phase and passes that line to PlayManager. A lineIndex of -1 means no selectable line is under
 * the pointer.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;

public class LineTouchManager : MonoBehaviour
{
	public static LineTouchManager SP = null;

	bool isPointDown = false;
	int lineIndex = 0;
	public List<LineTouchPanel> lineToucnPanelList;
	public TextMeshProUGUI bossMessageText;

	/// <summary>
	/// Color of the floating prompts, also used by LineTouchPanel.
	/// </summary>
	public readonly static Color messageColor = new Color(168 / 255.0f, 218 / 255.0f, 50 / 255.0f);

	bool isBossMode = false;

	void Awake()
	{
		SP = this;
	}

	void MobilizeMonster()
	{
		// Mobilizing is refused while the game timer is stopped, unless this object sits under
		// TutorialUIRoot.
		if (GameTimer.SP.cStopped && transform.parent.name != "TutorialUIRoot")
		{
			return;
		}

		if (MonsterStatePanelGroup.SP.MobilizeSelectedMonster(lineIndex) == false)
		{
			if (MonsterStatePanelGroup.SP.ExistMobilizableMonsters())
				FloatingTextManager.SP.ShowFloatingText(lineToucnPanelList[lineIndex].transform, Vector3.zero, Singleton<DataManager>.instance.GetVaule("msg_selectmonster"), messageColor);
		}
	}

	public void SetPointState(bool isDown)
	{
		isPointDown = isDown;

		if (isPointDown)
		{
			if (MonsterStatePanelGroup.SP.GetSelectedMonsterCount() > 0 || lineToucnPanelList[lineIndex].bossMode.gameObject.activeInHierarchy)
				lineToucnPanelList[lineIndex].ShineOn();
		}
		else
		{
			// A release outside any selectable line does nothing further; isPointDown is already
			// cleared.
			if (lineIndex == -1)
				return;

			if (isBossMode)
			{
				StopBossMode();
			}
			else
			{
				if (GameTutorial.SP.IsTutorialShown())
                {
                    GameTutorial.SP.HideTutorial();
                    GameTutorial.SP.ResumeTime();

                    if(StageInfoSender.SP.GetStageNumber() == 1 && TutorialManager.IsTutorialPlayed(TutorialManager.TutorialKind.Summon) == false)
                    {
                        // Invoke finds the method by name, so renaming TutorialSummonTouchLine
                        // breaks this delayed hint.
                        Invoke("TutorialSummonTouchLine", 1.0f);
                    }
                }

                MobilizeMonster();

                if (lineToucnPanelList[lineIndex].isShine)
                    lineToucnPanelList[lineIndex].ShineOff();
            }
        }
	}

	void TutorialSummonTouchLine()
    {
		TutorialManager.ShowTutorial(TutorialManager.TutorialKind.Summon, 4);
	}

	public bool GetPointState()
	{
		return isPointDown;
	}

	public void SetTouchLineIndex(int index)
	{
		if (lineIndex == index)
			return;

		int prevIndex = lineIndex;

		lineIndex = index;

		// While held, the light follows the pointer from line to line, but only when monsters are
		// selected.
		if (isPointDown)
		{
			if (prevIndex != -1 && lineToucnPanelList[prevIndex].isShine)
				lineToucnPanelList[prevIndex].ShineOff();

			if (lineIndex != -1 && MonsterStatePanelGroup.SP.GetSelectedMonsterCount() > 0)
				lineToucnPanelList[lineIndex].ShineOn();
		}
	}

	/// <summary>
	/// Drops the press and unlights every lane without mobilizing anything.
	/// </summary>
	public void CancelPointDown()
	{
		isPointDown = false;

		foreach (LineTouchPanel panel in lineToucnPanelList)
		{
			if (panel.isShine)
				panel.ShineOff();
		}
	}

	public void SetLineTouchPanelSelectable(int index, bool enable)
	{
		lineToucnPanelList[index].cSelectable = enable;

		if (lineToucnPanelList[index].bossMode.gameObject.activeInHierarchy)
			lineToucnPanelList[index].SetBossMode(false);
	}

	public void StartBossMode()
	{
		CancelPointDown();
		isBossMode = true;
		bossMessageText.text = Singleton<DataManager>.instance.GetVaule("msg_bossphase");
		bossMessageText.gameObject.SetActive(true);

		// Assumes at least five panels in the list; only selectable lines get the boss marker.
		for (int i = 0; i < 5; ++i)
		{
			if(lineToucnPanelList[i].cSelectable)
				lineToucnPanelList[i].SetBossMode(true);
		}
	}

	public void StopBossMode()
	{
		CancelPointDown();
		isBossMode = false;
		bossMessageText.gameObject.SetActive(false);

		for (int i = 0; i < 5; ++i)
		{
			if (lineToucnPanelList[i].cSelectable)
				lineToucnPanelList[i].SetBossMode(false);
		}

		PlayManager.SP.StopTravelSelectMode(lineIndex);
	}

	public void MobilizeForDrop()
	{
		// Called on a drag drop: with no line under the pointer the press is just cancelled,
		// otherwise the release mobilizes into that line.
		if(lineIndex == -1)
        {
			CancelPointDown();
			return;
		}

		SetPointState(false);
	}
}
