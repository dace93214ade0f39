/*
 * Holds a keyed set of pre-serialized values, each stored as a byte array under its key, and packs
 * the whole map into one byte array with MsgPackUtil for sending. Values go in through AddValue,
 * which serializes an object array. They come out through a chain of calls: TryGetValue calls
 * TryGetObject, which calls TryGetObjects, which calls TryGetRawData and deserializes the bytes.
 * FromByteArray and FromProudByteArray rebuild a buffer from packed bytes, and their compress flag
 * must match the one given to ToByteArray. Keys are first-come: adding a key that already exists
 * never replaces its bytes.
 */
using System;
using System.Collections.Generic;
using Nettention.Proud;

namespace Monster
{
    public class PacketBuffer<TKey>
    {
        private Dictionary<TKey, byte[]> mDataMap = new Dictionary<TKey, byte[]>();

        /// <summary>
        /// Returns the live internal map, so adding or removing entries through it changes this
        /// buffer directly.
        /// </summary>
        public Dictionary<TKey, byte[]> DataMap
        {
            get
            {
                return mDataMap;
            }
        }

        /// <summary>
        /// Builds a fresh dictionary on every read, wrapping each stored array in a new ByteArray.
        /// Adding or removing entries in the result does not affect this buffer.
        /// </summary>
        public Dictionary<TKey, ByteArray> ProudDataMap
        {
            get
            {
                var data = new Dictionary<TKey, ByteArray>();
                foreach (var item in mDataMap) {
                    data.Add(item.Key, new ByteArray(item.Value));
                }
                return data;
            }
        }

        public int Count
        {
            get
            {
                return mDataMap.Count;
            }
        }

        public List<TKey> GetKeys()
        {
            return new List<TKey>(mDataMap.Keys);
        }

        /// <summary>
        /// Copies only keys not yet present, so for a key in both maps the existing bytes win. The
        /// arrays are added by reference, so both maps then share them.
        /// </summary>
        public void AddRange(Dictionary<TKey, byte[]> another)
        {
            var enumerator = another.GetEnumerator();
            while (enumerator.MoveNext())
            {
                if (!mDataMap.ContainsKey(enumerator.Current.Key))
                {
                    mDataMap.Add(enumerator.Current.Key, enumerator.Current.Value);
                }
            }
        }

        public void AddRange(PacketBuffer<TKey> another) 
        {
            AddRange(another.DataMap);
        }

        private bool AddRawData(TKey id, byte[] bytes)
        {
            if (mDataMap.ContainsKey(id) == false)
            {
                mDataMap.Add(id, bytes);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns false when serialization yields null or the key is already taken, and in both
        /// cases the buffer is unchanged.
        /// </summary>
        public bool AddValue(TKey id, object[] objects)
        {
            var bytes = objects.ToByteArray();
            if (bytes != null)
            {
                return AddRawData(id, bytes);
            }

            return false;
        }

        /// <summary>
        /// Wraps the single value in a one-element array, so TryGetObject later returns element 0.
        /// </summary>
        public bool AddValue(TKey id, object obj)
        {
            return AddValue(id, new object[] { obj });
        }

        public void Clear()
        {
            mDataMap.Clear();
        }

        /// <summary>
        /// Hands out the stored array itself, so writing into it changes this buffer's data.
        /// </summary>
        public bool TryGetRawData(TKey id, out byte[] data_out)
        {
            data_out = null;
            if (mDataMap.ContainsKey(id))
            {
                data_out = mDataMap[id];
                return true;
            }

            return false;
        }

        public bool TryGetObjects(TKey id, out object[] objects_out)
        {
            byte[] data_out = null;
            objects_out = null;
            if (TryGetRawData(id, out data_out))
            {
                objects_out = data_out.ToObjectArray();
                if (objects_out != null) return true;
            }

            return false;
        }

        /// <summary>
        /// Succeeds with obj left null when the stored bytes deserialize to an empty array. Logs an
        /// error on every failure, including a missing key.
        /// </summary>
        public bool TryGetObject(TKey id, out object obj)
        {
            object[] objects_out = null;
            obj = null;
            if (TryGetObjects(id,out objects_out))
            {
                if (objects_out.Length>0)
                {
                    obj = objects_out[0];
                }
                return true;
            }

            Debug.LogError("TryGetObject Fail!", LogFilter.SYSTEM);
            return false;
        }

        /// <summary>
        /// Requires the runtime type to equal T exactly, so a value stored as int fails for
        /// TryGetValue&lt;long&gt;, and a stored null also fails. When the key is missing, both
        /// this method and TryGetObject log an error.
        /// </summary>
        public bool TryGetValue<T>(TKey id, out T value)
        {
            object obj = null;
            value = default(T);
            if (TryGetObject(id,out obj))
            {
                if (obj != null && obj.GetType() == typeof(T))
                {
                    value = (T)obj;
                    return true;
                }
            }

            Debug.LogError("TryGetValue Fail!", LogFilter.SYSTEM);
            return false;
        }

        /// <summary>
        /// Any exception from packing is logged and turned into a null result.
        /// </summary>
        public byte[] ToByteArray(bool compress = true)
        {
            try
            {
                return MsgPackUtil.PackDictionary<TKey, byte[]>(mDataMap, compress);
            }
            catch (Exception e)
            {
                Debug.LogError(e, LogFilter.SYSTEM);
            }

            return null;
        }

        /// <summary>
        /// Never returns null: when packing fails it returns an empty ByteArray instead.
        /// </summary>
        public ByteArray GetProudByteArray()
        {
            var bytes = ToByteArray(true);
            if (bytes != null) return new ByteArray(bytes);
            return new ByteArray();
        }

        /// <summary>
        /// Null or zero-length input returns null. Bytes that unpack to null give an empty buffer,
        /// not null.
        /// </summary>
        public static PacketBuffer<TKey> FromByteArray(byte[] bytes, bool compress = true)
        {
            if (bytes != null && bytes.Length > 0)
            {
                var packetBuffer = new PacketBuffer<TKey>();
                var list = MsgPackUtil.UnpackDictionary<TKey, byte[]>(bytes, compress);
                if (list != null) packetBuffer.AddRange(list);
                return packetBuffer;
            }

            return null;
        }

        public static PacketBuffer<TKey> FromProudByteArray(ByteArray ba)
        {
            return PacketBuffer<TKey>.FromByteArray(ba.ToSafeByteArray(), true);
        }
    }
}
