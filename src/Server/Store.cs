namespace Server
{
    /// <summary>
    /// The app store that issued a purchase receipt; the server checks the receipt with that store.
    /// </summary>
    public enum Store
    {
        Google,
        Apple
    }
}
