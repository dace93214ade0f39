/*
 * Holds one value parsed from text as either an int or a float. The getters return whichever field
 * is nonzero, converted to the type asked for.
 */
using UnityEngine;

public struct AutoAbilityParam
{
    int v1;
    float v2;

    public void Set(string v)
    {
        // A dot selects the float field, so "1.5" stores 1.5 and GetInt then returns 1.
        if (v.Contains("."))
            float.TryParse(v, out v2);
        else
            int.TryParse(v, out v1);
    }

    public int GetInt()
    {
        if (v2 != 0)
            return (int)v2;

        return v1;
    }

    public float GetFloat()
    {
        if (v1 != 0)
            return v1;

        return v2;
    }

    public string ToTestString()
    {
        return string.Format("Int={0}, Float={1}", GetInt(), GetFloat());
    }
}
