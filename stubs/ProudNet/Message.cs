// Stand-in for the ProudNet engine (Nettention.Proud): byte arrays, the message buffer and the marshaler.
using System;
using System.Buffers.Binary;
using System.Text;

namespace Nettention.Proud
{
    public class ByteArray
    {
        public byte[] data;

        public ByteArray() { data = Array.Empty<byte>(); }
        public ByteArray(byte[] bytes) { data = bytes == null ? Array.Empty<byte>() : (byte[])bytes.Clone(); }

        public byte[] ToSafeByteArray() { return (byte[])data.Clone(); }
        public void Clear() { data = Array.Empty<byte>(); }
        public override string ToString() { return "ByteArray(" + data.Length + ")"; }
    }

    public class NamedAddrPort
    {
        public string addr = string.Empty;
        public ushort port;
    }

    /// <summary>A growable byte buffer: Write appends little-endian values, Read takes them back from ReadOffset.</summary>
    public class Message
    {
        delegate T Conv<T>(ReadOnlySpan<byte> s);

        byte[] buf;
        int length;

        public Message() { buf = new byte[64]; }
        public Message(ByteArray data) { buf = data.ToSafeByteArray(); length = buf.Length; }

        public bool SimplePacketMode { get; set; }
        public int ReadOffset { get; set; }
        public int Length { get { return length; } }
        public ByteArray Data { get { return new ByteArray(buf.AsSpan(0, length).ToArray()); } }

        Span<byte> Grow(int n)
        {
            if (length + n > buf.Length) Array.Resize(ref buf, Math.Max(buf.Length * 2, length + n));
            length += n;
            return buf.AsSpan(length - n, n);
        }

        bool Get<T>(int n, out T v, Conv<T> conv)
        {
            v = default(T);
            if (ReadOffset < 0 || ReadOffset + n > length) return false;
            v = conv(buf.AsSpan(ReadOffset, n));
            ReadOffset += n;
            return true;
        }

        public void Write(bool v) { Grow(1)[0] = (byte)(v ? 1 : 0); }
        public void Write(byte v) { Grow(1)[0] = v; }
        public void Write(sbyte v) { Grow(1)[0] = (byte)v; }
        public void Write(short v) { BinaryPrimitives.WriteInt16LittleEndian(Grow(2), v); }
        public void Write(ushort v) { BinaryPrimitives.WriteUInt16LittleEndian(Grow(2), v); }
        public void Write(int v) { BinaryPrimitives.WriteInt32LittleEndian(Grow(4), v); }
        public void Write(uint v) { BinaryPrimitives.WriteUInt32LittleEndian(Grow(4), v); }
        public void Write(long v) { BinaryPrimitives.WriteInt64LittleEndian(Grow(8), v); }
        public void Write(ulong v) { BinaryPrimitives.WriteUInt64LittleEndian(Grow(8), v); }
        public void Write(float v) { BinaryPrimitives.WriteSingleLittleEndian(Grow(4), v); }
        public void Write(double v) { BinaryPrimitives.WriteDoubleLittleEndian(Grow(8), v); }
        public void Write(HostID v) { Write((int)v); }
        public void Write(RmiID v) { Write((ushort)v); }
        public void Write(string v) { WriteBlock(Encoding.UTF8.GetBytes(v ?? string.Empty)); }
        public void Write(ByteArray v) { WriteBlock(v == null ? Array.Empty<byte>() : v.data); }
        public void Write(NamedAddrPort v) { Write(v == null ? string.Empty : v.addr); Write(v == null ? (ushort)0 : v.port); }

        void WriteBlock(byte[] b) { Write(b.Length); b.CopyTo(Grow(b.Length)); }

