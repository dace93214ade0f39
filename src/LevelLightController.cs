/*
 * Switches scene lighting between the entries of a LevelLightPreset. Apply copies one entry's
 * lightmap, fog and ambient colour into the global render settings and swaps which objects are
 * shown. It remembers the chosen index so the next switch can hide the previous entry's objects,
 * and so ApplyNext and DisableLights know where they are.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelLightController
{
	private LevelLightPreset preset;
	/// <summary>
	/// Index of the last applied entry. -1 means none yet, so the first Apply hides nothing and
	/// ApplyNext starts at entry 0.
	/// </summary>
	private int curIndex = -1;
	public LevelLightController(LevelLightPreset preset)
	{
		this.preset = preset;
	}
	public LevelLightPreset.Data GetPresetDataAt(int index)
	{
		// Returns null for a missing preset, a missing data array or an index that fails Valid.
		// Apply treats null as failure and changes nothing.
		if(preset == null || preset.data == null)
		{
			return null;
		}
		if(preset.data.Valid(index))
		{
			return preset.data[index];
		}
		return null;
	}


	// 해당 라이팅 적용 시키기
	public bool Apply(int index, bool bake = false)
	{
		LevelLightPreset.Data data = GetPresetDataAt(index);
		if(data == null)
		{
			return false;
		}
		// light map
		if(data.lightmap != null)
		{
			// Replaces all scene lightmaps with one entry whose far map is this texture. An entry
			// without a texture clears the lightmaps.
			LightmapData[] lightmaps = new LightmapData[1];
			lightmaps[0] = new LightmapData();
			lightmaps[0].lightmapFar = data.lightmap;
			LightmapSettings.lightmaps = lightmaps;
		}
		else
		{
			LightmapSettings.lightmaps = null;
		}
		
		// fog
		RenderSettings.fogMode = data.fogMode;
		RenderSettings.fog = data.fogOn;
		RenderSettings.fogColor = data.fog;
		RenderSettings.fogDensity = data.fogDensity;
		RenderSettings.fogStartDistance = data.fogStart;
		RenderSettings.fogEndDistance = data.fogEnd;

		// 주변광
		RenderSettings.ambientLight = bake ? data.bgAmbient : data.ambient;

		// show / hide
		if(preset.data.Valid(curIndex))
		{
			ActivateObject(preset.data[curIndex].visibleList, false);
		}
		ActivateObject(data.visibleList, true);
		ActivateObject(data.invisibleList, false);

		curIndex = index;

		return true;
	}

	public void ApplyNext()
	{
		// Past the last entry Apply fails, so the cycle wraps: with three entries, index 2 steps
		// to 0.
		if(!Apply(curIndex + 1, false))
		{
			Apply(0, false);
		}
		DisableLights();
	}
	
	private void ActivateObject(List<GameObject> list, bool active)
	{
		if(list == null)
		{
			return;
		}
		foreach(GameObject go in list)
		{
			if(go == null)
			{
				continue;
			}
			go.SetActive(active);
		}
	}

	public void DisableLights()
	{
		DisableLights(curIndex);
	}

	/// <summary>
	/// Directional lights that render every layer (mask -1) get that mask minus the OverLight bit.
	/// Every other light's GameObject is destroyed, not just disabled.
	/// </summary>
	private void DisableLights(int index)
	{
		if(!preset.data.Valid(index))
		{
			return;
		}
		LevelLightPreset.Data data = preset.data[index];
		foreach(GameObject go in data.visibleList)
		{
			if(go == null)
			{
				continue;
			}
			Light[] lights = go.GetComponentsInChildren<Light>();
			foreach(Light light in lights)
			{
				if(light == null)
				{
					continue;
				}
				if(light.type == LightType.Directional)
				{
					if(light.cullingMask == -1)
					{
						int mask = ~((1 << NSLayer.OverLight));
						light.cullingMask = mask;
					}
				}
				else
				{
					GameObject.Destroy(light.gameObject);
				}
			}
		}
	}


}
