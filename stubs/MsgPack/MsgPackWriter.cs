// Stand-in for the MsgPack library (msgpack for Unity, namespace MsgPack): writes MessagePack values to a stream through the MessagePack package.
using System.Buffers;
using System.IO;
using MessagePack;

namespace MsgPack
{
	public class MsgPackWriter
	{
		delegate void Put(ref MessagePackWriter writer);

		readonly Stream stream;
		readonly ArrayBufferWriter<byte> buffer = new ArrayBufferWriter<byte>();

		public MsgPackWriter(Stream stream)
		{
			this.stream = stream;
		}

		// Each value is encoded in the smallest MessagePack form and written to the stream at once.
		void Emit(Put put)
		{
			var writer = new MessagePackWriter(buffer);
			put(ref writer);
			writer.Flush();
			stream.Write(buffer.WrittenSpan);
			buffer.ResetWrittenCount();
		}

		public void Write(bool x) { Emit((ref MessagePackWriter w) => w.Write(x)); }
		public void Write(byte x) { Emit((ref MessagePackWriter w) => w.Write(x)); }
		public void Write(sbyte x) { Emit((ref MessagePackWriter w) => w.Write(x)); }
		public void Write(short x) { Emit((ref MessagePackWriter w) => w.Write(x)); }
		public void Write(ushort x) { Emit((ref MessagePackWriter w) => w.Write(x)); }
		public void Write(char x) { Emit((ref MessagePackWriter w) => w.Write(x)); }
		public void Write(int x) { Emit((ref MessagePackWriter w) => w.Write(x)); }
		public void Write(uint x) { Emit((ref MessagePackWriter w) => w.Write(x)); }
		public void Write(long x) { Emit((ref MessagePackWriter w) => w.Write(x)); }
		public void Write(ulong x) { Emit((ref MessagePackWriter w) => w.Write(x)); }
		public void Write(float x) { Emit((ref MessagePackWriter w) => w.Write(x)); }
		public void Write(double x) { Emit((ref MessagePackWriter w) => w.Write(x)); }

		/// <summary>Writes the bytes as one binary value; null is written as nil.</summary>
		public void Write(byte[] x) { Emit((ref MessagePackWriter w) => w.Write(x)); }

		public void WriteArrayHeader(int count) { Emit((ref MessagePackWriter w) => w.WriteArrayHeader(count)); }
	}
}
