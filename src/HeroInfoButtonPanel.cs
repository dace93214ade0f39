/*
 * Handles the hero info screen buttons for evolution, awakening, deck change, shop and more info.
 * SetData stores the hero, then refreshes button labels, held-material counts and alarm dots. The
 * click handlers read that stored hero to choose between tier level-up, tier evolution, normal
 * evolution, awakening, compose and shop. SetData must run first, since several handlers and the
 * material counts read the stored hero.
 */
using UnityEngine;

public class HeroInfoButtonPanel : MonoBehaviour 
{
	public GameObject evolutionBtn;
	public GameObject awakeningBtn;
	public LockUI evolutionLock;
	public LockUI awakeningLock;

	public GameObject awakenAlarm;
	public GameObject evolutionAlarm;
	
	public UILabel evolveHeroMapCount;
	public UILabel awakenHeroMapCount;

	public HeroMapForEvolution heroMapForEvolution;

	public UILabel rankUpLabel;
	public UILabel shopOrMixLabel;

	private MyHeroInfo myHeroInfo;

	public void SetData(MyHeroInfo _heroInfo)
	{
		myHeroInfo = _heroInfo;

		//EvolutionLock
		if(evolutionBtn != null) evolutionBtn.SetActive(true);
		if(evolutionLock != null) evolutionLock.Init(delegate(){return true;});
		if(awakeningLock != null) awakeningLock.Init(delegate(){return true;});
		if (heroMapForEvolution != null) heroMapForEvolution.SetData(_heroInfo);

		UpdateButtonLabel();
		UpdateMaterialCount();
		UpdateAlarmNoti(_heroInfo);
	}

	void UpdateButtonLabel()
	{
		if(myHeroInfo == null)
			return;

		if (rankUpLabel)
		{
			string key = "BTN_EVOLUTION";
			// Priority runs as follows: tier level-up first, then tier up when tier evolution is
			// possible or a new-tier hero is at max grade, otherwise plain evolution.
			if (myHeroInfo.EnableNewTierLevelup)
			{
				key = "BTN_HERO_TIER_LVUP";
			}
			else if (myHeroInfo.EnableTierEvolution() || (myHeroInfo.IsNewTier && myHeroInfo.IsGradeMax))
			{
				key = "BTN_TIER_UP";
			}
			rankUpLabel.text = Localization.Get(key);
		}
		if (shopOrMixLabel)
		{
			string key = "BTN_SHOP";

			// 조합 가능한 경우, 조합창으로
			if (myHeroInfo.IsNewTier && !myHeroInfo.Data.IsEvolutedTier2)
				key = "BTN_COMPOSE";
			
			shopOrMixLabel.text = Localization.Get(key);
		}
	}

	public void UpdateAlarmNoti(MyHeroInfo heroInfo)
	{
		if(heroInfo == null)
			return;

		HeroList.Desc heroDesc = Global.heroList.GetHeroDesc(heroInfo.HeroGroupId);

		// The awaken alarm needs the hero marked awakenable and the lock open. Each alarm is only
		// toggled when its state actually differs.
		if(awakenAlarm != null) {
			bool newActive = (heroDesc.Awakenable && !awakeningLock.IsLock());

			if(awakenAlarm.activeSelf != newActive) {
				awakenAlarm.SetActive(newActive);
			}
		}

		if (evolutionAlarm != null)
		{
			// The evolution alarm also needs the evolution button shown and either evolution or
			// tier upgrade flagged.
			bool newActive = evolutionBtn.activeSelf
			                 && (heroDesc.Evolution || heroDesc.TierUpgrade)
			                 && !evolutionLock.IsLock();
			
			if (evolutionAlarm.activeSelf != newActive)
			{
				evolutionAlarm.SetActive(newActive);
			}
		}
		
		UpdateMaterialCount();
	}

	public void OnClickUpgrage()
	{
		Global.sceneMgr.SwitchScene(SCENE.EquipUpgrade);
	}

	public void OnClickEvolution()
	{
		if (myHeroInfo == null)
			return;

		// 티어 레벨업
		if (myHeroInfo.EnableNewTierLevelup)
		{
			if (Global.me.inventory.EnableUseExpPosion(myHeroInfo))
				Global.GetPrefab<HeroExpPotionPopup>().Show(myHeroInfo, null);
		}
		// 티어 최대단계 도달했으면
		else if (myHeroInfo.IsNewTier && myHeroInfo.IsGradeMax)
		{
			Global.popup.ShowOk(Localization.Get("TIER_UP_MAX_RANK"));
		}
		// 진화인 경우
		else if (myHeroInfo.EnableTierEvolution())
		{
			Global.sceneMgr.SwitchScene(SCENE.HeroTierEvolution);
		}
		else
		{
			// 진화단계 초과 알림 팝업
			if (myHeroInfo.Grade >= Global.db.GetHeroMaxGradeFromGroupId(myHeroInfo.HeroGroupId))
			{
				Global.popup.ShowOk(Localization.Get("SYS_1"));
				return;
			}

			Global.GetPrefab<HeroInfoEvolutionPanel>().Show(myHeroInfo);
		}
	}

