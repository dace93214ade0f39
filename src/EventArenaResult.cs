/*
 * Holds the outcome of an event arena match: the point totals before and after, the win streak and
 * its bonus, and the rewards earned now and next.
 */
using System.Collections.Generic;
using UnityEngine;

public class EventArenaResult
{
    public int gameRet;
    public int prevEventArenaPoint;
    public int addEventArenaPoint;            // 증가된 포인트
    public int currentEventArenaPoint;        // 현재 포인트
    public List<RewardData> getReward = new List<RewardData>();
    public int winStreak;
    public int winStreakBonusPoint;
    public int nextWin;    // 증가될 연승수
    public int win;
    public List<RewardData> nextReward = new List<RewardData>();
}
