/*
 * Loads a CSV of country code, latitude and longitude rows into a table keyed by country code.
 * Dictionary.Add throws on a repeated code, so each code must appear only once.
 */
using System.Collections.Generic;

public class LocationData
{
	public string countryCode;		// ISO 3166-1 Alpha-2 Code
	public float latitude;			// 국가 대표 좌표(위도)
	public float longitude;			// 국가 대표 좌표(경도)

	public LocationData()
	{
	}
	
	public static void LoadCSV(string path , ref Dictionary<string, LocationData> table)
	{
		CSVReadValue csv = new CSVReadValue();
		CSVLoader loader = new CSVLoader();
		if ( false == loader.Load(ref csv, path) )
			return;
		
		while ( false == csv.IsEOF() )
		{
			LocationData itemInfo = new LocationData();
			
			int i = 0;
			itemInfo.countryCode = csv.GetValue(i++);
			itemInfo.latitude = csv.GetFloat(i++);
			itemInfo.longitude = csv.GetFloat(i++);
			
			table.Add( itemInfo.countryCode , itemInfo );
			csv.MoveNext();
		}
	}
}
