/*
 * Holds one row of the influence war table, read from a CSV. Each row has an id, four rate
 * columns, four image file names, one reserved column and four text strings. The image getters
 * prefix the stored file names with the "ui/etc/" folder. LoadCSV appends rows to the caller's
 * list and returns without changes if loading fails.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class InfluenceWarData
{
	public int id;
	public float lockRate;
	public float pointRate;
	public float userRate;
	public float pointRate2;
	/// <summary>
	/// シンボル画像
	/// </summary>
	string yesCampsSymbol_;
	public string yesCampsSymbol { get { return "ui/etc/"+yesCampsSymbol_; } }
	string noCampsSymbol_;
	public string noCampsSymbol { get { return "ui/etc/"+noCampsSymbol_; } }
	/// <summary>
	/// 選択時背景
	/// </summary>
	string selectBackgroud_;
	public string selectBackgroud { get { return "ui/etc/"+selectBackgroud_; } }
	/// <summary>
	/// Point画像
	/// </summary>
	string pointSymbol_;
	public string pointSymbool { get { return "ui/etc/"+pointSymbol_; } }
	/// <summary>
	/// 文字列
	/// </summary>
	public string selectText;
	public string selectTooltip;
	public string infoTitle;
	public string infoDesc;
	
	public static void LoadCSV(string path, ref List<InfluenceWarData> list)
	{
		var value = new CSVReadValue();
		var loader = new CSVLoader();
		if (!loader.Load(ref value, path)) return;

		while (!value.IsEOF())
		{
			var data = new InfluenceWarData();
			
			int cnt = 0;
			// The pre-increment keeps cnt equal to the column being read (0 here, 1–4 for the
			// rates), so inserting a column shifts every index after it.
			data.id         = value.GetInt(cnt);
			data.lockRate   = value.GetNormalizedPermillage(++cnt);
			data.pointRate  = value.GetNormalizedPermillage(++cnt);
			data.userRate   = value.GetNormalizedPermillage(++cnt);
			data.pointRate2 = value.GetNormalizedPermillage(++cnt);
			data.yesCampsSymbol_ = value.GetValue(++cnt, false);
			data.noCampsSymbol_  = value.GetValue(++cnt, false);
			data.selectBackgroud_= value.GetValue(++cnt, false);
			data.pointSymbol_    = value.GetValue(++cnt, false);
			// Column 9 is skipped; the text strings come from columns 10 through 13.
			cnt++;	// 予約
			data.selectText          = value.GetValue(++cnt, false);
			data.selectTooltip       = value.GetValue(++cnt, false);
			data.infoTitle           = value.GetValue(++cnt, false);
			data.infoDesc            = value.GetValue(++cnt, false);
			
			list.Add(data);
			// Advances to the next row; the loop ends when the reader reports end of file.
			value.MoveNext();
		}
	}
}
