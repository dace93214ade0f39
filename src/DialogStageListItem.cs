/*
 * Shows one dialog stage entry and replays its dialog after the player confirms. OnClick is
 * ignored while the lock marker is active. Otherwise it opens an OK/Cancel popup with this
 * gameObject and the method name ShowDialog; ShowDialog hides the background UI and OnEnd restores
 * it.
 */
using UnityEngine;

public class DialogStageListItem : cUIScrollListBase {
	public UILabel lbStageNumber;
	public UILabel lbStageName;
	public GameObject objLock;

	private DialogLibraryChapter.GroupData data;

	public void Init(DialogLibraryChapter.GroupData _data, ref System.Collections.Generic.List<UIScrollView> views)
	{
		data = _data;
		// A non-zero localKey switches to a localised name looked up as DIALOG_NAME_ plus the key,
		// and blanks the number label.
		if (_data.localKey != 0) {
			if (lbStageNumber)
				lbStageNumber.text = string.Empty;

			if (lbStageName)
				lbStageName.text = Localization.Get("DIALOG_NAME_" + _data.localKey);
		}
		else
		{
			if (lbStageNumber)
				lbStageNumber.text = data.StageNumberTitle;

			if (lbStageName)
				lbStageName.text = data.StageName;
		}

		if (objLock)
			objLock.SetActive(!data.IsUnlock);

		// Registers the scroll views handed in by the chapter row with this cell's drag component,
		// if the cell has one.
		UIDragScrollViewList dragView = GetComponent<UIDragScrollViewList>();
		if (dragView)
		{
			dragView.RegistScrollView(ref views);
		}
	}

	void OnClick()
	{
		if (objLock && objLock.activeSelf)
			return;

		Global.popup.ShowOkCancel(string.Format(Localization.Get("LIBRARY_POPUP"), data.StageNumberTitle, data.StageName), gameObject, "ShowDialog");
	}

	void ShowDialog()
	{
		// Hides the current scene and lobby UI while the dialog plays; it ends closed (even a stage-start one) and OnEnd shows them again.
		EnableBackUI(false);
		Global.dialog.SetData(data.groupId, OnEnd, true);
	}

	void OnEnd()
	{
		EnableBackUI(true);
	}

	void EnableBackUI(bool enable)
	{
		GameObject curScene = Global.sceneMgr.GetCurrentScene();
		if (curScene)
			curScene.SetActive(enable);

		Global.sceneMgr.EnableLobbyBaseUI(enable);
	}
}
