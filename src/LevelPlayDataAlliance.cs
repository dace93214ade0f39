using System.Collections.Generic;
using LitJson;

/// <summary>
/// An alliance battle: the score made by killing mobs, the reward steps the score climbs through,
/// and the scores of the other alliance members shown along the score bar.
/// </summary>
public class LevelPlayDataAlliance
{
	readonly List<LevelAllianceReward> rewards = new List<LevelAllianceReward>();
	readonly List<LevelAllianceRecord> records = new List<LevelAllianceRecord>();

	public int Score { get; private set; }

	/// <summary>
	/// The last reward step reached, or null.
	/// </summary>
	public LevelAllianceReward CurReward { get; private set; }

	/// <summary>
	/// "rewards": an array of {"scoreMin", "scoreMax", "type", "value", "qty"}, in score order.
	/// </summary>
	public void LoadJsonReward(JsonReader reader)
	{
		rewards.Clear();
		Score = 0;
		CurReward = null;
		foreach (Dictionary<string, string> obj in LevelItemDrop.ReadObjects(reader))
		{
			LevelAllianceReward reward = new LevelAllianceReward();
			reward.scoreMin = LevelItemDrop.GetInt(obj, "scoreMin");
			reward.scoreMax = LevelItemDrop.GetInt(obj, "scoreMax");
			reward.rewardData = new RewardData(LevelItemDrop.GetInt(obj, "type"), LevelItemDrop.GetInt(obj, "qty"), LevelItemDrop.GetInt(obj, "value"), 0);
			rewards.Add(reward);
		}
	}

	/// <summary>
	/// The members' alliance war scores, except the player's own.
	/// </summary>
	public void MakeRecordOfAllianceMember()
	{
		records.Clear();
		AllianceInfo info = Global.me.myAlliance.myInfo;
		if (info == null || info.memberList == null)
			return;
		foreach (UserData user in info.memberList)
		{
			if (user.userId == Global.me.userId)
				continue;
			LevelAllianceRecord record = new LevelAllianceRecord();
			record.userNick = user.nick;
			record.score = (int)user.allianceWarScore;
			records.Add(record);
		}
	}

	public List<LevelAllianceRecord> GetRecordListWithScoreRange(int scoreMin, int scoreMax)
	{
		return records.FindAll(r => r.score >= scoreMin && r.score < scoreMax);
	}

	/// <summary>
	/// The reward step the score is working towards (the last one once all are passed).
	/// </summary>
	public LevelAllianceReward GetReward()
	{
		for (int i = 0; i < rewards.Count; i++)
		{
			if (Score < rewards[i].scoreMax)
				return rewards[i];
		}
		return rewards.Count > 0 ? rewards[rewards.Count - 1] : null;
	}

	/// <summary>
	/// A mob died: its score is added; passing a step's top gives that reward and moves the bar on.
	/// </summary>
	public void OnDieMob(AI mob, AI hitter)
	{
		if (mob == null)
			return;
		int add = LevelPlayData.MobScore.Kill(mob.characterId);
		LevelAllianceReward before = GetReward();
		Score += add;
		LevelUIAlliance ui = LevelUIAlliance.Instance;
		if (ui != null && ui.ui_score != null)
			ui.ui_score.AddScore(add);
		if (before == null || Score < before.scoreMax)
			return;
		CurReward = before;
		if (ui != null)
		{
			if (ui.ui_rewardAlert != null)
				ui.ui_rewardAlert.Show();
			if (ui.ui_score != null && GetReward() != before)
				ui.ui_score.Setup(GetReward());
		}
	}
}
