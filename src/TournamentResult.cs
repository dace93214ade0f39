public class TournamentResult
{
    /// <summary>
    /// The user's points and the total are kept separately.
    /// </summary>
    public int userPoint;                     // 결과
    public int totalPoint;                     // 결과
    public TOURNAMENT_MATCH_STATE finishType; // 게임진행결과 참조 src.TOURNAMENT_MATCH_STATE
}
