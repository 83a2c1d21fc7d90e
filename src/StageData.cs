/*
 * Progress record for one stage, holding its index, clear flag, best score and clear counts,
 * converted to and from StageDataSet for saving.
 */
using UnityEngine;

public class StageData
{
    /// <summary>
    /// Stage position; DataBank expects each entry's index to match its position in its list.
    /// </summary>
    private int index = 0;
    private bool cleared = false;
    private double bestScore = 0;

    private int firstClearCount = 0;
    private int totalClearCount = 0;

    public StageData() 
    {
        index = 0;
        cleared = false;
        bestScore = 0;

        firstClearCount = 0;
        totalClearCount = 0;
    }

    public StageData(StageDataSet sds)
    {
        index = sds.index;
        cleared = sds.cleared;
        bestScore = sds.bestScore;

        firstClearCount = sds.firstClearCount;
        totalClearCount = sds.totalClearCount;
    }

    public int cIndex
    {
        get{return index;}
        set{index = value;}
    }

    public bool cCleared
    {
        get { return cleared; }
        set { cleared = value; }
    }

    public double cBestScore
    {
        get { return bestScore; }
        set { bestScore = value; }
    }

    public int cFirstClearCount
    {
        get { return firstClearCount; }
        set { firstClearCount = value; }
    }

    public int cTotalClearCount
    {
        get { return totalClearCount; }
        set { totalClearCount = value; }
    }

    public StageDataSet MakeStageDataSet()
    {
        StageDataSet _dataSet = new StageDataSet();
        _dataSet.index = index;
        _dataSet.cleared = cleared;
        _dataSet.bestScore = bestScore;
        _dataSet.firstClearCount = firstClearCount;
        _dataSet.totalClearCount = totalClearCount;

        return _dataSet;
    }

    /// <summary>
    /// Wipes the results but keeps index, so the record stays tied to its stage.
    /// </summary>
    public void Clear()
    {
        cleared = false;
        bestScore = 0;

        firstClearCount = 0;
        totalClearCount = 0;
    }
}
