/*
 * Wraps a PacketProperty set for sending in two layers. The properties are first packed
 * uncompressed, then stored under key 0 of a PacketBuffer that applies the caller's compression.
 * Reading reverses both layers, and the ByteArray helpers always compress.
 */
using Nettention.Proud;
using System;


namespace Monster
{
    public class CoreViewData
    {
        protected internal PacketProperty mProperties = new PacketProperty();

        public PacketProperty properties
        {
            get { return mProperties; }
        }


        public byte[] ToByteArray(bool compress)
        {
            var buffer = new PacketBuffer<SByte>();
            buffer.AddValue((SByte)0, properties.ToByteArray(false));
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

        /// <summary>
        /// Unlike CoreObjectData, the input is not checked and no exception from parsing is caught
        /// here. When key 0 is absent, the result keeps its empty property set.
        /// </summary>
        public static CoreViewData FromByteArray(byte[] bytes, bool compress)
        {
            var buffer = PacketBuffer<SByte>.FromByteArray(bytes, compress);
            var data = new CoreViewData();
            byte[] byteArray = null;
            if (buffer.TryGetValue<byte[]>((SByte)0, out byteArray) == true) {
                data.mProperties = PacketProperty.FromByteArray(byteArray, false);
            }

            return data;
        }
        public static CoreViewData FromProudByteArray(ByteArray ba)
        {
            return FromByteArray(ba.ToSafeByteArray(), true);
        }
    }
}
