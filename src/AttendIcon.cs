/*
 * Shows the attendance marker while weekly or new-return attendance is enabled. It checks again on
 * enable and whenever either data event fires, and the listeners call Refresh by its name.
 */
using UnityEngine;

public class AttendIcon : MonoBehaviour
{
	public GameObject eventObj;

	void OnEnable()
	{
		Refresh();
	}

	void Start()
	{
		Global.Event.addEventListener(CUSTOM_EVENT.RENEW_DATA_UPDATED, gameObject, "Refresh", 9999999);
		Global.Event.addEventListener(CUSTOM_EVENT.ATTENDANCE_DATA_REFRESH, gameObject, "Refresh", 9999999);
	}

	void Refresh()
	{
		eventObj.SetActive(Global.me.attendance.enableAttendWeekly || Global.me.attendance.enableAttendNewReturn);
	}
}
