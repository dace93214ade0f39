/*
 * Maps image keys to a region of a packed texture; the table is read once from IMAGE_PACK.csv on
 * first access to Instance. Stage and mission overloads work out a key and pass it to
 * SetTexture(string). That method loads path + file + ".png" from the asset bundles and sets the
 * texture's uvRect to the stored rectangle.
 */
using System.Collections.Generic;
using UnityEngine;


public class ImagePackManager
{
	public class ImageData
	{
		public string file;

		public string alpha;

		public string path;

		/// <summary>
		/// Region of the packed texture, assigned straight to UITexture.uvRect.
		/// </summary>
		public Rect rt;
	}

	private static ImagePackManager instance;

	private Dictionary<string, ImagePackManager.ImageData> table = new Dictionary<string, ImagePackManager.ImageData>();

	public static ImagePackManager Instance
	{
		get
		{
			if (ImagePackManager.instance == null)
			{
				ImagePackManager.instance = new ImagePackManager();
				ImagePackManager.instance.LoadCSV();
			}
			return ImagePackManager.instance;
		}
	}

	public void SetTexture(UITexture tex, StageData data, bool grayScale = false)
	{
		if (data == null)
		{
			Debug.LogError("stage data null!", LogFilter.SYSTEM);
			// A null stage falls back to stage 10101 so a texture is still shown.
			data = Global.db.GetStageData(10101, false);
		}
		string textureFile = this.GetTextureFile(data);
		this.SetTexture(tex, textureFile, grayScale);
	}

	public string GetTextureFile(StageData data)
	{
		// A pack entry named after the stage id wins over any name derived below.
		string key = $"StageImage{data.stageId}";
		if (this.table.ContainsKey(key))
		{
			return key;
		}
		string textureFile;
		if (data.stageType == STAGE_TYPE.SpecialMission)
		{
			// For example, chapter 7 gives "Special07".
			textureFile = $"Special{data.chapter:D2}";
		}
		else if (data.stageType == STAGE_TYPE.VillainSiege)
		{
			if (string.IsNullOrEmpty(data.image) || data.image.Length <= 1)
			{
				// step is clamped to 1..4 to index imageNumbers. The variant is one plus the
				// number of earlier chapters whose chaotic step today matches this step, clamped
				// to 1..3. Example: step 2 with one earlier matching chapter gives
				// "VillainSiege17_2".
				int step = Mathf.Clamp(data.step, 1, 4);
				int variant = 1;
				int[] imageNumbers = new int[]
				{
					21,
					17,
					44,
					48
				};
				for (int i = 1; i < data.chapter; i++)
				{
					if (Global.db.GetChaoticStep(Global.me.day, i) == data.step)
					{
						variant++;
					}
				}
				variant = Mathf.Clamp(variant, 1, 3);
				textureFile = $"VillainSiege{imageNumbers[step - 1]}_{variant}";
			}
			else
			{
				textureFile = data.image;
			}
		}
		else if (data.stageType == STAGE_TYPE.EventStage)
		{
			textureFile = $"Event{data.chapter:D2}{data.step:D2}";
		}
		else if (data.isBonus)
		{
			// Bonus stages use only the step; for example, step 3 gives "Chapter0301_Bonus".
			textureFile = $"Chapter{data.step:D2}{1:D2}_Bonus";
		}
		else
		{
			int chapter = data.chapter;
			if (data.stageType == STAGE_TYPE.DailyMission)
			{
				// Example: a daily mission in chapter 2, step 5 gives "Chapter3205".
				chapter += 30;
			}
			else if (data.stageType == STAGE_TYPE.Tutorial)
			{
				chapter += 80;
			}
			textureFile = $"Chapter{chapter:D2}{data.step:D2}";
		}
		return textureFile;
	}

	public void SetTexture(UITexture tex, DimensionShiftingMissionData data, bool grayScale = false)
	{
		if (data == null)
		{
			Debug.LogError("DimensionShiftingData data null!", LogFilter.SYSTEM);
			return;
		}
		if (this.table.ContainsKey(data.textureName))
		{
			this.SetTexture(tex, data.textureName, grayScale);
			return;
		}
	}

	public void SetTexture(UITexture tex, string file, bool grayScale = false)
	{
		ImagePackManager.ImageData imageData = null;
		if (this.table.ContainsKey(file))
		{
			imageData = this.table[file];
		}
		// Unknown keys return without touching tex.
		if (imageData == null)
		{
			return;
		}
		Texture texture = AssetBundleLoader.Load<Texture>(imageData.path + imageData.file + ".png");
		CommonUtil.SetGreyscaleTexture(tex, texture, grayScale);
		tex.uvRect = imageData.rt;
	}

	public void SetExtendTexture(UITexture tex, string file)
	{
		ImagePackManager.ImageData imageData = null;
		if (this.table.ContainsKey(file))
		{
			imageData = this.table[file];
		}
		if (imageData == null)
		{
			return;
		}
		Texture texture = AssetBundleLoader.Load<Texture>(imageData.path + imageData.file + ".png");
		// Works like SetTexture but also loads a separate alpha image from the same path, and
		// applies no greyscale.
		Texture alphaTexture = AssetBundleLoader.Load<Texture>(imageData.path + imageData.alpha + ".png");
		CommonUtil.SetExtendTexture(tex, texture, alphaTexture, false);
		tex.uvRect = imageData.rt;
	}

	private void LoadCSV()
	{
		CSVReadValue csvvalue = new CSVReadValue();
		CSVLoader csvloader = new CSVLoader();
		if (!csvloader.Load(ref csvvalue, "text/data/IMAGE_PACK.csv"))
		{
			return;
		}
		while (!csvvalue.IsEOF())
		{
			// Columns are read in this order: key, file, alpha, path, then rect x, y, width and
			// height. A repeated key makes Dictionary.Add throw. If the CSV fails to load, the
			// table stays empty and every lookup finds nothing.
			int index = 0;
			string key = csvvalue.GetValue(index, false);
			ImagePackManager.ImageData imageData = new ImagePackManager.ImageData();
			imageData.file = csvvalue.GetValue(++index, false);
			imageData.alpha = csvvalue.GetValue(++index, false);
			imageData.path = csvvalue.GetValue(++index, false);
			imageData.rt.x = csvvalue.GetFloat(++index);
			imageData.rt.y = csvvalue.GetFloat(++index);
			imageData.rt.width = csvvalue.GetFloat(++index);
			imageData.rt.height = csvvalue.GetFloat(++index);
			this.table.Add(key, imageData);
			csvvalue.MoveNext();
		}
	}
}
