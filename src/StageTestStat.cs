/*
 * Records one balance test run (stage, rank, clear time, coin and result) with a CharacterStat for
 * every player and enemy, from which per-second damage and remaining HP share are worked out.
 */
using System.Collections.Generic;

/// <summary>
/// The result of one balance test run and the stats of each character in it.
/// </summary>
public class StageTestStat
{
	public int stage;
	public int rank;
	public float clearTime;
	public int addCoin;
	public bool win;
	public List<CharacterStat> players = new List<CharacterStat>();
	public List<CharacterStat> enemies = new List<CharacterStat>();

	public class CharacterStat
	{
		public string name = string.Empty;
		public int heroId;
		public int level;
		public int exp;
		public float activationTime;
		public long accGivenDamage;
		public int accGivenHitCount;
		public long accRecvDamage;
		public int accRecvHitCount;
		public int remainHP;
		public int curHp;
		public int maxHp;

		/// <summary>
		/// Damage per second over the active time, and 0 when activationTime is 0 or less. For
		/// example, 12000 damage over 8 seconds gives 1500.
		/// </summary>
		public float GivenDPS { get { return activationTime > 0f ? accGivenDamage / activationTime : 0f; } }
		public float RecvDPS { get { return activationTime > 0f ? accRecvDamage / activationTime : 0f; } }
		/// <summary>
		/// For example, curHp 300 with maxHp 1200 gives 0.25.
		/// </summary>
		public float RemainHPRate { get { return maxHp > 0 ? (float)curHp / maxHp : 0f; } }
	}
}
