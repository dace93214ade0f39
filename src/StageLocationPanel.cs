/*
 * Shows the current stage's location name for the given number of seconds, then hides it through a
 * delayed Invoke. Stages without data or without a name show nothing.
 */
using UnityEngine;

public class StageLocationPanel : MonoBehaviour
{
	public UILabel desc = null;

	public void Show(float duration)
	{
		StageData stageData = Global.db.GetStageData(LevelPlayData.StageIndex, false);
		if (null == stageData) return;

		string str = stageData.LocationName;
		if (string.IsNullOrEmpty(str))
			return;

		desc.text = str;
        gameObject.SetActive(true);
		Invoke("OnStartAniLabeltEnd", duration);
	}

	public void OnStartAniLabeltEnd()
	{
        gameObject.SetActive(false);
	}
}
