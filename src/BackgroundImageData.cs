/*
 * Fills an id-to-file-name table from a CSV, keeping only the rows whose first column equals the
 * current background image version id. Column 1 is the id and column 2 is the file name.
 */
using System.Collections.Generic;
using UnityEngine;

public class BackgroundImageData
{

	//------------------------------------------------------------//
	// CVSロード
	//------------------------------------------------------------//
	public static void LoadCSV(
		string path,
		ref Dictionary<int, string> table
		)
	{
		CSVReadValue csv = new CSVReadValue();
		CSVLoader loader = new CSVLoader();
		// If the load fails, the method returns and leaves the table unchanged.
		if(!loader.Load(ref csv, path)){
			return;
		}
		int pos = 0;
		while(!csv.IsEOF()) {
			pos = 0;

			if(Global.BackgroundImage.versionId != csv.GetInt(pos))
			{
				csv.MoveNext();
				continue;
			}

			int i_id = csv.GetInt(++pos);
			string i_file_name = csv.GetValue(++pos);

			// Dictionary.Add throws on an id that is already present, including ids from an
			// earlier call with the same table.
			table.Add(i_id, i_file_name);

			csv.MoveNext();
		}
	}
}
