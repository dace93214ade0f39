/*
 * Converts between JSON text and object instances by reflection, reading a LitJson JsonReader
 * token by token and writing into a StringBuilder. GetMembers builds a map for each type from JSON
 * key to field or property. Types marked with JsonContractAttribute contribute only members tagged
 * with JsonMemberAttribute, keyed by the tag; all other types contribute their public instance
 * fields, keyed by name. The parse and serialize paths share this map through a static cache.
 * Parsing fills a newly created instance from the tokens, recursing for nested objects and
 * collecting array elements before assigning them, and ToJsonString walks the same map to emit
 * nested text.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System;
using LitJson;


#region custom attribute classes
/// <summary>
/// Json 파서가 지원하는 클래스임을 나타냅니다.
/// 이 어트리뷰트를 추가해야만 파서가 해석합니다.
/// </summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = false, Inherited = false)]
public sealed class JsonContractAttribute : Attribute
{

}

/// <summary>
/// Json 파서가 지원하는 필드/프로퍼티임을 나타냅니다.
/// 이 어트리뷰트를 추가해야만 파서가 해석합니다. JsonContract 로 감싸진 클래스도 이 어트리뷰트를 추가해야 동작합니다.
/// </summary>
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
public class JsonMemberAttribute : Attribute
{
    /// <summary>
    /// The tag, not the member's own name, is the JSON key for both reading and writing. Two
    /// members of one type with the same tag make GetMembers throw on the duplicate key.
    /// </summary>
    public JsonMemberAttribute(string tag)
    {
        this.tag = tag;
    }

    public string tag { get; set; }
}

#endregion


/// <summary>
/// Holds only static members. Its only shared state is the member cache, so every call otherwise
/// works on the reader or builder it is given.
/// </summary>
public class JsonParser
{
    /// <summary>
    /// Filled lazily and never emptied, so the attribute scan runs once per type, whether the type
    /// is first met while parsing or while serializing.
    /// </summary>
    static Dictionary<Type, Dictionary<string, MemberInfo>> mMembersCache = new Dictionary<Type, Dictionary<string, MemberInfo>>();
    /// <summary>
    /// Builds a new map on every call and never reads the cache; callers store the result
    /// themselves. A null type yields an empty map.
    /// </summary>
    public static Dictionary<string, MemberInfo> GetMembers(Type type)
    {
        Dictionary<string, MemberInfo> members = new Dictionary<string, MemberInfo>();
        if (type == null)
            return members;


        if (IsAttributeSupported(type))
        {
            Type attrType = typeof(JsonMemberAttribute);
            // Takes non-public as well as public instance members, so private fields or properties
            // carrying the tag are mapped too. Static members are not included.
            MemberInfo[] infos = type.GetMembers(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
            for (int i = 0; i < infos.Length; i++)
            {
                object[] attrs = infos[i].GetCustomAttributes(attrType, true);
                if (attrType == null || attrs.Length > 0)
                {
                    // Only the first attribute is read; since AllowMultiple is false there is at
                    // most one.
                    JsonMemberAttribute attr = attrs[0] as JsonMemberAttribute;
                    members.Add(attr.tag, infos[i]);
                }
            }
        }
        else
        {
            // Without the contract attribute, properties and non-public fields are ignored and
            // each field's name becomes its JSON key.
            FieldInfo[] infos = type.GetFields(BindingFlags.Public | BindingFlags.Instance);
            for (int i = 0; i < infos.Length; i++)
            {
                members.Add(infos[i].Name, infos[i]);
            }
        }
        return members;
    }

    static bool IsAttributeSupported(Type type)
    {
        MemberInfo memberInfo = (MemberInfo)type;
        // The contract attribute is declared with Inherited = false, so a subclass of a marked
        // type counts as marked only if it carries the attribute itself.
        object[] attrs = memberInfo.GetCustomAttributes(true);
        for (int i = 0; i < attrs.Length; ++i)
        {
            JsonContractAttribute attr = attrs[i] as JsonContractAttribute;
            if (attr != null)
                return true;
        }
        return false;
    }

    #region Parse from Reader
    /// <summary>
    /// 넘겨받은 JsonReader 로 현재 객체가 끝날 때까지 읽어들인다.
    /// </summary>
    public static void GotoObjectEnd(JsonReader reader)
    {
        // Expects the opening brace of the object being skipped to be already read. For {"a":{}}
        // read after its first brace, the inner braces take the counter to 1 and back to 0, and
        // the last brace gives -1 and returns. Running out of input also ends the loop.
        int objCount = 0;
        while (reader.Read())
        {
            switch (reader.Token)
            {
                case JsonToken.ObjectStart:
                    objCount++;
                    break;
                case JsonToken.ObjectEnd:
                    objCount--;
                    if (objCount < 0)
                        return;
                    break;
            }
        }
    }

    /// <summary>
    /// 넘겨받은 JsonReader 로 현재 배열이 끝날 때까지 읽어들인다.
    /// </summary>
    public static void GotoArrayEnd(JsonReader reader)
    {
        // Works like GotoObjectEnd for arrays: called after the ArrayStart is read, it stops on
        // the ArrayEnd that takes the counter to -1, so nested input such as [[1],[2]] is skipped
        // whole.
        int arrCount = 0;
        while (reader.Read())
        {
            switch (reader.Token)
            {
                case JsonToken.ArrayStart:
                    arrCount++;
                    break;
                case JsonToken.ArrayEnd:
                    arrCount--;
                    if (arrCount < 0)
                        return;
                    break;
            }
        }
    }

    /// <summary>
    /// 넘겨받은 데이터 타입에 해당하는 객체로 만든다.
    /// Json 형식으로 가공된 데이터여야 한다.
    /// </summary>
    private static object Parse(JsonReader reader, Type type, bool isSubObject = false)
    {
        Dictionary<string, MemberInfo> members = null;
        // Uses the cached member map or builds and stores it, so later parses of the same type
        // skip reflection.
        if (mMembersCache.ContainsKey(type))
        {
            members = mMembersCache[type];
        }
        else
        {
            members = GetMembers(type);
            mMembersCache.Add(type, members);
        }

        // Needs a value type or a public parameterless constructor. This call sits outside the
        // try, so a failure here reaches the caller instead of producing null.
        object obj = Activator.CreateInstance(type);

        // currentMember is the member waiting for a value, and currentName is the key being
        // handled; an empty name means the next value is ignored. isArray and newArray collect the
        // elements of the array member being read.
        MemberInfo currentMember = null;
        // Starting as root lets the first ObjectStart of a top-level parse pass the empty-name
        // check and be consumed without recursing.
        string currentName = "root";
        ArrayList newArray = new ArrayList();
        bool isArray = false;


        object value = null;

        try
        {
            while (reader.Read())
            {
                switch (reader.Token)
                {
                    case JsonToken.PropertyName:
                        currentName = reader.Value.ToString();

                        if (!members.ContainsKey(currentName))
                        {
                            // Clearing the name makes the following value, array or object be
                            // skipped. The continue restarts the read loop.
                            currentName = string.Empty;
                            continue;
                        }

                        currentMember = members[currentName];

                        break;

                    case JsonToken.Int:
                    case JsonToken.Long:
                    case JsonToken.Double:
                    case JsonToken.String:
                    case JsonToken.Boolean:
                        if (string.IsNullOrEmpty(currentName))
                            break;

                        // Array elements are kept as raw token values and converted only when the
                        // array closes. currentName stays set meanwhile, so later elements are not
                        // skipped.
                        if (isArray)
                        {
                            newArray.Add(reader.Value);
                        }
                        else
                        {
                            // member value check.
                            if (currentMember != null)
                            {
                                value = reader.Value;

                                // type matching
                                if (currentMember.GetMemberType() != value.GetType())
                                {
                                    if (currentMember.GetMemberType() == typeof(bool))
                                        value = Convert.ToBoolean(value);
                                    else if (currentMember.GetMemberType() == typeof(long))
                                        value = Convert.ToInt64(value);
                                    else if (currentMember.GetMemberType() == typeof(float))
                                        value = Convert.ToSingle(value);
                                    else if (value.GetType() == typeof(bool))
                                        value = Convert.ToInt32(value);
                                }

                                // set value
                                currentMember.SetMemberValue(obj, value);
                                // Member and name are both cleared, so a stray value without a new
                                // key is ignored.
                                currentMember = null;
                            }

                            currentName = string.Empty;
                        }
                        break;

                    case JsonToken.ArrayStart:
                        if (string.IsNullOrEmpty(currentName))
                        {
                            // The skipped array is consumed whole, so its elements cannot be taken
                            // as values for a later member.
                            GotoArrayEnd(reader);
                            break;
                        }

                        isArray = true;
                        break;

                    case JsonToken.ArrayEnd:
                        if (string.IsNullOrEmpty(currentName))
                        {
                            break;
                        }

                        // set value
                        if (currentMember != null)
                        {
                            if (newArray != null && newArray.Count > 0)
                            {
                                // For an int[] member, the collected 1, 2, 3 become new int[] {1,
                                // 2, 3}. An empty JSON array leaves the member at its current
                                // value. If an element cannot be stored as the element type,
                                // ToArray throws and the catch below makes the call return null.
                                currentMember.SetMemberValue(obj, newArray.ToArray(currentMember.GetMemberType().GetElementType()));
                            }
                            currentMember = null;
                        }

                        // Cleared whether or not a member took the values, so the next array
                        // member starts from an empty list.
                        newArray.Clear();

                        currentName = string.Empty;
                        isArray = false;
                        break;

                    case JsonToken.ObjectStart:
                        if (string.IsNullOrEmpty(currentName))
                        {
                            GotoObjectEnd(reader);
                            break;
                        }

                        if (isArray)
                        {
                            // An object inside an array member is parsed recursively with the
                            // element type and returns at its own closing brace, leaving the
                            // reader inside this array. A null result is added as it is.
                            object subObj = Parse(reader, currentMember.GetMemberType().GetElementType(), true);
                            newArray.Add(subObj);
                        }
                        else
                        {
                            // set value
                            if (currentMember != null)
                            {
                                // A nested member object is parsed in sub-object mode, which stops
                                // at its closing brace and hands control back here.
                                currentMember.SetMemberValue(obj, Parse(reader, currentMember.GetMemberType(), true));
                                currentMember = null;
                            }
                            currentName = string.Empty;
                        }
                        break;

                    case JsonToken.ObjectEnd:
                        // A nested call returns at its closing brace. The top-level call keeps
                        // reading to the end of input and returns after the loop.
                        if (isSubObject)
                        {
                            return obj;
                        }
                        break;

                    case JsonToken.Null:
                        // A null token with no pending member, other than the value of an unmapped
                        // property, makes this call return null and drop the partly filled object.
                        // A null for a mapped or unmapped member leaves the object untouched.
                        if (currentMember == null && !string.IsNullOrEmpty(currentName))
                        {
                            // For the input null this is the first token while currentName is
                            // still root, so the top-level parse returns null.
                            return null;
                        }
                        break;

                    default:
                        break;
                }
            }
        }
        catch (Exception e)
        {
            // Any exception in the loop is logged and the whole result becomes null. For a nested
            // call, the caller then assigns or adds that null.
            Debug.LogError("JsonParser.Parse : " + e.ToString(), LogFilter.SYSTEM);
            return null;
        }

        return obj;
    }

    /// <summary>
    /// 넘겨받은 JSON 데이터 문자열을 파싱해서 해당 타입에 알맞게 값을 할당한 인스턴스를 반환한다.
    /// </summary>
    public static T Parse<T>(string json)
    {
        // A null result cast to a value type T throws; for a reference type it comes back as null.
        return (T)Parse(json, typeof(T));
    }

    /// <summary>
    /// 넘겨받은 JSON 데이터 문자열을 파싱해서 해당 타입에 알맞게 값을 할당한 인스턴스를 반환한다.
    /// </summary>
    public static object Parse(string json, Type type)
    {
        JsonReader reader = new JsonReader(json);
        // Top-level mode reads until the input ends, not just to the first closing brace, and then
        // closes the reader.
        var retVal = Parse(reader, type);
        reader.Close();
        return retVal;
    }
    #endregion


    #region Parse from JSON String

    /// <summary>
    /// reader 의 인스턴스를 T 타입으로 파싱해서 리턴한다.
    /// </summary>
    public static T Parse<T>(JsonReader reader)
    {
        // Sub-object mode accepts a reader placed just before or just after an object's opening
        // brace. It stops at the matching closing brace, leaving the reader placed for the caller
        // to go on.
        return (T)Parse(reader, typeof(T), true);
    }

    /// <summary>
    /// json 에서 property 를 찾아 T 타입으로 파싱해서 리턴한다.
    /// json : 패킷. property : 대상 필드명
    /// </summary>
    public static T Parse<T>(string json, string property)
    {
        JsonReader reader = new JsonReader(json);

        // Reads every token regardless of nesting, so the first matching property at any depth is
        // taken. With no match, the whole input is consumed and default(T) is returned.
        while (reader.Read())
        {
            if (!JsonUtil.IsPropertyToken(reader))
                continue;

            if (JsonUtil.IsPropertyName(reader, property))
            {
                return Parse<T>(reader);
            }
        }

        return default(T);
    }

    /// <summary>
    /// 특정 property 를 검사하지 않고 배열을 그대로 파싱한다.
    /// </summary>
    public static List<T> ParseArray<T>(JsonReader reader)
    {
        List<T> list = new List<T>();
        try
        {
            // Expects the reader just past the array's ArrayStart. Reading ends at ArrayEnd, or
            // when JsonUtil.IsValueNull reports true.
            while (reader.Read())
            {
                if (JsonUtil.IsValueNull(reader))
                    break;

                // 원하는 필드를 찾았는데 배열이 끝나 있음( 예: "schools": [] )
                if (JsonUtil.IsArrayEndToken(reader))
                    break;

                #region object 배열 파싱
                if (JsonUtil.IsObjectStartToken(reader))
                {
                    // Each object element is parsed in sub-object mode, which stops at the
                    // element's closing brace. A null result from a failed element is left out of
                    // the list.
                    object obj = Parse(reader, typeof(T), true);
                    if (obj != null)
                    {
                        list.Add((T)obj);
                    }
                    continue;
                }
                #endregion

                #region value 배열 파싱
                if (JsonUtil.IsValue(reader))
                {
                    list.Add(JsonUtil.GetValueT<T>(reader));
                    continue;
                }
                #endregion
            }
        }
        catch (Exception e)
        {
            // On an exception, the elements parsed so far are returned.
            Debug.LogError("JsonParser.ParseArray : " + e.ToString(), LogFilter.SYSTEM);
        }
        return list;
    }

    #endregion


    #region Convert to JSON

    /// <summary>
    /// Writes one member as a key and its value. depth is passed by ref and shared with the object
    /// writer, so nested arrays and objects raise it and restore it.
    /// </summary>
    static void MakeString(string key, MemberInfo field, object obj, StringBuilder sb, ref int depth)
    {
        if (field == null)
            return;

        try
        {
            Type type = field.GetMemberType();

            // primitive type
            if (type == typeof(int) || type == typeof(long) || type == typeof(float) || type == typeof(double))
            {
                // Numbers are written without quotes, in their default string form.
                sb.AppendFormat(depth, "\"{0}\":{1}", key, field.GetMemberValue(obj));
                return;
            }

            // enum type
            if (type.IsEnum)
            {
                // Enums are written as numbers. Unboxing to int succeeds only for enums whose
                // underlying type is int; any other throws and is logged below.
                sb.AppendFormat(depth, "\"{0}\":{1}", key, (int)field.GetMemberValue(obj));
                return;
            }

            // string type
            if (type == typeof(string))
            {
                string value = field.GetMemberValue(obj) as string;
                // A null string becomes "", but the object writer already omits null string
                // members before they reach here, because string is a class.
                if (value == null)
                    value = string.Empty;
                sb.AppendFormat(depth, "\"{0}\":\"{1}\"", key, EscapeJsonString(value));
                return;
            }

            // bool type
            if (type == typeof(bool))
            {
                sb.AppendFormat(depth, "\"{0}\":{1}", key, (bool)field.GetMemberValue(obj) == true ? "true" : "false");
                return;
            }

            // array type
            if (type.IsArray)
            {
                Type elementType = type.GetElementType();
                Array array = (Array)field.GetMemberValue(obj);

                // A null array still writes its key, followed by empty brackets.
                sb.AppendFormat(depth, "\"{0}\":[\n", key);
                ++depth;

                if (array != null)
                {
                    #region 배열 포매팅
                    if (elementType == typeof(int) || elementType == typeof(long) || elementType == typeof(float) || elementType == typeof(double))
                    {
                        for (int i = 0; i < array.Length; ++i)
                        {
                            if (i > 0)
                                sb.Append(",\n");

                            sb.Append(depth, string.Empty);
                            sb.Append(array.GetValue(i));
                        }
                    }
                    else if (elementType == typeof(string))
                    {
                        for (int i = 0; i < array.Length; ++i)
                        {
                            if (i > 0)
                                sb.Append(",\n");

                            sb.Append(depth, '\"');
                            // Null string elements become empty strings through EscapeJsonString.
                            sb.Append(EscapeJsonString(array.GetValue(i) as string));
                            sb.Append('\"');
                        }
                    }
                    else if (elementType == typeof(bool))
                    {
                        for (int i = 0; i < array.Length; ++i)
                        {
                            if (i > 0)
                                sb.Append(",\n");

                            sb.AppendLine(depth, (bool)array.GetValue(i) == true ? "true" : "false");
                        }
                    }
                    else
                    {
                        for (int i = 0; i < array.Length; ++i)
                        {
                            if (i > 0)
                                sb.Append(",\n");

                            // Elements of any other type are written as nested objects through the
                            // object writer, which takes their members from the shared cache.
                            MakeString(array.GetValue(i), sb, ref depth);
                        }
                    }
                    #endregion
                    sb.Append('\n');
                }

                --depth;
                sb.Append(depth, "]");
                return;
            }

            // object type
            object member = field.GetMemberValue(obj);

            // Every other type, including structs, char, decimal and collections other than
            // arrays, is written as a nested object from its own member map.
            sb.AppendFormat(depth, "\"{0}\":\n", key);
            MakeString(member, sb, ref depth);

        }
        catch (Exception e)
        {
            // Errors are logged and swallowed, so the output can hold a partly written member.
            Debug.LogError(e.ToString(), LogFilter.SYSTEM);
        }
    }

    private static string EscapeJsonString(string s)
    {
        if (s == null)
            return string.Empty;

        // The capacity is only a starting size; escapes make the result longer.
        StringBuilder esc = new StringBuilder(s.Length);
        foreach (char c in s)
        {
            switch (c)
            {
                case '\"': esc.Append("\\\""); break;
                case '\\': esc.Append("\\\\"); break;
                case '\n': esc.Append("\\n"); break;
                case '\r': esc.Append("\\r"); break;
                case '\t': esc.Append("\\t"); break;
                default:
                    if (c < ' ')
                        esc.Append("\\u").Append(((int)c).ToString("x4"));
                    else
                        esc.Append(c);
                    break;
            }
        }
        return esc.ToString();
    }

    /// <summary>
    /// 재귀 호출 때문에 사용하는 내부 함수 선언
    /// </summary>
    static void MakeString(object obj, StringBuilder sb, ref int depth)
    {
        Dictionary<string, MemberInfo> members = null;
        // obj must not be null: GetType on null throws before anything is written.
        if (mMembersCache.ContainsKey(obj.GetType()))
        {
            members = mMembersCache[obj.GetType()];
        }
        else
        {
            members = GetMembers(obj.GetType());
            mMembersCache.Add(obj.GetType(), members);
        }

        sb.Append(depth, "{\n");
        ++depth;

        // Members are written in the map's enumeration order.
        Dictionary<string, MemberInfo>.Enumerator enumer = members.GetEnumerator();
        int index = 0;
        while (enumer.MoveNext())
        {
            MemberInfo member = enumer.Current.Value;
            Type type = member.GetMemberType();

            // Null arrays and null class-typed members, strings included, are left out entirely.
            if ((type.IsArray || type.IsClass) && member.GetMemberValue(obj) == null)
                continue;               // 널은 스킵!

            // comma
            if (index > 0)
                sb.Append(",\n");

            MakeString(enumer.Current.Key, member, obj, sb, ref depth);

            ++index;
        }

        sb.Append('\n');
        --depth;
        sb.Append(depth, "}");
    }

    /// <summary>
    /// Class Instance -> String (NO STANDARD, USE CUSTOM ATTRIBUTE)
    /// </summary>
    public static string ToJsonString(object obj)
    {
        // Starts at depth zero. For a type with no contract and public fields a = 1 and b = "x",
        // the result is an object holding "a":1 and "b":"x", separated by a comma and a newline.
        int depth = 0;
        StringBuilder sb = new StringBuilder();
        MakeString(obj, sb, ref depth);
        return sb.ToString();
    }

    #endregion
}
