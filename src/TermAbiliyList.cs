using System.Collections.Generic;
using LitJson;

/// <summary>
/// The player's time-limited abilities, one entry an ability.
/// </summary>
public class TermAbiliyList
{
	public List<TermAbilityData> dataList = new List<TermAbilityData>();

	/// <summary>
	/// Adds or renews the ability; expireTime and rewardTime are server times in seconds.
	/// </summary>
	public void Add(ABILITY abilityId, long expireTime, long now, int param, long rewardTime)
	{
		TermAbilityData data = Find(abilityId);
		if (data == null)
		{
			data = new TermAbilityData();
			dataList.Add(data);
		}
		data.ability.Id = abilityId;
		data.ability.Param = param;
		data.randomPickID = param;
		data.goodsId = GetGoodsId(abilityId);
		data.timer.Setup(now, expireTime);
		data.rewardTimer.Setup(now, rewardTime);
	}

	/// <summary>
	/// Reads the "termServiceList" array: objects of abilityID, param, expireTime and rewardTime.
	/// </summary>
	public void AddJson(JsonReader reader, long now)
	{
		int abilityId = 0, param = 0;
		long expireTime = 0, rewardTime = 0;
		while (reader.Read())
		{
			if (JsonUtil.IsArrayEndToken(reader))
				break;
			if (JsonUtil.IsObjectStartToken(reader))
			{
				abilityId = param = 0;
				expireTime = rewardTime = 0;
			}
			else if (JsonUtil.IsObjectEndToken(reader))
				Add((ABILITY)abilityId, expireTime, now, param, rewardTime);
			else if (JsonUtil.IsPropertyName(reader, "abilityID"))
				abilityId = JsonUtil.GetValueInt(reader);
			else if (JsonUtil.IsPropertyName(reader, "param"))
				param = JsonUtil.GetValueInt(reader);
			else if (JsonUtil.IsPropertyName(reader, "expireTime"))
				expireTime = JsonUtil.GetValueLong(reader);
			else if (JsonUtil.IsPropertyName(reader, "rewardTime"))
				rewardTime = JsonUtil.GetValueLong(reader);
		}
		Sort();
	}

	public TermAbilityData Find(ABILITY abilityId)
	{
		return dataList.Find(d => d.ability.Id == abilityId);
	}

	public bool Contains(ABILITY abilityId)
	{
		return Find(abilityId) != null;
	}

	/// <summary>
	/// Whether the daily hero map of the TermHeroMap ability is ready to take.
	/// </summary>
	public bool IsGainHeroMap()
	{
		TermAbilityData data = Find(ABILITY.TermHeroMap);
		if (data == null)
			return false;
		data.rewardTimer.Elapse();
		return data.rewardTimer.remainTick <= 0;
	}

	public bool CheckEveryDayHeroMapExpiryDateToClose()
	{
		return IsCloseToExpiry(ABILITY.TermHeroMap);
	}

	public bool CheckTonyStarkExpiryDateToClose()
	{
		return IsCloseToExpiry(ABILITY.TermTonyStark);
	}

	/// <summary>
	/// Orders the abilities by id, the order their icons are shown in.
	/// </summary>
	public void Sort()
	{
		dataList.Sort((l, r) => l.ability.Id.CompareTo(r.ability.Id));
	}

	/// <summary>
	/// Counts every timer down and drops the abilities that have run out.
	/// </summary>
	public void UpdateRemain()
	{
		foreach (TermAbilityData data in dataList)
			data.timer.Elapse();
		dataList.RemoveAll(d => d.timer.remainTick <= 0);
	}

	/// <summary>
	/// Whether the ability is held and has fewer than TERM_EXPIRYDATE days left.
	/// </summary>
	bool IsCloseToExpiry(ABILITY abilityId)
	{
		TermAbilityData data = Find(abilityId);
		if (data == null)
			return false;
		data.timer.Elapse();
		return data.timer.remainTick > 0 && data.timer.remainDay < Global.constant.TermAbilityCloseToExpiryDate;
	}

	static int GetGoodsId(ABILITY abilityId)
	{
		if (abilityId == ABILITY.TermHeroMap)
			return Global.constant.TermHeroMapGoodsId;
		if (abilityId == ABILITY.TermTonyStark)
			return Global.constant.TonyStarkGoodsID;
		return 0;
	}
}
