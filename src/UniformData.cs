/*
 * Holds each costume's visibility and image names loaded from CSV and looked up by costume id in
 * Global.db.uniformTable. It applies those images to a UI texture or to the lobby background.
 */
using System.Collections.Generic;
using UnityEngine;

public class UniformData
{
	public enum VIEW_STATE
	{
		OFF,
		ON
	}

	public UniformData.VIEW_STATE viewState;

	public string image;

	public string imagebg;

	public static void LoadCSV(string path, ref Dictionary<int, UniformData> table)
	{
		CSVReadValue stream = new CSVReadValue();
		CSVLoader loader = new CSVLoader();
		if (!loader.Load(ref stream, path))
		{
			return;
		}
		while (!stream.IsEOF())
		{
			// Columns are costume id, view state, image name and background name; a repeated
			// costume id makes Dictionary.Add throw.
			int column = 0;
			UniformData uniformData = new UniformData();
			int costumeId = stream.GetInt(column);
			uniformData.viewState = (UniformData.VIEW_STATE)stream.GetInt(++column);
			uniformData.image = stream.GetValue(++column, true);
			uniformData.imagebg = stream.GetValue(++column, true);
			table.Add(costumeId, uniformData);
			stream.MoveNext();
		}
	}

	public static bool IsVisible(int costumeId)
	{
		Dictionary<int, UniformData> uniformTable = Global.db.uniformTable;
		// Ids missing from the table count as hidden.
		return uniformTable.ContainsKey(costumeId) && uniformTable[costumeId].viewState == UniformData.VIEW_STATE.ON;
	}

	public static UniformData GetData(int costumeId)
	{
		// Ids of zero or below skip the lookup and return null.
		if (costumeId > 0)
		{
			Dictionary<int, UniformData> uniformTable = Global.db.uniformTable;
			if (uniformTable.ContainsKey(costumeId))
			{
				return uniformTable[costumeId];
			}
		}
		return null;
	}

	public Texture tex
	{
		get
		{
			// Both textures derive from the same image name, the alpha one with an _alpha suffix,
			// e.g. image x loads ui/uniformTitle/x.png and ui/uniformTitle/x_alpha.png.
			return AssetBundleLoader.Load<Texture>("ui/uniformTitle/" + this.image + ".png");
		}
	}

	public Texture alphaTex
	{
		get
		{
			return AssetBundleLoader.Load<Texture>("ui/uniformTitle/" + this.image + "_alpha.png");
		}
	}

	public static void SetUniformImage(int costumeId, UITexture uiTexture)
	{
		if (uiTexture != null)
		{
			// The texture object is hidden for id 0, an unknown id or an empty image name, and
			// shown only when an image name exists.
			if (costumeId == 0)
			{
				uiTexture.gameObject.SetActive(false);
			}
			else
			{
				UniformData data = UniformData.GetData(costumeId);
				if (data != null && !string.IsNullOrEmpty(data.image))
				{
					uiTexture.gameObject.SetActive(true);
					CommonUtil.SetExtendTexture(uiTexture, data.tex, data.alphaTex, false);
				}
				else
				{
					uiTexture.gameObject.SetActive(false);
				}
			}
		}
	}

	public static void SetUniformImageLobbyBg(int costumeId)
	{
		// Without a matching background name, the current background is left unchanged.
		if (costumeId > 0)
		{
			UniformData data = UniformData.GetData(costumeId);
			if (data != null && !string.IsNullOrEmpty(data.imagebg))
			{
				Global.sceneMgr.EnableBackGround(SCENE_BG.Custom, data.imagebg, true, false);
			}
		}
	}
}
