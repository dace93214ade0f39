/*
 * Parses a list of summon entries, then on the first Update where the AI can move and is not hit,
 * spawns them all at once. Each entry's position and rotation come from ComputeRegenPosition with
 * its offset, the summonToTarget flag and the regen point. A networked AI asks for a view object
 * carrying the data; otherwise the AI summons locally. The step finishes in that same Update.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//이동몹 생성
public class AIInstructionSummon : AIInstructionHandler
{
    /// <summary>
    /// Entry format is "mobId:prefab[:appearAni[:x/y/z[:mobGroup]]]", with entries separated by
    /// commas. An entry with fewer than two fields is dropped.
    /// </summary>
    class SummonDataDesc
    {
        public int mobId = 0;
        public string aiPrefab;
        public string appearAni;
        public Vector3 offset = Vector3.zero;
        public int mobGroup = -1; // signal 명령 사용을 위해, prefab 별 group id 를 넘겨받음. default 는 -1 = ignore
    }
    bool summonToTarget = false;
    int point = 0;
    List<SummonDataDesc> summonTable = new List<SummonDataDesc>();

    // param = regen포인트
    public AIInstructionSummon(AI _ai, float param, string paramString, bool summonToTarget)
    {
        ai = _ai;
        this.summonToTarget = summonToTarget;

        point = (int)param;

        string[] splitSummons = paramString.Split(CommonUtil.split_comma, StringSplitOptions.RemoveEmptyEntries);
        for (int j = 0; j < splitSummons.Length; j++)
        {
            // None keeps empty fields. "101:Prefab::0/1/0" has an empty appearAni and still reads
            // its offset from index 3.
            string[] splitSummonData = splitSummons[j].Split(new string[] {":"}, StringSplitOptions.None);

            if (splitSummonData.Length >= 2)
            {
                SummonDataDesc item = new SummonDataDesc();

                item.mobId = int.Parse(splitSummonData[0]);
                item.aiPrefab = splitSummonData[1];

                if (splitSummonData.Length >= 3)
                {
                    item.appearAni = splitSummonData[2];
                }


                if (splitSummonData.Length >= 4)
                {
                    // The offset needs three slash-separated parts; fewer makes the indexing
                    // throw, and non-numeric parts make float.Parse throw.
                    string[] split = splitSummonData[3].Split(new string[] { "/" }, StringSplitOptions.None);

                    item.offset.x = float.Parse(split[0]);
                    item.offset.y = float.Parse(split[1]);
                    item.offset.z = float.Parse(split[2]);
                }
                else
                {
                    item.offset = Vector3.zero;
                }

                if (splitSummonData.Length >= 5)
                {
                    item.mobGroup = int.Parse(splitSummonData[4]);
                }

                summonTable.Add(item);
            }
        }
    }

    public override bool Update()
    {
        // While blocked or hit, nothing is summoned and false is returned, so the step tries again
        // on the next Update.
        if (!ai.IsMovable()) return false;
        if (ai.IsHitState()) return false;

        // create속도에 맞춰 안생기는 문제로 한번에 생성되도록 바꿈
        int count = summonTable.Count;
        for (int i = 0; i < count; ++i)
        {
            SummonDataDesc desc = summonTable[i];

            int mobId;
            // The id is built by joining digits: mobId 12 with StageIndex 3 gives "123", so 123.
            // int.Parse throws if the joined digits exceed int range.
            string strMobId = desc.mobId.ToString() + LevelPlayData.StageIndex.ToString();
            mobId = int.Parse(strMobId);

            Vector3 position;
            Quaternion rotation;

            LevelRoundData.ComputeRegenPosition(ai, out position, out rotation, desc.offset, summonToTarget, this.point);

            if (ai.hasView)
            {
                // delegate 호출시 string 으로 parameter 전달이 불가하여 따로 생성
                Monster.SummonInstructionLoadData data = new Monster.SummonInstructionLoadData();

                data.mobId = mobId;
                data.aiPrefab = desc.aiPrefab;
                data.appearAni = desc.appearAni;
                data.callViewId = ai.viewId;
                data.mobGroup = desc.mobGroup;
                data.destPos = position;
                data.destRot = rotation;
                // The view object is created at the origin. The real position and rotation travel
                // inside data, along with SummonType.Instruction.
                Monster.MonsterNetwork.netPeer.CreateViewObject(eObjectGroup.OG_SummonObject, "pve/NetworkController",
                    Vector3.zero, Quaternion.identity, false, 0, new object[] { Monster.SummonType.Instruction, data });
            }
            else
            {
                ai.SummonInstruction(mobId, desc.aiPrefab, desc.appearAni, desc.mobGroup, position, rotation);
            }
        }
        
        return true;
    }
}
