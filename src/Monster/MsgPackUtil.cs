/*
 * Pack and Unpack walk a value recursively through Write and Read. The declared type steers both
 * sides, not anything stored in the bytes; the exception is object, an interface or an abstract
 * type, where a PacketDataType key is read first. So the two calls must agree. Pack writes the top
 * level under the value's runtime type with no key, so Unpack must be given that same concrete
 * type, and both must use the same compress flag. Record field lists are cached in one
 * lock-guarded static dictionary.
 */
using System;
using System.Buffers;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Runtime.CompilerServices;
using MessagePack;

namespace Monster
{
	/// <summary>
	/// MessagePack packing of the values the network layer carries: numbers, strings, enums (as
	/// their number), byte arrays, arrays, lists, dictionaries and plain records, which are packed
	/// as a map of their public instance fields. A value whose declared type is object travels as
	/// [PacketDataType key, value], so the receiver gets it back with its exact type. Compressed
	/// data is deflated.
	/// </summary>
	public static class MsgPackUtil
	{
		/// <summary>
		/// Public, writable instance fields of each record type, filled on first use by Fields;
		/// only Write uses it, while Read looks fields up by name.
		/// </summary>
		static readonly Dictionary<Type, FieldInfo[]> mFieldCache = new Dictionary<Type, FieldInfo[]>();

		public static byte[] Pack(object value, bool compress)
		{
			var buffer = new ArrayBufferWriter<byte>();
			var writer = new MessagePackWriter(buffer);
			// A null value writes a single nil; any other top-level value goes under its own
			// runtime type, so it carries no type key.
			Write(ref writer, value, value == null ? typeof(object) : value.GetType());
			writer.Flush();
			byte[] bytes = buffer.WrittenSpan.ToArray();
			return compress ? Deflate(bytes) : bytes;
		}

		public static T Unpack<T>(byte[] bytes, bool compress)
		{
			var reader = new MessagePackReader(compress ? Inflate(bytes) : bytes);
			return (T)Read(ref reader, typeof(T));
		}

		public static byte[] PackDictionary<TKey, TValue>(Dictionary<TKey, TValue> map, bool compress)
		{
			return Pack(map, compress);
		}

		public static Dictionary<TKey, TValue> UnpackDictionary<TKey, TValue>(byte[] bytes, bool compress)
		{
			return Unpack<Dictionary<TKey, TValue>>(bytes, compress);
		}

		static void Write(ref MessagePackWriter w, object value, Type type)
		{
			if (value == null)
			{
				w.WriteNil();
				return;
			}

			// When the declared type says nothing about the concrete one, the value goes as a
			// two-element array: its type key, then its content written under its runtime type.
			// Example: an object[] holding 5 and "a" becomes an array of two such pairs, one keyed
			// for int and one for string.
			if (type == typeof(object) || type.IsInterface || type.IsAbstract)
			{
				Type actual = value.GetType();
				w.WriteArrayHeader(2);
				w.Write(PacketDataType.GetKeyForType(actual));
				Write(ref w, value, actual);
				return;
			}

			if (type.IsEnum)
			{
				// Enums travel as an Int64 value and come back through Enum.ToObject, so the names
				// of the members play no part on the wire.
				w.Write(Convert.ToInt64(value));
				return;
			}

			switch (Type.GetTypeCode(type))
			{
				case TypeCode.Boolean: w.Write((bool)value); return;
				case TypeCode.Char: w.Write((char)value); return;
				case TypeCode.SByte: w.Write((sbyte)value); return;
				case TypeCode.Byte: w.Write((byte)value); return;
				case TypeCode.Int16: w.Write((short)value); return;
				case TypeCode.UInt16: w.Write((ushort)value); return;
				case TypeCode.Int32: w.Write((int)value); return;
				case TypeCode.UInt32: w.Write((uint)value); return;
				case TypeCode.Int64: w.Write((long)value); return;
				case TypeCode.UInt64: w.Write((ulong)value); return;
				case TypeCode.Single: w.Write((float)value); return;
				case TypeCode.Double: w.Write((double)value); return;
				case TypeCode.String: w.Write((string)value); return;
			}

			// byte[] is tested before the general array branch so it goes as one MessagePack
			// binary and not as an array of small integers.
			if (type == typeof(byte[]))
			{
				w.Write((byte[])value);
			}
			else if (type.IsArray || value is IList)
			{
				var list = (IList)value;
				Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				w.WriteArrayHeader(list.Count);
				foreach (object item in list)
					Write(ref w, item, element);
			}
			else if (value is IDictionary)
			{
				var map = (IDictionary)value;
				Type[] args = type.GetGenericArguments();
				w.WriteMapHeader(map.Count);
				foreach (DictionaryEntry entry in map)
				{
					Write(ref w, entry.Key, args[0]);
					Write(ref w, entry.Value, args[1]);
				}
			}
			else
			{
				// Records become a map of field name to value; names, not order, tie each field to
				// Read.
				FieldInfo[] fields = Fields(type);
				w.WriteMapHeader(fields.Length);
				foreach (FieldInfo field in fields)
				{
					w.Write(field.Name);
					Write(ref w, field.GetValue(value), field.FieldType);
				}
			}
		}

