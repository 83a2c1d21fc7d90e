/// <summary>
/// One stage's saved record (see StageData).
/// </summary>
[System.Serializable]
public class StageDataSet
{
    public int index;
    public bool cleared;
    public double bestScore;
    public int firstClearCount;
    public int totalClearCount;
}
