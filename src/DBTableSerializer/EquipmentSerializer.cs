/*
 * Moves the hero equipment table, a map from an int key to a list of EquipmentData, between a CSV
 * text asset and a binary asset. Write fills a fresh instance from CSV and hands it to
 * Util.Serialize. LoadBin gets an instance back through Util.Deserialize, which runs the
 * ISerializable constructor to rebuild the table. Load picks the source from Util.IsBin and falls
 * back to CSV when the binary path throws.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

namespace DBTableSerializer
{
    [Serializable]
    public class EquipmentSerializer : ISerializable
    {
        /// <summary>
        /// Kept out of default field serialization, because GetObjectData and the serialization
        /// constructor write and read it through EquipmentData instead. The initializer still runs
        /// before the deserialization constructor body, so Read always gets a non-null dictionary.
        /// </summary>
        [NonSerialized]
        Dictionary<int, List<EquipmentData>> equipmentTable = new Dictionary<int, List<EquipmentData>>();

        public EquipmentSerializer()
        {
        }

        public EquipmentSerializer(SerializationInfo info, StreamingContext context)
        {
            SerializationReader reader = SerializationReader.GetReader(info);
            EquipmentData.Read(reader, ref equipmentTable);
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            SerializationWriter writer = SerializationWriter.GetWriter();
            EquipmentData.Write(writer, equipmentTable);
            writer.AddToInfo(info);
        }

        /// <summary>
        /// 장비 CSV데이터 읽어오기.
        /// </summary>
        /// <param name="equipmentTable_"></param>
        public static void LoadCSV(ref Dictionary<int, List<EquipmentData>> equipmentTable_)
        {
            EquipmentData.LoadCSV(@"text/data/HERO_EQUIPMENT.csv", ref equipmentTable_);
        }

        /// <summary>
        /// 장비 BIN데이터 읽어오기.
        /// </summary>
        /// <param name="equipmentTable"></param>
        public static void LoadBin(ref Dictionary<int, List<EquipmentData>> equipmentTable)
        {
            // A missing asset makes Deserialize return null, so the field access below throws a
            // NullReferenceException, which the catch in Load turns into a CSV load.
            EquipmentSerializer equipSerializer = (EquipmentSerializer)Util.Deserialize("bytes/HERO_EQUIPMENT.bytes");
            equipmentTable = equipSerializer.equipmentTable;
        }

        /// <summary>
        /// 장비 CSV을 BIN파일로 Write.
        /// </summary>
        public static void Write()
        {
            EquipmentSerializer equipSerializer = new EquipmentSerializer();

            LoadCSV(ref equipSerializer.equipmentTable);

            Util.Serialize(equipSerializer, AssetBundleLoader.assetBundlePath + "bytes/HERO_EQUIPMENT.bytes");
        }

        public static void Load(ref Dictionary<int, List<EquipmentData>> equipmentTable)
        {
            if(Util.IsBin())
            {
                try
                {
                    LoadBin(ref equipmentTable);
                }
                catch (Exception e)
                {
                    LoadCSV(ref equipmentTable);
                    Debug.LogError("[Serialize]" + e.ToString());
                }
            }
            else
            {
                LoadCSV(ref equipmentTable);
            }
        }
        
    }
}
