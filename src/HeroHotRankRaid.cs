/*
 * Stores hero rankings for one raid: a team ranking and an assist list of single-hero rankings,
 * keyed by a raid id. The two static loaders read a JSON object whose property names are numeric
 * unit ids. Each unit id is turned into a raid id through the database, the matching entry is
 * found or created in a shared list, and the reader is handed to the team or single-hero parser.
 * Because both loaders look entries up by raid id, they can fill the same list entries.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using LitJson;

// 关卡跟随英雄排名
public class HeroHotRankRaid
{
    // 关卡ID
    public int						raidId;
    // 释放英雄排名
    public HeroHotRankTeam			rankTeam = new HeroHotRankTeam();
    // 跟随英雄排名
    public List<HeroHotRankSingle>	rankAssist = new List<HeroHotRankSingle>();

    // 释放英雄排名
    public HeroHotRankTeam RankTeam
    {
        get { return rankTeam; }
    }
    // 跟随英雄排名
    public List<HeroHotRankSingle> RankAssist
    {
        get { return rankAssist; }
    }

    // Raid BOSS Name
    public string GetStringBossName()
    {
        // The boss name comes from this raid's difficulty-0 record; an empty string is returned
        // when the difficulty or the mob record is missing.
        RaidDifficultyData data = Global.db.GetRaidDiffcultData(raidId, 0);
        if (data != null)
        {
            MobData mb = Global.db.GetMobData(data.mobId);
            if (mb != null)
            {
                return mb.Name;
            }
        }

        return string.Empty;
    }

    #region Json -- wbd

    // 加载排名队伍列表
    public static void LoadJsonWbd(JsonReader reader, ref List<HeroHotRankRaid> list)
    {
        HeroHotRankRaid raid = null;

        while (reader.Read())
        {
            // The loop ends at the end of the enclosing object, and any token that is not a
            // property name is skipped.
            if (reader.Token == JsonToken.ObjectEnd)
            {
                break;
            }

            if (reader.Token != JsonToken.PropertyName)
            {
                continue;
            }

            string propertyName = JsonUtil.GetPropertyName(reader);
            int unitId = 0;
            // Property names that do not parse as integers are skipped without loading anything.
            if (int.TryParse(propertyName, out unitId))
            {
                int raidId = Global.db.GetRaidId(unitId);
                // Unit ids that map to the same raid id reuse one entry, so their data is loaded
                // into that single entry.
                raid = GetHeroHotRankRaid(raidId, ref list);
                if (raid == null)
                {
                    raid = new HeroHotRankRaid();
                    // A raid id of -1 still gets an entry so its value is read from the reader,
                    // but that entry is never added to the list.
                    if (raidId != -1)
                        list.Add(raid);
                }

                raid.raidId = raidId;
                HeroHotRankTeam.LoadJson(reader, ref raid.rankTeam.teamList);
            }
        }
    }

    #endregion
    #region Json -- wbh

    // 加载排名队伍列表
    public static void LoadJsonWbh(JsonReader reader, ref List<HeroHotRankRaid> list)
    {
        while (reader.Read())
        {
            if (reader.Token == JsonToken.ObjectEnd)
            {
                break;
            }

            if (reader.Token != JsonToken.PropertyName)
            {
                continue;
            }

            string propertyName = JsonUtil.GetPropertyName(reader);
            int unitId = 0;
            if (int.TryParse(propertyName, out unitId))
            {
                int raidId = Global.db.GetRaidId(unitId);
                HeroHotRankRaid raid = GetHeroHotRankRaid(raidId, ref list);
                if (raid == null)
                {
                    raid = new HeroHotRankRaid();
                    if (raidId != -1)
                        list.Add(raid);
                }

                raid.raidId = raidId;
                HeroHotRankSingle.LoadJson(reader, ref raid.rankAssist);
                // Sorting after every load keeps the assist list ordered even when several unit
                // ids feed the same raid.
                HeroHotRankSingle.Sort(ref raid.rankAssist);
            }
        }
    }

    #endregion

    // 查找排名信息
    public static HeroHotRankRaid GetHeroHotRankRaid(int raidId, ref List<HeroHotRankRaid> list)
    {
        // Linear scan that returns the first entry with a matching raid id, or null when there is
        // none.
        for (int i = 0; i < list.Count; ++i)
        {
            if (list[i].raidId == raidId)
            {
                return list[i];
            }
        }

        return null;
    }
}
