/// <summary>
/// One step of AchievementData: the count that completes it, the gems its claim gives, and what
/// the server knows of it (ServerManager.onAchieveGet, onAchieveClaim).
/// </summary>
[System.Serializable]
public class AchievementInfomation
{
	public int completeCount_;
	public int rewardCount_;

	public Server.AchieveStatus status_;
}
