/*
 * Runs the same CSV-or-binary round trip as the equipment table, here for a map from an int key to
 * a single ItemData. Write builds a new instance, fills its table from the item CSV and passes it
 * to Util.Serialize under the asset bundle path. LoadBin reads the matching relative path back,
 * and the formatter calls the (SerializationInfo, StreamingContext) constructor to rebuild the
 * table through ItemData.Read.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

namespace DBTableSerializer
{
    [Serializable]
    public class ItemSerializer : ISerializable
    {
        [NonSerialized]
        Dictionary<int, ItemData> itemTable = new Dictionary<int, ItemData>();

        public ItemSerializer()
        {
        }

        public ItemSerializer(SerializationInfo info, StreamingContext context)
        {
            SerializationReader reader = SerializationReader.GetReader(info);
            ItemData.Read(reader, ref itemTable);
        }

        /// <summary>
        /// The formatter calls this when serializing. ItemData.Write packs the whole table into one
        /// writer, and the writer then adds its result to info.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            SerializationWriter writer = SerializationWriter.GetWriter();
            ItemData.Write(writer, itemTable);
            writer.AddToInfo(info);
        }

        /// <summary>
        /// ITEM CSV데이터 읽어오기.
        /// </summary>
        /// <param name="itemTable"></param>
        public static void LoadCSV(ref Dictionary<int, ItemData> itemTable)
        {
            ItemData.LoadCSV(@"text/data/ITEM.csv", ref itemTable);
        }

        /// <summary>
        /// ITEM BIN데이터 읽어오기.
        /// </summary>
        /// <param name="itemTable"></param>
        public static void LoadBin(ref Dictionary<int, ItemData> itemTable)
        {
            ItemSerializer itemSerializer = (ItemSerializer)Util.Deserialize("bytes/ITEM.bytes");
            itemTable = itemSerializer.itemTable;
        }

        /// <summary>
        /// ITEM CSV을 BIN파일로 Write.
        /// </summary>
        public static void Write()
        {
            ItemSerializer itemSerializer = new ItemSerializer();

            LoadCSV(ref itemSerializer.itemTable);

            Util.Serialize(itemSerializer, AssetBundleLoader.assetBundlePath + "bytes/ITEM.bytes");
        }
        /// <summary>
        /// BIN파일을 Read
        /// </summary>
        /// <param name="itemTable"></param>
        public static void Load(ref Dictionary<int, ItemData> itemTable)
        {
            if(Util.IsBin())
            {
                try
                {
                    // If this throws, the catch reloads from CSV and only then logs the exception,
                    // so the error is logged rather than passed up. That includes a null result
                    // from a missing asset and a SerializationException from a type the binder
                    // rejects.
                    LoadBin(ref itemTable);
                }
                catch (Exception e)
                {
                    LoadCSV(ref itemTable);
                    Debug.LogError("[Serialize]" + e.ToString());
                }
            }
            else
            {
                LoadCSV(ref itemTable);
            }

        }
        
    }
}
