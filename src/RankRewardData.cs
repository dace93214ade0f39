using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 순위 및 보상 정보를 저장하는 클래스.
/// </summary>
public class RankRewardData
{
	/// <summary>
	/// 순위를 나타내는 이름. ex) 1등, 2등, 300등 ~ 1000등
	/// </summary>
	public string name;

	/// <summary>
	/// 보상 목록.
	/// </summary>
	public List<RewardData> rewards = new List<RewardData>();
}
