/*
 * A scroll-list entry for one game mode. OnEnable reads the mode field, gives lockUI a test for
 * whether the mode is open, stores the matching click handler and sets the beta marker. OnClick
 * runs that handler unless the item is marked unActive. Compare orders items so that active ones
 * come before unActive ones, then unlocked before locked, then by enum order.
 */
using UnityEngine;

public class ModeScrollItem : MonoBehaviour {
	public enum Mode { PVP, CHAOTICMULTI, EVENTARENA , ALLIANCE }
	private delegate void OnClickDelegate();

	public Mode mode;
	public LockUI lockUI;
	public bool unActive;
    public GameObject beta;
	private OnClickDelegate onClickDelegate = null;

	/// <summary>
	/// These open tests are static and shared by every item of that mode; the PVP test is built in
	/// OnEnable instead, from the stage id in Global.constant.
	/// </summary>
	private static LockUI.OpenDelegate pveOpen = () => {
		return ServerInfo.PveActive;
	};

	private static LockUI.OpenDelegate eventArenaOpen = () => {
		return Global.me.eventArena.IsOpenEvent();
	};

	private static LockUI.OpenDelegate allianceOpen = () => {
		return Global.me.myAlliance.Has;
	};
	
	private void OnEnable() {
		LockUI.OpenDelegate openDelegate = null;
		// Cleared first so that a mode the switch does not handle keeps no handler from an earlier
		// enable, and OnClick then does nothing.
		onClickDelegate = null;
		switch (mode)
		{
		case Mode.PVP:
			{
				openDelegate = () => {
					return Global.me.stagePlayInfo.IsStageClear(Global.constant.UnlockPVPStageId);
				};
				onClickDelegate = OnClickPvPMode;

                if(beta != null)
                    beta.SetActive(ServerInfo.IsRealtimePVPEnable);
            }break;
		case Mode.CHAOTICMULTI:
			{
				openDelegate = pveOpen;
				onClickDelegate = OnClickChaoticMultiMode;
                if (beta != null)
                    beta.SetActive(false);
			}break;
		case Mode.EVENTARENA:
			{
				openDelegate = eventArenaOpen;
				onClickDelegate = OnClickEventArean;
                if (beta != null)
                    beta.SetActive(Global.me.eventArena.IsOpenEvent(true));
            }break;
		case Mode.ALLIANCE:
			{
				openDelegate = allianceOpen;
				onClickDelegate = OnClickAlliance;
                if (beta != null)
                    beta.SetActive(false);
            }break;
		}
		if (lockUI) {
			lockUI.Init(openDelegate);
		}
	}
	
	/// <summary>
	/// OnClickEventArean names this method as the popup callback on this gameObject, so the lock is
	/// rechecked once that popup is handled.
	/// </summary>
	private void RefreshLock() {
		lockUI.UpdateLock();
	}
	
	/// <summary>
	/// Bools compare with false before true. An active item therefore sorts before an unActive one,
	/// and an unlocked item before a locked one. For example, two active, unlocked PVP and ALLIANCE
	/// items fall through to mode order, and PVP comes first.
	/// </summary>
	public int Compare(ModeScrollItem o) {
		if(unActive != o.unActive)
		{
			return unActive.CompareTo(o.unActive);
		}
		else if(lockUI != null && o.lockUI != null && lockUI.IsLock() != o.lockUI.IsLock())
		{
			return lockUI.IsLock().CompareTo(o.lockUI.IsLock());
		}
		else
		{
			return mode.CompareTo(o.mode);
		}
	}

	public void OnClick() {
		if(unActive)
		{
			return;
		}

		if (onClickDelegate != null) {
			onClickDelegate();
			// The click sound plays here only when UIButton.current is null.
			if (UIButton.current == null)
				Global.audioMgr.PlaySFX("ui_click");
		}
	}

	public void OnClickPvPMode() {
		if (lockUI.IsLock()) {
			StageData.ShowUnlockModeCondition(Global.constant.UnlockPVPStageId, "LB_GAMEMODE_PVP", "UNLOCK_1");
			return;
		}

		Global.sceneMgr.SwitchScene(SCENE.PvPEnemyList, false);
	}

	public void OnClickChaoticMultiMode() {
		var myHeroCount = Global.me.GetTotalHeroCountForVillainSiegeMulti();

		// The tutorial step goes straight to the ready scene, ahead of the hero-count and lock
		// checks.
		if (Global.Tutorial.IsCurrent(TUTORIAL_MAINSTEP.CHAOTIC_MULTI))
		{
			Global.sceneMgr.SwitchScene(SCENE.ChaoticMultiReady, false);
		}
		else if (myHeroCount == 0)
		{
			Global.popup.ShowMultiLimitLevelGrade();
		}
		else if (!lockUI.IsLock())
		{
			Global.sceneMgr.SwitchScene(SCENE.ChaoticMultiReady, false);
		}
		else
		{
			var key = "PVE_LOCK_MSG";
			// If the key is missing, a locked click shows nothing.
			if (Localization.Exists(key))
			{
				Global.popup.ShowOk(Localization.Get(key), null, string.Empty, NGUIText.Alignment.Automatic);
			}
		}
	}

	public void OnClickAlliance() {
		if (lockUI.IsLock()) {
			Global.GetPrefab<JoinAlliancePopup>().Show();
		} else {
			Global.sceneMgr.SwitchScene(SCENE.AllianceWarList, false);
		}
	}

	public void OnClickEventArean() {
		int openCount = Global.me.eventArena.GetOpenCount();
		// With more than one open arena the player picks one in a popup; otherwise Enter decides
		// between the scene and the not-open message.
		if (openCount > 1) {
			EventArenaMatchSelectPopup.Show();
			return;
		}

		if (Global.me.eventArena.Enter()) {
			Global.sceneMgr.SwitchScene(SCENE.EventArenaEnemyList, false);
		} else {
			Global.popup.ShowOk(Localization.Get("EVENTARENA_NO_OPEN"), gameObject, "RefreshLock");
		}
	}
}
