/*
 * Builds the costume strip on the hero info screen. SetData lists the hero data of the hero's
 * group at its grade and tier, keeps costume entries only when they are visible, and marks the
 * current hero as selected. Clicking a costume stores its id, updates the selection marks and sets
 * a one-time preview id on the event target's behalf; OnHide does the same with the original hero.
 * The room button opens the costume room for the clicked hero when more than one entry exists,
 * otherwise the general costume scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeroInfoCostumeSlotList : MonoBehaviour {
	public UIReuseScrollView viewCostume;
	public UIButton btnCostumeRoom;

	GameObject eventTarget;
	int clickedHeroId = 0;
	bool hasCostume = false;

	int originHeroId = 0;

	public void OnHide() {
		SendMessageReloadPreviewHero(originHeroId);
	}

	public void SetData(MyHeroInfo heroInfo, GameObject _eventTarget) {
		// On missing view or data the strip is left as it was, and the room button does nothing
		// because clickedHeroId is zero.
		if(null == viewCostume || heroInfo == null ||heroInfo.Data == null) {
			hasCostume = false;
			clickedHeroId = 0;
			return;
		}
		eventTarget = _eventTarget;
		clickedHeroId = heroInfo.HeroId;
		originHeroId = heroInfo.HeroId;

		hasCostume = false;

		int grade = heroInfo.Grade;
		List<HeroData> heroDataList = Global.db.GetAllHeroDataListByGroupId( heroInfo.Data.HeroGroupId, grade, heroInfo.TierGrade);
		if(heroDataList == null || heroDataList.Count <=0) {
			viewCostume.gameObject.SetActive(false);
			return;
		}

		List<HeroData> costumeHeroDataList = new List<HeroData>();

		for( int i = 0 ; i < heroDataList.Count ; ++i ) {
			int costumeId = heroDataList[i].costumeId;
			// Entries with no costume id are kept as they are; costumed ones are kept only if
			// visible.
			if(costumeId > 0) {
				if(CostumeData.CanVisible(heroDataList[i].groupId, costumeId))
					costumeHeroDataList.Add(heroDataList[i]);
			}else {
				costumeHeroDataList.Add(heroDataList[i]);
			}
		}
		
		if(costumeHeroDataList.Count > 1)  hasCostume = true;

		viewCostume.Init(costumeHeroDataList.Count, (item, index) => {
			var content = item.GetContent<CostumeListScrollItem>();
			var heroData = costumeHeroDataList[index];

			// Ids are compared with grade removed, so the same costume matches at any grade.
			var selected = (heroInfo != null) ? HeroData.IsEqualWithRemovedGrade(heroData.heroId, clickedHeroId) : false;
			content.SetData(costumeHeroDataList[index], selected, OnDelegateClickkCostume);
		});
        
    }

	public void OnClickCostumeRoom() {
		if(clickedHeroId > 0 ) {
			if(hasCostume) {
				Global.sceneMgr.SwitchSceneWithOption(SCENE.HeroCostumeRoom, clickedHeroId);
			} else {
				Global.sceneMgr.SwitchScene(SCENE.HeroCostume);
			}

		}
	}

	public void OnDelegateClickkCostume(int _clickedHeroId) {
		clickedHeroId = _clickedHeroId;
		var contents = viewCostume.gameObject.GetComponentsInChildren<CostumeListScrollItem>();

		if(contents != null) {
			for(int i = 0 ; i < contents.Length ; ++i) {
				// Only rows that already exist are re-marked here; rows built later read
				// clickedHeroId in the Init callback.
				contents[i].SetSelected(contents[i].HeroId == clickedHeroId);
			}
		}

		SendMessageReloadPreviewHero(clickedHeroId);
	}

	void SendMessageReloadPreviewHero(int heroId) {
		if (eventTarget != null)
		{
			// The one-time preview id is set before the message so the receiver can read it; with
			// no event target nothing happens.
			LobbyPreviewManager.PreviewHeroIdOnce = heroId; 
			eventTarget.SendMessage("OnEvent_ReloadPreviewHero");
		}
	}
}
