/*
 * Turns on a toggle by index, ignoring indices toggles.Valid rejects, and returns the first
 * checked toggle's index, or -1.
 */
using UnityEngine;

public class RadioButtonGroup : MonoBehaviour
{
    public UIToggle[] toggles;

    public void Set(int idx)
    {
        if (toggles.Valid(idx))
            toggles[idx].value = true;
    }

    public int Get()
    {
        for (int i = 0; i < toggles.Length; ++i)
            if (toggles[i].value)
                return i;
        return -1;
    }
}
