/*
 * Loads a CSV table of monster prefab groups into a shared dictionary, then picks a weighted
 * random prefab name for a monster. GetAIPrefab loads the table on first use, takes the group id
 * from the leading digits of the monster id, and looks up the group with the key from MakeKey.
 */
using UnityEngine;
using System.Collections.Generic;

//AiGroup에서 각 그룹별 몹 프리팹을 관리하는 class
public class AIPrefabGroupData
{
    public int sum;
    public List<string> prefab = new List<string>();    //이게 몬스터 종류 
    public List<int> percent = new List<int>(); //이게 비율
	
	public static void LoadCSV(string path,ref Dictionary<int, AIPrefabGroupData> table)
	{
		table = new Dictionary<int, AIPrefabGroupData>();
		CSVReadValue cvr = new CSVReadValue();	
		CSVLoader loader = new CSVLoader();
		// If loading fails, the table stays empty rather than null, so it is not reloaded later.
		if(loader.Load(ref cvr,path) == false)
			return;
		
		while (!cvr.IsEOF())
		{
			AIPrefabGroupData lev = new AIPrefabGroupData();
			int no = 0;
            int mobGroupId = cvr.GetInt(no);
            int aiGroupId = cvr.GetInt(++no);
			int key = MakeKey(mobGroupId, aiGroupId);
			// Each row holds two ids, then three prefab and percent pairs in columns 2 to 7.
			for (int i = 0; i < 3; ++i)
            {
                lev.prefab.Add(cvr.GetValue(++no, false));
                int per = cvr.GetInt(++no);
                lev.percent.Add(per);
                lev.sum += per;
			}
			// A duplicate key makes Add throw.
			table.Add(key,lev);
			cvr.MoveNext();
		}
	}

    public static int MakeKey(int mobGroupId, int aiGroupId)
	{
		// For example, group 12 and AI group 5 give key 12005; keys stay distinct only while
		// aiGroupId is within 0 to 999.
		return mobGroupId*1000+aiGroupId;
	}

	//유닛프리팹 출력
    public static string GetAIPrefab(int mobId, int aiGroupId)
	{
		if(Global.db.aiPrefabGroupTable==null)
		{
			LoadCSV("text/data/AI_PREFAB_GROUP.csv",ref Global.db.aiPrefabGroupTable);
		}

        // The stage index's digit count is the length of the monster id's suffix; for stage 105
        // and monster id 42105, group 42 remains.
        int mobIdLength = LevelPlayData.StageIndex.ToString().Length;
        int mobIdStrLength = mobId.ToString().Length;
        if (mobIdStrLength <= mobIdLength)
        {
            Debug.LogError(LogFilter.AI, "GetAIPrefab> can't extract mobGroup (mobid: {0} stageId: {1})", mobId, LevelPlayData.StageIndex);
            return string.Empty;
        }

        int mobGroupId = 0;
        if (int.TryParse(mobId.ToString().Substring(0, mobIdStrLength - mobIdLength), out mobGroupId))
        {
            int key = AIPrefabGroupData.MakeKey(mobGroupId, aiGroupId);
            if (Global.db.aiPrefabGroupTable.ContainsKey(key))
            {
                return Global.db.aiPrefabGroupTable[key].GetRandom();
            }
        }
        return string.Empty;
	}

	public string GetRandom()
	{
		if(sum>0)
		{
			int index = NGUITools.RandomRange(0,sum);
			for(int i=0,max=percent.Count; i<max; ++i)
			{
				// With percents 30, 50 and 20, a roll of 31 leaves 1 after the first entry, then
				// -49, so prefab[1] is picked.
				index-=percent[i];
				if(index<=0) return prefab[i];
			}
			return prefab[0]; //무조건 뭐든 반환되도록 만들자...
		}
		return string.Empty;
	}
}
