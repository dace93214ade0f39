/// <summary>
/// 연합에 등록한 나의 정보 가져오기.
/// </summary>
public class AllianceMyInfoResult
{
    /// <summary>
    /// 길드/연합 정보
    /// </summary>
    public AllianceInfo alliance;

    /// <summary>
    /// Join, banishment and penalty state returned with the player's own alliance data.
    /// </summary>
    public bool acceptJoin;

    public bool banished;

    public long penaltyTime;

    public long allianceIdToJoin;

    public long allianceId;
}
