// Stand-in for the MsgPack library (msgpack for Unity, namespace MsgPack): reads MessagePack values from a stream through the MessagePack package.
using System;
using System.Buffers;
using System.IO;
using MessagePack;

namespace MsgPack
{
	public class MsgPackReader
	{
		enum Kind { None, Nil, Boolean, Signed, Signed64, Unsigned, Unsigned64, Float, Double, Raw, Array, Map }

		readonly ReadOnlyMemory<byte> data;
		int position;
		Kind kind;
		byte[] raw;
		int rawPosition;

		public bool ValueBoolean { get; private set; }
		public int ValueSigned { get; private set; }
		public long ValueSigned64 { get; private set; }
		public uint ValueUnsigned { get; private set; }
		public ulong ValueUnsigned64 { get; private set; }
		public float ValueFloat { get; private set; }
		public double ValueDouble { get; private set; }
		/// <summary>Byte count of a raw value, or the entry count of an array or map header.</summary>
		public uint Length { get; private set; }

		/// <summary>Takes the rest of the stream; values are then read from it one by one.</summary>
		public MsgPackReader(Stream stream)
		{
			var copy = new MemoryStream();
			stream.CopyTo(copy);
			data = copy.ToArray();
		}

		public bool IsBoolean() { return kind == Kind.Boolean; }
		public bool IsSigned() { return kind == Kind.Signed; }
		public bool IsSigned64() { return kind == Kind.Signed64; }
		public bool IsUnsigned() { return kind == Kind.Unsigned; }
		public bool IsUnsigned64() { return kind == Kind.Unsigned64; }
		public bool IsFloat() { return kind == Kind.Float; }
		public bool IsDouble() { return kind == Kind.Double; }

		/// <summary>
		/// Reads the next value, or the header of an array or map (its entries follow as values of
		/// their own). A raw value's bytes are then taken with ReadValueRaw. False at the end.
		/// </summary>
		public bool Read()
		{
			raw = null;
			if (position >= data.Length) { kind = Kind.None; return false; }
			var reader = new MessagePackReader(data.Slice(position));
			byte code = reader.NextCode;
			switch (reader.NextMessagePackType)
			{
				case MessagePackType.Nil:
					reader.ReadNil(); kind = Kind.Nil; break;
				case MessagePackType.Boolean:
					ValueBoolean = reader.ReadBoolean(); kind = Kind.Boolean; break;
				case MessagePackType.Integer:
					if (code == MessagePackCode.Int64) { ValueSigned64 = reader.ReadInt64(); kind = Kind.Signed64; }
					else if (code == MessagePackCode.UInt64) { ValueUnsigned64 = reader.ReadUInt64(); kind = Kind.Unsigned64; }
					else if (code == MessagePackCode.UInt8 || code == MessagePackCode.UInt16 || code == MessagePackCode.UInt32) { ValueUnsigned = reader.ReadUInt32(); kind = Kind.Unsigned; }
					else { ValueSigned = reader.ReadInt32(); kind = Kind.Signed; }
					break;
				case MessagePackType.Float:
					if (code == MessagePackCode.Float32) { ValueFloat = reader.ReadSingle(); kind = Kind.Float; }
					else { ValueDouble = reader.ReadDouble(); kind = Kind.Double; }
					break;
				case MessagePackType.String:
					raw = reader.ReadStringSequence().Value.ToArray(); break;
				case MessagePackType.Binary:
					raw = reader.ReadBytes().Value.ToArray(); break;
				case MessagePackType.Array:
					Length = (uint)reader.ReadArrayHeader(); kind = Kind.Array; break;
				case MessagePackType.Map:
					Length = (uint)reader.ReadMapHeader(); kind = Kind.Map; break;
				default:
					throw new FormatException("unsupported MessagePack code 0x" + code.ToString("x2"));
			}
			if (raw != null) { kind = Kind.Raw; Length = (uint)raw.Length; rawPosition = 0; }
			position += (int)reader.Consumed;
			return true;
		}

		/// <summary>Copies the next count bytes of the current raw value into buf and returns how many were copied.</summary>
		public int ReadValueRaw(byte[] buf, int offset, int count)
		{
			if (kind != Kind.Raw) throw new InvalidOperationException("the current value is not raw");
			count = Math.Min(count, raw.Length - rawPosition);
			Array.Copy(raw, rawPosition, buf, offset, count);
			rawPosition += count;
			return count;
		}

		public int ReadInt()
		{
			Read();
			switch (kind)
			{
				case Kind.Signed: return ValueSigned;
				case Kind.Signed64: return checked((int)ValueSigned64);
				case Kind.Unsigned: return checked((int)ValueUnsigned);
				case Kind.Unsigned64: return checked((int)ValueUnsigned64);
			}
			throw new FormatException("expected an integer, read " + kind);
		}

		public float ReadFloat()
		{
			Read();
			if (kind == Kind.Float) return ValueFloat;
			if (kind == Kind.Double) return (float)ValueDouble;
			throw new FormatException("expected a float, read " + kind);
		}

		/// <summary>Reads a raw (binary or string) value whole; nil gives null.</summary>
		public byte[] ReadBytes()
		{
			Read();
			if (kind == Kind.Nil) return null;
			if (kind != Kind.Raw) throw new FormatException("expected raw bytes, read " + kind);
			return raw;
		}
	}
}
