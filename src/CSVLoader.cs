using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Reads a CSV table into a CSVReadValue. Fields are separated by commas; a field in double quotes
/// may hold commas and line breaks, and a doubled quote inside it stands for one quote. The first
/// record is the header. Blank lines are skipped.
/// </summary>
public class CSVLoader
{
	/// <summary>
	/// path is the table's asset path with its extension, e.g. "text/data/ITEM.csv"; the text is
	/// the TextAsset at that path without the extension. False when there is no such asset.
	/// </summary>
	public bool Load(ref CSVReadValue value, string path)
	{
		string assetPath = Path.ChangeExtension(path, null);
		TextAsset asset = Resources.Load<TextAsset>(assetPath);
		if (asset == null)
		{
			Debug.LogError("[CSVLoader] not found : " + path, LogFilter.CSV);
			return false;
		}
		return LoadFromString(ref value, asset.text);
	}

	public bool LoadFromString(ref CSVReadValue value, string text)
	{
		if (value == null) value = new CSVReadValue();
		value.Set(Parse(text ?? string.Empty));
		return true;
	}

	static List<string[]> Parse(string text)
	{
		List<string[]> records = new List<string[]>();
		List<string> fields = new List<string>();
		StringBuilder field = new StringBuilder();
		bool quoted = false;
		bool fieldStarted = false;
		int start = text.Length > 0 && text[0] == '\uFEFF' ? 1 : 0;

		for (int i = start; i < text.Length; i++)
		{
			char c = text[i];
			if (quoted)
			{
				if (c != '"') field.Append(c);
				else if (i + 1 < text.Length && text[i + 1] == '"') { field.Append('"'); i++; }
				else quoted = false;
			}
			else if (c == '"') { quoted = true; fieldStarted = true; }
			else if (c == ',') { fields.Add(field.ToString()); field.Length = 0; fieldStarted = true; }
			else if (c == '\r' || c == '\n')
			{
				if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
				EndRecord(records, fields, field, fieldStarted);
				fieldStarted = false;
			}
			else { field.Append(c); fieldStarted = true; }
		}
		EndRecord(records, fields, field, fieldStarted);
		return records;
	}

	static void EndRecord(List<string[]> records, List<string> fields, StringBuilder field, bool fieldStarted)
	{
		if (fieldStarted || fields.Count > 0)
		{
			fields.Add(field.ToString());
			records.Add(fields.ToArray());
		}
		fields.Clear();
		field.Length = 0;
	}
}
