/*
 * Tracks which costumes the player owns, which costume each hero group wears, and the hero groups
 * flagged for a costume alert. tableHasCostume maps a hero group id to its owned costume ids, and
 * tableEquipCostume maps it to the costume id being worn. Costume id 0 counts as owned whenever
 * the hero itself is owned. Three loaders fill the tables from LitJson streams: LoadCostumeInfo
 * reads the full list of owned costumes, LoadByBuyCostume handles bought costumes, and
 * LoadByEquipData handles an equip change. Equipping through the public SetEquipCostume also sends
 * the hero id, skills and deck to Global.me.
 */
using System;
using System.Collections.Generic;
using JsonParser = LitJson.JsonMapper;
using JsonData = LitJson.JsonData;

public class MyCostumeInfo
{
    // Key : hero group id, List : costume id
    public Dictionary<int, List<int>> tableHasCostume = new Dictionary<int, List<int>>();
    // Key : hero group id, Value : costume id
    Dictionary<int, int> tableEquipCostume = new Dictionary<int, int>();
    /// <summary>
    /// Hero group ids with an alert pending; AddAlramHeroGroupId keeps the list free of duplicates.
    /// </summary>
    List<int> listAlramHeroGroupId = new List<int>();

    public void AddAlramHeroGroupId(int heroGroupId)
    {
        if (listAlramHeroGroupId.Contains(heroGroupId) == false)
        {
            listAlramHeroGroupId.Add(heroGroupId);
        }
    }

    public void ClearAlramHeroGroupId()
    {
        listAlramHeroGroupId.Clear();
    }

    public bool HasAlramHeroGroupId(int heroGroupId)
    {
        return listAlramHeroGroupId.Contains(heroGroupId);
    }

    public int CountAlramHeroGrouId()
    {
        return listAlramHeroGroupId.Count;
    }

    /// <summary>
    /// A group's first costume also creates its equip entry with 0, unless an entry already exists.
    /// Later costumes are appended without a duplicate check.
    /// </summary>
    public void AddCostumeId(int heroGroupId, int costumeId)
    {
        if (tableHasCostume.ContainsKey(heroGroupId) == false)
        {
            List<int> costumeList = new List<int>();
            costumeList.Add(costumeId);
            tableHasCostume.Add(heroGroupId, costumeList);

            if (tableEquipCostume.ContainsKey(heroGroupId) == false)
            {
                tableEquipCostume.Add(heroGroupId, 0);
            }
        }
        else
        {
            tableHasCostume[heroGroupId].Add(costumeId);
        }
    }

    /// <summary>
    /// Updates the local equip table first, then sends the new hero id, skills and deck to
    /// Global.me for the same group.
    /// </summary>
    public void SetEquipCostume(int heroGroupId, int costumeId, int heroId, List<int> skillList, List<int> deckList)
    {
        SetEquipCostume(heroGroupId, costumeId);
        Global.me.SetHeroInfo(heroGroupId, heroId, skillList, deckList, costumeId);
    }

    private void SetEquipCostume(int heroGroupId, int costumeId)
    {
        // Group ids of 0 or below are logged and ignored, so the equip table never gets a
        // non-positive key.
        if (heroGroupId <= 0)
        {
            Debug.LogError("[E] SetEquipCostume heroGroupId = " + heroGroupId, LogFilter.SYSTEM);
            return;
        }

        if (tableEquipCostume.ContainsKey(heroGroupId) == false)
        {
            tableEquipCostume.Add(heroGroupId, costumeId);
        }
        else
        {
            tableEquipCostume[heroGroupId] = costumeId;
        }
    }

    /// <summary>
    /// Changes only the local equip table and leaves Global.me untouched.
    /// </summary>
    public void TestEquip(int heroGroupId, int costumeId)
    {
        SetEquipCostume(heroGroupId, costumeId);
    }

    public bool HasCostumeWithHeroGroupId(int heroGroupId)
    {
        return tableHasCostume.ContainsKey(heroGroupId);
    }

    /// <summary>
    /// Returns the stored list itself, so changes the caller makes alter the table; returns null
    /// when the group owns no costume.
    /// </summary>
    public List<int> GetCostumeWithHeroGroupId(int heroGroupId)
    {
        if (HasCostumeWithHeroGroupId(heroGroupId))
        {
            return tableHasCostume[heroGroupId];
        }
        return null;
    }

    /// <summary>
    /// Looks up the hero's group and costume id. A hero whose costume id is 0 counts as owned when
    /// Global.me has a hero for that group.
    /// </summary>
    public bool HasCostumeWithHeroId(int heroId)
    {
        HeroData heroData = Global.db.GetHeroData(heroId);
        if (heroData != null)
        {
            return HasCostume(heroData.HeroGroupId, heroData.costumeId);
        }
        return false;

    }

