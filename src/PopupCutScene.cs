/*
 * Shows a cut scene as a series of frames. Init reads the cut scene enum and an optional finish
 * callback from metadata. ShowCutScene then loads the current frame's sprite from Resources and
 * uses the same frame name as the key for its localized text. Each ClickNextCutScene moves
 * currentStep_ forward and stops the blinking touch hint. It then fades to the next frame, or,
 * past the last frame, fades while closing the popup and running the callback. ShowTouchImage
 * restarts with every frame, so the hint stays hidden for a while on each one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// 컷씬 팝업을 관리하는 클래스
/// </summary>
public class PopupCutScene : PopupNormal 
{
    /// <summary>
    /// The row is the EnumCutScene value cast to int and the column is the step. Rows hold two or
    /// four frames, so a value outside 0..20 throws when the frame name is read.
    /// </summary>
    private readonly List<string[]> startImageName = new List<string[]>()
        {
            new string[] {"scene_001","scene_002","scene_003","scene_004"},
            new string[] {"scene_111","scene_112"},
            new string[] {"scene_121","scene_122"},
            new string[] {"scene_211","scene_212"},
            new string[] {"scene_221","scene_222"},
            new string[] {"scene_311","scene_312"},
            new string[] {"scene_321","scene_322"},
            new string[] {"scene_411","scene_412"},
            new string[] {"scene_421","scene_422"},
            new string[] {"scene_511","scene_512"},
            new string[] {"scene_521","scene_522"},
            new string[] {"scene_611","scene_612"},
            new string[] {"scene_621","scene_622"},
            new string[] {"scene_711","scene_712"},
            new string[] {"scene_721","scene_722"},
            new string[] {"scene_811","scene_812"},
            new string[] {"scene_821","scene_822"},
            new string[] {"scene_911","scene_912"},
            new string[] {"scene_921","scene_922"},
            new string[] {"scene_1011","scene_1012"},
            new string[] {"scene_1021","scene_1022","scene_1023","scene_1024"},
        };

    /// <summary>
    /// Seconds the touch hint stays hidden on each frame before it starts blinking.
    /// </summary>
    private readonly float startTouchImageTime_ = 5f;

    [SerializeField] private Image cutScene_;
    [SerializeField] private Image touchImage_;

    /// <summary>
    /// Row into startImageName, set once in Init.
    /// </summary>
    int cutScneIndex_;
    /// <summary>
    /// Column into that row, reset to 0 in Init and advanced by each click.
    /// </summary>
    int currentStep_;
    Action finishAction;

    public int CutSceneIndex 
    {
        get { return cutScneIndex_; }
    }

    void Start()
    {
        Debug.logger.Log(DTAG.START, "PopupCutScene");
    }

    public override bool Init(Metadata metadata)
    {
        if(!base.Init(metadata))
        {
            return false;
        }

        // Metadata must hold an EnumCutScene under this key; the unboxing cast throws if the entry
        // has another type.
        var cutScene = (EnumClass.EnumCutScene)metadata["EnumCutScene"];

        cutScneIndex_ = (int)cutScene;
        currentStep_ = 0;
        // The `as` cast leaves null when no callback was given; ClickNextCutScene checks for that.
        finishAction = metadata["FinishAction"] as Action;

        ShowCutScene();

        return true;
    }

    private void ShowCutScene()
    {
        var cutSceneName = startImageName[cutScneIndex_][currentStep_];
        // The sprite path is the folder plus the frame name, e.g. "CutScene/scene_111".
        cutScene_.sprite = Resources.Load<Sprite>("CutScene/" + cutSceneName);
        message_.text = DataManager.instance.GetVaule(cutSceneName);

        StartCoroutine(ShowTouchImage());
    }

    public void ClickNextCutScene()
    {
        currentStep_ += 1;
        // Stops the running hint coroutine before the next frame starts its own; otherwise two
        // loops would toggle the same image.
        StopAllCoroutines();

        // For the row {"scene_111","scene_112"}, the first click makes the step 1 and 2 > 1, so it
        // fades to scene_112. The second click makes the step 2, so the popup closes.
        if(startImageName[cutScneIndex_].Length > currentStep_)
        {
            UIManager.instance.FadeOutIn(ShowCutScene);
        }
        else
        {
            // `is Action` is false for null, so the callback branch runs only when one was passed
            // in.
            if(finishAction is Action)
            {
                // The popup closes before finishAction runs, inside the fade callback, so a popup
                // that finishAction opens stays open.
                UIManager.instance.FadeOutIn(() => {
                    PopupManager.instance.CloseLastPopup();
                    finishAction();
                });
            }
            else
            {
                // Without a callback, the fade only closes the popup.
                UIManager.instance.FadeOutIn(PopupManager.instance.CloseLastPopup);
            }
        }
    }

    IEnumerator ShowTouchImage()
    {
        // Hidden first, so every frame starts without the hint.
        touchImage_.enabled = false;

        yield return new WaitForSeconds(startTouchImageTime_);

        touchImage_.enabled = true;

        // Runs until the coroutines are stopped. The image flips each second, so it is shown for
        // one second, then hidden for one.
        while (true)
        {
            yield return new WaitForSeconds(1f);

            touchImage_.enabled = !touchImage_.enabled;
        }
    }
}
