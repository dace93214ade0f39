using System;
using System.Globalization;
using LitJson;

/// <summary>
/// Helpers over LitJson's JsonReader. The value readers take the value the reader is on; when it
/// is on a property name they first step to that property's value. A missing or unreadable
/// number reads as 0, a JSON null as an empty string.
/// </summary>
public static class JsonUtil
{
	public static bool IsPropertyToken(JsonReader reader) { return reader.Token == JsonToken.PropertyName; }
	public static bool IsObjectStartToken(JsonReader reader) { return reader.Token == JsonToken.ObjectStart; }
	public static bool IsObjectEndToken(JsonReader reader) { return reader.Token == JsonToken.ObjectEnd; }
	public static bool IsArrayStartToken(JsonReader reader) { return reader.Token == JsonToken.ArrayStart; }
	public static bool IsArrayEndToken(JsonReader reader) { return reader.Token == JsonToken.ArrayEnd; }
	public static bool IsValueNull(JsonReader reader) { return reader.Token == JsonToken.Null; }

	public static bool IsValue(JsonReader reader)
	{
		switch (reader.Token)
		{
			case JsonToken.Int:
			case JsonToken.Long:
			case JsonToken.Double:
			case JsonToken.String:
			case JsonToken.Boolean:
				return true;
		}
		return false;
	}

	public static bool IsPropertyName(JsonReader reader, string name)
	{
		return reader.Token == JsonToken.PropertyName && name == (string)reader.Value;
	}

	/// <summary>The property name the reader is on, or an empty string on any other token.</summary>
	public static string GetPropertyName(JsonReader reader)
	{
		return reader.Token == JsonToken.PropertyName ? (string)reader.Value : string.Empty;
	}

	static object ReadValue(JsonReader reader)
	{
		if (reader.Token == JsonToken.PropertyName || reader.Token == JsonToken.None)
			reader.Read();
		return reader.Value;
	}

	/// <summary>The value as text; a JSON null gives null when keepNull, otherwise "".</summary>
	public static string GetValue(JsonReader reader, bool keepNull = false)
	{
		object value = ReadValue(reader);
		if (value == null)
			return keepNull ? null : string.Empty;
		if (value is bool)
			return (bool)value ? "true" : "false";
		return Convert.ToString(value, CultureInfo.InvariantCulture);
	}

	/// <summary>A text value sent in Base64 (names, titles), decoded.</summary>
	public static string GetValueBase64(JsonReader reader, bool keepNull = false)
	{
		return CryptUtil.Base64Decode(GetValue(reader, keepNull));
	}

	public static int GetValueInt(JsonReader reader) { return (int)ToLong(ReadValue(reader)); }
	public static long GetValueLong(JsonReader reader) { return ToLong(ReadValue(reader)); }
	public static float GetValueFloat(JsonReader reader) { return (float)ToDouble(ReadValue(reader)); }

	public static bool GetValueBoolean(JsonReader reader)
	{
		object value = ReadValue(reader);
		if (value is bool)
			return (bool)value;
		if (value is string)
			return ((string)value).Equals("true", StringComparison.OrdinalIgnoreCase) || (string)value == "1";
		return ToDouble(value) != 0;
	}

	public static T GetValueT<T>(JsonReader reader)
	{
		object value = ReadValue(reader);
		if (value == null)
			return default(T);
		return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
	}

	// Text forms: the first property of that name at any depth in the JSON text.
	public static string GetValue(string text, string name)
	{
		JsonReader reader = FindProperty(text, name);
		return reader != null ? GetValue(reader) : string.Empty;
	}

	public static int GetValueInt(string text, string name)
	{
		JsonReader reader = FindProperty(text, name);
		return reader != null ? GetValueInt(reader) : 0;
	}

	public static long GetValueLong(string text, string name)
	{
		JsonReader reader = FindProperty(text, name);
		return reader != null ? GetValueLong(reader) : 0;
	}

	static JsonReader FindProperty(string text, string name)
	{
		if (string.IsNullOrEmpty(text))
			return null;
		JsonReader reader = new JsonReader(text);
		while (reader.Read())
		{
			if (IsPropertyName(reader, name))
				return reader;
		}
		return null;
	}

	static long ToLong(object value)
	{
		if (value is int) return (int)value;
		if (value is long) return (long)value;
		if (value is double) return (long)(double)value;
		if (value is bool) return (bool)value ? 1 : 0;
		long l;
		if (value is string && long.TryParse((string)value, NumberStyles.Integer, CultureInfo.InvariantCulture, out l))
			return l;
		return (long)ToDouble(value);
	}

	static double ToDouble(object value)
	{
		if (value is string)
		{
			double d;
			return double.TryParse((string)value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
		}
		if (value == null)
			return 0;
		return Convert.ToDouble(value, CultureInfo.InvariantCulture);
	}
}
