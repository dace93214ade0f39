/*
 * Plays a scripted dialog group. SetData fetches the group's DialogData list from Global.db and
 * shows the popup. UpdateData then renders the entry at Index: background, location, speaker name,
 * character slot and text. Each entry's text is split on '^' into pages, and GotoNextEvent steps
 * through effect, typing, pages and entries until the last one closes the popup. Characters are
 * instantiated from asset bundles, cached per position in charPrefabList and shown through the
 * viewDataList slots, with the previous speaker dimmed. In mission mode a formatted completion
 * message with a mission or reward button replaces the typed text. Hide saves the seen entry,
 * destroys the cached characters and invokes the end callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class DialogPopup : MonoBehaviour
{
	public delegate void CallbackOnEndDialog();

	/// <summary>
	/// visibleOn2 always shows spriteBG, visibleOn1 shows it only when no background texture is
	/// loaded, and visibleOff never shows it.
	/// </summary>
	public enum SpriteBg
	{
		visibleOff = 1,
		visibleOn1 = 2,
		visibleOn2 = 3,
	}

	/// <summary>
	/// Pairs a cached character instance with the prefab name used to find it again.
	/// </summary>
	public class CharPrefabData
	{
		public GameObject		obj;
		public string			prefabName;

		public CharPrefabData(GameObject _obj, string _prefabName)
		{
			obj          = _obj;
			prefabName   = _prefabName;
		}
	}

	public UICamera				rootCamera;
	public GameObject			charView; // 캐릭터 상위
	public DialogCharacterViewData[] viewDataList;
	public UITexture			textureBG;
	public UISprite				spriteBG;
	public UILabel				labelLocation;

	public UISprite				spriteCharName;
	public UILabel				labelCharName;
	public Color				colorPlayer;
	public Color				colorEnemy;

	public DialogLabelAnimation	labelAni;

	public UISprite				spriteNext;
	public UISprite				spriteEnd;

	public UIButton				btnAuto;
	public BoxCollider2D		colliderNextEvent;

	public GameObject[]			missionActiveObjs;
	public GameObject[]			missionInactiveObjs;
	public GameObject			missionButton;
	public GameObject			rewardButton;

	public Material				materialEff;

	public Transform eventArenaConditionRoot;
	public HeroConditionSlot[] eventArenaConditions;
	public UILabel labelComplete;

	List<DialogData>			DataList;
	DialogData					Data;
	List<string>				tokenDialogText;

	/// <summary>
	/// Keyed by position, so the same prefab used at two positions is instantiated once for each;
	/// ClearCharPrefabs destroys every instance and empties it.
	/// </summary>
	Dictionary<DIALOG_CHAR_POS, List<CharPrefabData>> charPrefabList = new Dictionary<DIALOG_CHAR_POS, List<CharPrefabData>>();
	RenderTexturePool rtPool = new RenderTexturePool();

	int							Index;
    int                         stepDialogText;
    bool isEndDialog;


	CallbackOnEndDialog onCallback = null;

	/// <summary>
	/// When false, Hide leaves the popup and its character views active.
	/// </summary>
	bool endClose = true;
	SpriteBg showSpriteBG = SpriteBg.visibleOn1;

	[HideInInspector] public bool isAuto;

	/// <summary>
	/// Slot of the last shown speaker; UpdateCharacterSlot dims it before showing the next entry.
	/// </summary>
	int preSlot;

	int missionId
    {
        get
        {
            // With no mission list the id is 0; AchiveMission moves a guide quest, if any, to
            // index 0 so it becomes this id.
            if (missionList == null) return 0;
            return missionList[0];
        }
    }

	int[] missionList;
	bool MissionAlram { get { return missionList != null && missionList.Length > 0; } }

	public void SetData(int stageId, DIALOG_POINT point, CallbackOnEndDialog onCallback = null)
    {
		// When no group exists for the stage and point, nothing is shown and the callback is never
		// invoked.
		DialogGroupData data = Global.db.GetDialogGroupData(stageId, point);

		if(data != null)
		{
			SetData(data.groupId, onCallback);			
		}
    }

	public void SetData(int groupId, CallbackOnEndDialog onCallback, bool endClose, SpriteBg showSpriteBG = SpriteBg.visibleOn1)
	{
		this.showSpriteBG = showSpriteBG;
		// endClose is assigned after the call because SetData overwrites it from the first entry's
		// startPoint; this order lets the caller's value win.
		this.SetData(groupId, onCallback);

		this.endClose = endClose;
	}

	public void SetData(int groupId, CallbackOnEndDialog onCallback = null)
    {
		Show();
		Init(onCallback);

		DataList = Global.db.GetDialogDataList(groupId);

		if (null == DataList) return;

		Data = DataList[0];

		// A group whose first entry starts at STAGE_START gets endClose false, so closing it keeps
		// the popup object active.
		endClose = Data.startPoint != DIALOG_POINT.STAGE_START;

		if (Global.TestPlayer.IsTestPlayerForEditor)
		{
			isAuto = Global.TestPlayer.IsTestStageMode;
		}

		UpdateData();

		// In mission mode the background collider is off, so tapping the background no longer
		// advances the dialog.
		colliderNextEvent.enabled = !MissionAlram;
		for (int i = 0; i < missionInactiveObjs.Length; i++)
		{
			GameObject obj = missionInactiveObjs[i];
			if (obj)
			{
				obj.SetActive(!MissionAlram);
			}
		}

		for (int i = 0; i < missionActiveObjs.Length; i++)
		{
			GameObject obj = missionActiveObjs[i];
			if (obj)
			{
				obj.SetActive(MissionAlram);
			}
		}

		StartCoroutine("InitCharacterList");
    }


	void Init(CallbackOnEndDialog onCallback)
	{
		preSlot = 0;

		this.onCallback = onCallback;

		// Sets the sprite SetAuto uses for the off state; isAuto itself is not changed here.
		btnAuto.normalSprite = "talk_05";

		// Clearing the texture makes UpdateData load the first entry's background even when its
		// file name matches the previous group's.
		textureBG.mainTexture = null;
        Index = 0;
	}

	/// <summary>
	/// Ignores a null or empty list. The first mission whose data is a guide quest is swapped to
	/// index 0 of the caller's array; the group is 3003 with a guide quest, 3002 for several
	/// missions, otherwise 3001. Example: [10, 20] where 20 is a guide quest becomes [20, 10] and
	/// plays 3003.
	/// </summary>
	public void AchiveMission(int[] missionList, CallbackOnEndDialog onCallback = null)
	{
		if (missionList == null || missionList.Length <= 0)
		{
			return;
		}

		this.missionList = missionList;

		bool isGuideQuest = false;
		MissionData missionData = null;
		for (int i = 0; i < missionList.Length; ++i)
		{
			missionData = Global.db.GetMissionData(missionList[i]);
			if (missionData == null)
			{
				continue;
			}

			if (missionData.isGuideQuest)
			{
				isGuideQuest = true;
				if (missionList.Length > 1)
				{
					int t = missionList[0];
					missionList[0] = missionList[i];
					missionList[i] = t;
				}
				break;
			}
		}
		int dialogId = 3001;
		if (isGuideQuest)
		{
			dialogId = 3003;
		}
		else if (missionList.Length > 1)
		{
			dialogId = 3002;
		}

		SetData(dialogId, onCallback);
	}
	
	// 캐릭터 화면 숨기기.. 끄기.
	void HideCharacterView()
	{
	    for(int i = 0; i < viewDataList.Length; ++i)
	    {
			DialogCharacterViewData cdata = viewDataList[i];

			cdata.Hide();
	    }

		rtPool.Clear();
	}

    void UpdateData()
    {
		// Read before Data is replaced, so an entry reusing the same background file does not
		// reload it.
		string prevBGFileName = Data != null ? Data.BGFileName : string.Empty;

        if (Index >= 0 && Index < DataList.Count)
        {
            Data = DataList[Index];
			// With 3 entries, Index 2 sets isEndDialog, which shows spriteEnd instead of
			// spriteNext and makes the next advance close the popup.
			isEndDialog = (DataList.Count - 1) <= Index;
        }
        else Data = null;

        if (Data != null)
        {
            stepDialogText = 0;
            // "A^B" gives two pages and text without '^' gives one; stepDialogText restarts at the
            // first page.
            tokenDialogText = new List<string>(Data.DialogText.Split('^'));


            labelLocation.text = Data.LocationText;

			if (!Data.IsBGFile)
			{
				textureBG.mainTexture = null;
			}
			else if(textureBG.mainTexture == null ||
					prevBGFileName != Data.BGFileName)
			{
				textureBG.mainTexture = AssetBundleLoader.Load<Texture>(Data.BGFileName);
			}

			if(showSpriteBG == SpriteBg.visibleOn2)
			{
				spriteBG.gameObject.SetActive(true);
			}
			else
			{
				spriteBG.gameObject.SetActive(textureBG.mainTexture == null && showSpriteBG == SpriteBg.visibleOn1 );
			}
			
            // The tap area follows the background widget's size.
            if (colliderNextEvent) colliderNextEvent.size = new Vector2(textureBG.width, textureBG.height);

			{
				SetCharacterText();
				UpdateCharacterSlot();
			}

			UpdateDialogText();
        }
        else Debug.LogError("Dialog UpdateData Data is null",LogFilter.SYSTEM);
    }

	/// <summary>
	/// Character types other than Player, Enemy and Monster keep whatever name color was set last.
	/// </summary>
	void SetCharacterText()
	{
		switch(Data.charType)
		{
		case CHARACTER_TYPE.Player:
			labelCharName.color = colorPlayer;
			break;
		case CHARACTER_TYPE.Enemy:
		case CHARACTER_TYPE.Monster:
			labelCharName.color = colorEnemy;
			break;
		}

		labelCharName.text					= Data.CharacterText;
	}

	void UpdateDialogText()
	{
		spriteEnd.gameObject.SetActive(false);
		spriteNext.gameObject.SetActive(false);

		missionButton.SetActive(false);
		rewardButton.SetActive(false);

		// The page is used as a format string: {0} receives the mission title and {1} the number
		// of other missions, so 3 missions give 2. Typing animation is turned off, so the whole
		// text appears at once.
		if (MissionAlram)
		{
			MissionData missionData = Global.db.GetMissionData(missionId);
			string dialogText = tokenDialogText[stepDialogText];
			if (missionData != null)
			{
				string missionTitle = string.Empty;
				if (missionData.isGuideQuest)
				{
					GuideQuest.SetGuideTitle(ref missionTitle, missionData.id);
					this.labelComplete.text = string.Format(Localization.Get("MSG_GUIDE_COMPLETE"), missionTitle);
				}
				else
				{
					missionTitle = missionData.title;
					this.labelComplete.text = Localization.Get("ACHIEVEMENT_UNLOCK");
				}
				dialogText = string.Format(tokenDialogText[stepDialogText], missionTitle, missionList.Length - 1);
			}

			this.labelAni.isStartAnimation = false;
			this.labelAni.NGUILabel.text = dialogText;
			if (missionData != null && missionData.isGuideQuest)
			{
				this.rewardButton.SetActive(true);
			}
			else
			{
				this.missionButton.SetActive(true);
			}
		}
		else
		{
			this.labelAni.isStartAnimation = true;
			this.labelAni.SetText(tokenDialogText[stepDialogText]);
			// Typing is restarted only if the label animation has already started once.
			if(this.labelAni.isStarted) this.labelAni.TypingAnimation();
		}
	}

	DialogCharacterViewData GetCharViewData()
	{
		if(Data == null)
		{
			return null;
		}

		// Positions without a slot give -1, and then no view is returned.
		int slot = GetSlotByCharPos(Data.charPos);
		if(slot == -1)
		{
			return null;
		}

		return viewDataList[slot];
	}

	int GetSlotByCharPos(DIALOG_CHAR_POS pos)
	{
		int slot = -1;

		switch(pos)
		{
			case DIALOG_CHAR_POS.LEFT:			slot = 0;	break;
			case DIALOG_CHAR_POS.RIGHT:			slot = 1;	break;
			case DIALOG_CHAR_POS.LEFT_WINDOW:	slot = 2;	break;
			case DIALOG_CHAR_POS.RIGHT_WINDOW:	slot = 3;	break;
			case DIALOG_CHAR_POS.CENTER:		slot = 4;	break;
		}

		return slot;
	}

	/// <summary>
	/// (slot + 2) % 4 pairs slots on the same side: 0 with 2, 1 with 3, and CENTER's 4 gives 2.
	/// </summary>
	int GetSameDirectionSlot(int slot)
	{
		int s = (slot + 2) % 4;
		
		return s;
	}
		
	/// <summary>
	/// In auto mode the 1-second timer is stopped before being restarted, so only one advance is
	/// pending at a time.
	/// </summary>
	public void OnFinishTypingDialogText()
	{
		if( isAuto )
		{
			StopCoroutine("GotoNextAutoEvent");
			StartCoroutine("GotoNextAutoEvent");
		}

        if (isEndDialog)
            spriteEnd.gameObject.SetActive(true);
        else
            spriteNext.gameObject.SetActive(true);


	}

    IEnumerator GotoNextAutoEvent()
    {
        yield return new WaitForSeconds(1f);

		GotoNextEvent();
	}

    void GotoNextText()
    {
		// GotoNextEvent checks that another page exists before calling this.
		stepDialogText++;

		UpdateDialogText();
    }

	/// <summary>
	/// Polled each frame: the back key asks to skip, and any other device button acts like a
	/// background tap.
	/// </summary>
	void Update()
	{
		if (CommonUtil.IsBackKeyPressed(this.gameObject))
		{
			OnClickSkip();
		}
		else if(InControlDevice.IsAnyButtonPressed())
		{
			OnClickBackGround();
		}
	}

	public void OnClickBackGround()
	{
		GotoNextEvent();
	}

	public void OnClickOk()
	{
		Hide();
	}

	/// <summary>
	/// Tried in order: an alliance mission while in an alliance opens the alliance scene; a list
	/// whose found missions are all event quests opens the event list if entering the event
	/// succeeds; otherwise the mission list opens at the first mission.
	/// </summary>
	public void OnClickGotoMission()
	{
		if (Global.me.myAlliance.Has)
		{
			MissionData md = Global.db.GetMissionData(missionId);
			if (md != null && (md.categoryId == MISSION_CATEGORY.ALLIANCE_DAY || md.categoryId == MISSION_CATEGORY.ALLIANCE_WEEK))
			{
				Hide();
				Global.sceneMgr.SwitchSceneWithOption(SCENE.Alliance, SceneAlliance.Panel.Mission);
				return;
			}
		}

		// Missions without data are skipped, so a list where none is found keeps eventFlag true.
		bool eventFlag = true;
		if (missionList != null)
		{
			foreach (int missionId in missionList)
			{
				MissionData md = Global.db.GetMissionData(missionId);
				if (md == null)
				{
					continue;
				}

				if (md.categoryId != MISSION_CATEGORY.EVENT_QUEST)
				{
					eventFlag = false;
				}
			}
			if (eventFlag && Global.me.serverEventManager.SetEnterEvent(EVENT_TYPE.EVENT_QUEST))
			{
				Hide();
				Global.sceneMgr.SwitchSceneWithOption(SCENE.EventMissionList, MISSION_CATEGORY.EVENT_QUEST);
				return;
			}
		}


		// Captured before Hide because Hide sets missionList to null, which would turn missionId
		// into 0.
		int targetMissionId = missionId;
		Hide();
		Global.sceneMgr.SwitchSceneWithOption(SCENE.MissionList, targetMissionId);
	}

	/// <summary>
	/// One tap does only the first step that applies: jump a playing effect animation to its end,
	/// finish typing, show the next page, close at the last entry, or move to the next entry.
	/// </summary>
	public void GotoNextEvent()
	{
        var viewData = this.GetCharViewData();
        if (viewData != null && viewData.effAni != null)
        {
            var enumetator = viewData.effAni.GetEnumerator();
			if (viewData.effAni.isPlaying)
            {
                while (enumetator.MoveNext())
                {
                    var state = enumetator.Current as AnimationState;
                    // States already past 90% are left to end on their own.
                    if (state.normalizedTime < 0.9f) state.normalizedTime = 1f;
                }

				return;
			}
        }

		if (null != labelAni && !labelAni.IsFinish())
		{
			labelAni.SetFinish();
		}
		else if (tokenDialogText.Count-1 > stepDialogText)
		{
			GotoNextText();
		}
		else if(isEndDialog)
		{
			Hide();
		}
        else
        {
            Index++;
            UpdateData();
        }
    }

	public void OnClickAuto()
	{
		SetAuto(!isAuto);
	}

	public void SetAuto(bool _auto)
	{
		isAuto = _auto;

		if( false == isAuto )
		{
			StopCoroutine("GotoNextAutoEvent");
		}

		// Runs both when switching on and off, so a finished page advances at once.
		if(labelAni.IsFinish())
		{
			GotoNextEvent();
		}

		if(btnAuto)
		{
			btnAuto.normalSprite = isAuto?"talk_07":"talk_05";
		}
	}

	public void OnClickSkip()
	{
		if (Global.Tutorial.CheckTutorialSendSkip())
		{
			// The popup calls back by method name, so onClickTutorialSkipOK and onClickSkipOk must
			// keep these exact names.
			Global.popup.ShowOkCancel(Localization.Get("TUTO_SKIP_POPUP"), this.gameObject, "onClickTutorialSkipOK");
		}
		else
		{
			Global.popup.ShowOkCancel(Localization.Get("SYS_DIALOG_SKIP"), this.gameObject, "onClickSkipOk");
		}
	}

	public void onClickSkipOk()
	{
		Hide();
	}

	public void onClickTutorialSkipOK()
	{
		Global.Tutorial.UI.OnClickSkipPopupOK();
		// Cleared so Hide does not invoke the end callback after a tutorial skip.
		onCallback = null;
		Hide();
	}

    /// <summary>
    /// 대화텍스트 이벤트 플레이
    /// 캐릭터별 대화텍스트 Animation
    /// </summary>
    public void OnDialogTextEventani(string aniName)
    {
		// The event name gets a "dialog_" prefix, e.g. "smile" plays "dialog_smile" on the current
		// speaker.
		StringBuilder builder = new StringBuilder();
		builder.Append("dialog_");
		builder.Append(aniName);

		var viewData = GetCharViewData();
		if(viewData == null || viewData.obj_ani == null)
		{
			return;
		}

		// A clip already playing is not restarted.
		if (viewData.obj_ani.IsPlaying(builder.ToString()))
		{
			return;
		}

		if (null != viewData.obj_ani[builder.ToString()])
		{
			viewData.obj_ani.Play(builder.ToString(), PlayMode.StopAll);
		}

		// The idle clip is queued to follow the event clip, preferring "dialog_idle" over "idle".
		if (null != viewData.obj_ani["dialog_idle"])
        {
			viewData.obj_ani.CrossFadeQueued("dialog_idle", 0.1f);
        }
		else if (null != viewData.obj_ani["idle"])
		{
			viewData.obj_ani.CrossFadeQueued("idle", 0.1f);
		}

		viewData.obj_ani.Rewind();
    }
	
	public void OnDialogTextEventeventarenacondition(string result)
	{
		bool b = false;
		// "true" shows the condition panel, "false" plays its out animation, and text that does
		// not parse is ignored.
		if (bool.TryParse(result, out b))
		{
			if (b)
			{
				this.eventArenaConditionRoot.gameObject.SetActive(b);
			}
			else
			{
				this.eventArenaConditionRoot.animation.Play("EventArenaDialogConditionOut");
			}
		}
	}

	void ClearCharPrefabs()
	{
		var portrait_enumerator = this.charPrefabList.GetEnumerator();
		while(portrait_enumerator.MoveNext())
		{
			int count = portrait_enumerator.Current.Value.Count;
			for(int i=0; i<count; ++i)
			{
				Destroy(portrait_enumerator.Current.Value[i].obj);
			}
		}

		charPrefabList.Clear();
	}

	/// <summary>
	/// Instantiates the prefab under charView with shadows off, the dialog shader and animation set
	/// up, and keeps it inactive until a slot's Show activates it. The bundle info is unloaded once
	/// the instance exists. A missing prefab returns false, leaving an empty list for that
	/// position.
	/// </summary>
	bool LoadCharacter(DIALOG_CHAR_POS pos, string charPrefabName, int heroId)
	{
		if(!charPrefabList.ContainsKey(pos))
		{
			charPrefabList.Add(pos, new List<CharPrefabData>());
		}

		//////////////////////////// - Load AssetBundle Start
		AssetBundleInfo charPrefabAssetBundleInfo = Global.assetBundleMgr.LoadMonsterAssetBundle(charPrefabName);
		GameObject charPrefab = AssetBundleLoader.Load<GameObject>("monster/ai/" + charPrefabName+".prefab");

		GameObject charInstance = null;

		if(null != charPrefab)
		{
			charInstance = NGUITools.AddChild(this.charView, charPrefab);

			CommonUtil.DisableAllShadows(charInstance);

			SetupDialogShader(charInstance);

			AnimationController.Initialize(charInstance, CHARACTER_TYPE.Player, false, false, heroId);

			charInstance.SetActive(false);
		}
		else
		{
			Debug.LogError("LoadCharacter charPrefab is null, prefabName:" + charPrefabName,LogFilter.SYSTEM);
			return false;
		}
		//////////////////////////// - Load AssetBundle End

		var charData = new CharPrefabData(charInstance, charPrefabName);

		charPrefabList[pos].Add(charData);

		if (charPrefabAssetBundleInfo != null) charPrefabAssetBundleInfo.Unload();

		return true;
	}

	IEnumerable InitCharacterList()
    {
		ClearCharPrefabs();

		UpdateCharacterSlot();

		yield return null;
	}

	bool IsLoadedCharacter(DIALOG_CHAR_POS pos, string charPrefabName)
	{
		if(!charPrefabList.ContainsKey(pos))
		{
			return false;
		}

		// Matching is by prefab name only.
		return charPrefabList[pos].Exists(d => (d.prefabName == charPrefabName));
	}

	GameObject GetCharacterObject(DIALOG_CHAR_POS pos, string prefabName, int heroId)
	{
		if(!IsLoadedCharacter(pos, prefabName))
		{
			// Loads on a cache miss, then finds the instance by name in the position's list.
			if(!LoadCharacter(pos, prefabName, heroId))
			{
				return null;
			}
		}

		int count = charPrefabList[pos].Count;
		for(int i=0; i<count; ++i)
		{
			if(charPrefabList[pos][i].prefabName == prefabName)
			{
				return charPrefabList[pos][i].obj;
			}
		}

		return null;
	}

	public void UpdateEventArena(List<HeroCondition> list)
	{
		// Centers the visible conditions: with 3 slots and 1 condition the x offset is 213 * (3 -
		// 1) * 0.5 = 213, and a list longer than the slots gives 0.
		Extensions.SetLocalPositionX(this.eventArenaConditionRoot, 213 * (this.eventArenaConditions.Length - Mathf.Min(list.Count, this.eventArenaConditions.Length)) * 0.5f);
		for (int i = 0; i < this.eventArenaConditions.Length; ++i)
		{
			if (i < list.Count)
			{
				this.eventArenaConditions[i].gameObject.SetActive(true);
				this.eventArenaConditions[i].SetData(list[i]);
			}
			else
			{
				this.eventArenaConditions[i].gameObject.SetActive(false);
			}
		}
	}

	void UpdateCharacterName()
	{
		spriteCharName.gameObject.SetActive(true);

		float x = Mathf.Abs(spriteCharName.transform.localPosition.x);
		// Right-side positions use a positive x, a 180° turn around Y and right alignment; all
		// other positions use the mirrored left layout.
		x = ((Data.charPos == DIALOG_CHAR_POS.RIGHT_WINDOW) || (Data.charPos == DIALOG_CHAR_POS.RIGHT)) ? x : -x;
		spriteCharName.transform.localPosition = new Vector3(x, spriteCharName.transform.localPosition.y, spriteCharName.transform.localPosition.z);

		float angle = ((Data.charPos == DIALOG_CHAR_POS.RIGHT_WINDOW) || (Data.charPos == DIALOG_CHAR_POS.RIGHT)) ? -180.0f : 0;
		spriteCharName.transform.localEulerAngles = new Vector3(0, angle, 0);

		labelCharName.alignment = ((Data.charPos == DIALOG_CHAR_POS.RIGHT_WINDOW) || (Data.charPos == DIALOG_CHAR_POS.RIGHT)) ? NGUIText.Alignment.Right : NGUIText.Alignment.Left;
		labelCharName.transform.localEulerAngles = new Vector3(0, angle, 0);
	}

	void UpdateCharacterSlot()
    {
		// Runs in this order: dim the previous speaker, hide whatever occupies the other slot on
		// the same side, then fill this slot. If the same character is already here it is only
		// undimmed, which also undoes the dimming just applied when preSlot equals this slot.
		UpdateCharacterName();

		int slot = GetSlotByCharPos(Data.charPos);
		int sameDirSlot = GetSameDirectionSlot(slot);

		// 이전슬롯 어둡게..
		viewDataList[preSlot].Disable(materialEff);	

		// 같은 방향 슬롯에 다른 캐릭터 가릭기.
		DialogCharacterViewData sameDirData = viewDataList[sameDirSlot];

		if(sameDirData.IsActive())
		{
			sameDirData.Hide();
		}

		// slot에 캐릭터 로드..
		DialogCharacterViewData data = viewDataList[slot];

		if(data.obj != null)
		{
			// Same character in the same slot: only undim it, record it as preSlot, and skip reloading.
			if(Data.CharPrefabName == data.prefabName)
			{
				data.Enable();
				preSlot = slot;
				return;
			}
			else
			{
				// Only the character is hidden, so the slot's activeList objects stay on while the
				// new character is shown.
				data.Hide(true);
			}
		}

        {
			GameObject obj = GetCharacterObject(Data.charPos, Data.CharPrefabName, Data.heroId);

			if(obj != null)
			{
                data.Show(obj, Data, rtPool);

                // Renderers stay off until ShowObj turns them on 0.1 seconds later.
                CommonUtil.SetRenderable(obj, false);
				StartCoroutine(ShowObj(obj));

                {
                    if (Data.charType != CHARACTER_TYPE.Player && HeroData.CanUseFalloffColorWithHeroGroupId(Data.heroGroupId))
                    {
						CommonUtil.SetupFalloffColor(obj);
                    }
                }
			}

			// Recorded even when no object could be loaded.
			preSlot = slot;
		}
	}

    IEnumerator ShowObj(GameObject obj)
    {
        yield return new WaitForSeconds(0.1f);
        CommonUtil.SetRenderable(obj, true);
    }

	public void OnAnimationEvent(GameObject listener, AnimationEvent evt)
	{
		SkinnedMeshRenderer[] renderers = listener.GetComponentsInChildren<SkinnedMeshRenderer>();
		
		for(int i=0; i<renderers.Length; ++i)
		{
			if(renderers[i].material == null)
        	{
        		continue;
        	}

			if(renderers[i].material.shader.name.Contains("test_Character"))
			{
				// Sets the clip's float parameter as _Alpha on every renderer whose shader name
				// contains "test_Character".
				renderers[i].material.SetFloat("_Alpha", evt.floatParameter);
			}
		}
	}

	/// <summary>
	/// Also stops the active hero's navigation and pauses time recording in game; Hide resumes the
	/// recording.
	/// </summary>
	void Show()
	{
		if (gameObject.activeInHierarchy == false)
			gameObject.SetActive(true);

		HideCharacterView();
		eventArenaConditionRoot.gameObject.SetActive(false);

		Global.UiCollisionManager.PushRootCamera(this.gameObject, rootCamera);

		if (CommonUtil.IsInGame())
		{
			AI ai = LevelManager.Instance.GetActiveHeroAI();
			if (ai != null)
			{
				ai.StopNavMeshAgent();
				ai.PlayDefaultAni(true);
			}

			LevelPlayData.PauseTimeRecording();
		}
	}

    void Hide()
    {
		missionList                  = null;  // 미션 리워드 완료 OnUI에서 Hide 할 경우 미션이 붙어있는 상태라 따로 저장하지 않음.
        // Saves the entry on screen at the time of closing as seen.
        DialogData.SaveSeenDialog(Data);
		
        // If the root camera is inactive, cleanup and the end callback are skipped.
        if (!rootCamera.gameObject.activeInHierarchy) return;

		ClearCharPrefabs();
		StopCoroutine("GotoNextAutoEvent");

		if(endClose)
		{
			HideCharacterView();
			gameObject.SetActive(false);
		}

		Global.UiCollisionManager.PopAllCamerasWithGameObject(this.gameObject);

		UICamera.DisableTouchEvent(0.15f);

		if (CommonUtil.IsInGame())
		{
			LevelPlayData.ResumeTimeRecording();
		}

		// The callback runs last, after cameras are popped and time recording has resumed.
		if (onCallback != null) onCallback();
	}

	/// <summary>
	/// Each pass adds Time.deltaTime and sets _Cutout to Lerp(1, 0.5, time), e.g. 0.75 at time 0.5,
	/// holding 0.5 from time 1. It stops once time exceeds 1.
	/// </summary>
	IEnumerator FadeOut(SkinnedMeshRenderer[] renderers)
	{
		float time = 0;

		while (true)
		{
			time += Time.deltaTime;

			for(int i = 0; i < renderers.Length; i++)
			{
				var mats = renderers[i].materials;
				
				for(int j = 0; j < mats.Length; j++)
				{
					if (time >= 1) 
					{
						mats[j].SetFloat("_Cutout", 0.5f);
					}
					else
					{
						mats[j].SetFloat("_Cutout", Mathf.Lerp(1f, 0.5f, time));
					}
				}
				
				renderers[i].materials = mats;
			}

			if (time > 1) 
			{
				yield break;
			}
		}		
	}

	void SetupDialogShader(GameObject obj)
	{
		Shader s = AssetMaster.LoadFromLocalPackForPersistent("Assets/Models_Rev/Shader/test/test_Character_Dialog.shader") as Shader;

		SkinnedMeshRenderer[] ss = obj.GetComponentsInChildren<SkinnedMeshRenderer>(true);

		foreach(SkinnedMeshRenderer each in ss)
		{
			int len = each.materials.Length;
			int i = 0;
			while( i != len )
			{
				// Every material with a shader gets the dialog shader, on both the shared and the
				// instance arrays.
				if(each.materials[i].shader != null)
				{
					each.sharedMaterials[i].shader = s;
					each.materials[i].shader = s;
				}
				++i;
			}
		}
	}

	public void OnClickRewardButton()
	{
		this.Hide();
		// Falls back to SwitchScene(SCENE.Lobby) when SwitchToPrevScene returns false.
		if (!Global.sceneMgr.SwitchToPrevScene(SCENE.Lobby))
		{
			Global.sceneMgr.SwitchScene(SCENE.Lobby);
		}
	}
}
