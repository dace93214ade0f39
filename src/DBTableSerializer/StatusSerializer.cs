/*
 * Keeps hero and mob status-effect rows in one table keyed by long, stored together as a single
 * binary asset. LoadCSV reads the hero file and then the mob file into the same dictionary. Write
 * serializes that merged table, and LoadBin restores it through the ISerializable constructor.
 * Load chooses binary or CSV through Util.IsBin and falls back to CSV when the binary load throws.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

namespace DBTableSerializer
{
    [Serializable]
    public class StatusSerializer : ISerializable
    {
        [NonSerialized]
        Dictionary<long, StatusData> statusTable = new Dictionary<long, StatusData>();

        public StatusSerializer()
        {
        }

        public StatusSerializer(SerializationInfo info, StreamingContext context)
        {
            SerializationReader reader = SerializationReader.GetReader(info);
            StatusData.Read(reader, ref statusTable);
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            SerializationWriter writer = SerializationWriter.GetWriter();
            StatusData.Write(writer, statusTable);
            writer.AddToInfo(info);
        }

        /// <summary>
        /// 상태이상 CSV데이터 읽어오기.
        /// </summary>
        /// <param name="statusTable"></param>
        public static void LoadCSV(ref Dictionary<long, StatusData> statusTable)
        {
            // Both calls fill the same dictionary by ref, with the hero rows loaded first and the
            // mob rows after them. What happens to a key present in both files is decided inside
            // LoadMobCSV.
            StatusData.LoadHeroCSV("text/data/HERO_STATUS.csv", ref statusTable);
            StatusData.LoadMobCSV("text/data/MOB_STATUS.csv", ref statusTable);
        }

        /// <summary>
        /// 상태이상 BIN데이터 읽어오기.
        /// </summary>
        /// <param name="statusTable"></param>
        public static void LoadBin(ref Dictionary<long, StatusData> statusTable)
        {
            StatusSerializer stateSerialize = (StatusSerializer)Util.Deserialize("bytes/STATUS.bytes");
            statusTable = stateSerialize.statusTable;
        }

        /// <summary>
        /// 상태이상 CSV을 BIN파일로 Write.
        /// </summary>
        public static void Write()
        {
            StatusSerializer stateSerialize = new StatusSerializer();

            LoadCSV(ref stateSerialize.statusTable);

            // Written under the asset bundle path, with the same relative name that LoadBin passes
            // to Util.Deserialize.
            Util.Serialize(stateSerialize, AssetBundleLoader.assetBundlePath + "bytes/STATUS.bytes");
        }

        public static void Load(ref Dictionary<long, StatusData> statusTable)
        {
            if (Util.IsBin())
            {
                try
                {
                    LoadBin(ref statusTable);
                }
                catch (Exception e)
                {
                    LoadCSV(ref statusTable);
                    Debug.LogError("[Serialize]" + e.ToString());
                }
            }
            else
            {
                LoadCSV(ref statusTable);
            }
        }
        
    }
}
