/// <summary>
/// The play mode. Real is normal play, where progress is saved; the stage map calls it Challenge.
/// DesignTest plays a stage with the levels the stage defines.
/// </summary>
public class ModeManager : Singleton<ModeManager>
{
    public enum PlayMode
    {
        Real,
        Challenge = Real,
        DesignTest
    }

    public PlayMode CurrentMode { get; set; }
}
