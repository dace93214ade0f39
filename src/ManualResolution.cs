/*
 * Caches the screen's height-to-width ratio against a fixed reference resolution of 1280 by 720.
 */
using UnityEngine;

public class ManualResolution
{
    public static readonly float width = 1280;
    public static readonly float height = 720;

    private static float screenAspectRatio;
    public static float ScreenAspectRatio
    {
        get
        {
            if (screenAspectRatio == 0f)
            {
                screenAspectRatio = (float)Screen.height / (float)Screen.width;

                // A ratio above 1 means a portrait screen, and it is replaced by the reference
                // ratio 720/1280 = 0.5625.
                if (screenAspectRatio > 1)
                {
                    screenAspectRatio = height / width;
                }
            }
            return screenAspectRatio;
        }
    }

    public static void Init()
    {
        screenAspectRatio = ScreenAspectRatio;
    }
}
