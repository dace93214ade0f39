/*
 * Describes an item set: its id, eight item-type slots, a buff group, a change price and a change
 * id. LoadCSV fills a dictionary keyed by setID. The display name is looked up from localization
 * on first access and then cached.
 */
using UnityEngine;
using System.Collections.Generic;

public class ISO8Set
{
    public int setID;
    /// <summary>
    /// Eight slots means a row has 12 columns: setID, eight item types, buffGroupID, changePrice
    /// and changeID.
    /// </summary>
    public ITEM_TYPE[] itemType = new ITEM_TYPE[8];
    public int buffGroupID;
    public int changePrice;
    public int changeID;

    string name;
    public string Name
    {
        get
        {
            // The lookup runs only while the cache is null, so later reads reuse the first
            // localized string.
            if (name == null)
            {
                name = GetName(setID);
            }
            return name;
        }
    }

    public int itemCount
    {
        get
        {
            // Counts slots whose type is not NULL. For example, five filled slots and three NULL
            // slots give 5.
            int count = 0;
            if (itemType != null)
            {
                for (var i = 0; i < itemType.Length; ++i)
                {
                    if (itemType[i] != ITEM_TYPE.NULL)
                    {
                        count += 1;
                    }
                }
            }
            return count;
        }
    }

    public static void LoadCSV(string path, ref Dictionary<int, ISO8Set> list)
    {
        var reader = new CSVReadValue();
        var loader = new CSVLoader();
        if (false == loader.Load(ref reader, path))
            return;

        while (true != reader.IsEOF())
        {
            var data = new ISO8Set();

            int index = 0;
            data.setID = reader.GetInt(index);

            for (int i = 0; i < data.itemType.Length; ++i)
            {
                data.itemType[i] = (ITEM_TYPE)reader.GetInt(++index);
            }

            data.buffGroupID = reader.GetInt(++index);
            data.changePrice = reader.GetInt(++index);
            data.changeID = reader.GetInt(++index);

            // Dictionary.Add throws on a duplicate setID, so each set id must appear only once in
            // the file.
            list.Add(data.setID, data);

            reader.MoveNext();
        }
    }

    public static string GetName(int setID)
    {
        // The localization key is built from the id, for example ISO_SET_NAME_12.
        return Localization.Get(string.Format("ISO_SET_NAME_{0}", setID));
    }
}
