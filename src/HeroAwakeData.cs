/*
 * Loads hero awakening rows from a CSV file into a table keyed by hero group id, where each group
 * holds a list of its rows in file order. The stat factor columns are read with
 * GetNormalizedPermillage. GetLeaderSkillId prefers the leader skill of the hero data matching
 * this row's awakening level, and falls back to the skill id stored in the row.
 */
using System.Collections.Generic;

public class HeroAwakeData
{
    public int heroGroupId;
    public int awakeningLevel;
    public int cost;
    public int heroMapId;
    public int heroMapCount;
    public int awakeningItemId;
    public int awakeningItemCount;
    public float physicalAttackFactor;
    public float physicalDefenseFactor;
    public float energyAttackFactor;
    public float energyDefenseFactor;
    public float hpFactor;
	/// <summary>
	/// This is only readable through GetLeaderSkillId, which returns it when no matching hero data
	/// is found.
	/// </summary>
	private int leaderSkillId;
    
		
	public static void LoadCSV(string path, ref Dictionary<int, List<HeroAwakeData>> table )
	{
		CSVReadValue csv = new CSVReadValue();
		CSVLoader loader = new CSVLoader();
		// If loading fails, the table is left unchanged.
		if(loader.Load(ref csv, path) == false)
			return;
		while(csv.IsEOF() == false)
		{
			HeroAwakeData data = new HeroAwakeData();
			int i = 0;
			data.heroGroupId = csv.GetInt(i);
			data.awakeningLevel = csv.GetInt(++i);
			data.cost = csv.GetInt(++i);
			data.heroMapId = csv.GetInt(++i);
			data.heroMapCount = csv.GetInt(++i);
			data.awakeningItemId = csv.GetInt(++i);
			data.awakeningItemCount = csv.GetInt(++i);
            data.physicalAttackFactor = csv.GetNormalizedPermillage(++i);
            data.physicalDefenseFactor = csv.GetNormalizedPermillage(++i);
            data.energyAttackFactor = csv.GetNormalizedPermillage(++i);
            data.energyDefenseFactor = csv.GetNormalizedPermillage(++i);
            data.hpFactor = csv.GetNormalizedPermillage(++i);
			data.leaderSkillId = csv.GetInt(++i);


			// The first row for a group creates its list, and later rows for that group are
			// appended.
			if(!table.ContainsKey(data.heroGroupId))
			{
				table.Add(data.heroGroupId, new List<HeroAwakeData>());
			}
			table[data.heroGroupId].Add(data);
			csv.MoveNext();
		}
	}

	public int GetLeaderSkillId(HeroData heroData)
	{
		// Matches on the given hero's group, costume and tier, combined with this row's awakening
		// level rather than the hero's own level.
		HeroData awakenHero = Global.db.FindHeroData(heroData.HeroGroupId, awakeningLevel, heroData.costumeId, heroData.tier);
		if (awakenHero != null)
			return awakenHero.leaderSkillId;
		return leaderSkillId;
	}
}
