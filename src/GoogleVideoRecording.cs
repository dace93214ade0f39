/*
 * Creates a recording watermark under this object when first needed and refreshes it, but only
 * while the game-center recording feature reports it is enabled.
 */
using UnityEngine;
public class GoogleVideoRecording : MonoBehaviour
{
	[HideInInspector]
	public GoogleVideoRecordingWaterMark objWarterMark;
	
	public void UpdateWaterMark(bool delay = false)
	{
		if (!Plugins.GameCenter.IsRecordEnable())
		{
			return;
		}

		if (objWarterMark == null)
		{
			string preafabName = "ui/GoogleVideoRecording.prefab";
			GameObject uiObject = AssetBundleLoader.Load<GameObject>(preafabName);
			if (null == uiObject)
			{
				Debug.LogError("[E] GoogleVideoRecording : prefab doesn't exist (" + preafabName + ")", LogFilter.SYSTEM);
				return;
			}

			GameObject uiObj = NGUITools.AddChild(gameObject, uiObject);
			if (null != uiObj)
			{
				objWarterMark = uiObj.GetComponent<GoogleVideoRecordingWaterMark>();
				// NGUITools.SetLayer moves the created watermark and its children to layer 23.
				NGUITools.SetLayer(objWarterMark.gameObject, 23);
			}
		}

		if (objWarterMark != null)
		{
			// Invoke finds the method by its name string, so renaming UpdateWaterMarkImage
			// silently breaks the delayed path.
			if (delay)
				Invoke("UpdateWaterMarkImage", 1.0f);
			else 
				UpdateWaterMarkImage();
		}
	}
	
	void UpdateWaterMarkImage()
	{
		objWarterMark.UpdateWaterMark();
	}
}
