/// <summary>
/// The play mode's normal value under the name the battle code uses.
/// </summary>
public static class Mode
{
    public const ModeManager.PlayMode Normal = ModeManager.PlayMode.Real;
}
