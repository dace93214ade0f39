/*
 * Describes one news or banner entry loaded from CSV and records in PlayerPrefs whether the
 * current news set has been seen. Display text and texture are resolved on each access from the
 * stored ids and image name.
 */
using System.Collections.Generic;
using UnityEngine;

public class NewsData
{
	public enum TYPE
	{
		NONE,
		UPDATE_NEWS,
		EVENT_BANNER,
		DEFAULT_BANNER
	}

	public int newsId;

	public int step;

	public string image;

	public int titleId;

	public int descId;

	public TYPE type;

	public SCENE gotoScene;

	public string gotoSceneOption;

	/// <summary>
	/// UPDATE_NEWS uses NEWS_ keys and every other type uses BANNER_ keys; titleId 12 on an update
	/// gives NEWS_TITLE_12.
	/// </summary>
	public string titleText
	{
		get
		{
			if (type == TYPE.UPDATE_NEWS)
			{
				return Localization.Get(string.Format("NEWS_TITLE_{0}", titleId));
			}
			return Localization.Get(string.Format("BANNER_TITLE_{0}", titleId));
		}
	}

	public string descText
	{
		get
		{
			if (type == TYPE.UPDATE_NEWS)
			{
				return Localization.Get(string.Format("NEWS_DESC_{0}", descId));
			}
			return Localization.Get(string.Format("BANNER_DESC_{0}", descId));
		}
	}

	public Texture tex
	{
		get
		{
			return AssetBundleLoader.Load<Texture>("ui/News/" + image + ".png");
		}
	}

	/// <summary>
	/// Shallow copy made with MemberwiseClone; every field is a value type or a string.
	/// </summary>
	public NewsData Clone()
	{
		return MemberwiseClone() as NewsData;
	}

	/// <summary>
	/// The columns are read in a fixed order, so the CSV layout must match the sequence of ++column.
	/// If loading fails, the list is left unchanged.
	/// </summary>
	public static void LoadCSV(string path, ref List<NewsData> list)
	{
		CSVReadValue rv = new CSVReadValue();
		CSVLoader loader = new CSVLoader();
		if (!loader.Load(ref rv, path))
		{
			return;
		}
		// The list must already exist; rows are appended after any entries it already holds.
		while (!rv.IsEOF())
		{
			NewsData newsData = new NewsData();
			int column = 0;
			newsData.newsId = rv.GetInt(column);
			newsData.step = rv.GetInt(++column);
			newsData.image = rv.GetValue(++column);
			newsData.titleId = rv.GetInt(++column);
			newsData.descId = rv.GetInt(++column);
			newsData.type = (TYPE)rv.GetInt(++column);
			newsData.gotoScene = (SCENE)rv.GetInt(++column);
			newsData.gotoSceneOption = rv.GetValue(++column);
			list.Add(newsData);
			rv.MoveNext();
		}
	}

	public static List<NewsData> GetCurrentNews()
	{
		return Global.db.GetNewsDataList(Global.constant.CurrentNewsId);
	}

	/// <summary>
	/// Compares the id stored under NEWS_ID, which defaults to 0, with the configured current id,
	/// so the read state persists until SetCurrentNewsAsRead runs or the current id changes.
	/// </summary>
	public static bool IsCurrentNewsRead()
	{
		return PlayerPrefs.GetInt("NEWS_ID", 0) == Global.constant.CurrentNewsId;
	}

	public static void SetCurrentNewsAsRead()
	{
		PlayerPrefs.SetInt("NEWS_ID", Global.constant.CurrentNewsId);
	}
}
