namespace Server
{
    /// <summary>
    /// The consumable items the server counts per user (User.itemRevive, User.itemTime). The names
    /// are sent back in onItemUse and compared there.
    /// </summary>
    public enum ItemType
    {
        Revive,
        Time
    }
}
