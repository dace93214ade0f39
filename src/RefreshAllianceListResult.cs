using System.Collections.Generic;

/// <summary>
/// 연합 새로고침 처리 결과.
/// </summary>
public class RefreshAllianceListResult
{
    /// <summary>
    /// 연합 정보 목록.
    /// </summary>
    public List<AllianceInfo> list;
}
