/*
 * Rows of striker data grouped in lists under a key made from the acting and target hero groups.
 * LoadCSV fills the table, and CheckDataValidation scans it afterwards for rows whose condition is
 * not accepted here. Desc builds a localized description on first read and caches it in the
 * instance.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

// =============================================================================================
public class SkillStrikerData
{
	public int activeHeroGroupId;
	public int targetHeroGroupId;
	public AUTOABILITY_CONDITION autoAbilityCondition;
	public AutoAbilityParam autoAbilityParam;
	public int autoAbilityRate;
	public int cooltime;
	
	/// <summary>
	/// Walks every list and counts rows whose condition is Invalid or one of the three listed
	/// conditions, and writes each into the report. The report is logged, and for an editor test
	/// player shown as a popup, only when the count is above zero. The count is returned.
	/// </summary>
	public static int CheckDataValidation(Dictionary<int, List<SkillStrikerData>> table)
	{
		var sb = new System.Text.StringBuilder();
		sb.Append("[CSV CHECK] ").Append(" Striker Data Errors = [").Append("\n");

		var count = 0;
		foreach (var kv in table) {
			var list = kv.Value;
			var listCount = list.Count;

			for (int i = 0; i < listCount; ++i) {
				var data = list[i];
				var cond = data.autoAbilityCondition;

				if (cond == AUTOABILITY_CONDITION.Invalid ||
					cond == AUTOABILITY_CONDITION.HitDebuffDamage || 
					cond == AUTOABILITY_CONDITION.IsBuffReflection ||
					cond == AUTOABILITY_CONDITION.HasDot) {

					sb.Append(++count).Append(" : condition=").Append(cond);
					sb.Append(", heroGroupId=").Append(data.activeHeroGroupId);
					sb.Append(", targetHeroGroupId=").Append(data.targetHeroGroupId).Append("\n");

					// The break leaves only the current list. Later keys are still scanned, and
					// each stops after its first further match.
					if ( count > 300 ) {
						Debug.LogError("", LogFilter.SYSTEM);
						break;
					}
				}
			}
		}

		sb.Append("] errorCount = ").Append(count).Append("\n");

		if ( count > 0 ) {
			Debug.LogError(sb.ToString(), LogFilter.SYSTEM);

			if (Global.TestPlayer.IsTestPlayerForEditor) {
				Global.TestPlayer.AddPopupCsvCheckErrorResult("Striker Data  ErrorCount = " + count);
			}
		}

		return count;
	}

    /// <summary>
    /// Columns are read in this order: acting group, target group, condition as int, raw parameter
    /// text, rate as permillage, cooltime. Rows with the same key go into the same list, so
    /// duplicates are kept. If the load fails, the method returns without touching the table.
    /// </summary>
    public static void LoadCSV(string path, ref Dictionary<int, List<SkillStrikerData>> table)
    {
        CSVReadValue csv = new CSVReadValue();
        CSVLoader csvLoader = new CSVLoader();
        if (!csvLoader.Load(ref csv, path))
			return;

		while (!csv.IsEOF())
		{
			SkillStrikerData ssd = new SkillStrikerData();
			int idx = 0;
			ssd.activeHeroGroupId = csv.GetInt(idx);
			ssd.targetHeroGroupId = csv.GetInt(++idx);
			ssd.autoAbilityCondition = (AUTOABILITY_CONDITION)csv.GetInt(++idx);
			ssd.autoAbilityParam.Set(csv.GetValue(++idx));
			ssd.autoAbilityRate = csv.GetPermillage(++idx);
			ssd.cooltime = csv.GetInt(++idx);

			var key = MakeKey(ssd.activeHeroGroupId, ssd.targetHeroGroupId);
			if (!table.ContainsKey(key)) {
				table.Add(key, new List<SkillStrikerData>());
			}
			table[key].Add(ssd);

			csv.MoveNext();
		}
    }

	public static int MakeKey(int myGroupId, int targetGroupId)
	{
		// For example, 12 and 345 give 120345. Pairs get distinct keys only while the target group
		// stays within 0 to 9999.
		return myGroupId * 10000 + targetGroupId;
	}
	
	string desc;
	public string Desc {
		get {
			// If no branch assigns desc, for example a UseSkill slot beyond the hero's skills, it
			// stays null. It is then rebuilt on each read, and null is returned.
			if (desc == null) {
				string keyBase = string.Format("STRIKER_DESC_{0}", (int)autoAbilityCondition);
				switch (autoAbilityCondition) {
					case AUTOABILITY_CONDITION.UseSkill:
						if (autoAbilityParam.GetInt() == 0) {
							// A parameter of 0 picks a second key ending in _0, whose text fills
							// the first placeholder.
							string keyType = string.Format("STRIKER_DESC_{0}_{1}", (int)autoAbilityCondition, autoAbilityParam.GetInt());
							desc = string.Format(Localization.Get(keyBase), Localization.Get(keyType), autoAbilityRate);
						}
						else {
							HeroData heroData = Global.db.FindHeroDataByEnd(activeHeroGroupId, -1, TIER.NONE);
							if (heroData != null) {
								int skillCount = heroData.skillIds.Length;
								// The parameter is a 1-based skill slot, so 2 reads skillIds[1].
								int idx = autoAbilityParam.GetInt() - 1;
								if (skillCount > idx) {
									desc = string.Format(Localization.Get(keyBase), SkillData.GetName(heroData.skillIds[idx]), autoAbilityRate);
								}
							}
						}
						break;
					case AUTOABILITY_CONDITION.IsBuff:
						string typeName = Ability.GetTypeName((ABILITY)autoAbilityParam.GetInt());
						desc = string.Format(Localization.Get(keyBase), typeName, autoAbilityRate);
						break;
					case AUTOABILITY_CONDITION.InRange:
					case AUTOABILITY_CONDITION.OutRange:
						float range = autoAbilityParam.GetFloat();
						desc = string.Format(Localization.Get(keyBase), range, autoAbilityRate);
						break;

					default:
						if (autoAbilityParam.GetInt() == 0) {
							desc = string.Format(Localization.Get(keyBase), autoAbilityRate);
						}
						else {
							// The parameter is read as a percentage and scaled, so 25 becomes
							// 0.25.
							float percent = autoAbilityParam.GetFloat() * 0.01f;
							desc = string.Format(Localization.Get(keyBase), percent, autoAbilityRate);
						}
						
						break;

				}
			}

			return desc;
		}
	}
}
