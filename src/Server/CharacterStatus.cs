namespace Server
{
    /// <summary>
    /// State of a Character row, stored as its number. The server keeps only the heroes a player
    /// can use.
    /// </summary>
    public enum CharacterStatus
    {
        Usable
    }
}
