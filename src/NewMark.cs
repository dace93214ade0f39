using UnityEngine;

/// <summary>
/// "New" badge on a mission tab or button: shown while a mission of its category waits for its
/// reward. It refreshes when enabled and whenever the mission data reports NEW_MARK_CHANGED.
/// </summary>
public class NewMark : MonoBehaviour
{
	public MISSION_CATEGORY missionCategory;
	public GameObject mark;

	/// <summary>A mark with no category is never new.</summary>
	public bool IsNew()
	{
		return missionCategory != MISSION_CATEGORY.NONE && Global.me.IsExistAchiveMission((int)missionCategory);
	}

	public void UpdateMark()
	{
		mark.SetActive(IsNew());
	}

	void OnEnable()
	{
		Global.Event.addEventListener(CUSTOM_EVENT.NEW_MARK_CHANGED, gameObject, "UpdateMark");
		UpdateMark();
	}

	void OnDisable()
	{
		if (!Global.isQuit)
			Global.Event.removeEventListener(CUSTOM_EVENT.NEW_MARK_CHANGED, gameObject);
	}
}
