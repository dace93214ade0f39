/*
 * Pairs an effect name with how long it lasts; both are set by the constructor.
 */
using UnityEngine;

public class DurationEffectInfo
{
    public string effectName = "";
    public float duration = 0f;    

    public DurationEffectInfo(string en, float duration)
    {
        this.effectName = en;
        this.duration = duration;
    }
}
