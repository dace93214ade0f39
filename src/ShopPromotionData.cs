/*
 * Loads shop promotion rows from a CSV file into a caller-supplied list. Each row gives a
 * promotion and hero ID, a target scene with an option value, and camera settings kept as raw JSON
 * text.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class ShopPromotionData {
	public int id;
	public int heroId;
	public SCENE gotoScene;
	public int gotoSceneOption;
	public string camJson;
	
	public static void LoadCSV(string path, ref List<ShopPromotionData> list)
	{
		CSVReadValue csvRead = new CSVReadValue();
        CSVLoader csvLoader = new CSVLoader();
        
        if (!csvLoader.Load(ref csvRead, path))
            return;
        
        while (!csvRead.IsEOF())
        {
            ShopPromotionData data = new ShopPromotionData();

			int index = 0;
            
			data.id = csvRead.GetInt(index);                                   
			data.heroId = csvRead.GetInt(++index);
			// The integer column is cast straight to SCENE, and the C# cast does not check whether
			// the value names a defined member.
			data.gotoScene = (SCENE)csvRead.GetInt(++index);
			data.gotoSceneOption = csvRead.GetInt(++index);
			data.camJson = csvRead.GetValue(++index , false);

			list.Add(data);
			
            csvRead.MoveNext();
        }
	}

}
