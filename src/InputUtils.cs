using UnityEngine;

public static class InputUtils
{
    // Screens that do not report their density are taken as 160 dpi.
    private const float DefaultDpi = 160f;

    /// <summary>
    /// One over the screen's dots per inch: multiplies a distance in pixels into inches.
    /// </summary>
    public static float Oodpi
    {
        get { return 1f / (Screen.dpi > 0f ? Screen.dpi : DefaultDpi); }
    }

    /// <summary>
    /// The long side of the screen over its short side (4:3 gives 1.33, 16:9 gives 1.78).
    /// </summary>
    public static float Ratio
    {
        get
        {
            float longSide = Mathf.Max(Screen.width, Screen.height);
            float shortSide = Mathf.Max(1, Mathf.Min(Screen.width, Screen.height));
            return longSide / shortSide;
        }
    }
}
