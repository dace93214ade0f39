/*
 * Shows a hero's ISO8 deck buttons and handles switching and unlocking decks.
 * ISO8DeckChanger.Begin and End bracket the time a hero group and its current deck are shown.
 * SetData and the enable and disable handlers keep every Begin paired with an End. Switching only
 * changes iso8DeckCurrentNo and broadcasts ISO8_DECK_CHANGED. Unlocking asks for a cash
 * confirmation, calls the server, and applies the parsed reply in UnlockIsoDeckOK.
 */
using UnityEngine;
using LitJson;

public class ISO8DeckPanel : MonoBehaviour {
	MyHeroInfo info_;
	public ISO8DeckButton[] buttons;

	void OnEnable(){
		if(info_!=null)
			ISO8DeckChanger.Begin(info_.HeroGroupId, info_.iso8DeckCurrentNo);
	}

	void OnDisable(){
		if(info_!=null)
			ISO8DeckChanger.End(info_.HeroGroupId, info_.iso8DeckCurrentNo);
	}

	public void SetData(MyHeroInfo info){
		// A new hero group ends the session of the previous group before starting its own. The
		// same group keeps its running session.
		if(info_ == null)
		{
			ISO8DeckChanger.Begin(info.HeroGroupId, info.iso8DeckCurrentNo);
		}
		else if(info_.HeroGroupId != info.HeroGroupId)
		{
			ISO8DeckChanger.End(info_.HeroGroupId, info_.iso8DeckCurrentNo);
			ISO8DeckChanger.Begin(info.HeroGroupId, info.iso8DeckCurrentNo);
		}
		info_ = info;

		for(int i=0; i<buttons.Length; i++){
			// Deck numbers are 1-based, so deck currentNo sits at index currentNo - 1. For
			// example, open 2 and current 2 give OPEN, SELECTED, LOCK.
			if(i < info.iso8DeckOpenCount)
			{
				if(i == info.iso8DeckCurrentNo - 1)
					buttons[i].SetData(ISO8DeckState.SELECTED);
				else
					buttons[i].SetData(ISO8DeckState.OPEN);
			}
			else
			{
				buttons[i].SetData(ISO8DeckState.LOCK);
			}
		}
	}

	void UpdateUI(){
		SetData(info_);
	}

	public void OnClick1(){
		OnClick(buttons[0]);
	}

	public void OnClick2(){
		OnClick(buttons[1]);
	}

	public void OnClick3(){
		OnClick(buttons[2]);
	}

	public void OnClick(ISO8DeckButton btn){
		if(btn.State == ISO8DeckState.LOCK)
		{
			// Any locked button unlocks the next deck in order, not the one clicked. Deck 2 uses
			// the group-2 price, and every later deck uses the group-3 price.
			int openNo = info_.iso8DeckOpenCount + 1;
			int UNLOCK_ISO8_GROUP = (openNo == 2) ? Global.constant.UNLOCK_ISO8_GROUP_2 : Global.constant.UNLOCK_ISO8_GROUP_3;
			if(Global.me.Cash < UNLOCK_ISO8_GROUP)
			{
				Global.popup.ShowOkCancel(Localization.Get("SYS_NOTENOUGH_CASH"), Global.Root, "MoveToCashShop");
				return;
			}
			string msg = string.Format(Localization.Get("UNLOCK_ISO8_GROUP"), openNo);
			Global.GetPrefab<CashPopup>().Show(Localization.Get("LB_POPUP"), msg, Localization.Get("BTN_OK"),
			                                   PRICE_TYPE.CASH, UNLOCK_ISO8_GROUP, gameObject, "OpenDeck");
		}
		else if(btn.State == ISO8DeckState.OPEN)
		{
			int no = GetISO8DeckNo(btn);
			if(no == 0)
				return;

			// Only the data changes here. The buttons are redrawn by whoever handles
			// ISO8_DECK_CHANGED.
			info_.iso8DeckCurrentNo = no;
			Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.ISO8_DECK_CHANGED, null, null));
		}
	}

	int GetISO8DeckNo(ISO8DeckButton btn){
		for(int i=0; i<buttons.Length; i++){
			if(buttons[i] == btn)
				return i + 1;
		}
		// Returns 0 when the button does not belong to this panel, and the click is ignored.
		return 0;
	}

	public void OpenDeck(){
		Global.packetTransfer.UnlockIsoDeck(gameObject, info_.HeroId, info_.HeroGroupId);
	}

	public void UnlockIsoDeckOK(string text){
		JsonReader reader = new JsonReader(text);

		int	heroId = 0;
		int	heroGroupId = 0;
		int	addIsoDeckCount = 0;
		ISO8Deck	newDeck = null;
		while(reader.Read())
		{
			if(!JsonUtil.IsPropertyToken(reader))
				continue;
			
			string propName = JsonUtil.GetPropertyName(reader);
			
			if(propName.Equals("heroID"))
			{
				heroId = JsonUtil.GetValueInt(reader);
			}
			else if(propName.Equals("heroGroupID"))
			{
				heroGroupId = JsonUtil.GetValueInt(reader);
			}
			else if(propName.Equals("addIsoDeckCount"))
			{
				addIsoDeckCount = JsonUtil.GetValueInt(reader);
			}
			else if(propName.Equals("newDeck"))
			{
				newDeck = MyHeroInfo.LoadISO8Deck(reader);
			}
		}

		// If the reply is for another hero, the panel switches to that hero first, so the deck is
		// added to the hero the server named.
		if(info_.HeroGroupId != heroGroupId || info_.HeroId!=heroId)
		{
			Debug.LogError("not eqqal hero info!");
			SetData(Global.me.GetHero(heroId));
		}

		info_.AddISO8Deck(newDeck, addIsoDeckCount);
		// The current deck becomes addIsoDeckCount + 1. For example, 2 selects deck 3.
		info_.iso8DeckCurrentNo = addIsoDeckCount + 1;

		Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.ISO8_DECK_CHANGED, null, null));
        Global.nmlog.IsoDeckExtend(heroId, addIsoDeckCount);
	}
}
