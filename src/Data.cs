/*
 * Holds plain data records. FetchCheck gathers scores and characters and tracks two completion
 * flags and a cancel flag, while CompletedStageData bundles one finished stage's key, number, best
 * score, time and characters.
 */
using UnityEngine;
using System.Collections.Generic;
using Server;

public class FetchCheck
{
    public List<Score> scores = new List<Score>();
    public List<Server.Character> characters = new List<Server.Character>();

    private bool stageComplete;
    private bool characterComplete;
    private bool canceled;

    public FetchCheck()
    {
        stageComplete = false;
        characterComplete = false;
        canceled = false;
    }

    public bool CompleteStage { set { stageComplete = value;} }
    public bool CompleteCharacter { set { characterComplete = value; } }

    /// <summary>
    /// Is true only after both the stage part and the character part have been set through the
    /// write-only setters.
    /// </summary>
    public bool Completed {
        get {
            if (stageComplete && characterComplete)
                return true;
            else
                return false;
        }
    }

    public bool Canceled { get { return canceled; } set { canceled = value; } }
}

public class CompletedStageData
{
    public string key = string.Empty;
    public int stageNumber;
    public int bestScore;
    public int time;
    public List<Server.Character> characterList;

    public CompletedStageData(string key_, int stageNumber_, int bestScore_, int time_, List<Server.Character> characterList_)
    {
        key = key_;
        stageNumber = stageNumber_;
        bestScore = bestScore_;
        time = time_;
        // Copies the list, so later changes to the caller's list do not reach this record; a null
        // argument throws here.
        characterList = new List<Server.Character>(characterList_);
    }
}
