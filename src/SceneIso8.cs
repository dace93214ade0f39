/*
 * Runs the ISO8 screen. It switches between manage, sell and set tabs by showing the matching
 * panels and the shared item list, and it applies equip results parsed from a JSON string to the
 * preview hero and the panels. The tab to open is stored in nextTab, which Show reads and Hide
 * sets for the next visit. OnClickEquip keeps equip mode and Global.me.TargetItemISN in step.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneIso8 : SceneBase<SceneIso8>
{
	public enum TAB
	{
		MANAGE = 0,
		SELL,
		SET
	}
	
	public ISO8Popup cameraPopup;
	public PanelISO8Equipped panelEquipped;
	public PanelISO8List panelItemList;
	public PanelISO8Sell panelSell;
	public PanelISO8Set panelSet;
	public PanelISO8EquippedSet setSlot;
	
	public UITexture textureHero;
	public GameObject newTier;
	
	TAB curTab;
	TAB nextTab;
	
	public List<UIToggle> toggleList = new List<UIToggle>();
	
	void Awake()
	{
		AddScene(SCENE.ISO8);
		Global.Event.addEventListener(CUSTOM_EVENT.ITEM_CHANGED, gameObject, "OnEventItemChanged", 9999999);
	}
	
	override public void Show(bool isBack, object opt)
	{
		if( opt != null )
			SetNextPanel((TAB)opt);
		
		// Clears any target item left from an earlier visit before the tab is built.
		Global.me.TargetItemISN = 0;
		ChangeTab(nextTab);
		
		MyHeroInfo hero = Global.lobbyPreviewMgr.GetPreviewHeroInfo();
		if (hero != null)
		{
			CommonUtil.SetCharacterTexture(textureHero, hero.Data, false);
						
			if (newTier)
				newTier.SetActive(hero.IsNewTier);
		}
		
		base.Show(isBack, opt);
		// While the tutorial is showing, the screen is forced back to the manage tab.
		if( Global.Tutorial.Show(SCENE.ISO8) && nextTab != TAB.MANAGE )
		{
			SetNextPanel(TAB.MANAGE);
			ChangeTab(nextTab);
		}
		
		for(int i = 0; i < toggleList.Count; i++)
		{
			// Toggle order must follow the TAB values: index 0 is manage, 1 is sell and 2 is set.
			toggleList[i].SetState(i == (int)curTab);
		}
	}
	
	override public void Hide(bool isBack)
	{
		// If the auto-set popup is open, the next Show reopens the set tab. Otherwise it reopens
		// manage and the toggles are reset.
		if( ISOAutoSetChangePopup.IsShow() )
		{
			nextTab = TAB.SET;
		}
		else 
		{
			nextTab = TAB.MANAGE;
			CommonUtil.ResetToggles(gameObject);
		}
		
		base.Hide(isBack);
	}

	void OnEnable()
	{
		if (cameraPopup != null)
			cameraPopup.Hide();	
	}

	#region event

	public void OnEquipIso(string strResult)
	{
		LitJson.JsonReader reader = new LitJson.JsonReader(strResult);
		bool del = false;
		long delIsn = 0;
		int slot = 0;
		// Defaults apply when a field is absent: slot 0 and deck 1. The removed item number counts
		// only when del is true.
		int isoDeckNo = 1;
		
		while (reader.Read())
		{
			if (reader.Token == LitJson.JsonToken.PropertyName)
			{
				string property = JsonUtil.GetPropertyName(reader);
				
				if (property.Equals("del"))
				{
					del = JsonUtil.GetValueBoolean(reader);
				}
				else if (property.Equals("isn"))
				{
					delIsn = JsonUtil.GetValueLong(reader);
				}else if(property.Equals("slot")){
					slot = JsonUtil.GetValueInt(reader);
				}
				else if (property.Equals("isoDeckNo"))
				{
					isoDeckNo = JsonUtil.GetValueInt(reader);
				}
			}
		}
		
		long isoDelIsn = del ? delIsn : 0;
		
		var hero = Global.lobbyPreviewMgr.GetPreviewHeroInfo();
		// The equipped item is Global.me.TargetItemISN, chosen earlier, and not a field of the
		// JSON.
		hero.EquipIso(isoDeckNo, slot, Global.me.TargetItemISN, isoDelIsn);
		panelEquipped.ChangeSlot(slot, Global.me.TargetItemISN);
		panelItemList.RemoveSlot(Global.me.TargetItemISN);
	}
	
	void OnEventItemChanged(CustomEvent evt)
	{
		string eventType = string.Empty;

		if (evt.arguments["eventtype"] != null)
			eventType = (string)evt.arguments["eventtype"];

		switch (eventType)
		{
		case "remove":
			List<MyItem> dels = (List<MyItem>)(evt.arguments["dels"]);
			panelItemList.RemoveSlot(dels);
			break;
		case "changeISOSet":
			setSlot.OnChangeSetID();
			break;
		}
	}
	#endregion

	#region UI Events
	
	public void OnClickTapButton1()
	{
		ChangeTab(TAB.MANAGE);
	}
	
	public void OnClickTapButton2()
	{
		ChangeTab(TAB.SELL);
	}
	
	public void OnClickTabButton3()
	{
		ChangeTab(TAB.SET);
	}

	void ChangeTab(TAB tab)
	{
		OnClickEquip(false);
		
		switch( tab )
		{
		case TAB.SELL:
			panelItemList.OnClickSell();
			break;
		case TAB.SET:
			setSlot.Init();
			panelSet.Init();
			break;
		case TAB.MANAGE:
			panelEquipped.Init();
			break;
		}

		// curTab still holds the previous tab here, so leaving the sell tab cancels its selection.
		if( curTab == TAB.SELL && tab != TAB.SELL )
			panelItemList.OnClickSellCancel();

		panelEquipped.gameObject.SetActive(tab == TAB.MANAGE);
		panelSell.gameObject.SetActive(tab == TAB.SELL);
		panelSet.gameObject.SetActive(tab == TAB.SET);
		setSlot.gameObject.SetActive(tab == TAB.SET);
			
		if( tab != TAB.SET )
		{
			// A list that is already visible reselects its tab. A hidden list is only activated.
			if( panelItemList.gameObject.activeSelf )
				panelItemList.AutoSelectTab();
			else
				panelItemList.gameObject.SetActive(true);
		}
		else
		{
			panelItemList.gameObject.SetActive(false);
		}
			
		curTab = tab;
	}

	public void OnClickEquip(bool on)
	{
		// When equip mode can't be set, the target is cleared whatever the value of on.
		if( panelEquipped.EquipMode( on ) )
		{
			panelItemList.ChangeEquipMode(on);
			if( !on ) Global.me.TargetItemISN = 0;
		}
		else
		{
			Global.me.TargetItemISN = 0;
		}
	}
	#endregion
	
	public void SetNextPanel(TAB tab)
	{
		nextTab = tab;
	}

	public bool IsEquipMode()
	{
		return panelEquipped.IsEquipMode();
	}

	void OnDisable()
	{
		if( panelItemList != null )
		{
			panelItemList.UnselectTab();
			panelItemList.gameObject.SetActive(false);
		}
	}
	
	public static void GoSceneWithTab(TAB tabType)
	{
		Global.sceneMgr.SwitchSceneWithOption(SCENE.ISO8, tabType);
	}
}
