/*
 * Collects attack data for the current battle through one shared instance. CollectHitDamage
 * records each player-team attacker once, along with its attack stat at the first hit it lands,
 * and tracks the largest single damage and the skill id behind it. Reset clears the heroes and the
 * maximum. ToString serializes the result as JSON with a heroes array of id and atk, plus
 * maxDamage and skillId.
 */
using UnityEngine;
using System.Collections.Generic;
using Action = System.Action;

//
// 공격력 실시간 수집기
//
public class BattleLogCollector
{
    public class Data
    {
        private int heroId;
        public int FinalAttackWithoutBuff;

        public int HeroId
        {
            get { return heroId; }
            set { heroId = value; }
        }
    }


    private int maxDamageSkillId;
    public int MaxDamage;
    private List<Data> dataList = new List<Data>();


    private static BattleLogCollector instance = new BattleLogCollector();
    private BattleLogCollector() { }

    public int SkillId
    {
        get
        {
            return maxDamageSkillId;
        }
        set
        {
            maxDamageSkillId = value;
        }
    }

    public static BattleLogCollector Instance
    {
        get { return instance; }
    }

    public void Reset()
    {
        dataList.Clear();
        MaxDamage = 0;
    }

    public void CollectHitDamage(int damage, HitData hitData, AI hitAI)
    {
        if (hitAI == null || hitData.ai == null)
            return;
        // Hits from non-player teams and zero or negative damage are ignored. Only the attacker's
        // data is recorded.
        if (!hitData.ai.IsPlayerTeam() || damage <= 0)
            return;

        // Each hero is keyed by characterId and stored once. Its attack value is the larger of
        // physical and energy final attack, taken at its first recorded hit and not updated later.
        Data data = dataList.Find(d => d.HeroId == hitData.ai.characterId);
        if (data == null)
        {
            data = new Data();
            data.HeroId = hitData.ai.characterId;
            data.FinalAttackWithoutBuff = Mathf.Max(hitData.ai.status.statusData.FinalAtkPhysic, hitData.ai.status.statusData.FinalAtkEnergy);

            dataList.Add(data);
        }

        // Only a strictly larger hit replaces the maximum, so a tie keeps the earlier skill id. A
        // hit without current skill info records -1.
        if (damage > MaxDamage)
        {
            MaxDamage = damage;

            var skillInfo = hitData.GetCurrentSkillInfo();
            if (skillInfo != null)
            {
                SkillId = skillInfo.skillId;
            }
            else
            {
                SkillId = -1;
            }
        }
    }

    public override string ToString()
    {
        // Output has the form {"heroes":[{"id":..,"atk":..}],"maxDamage":..,"skillId":..}, with
        // heroes in first-hit order.
        LitJson.JsonWriter writer = new LitJson.JsonWriter();
        writer.WriteObjectStart();
        {
            writer.WritePropertyName("heroes");
            writer.WriteArrayStart();
            {
                for (int i = 0, max = dataList.Count; i < max; ++i)
                {
                    var data = dataList[i];
                    writer.WriteObjectStart();
                    {
                        writer.WritePropertyName("id");
                        writer.Write(data.HeroId);

                        writer.WritePropertyName("atk");
                        writer.Write(data.FinalAttackWithoutBuff);
                    }
                    writer.WriteObjectEnd();
                }
            }
            writer.WriteArrayEnd();

            writer.WritePropertyName("maxDamage");
            writer.Write(MaxDamage);

            writer.WritePropertyName("skillId");
            writer.Write(SkillId);
        }
        writer.WriteObjectEnd();

        return writer.ToString();
    }
}
