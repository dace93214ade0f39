using System.IO;
using System.Runtime.Serialization;

namespace DBTableSerializer
{
    /// <summary>
    /// A binary reader over the bytes that SerializationWriter.AddToInfo stored.
    /// </summary>
    public class SerializationReader : BinaryReader
    {
        SerializationReader(Stream stream) : base(stream)
        {
        }

        public static SerializationReader GetReader(SerializationInfo info)
        {
            byte[] data = (byte[])info.GetValue(SerializationWriter.InfoName, typeof(byte[]));
            return new SerializationReader(new MemoryStream(data));
        }
    }
}
