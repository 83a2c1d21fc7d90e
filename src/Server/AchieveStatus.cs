namespace Server
{
    /// <summary>
    /// State of an Achieve, stored as its number: the client completes it, then claims it once. None
    /// is an achievement the server has no row for.
    /// </summary>
    public enum AchieveStatus
    {
        None,
        Completed,
        Claimed
    }
}
