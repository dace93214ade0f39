/*
 * A row of the shared-texture table, holding an md5 plus source and destination texture paths.
 * LoadCSV reads three columns per CSV row into new rows appended to the caller's list. Save writes
 * every non-null row, with header keys in the same column order, to text/data/SHARED_TEXTURE.csv
 * under the bundle path.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;

public class SharedTextureData
{
	public string md5 = string.Empty;
	public string srcTexturePathFile = string.Empty;
	public string destTexturePathFile = string.Empty;

	public SharedTextureData()
	{
	}

	public static void LoadCSV(string path, ref List<SharedTextureData> table)
	{
		CSVReadValue value = new CSVReadValue();
		CSVLoader loader = new CSVLoader();
		
		// If loading fails, the list is left exactly as it was passed in.
		bool result = loader.Load(ref value, path);
		if( false == result ) return;
		
		while(value.IsEOF() == false)
		{
			// Rows are appended and the list is never cleared, so existing entries stay ahead of
			// the loaded ones.
			SharedTextureData textureData = new SharedTextureData();
			
			// The column order here must match the key order written by Save.
			int i = 0;
			textureData.md5 = value.GetValue(i++);
			textureData.srcTexturePathFile = value.GetValue(i++);
			textureData.destTexturePathFile = value.GetValue(i++);
			
			table.Add(textureData);
			value.MoveNext();
		}
	}
	
	public static void Save(List<SharedTextureData> table)
	{
		List<string> keys = new List<string>();
		List<string[]> values = new List<string[]>();
		
		keys.Add("MD5");
		keys.Add("SRC_TEXTURE_PATH_FILE");
		keys.Add("DEST_TEXTURE_PATH_FILE");

		int count = table.Count;
		for(int i = 0 ; i < count ; ++i)
		{
			SharedTextureData textureData = table[i];
			// Null rows are skipped, so the saved file can have fewer rows than the list.
			if(textureData == null) continue;
			
			List<string> exportValues = new List<string>();
			
			exportValues.Add(textureData.md5);
			exportValues.Add(textureData.srcTexturePathFile);
			exportValues.Add(textureData.destTexturePathFile);
			
			values.Add(exportValues.ToArray());
		}
		
		StringBuilder savePath = new StringBuilder();
		savePath.Append(AssetBundleLoader.BundlePath);
		savePath.Append("text/data/SHARED_TEXTURE.csv");
		CSVWriter.Write(values, keys.ToArray(), savePath.ToString());
	}
}