    /// <summary>
    /// Searches every group's list, so it tells whether any group owns the costume, not one
    /// particular group.
    /// </summary>
    public bool HasCostume(int costumeId)
    {
        Dictionary<int, List<int>>.Enumerator enumerator = tableHasCostume.GetEnumerator();
        while (enumerator.MoveNext())
        {
            List<int> costumeList = enumerator.Current.Value;
            if (costumeList.Contains(costumeId))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Costume 0 is checked through hero ownership; for any other id heroGroupId is ignored and the
    /// search covers all groups.
    /// </summary>
    public bool HasCostume(int heroGroupId, int costumeId)
    {
        if (costumeId == 0)
        {
            MyHeroInfo heroInfo = Global.me.GetHeroByGroupId(heroGroupId);
            return heroInfo != null;
        }
        else
        {
            return HasCostume(costumeId);
        }
    }

    public bool HasCostume()
    {
        return tableHasCostume.Count > 0;
    }

    /// <summary>
    /// With an equip entry, the stored id has to match exactly. Without one, only costume 0 can
    /// match, and only if the group's hero is owned. If group 5 wears 0, IsEquipCostume(5, 0) is
    /// true and IsEquipCostume(5, 7) is false.
    /// </summary>
    public bool IsEquipCostume(int heroGroupId, int costumeId)
    {
        if (tableEquipCostume.ContainsKey(heroGroupId))
        {
            return (tableEquipCostume[heroGroupId] == costumeId);
        }
        else if (costumeId == 0)
        {
            return Global.me.GetHeroByGroupId(heroGroupId) != null;
        }
        return false;
    }

    /// <summary>
    /// Returns 0 when nothing is recorded, the same value AddCostumeId stores for a group's first
    /// costume.
    /// </summary>
    public int GetEquipCostumeId(int heroGroupId)
    {
        if (tableEquipCostume.ContainsKey(heroGroupId))
        {
            return tableEquipCostume[heroGroupId];
        }
        return 0;
    }

    /// <summary>
    /// Reads an array of costume objects with cosID, equipYN and gid, and applies each one at its
    /// ObjectEnd. An exception is logged, and the entries added before it stay in the tables.
    /// </summary>
    public void LoadCostumeInfo(LitJson.JsonReader reader)
    {
        int heroGroupId = 0;
        int costumeId = 0;
        bool equipYN = false;

        HeroData heroData;

        try
        {
            while (reader.Read())
            {
                if (reader.Token == LitJson.JsonToken.ArrayEnd)
                    break;

                if (reader.Token == LitJson.JsonToken.ObjectStart)
                {
                    // These values reset for each object, so a key missing from one entry cannot
                    // carry over from the entry before it.
                    heroGroupId = 0;
                    costumeId = 0;
                    equipYN = false;
                }
                else if (reader.Token == LitJson.JsonToken.ObjectEnd)
                {
                    // Entries without a positive cosID are dropped without a log.
                    if (costumeId > 0)
                    {
                        // With no gid, the group is found from the costume's hero data; if that
                        // lookup fails, the entry is logged and skipped.
                        if (heroGroupId == 0)
                        {
                            heroData = Global.db.GetHeroDataByCostumeId(costumeId);
                            if (heroData == null)
                            {
                                Debug.LogError("[E] LoadCostumeInfo, HeroData is null, costumeId = " + costumeId, LogFilter.SYSTEM);
                                continue;
                            }

                            heroGroupId = heroData.HeroGroupId;
                        }

                        if (heroGroupId > 0)
                        {
                            AddCostumeId(heroGroupId, costumeId);
                            // Uses the private overload, so loading the owned list does not change
                            // Global.me's hero info.
                            if (equipYN)
                            {
                                SetEquipCostume(heroGroupId, costumeId);
                            }
                        }
                    }
                }
                else if (reader.Token == LitJson.JsonToken.PropertyName)
                {
                    string key = JsonUtil.GetPropertyName(reader);
                    // Checking the first letter only narrows the choice; the full key is still
                    // compared before a value is read.
                    switch (key[0])
                    {
                        case 'c':
                            if (key.Equals("cosID"))
                            {
                                costumeId = JsonUtil.GetValueInt(reader);
                            }
                            break;

                        case 'e':
                            if (key.Equals("equipYN"))
                            {
                                equipYN = JsonUtil.GetValueBoolean(reader);
                            }
                            break;

                        case 'g':
                            if (key.Equals("gid"))
                            {
                                heroGroupId = JsonUtil.GetValueInt(reader);
                            }
                            break;

                        default:
                            break;
                    }
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogError("[E] LoadCostumeInfo exception:" + e.ToString(), LogFilter.SYSTEM);
        }
    }

    /// <summary>
    /// Scans property names until it reaches a desc object and collects its gid, cosID, id, deck
    /// and skill. Once the stream is read, it equips the costume, updates the preview hero and logs
    /// the change of hero id.
    /// </summary>
    public void LoadByEquipData(LitJson.JsonReader reader)
    {
        List<int> listSkillId = new List<int>();
        List<int> listDeckId = new List<int>();

        int heroGroupId = 0;
        int costumeId = 0;
        int heroId = 0;

        while (reader.Read())
        {
            if (reader.Token != LitJson.JsonToken.PropertyName)
                continue;

            if (JsonUtil.IsArrayEndToken(reader))
                break;

            if (JsonUtil.IsPropertyName(reader, "desc"))
            {
                while (reader.Read())
                {
                    // The inner loop ends at the first ObjectEnd, the one that closes desc.
                    if (JsonUtil.IsObjectEndToken(reader))
                        break;

                    string key = JsonUtil.GetPropertyName(reader);
                    if (key.Equals("gid"))
                    {
                        heroGroupId = JsonUtil.GetValueInt(reader);
                    }

                    else if (key.Equals("cosID"))
                    {
                        costumeId = JsonUtil.GetValueInt(reader);
                    }

                    else if (key.Equals("id"))
                    {
                        heroId = JsonUtil.GetValueInt(reader);
                    }

                    else if (key.Equals("deck"))
                    {
                        while (reader.Read())
                        {
                            if (JsonUtil.IsValueNull(reader))
                                break;

                            if (reader.Token == LitJson.JsonToken.ArrayEnd)
                                break;

                            // ArrayStart clears the list, so only the last deck array read is
                            // kept, and elements that are not ints are skipped.
                            if (reader.Token == LitJson.JsonToken.ArrayStart)
                            {
                                listDeckId.Clear();
                            }
                            else if (reader.Token == LitJson.JsonToken.Int)
                            {
                                listDeckId.Add(JsonUtil.GetValueInt(reader));
                            }
                        }
                    }

                    else if (key.Equals("skill"))
                    {
                        while (reader.Read())
                        {
                            if (JsonUtil.IsValueNull(reader))
                                break;

                            if (reader.Token == LitJson.JsonToken.ArrayEnd)
                                break;

                            if (reader.Token == LitJson.JsonToken.ArrayStart)
                            {
                                // Handled the same way as the deck: a new skill array replaces
                                // earlier ids, and only int elements are kept.
                                listSkillId.Clear();
                            }
                            else if (reader.Token == LitJson.JsonToken.Int)
                            {
                                listSkillId.Add(JsonUtil.GetValueInt(reader));
                            }
                        }
                    }
                }
            }
        }

        // Both ids stay 0 when the group has no hero before or after the change, and they are
        // logged that way.
        int beforeHeroId = 0;
        int afterHeroId = 0;

        // Read before the equip call so the log can compare the old hero id with the new one.
        MyHeroInfo previousHeroInfo = Global.me.GetHeroByGroupId(heroGroupId);
        if (previousHeroInfo != null)
        {
            beforeHeroId = previousHeroInfo.HeroId;
        }

        SetEquipCostume(heroGroupId, costumeId, heroId, listSkillId, listDeckId);
        MyHeroInfo heroInfo = Global.me.GetHeroByGroupId(heroGroupId);
        if (heroInfo != null)
        {
            afterHeroId = heroInfo.HeroId;
            // The lobby preview switches to the group's current hero once the equip has been
            // applied.
            LobbyPreviewManager.PreviewHeroId = heroInfo.HeroId;
        }

        Global.nmlog.CostumeEquip(beforeHeroId, afterHeroId);
    }

    /// <summary>
    /// Reads an array of bought costumes. Each object may carry cosID, equipYN, a hero object with
    /// gid, id and skill, and a deck array. At each object's end the costume is recorded, flagged
    /// for an alert unless the costume room scene is open, and equipped when equipYN is true.
    /// </summary>
    public void LoadByBuyCostume(LitJson.JsonReader reader)
    {
        List<int> listSkillId = new List<int>();
        List<int> listDeckId = new List<int>();

        int heroGroupId = 0;
        int costumeId = 0;
        int heroId = 0;
        bool equipYN = false;

        try
        {
            while (reader.Read())
            {
                if (reader.Token == LitJson.JsonToken.ArrayEnd)
                    break;

                // All per-costume state resets at each object start, including the skill and deck
                // lists.
                if (reader.Token == LitJson.JsonToken.ObjectStart)
                {
                    heroGroupId = 0;
                    costumeId = 0;
                    equipYN = false;
                    heroId = 0;
                    listSkillId.Clear();
                    listDeckId.Clear();
                }
                else if (reader.Token == LitJson.JsonToken.ObjectEnd)
                {
                    if( costumeId > 0 )
                    {
                        // Finds the group from the costume id as LoadCostumeInfo does; if that
                        // fails, the group stays 0 and the error log below reports it.
                        if( heroGroupId == 0 )
                        {
                            var heroData = Global.db.GetHeroDataByCostumeId( costumeId );
                            if( heroData != null )
                                heroGroupId = heroData.HeroGroupId;
                        }
                        if( heroGroupId > 0 )
                        {
                            // The group is flagged for an alert only outside the costume room;
                            // while that scene is open, no flag is added.
                            if (Global.sceneMgr.IsCurrentScene(SCENE.HeroCostumeRoom) == false)
                            {
                                AddAlramHeroGroupId(heroGroupId);
                            }
                            AddCostumeId( heroGroupId, costumeId );
                            if ( equipYN )
                            {
                                // Uses the public overload, so the bought hero's id, skills and
                                // deck also reach Global.me.
                                SetEquipCostume( heroGroupId, costumeId, heroId, listSkillId, listDeckId );
                                MyHeroInfo heroInfo = Global.me.GetHeroByGroupId( heroGroupId );
                                if( heroInfo != null )
                                    LobbyPreviewManager.PreviewHeroId = heroInfo.HeroId;
                            }
                        }
                        else
                        {
                            Debug.LogError( "[E] BuyCostume error, " + costumeId + ", " + heroGroupId, LogFilter.SYSTEM );
                        }
                    }
                    else
                    {
                        // An object without a positive cosID is logged as an error instead of
                        // being skipped silently.
                        Debug.LogError("[E] BuyCostume error, " + costumeId, LogFilter.SYSTEM);
                    }
                    
                }
                else if (reader.Token == LitJson.JsonToken.PropertyName)
                {
                    string key = JsonUtil.GetPropertyName(reader);
                    if (key.Equals("cosID"))
                    {
                        costumeId = JsonUtil.GetValueInt(reader);
                    }
                    
                    else if (key.Equals("equipYN"))
                    {
                        equipYN = JsonUtil.GetValueBoolean(reader);
                    }

                    else if (key.Equals("hero"))
                    {
                        // The hero loop stops at its own ObjectEnd, so closing the hero object
                        // does not trigger the outer entry handling.
                        while (reader.Read())
                        {
                            if( JsonUtil.IsValueNull(reader))
                                break;
                            if (reader.Token == LitJson.JsonToken.ObjectEnd)
                                break;

                            key = JsonUtil.GetPropertyName(reader);
                            if (key.Equals("gid"))
                            {
                                heroGroupId = JsonUtil.GetValueInt(reader);
                            }

                            else if (key.Equals("id"))
                            {
                                heroId = JsonUtil.GetValueInt(reader);
                            }
                            
                            else if (key.Equals("skill"))
                            {
                                while (reader.Read())
                                {
                                    if( JsonUtil.IsValueNull(reader))
                                        break;

                                    if (reader.Token == LitJson.JsonToken.ArrayEnd)
                                        break;

                                    if (reader.Token == LitJson.JsonToken.ArrayStart)
                                    {
                                        listSkillId.Clear();
                                    }
                                    else if (reader.Token == LitJson.JsonToken.Int)
                                    {
                                        listSkillId.Add(JsonUtil.GetValueInt(reader));
                                    }
                                }
                            }
                        }
                    }
                    
                    else if (key.Equals("deck"))
                    {
                        // Works like the skill array: ArrayStart clears the list, and only int
                        // elements are added.
                        while (reader.Read())
                        {
                            if( JsonUtil.IsValueNull(reader))
                                break;

                            if (reader.Token == LitJson.JsonToken.ArrayEnd)
                                break;

                            if (reader.Token == LitJson.JsonToken.ArrayStart)
                            {
                                listDeckId.Clear();
                            }
                            else if (reader.Token == LitJson.JsonToken.Int)
                            {
                                listDeckId.Add(JsonUtil.GetValueInt(reader));
                            }
                        }
                    }
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogError("[E] LoadCostumeInfo exception:" + e.ToString(), LogFilter.SYSTEM);
        }
    }
}