        public bool Read(out bool v) { return Get(1, out v, s => s[0] != 0); }
        public bool Read(out byte v) { return Get(1, out v, s => s[0]); }
        public bool Read(out sbyte v) { return Get(1, out v, s => (sbyte)s[0]); }
        public bool Read(out short v) { return Get(2, out v, BinaryPrimitives.ReadInt16LittleEndian); }
        public bool Read(out ushort v) { return Get(2, out v, BinaryPrimitives.ReadUInt16LittleEndian); }
        public bool Read(out int v) { return Get(4, out v, BinaryPrimitives.ReadInt32LittleEndian); }
        public bool Read(out uint v) { return Get(4, out v, BinaryPrimitives.ReadUInt32LittleEndian); }
        public bool Read(out long v) { return Get(8, out v, BinaryPrimitives.ReadInt64LittleEndian); }
        public bool Read(out ulong v) { return Get(8, out v, BinaryPrimitives.ReadUInt64LittleEndian); }
        public bool Read(out float v) { return Get(4, out v, BinaryPrimitives.ReadSingleLittleEndian); }
        public bool Read(out double v) { return Get(8, out v, BinaryPrimitives.ReadDoubleLittleEndian); }
        public bool Read(out HostID v) { return Get(4, out v, s => (HostID)BinaryPrimitives.ReadInt32LittleEndian(s)); }
        public bool Read(out RmiID v) { return Get(2, out v, s => (RmiID)BinaryPrimitives.ReadUInt16LittleEndian(s)); }

        public bool Read(out string v)
        {
            byte[] b;
            bool ok = ReadBlock(out b);
            v = Encoding.UTF8.GetString(b);
            return ok;
        }

        public bool Read(out ByteArray v)
        {
            byte[] b;
            bool ok = ReadBlock(out b);
            v = new ByteArray(b);
            return ok;
        }

        public bool Read(out NamedAddrPort v)
        {
            v = new NamedAddrPort();
            return Read(out v.addr) && Read(out v.port);
        }

        bool ReadBlock(out byte[] b)
        {
            int n;
            b = Array.Empty<byte>();
            if (!Read(out n) || n < 0 || ReadOffset + n > length) return false;
            b = buf.AsSpan(ReadOffset, n).ToArray();
            ReadOffset += n;
            return true;
        }
    }

    /// <summary>Static Write/Read pairs the generated proxies and stubs call; derived marshalers add the game's records.</summary>
    public class Marshaler
    {
        public static void Write(Message msg, bool v) { msg.Write(v); }
        public static void Write(Message msg, byte v) { msg.Write(v); }
        public static void Write(Message msg, sbyte v) { msg.Write(v); }
        public static void Write(Message msg, short v) { msg.Write(v); }
        public static void Write(Message msg, ushort v) { msg.Write(v); }
        public static void Write(Message msg, int v) { msg.Write(v); }
        public static void Write(Message msg, uint v) { msg.Write(v); }
        public static void Write(Message msg, long v) { msg.Write(v); }
        public static void Write(Message msg, ulong v) { msg.Write(v); }
        public static void Write(Message msg, float v) { msg.Write(v); }
        public static void Write(Message msg, double v) { msg.Write(v); }
        public static void Write(Message msg, string v) { msg.Write(v); }
        public static void Write(Message msg, HostID v) { msg.Write(v); }
        public static void Write(Message msg, RmiID v) { msg.Write(v); }
        public static void Write(Message msg, ByteArray v) { msg.Write(v); }
        public static void Write(Message msg, NamedAddrPort v) { msg.Write(v); }

        public static bool Read(Message msg, out bool v) { return msg.Read(out v); }
        public static bool Read(Message msg, out byte v) { return msg.Read(out v); }
        public static bool Read(Message msg, out sbyte v) { return msg.Read(out v); }
        public static bool Read(Message msg, out short v) { return msg.Read(out v); }
        public static bool Read(Message msg, out ushort v) { return msg.Read(out v); }
        public static bool Read(Message msg, out int v) { return msg.Read(out v); }
        public static bool Read(Message msg, out uint v) { return msg.Read(out v); }
        public static bool Read(Message msg, out long v) { return msg.Read(out v); }
        public static bool Read(Message msg, out ulong v) { return msg.Read(out v); }
        public static bool Read(Message msg, out float v) { return msg.Read(out v); }
        public static bool Read(Message msg, out double v) { return msg.Read(out v); }
        public static bool Read(Message msg, out string v) { return msg.Read(out v); }
        public static bool Read(Message msg, out HostID v) { return msg.Read(out v); }
        public static bool Read(Message msg, out RmiID v) { return msg.Read(out v); }
        public static bool Read(Message msg, out ByteArray v) { return msg.Read(out v); }
        public static bool Read(Message msg, out NamedAddrPort v) { return msg.Read(out v); }
    }
}
