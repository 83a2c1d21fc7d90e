using System;
using UnityEngine;

/// <summary>
/// Small math helpers shared by the battle and the UI.
/// </summary>
public static class CommonMath
{
    /// <summary>
    /// Rolls a chance given in percent (0..100): 0 or less never succeeds, 100 or more always does.
    /// </summary>
    public static bool RandomIsUnderProbability(float percent)
    {
        if (percent <= 0f)
            return false;

        if (100f <= percent)
            return true;

        return UnityEngine.Random.Range(0f, 100f) < percent;
    }

    /// <summary>
    /// Turns "RRGGBB" or "RRGGBBAA" (with or without a leading '#') into a Color; alpha is 1 when
    /// it is not given. Runs in static field initialisers, so it touches nothing of the engine.
    /// </summary>
    public static Color HexToColor(string hex)
    {
        if (hex == null)
            throw new ArgumentNullException("hex");

        hex = hex.TrimStart('#');
        if (hex.Length != 6 && hex.Length != 8)
            throw new FormatException("Expected RRGGBB or RRGGBBAA: " + hex);

        float r = Convert.ToInt32(hex.Substring(0, 2), 16) / 255f;
        float g = Convert.ToInt32(hex.Substring(2, 2), 16) / 255f;
        float b = Convert.ToInt32(hex.Substring(4, 2), 16) / 255f;
        float a = hex.Length == 8 ? Convert.ToInt32(hex.Substring(6, 2), 16) / 255f : 1f;

        return new Color(r, g, b, a);
    }
}
