/*
 * Maps stage image ids to a texture file and a UV rectangle loaded from a CSV, and applies them to
 * UI textures. The shared instance fills its table on first access, and SetTexture falls back to
 * the Chapter0101 entry for unknown ids.
 */
using System.Collections.Generic;
using UnityEngine;

public class StageImageManager
{
	static StageImageManager instance;

	public class StageImageData
	{
		public string file;
		public Rect rt;
	}
	
	Dictionary<string, StageImageData> table = new Dictionary<string, StageImageData>();
	
	public StageImageManager()
	{
	}

	public void SetTexture(UITexture tex, string file)
	{
		StageImageData data;

		if(table.ContainsKey(file))
		{
			data = table[file];
		}
		else
		{
			// If the CSV failed to load or has no Chapter0101 row, this lookup throws
			// KeyNotFoundException.
			data = table["Chapter0101"];
		}

		tex.mainTexture = AssetBundleLoader.Load<Texture>("ui/stage/" + data.file + ".png");
		tex.uvRect = data.rt;
	}

	void LoadCSV()
	{
		CSVReadValue csv = new CSVReadValue();
		CSVLoader csvLoader = new CSVLoader();
		if(csvLoader.Load(ref csv, "text/data/STAGE_IMAGE.csv") == false)
		{
			return;
		}
		while(csv.IsEOF() == false)
		{
			string id;
			StageImageData data = new StageImageData();
			
			int seq = 0;
			// Columns in order are the id, the file, then the rectangle's x, y, width and height;
			// a repeated id makes Add throw.
			id = csv.GetValue(seq);
			data.file = csv.GetValue(++seq);
			data.rt.x = csv.GetFloat(++seq);
			data.rt.y = csv.GetFloat(++seq);
			data.rt.width = csv.GetFloat(++seq);
			data.rt.height = csv.GetFloat(++seq);
			
			table.Add(id, data);
			
			csv.MoveNext();
		}
	}
	
	public static StageImageManager Instance
	{
		get
		{
			if(instance == null)
			{	
				instance = new StageImageManager();
				instance.LoadCSV();
			}
			
			return instance;
		}
	}
}
