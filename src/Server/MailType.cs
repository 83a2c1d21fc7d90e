namespace Server
{
    /// <summary>
    /// Kind of a heart mail, stored as its number in Mail.type. HeartSend: a friend sent me a heart
    /// (claiming it gives one heart). HeartRequest: a friend asks me for a heart (claiming it sends
    /// one).
    /// </summary>
    public enum MailType
    {
        HeartSend,
        HeartRequest
    }
}
