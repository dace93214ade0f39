using UnityEngine;
using System.Collections.Generic;

// 새로운 실드 정보를 기준으로 셰이딩 되는 변경점 정보
public class ShieldLevelData
{
	public int shieldLevel;				// lv
	public int exp;						// 다음 레벨 업 필요 경험치
	public int maxKey;					// 임무 키 획득량
	public int unlockArmorySlot;          	// 무기고 슬롯 해금
	public int unlockTeamGroup;          	// 팀 그룹 해금
	public int antimatterMax;				// 최대 반물질 용량

	public static void LoadCSV(string path, ref Dictionary<int, ShieldLevelData> list)
	{
		CSVReadValue csv = new CSVReadValue();
		CSVLoader loader = new CSVLoader();
		if (!loader.Load(ref csv, path))
			return;

		while (!csv.IsEOF())
		{
			ShieldLevelData data = new ShieldLevelData();
			int now = 0;
			data.shieldLevel = csv.GetInt(now);
			data.exp = csv.GetInt(++now);
			data.maxKey = csv.GetInt(++now);
			data.unlockArmorySlot = csv.GetInt(++now);
			data.unlockTeamGroup = csv.GetInt(++now);
			data.antimatterMax = csv.GetInt(++now);
			// Dictionary.Add throws on a duplicate shield level.
			list.Add(data.shieldLevel, data);
			csv.MoveNext();
		}
	}
	
	/// <summary>
	/// The VIP param1 is added to maxKey only when that benefit exists.
	/// </summary>
	public int GetMaxKeyAddVIPEffect()
	{
		VIPBenefitInfo vipBenefit = Global.me.vipSystem.GetBenefit(ABILITY.VIPMaxEnergyUp);
		if (vipBenefit != null)
			return this.maxKey + vipBenefit.GetParam1();

		return this.maxKey;
	}							
}