	public void OnChangeDeckOk(string result)
	{
		SwitchHeroManage();
	}

	public void OnClickChageDeck()
	{
		Global.me.joinRequestHeroId = LobbyPreviewManager.PreviewHeroId;
		SwitchHeroManage();
	}

	public void OnClickAwakening()
	{
		// Uses the same limits as the awakening panel: awakening stops at the global max and
		// cannot reach the current grade, so grade 3 with awaken grade 3 is refused here.
		if (myHeroInfo.AwakenGrade >= Global.constant.AwakenLevelMax ||
		    myHeroInfo.Grade <= myHeroInfo.AwakenGrade)
		{
			Global.popup.ShowOk(Localization.Get("SYS_AWAKE_1"));
			return;
		}

		Global.GetPrefab<HeroInfoAwakeningPanel>().Show(myHeroInfo);
	}

	public void OnClickShop()
	{
		// 조합 필요한 경우
		if (myHeroInfo != null && myHeroInfo.IsNewTier && !myHeroInfo.Data.IsEvolutedTier2)
		{
			HeroData nextGradeData = myHeroInfo.nextGradeData;
			// 0 is passed when there is no next grade data.
			int mixHeroMapId = nextGradeData != null ? nextGradeData.heroMapId : 0;
			NewTierMaterialMixPopup.Show(mixHeroMapId);
			return;
		}
		
		ShopViewController.Arg.type = SHOP_TYPE.LOBBY;
		ShopViewController.Arg.category = SHOP_CATEGORY.GACHA;
		Global.sceneMgr.SwitchScene(SCENE.Shop);
	}

	public void OnClickMoreInfo()
	{
		MoreInfoPopup.Show(myHeroInfo, null);
	}

	void SwitchHeroManage()
	{
		// When the stack check for the lobby passes, hero manage is added before returning to the
		// previous scene.
		if (Global.sceneMgr.IsPrevSceneWithStack(SCENE.Lobby))
			Global.sceneMgr.AddScene(SCENE.HeroManage);

		Global.sceneMgr.SwitchToPrevScene(true);
	}

	public void TutorialOpenButtonDelay()
	{
		evolutionLock.UnLock();
		awakeningLock.UnLock();
	}

	// 소지개수
	void UpdateMaterialCount()
	{
		// 진화재료 소지 개수.
		if (evolveHeroMapCount != null)
		{
			// Shown only below the group's max grade. The text compares held maps with the amount
			// required by the next grade's hero data, for example "4 / 10".
			evolveHeroMapCount.gameObject.SetActive(myHeroInfo.Grade < Global.db.GetHeroMaxGradeFromGroupId(myHeroInfo.HeroGroupId));
			if (evolveHeroMapCount.gameObject.activeSelf)
			{
				HeroData heroData = Global.db.FindHeroData(myHeroInfo.HeroGroupId, myHeroInfo.Grade + 1, 0, myHeroInfo.TierGrade);
				if (heroData != null)
				{
					evolveHeroMapCount.text = string.Format("{0} / {1}", Global.me.inventory.GetItemCount(heroData.heroMapId), heroData.heroMapCount);
				}
			}
		}

		// 각성 재료 소지 개수.
		if (awakenHeroMapCount != null)
		{
			// Shown only while awaken grade is below grade; it compares held awakening items with
			// the count required for the next awaken step.
			awakenHeroMapCount.gameObject.SetActive(myHeroInfo.AwakenGrade < myHeroInfo.Grade);
			if (awakenHeroMapCount.gameObject.activeSelf)
			{
				HeroAwakeData heroAwakeData = Global.db.GetHeroAwakenData(myHeroInfo.HeroGroupId, myHeroInfo.AwakenGrade + 1);
				if (heroAwakeData != null)
				{
					awakenHeroMapCount.text = string.Format("{0} / {1}", Global.me.inventory.GetItemCount(heroAwakeData.awakeningItemId), heroAwakeData.awakeningItemCount);
				}
			}
		}
	}
}
