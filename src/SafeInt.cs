using System;
using TORRALOR;

/// 실행 계산용 정수를 사용하지 않을 경우
/// try/catch에서 발생하는 overhead를 최소화한다
// 리플레이에서 nmss 사용하지 않음
public class SafeInt
{
    /// <summary>
    /// v always holds the last value read or written, so reads fall back to it whenever the
    /// protected copy is missing or throws.
    /// </summary>
    int v;
    TorraLorInt nmssValue;
    /// <summary>
    /// 안전하지 않은 정수(일반적인 게임에서 예외는 발생하지 않는다)
    /// </summary>
    public SafeInt(int v)
    {
        this.v = v;
    }
    /// <summary>
    /// 안전한 정수
    /// </summary>
    public SafeInt(int v, bool nmss)
    {
        this.v = v;
        try
        {
            // 리플레이에서 nmss 사용하지 않음
            if (nmss)
            {            
                // If construction throws, nmssValue stays null and this instance behaves like the
                // plain constructor.
                nmssValue = new TorraLorInt(v);
            }
        }
        catch (Exception e)
        {
            CTorraLorWrapper.LogException(e);
        }
    }
    public int value
    {
        get
        {
            try
            {
                if (nmssValue != null)
                {
                    // Refreshes the plain copy on each successful read, so a later failure returns
                    // the most recent good value.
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
            // Stored before the protected write, so a failed set still leaves the new value
            // readable.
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
