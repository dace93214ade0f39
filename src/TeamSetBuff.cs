using System.Collections.Generic;

/// <summary>
/// A team set bonus of the team set table: its abilities apply when the three deck heroes meet the
/// set, either by holding all its hero groups (values) or by counting values[1] heroes of grade
/// values[0] or more.
/// </summary>
public class TeamSetBuff
{
	const int SlotCount = 3;

	public int id;
	public TEAMSETBUFF_TYPE type;
	public int[] values = new int[SlotCount];
	public Ability[] abilities = new Ability[SlotCount];

	/// <summary>
	/// Row: id, type, three values, then three pairs of ability id and value (percent abilities
	/// in permillage).
	/// </summary>
	public static void LoadCSV(string path, ref Dictionary<int, TeamSetBuff> table)
	{
		CSVReadValue reader = new CSVReadValue();
		CSVLoader loader = new CSVLoader();
		if (!loader.Load(ref reader, path))
			return;

		while (!reader.IsEOF())
		{
			int index = 0;
			TeamSetBuff data = new TeamSetBuff();
			data.id = reader.GetInt(index);
			data.type = (TEAMSETBUFF_TYPE)reader.GetInt(++index);
			for (int i = 0; i < SlotCount; i++)
				data.values[i] = reader.GetInt(++index);
			for (int i = 0; i < SlotCount; i++)
			{
				ABILITY abilityId = (ABILITY)reader.GetInt(++index);
				float param = Ability.IsPercent(abilityId) ? reader.GetNormalizedPermillage(++index) : reader.GetFloat(++index);
				data.abilities[i] = new Ability(abilityId, param);
			}
			table[data.id] = data;
			reader.MoveNext();
		}
	}

	/// <summary>
	/// Fills list with the sets the three heroes (any may be null) complete.
	/// </summary>
	public static void CollectTeamBuff(ref List<TeamSetBuff> list, MyHeroInfo hero1, MyHeroInfo hero2, MyHeroInfo hero3)
	{
		if (list == null)
			list = new List<TeamSetBuff>();
		list.Clear();
		MyHeroInfo[] heroes = { hero1, hero2, hero3 };
		foreach (TeamSetBuff buff in Global.db.teamSetBuffTable.Values)
		{
			if (buff.IsCompletedBy(heroes))
				list.Add(buff);
		}
	}

	bool IsCompletedBy(MyHeroInfo[] heroes)
	{
		if (type == TEAMSETBUFF_TYPE.HeroGradeCount)
		{
			int count = 0;
			for (int i = 0; i < heroes.Length; i++)
			{
				if (heroes[i] != null && heroes[i].Grade >= values[0])
					count++;
			}
			return values[1] > 0 && count >= values[1];
		}

		bool any = false;
		for (int i = 0; i < values.Length; i++)
		{
			if (values[i] == 0)
				continue;
			any = true;
			bool found = false;
			for (int j = 0; j < heroes.Length && !found; j++)
				found = heroes[j] != null && heroes[j].HeroGroupId == values[i];
			if (!found)
				return false;
		}
		return any;
	}

	public bool IsRelatedWithHeroGroupId(int heroGroupId)
	{
		return type == TEAMSETBUFF_TYPE.HeroGroupId && System.Array.IndexOf(values, heroGroupId) >= 0;
	}

	/// <summary>
	/// The set shows the icon of its first ability.
	/// </summary>
	public void SetIcon(UITexture icon)
	{
		if (icon != null && abilities[0] != null)
			Ability.SetIcon(icon, abilities[0].Id);
	}
}
