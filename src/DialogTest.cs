/*
 * Test scene driver that loads the dialog tables and plays one dialog group. On each end callback
 * it stops, replays the same group or moves to the next group, wrapping back to the first.
 */
using UnityEngine;

public class DialogTest : MonoBehaviour
{
	public enum PLAY_MODE
	{
		ONCE,   // 한번만 플레이
		LOOP,   // 반복
		NEXT    // 다른 대화그룹으로 넘어감
	}

	public int groupID;
	public PLAY_MODE playMode;
	public bool autoPlay;

	int idx;

	// Use this for initialization
	void Start ()
	{
		Global.db.LoadDB();
		Global.db.LoadDialogCSV();

		Global.sceneMgr.EnableBackGround(SCENE_BG.Lobby_NotUsed, string.Empty, true, false);

		if(groupID == 0)
		{
			if(Global.db.dialogGroupList.Count > 0)
				groupID = Global.db.dialogGroupList[0].groupId;
		}
		else
		{
			// If no group matches, FindIndex gives -1, so NEXT mode moves on to index 0.
			idx = Global.db.dialogGroupList.FindIndex(d => groupID == d.groupId);
		}

		if(groupID == 0)
			return;

		Global.dialog.isAuto = autoPlay;

		Global.dialog.SetData(groupID, OnEnd);
	}

	void OnEnd()
	{
		switch(playMode)
		{
			case PLAY_MODE.ONCE:
				break;

			case PLAY_MODE.LOOP:
				Global.dialog.SetData(groupID, OnEnd);
				break;

			case PLAY_MODE.NEXT:
				++idx;
				if(Global.db.dialogGroupList.Count <= idx)
					idx = 0;

				groupID = Global.db.dialogGroupList[idx].groupId;
				Global.dialog.SetData(groupID, OnEnd);
				break;
		}
	}

	void LateUpdate()
	{
		// Keeps the dialog's auto flag in step with the inspector toggle on every frame.
		if(Global.dialog.isAuto != autoPlay)
			Global.dialog.SetAuto(autoPlay);
	}
}
