/*
 * Lays out one chat message as a flowing row of child widgets. Set splits the text at "[#...]"
 * tokens: plain runs become labels, and known keywords become id, character, hidden-stage,
 * alliance or invite widgets. The Add methods share xOffset_ and yOffset_ as a cursor measured
 * from StartTextX. CreateObject places each child at that cursor, and an item that passes
 * GetMaxWidth moves down by its height plus marginY_. SetMessage is the entry point: it stores the
 * data, picks the background, then rebuilds the children. Preview mode hides the background,
 * removes the width limit and drops alliance tokens.
 */
using UnityEngine;
using System;

public class ChatItemSystem : MonoBehaviour
{
	public GameObject idPrefab;
	public GameObject labelPrefab;
	public GameObject characterPrefab;
	public GameObject alliancePrefab;
	public GameObject inviteVillainMultiPrefab;
	
	public bool isPreview = false;
	public UIDragScrollView dragview = null;
	public int distance = 0;
	public float textWidth = 0;
	
	ChatData chatData_;
	bool grayScaleWhenDisabled_ = false;
	float xOffset_ = 0;
	float yOffset_ = 0;
	int textLen_ = 0;
	float marginY_ = 0;
	string reportMsg_ = string.Empty;
	
	Color textColor_;
	UISprite bg_;
	
	public string reportMsg {
		get {
			return reportMsg_;
		}

		set {
			reportMsg_ = value;
		}
	}
	
	public bool IsSystem {
		get {
			if (chatData_ != null) {
				return chatData_.isSystem;
			}
			return false;
		}
	}
	
	public bool IsDisabled {
		get {
			if (chatData_ != null) {
				return chatData_.isDisabled;
			}
			return false;
		}
	}
	
	public long UID {
		get {
			if(chatData_ != null) {	
				return chatData_.userId;
			}
			return 0L;
		}
	}

	public string Text {
		get {
			if(chatData_ != null) {
				if(chatData_.isSystem) {
					return chatData_.msg;
				} else {
					// Non-system text gets an id token in front, so the sender name renders as a
					// ChatId widget. Nick "abc" with "hi" becomes "[#id:abc]:hi".
					return string.Format("[#id:{0}]:{1}", chatData_.nick, chatData_.msg);
				}
			}
			return string.Empty;
		}
	}

	public CHAT_TYPE chatType {
		get {
			if (chatData_ == null) {
				return CHAT_TYPE.NONE;
			}
			return chatData_.type;
		}
	}

	public bool GrayScaleWhenDisabled
	{
		get {
			return grayScaleWhenDisabled_;
		}
		set {
			grayScaleWhenDisabled_ = value;
		}
	}

	public string Key
	{
		get {
			return chatData_.key;
		}

		set {
			chatData_.key = value;
		}
	}
	
	public UISprite Bg
	{
		get {
			if(bg_ == null) {
				bg_ = GetComponent<UISprite>();
			}
			return bg_;
		}
	}
	
		
	float GetMaxWidth ()
	{
		if(isPreview == true) {	
			// Preview rows never wrap.
			return float.MaxValue;
		}
		
		return this.TextWidth;
	}

	public float TextWidth
	{
		get {
			// Zero means unset, so the width is copied once from the background sprite.
			if (textWidth == 0 && Bg != null) {
				textWidth = Bg.width;
			}
			return textWidth;
		}
	}

	public float StartTextX
	{
		get {
			// The text area is centred on the origin. A width of 400 starts text at -200.
			return -TextWidth * 0.5f;
		}
	}

	public void SetMessage(ChatData data, Color color, float marginY = 0)
	{
		chatData_ = data;
		marginY_ = marginY;
		textColor_ = color;

		UpdateBg(chatData_.type);
		
		Set(UID, Text);
		
		if(this.GrayScaleWhenDisabled) {
			this.SetAsGrayScale();
		}
	}
	
	void UpdateBg (CHAT_TYPE type)
	{
		if (Bg == null) {
			return;
		}
		
		if (isPreview == true) {
			Bg.gameObject.SetActive(false);
			return;
		}
		
		switch(type) {
			case CHAT_TYPE.SHOP:
			case CHAT_TYPE.GACHA:
			case CHAT_TYPE.CRAFT:
			case CHAT_TYPE.EVOLVE:
			case CHAT_TYPE.BEYOND:
			case CHAT_TYPE.AWAKEN:
			case CHAT_TYPE.GET:
			case CHAT_TYPE.HERO_TIER_UP:
				Bg.spriteName = "chat_purplebox";
				break;
			default:
				Bg.spriteName = "chat_brownbox";
				break;
		}
	}

