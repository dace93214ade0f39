/*
 * Loads rewards for shield level ranges from CSV into a table keyed by the row's reward id, which
 * serves only as the key and is not kept on the object. Columns are id, level min, level max,
 * reward type, value and quantity.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StageClearRewardDataByShieldLevel
{
    public int shieldLevelMin;  // 밸런싱 이슈로 쉴드 최소 레벨의 스테이지가 가지는 보상으로 설정
    public int shieldLevelMax;
    public int rewardValue;
    public int rewardQty;
    public REWARD_TYPE rewardType;

    //밸런싱 변경으로 사용되지 않음, 100000280번 csv 에 쉴드 별 랭킹 보상 지급이 스테이지 보상으로 등록됨으로 아이디 입력 의미 없음
    public static void LoadCSV(string path, ref Dictionary<int, StageClearRewardDataByShieldLevel> table)
    {
        CSVReadValue reader = new CSVReadValue();
        CSVLoader csvLoader = new CSVLoader();
        if (csvLoader.Load(ref reader, path) == false)
        {
            Debug.LogError("[E] " + path + " doesn't exist", LogFilter.SYSTEM);
            return;
        }

        try
        {
            while (!reader.IsEOF())
            {
                StageClearRewardDataByShieldLevel data = new StageClearRewardDataByShieldLevel();
                int i = 0;

				int rewardId = reader.GetInt(i);
                data.shieldLevelMin = reader.GetInt(++i);
                data.shieldLevelMax = reader.GetInt(++i);
                data.rewardType = (REWARD_TYPE)reader.GetInt(++i);
                data.rewardValue = reader.GetInt(++i);
                data.rewardQty = reader.GetInt(++i);

                // Rows with either bound at zero are left out of the table, e.g. min 0 with max 50
                // is skipped.
                if (data.shieldLevelMin == 0 || data.shieldLevelMax == 0)
                {
                }
                else
                {
					// A repeated reward id makes Add throw; the catch below logs it and ends
					// loading with earlier rows kept.
					table.Add(rewardId, data);
                }

                reader.MoveNext();
            }
        }
        catch (Exception e)
        {
            Debug.LogError("[E] " + path + " exception (line:" + table.Count + ", what:" + e.ToString(), LogFilter.SYSTEM);
        }
    }
}
