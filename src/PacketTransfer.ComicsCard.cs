/*
 * Sends card upgrade, equip, unequip and quality-conversion requests and applies the replies to
 * Global.me.myComicsCard. Each request is keyed by the target item's isn and names its Ok handler.
 * Each handler reads the reply into locals that start at -1 or empty, then passes them to the
 * matching myComicsCard method. It logs through nmlog only when that method returns an item, and
 * it notifies the scene afterwards. Exceptions are logged and swallowed, so the notification still
 * goes out.
 */
using System.Collections.Generic;
using System.Text;
using LitJson;
using UnityEngine;

public partial class PacketTransfer : MonoBehaviour
{
    public void CardUpgrade(GameObject scene, long targetISN, List<string> materialISN)
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("CardUpgrade?isn=").Append(targetISN);

        // The material isns are joined with commas and Base64-encoded, e.g. ["11","12"] becomes
        // the Base64 of "11,12".
        sb.Append("&materialISN=")
            .Append(CryptUtil.Base64Encode(string.Join(",", materialISN.ToArray())));

        Global.www.Get(sb.ToString(),
                        scene,
                        "CardUpgradeOk");
    }

    public void CardUpgradeOk(WWWResult result)
    {
        // Declared outside the try, so the scene gets whatever UpgradeCard set through its out
        // parameter, or null if an exception came first.
        MyItem srcItem = null;

        try
        {
            // These -1 and empty defaults reach UpgradeCard unchanged when the reply lacks the
            // matching key.
            long isn = -1;
            int id = -1;
            int quality = -1;
            List<long> materialIsnList = new List<long>();
            string option = string.Empty;

            JsonReader reader = new JsonReader(result.text);
            while (reader.Read())
            {
                if (reader.Token != JsonToken.PropertyName)
                    continue;

                string propertyName = JsonUtil.GetPropertyName(reader);

                if (propertyName.Equals("isn"))
                {
                    isn = JsonUtil.GetValueLong(reader);
                }
                else if (propertyName.Equals("id"))
                {
                    id = JsonUtil.GetValueInt(reader);
                }
                else if (propertyName.Equals("quality"))
                {
                    quality = JsonUtil.GetValueInt(reader);
                }
                else if (propertyName.Equals("mISN"))
                {
                    // Walks the mISN array one element at a time. It skips the opening bracket and
                    // any nulls, adds every other value as a long, and stops at the closing
                    // bracket; e.g. [5, null, 7] yields 5 and 7.
                    while (reader.Read())
                    {
                        if (reader.Token == JsonToken.ArrayEnd) 
                            break;

                        if (reader.Token == JsonToken.ArrayStart)
                            continue;

                        if (reader.Token == JsonToken.Null)
                            continue;

                        materialIsnList.Add(JsonUtil.GetValueLong(reader));
                    }
                }
                else if (propertyName.Equals("option"))
                {
                    option = JsonUtil.GetValue(reader, false);
                }
                else if (propertyName.Equals("stats"))
                {
                    Global.me.ParseStats(reader);
                }
            }

            List<MyItem> materialList = null;

            // UpgradeCard returns the upgraded item and reports the source card and the consumed
            // materials through out parameters; the log call needs all three.
            MyItem resultItem = Global.me.myComicsCard.UpgradeCard(isn, id, quality, option, materialIsnList, out srcItem, out materialList);

            if (resultItem != null)
            {
                // A null result skips logging, but the scene is still notified below.
                Global.nmlog.ComicsCardUpgrade(srcItem, resultItem, materialList);
            }
        }
        catch (System.Exception ex)
        {
            Debug.LogException(ex);
        }

        // srcItem is the payload, so the scene receives null when the upgrade never reached
        // UpgradeCard.
        NotifyResult(result.scene, "OnCardUpgradeOk", srcItem);
    }

    public void EquipCard(GameObject scene, long targetISN, int slotIndex)
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("EquipCard?isn=").Append(targetISN);
        sb.Append("&slotNo=").Append(slotIndex);

        Global.www.Get(sb.ToString(),
                        scene,
                        "EquipCardOk");
    }

    public void EquipCardOk(WWWResult result)
    {
        try
        {
            long isn = -1;
            int slotNo = -1;
            
            JsonReader reader = new JsonReader(result.text);
            while (reader.Read())
            {
                if (reader.Token != JsonToken.PropertyName)
                    continue;

                string propertyName = JsonUtil.GetPropertyName(reader);

                if (propertyName.Equals("isn")) 
                {
                    isn = JsonUtil.GetValueLong(reader);
                }
                else if (propertyName.Equals("slotNo"))
                {
                    // isn and slotNo come from the reply, not from the request arguments; -1
                    // remains when a key is missing.
                    slotNo = JsonUtil.GetValueInt(reader);
                }
            }

            MyItem removedItem = null;
            // EquipCard reports through removedItem the card the slot held before, and the log
            // records it next to the newly equipped card.
            MyItem equipItem = Global.me.myComicsCard.EquipCard(slotNo, isn, out removedItem);

            if (equipItem != null) 
            {
                Global.nmlog.ComicsCardEquip(removedItem, equipItem);
            }
        }
        catch (System.Exception ex)
        {
            Debug.LogException(ex);
        }
        
        // Equip and unequip hand the scene the raw reply text, not a parsed item.
        NotifyResult(result.scene, "OnEquipCardOk", result.text);
    }

    public void UnequipCard(GameObject scene, long targetISN, int slotIndex)
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("UnequipCard?isn=").Append(targetISN);
        sb.Append("&slotNo=").Append(slotIndex);

        Global.www.Get(sb.ToString(),
                        scene,
                        "UnequipCardOk");
    }

    public void UnequipCardOk(WWWResult result)
    {
        try
        {
            long isn = -1;
            int slotNo = -1;

            JsonReader reader = new JsonReader(result.text);
            while (reader.Read())
            {
                if (reader.Token != JsonToken.PropertyName)
                    continue;

                string propertyName = JsonUtil.GetPropertyName(reader);

                if (propertyName.Equals("isn"))
                {
                    isn = JsonUtil.GetValueLong(reader);
                }
                else if (propertyName.Equals("slotNo"))
                {
                    slotNo = JsonUtil.GetValueInt(reader);
                }
            }

            // UnequipCard returns the removed card; only a non-null result is logged.
            MyItem removeItem = Global.me.myComicsCard.UnequipCard(slotNo, isn);

            if (removeItem != null) 
            {
                Global.nmlog.ComicsCardUnequip(removeItem);
            }
        }
        catch (System.Exception ex)
        {
            Debug.LogException(ex);
        }
        
        NotifyResult(result.scene, "OnUnequipCardOk", result.text);
    }

    public void ConvertQuality(GameObject scene, long targetISN, long materialISN)
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("ConvertQuality?isn=").Append(targetISN);
        
        // A single material isn is sent, still Base64-encoded as text, e.g. 42 becomes the Base64
        // of "42".
        sb.Append("&materialISN=")
            .Append(CryptUtil.Base64Encode(materialISN.ToString()));

        Global.www.Get(sb.ToString(), scene, "ConvertQualityOk");
    }

    public void ConvertQualityOk(WWWResult result)
    {
        MyItem srcItem = null;

        try
        {
            long isn = -1;
            int quality = -1;
            string option = string.Empty;
            List<long> materialIsn = new List<long>();

            JsonReader reader = new JsonReader(result.text);
            while (reader.Read())
            {
                if (reader.Token != JsonToken.PropertyName)
                    continue;

                string propertyName = JsonUtil.GetPropertyName(reader);

                if (propertyName.Equals("isn"))
                {
                    isn = JsonUtil.GetValueLong(reader);
                }
                else if (propertyName.Equals("quality"))
                {
                    quality = JsonUtil.GetValueInt(reader);
                }
                else if (propertyName.Equals("mISN"))
                {
                    // Uses the same mISN walk as CardUpgradeOk: the bracket and nulls are skipped
                    // and each other value is added as a long.
                    while (reader.Read())
                    {
                        if (reader.Token == JsonToken.ArrayEnd)
                            break;

                        if (reader.Token == JsonToken.ArrayStart)
                            continue;

                        if (reader.Token == JsonToken.Null)
                            continue;

                        materialIsn.Add(JsonUtil.GetValueLong(reader));
                    }
                }
                else if (propertyName.Equals("option"))
                {
                    option = JsonUtil.GetValue(reader, false);
                }
            }

            List<MyItem> materialList;

            // Unlike UpgradeCard, no card id is passed; the quality and option come from the
            // reply.
            MyItem resultItem = Global.me.myComicsCard.ConvertQuality(isn, quality, option, materialIsn, out srcItem, out materialList);

            if (resultItem != null)
            {
                Global.nmlog.ComicsCardConvertQuality(srcItem, resultItem, materialList);
            }
        }
        catch (System.Exception ex)
        {
            Debug.LogException(ex);
        }

        // As with upgrade, the scene receives srcItem, or null if an exception came before
        // ConvertQuality.
        NotifyResult(result.scene, "OnConvertQualityOk", srcItem);
    }
}
