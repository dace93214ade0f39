/*
 * Converts objects marked with CustomBuffContractAttribute to and from MessagePack bytes, handling
 * only members tagged with CustomBuffMemberAttribute. Reflection finds the tagged fields and
 * properties of a type once, and the resulting index-to-member map is cached per type. Serialize
 * walks that map and writes each value with no key or type tag, recursing into nested contract
 * objects and arrays. Deserialize walks the same cached map and reads the values back by position.
 * Because nothing in the stream names a member, reader and writer must agree on the member set and
 * order for each type. Both public entry points catch every exception, log it and return null or
 * default.
 */
using UnityEngine;
using System;
using System.Reflection;
using System.Collections.Generic;
using MsgPack;
using System.IO;

// [CustomBuffContract][CustomBuffMember(index)] 방식
public class CustomBuff
{
    /// <summary>
    /// Filled lazily by GetMembers; a type whose map fails to build is never stored, so each later
    /// request for it throws again.
    /// </summary>
    static Dictionary<Type, Dictionary<int, MemberInfo>> mMembersCache = new Dictionary<Type, Dictionary<int, MemberInfo>>();

    /// <summary>
    /// Returns the cached index-to-member map for a type, building it on first use. Serialize and
    /// Deserialize both enumerate this same dictionary instance, which keeps write and read order
    /// aligned.
    /// </summary>
    public static Dictionary<int, MemberInfo> GetMembers(Type type)
    {
        if( mMembersCache.ContainsKey( type ) == false )
        {
            Dictionary<int, MemberInfo> members = CreateMembers(type);
            mMembersCache.Add( type, members );
        }
        return mMembersCache[type];
    }

