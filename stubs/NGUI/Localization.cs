// Stand-in for NGUI: Localization, the key -> text table of the current language.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// The table is the text asset "Localization" (Resources.Load): a CSV whose first row is
/// "KEY,&lt;language&gt;,&lt;language&gt;,..." and whose other rows are "key,text,text,...". The column whose
/// header equals <see cref="language"/> (case ignored) is used, else the first text column.
/// Without that asset, the text asset named after the language is read as "key = text" lines.
/// A literal \n in a text becomes a line break.
/// </summary>
public static class Localization
{
    static string mLanguage;
    static Dictionary<string, string> mDict;

    public static string language
    {
        get { return mLanguage; }
        set { if (mLanguage != value) { mLanguage = value; mDict = null; } }
    }

    /// <summary>Reads the table again (after a patch or a change of language).</summary>
    public static void Reload() { mDict = null; Load(); }

    public static bool Exists(string key)
    {
        return key != null && Load().ContainsKey(key);
    }

    /// <summary>The text of the key, or the key itself when the table has none.</summary>
    public static string Get(string key)
    {
        string val;
        return key != null && Load().TryGetValue(key, out val) ? val : key;
    }

    public static bool IsArabic()
    {
        return mLanguage != null && (mLanguage.StartsWith("ar", StringComparison.OrdinalIgnoreCase));
    }

    static Dictionary<string, string> Load()
    {
        if (mDict != null) return mDict;
        mDict = new Dictionary<string, string>();
        TextAsset csv = Resources.Load<TextAsset>("Localization");
        if (csv != null) { LoadCsv(csv.text); return mDict; }
        TextAsset lines = string.IsNullOrEmpty(mLanguage) ? null : Resources.Load<TextAsset>(mLanguage);
        if (lines != null)
        {
            foreach (string line in lines.text.Split('\n'))
            {
                int eq = line.IndexOf('=');
                if (eq <= 0 || line.StartsWith("//")) continue;
                mDict[line.Substring(0, eq).Trim()] = Unescape(line.Substring(eq + 1).Trim());
            }
        }
        return mDict;
    }

    static void LoadCsv(string text)
    {
        List<List<string>> rows = ReadCsv(text.TrimStart('\uFEFF'));
        if (rows.Count == 0) return;
        List<string> header = rows[0];
        int col = 1;
        for (int i = 1; i < header.Count; ++i)
            if (string.Equals(header[i].Trim(), mLanguage, StringComparison.OrdinalIgnoreCase)) { col = i; break; }
        for (int r = 1; r < rows.Count; ++r)
        {
            List<string> row = rows[r];
            if (row.Count == 0 || string.IsNullOrEmpty(row[0])) continue;
            mDict[row[0]] = col < row.Count ? Unescape(row[col]) : string.Empty;
        }
    }

    static string Unescape(string s) { return s.Replace("\\n", "\n"); }

    /// <summary>CSV rows; quoted fields may hold commas, line breaks and doubled quotes.</summary>
    static List<List<string>> ReadCsv(string text)
    {
        List<List<string>> rows = new List<List<string>>();
        List<string> row = new List<string>();
        StringBuilder field = new StringBuilder();
        bool quoted = false;
        for (int i = 0; i < text.Length; ++i)
        {
            char c = text[i];
            if (quoted)
            {
                if (c != '"') field.Append(c);
                else if (i + 1 < text.Length && text[i + 1] == '"') { field.Append('"'); ++i; }
                else quoted = false;
            }
            else if (c == '"') quoted = true;
            else if (c == ',') { row.Add(field.ToString()); field.Length = 0; }
            else if (c == '\n' || c == '\r')
            {
                if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') ++i;
                row.Add(field.ToString()); field.Length = 0;
                rows.Add(row); row = new List<string>();
            }
            else field.Append(c);
        }
        if (field.Length > 0 || row.Count > 0) { row.Add(field.ToString()); rows.Add(row); }
        return rows;
    }
}
