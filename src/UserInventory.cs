/*
 * Parses a JSON array of hero objects into UserHeroInfo entries and keeps each hero's costume id,
 * which derived code reads through GetEquipCostumeId.
 */
using LitJson;
using UnityEngine;
using TORRALOR;
using System.Collections.Generic;

public class UserHeroInfo : MyHeroInfo
{
    private int costumeId;

    public static void LoadJson(JsonReader reader, ref List<UserHeroInfo> list)
    {
        UserHeroInfo heroInfo = null;

        while (reader.Read())
        {
            // Reading stops at a null value or at the end of the array. An object still open when
            // the reader runs out is never added to list.
            if (JsonUtil.IsValueNull(reader)) break;
            if (reader.Token.Equals(JsonToken.ArrayEnd)) break;

            if (reader.Token.Equals(JsonToken.ObjectStart))
            {
                heroInfo = new UserHeroInfo();

                while (reader.Read())
                {
                    if (reader.Token.Equals(JsonToken.ObjectEnd))
                    {
                        list.Add(heroInfo);
                        break;
                    }

                    if (reader.Token.Equals(JsonToken.PropertyName))
                    {
                        string propertyName = JsonUtil.GetPropertyName(reader);

                        // Any property name containing cosID fills costumeId, and every other
                        // property goes to the base class parser, so costumeId stays 0 when
                        // absent.
                        if (propertyName.Contains("cosID"))
                        {
                            heroInfo.costumeId = JsonUtil.GetValueInt(reader);
                        }
                        else
                        {
                            heroInfo.LoadPropertyJson(reader, propertyName);
                        }
                    }
                }
            }
        }
    }

    protected int GetEquipCostumeId()
    {
        return costumeId;
    }
}

public class UserInventory : MyInventory
{

}