    /// <summary>
    /// A type counts as supported only if it carries CustomBuffContractAttribute; CreateMembers
    /// rejects anything else.
    /// </summary>
    static bool IsSupported( Type type )
    {
        var memberInfo = (MemberInfo)type;
        var attrs = memberInfo.GetCustomAttributes(true);
        foreach( var a in attrs )
        {
            var attr = a as CustomBuffContractAttribute;
            if( attr != null )
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Collects instance fields and properties, public or not, that carry
    /// CustomBuffMemberAttribute, keyed by the attribute's index. Two members sharing an index make
    /// Dictionary.Add throw, so indices must be unique within a type.
    /// </summary>
    public static Dictionary<int, MemberInfo> CreateMembers(Type type)
    {
        var TheAttributeType = typeof(CustomBuffMemberAttribute);
        var dict = new Dictionary<int, MemberInfo>();

        if(type == null)
            throw new Exception(string.Format("type null!"));

        if( IsSupported(type) == false )
        {
            throw new Exception(string.Format("unsupported! - " + type.ToString() ) );
        }

        var members = type.GetMembers(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
        foreach( var m in members )
        {
            var attrs = m.GetCustomAttributes(TheAttributeType, true);
            foreach( var a in attrs )
            {
                var attr = a as CustomBuffMemberAttribute;
                if( attr != null )
                {
                    dict.Add( attr.index, m );
                    // Only the first matching attribute on a member is used.
                    break;
                }
            }
        }

        return dict;
    }

    /// <summary>
    /// Enums and strings are grouped with primitives because they are written as single scalar
    /// values rather than as nested objects.
    /// </summary>
    static bool IsPrimitiveType(Type t)
    {
        if (t.IsPrimitive)
            return true;
        
        if (t.IsEnum)  
            return true;
        
        if (t == typeof(string))
            return true;

        return false;
    }

    /// <summary>
    /// Returns the MessagePack bytes, or null after logging if any member fails to serialize.
    /// </summary>
    public static byte[] Serialize<T>(T instance)
    {
        try
        {
            using (var stream = new MemoryStream())
            {
                var writer = new MsgPack.MsgPackWriter(stream);
                Serialize(writer, instance);
                return stream.ToArray();
            }
        }
        catch(Exception e)
        {
            Debug.LogErrorPopup(e.ToString());
        }
        return null;
    }

    static void SerializePrimitive(MsgPack.MsgPackWriter writer, object o, Type t)
    {
        if (t.IsPrimitive)
        {
            if (t.Equals(typeof(int)))
                writer.Write((int)o);
            else if (t.Equals(typeof(uint)))
                writer.Write((uint)o);
            else if (t.Equals(typeof(float)))
                writer.Write((float)o);
            else if (t.Equals(typeof(double)))
                writer.Write((double)o);
            else if (t.Equals(typeof(long))) 
                writer.Write((long)o);
            else if (t.Equals(typeof(ulong))) 
                writer.Write((ulong)o);
            else if (t.Equals(typeof(bool))) 
                writer.Write((bool)o);
            else if (t.Equals(typeof(byte))) 
                writer.Write((byte)o);
            else if (t.Equals(typeof(sbyte))) 
                writer.Write((sbyte)o);
            else if (t.Equals(typeof(short))) 
                writer.Write((short)o);
            else if (t.Equals(typeof(ushort))) 
                writer.Write((ushort)o);
            else if (t.Equals(typeof(char))) 
                writer.Write((char)o);
            else
                throw new NotSupportedException();
        }
        else if (t.IsEnum)
        {
            // Enums go out as their int value, and DeserializePrimitive reads them back as int.
            writer.Write((int)o);
        }
        else if (t == typeof(string))
        {
            // Strings are written as raw UTF-8 bytes, which DeserializePrimitive reads back using
            // the raw length.
            writer.Write(System.Text.Encoding.UTF8.GetBytes((string)o));
        }
    }

    /// <summary>
    /// CustomBuffMemberAttribute가 붙은 멤버들을 serialize한다.
    /// primitive, array, enum, string, CustomBuffContract 객체를 처리한다.
    /// </summary>
    static void Serialize(MsgPackWriter writer, object instance)
    {
        // Dispatch uses the runtime type of each value, whereas Deserialize uses the declared
        // member type.
        var members = GetMembers( instance.GetType() );
        var e = members.GetEnumerator();
        while( e.MoveNext() )
        {
            object o = e.Current.Value.GetMemberValue(instance);
            Type t = o.GetType();

            if (IsPrimitiveType(t))
            {
                SerializePrimitive(writer, o, t);
            }
            else if (t.IsArray)
            {
                Type t2 = t.GetElementType();
                var a = (Array) o;

                // The header carries the element count that Deserialize reads before its loop; for
                // an empty array only the header is written.
                writer.WriteArrayHeader(a.Length);
                if (IsPrimitiveType(t2))
                {
                    for (int i = 0; i < a.Length; i++)
                    {
                        SerializePrimitive(writer, a.GetValue(i), t2);
                    }
                }
                else
                {
                    for (int i = 0; i < a.Length; i++)
                        Serialize(writer, a.GetValue(i));
                }
            }
            else
            {
                // Nested objects are written inline with no header, so their members simply follow
                // in the stream; the nested type must itself be a contract type or GetMembers
                // throws.
                Serialize(writer, o);
            }
        }
    }

	/// <summary>
	/// Rebuilds a T from bytes, returning default(T) after logging on any failure.
	/// </summary>
	public static T Deserialize<T>(byte[] bytes)
	{
        try
        {
            using (var stream = new MemoryStream( bytes ) )
            {
                var reader = new MsgPack.MsgPackReader(stream);
                return (T) Deserialize(typeof(T), reader);
            }
        }
        catch(Exception e)
        {
            Debug.LogErrorPopup(e.ToString());
        }

        return default(T);
	}

    /// <summary>
    /// Reads the next token and returns it boxed as whichever scalar kind the reader reports,
    /// leaving conversion to the caller; any other token, such as raw bytes, raises
    /// FormatException.
    /// </summary>
    static object ReadPrimitive(MsgPackReader reader)
    {
        reader.Read();

        if (reader.IsBoolean()) 
            return reader.ValueBoolean;
        if (reader.IsSigned()) 
            return reader.ValueSigned;
        if (reader.IsSigned64()) 
            return reader.ValueSigned64;
        if (reader.IsUnsigned()) 
            return reader.ValueUnsigned;
        if (reader.IsUnsigned64()) 
            return reader.ValueUnsigned64;
        if (reader.IsFloat()) 
            return reader.ValueFloat;
        if (reader.IsDouble()) 
            return reader.ValueDouble;

        throw new System.FormatException();
    }

    static object DeserializePrimitive(MsgPackReader reader, Type t)
    {
        if( t.IsPrimitive )
        {
            object value = ReadPrimitive(reader);
            // Convert.ChangeType widens or narrows the read value to the field's type, so a value
            // read as the signed number 7 becomes (short)7 for a short field.
            return Convert.ChangeType( value, t );
        }
        else if ( t.IsEnum )
        {
            object value = ReadPrimitive(reader);
            return Convert.ChangeType(value, typeof(int));
        }
        else if ( t == typeof(string) )
        {
            // Read positions the reader on the raw token, so Length gives the byte count of the
            // UTF-8 payload.
            reader.Read();
            var buffer = new byte[ reader.Length ];
            reader.ReadValueRaw(buffer, 0, (int) reader.Length);
            return System.Text.Encoding.UTF8.GetString(buffer, 0, buffer.Length);
        }
        throw new System.FormatException();
    }

    static object Deserialize( Type type, MsgPackReader reader)
    {
		// Requires a parameterless constructor; untagged members keep whatever value construction
		// gives them.
		var instance = Activator.CreateInstance(type);

        var members = GetMembers(type);
        var e = members.GetEnumerator();
        while( e.MoveNext() )
        {
            MemberInfo member = e.Current.Value;
            Type t = member.GetMemberType();
            if (IsPrimitiveType(t))
            {
                object value = DeserializePrimitive(reader, t);
                member.SetMemberValue(instance, value);
            }
            else if (t.IsArray)
            {
                Type t2 = t.GetElementType();

                var a = new System.Collections.ArrayList();
                // Consumes the array header written by Serialize; Length then holds the element
                // count.
                reader.Read();
                uint count = reader.Length;
                if ( IsPrimitiveType(t2) )
                {
                    for (int i = 0; i < count; i++)
                    {
                        object value = DeserializePrimitive(reader, t2);
                        a.Add(value);
                    }
                }
                else
                {
                    for (int i = 0; i < count; i++)
                    {
                        object value = Deserialize(t2, reader);
                        a.Add(value);
                    }
                }

                // ArrayList.ToArray(t2) builds an array of the element type, so an int[] field
                // receives an int[] rather than an object[].
                member.SetMemberValue(instance, a.ToArray(t2));
            }
            else
            {
                // Recurses for nested contract types, reading their members from the current
                // position in the stream.
                object value = Deserialize(t, reader);
                member.SetMemberValue(instance, value);
            }
        }

		return instance;
    }
}

/// <summary>
/// Marks a type as eligible for CustomBuff; IsSupported checks for this attribute before any
/// members are collected.
/// </summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Interface, AllowMultiple = false, Inherited = false)]
public sealed class CustomBuffContractAttribute : Attribute
{

}

/// <summary>
/// The index is the key into the member map and must be unique among a type's tagged members.
/// </summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
public class CustomBuffMemberAttribute: Attribute
{
    public CustomBuffMemberAttribute(int index)
    {
        this.index = index;
    }

    public int index { get; set; }
}
