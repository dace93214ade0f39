using TORRALOR;

/// <summary>
/// Values are held in TorraLor wrappers instead of plain fields, so every read and write goes through
/// Get and Set.
/// </summary>
public class ISO8SetBuffCooltimeData
{
    public int BuffId
    {
        set { buffId.Set(value); }
        get { return buffId.Get(); }
    }
    public float RemainTime
    {
        set { remainTime.Set(value); }
        get { return remainTime.Get(); }
    }

    TorraLorInt buffId = new TorraLorInt(0);
    TorraLorFloat remainTime = new TorraLorFloat(0.0f);

    public void SetData(float remainTime, int buffId)
    {
        BuffId = buffId;
        RemainTime = remainTime;
    }

    public void Reset()
    {
        // Only the remaining time is cleared; BuffId keeps its last value.
        RemainTime = 0;
    }
}
