namespace Server
{
    /// <summary>
    /// State of a Mail or Reward, stored as its number. Only Delivered ones can be claimed; a claim
    /// makes them Claimed.
    /// </summary>
    public enum MailStatus
    {
        Delivered,
        Claimed
    }
}
