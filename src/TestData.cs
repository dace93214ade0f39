using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the balance testers: the stats of each finished test run.
/// </summary>
public class TestData : MonoBehaviour
{
	public bool isTestMultiPvE;

	public List<StageTestStat> TestStats = new List<StageTestStat>();

	/// <summary>
	/// Adds a frame of activity to the player hero of the current run and records its HP; does
	/// nothing when no run or no such hero is recorded.
	/// </summary>
	public void AddPlayerTestStat_ActivationTime(int heroId, float deltaTime, int hp, int maxHp)
	{
		if (TestStats.Count == 0)
			return;

		StageTestStat.CharacterStat player = TestStats[TestStats.Count - 1].players.Find(p => p.heroId == heroId);
		if (player == null)
			return;

		player.activationTime += deltaTime;
		player.curHp = hp;
		player.maxHp = maxHp;
	}
}
