using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// A loaded table: the header's column names and the data rows, read one row at a time from the
/// first data row. Cells past the end of a row read as empty, and an empty or unparsable number
/// reads as 0.
/// </summary>
public class CSVReadValue
{
	List<string> columnNames_ = new List<string>();
	List<string[]> rows_ = new List<string[]>();
	int row_;

	/// <summary>
	/// Called by CSVLoader: the first record is the header, the rest are the rows.
	/// </summary>
	internal void Set(List<string[]> records)
	{
		columnNames_ = records.Count > 0 ? new List<string>(records[0]) : new List<string>();
		rows_ = records.Count > 1 ? records.GetRange(1, records.Count - 1) : new List<string[]>();
		row_ = 0;
	}

	public bool IsEOF()
	{
		return row_ >= rows_.Count;
	}

	public bool MoveNext()
	{
		if (row_ < rows_.Count) row_++;
		return !IsEOF();
	}

	/// <summary>
	/// The number of data rows, the header not counted.
	/// </summary>
	public int GetContainCount()
	{
		return rows_.Count;
	}

	public void GetColumnNames(ref List<string> names)
	{
		names.Clear();
		names.AddRange(columnNames_);
	}

	/// <summary>
	/// The cell text of the current row; trimmed of surrounding blanks unless trim is false.
	/// </summary>
	public string GetValue(int column, bool trim = true)
	{
		if (IsEOF() || column < 0 || column >= rows_[row_].Length) return string.Empty;
		string value = rows_[row_][column];
		return trim ? value.Trim() : value;
	}

	public int GetInt(int column)
	{
		string s = GetValue(column);
		int i;
		if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) return i;
		double d;
		return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (int)d : 0;
	}

	public long GetLong(int column)
	{
		long l;
		return long.TryParse(GetValue(column), NumberStyles.Integer, CultureInfo.InvariantCulture, out l) ? l : 0;
	}

	public float GetFloat(int column)
	{
		float f;
		return float.TryParse(GetValue(column), NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : 0f;
	}

	/// <summary>
	/// "1" (any non-zero number) or "true" in any case is true.
	/// </summary>
	public bool GetBool(int column)
	{
		string s = GetValue(column);
		return string.Equals(s, "true", System.StringComparison.OrdinalIgnoreCase) || GetInt(column) != 0;
	}

	/// <summary>
	/// A per-mille column as a fraction: 1000 reads as 1.0.
	/// </summary>
	public float GetNormalizedPermillage(int column)
	{
		return GetInt(column) * 0.001f;
	}

	/// <summary>
	/// A per-mille column as a whole percentage: 1000 reads as 100.
	/// </summary>
	public int GetPermillage(int column)
	{
		return GetInt(column) / 10;
	}
}
