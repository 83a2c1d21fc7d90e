namespace Server
{
    /// <summary>
    /// State of one stage play in LogPlay, stored as the member name: started, then completed or
    /// failed.
    /// </summary>
    public enum PlayStatus
    {
        Start,
        Complete,
        Fail
    }
}
