/*
 * Places previews 1.5 units apart on x and sets z to the distance from the selected index: index 3
 * with selection 1 gives x 4.5 and z 2.
 */
using UnityEngine;

public class HeroPreviewCostume
{
    public static float GetPositionX(int index)
    {
        return index * 1.5f;
    }

    public static float GetPositionZ(int index, int selectedHeroIndex)
    {
        return Mathf.Abs(selectedHeroIndex - index) * 1.0f;
    }
}
