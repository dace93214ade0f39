public class PvPResult
{
    public int winStreakBonusPoint;	// 연승 보너스
    public int addArenaPoint;			// 증가 포인트 (연승 보너스 포함)
    /// <summary>
    /// Trophy bonus granted for VIP status.
    /// </summary>
    public int vipBonusTrophy; 
    public int rewardArenaTrophy;		// 일일 보상 증가시키는 트로피
    public int dailyRewardCnt;		// 일일 트로피 보상 획득 횟수
    public int maxDailyRewardCnt;		// 일일 트로피 보상 제한 횟수
    public int allKillBonus;
    public ARENATROPHY_REWARD_STATUS rewardArenaTrophyStatus;
}
