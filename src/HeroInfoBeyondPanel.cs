/*
 * Shows the coin cost and the two materials needed to raise a hero's level cap, checks them on
 * click, and sends the request. Show stores the scene, hero and beyondData that the click handlers
 * use later. OnClickBeyond checks coins and both material counts, then asks for confirmation; the
 * confirm popup calls DoBeyond by name on this object. On success, OnEventBeyondOk switches to the
 * hero result scene and tells it to show the beyond result.
 */
using UnityEngine;

public class HeroInfoBeyondPanel : MonoBehaviour {
	#region Member Variables
	public HeroCard curHeroCard;
	public HeroCard nextHeroCard;
	public EquipSlot materialSlot1;
	public EquipSlot materialSlot2;
	public UILabel materialSlot1Name;
	public UILabel materialSlot2Name;
	public UILabel materialSlot1Count;
	public UILabel materialSlot2Count;
	public UILabel costLabel;
	public UILabel maxLevelLabel;
	public UISprite upSprite;
	
	HeroBeyondData beyondData;
	SceneHeroInfo scene;
	MyHeroInfo myHeroInfo;	
	#endregion

	#region UI Event
	public void Show(SceneHeroInfo scene, MyHeroInfo heroInfo, bool show)
	{
		gameObject.SetActive(show);
		if(false == show)
			return;
		
		Global.audioMgr.PlaySFX("ui_popup");
		
		this.scene = scene;
		myHeroInfo = heroInfo;

		// When the grade is too low or no data is found, the panel stays open with its labels
		// unchanged.
		if(heroInfo.Grade < Global.constant.HERO_BEYOND_AVAILABLE_GRADE)
		{
			return;
		}

		beyondData = Global.db.GetAvailableBeyondData(heroInfo);
		if(null == beyondData)
		{
			return;
		}
		
		maxLevelLabel.text = string.Format(Localization.Get("LB_BEYOND_MAXLEVEL"), beyondData.BeyondMaxLevel);
		// The arrow sprite goes to the right of the label, then the label shifts left by half the
		// combined width so the pair is centred. For a label of 100 and a sprite of 20: sprite x =
		// 110, label x = -60. The halving is integer division, so a width of 121 also gives 60.
		float pos1 = upSprite.width * 0.5f + maxLevelLabel.width;		
		upSprite.transform.SetLocalPositionX(pos1);

		int w = maxLevelLabel.width + upSprite.width;
		float pos2 = w / 2;
		maxLevelLabel.transform.SetLocalPositionX(-pos2);
		
		curHeroCard.SetData(heroInfo, heroInfo.Level, heroInfo.AwakenGrade, false);
		nextHeroCard.SetData(heroInfo, beyondData.BeyondMaxLevel, heroInfo.AwakenGrade, false);
		
		materialSlot1.SetData(beyondData.heroMapId, 0, true, null);
		materialSlot1Count.text = CommonUtil.GetRequiredItemCount(beyondData.heroMapId, beyondData.heroMapCount);
		materialSlot1Name.text = Global.db.GetItemName(beyondData.heroMapId);

		materialSlot2.SetData(beyondData.artefactItemId, 0, true, null);
		materialSlot2Count.text = CommonUtil.GetRequiredItemCount(beyondData.artefactItemId, beyondData.artefactCount);
		materialSlot2Name.text = Global.db.GetItemName(beyondData.artefactItemId);
				
		costLabel.text = CommonUtil.GetRequiredCoin(beyondData.cost);
	}
	
	public void OnClickCancel()
	{
		scene.ShowPanel(HEROINFO_PANEL.Info);
	}
	
	public void OnClickBeyond()
	{
		if(null == beyondData)
			return;
		
		// On a coin shortfall, the popup offers the gold shop through MoveToGoldShop, sent to this
		// object.
		if(beyondData.cost > Global.me.Coin)
		{
			// go coin shop
			Global.popup.ShowOkCancel(Localization.Get("SYS_NOTENOUGH_GOLD"), gameObject, "MoveToGoldShop");
			return;
		}
		
		int curMapCount = Global.me.inventory.GetItemCount(beyondData.heroMapId);
		int curArteCount = Global.me.inventory.GetItemCount(beyondData.artefactItemId);
		if(curMapCount < beyondData.heroMapCount || curArteCount < beyondData.artefactCount)
		{
			Global.popup.ShowOk(Localization.Get("SYS_BEYOND_2"));
			return;
		}
		
		Global.popup.ShowOkCancel(Localization.Get("SYS_16"), gameObject, "DoBeyond");
	}
	
	void DoBeyond()
	{
		// The request carries inventory serial numbers, not item ids.
		long heroMapISN = Global.me.inventory.GetItemISN(beyondData.heroMapId);
		long arteItemISN = Global.me.inventory.GetItemISN(beyondData.artefactItemId);
		
		Global.packetTransfer.Beyond(gameObject, heroMapISN, arteItemISN, myHeroInfo.HeroGroupId);
	}
	#endregion
	
	#region Packet
	/// <summary>
	/// The scene switch comes first. The callback then sends Show with RESULT.Beyond to the scene
	/// that is current.
	/// </summary>
	public void OnEventBeyondOk()
	{		
		Global.sceneMgr.SwitchScene(SCENE.HeroResult, false);		
		Global.sceneMgr.GetCurrentScene((scene) =>
		{
			scene.SendMessage("Show", SceneHeroResult.RESULT.Beyond);
		});
	}
	#endregion
}
