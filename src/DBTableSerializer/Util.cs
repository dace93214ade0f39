/*
 * Holds helpers for the table serializers. Deserialize loads a TextAsset by path through
 * AssetBundleLoader and runs a BinaryFormatter over its bytes, while IsBin tells the Load methods
 * whether to read binary or CSV. TableTypeBinder limits what the formatter may create to the three
 * serializer classes and byte arrays.
 */
using System;
using System.IO;
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;
using System.Reflection;

namespace DBTableSerializer
{
    public static class Util
    {
        //번들에 미포함될 리스트.
        public static bool IsBundleExcluse(string path)
        {
            return false;
        }

        public static void Serialize(object obj, string path)
        {
        }

        public static object Deserialize(string path)
        {
            var bf = new BinaryFormatter();
            // Without this binder the formatter creates whatever type the stream names. With it,
            // any other type stops deserialization with an exception.
            bf.Binder = new TableTypeBinder();

            TextAsset binary = AssetBundleLoader.Load<TextAsset>(path);

            if (binary == null)
            {
                Debug.LogError("File Not Exist!!" + path);
                // Callers cast the result and read a field from it, so null here shows up in them
                // as a NullReferenceException.
                return null;
            }

            object obj;
            using(Stream stream = new MemoryStream(binary.bytes))
            {
                obj = bf.Deserialize(stream);
            }

            Debug.Log(string.Format("[Serialize] Deserialize Success - ({0})", path));
            return obj;
        }

        /// <summary>
        /// csv, bin 구분.
        /// </summary>
        /// <returns></returns>
        public static bool IsBin()
        {
            return false;
        }

        public static void Write()
        {
        }

        public static void Test()
        {
            Write();
        }

        private sealed class TableTypeBinder : SerializationBinder
        {
            /// <summary>
            /// Matches on the full type name alone and ignores assemblyName, so a stream written
            /// from another assembly still binds to these types.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                if (typeName == typeof(StatusSerializer).FullName)
                    return typeof(StatusSerializer);
                if (typeName == typeof(EquipmentSerializer).FullName)
                    return typeof(EquipmentSerializer);
                if (typeName == typeof(ItemSerializer).FullName)
                    return typeof(ItemSerializer);
                if (typeName == typeof(byte[]).FullName)
                    return typeof(byte[]);
                throw new SerializationException("Type not allowed: " + typeName);
            }
        }
    }
}
