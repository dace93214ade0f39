/*
 * Keeps a reusable scroll view in step with ChatSystem's message list for one chat server type.
 * Start waits a frame, builds the list, then subscribes to append, clear and lock events. OnEnable
 * rebuilds only after that first Start has run. SetCell fills each cell through whichever of
 * ChatItemDefault or ChatItemSystem the cell carries, and marks shown messages read. While locked,
 * appends and clears are ignored, and unlocking rebuilds the list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ChatList : MonoBehaviour
{
	public UIMultiPrefabReuseScrollView scrollview = null;
	public CHAT_SERVER_TYPE chatType = CHAT_SERVER_TYPE.MAX;
	public GameObject alaram = null;
	private bool isStart = false;
	private bool isLock = false;
	
	List<ChatData> chatDataList
	{
		get {
			return ChatSystem.GetChatDataList(chatType);
		}
	}
	
	void OnShow()
	{
		UpdateChatList();
	}

	// Use this for initialization
	IEnumerator Start()
	{
		yield return null;
		isStart = true;
		scrollview.panel.UpdateAnchors();
		this.OnShow();
		Global.Event.addEventListener(CUSTOM_EVENT.CHAT_APPEND, gameObject,	"OnAppend", 9999999);
		Global.Event.addEventListener(CUSTOM_EVENT.CHAT_CLEAR, gameObject,	"OnClear", 9999999);
		Global.Event.addEventListener(CUSTOM_EVENT.CHAT_LIST_LOCK, gameObject,	"OnLock", 9999999);
	}
	
	void OnEnable()
	{
		if(isStart) {
			this.OnShow();	
		}
	}
	
	bool IsNewMsg()
	{
		return ChatSystem.IsNewMsg(chatType);
	}
		
	public void Test ()
	{
	}
	
	IEnumerator TestAppend_Routine ()
	{
		yield return null;
	}

	public void OnAppend(CustomEventObj obj)
	{
		if(isLock == true) {
			return;
		}

		// The type arrives boxed as an int, so it is unboxed before the enum cast.
		CHAT_SERVER_TYPE type = (CHAT_SERVER_TYPE)(int)obj.arguments["type"];
		if (type != chatType) {
			return;
		}

		// Rebuilds when the view is empty, holds more items than the data, or matches the data
		// count below the cap. With a cap of 100, 100 items and 100 messages scroll with
		// PopFrontPushBack, while 50 items and 51 messages append with PushBack.
		bool refresh = scrollview.ItemCount == 0;
		if (!refresh) {
			if (scrollview.ItemCount > chatDataList.Count) {
				refresh = true;
			} else if (scrollview.ItemCount == chatDataList.Count) {
				if (scrollview.ItemCount != Global.constant.ChatMaxSaveLine) {
					refresh = true;
				}
			}
		}
		if (refresh) {
			UpdateChatList();
		} else {
			if (scrollview.ItemCount >= Global.constant.ChatMaxSaveLine) {
				scrollview.PopFrontPushBack();
			} else {
				scrollview.PushBack();
			}
		}
	}
	
	public void OnClear(CustomEventObj obj)
	{
		if(isLock == true) {
			return;
		}
	
		CHAT_SERVER_TYPE type = (CHAT_SERVER_TYPE)(int)obj.arguments["type"];
		if (type != chatType) {
			return;
		}
		
		UpdateChatList();
	}
	
	public void OnLock(CustomEventObj obj)
	{
		CHAT_SERVER_TYPE type = (CHAT_SERVER_TYPE)(int)obj.arguments["type"];
		
		if (type != chatType) {
			return;
		}
		

		isLock = (bool)obj.arguments["lock"];
		if(isLock == false) {
			UpdateChatList();
		}
	}
	
	public void Show(bool bShow)
	{
		gameObject.SetActive(bShow);		
	}

	public void UpdateAlarm()
	{
		if (alaram) {
			bool IsNewMsg = this.IsNewMsg();
			alaram.SetActive (IsNewMsg);
		}
	}
	
	public void UpdateChatList ()
	{		
		scrollview.Init(SetCell, GetCellType, chatDataList.Count);
}
	
	void SetCell(UIMultiPrefabReuseCell cell, int index)
	{
		if (chatDataList.Invalid(index)) {
			return;
		}

		ChatItemDefault item = cell.GetComponent<ChatItemDefault>();

		if (item != null) {
			item.SetData(chatDataList[index], chatType, CommonColor.ChatColor((int)chatType));
		}
		ChatItemSystem systemItem = cell.GetComponent<ChatItemSystem>();
		if (systemItem != null) {
			systemItem.SetMessage(chatDataList[index], Color.white, 0);
		}

		// Messages count as read only while the list is visible in the hierarchy, and the alarm is
		// refreshed after each one.
		if (gameObject.activeInHierarchy && !chatDataList[index].IsRead()) {
			chatDataList[index].Read ();
			UpdateAlarm();
		}
	}
	
	int GetCellType(int index)
	{
		if (chatDataList.Invalid(index)) {
			return 0;
		}

		// COMMON and MACRO use cell prefab 0. Every other type, and any invalid index, uses 1 or 0
		// as shown.
		switch (chatDataList[index].type) {
			case CHAT_TYPE.COMMON:
			case CHAT_TYPE.MACRO:
				return 0;
		}
		return 1;
	}
}
