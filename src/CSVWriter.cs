using System.Collections.Generic;
using System.IO;
using System.Text;

/// <summary>
/// Writes a table in the form CSVLoader reads: the header line, then one line a row. A field
/// holding a comma, a quote or a line break is quoted, its quotes doubled.
/// </summary>
public static class CSVWriter
{
	public static void Write(List<string[]> rows, string[] header, string path)
	{
		StringBuilder sb = new StringBuilder();
		AppendLine(sb, header);
		foreach (string[] row in rows) AppendLine(sb, row);

		string dir = Path.GetDirectoryName(path);
		if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
		File.WriteAllText(path, sb.ToString(), new UTF8Encoding(false));
	}

	static void AppendLine(StringBuilder sb, string[] fields)
	{
		for (int i = 0; i < fields.Length; i++)
		{
			if (i > 0) sb.Append(',');
			string f = fields[i] ?? string.Empty;
			if (f.IndexOfAny(new[] { ',', '"', '\r', '\n' }) >= 0) f = "\"" + f.Replace("\"", "\"\"") + "\"";
			sb.Append(f);
		}
		sb.Append("\r\n");
	}
}
