using System.IO;
using System.Runtime.Serialization;

namespace DBTableSerializer
{
    /// <summary>
    /// A binary writer over a memory stream whose bytes are stored in a SerializationInfo as one
    /// value, which SerializationReader.GetReader reads back.
    /// </summary>
    public class SerializationWriter : BinaryWriter
    {
        internal const string InfoName = "data";

        SerializationWriter(MemoryStream stream) : base(stream)
        {
        }

        public static SerializationWriter GetWriter()
        {
            return new SerializationWriter(new MemoryStream());
        }

        public void AddToInfo(SerializationInfo info)
        {
            Flush();
            info.AddValue(InfoName, ((MemoryStream)BaseStream).ToArray());
        }
    }
}