	void Set (long uID, string msg)
	{
		this.Reset ();

		int start = 0;
		// For "hi [#id:abc] x", this adds a label "hi ", lets ParseKeyword("id:abc") add an id
		// widget, moves start past "]", and adds a final label " x".
		while (msg.Length > 0 && start < msg.Length) {
			int end = msg.IndexOf ("[#", start);
			if (end == -1) {
				//마지막 단어
				reportMsg = msg.Substring (start);
				// reportMsg keeps the trailing plain run. ChatId passes it to the user menu.
				string temp = reportMsg;
				
				this.AddLabel (temp);
				break;
			} else {
				if (start != end) {
					//이전 단어들
					AddLabel (msg.Substring (start, end - start));
				}

				if (end >= msg.Length - 1) {
					break;
				}

				int keywordStart = end;
				int keywordEnd = msg.IndexOf ("]", end);
				if (keywordEnd == -1) {
					// An unclosed "[#" is shown as plain text from that point on.
					AddLabel (msg.Substring (keywordStart));
					break;
				}

				string keyword = msg.Substring (keywordStart + 2, keywordEnd - keywordStart - 2);
				if (!ParseKeyword (keyword)) {
					// Unknown or malformed keywords are shown literally, such as "[#foo]".
					AddLabel ("[#" + keyword + "]");
				}

				start = (keywordEnd + 1);
			}
		}
	}
	
	void SetAsGrayScale()
	{
		UILabel[] labels = GetComponentsInChildren<UILabel>();
		foreach(UILabel item in labels) {
			item.color = Color.gray;
		}
	}

	public void Reset ()
	{
		textLen_ = 0;
		xOffset_ = 0;
		yOffset_ = 0;
		grayScaleWhenDisabled_ = false;
		
		// Each child is deactivated before Destroy because Unity defers destruction to the end of
		// the frame.
		for (int i = 0; i < transform.childCount; ++i) {
			GameObject go = transform.GetChild(i).gameObject;
			go.SetActive(false);
			GameObject.Destroy(go);
		}
	}

	bool ParseKeyword(string keyword)
	{
		// Only the text between the first and second colon is used as the argument.
		string[] splitArray = keyword.Split(':');
		if (2 > splitArray.Length) {
			return false;
		}

		if (splitArray[0] == "id") {
			//"[#id:user name]"
			AddId(splitArray[1]);
		} else if (splitArray[0] == "character") {
			//"[#character:C10001]"
			AddCharacter(splitArray[1]);
		} else if (splitArray[0] == "hidden") {
			//"[#hidden:1032101]"
			int hiddenId;
			// A non-numeric hidden id makes the token fall back to literal text.
			if (!int.TryParse(splitArray[1], out hiddenId)) {
				return false;
			}
			AddLabel("[FF0000]" + HiddenStageGroupData.Name(hiddenId) + "[-]");
		} else if (splitArray[0] == "allianceName") {
			//"[#allianceName:test alliance (test clan)]"
			AddAlliance(splitArray[1]);
		} else if (splitArray[0] == "vsm") {
			AddInviteVillainMulti(splitArray[1]);
		} else {
			return false;
		}
		return true;
	}

	void AddLabel (string msg)
	{
		string cachedMsg = msg;
		GameObject go = CreateObject (labelPrefab);
		UILabel label = go.GetComponent<UILabel>();
		label.color = Color.white;
		
		// Newlines become spaces because wrapping is done here by measuring.
		msg = msg.Replace('\n', ' ');
		int len = msg.Length;
		int printedLen = len;
		float printWidth = 0;
		Vector2 printSize = Vector2.zero;
		if(textColor_ != Color.white) {
			label.color = textColor_;
		}
		// Drops one character per pass until the run fits the remaining width. If nothing fits and
		// the line already has content, the label is emptied and the whole run moves down. At the
		// start of a line, one character is kept so the loop can progress.
		while (true) {
			label.text = msg;
			printSize = CommonUtil.CalculatePrintedSize(label);
			printWidth = xOffset_ + printSize.x * go.transform.localScale.x;
			if (this.isPreview) {
				break;
			}
			if(printWidth <= this.GetMaxWidth()) {
				break;
			}
			printedLen--;
			if(printedLen <= 0) {
				if(xOffset_ > 0) {
					label.text = string.Empty;
					printedLen = 0;
				} else {
					printedLen = 1;
				}
				break;
			}
			if(printedLen > 0 && printedLen < msg.Length) {
				msg = msg.Substring(0, printedLen);
			}
		}
		xOffset_ = Mathf.Max (xOffset_, printWidth);
		// Counts visible characters only, with NGUI symbols stripped.
		textLen_ += NGUIText.StripSymbols(label.text).Length;
		// The part that did not fit goes to a new line starting at x 0. With width 200, cursor 150
		// and "hello world", the label keeps a prefix and the rest is laid out again below.
		if(printedLen < len) {
			xOffset_ = 0;
			yOffset_ -= printSize.y + marginY_;
			AddLabel (cachedMsg.Substring(printedLen));
		}
	}

