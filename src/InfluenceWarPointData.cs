/*
 * Maps an event and a stage type to a point value, loaded from three-column CSV rows that are
 * appended to the caller's list.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class InfluenceWarPointData
{
	public int		eventId;
	public STAGE_TYPE	stageType;
	public int		point;
	
	/// <summary>
	/// The localization key is built from the enum's numeric value, so a stage type of 3 looks up
	/// "STAGE_TYPE_3".
	/// </summary>
	public string	stageTypeName { get { return Localization.Get("STAGE_TYPE_"+(int)stageType); } }
	public static void LoadCSV(string path, ref List<InfluenceWarPointData> list)
	{
		var value = new CSVReadValue();
		var loader = new CSVLoader();
		if (!loader.Load(ref value, path)) return;

		while (!value.IsEOF())
		{
			var data = new InfluenceWarPointData();
			
			int cnt = 0;
			data.eventId	= value.GetInt(cnt);
			data.stageType	= (STAGE_TYPE)value.GetInt(++cnt);
			data.point		= value.GetInt(++cnt);
			
			list.Add(data);
			value.MoveNext();
		}
	}
}
