/*
 * Holds an inspector-edited array of lighting entries. On Awake it hands itself to a new
 * LevelLightController stored on the LevelManager instance. If no instance exists, no controller
 * is created.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class LevelLightPreset : MonoBehaviour
{
	[System.Serializable]
	public class Data
	{
		[Tooltip("RenderSettings.fog")]
		public bool fogOn;
		[Tooltip("RenderSettings.fogMode에 설정되는 값")]
		public FogMode fogMode = FogMode.Linear;

		[Tooltip("RenderSettings.fogDensity에 설정되는 값")]
		public float fogDensity = 0.01f;
		[Tooltip("RenderSettings.fogStartDistance에 설정되는 값")]
		public float fogStart = 1f;
		[Tooltip("RenderSettings.fogEndDistance에 설정되는 값")]
		public float fogEnd;

		[Tooltip("RenderSettings.fogColor에 설정되는 값")]
		public Color fog;

		[Tooltip("Light맵 구울때 RenderSettings.ambientLight에 설정되는 값")]
		public Color bgAmbient;	
		[Tooltip("실제 게임에서 RenderSettings.ambientLight에 설정되는 값")]
		public Color ambient;
		
		[Tooltip("LightmapSettings.lightmaps에 설정되는 값")]
		public Texture2D lightmap;
		
		[Tooltip("라이트 선택시 활성화되는 오브젝트 리스트")]
		public List<GameObject> visibleList;
		[Tooltip("라이트 선택시 비활성화되는 오브젝트 리스트")]
		public List<GameObject> invisibleList;

		/// <summary>
		/// Apply does not read the bloom values or customParams.
		/// </summary>
		public float bloomIntensity;
		public float bloomThreshhold;
		public float bloomBlurSize;

		public KeyValue[] customParams;

		[System.Serializable]
		public struct KeyValue
		{
			public string key;
			public string value;
		}
	}

	/// <summary>
	/// Entries are selected by index, and their order sets the order in which ApplyNext cycles.
	/// </summary>
	public Data[] data;
    void Awake()
    {
		if(LevelManager.Instance != null)
		{
			LevelManager.Instance.lightController = new LevelLightController(this);
		}
    }


}
