/*
 * Holds named values as raw byte arrays. They are decoded lazily through MsgPackUtil or the
 * protobuf helpers and kept in a per-key cache, and every write to a key evicts that key's cached
 * object. The whole map is packed as one dictionary for transport. An MD5 of its contents lets a
 * caller snapshot the state with UpdateCachedHash and later ask IsModified whether any bytes have
 * changed since. Failures while packing, unpacking or merging are logged rather than thrown, and
 * show up as null results.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Nettention.Proud;


namespace Monster
{
    public class PacketProperty
    {
        /// <summary>
        /// Empty means no snapshot. A computed hash is always 32 hex characters, so IsModified then
        /// reports true until UpdateCachedHash is called without clean.
        /// </summary>
        private string mCachedHash = string.Empty;

        /// <summary>
        /// Decoded objects by key, valid only until SetValueForKey replaces that key's bytes.
        /// </summary>
        private Dictionary<string, object> mCacheMap = new Dictionary<string, object>();
        private Dictionary<string, byte[]> mDataMap = new Dictionary<string, byte[]>();

        public Dictionary<string, byte[]> DataMap
        {
            get { return mDataMap; }
        }

        /// <summary>
        /// Call this after the data map has been written or sent, so IsModified compares against
        /// that state. Passing clean forces the next IsModified to return true.
        /// </summary>
        public void UpdateCachedHash(bool clean = false)
        {
            if (clean == true) {
                mCachedHash = string.Empty;
            }
            else {
                mCachedHash = this.GetHashString();
            }
        }

        public bool IsModified()
        {
            return (mCachedHash != this.GetHashString());
        }


        /// <summary>
        /// A cached object is returned by cast without decoding again, so a key must always be read
        /// with the same T. A missing key gives default(T) and caches nothing.
        /// </summary>
        public T GetValueProtoBuf<T>(string key)
        {
            if (mCacheMap.ContainsKey(key) == true) {
                return (T)mCacheMap[key];
            }

            byte[] bytes = null;
            if (mDataMap.TryGetValue(key, out bytes) == true) {
                var aux = bytes.DecProtoBuf<T>();
                mCacheMap.Add(key, aux);
                return aux;
            }

            return default(T);
        }
        public void SetValueProtoBuf<T>(string key, T obj)
        {
            var bytes = obj.EncProtoBuf<T>();
            SetValueForKey(key, bytes);
        }


        public byte[] GetBytes(string key)
        {
            byte[] bytes = null;
            if (mDataMap.TryGetValue(key, out bytes) == true) {
                return bytes;
            }

            return null;
        }
        /// <summary>
        /// A missing key gives an empty string rather than null.
        /// </summary>
        public string GetBase64String(string key)
        {
            byte[] bytes = GetBytes(key);
            if (bytes == null) {
                return string.Empty;
            }

            return Convert.ToBase64String(bytes);
        }
        public bool ContainsKey(string key)
        {
            return mDataMap.ContainsKey(key);
        }

        public T GetValueForKey<T>(string key)
        {
            if (mCacheMap.ContainsKey(key) == true) {
                return (T)mCacheMap[key];
            }

            byte[] bytes = null;
			if (mDataMap.TryGetValue(key, out bytes) == true) {
                T aux = MsgPackUtil.Unpack<T>(bytes, false);
                mCacheMap.Add(key, aux);
				return aux;
			}

			return default(T);
        }
        public void SetValueForKey(string key, object value)
        {
            byte[] bytes = MsgPackUtil.Pack(value, false);
            SetValueForKey(key, bytes);
        }

        public void SetValueForKey(string key, byte[] bytes)
        {
            // A null array is ignored, and the old bytes and any cached object for the key stay as
            // they were.
            if (bytes != null) {
                if (mDataMap.ContainsKey(key) == true) {
                    mDataMap[key] = bytes;
                } else {
                    mDataMap.Add(key, bytes);
                }
                
                // 캐시 초기화
                if (mCacheMap.ContainsKey(key) == true) {
                    mCacheMap.Remove(key);
                }
            }
        }

        /// <summary>
        /// Each entry goes through SetValueForKey, so null values are skipped. If an exception
        /// stops the loop, the entries already copied stay.
        /// </summary>
        public void SetRange(Dictionary<string, byte[]> another)
        {
            try {
                if (another != null) {
                    foreach (var pair in another) {
                        SetValueForKey(pair.Key, pair.Value);
                    }
                }
            }
            catch (Exception e) {
                Debug.LogError(e, LogFilter.SYSTEM);
            }
        }

        public void Clear()
        {
            mDataMap.Clear();
            mCacheMap.Clear();
        }

        /// <summary>
        /// Concatenates each key's UTF-8 bytes followed by its value bytes, in the dictionary's
        /// enumeration order, and hashes the result.
        /// </summary>
        public string GetHashString()
        {
            using (MemoryStream ms = new MemoryStream()) {
                foreach (KeyValuePair<string, byte[]> pair in mDataMap) {
                    var key = Encoding.UTF8.GetBytes(pair.Key);
                    ms.Write(key, 0, key.Length);
                    var value = pair.Value;
                    ms.Write(value, 0, value.Length);
                }
                return GetHashString(ms.ToArray());
            }
        }

        /// <summary>
        /// Formats each of the 16 MD5 bytes as two uppercase hex digits, giving a 32-character
        /// string. For example, the byte 0x0A becomes "0A".
        /// </summary>
        public static string GetHashString(byte[] data)
        {
            StringBuilder builder = new StringBuilder();
            using (MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider()) {
                byte[] hash = md5.ComputeHash(data);
                
                for (int i = 0; i < hash.Length; i++) {
                    builder.Append(hash[i].ToString("X2"));
                }
            }
            return builder.ToString();
        }

		/// <summary>
		/// Only the raw bytes are packed; cached decoded objects are not part of the output.
		/// </summary>
		public byte[] ToByteArray(bool compress)
		{
            try {
                return MsgPackUtil.PackDictionary<string, byte[]>(mDataMap, compress);
            }
            catch (Exception e) {
                Debug.LogError(e, LogFilter.SYSTEM);
            }

			return null;
		}
        /// <summary>
        /// Always compressed. A packing failure yields an empty ByteArray instead of null.
        /// </summary>
        public ByteArray ToProudByteArray()
        {
            byte[] bytes = ToByteArray(true);
            if (bytes != null) {
                return new ByteArray(bytes);
            }

            return new ByteArray();
        }

		/// <summary>
		/// Null, empty or undecodable input returns null, which Room.SetProperties treats as no
		/// properties.
		/// </summary>
		public static PacketProperty FromByteArray(byte[] bytes, bool compress)
		{
            try {
			    if (bytes != null && bytes.Length > 0) {
                    var dic = MsgPackUtil.UnpackDictionary<string, byte[]>(bytes, compress);
                    var packet = new PacketProperty();
                    packet.SetRange(dic);
				    return packet;
			    }
            }
            catch (Exception e) {
                Debug.LogError(e, LogFilter.SYSTEM);
            }

			return null;
		}
        public static PacketProperty FromProudByteArray(ByteArray ba)
        {
            return FromByteArray(ba.ToSafeByteArray(), true);
        }
    }
}
