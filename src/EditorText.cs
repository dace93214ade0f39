/*
 * Wraps values in Unity rich-text tags for colored or bold console and editor output. Every helper
 * calls ToString on its value and passes the result to GetRichText with a fixed color name, so a
 * null value throws before any markup is built.
 */
using System.Text;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public static class EditorText
{
	public static string GetRichText(string text, string color, bool bold)
	{
		StringBuilder richText = new StringBuilder();

		// Opening tags go bold first, then color, and closing tags come in reverse order so the
		// tags nest properly. A null or empty color adds no color tag at all.
		if (bold) richText.Append("<b>");
		if (!string.IsNullOrEmpty(color)) richText.Append("<color=").Append(color).Append(">");

		richText.Append(text);

		if (!string.IsNullOrEmpty(color)) richText.Append("</color>");
		if (bold) richText.Append("</b>");

		return richText.ToString();
	}

	public static string GetBoldText(object value)
	{
		return GetRichText(value.ToString(), null, true);
	}

	public static string GetLimeText(object value)
	{
		return GetRichText(value.ToString(), "lime", false);
	}

	public static string GetRedText(object value)
	{
		return GetRichText(value.ToString(), "red", false);
	}

	public static string GetNetworkLogText(object value)
	{
		return GetRichText(value.ToString(), "orange", false);
	}

	public static string GetNMLogText(object value)
	{
		return GetRichText(value.ToString(), "lightblue", false);
	}

	public static string GetMonsterNetworkLogText(object value)
	{
		return GetRichText(value.ToString(), "orange", false);
	}

	public static string GetMultiRoomLogText(object value)
	{
		return GetRichText(value.ToString(), "olive", false);
	}
}
