/*
 * Lists one dialog group as a text entry whose colour and button state follow its unlock flag.
 * Clicking an unlocked entry hides the scene and lobby UI and plays the dialog, and OnEnd restores
 * that UI.
 */
using UnityEngine;

public class DialogTooltipListItem : MonoBehaviour {
	public UILabel lbText;

	public int groupId;
	private bool isUnlock;
	public Color activeColor = Color.white;
	public Color lockColor = Color.gray;

	public void Init(int groupId, string text, bool isUnlock)
	{
		this.groupId = groupId;
		this.isUnlock = isUnlock;

		if(lbText)
		{
			lbText.text = text;
			lbText.color = (isUnlock) ? activeColor : lockColor;
		}

		UIButton uiBtn = GetComponent<UIButton>();
		if(uiBtn)
		{
			uiBtn.isEnabled = isUnlock;
		}
	}
	
	void OnClick()
	{
		// Guards clicks even when there is no UIButton to disable.
		if (!isUnlock)
			return;
		
		EnableBackUI(false);
		Global.dialog.SetData(groupId, OnEnd);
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