		static object Read(ref MessagePackReader r, Type type)
		{
			// Nil gives the default of a value type (0, false or a zeroed struct) and null for
			// anything else.
			if (r.TryReadNil())
				return type.IsValueType ? Activator.CreateInstance(type) : null;

			if (type == typeof(object) || type.IsInterface || type.IsAbstract)
			{
				r.ReadArrayHeader();
				Type actual = PacketDataType.GetTypeForKey(r.ReadUInt16());
				if (actual != typeof(object))
					return Read(ref r, actual);

				// A key that maps to object still has its value skipped, so the reader lands on
				// the next item; the result is null.
				r.Skip();
				return null;
			}

			if (type.IsEnum)
				return Enum.ToObject(type, r.ReadInt64());

			switch (Type.GetTypeCode(type))
			{
				case TypeCode.Boolean: return r.ReadBoolean();
				case TypeCode.Char: return r.ReadChar();
				case TypeCode.SByte: return r.ReadSByte();
				case TypeCode.Byte: return r.ReadByte();
				case TypeCode.Int16: return r.ReadInt16();
				case TypeCode.UInt16: return r.ReadUInt16();
				case TypeCode.Int32: return r.ReadInt32();
				case TypeCode.UInt32: return r.ReadUInt32();
				case TypeCode.Int64: return r.ReadInt64();
				case TypeCode.UInt64: return r.ReadUInt64();
				case TypeCode.Single: return r.ReadSingle();
				case TypeCode.Double: return r.ReadDouble();
				case TypeCode.String: return r.ReadString();
			}

			if (type == typeof(byte[]))
				return r.ReadBytes().Value.ToArray();

			if (type.IsArray)
			{
				Type element = type.GetElementType();
				Array array = Array.CreateInstance(element, r.ReadArrayHeader());
				for (int i = 0; i < array.Length; i++)
					array.SetValue(Read(ref r, element), i);
				return array;
			}

			if (typeof(IList).IsAssignableFrom(type))
			{
				// Lists need a parameterless constructor; the element count comes from the array
				// header and the items are added in order.
				var list = (IList)Activator.CreateInstance(type);
				Type element = type.GetGenericArguments()[0];
				for (int n = r.ReadArrayHeader(); n > 0; n--)
					list.Add(Read(ref r, element));
				return list;
			}

			if (typeof(IDictionary).IsAssignableFrom(type))
			{
				var map = (IDictionary)Activator.CreateInstance(type);
				Type[] args = type.GetGenericArguments();
				for (int n = r.ReadMapHeader(); n > 0; n--)
				{
					object key = Read(ref r, args[0]);
					map[key] = Read(ref r, args[1]);
				}
				return map;
			}

			// A record with no parameterless constructor is allocated without running any
			// constructor or field initializer, so fields absent from the map keep their zero
			// value. A value type is boxed here, and SetValue below writes into that box, which is
			// what is returned.
			object record = type.GetConstructor(Type.EmptyTypes) != null || type.IsValueType
				? Activator.CreateInstance(type) : RuntimeHelpers.GetUninitializedObject(type);
			for (int n = r.ReadMapHeader(); n > 0; n--)
			{
				FieldInfo field = type.GetField(r.ReadString(), BindingFlags.Public | BindingFlags.Instance);
				// Names this type lacks, and readonly fields, are skipped, so a map with extra
				// fields still reads.
				if (field == null || field.IsInitOnly)
					r.Skip();
				else
					field.SetValue(record, Read(ref r, field.FieldType));
			}
			return record;
		}

		static FieldInfo[] Fields(Type type)
		{
			lock (mFieldCache)
			{
				FieldInfo[] fields;
				if (!mFieldCache.TryGetValue(type, out fields))
				{
					fields = Array.FindAll(type.GetFields(BindingFlags.Public | BindingFlags.Instance), f => !f.IsInitOnly);
					mFieldCache[type] = fields;
				}
				return fields;
			}
		}

		static byte[] Deflate(byte[] bytes)
		{
			var output = new MemoryStream();
			// The DeflateStream must be closed before ToArray, or its last block would still be
			// buffered; MemoryStream.ToArray still works on a closed stream.
			using (var deflate = new DeflateStream(output, CompressionLevel.Fastest))
				deflate.Write(bytes, 0, bytes.Length);
			return output.ToArray();
		}

		static byte[] Inflate(byte[] bytes)
		{
			var output = new MemoryStream();
			using (var inflate = new DeflateStream(new MemoryStream(bytes), CompressionMode.Decompress))
				inflate.CopyTo(output);
			return output.ToArray();
		}
	}
}
