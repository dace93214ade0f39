/*
 * A union skill shared by up to three hero groups, with its icon, cooltime and a skill slot per
 * member. LoadCSV fills a table under a key that does not depend on the order of the three groups.
 * An instance answers whether a hero belongs to the union and whether that hero can trigger it
 * now.
 */
using System.Collections.Generic;
using UnityEngine;

// =============================================================================================
public class SkillUnionData
{
	public string iconName;
	public int cooltime;
	public int[] heroGroupId = new int[3];
	int[] skillIndex = new int[3];
	
	public static readonly string defaultIconName = "together_skill_01";

	public static void LoadCSV(string path, ref Dictionary<int, SkillUnionData> table)
	{
		CSVReadValue csv = new CSVReadValue();
		CSVLoader csvLoader = new CSVLoader();
		if (!csvLoader.Load(ref csv, path))
			return;

		while (!csv.IsEOF())
		{
			var sud = new SkillUnionData();

			int idx = 0;
			// The first column is read and discarded.
			csv.GetInt(idx);			// 인덱스 용
			for (int i = 0; i < 3; ++i) sud.heroGroupId[i] = csv.GetInt(++idx);

			sud.iconName = csv.GetValue(++idx);
			sud.cooltime = csv.GetInt(++idx);

			for ( int i = 0; i < 3; ++i )
				sud.skillIndex[i] = csv.GetInt(++idx);

			int key = MakeKey(sud.heroGroupId[0], sud.heroGroupId[1], sud.heroGroupId[2]);
			// Dictionary.Add throws on a duplicate key, so two rows with the same three groups, in
			// any order, fail the load.
			table.Add(key, sud);

			csv.MoveNext();
		}
	}

	public int GetSkillIndexAt(int idx)
	{
		// Returns -1 when Valid rejects the index.
		if (skillIndex.Valid(idx))
			return skillIndex[idx];

		return -1;
	}

	public int GetSkillLength()
	{
		return skillIndex.Length;
	}
	
	public static int MakeKey(int groupId1, int groupId2, int groupId3) {
		// Sorts the groups and packs them into 10 bits each. For example 3, 1, 2 becomes
		// (1<<20)|(2<<10)|3 = 1050627. Groups above 1023 spill into the bits of their neighbours.
		CommonUtil.AscendingOrder(ref groupId1, ref groupId2, ref groupId3);
		return groupId1 << 20 | groupId2 << 10 | groupId3;
	}

	public Texture SkillIcon
	{
		get { return AssetBundleLoader.Load<Texture> ("ui/skillIcons/" + iconName + ".png"); }
	}

	public static Texture GetDefaultSkillIcon()
	{
		return AssetBundleLoader.Load<Texture> ("ui/skillIcons/" + defaultIconName + ".png");
	}

	// 이 영웅이 Union에 속하는지
	public bool IsTargetHero(int heroId) {
		int groupId = HeroData.ComputeHeroGroupId(heroId);
		for (int i = 0; i < 3; ++ i) {
			if ( heroGroupId[i] == groupId )
				return true;
		}

		return false;
	}

	// 이 영웅이 유니온 스킬을 발동시킬 수 있는지
	public bool IsAvailable(int heroId) {

		// Slots holding 0 are skipped. Each member group counts toward skillTarget, and dead
		// groups count toward deadTarget.
		int groupId = HeroData.ComputeHeroGroupId(heroId);
		
		bool valid = false;
		int skillTarget = 0;
		int deadTarget = 0;
		for (int i = 0; i < 3; ++ i) {
			if (heroGroupId[i] == 0)
				continue;
			++ skillTarget;

			if (LevelManager.Instance.IsHeroDead(heroGroupId[i]))
				++ deadTarget;

			if ( groupId == heroGroupId[i] )
				valid = true;
		}
		
		if ( valid == false )
			return false;
		
		// More than one living member is required. With three members and one dead, 3 - 1 = 2
		// returns true. With two members and one dead, 1 returns false.
		if (skillTarget - deadTarget > 1)
			return true;
		
		return false;
	}
}
