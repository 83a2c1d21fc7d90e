using UnityEngine;

/// <summary>
/// One tutorial step: its id ("Kind_N"), the stage it belongs to (0 for any), the UI it lifts above
/// the overlay, its message keyword, its object, and how it pauses and resumes play.
/// </summary>
[System.Serializable]
public class TutorialSet
{
    public string id;
    public int stageNumber;
    public bool useTimePause;
    public Transform ui;
    public Transform ui2;
    public Transform hilightUi;
    public bool useBlackBG;
    public bool useHandImage;
    public bool useHandAnim;
    public string keyword;
    public GameObject tutorial;
    public bool useTimeResume;
    public bool useTouchHide;
}
