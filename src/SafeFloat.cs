/*
 * Wraps a float that can be mirrored in a TorraLorFloat from the TORRALOR library. The
 * one-argument constructor stores only the plain value, and the two-argument one adds the mirror
 * when asked. Reads and writes use the mirror when it exists. Each call into the mirror is caught
 * and logged, and the plain copy is used instead.
 */
using System;
using TORRALOR;

/// 실행 계산용 실수를 사용하지 않을 경우
/// try/catch에서 발생하는 overhead를 최소화한다
public class SafeFloat
{
    float v;
    TorraLorFloat nmssValue;

    /// <summary>
    /// 안전하지 않은 실수(일반적인 게임에서 예외는 발생하지 않는다)
    /// </summary>
    public SafeFloat(float v)
    {
        this.v = v;
    }
    /// <param name="nmss">리플레이에서 nmss 사용하지 않음</param>
    public SafeFloat(float v, bool nmss)
    {
        this.v = v;
        try
        {
            if (nmss)
            {
                nmssValue = new TorraLorFloat(v);
            }
        }
        catch (Exception e)
        {
            CTorraLorWrapper.LogException(e);
        }
    }
    public float value
    {
        get
        {
            try
            {
                if (nmssValue != null)
                {
                    // Refreshing v on each read means a later failed read still returns the last
                    // good value.
                    v = nmssValue.get();
                }
            }
            catch (Exception e)
            {
                CTorraLorWrapper.LogException(e);
            }

            return v;
        }
        set
        {
            // v is set before the mirror, so it holds the new value even if the mirror's set
            // throws.
            v = value;
            try
            {
                if (nmssValue != null)
                {
                    nmssValue.set(v);
                }
            }
            catch (Exception e)
            {
                CTorraLorWrapper.LogException(e);
            }
        }
    }
    public void release()
    {
        try
        {
            if (nmssValue != null)
            {
                nmssValue.release();
            }
        }
        catch (Exception e)
        {
            CTorraLorWrapper.LogException(e);
        }
    }
}
