/// <summary>
/// Holds a buff id and its remaining time. SetData overwrites both, while Reset zeroes only the
/// time.
/// </summary>
public class AutoAbilityCooltimeData
{
    public int BuffId;
    public float RemainTime;

    public AutoAbilityCooltimeData()
    {

    }

    public void SetData(float remainTime, int buffId)
    {
        BuffId = buffId;
        RemainTime = remainTime;
    }

    public void Reset()
    {
        RemainTime = 0f;
    }
}
