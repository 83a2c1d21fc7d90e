/// <summary>
/// The play mode's normal value under the name the stage data uses.
/// </summary>
public static class ModeKey
{
    public const ModeManager.PlayMode Normal = ModeManager.PlayMode.Real;
}
