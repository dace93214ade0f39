/*
 * Holds up to three character icon names per goods ID, loaded from a CSV table, and builds texture
 * paths under ui/character/ to load them from asset bundles. LoadCSV reads each row as a goods ID
 * followed by three icon columns.
 */
using UnityEngine;
using System.Collections.Generic;


public class ShopIconData
{
    public int goods_id;
    public string[] listIcon = new string[3];
    public int totalCount;
	
	public static Texture GetTexture(string fileName)
	{
		return AssetBundleLoader.Load<Texture>(StrUtil.EndCat("ui/character/", fileName, ".png"));
	}
	
	public static Texture GetAlphaTexture(string fileName)
	{
		return AssetBundleLoader.Load<Texture>(StrUtil.EndCat("ui/character/", fileName, "_alpha.png"));
	}

    public Texture GetTexture(int idx)
    {
        // An index at or beyond the slot count returns null instead of throwing.
        if (listIcon.Length <= idx) return null;
        return AssetBundleLoader.Load<Texture>(StrUtil.EndCat("ui/character/", listIcon[idx], ".png"));
    }

    public Texture GetAlphaTexture(int idx)
    {
        if (listIcon.Length <= idx) return null;
        return AssetBundleLoader.Load<Texture>(StrUtil.EndCat("ui/character/", listIcon[idx], "_alpha.png"));
    }


    public static void LoadCSV(string path, ref Dictionary<int, ShopIconData> table)
    {
        CSVReadValue outValue = new CSVReadValue();

        CSVLoader loader = new CSVLoader();
        // If the file fails to load, the table is left untouched.
        if (loader.Load(ref outValue,  path) == false)
            return;

        while (outValue.IsEOF() == false)
        {
            int index = 0;
            ShopIconData data = new ShopIconData();
            data.goods_id = outValue.GetInt(index);

			int totalCount = 0;
            for(int i=0; i<data.listIcon.Length; i++)
            {
                // Columns holding "0" or nothing leave their slot null and are not counted.
                // Example: the row "101,a,0,b" gives slots a, null and b, with totalCount 2.
                string str = outValue.GetValue(++index, false);
                if(str != "0" && !string.IsNullOrEmpty(str))
				{
                	data.listIcon[i] = str;
					totalCount++;
				}
            }
			data.totalCount = totalCount;
		
            // For a repeated goods ID the first row is kept and later rows are dropped.
            if (!table.ContainsKey(data.goods_id))
                table.Add(data.goods_id, data);

            outValue.MoveNext();
        }
    }
}
