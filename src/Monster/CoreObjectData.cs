/*
 * Packs an object's position, rotation and a list of loosely typed parameters into a keyed
 * PacketBuffer, and restores them. ToByteArray and FromByteArray must agree on the keys 0, 1 and 2
 * and on the compress flag. The ByteArray helpers always compress, so their output round-trips
 * only through each other or through FromByteArray with compress set to true.
 */
using Nettention.Proud;
using System;
using System.Collections.Generic;
using UnityEngine;


namespace Monster
{
    public class CoreObjectData
    {
        public Vector3 position;
        public Quaternion rotation;

        protected internal List<object> mParameters = new List<object>();

        public List<object> parameters
        {
            get { return mParameters; }
        }


        /// <summary>
        /// Each field is written under a fixed small key. Changing a key here stops bytes already
        /// produced with the old key from being read back.
        /// </summary>
        public byte[] ToByteArray(bool compress)
        {
            var buffer = new PacketBuffer<SByte>();
            buffer.AddValue((SByte)0, position);
            buffer.AddValue((SByte)1, rotation);
            buffer.AddValue((SByte)2, mParameters.ToArray());
            return buffer.ToByteArray(compress);
        }
        public ByteArray GetProudByteArray()
        {
            byte[] bytes = ToByteArray(true);
            if (bytes != null) {
                return new ByteArray(bytes);
            }

            return new ByteArray();
        }

        public static CoreObjectData FromByteArray(byte[] bytes, bool compress)
        {
            if (bytes != null && bytes.Length > 0) {
                var data = new CoreObjectData();
                // A failure part way through is logged, and the partly filled object is still
                // returned. A caller can therefore get a default position or rotation instead of
                // null.
                try {
                    var buffer = PacketBuffer<SByte>.FromByteArray(bytes, compress);
                    buffer.TryGetValue<Vector3>((SByte)0, out data.position);
                    buffer.TryGetValue<Quaternion>((SByte)1, out data.rotation);
                    object[] objArray;
                    if (buffer.TryGetObjects((SByte)2, out objArray) == true) {
                        data.mParameters.AddRange(objArray);
                    }
                }
                catch (Exception e) {
                    Debug.LogError(e, LogFilter.SYSTEM);
                }

                return data;
            }
            // Null or zero-length input is the only case that yields null.
            return null;
        }
        public static CoreObjectData FromProudByteArray(ByteArray ba)
        {
            return FromByteArray(ba.ToSafeByteArray(), true);
        }
    }
}
