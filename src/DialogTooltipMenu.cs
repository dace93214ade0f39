using UnityEngine;
using System.Collections.Generic;

public class DialogTooltipMenu : MonoBehaviour {
	public UISprite spriteBack;
	public int cellHeight = 60;
	public int addHeight = 20;
	public UICamera cachedCamera;
	public List<GameObject> touchObjects = new List<GameObject>();
	List<DialogTooltipListItem> listItems = new List<DialogTooltipListItem>();
	int stageId;
	bool isDialog;
	StageData stageData_ = null;
	StageData stageData {
		get {
			if(stageData_ == null) {
				if(stageId == 0) {
					stageId = LevelPlayData.StageIndex;
				}
				stageData_ = Global.db.GetStageData(stageId, false);
			}else if(stageData_.stageId != stageId) {
				stageData_ = Global.db.GetStageData(stageId, false);
			}
			return stageData_;
		}
	}
	

	void GetTooltipListItems() {
		if(listItems.Count == 0) {
			DialogTooltipListItem[] items = GetComponentsInChildren<DialogTooltipListItem>(true);
			for(int i = 0; i < items.Length; i++) {
				this.listItems.Add(items[i]);
				this.touchObjects.Add(items[i].gameObject);
			}
		}
	}

	public void Init() {
		Hide();
	}

	public void Toggle() {
		if(gameObject.activeSelf) {
			Hide();
		} else {
			Show();
		}
	}

	void Hide() {
		gameObject.SetActive(false);
	}

	static System.Comparison<DialogGroupData> bef = delegate(DialogGroupData d1, DialogGroupData d2) {
		if(d1.Priority < d2.Priority) {
			return 1;
		}else if(d1.Priority > d2.Priority) {
			return -1;
		}
		return 0;
	};
	void Show() {
		GetTooltipListItems();
		if(stageId != LevelPlayData.StageIndex) {
			stageId = LevelPlayData.StageIndex;
			List<DialogGroupData> ret = new List<DialogGroupData>();
			Global.db.GetDialogGroupList(stageId, ref ret);
			int count = ret.Count;
			isDialog = ret.Count > 0;
			ret.Sort(bef);
			for(int i = 0; i < listItems.Count; i++) {
				bool isActive = (count > i);
				listItems[i].gameObject.SetActive(isActive);
				if(isActive) {
					var ii = count-1-i;
					var dialog = ret[ii];
					listItems[i].Init(dialog.groupId, string.Format(Localization.Get("DIALOGUE_BTN"), ii+1), DialogLibraryChapter.IsUnlock(stageData.stageId, dialog.groupId, stageData));
				}
			}
			spriteBack.height = this.cellHeight  * count + this.addHeight;
		}
		if(isDialog) {
			gameObject.SetActive(true);
		}
	}

	void Update() {
		if(CommonUtil.IsBackKeyPressed(gameObject, false)
#if UNITY_EDITOR
			|| Input.GetKeyDown(KeyCode.Escape)
#endif
		) {
			Hide();
		}else if(cachedCamera.IsCollisionEnabled() && Input.GetMouseButtonDown(0) && cachedCamera.gameObject.activeSelf) {
			if(UICamera.Raycast(Input.mousePosition)) {
				for(int i = 0; i < touchObjects.Count; i++) {
					if(touchObjects[i] == UICamera.hoveredObject) { return; }
				}
			}
			Hide();
		}
	}
}
