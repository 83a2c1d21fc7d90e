/*
 * Acts as one lane's touch target: its pointer handlers filter presses and pass the rest to
 * LineTouchManager. It also plays its lane floor's shine animation on request.
 */
using UnityEngine;
using UnityEngine.UI;


public class LineTouchPanel : MonoBehaviour
{
	public int lineIndex;
	bool selectable = false;
	public bool cSelectable
	{
		get { return selectable; }
		set { selectable = value; }
	}

	public bool isShine = false;


	public Image bossMode;


	Animator shineAnimator;

	void Start()
	{
		// lineIndex must be a valid index into ShineFloors.SP.floorList.
		shineAnimator = ShineFloors.SP.floorList[lineIndex];
	}

	public void SetBossMode(bool isBossMode)
	{
		bossMode.gameObject.SetActive(isBossMode);
	}

	public void onPointDown()
	{
		// Presses are refused while the timer is stopped, unless the panel sits under
		// TutorialUIRoot (parent or grandparent) or shows the boss marker.
		if (GameTimer.SP.cStopped && transform.parent.name != "TutorialUIRoot" && transform.parent.parent.name != "TutorialUIRoot" && !bossMode.gameObject.activeInHierarchy)
		{
			return;
		}

		if (Time.time < GameTutorial.SP.touchEnableTime)
			return;

		// A press on an unselectable lane only shows a prompt, and only when that lane has no live
		// hero and monsters can still be mobilized. The prompt asks for a monster if none is
		// selected, otherwise for a line.
		if (selectable == false)
		{
			if (PlayManager.SP.GetLiveHeroInLine(lineIndex) == null && MonsterStatePanelGroup.SP.ExistMobilizableMonsters())
			{
				if(MonsterStatePanelGroup.SP.GetSelectedMonsterCount() == 0)
				{
					FloatingTextManager.SP.ShowFloatingText(transform, Vector3.zero, Singleton<DataManager>.instance.GetVaule("msg_selectmonster"), LineTouchManager.messageColor);
				}
				else
				{
					FloatingTextManager.SP.ShowFloatingText(transform, Vector3.zero, Singleton<DataManager>.instance.GetVaule("msg_selectLine"), LineTouchManager.messageColor);
				}
				
			}
			return;
		}

		LineTouchManager.SP.SetTouchLineIndex(lineIndex);
		LineTouchManager.SP.SetPointState(true);
	}

	public void onPointUp()
	{
		if (LineTouchManager.SP.GetPointState() == false)
			return;

		if (selectable == false)
		{
			LineTouchManager.SP.CancelPointDown();
			return;
		}

		LineTouchManager.SP.SetPointState(false);
	}

	public void onPointEnter()
	{
		if (selectable == false)
		{
			// Entering an unselectable lane clears the line, so a release there mobilizes nothing.
			LineTouchManager.SP.SetTouchLineIndex(-1);
			return;
		}

		// Sliding in while held, or while dragging a hover monster, counts as a new press on this
		// lane.
		if (LineTouchManager.SP.GetPointState() == true || (HoverView.SP.IsDragable == true))
			onPointDown();
	}

	public void ShineOn()
	{
		if (shineAnimator)
		{
			shineAnimator.Play("FloorShineOn");
			isShine = true;
		}
	}

	public void ShineOff()
	{
		if (shineAnimator)
		{
			shineAnimator.Play("FloorShineOff");
			isShine = false;
		}
	}
}
