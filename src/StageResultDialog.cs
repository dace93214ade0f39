/*
 * Plays a stage-clear dialog, when one is set up and enabled for the current stage, before leaving
 * the finished stage. When the dialog plays, the chosen end event is held in the dialog's
 * completion callback, and OnEndDialogStageClear turns it into a scene change or a raid action.
 * With no such dialog, nothing happens and false is returned. GotoMission sends the player to the
 * lobby or StageReady, unless the target stage's remain check fails.
 */
using UnityEngine;

public static class StageResultDialog
{
	public enum EventType
	{
		StageRetry,
		StageNextMission,
		StageExit,
		HiddenStage,
		Alliance,
		RaidRetry,
		RaidExit
	}

	public static bool ProcessDialogEventStageClear(EventType endEvent)
	{
		DialogGroupData dialogGroupData = Global.db.GetDialogGroupData(LevelPlayData.StageIndex, DIALOG_POINT.STAGE_CLEAR);
		if (dialogGroupData != null && dialogGroupData.IsEnable())
		{
			CharacterController[] characters = LevelManager.Instance.UnitGroup.GetComponentsInChildren<CharacterController>();
			for (int i = 0; i < characters.Length; i++)
			{
				Transform[] descendants = characters[i].gameObject.GetComponentsInChildren<Transform>();
				for (int j = 0; j < descendants.Length; j++)
				{
					// Hides every descendant of each character except the character's root object
					// and any object that carries an AudioListener, so the listener stays active
					// while the models disappear.
					if (!(descendants[j].gameObject == characters[i].gameObject) && !(descendants[j].GetComponent<AudioListener>() != null))
					{
						descendants[j].gameObject.SetActive(false);
					}
				}
			}
			LevelUIManager.Instance.SetActiveHUD(false);
			PlayerTargetCamera.Instance.EnableMainCamera();
			Global.dialog.SetData(dialogGroupData.groupId, delegate
			{
				OnEndDialogStageClear(endEvent);
			});
			return true;
		}
		return false;
	}

	public static bool IsDialogEvent(DIALOG_POINT point)
	{
		DialogGroupData dialogGroupData = Global.db.GetDialogGroupData(LevelPlayData.StageIndex, point);
		// Data counts only if it is flagged replay or the stage has been cleared at most once. A
		// pending mission notice also counts, even when no dialog data exists.
		if (dialogGroupData != null && (dialogGroupData.replay || Global.me.stagePlayInfo.GetStageClearCount(LevelPlayData.StageIndex) <= 1))
		{
			return true;
		}
		if (Global.me.HasMissionNotice())
		{
			return true;
		}
		return false;
	}

	private static void OnEndDialogStageClear(EventType endEvent)
	{
		switch (endEvent)
		{
		case EventType.StageRetry:
			// On retry, a stage-out dialog sends the player to StageReady without touching
			// StageIndex; otherwise GotoMission runs its lobby and hidden-stage checks on the same
			// index.
			if (IsDialogEvent(DIALOG_POINT.STAGE_OUT))
			{
				LevelManager.Instance.ExitGame(SCENE.StageReady, 0.5f);
			}
			else
			{
				GotoMission(LevelPlayData.StageIndex);
			}
			break;
		case EventType.StageNextMission:
		{
			int nextStageIndex = Global.db.GetNextStageIndex(LevelPlayData.StageIndex);
			GotoMission(nextStageIndex);
			break;
		}
		case EventType.StageExit:
			LevelManager.Instance.ExitGame(SCENE.Lobby, 0.5f);
			break;
		case EventType.HiddenStage:
			LevelManager.Instance.ExitGame(SCENE.HiddenStage, 0.5f);
			break;
		case EventType.Alliance:
			LevelManager.Instance.ExitGame(SCENE.Alliance, 0.5f);
			break;
		case EventType.RaidRetry:
			PanelRaidLevelResult.RetryGame();
			break;
		case EventType.RaidExit:
			PanelRaidLevelResult.ExitGame();
			break;
		}
	}

	private static void GotoMission(int stageIndex)
	{
		if (LevelManager.Instance.IsForceLobby())
		{
			LevelManager.Instance.ExitGame(SCENE.Lobby, 0.5f);
			return;
		}
		MyHiddenStageData.EnableResult remainResult = Global.me.hiddenStage.GetRemainResult(stageIndex);
		// A nonzero EnableResult blocks the move and shows an error popup, passing LevelManager's
		// object and "GoToLobby", instead of exiting.
		if (remainResult != 0)
		{
			Global.me.hiddenStage.ShowErrorPopupByEnableResult(remainResult, LevelManager.Instance.gameObject, "GoToLobby");
		}
		else
		{
			// StageIndex is written only on this path, so a blocked stage leaves it unchanged.
			LevelPlayData.StageIndex = stageIndex;
			LevelManager.Instance.ExitGame(SCENE.StageReady, 0.5f);
		}
	}
}
