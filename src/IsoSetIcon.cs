/*
 * On each enable, shows the icon only when the lobby preview hero reports an iso set for this item
 * type. It shows nothing when there is no preview hero.
 */
using UnityEngine;

public class IsoSetIcon : MonoBehaviour {

	public ITEM_TYPE type;
	public GameObject icon;

	void OnEnable() {
		icon.SetActive(IsSet());
	}

	bool IsSet() {
		var info = Global.lobbyPreviewMgr.GetPreviewHeroInfo();
		if(info == null) {
			return false;
		}

		return info.IsIsoSet(type);
	}

}
