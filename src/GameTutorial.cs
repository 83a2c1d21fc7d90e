/*
 * Shows one tutorial overlay at a time from a list of sets chosen by id, and restores the scene
 * when it hides. ShowTutorial hides any current set, checks the set's stage restriction and starts
 * DelayShowTutorial. That coroutine may pause time and lifts the set's UI pieces and a highlighted
 * element under tutorialRoot, recording each parent and sibling index first. It then places the
 * hand and message and keeps the message box inside the canvas. HideTutorial puts those elements
 * back from the recorded values, resets currentIndex to -1 and marks the tutorial done with
 * TutorialManager. Taps reach OnPointUpTutorials, which may resume time, hide the set and chain
 * into the next step.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using TMPro;

public class GameTutorial : MonoBehaviour
{
    public static GameTutorial SP = null;

    public Transform tutorialRoot = null;
    public GameObject bgBlack = null;
    public GameObject hand = null;
    public Image handImage = null;
    public Transform touchNomalPos = null;

    public GameObject normalSet = null;
    public List<TutorialSet> tutorialSetList = null;

    public GameObject messageBox = null;
    /// <summary>
    /// Time.time before which taps are ignored; each show sets it half a second ahead.
    /// </summary>
    public float touchEnableTime = 0f;

    /// <summary>
    /// -1 when no set is shown; otherwise the index into tutorialSetList. HideTutorial, Flicker and
    /// the delayed show all check it.
    /// </summary>
    private int currentIndex = -1;

    private Transform hilightedUi = null;
    /// <summary>
    /// Original parent and sibling index of each lifted element, so HideTutorial can return it to
    /// the same place in the draw order.
    /// </summary>
    private Transform tutorialUI1Parent = null;
    private Transform tutorialUI2Parent = null;
    private Transform tutorialUI3Parent = null;
    private int tutorialUI1Sibling = 0;
    private int tutorialUI2Sibling = 0;
    private int tutorialUI3Sibling = 0;

    /// <summary>
    /// Kept so HideTutorial can stop this particular hand-blink coroutine.
    /// </summary>
    private IEnumerator flicker = null;

    private void Awake()
    {
        SP = this;
    }

    public bool ShowTutorial(string id, Vector3 position, Transform hilightUi = null)
    {
        if (tutorialSetList == null)
        {
            return false;
        }

        // Hiding first restores the previous set using the old currentIndex before it is
        // overwritten; it also marks that set done.
        HideTutorial();

        currentIndex = FindIndex(id);

        if (currentIndex == -1)
        {
            return false;
        }

        TutorialSet ts = tutorialSetList[currentIndex];
        // A stageNumber of 0 allows any stage. Otherwise the set shows only on that stage, and
        // currentIndex is reset so nothing counts as shown.
        if (ts.stageNumber != 0 && ts.stageNumber != StageInfoSender.SP.GetStageNumber())
        {
            currentIndex = -1;
            return false;
        }

        // Returns true even though the overlay only appears a frame later, after the coroutine's
        // yield.
        StartCoroutine(DelayShowTutorial(ts, position, hilightUi));
        return true;
    }

    private IEnumerator DelayShowTutorial(TutorialSet ts, Vector3 position, Transform hilightUi = null)
    {
        if(ts.useTimePause == true)
        {
            PauseTime();
        }

        if (ts.ui != null)
        {
            tutorialUI1Parent = ts.ui.parent;
            tutorialUI1Sibling = ts.ui.GetSiblingIndex();
            ts.ui.SetParent(tutorialRoot);
        }
        if (ts.ui2 != null)
        {
            tutorialUI2Parent = ts.ui2.parent;
            tutorialUI2Sibling = ts.ui2.GetSiblingIndex();
            ts.ui2.SetParent(tutorialRoot);
        }

        // A highlight passed in takes priority over the set's own; HideTutorial has already
        // cleared any earlier one.
        if (hilightUi != null)
        {
            hilightedUi = hilightUi;
        }
        else if (ts.hilightUi != null)
        {
            hilightedUi = ts.hilightUi;
        }

        if(hilightedUi != null)
        {
            tutorialUI3Parent = hilightedUi.parent;
            tutorialUI3Sibling = hilightedUi.GetSiblingIndex();
            hilightedUi.SetParent(tutorialRoot);

            // The hand points at the highlighted element, or at the default touch position when
            // there is none.
            hand.transform.position = hilightedUi.position;
        }
        else
        {
            hand.transform.position = touchNomalPos.position;
        }

        if(ts.useBlackBG == true)
        {
            bgBlack.SetActive(true);
        }

        if(ts.useHandImage == true)
        {
            // The drag animation shows the hand at once. Idle mode does not enable the hand image
            // here; Flicker starts toggling it after five seconds.
            if (ts.useHandAnim == true)
            {
                handImage.enabled = true;
                handImage.gameObject.GetComponent<Animator>().Play("TutorialHandDrag");
            }
            else
            {
                handImage.gameObject.GetComponent<Animator>().Play("TutorialHandIdle");
                flicker = Flicker();
                StartCoroutine(flicker);
            }
        }


        touchEnableTime = Time.time + 0.5f;

        TextMeshProUGUI messageText = messageBox.transform.GetComponentInChildren<TextMeshProUGUI>(true);
        if(messageText != null)
        {
            messageText.text = Singleton<DataManager>.instance.GetVaule(ts.keyword);
        }

		yield return null;
		// Hidden, or another set shown, in the meantime: this set stays hidden.
		if (currentIndex == -1 || tutorialSetList[currentIndex] != ts)
		{
			yield break;
		}

		Transform setTransform = ts.tutorial.transform.Find("Set");
        if(setTransform != null)
        {
			// A zero position keeps the set where the prefab placed it; the set's own z is kept in
			// either case.
			if (position != Vector3.zero)
			{
				setTransform.position = new Vector3(position.x, position.y, setTransform.position.z);
			}

			// The message box takes the pivot and position of the set's MessageLocation marker,
			// then is sized to its text.
			RectTransform messageLocation = setTransform.Find("MessageLocation") as RectTransform;
            if(messageLocation != null)
            {
				RectTransform messageRect = messageBox.transform as RectTransform;
				messageRect.pivot = messageLocation.pivot;
				messageRect.position = messageLocation.position;

				// The height is at least 60 plus 48 padding: text 40 high gives 108, and text 90
				// high gives 138.
				float messageHeight = messageText.preferredHeight;
				messageHeight = 60f < messageHeight ? messageHeight : 60f;
				messageRect.sizeDelta = new Vector2(messageRect.sizeDelta.x, 48f + messageHeight);


				// The message bounds plus a 5-unit margin are compared with the canvas half-size,
				// and any overflow becomes a shift back inside. On a canvas 720 wide the x range
				// is -360 to 360, so a right edge at 380 gives a delta.x of -20.
				float minX, maxX, minY, maxY, canvasMinX, canvasMaxX, canvasMinY, canvasMaxY;
				RectTransform canvasRect = transform.GetComponentInParent<Canvas>().transform as RectTransform;
                minX = messageRect.localPosition.x + messageRect.rect.xMin - 5f;
                maxX = messageRect.localPosition.x + messageRect.rect.xMax + 5f;
                minY = messageRect.localPosition.y + messageRect.rect.yMin - 5f;
                maxY = messageRect.localPosition.y + messageRect.rect.yMax + 5f;
                canvasMinX = canvasRect.sizeDelta.x * -0.5f;
                canvasMaxX = canvasRect.sizeDelta.x * 0.5f;
                canvasMinY = canvasRect.sizeDelta.y * -0.5f;
                canvasMaxY = canvasRect.sizeDelta.y * 0.5f;

                Vector3 delta = Vector3.zero;
                if (minX < canvasMinX) { delta.x += canvasMinX - minX; }
                if (canvasMaxX < maxX) { delta.x += canvasMaxX - maxX; }
                if (minY < canvasMinY) { delta.y += canvasMinY - minY; }
                if (canvasMaxY < maxY) { delta.y += canvasMaxY - maxY; }

                // Moving the set and the message by the same delta keeps the message aligned with
                // its marker.
                setTransform.localPosition += delta;
                messageRect.localPosition += delta;
            }
        }

        messageBox.SetActive(true);
        ts.tutorial.SetActive(true);
    }

    public bool HideTutorial()
    {
        // Returns false when nothing is shown. Elements are restored only where a parent was
        // recorded, and each recorded parent is then cleared.
        if (currentIndex == -1)
        {
            return false;
        }

        TutorialSet ts = tutorialSetList[currentIndex];

        ts.tutorial.SetActive(false);

        if (ts.ui != null && tutorialUI1Parent != null)
        {
            ts.ui.SetParent(tutorialUI1Parent);
            ts.ui.SetSiblingIndex(tutorialUI1Sibling);
        }
        if (ts.ui2 != null && tutorialUI2Parent != null)
        {
            ts.ui2.SetParent(tutorialUI2Parent);
            ts.ui2.SetSiblingIndex(tutorialUI2Sibling);
        }

        if (hilightedUi != null && tutorialUI3Parent != null)
        {
            hilightedUi.SetParent(tutorialUI3Parent);
            hilightedUi.SetSiblingIndex(tutorialUI3Sibling);
            // The highlighted element's scale is reset to one when it returns to its parent.
            hilightedUi.localScale = Vector3.one;
        }

        hilightedUi = null;
        tutorialUI1Parent = null;
        tutorialUI2Parent = null;
        tutorialUI3Parent = null;
        tutorialUI1Sibling = 0;
        tutorialUI2Sibling = 0;
        tutorialUI3Sibling = 0;

        bgBlack.SetActive(false);
        handImage.enabled = false;
        if(flicker != null)
        {
            StopCoroutine(flicker);
            flicker = null;
        }
        messageBox.SetActive(false);

        // -1 also ends the Flicker loop at its next check and stops a pending DelayShowTutorial
        // after its yield.
        currentIndex = -1;

        TutorialManager.SetCurrentTutorialDone();
        return true;
    }

    /// <summary>
    /// Returns the first set whose id matches exactly, or -1 when none does.
    /// </summary>
    private int FindIndex(string id)
    {
        int result = -1;
        for (int i = 0; i < tutorialSetList.Count; i++)
        {
            if (tutorialSetList[i].id == id)
            {
                result = i;
                break;
            }
        }

        return result;
    }

    public bool IsTutorialShown()
    {
        if (currentIndex == -1)
        {
            return false;
        }
        return true;
    }

    public int GetCurrentTutorialSet()
    {
        return currentIndex;
    }

    public void PauseTime()
    {
        // GameTimer's stopped flag serves as the pause state: PauseTime does nothing if it is
        // already set, and ResumeTime does nothing if it is clear.
        if (GameTimer.SP.cStopped == true)
        {
            return;
        }

        PlayManager.SP.PauseTime();
    }

    public void ResumeTime()
    {
        if (GameTimer.SP.cStopped == false)
        {
            return;
        }

        PlayManager.SP.ResumeTime();
    }

    public void OnPointDownTutorials()
    {
        // Taps are ignored during the half second after a show, when nothing is shown, or when the
        // set has no hand image.
        if (Time.time < touchEnableTime)
        {
            return;
        }

        if (currentIndex == -1)
        {
            return;
        }

        TutorialSet ts = tutorialSetList[currentIndex];
        if(ts.useHandImage == false)
        {
            return;
        }

        string id = tutorialSetList[currentIndex].id;
        switch (id)
        {
            case "Summon_5":
                break;
            case "Posion_2":
                break;
            case "Equip_2":
                break;
        }
    }

    public void OnPointUpTutorials()
    {
        if (Time.time < touchEnableTime)
        {
            return;
        }

        if (currentIndex == -1)
        {
            return;
        }

		// The id and set are read before HideTutorial can reset currentIndex to -1.
		string id = tutorialSetList[currentIndex].id;
		TutorialSet ts = tutorialSetList[currentIndex];
        if (ts.useTimeResume == true)
        {
            ResumeTime();
        }

		if(tutorialSetList[currentIndex].useTouchHide == true)
        {
            HideTutorial();
        }

        // Some steps chain straight into the next step of their tutorial kind once this one is
        // handled; the others end here.
        switch (id)
        {
            case "Summon_1":
                TutorialManager.ShowTutorial(TutorialManager.TutorialKind.Summon, 1, Vector3.zero);
                break;
            case "Summon_2":
                TutorialManager.ShowTutorial(TutorialManager.TutorialKind.Summon, 2, Vector3.zero);
                break;
            case "Summon_3":
                TutorialManager.ShowTutorial(TutorialManager.TutorialKind.Summon, 3, Vector3.zero);
                break;
            case "Summon_4":
                break;
            case "Summon_5":
                break;
            case "Summon_6":
                break;
            case "TimeOut_1":
                MonsterStatePanelGroup.SP.MobilizeAllMonsterList();
                break;
            case "Posion_1":
                break;
            case "Posion_2":
                break;
            case "Posion_3":
                break;
            case "Posion_4":
                break;
            case "Equip_1":
                TutorialManager.ShowTutorial(TutorialManager.TutorialKind.Equip, 1, Vector3.zero);
                break;
            case "Equip_2":
                break;
            case "Equip_3":
                break;
            case "Skill_1":
                TutorialManager.ShowTutorial(TutorialManager.TutorialKind.Skill, 1, Vector3.zero);
                break;
            case "Skill_2":
                break;
            case "Skill_3":
                break;
            case "Skill_4":
                break;
            case "MissItem_1":
                break;
            case "Boss_1":
                break;
            case "Boss_2":
                // Time resumes after this step only outside travel select mode.
                if(PlayManager.SP.isTravelSelectMode() == false)
                {
                    ResumeTime();
                }
                break;
            case "StageFail_1":
                break;
            case "RecoverHP_1":
                break;
            case "TrialHeart_1":
                break;
            case "TrialHeart_2":
                break;
            case "TrialHeart_3":
                break;
            case "TrialHeart_4":
                break;
            case "TrialRevive_1":
                break;
            case "TrialTime_1":
                break;
        }
    }

    /// <summary>
    /// Waits five seconds, then toggles the hand image each second until the tutorial is hidden.
    /// </summary>
    private IEnumerator Flicker()
    {
        yield return new WaitForSeconds(5f);
        while (currentIndex != -1)
        {
            handImage.enabled = !handImage.enabled;
            yield return new WaitForSeconds(1f);
        }
    }

    public void SetHandPosition(Vector2 position)
    {
        hand.transform.position = position;
    }
}