	void AddId (string id)
	{
		GameObject go = CreateObject (idPrefab);
		ChatId val = go.GetComponent<ChatId>();
		
		Vector2 printSize = val.SetId(this, id);
		float printWidth = xOffset_ + printSize.x;
		// An id widget is never split. If it overflows, it moves whole to the next line and the
		// cursor resumes after it.
		if(printWidth > this.GetMaxWidth()) {
			yOffset_ -= printSize.y + marginY_;
			go.transform.localPosition = new Vector3(this.StartTextX, yOffset_, -1);
			xOffset_ = printSize.x;
		}
		
		else {
			xOffset_ += printSize.x;
		}
		// distance is a fixed gap added after each widget.
		xOffset_ += distance;
	}

	void AddCharacter (string msg)
	{
		GameObject go = CreateObject (characterPrefab);
		ChatCharacter val = go.GetComponent<ChatCharacter>();
		
		int len = 0;
		// The character widget returns its visible length through len.
		Vector2 printSize = val.SetCharacter(this, msg, ref len);
		float printWidth = xOffset_ + printSize.x;
		if(printWidth > this.GetMaxWidth()) {
			yOffset_ -= printSize.y + marginY_;
			go.transform.localPosition = new Vector3(this.StartTextX, yOffset_, -1);
			xOffset_ = printSize.x;
		}
		else {
			xOffset_ += printSize.x;
		}
		xOffset_ += distance;
		
		textLen_ += len;
	}

	void AddAlliance(string info)
	{
		if(isPreview == true) {	
			return;
		}
		
		GameObject go = CreateObject(alliancePrefab);
		ChatAlliance val = go.GetComponent<ChatAlliance>();
		
		// The alliance widget is built from the stored ChatData, not from the token text.
		Vector2 printSize = val.SetAllianceName(this, this.chatData_);
		float printWidth = xOffset_ + printSize.x;
		if(printWidth > this.GetMaxWidth()) {
			yOffset_ -= printSize.y + marginY_;
			go.transform.localPosition = new Vector3(this.StartTextX, yOffset_, -1);
			xOffset_ = printSize.x;
		}
		else {
			xOffset_ += printSize.x;
		}
		xOffset_ += distance;
	}
	
	void AddInviteVillainMulti(string base64)
	{
		Vector2 printSize = Vector2.zero;
		GameObject go = CreateObject(inviteVillainMultiPrefab);
		ChatVillainMulti val = go.GetComponent<ChatVillainMulti>();
		val.SetVillainSiegeMultiInfo(this, base64);
		float printWidth = xOffset_ + printSize.x;
		if(printWidth > this.GetMaxWidth()) {
			yOffset_ -= printSize.y + marginY_;
			go.transform.localPosition = new Vector3(this.StartTextX, yOffset_, -1);
			xOffset_ = printSize.x;
		}
		else {
			xOffset_ += printSize.x;
		}
		xOffset_ += distance;
	}

	GameObject CreateObject (GameObject prefab)
	{
		GameObject go = UnityEngine.Object.Instantiate (prefab) as GameObject;
		go.transform.parent = this.transform;
		// z of -1 places children in front of the background.
		go.transform.localPosition = new Vector3 (xOffset_ + this.StartTextX, yOffset_, -1);
		go.transform.localScale = prefab.transform.localScale;
		if (this.isPreview) {
			// Preview children take the item's layer.
			NGUITools.SetLayer (go, this.gameObject.layer);
		}
		return go;
	}
}
