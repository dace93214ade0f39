/// <summary>
/// 길드 생성, 검색, 가입 시 반환되는 결과 객체
/// </summary>
public class AllianceResult
{
    /// <summary>
    /// 생성된 길드 정보
    /// </summary>
    public AllianceInfo alliance;
}
