/// <summary>
/// One entry of AchievementData.
/// </summary>
[System.Serializable]
public class AchievementInfomation
{
}
