/*
 * Shows the newest chat message as a banner that slides in, stays for DisplayTime seconds and
 * slides out. Chat append events, and a check of the latest general and alliance chat, put a
 * message into the static currentChatData. A polling coroutine plays it whenever no in or out
 * animation is running. The same loop loads in-game notices about once a second and appends the
 * next unread one to chat as a system message.
 */
using System.Collections;

using UnityEngine;

public class InGameNoticeWindow : MonoBehaviour
{
	public enum STATE
	{
		NONE,
		IN,
		SHOW,
		OUT
	}

	public GameObject root;

	public ChatItemSystem item;

	public Animation ani;

	private bool mIsStarted;

	private float DisplayTime = 3f;

	private InGameNoticeWindow.STATE state;

	/// <summary>
	/// These are static, so the pending message and the last shown timestamp survive re-enabling
	/// and are shared by every instance.
	/// </summary>
	private static ChatData currentChatData = null;

	private static CHAT_SERVER_TYPE chatServerType;

	private static long latestTimestamp;

	private float inAniTime;

	private float outAniTime;

	private readonly string inAniName = "InGameNotice";

	private readonly string outAniName = "InGameNoticeOut";

	private void Start()
	{
		NGUITools.SetLayer(base.gameObject, base.transform.parent.gameObject.layer);
		this.inAniTime = this.ani[this.inAniName].length;
		this.outAniTime = this.ani[this.outAniName].length;
		this.mIsStarted = true;
		Global.Event.addEventListener(CUSTOM_EVENT.CHAT_APPEND, base.gameObject, "OnEventChatAppend", 9999999);
		base.StartCoroutine(this.UpdateUIRountion());
	}

	private void OnEnable()
	{
		if (this.root != null)
		{
			this.root.SetActive(false);
		}
		// Start runs after the first OnEnable, so the coroutine is started here only on later
		// enables; deactivating the game object stops it.
		if (this.mIsStarted)
		{
			base.StartCoroutine(this.UpdateUIRountion());
		}
	}

	private void UpdateCurrentChatData()
	{
		ChatData chatData = Global.chatClient.latestChatData;
		if (Global.chatClientAlliance.latestChatData != null)
		{
			// Picks whichever of the general and alliance latest messages is newer, and queues it
			// only if it is newer than the last one shown.
			if (chatData == null || chatData.timeStampTick < Global.chatClientAlliance.latestChatData.timeStampTick)
			{
				chatData = Global.chatClientAlliance.latestChatData;
			}
		}
		if (chatData == null)
		{
			return;
		}
		if (chatData.timeStampTick > latestTimestamp)
		{
			currentChatData = chatData;
		}
	}

	private IEnumerator UpdateUIRountion()
	{
		this.state = InGameNoticeWindow.STATE.NONE;
		WaitForSeconds w = new WaitForSeconds(0.1f);
		int count = 0;
		this.UpdateCurrentChatData();
		while (true)
		{
			this.Play();
			yield return w;
			// count starts at 0, so notices are checked on the first tick and then on every tenth
			// 0.1s tick.
			if (count == 0)
			{
				this.CheckNotice();
				count = 10;
			}
			count--;
		}
	}

	private void CheckNotice()
	{
		Global.me.inGameNoticeInfo.LoadNoticeEvents();
		InGameNoticeData nextNotice = Global.me.inGameNoticeInfo.GetNextNotice();
		if (nextNotice != null)
		{
			Global.me.inGameNoticeInfo.SetNoticeMessageAsRead(nextNotice.key, true);
			Global.chatClient.AppendSystem(nextNotice.msg, 0L, CHAT_TYPE.NONE);
		}
	}

	private void Play()
	{
		if (!this.mIsStarted)
		{
			return;
		}
		if (this.root == null)
		{
			return;
		}
		// A message arriving during an in or out animation stays queued; during SHOW it replaces
		// the current banner.
		if (this.state == InGameNoticeWindow.STATE.IN || this.state == InGameNoticeWindow.STATE.OUT)
		{
			return;
		}
		if (currentChatData != null)
		{
			this.Play(currentChatData);
			// Recording the timestamp keeps UpdateCurrentChatData from queuing the same message
			// again.
			latestTimestamp = currentChatData.timeStampTick;
			currentChatData = null;
		}
	}

	private void Play(ChatData data)
	{
		// The string overloads are paired because StopCoroutine(string) only stops coroutines
		// started by name.
		this.StopCoroutine("PlayRountine");
		base.StartCoroutine("PlayRountine", data);
	}

	private void OnEventChatAppend(CustomEventObj obj)
	{
		CHAT_SERVER_TYPE serverType = (CHAT_SERVER_TYPE)((int)obj.arguments["type"]);
		ChatData chatData = obj.arguments["data"] as ChatData;
		// Multi-server chat and messages not meant for preview are ignored.
		if (serverType == CHAT_SERVER_TYPE.MULTI)
		{
			return;
		}
		if (!chatData.IsPreView())
		{
			return;
		}
		chatServerType = serverType;
		currentChatData = chatData;
	}

	private IEnumerator PlayRountine(ChatData data)
	{
		// A banner that is still showing is played out before the new one comes in.
		if (this.state == InGameNoticeWindow.STATE.SHOW)
		{
			this.state = InGameNoticeWindow.STATE.OUT;
			this.ani.Play(this.outAniName);
			yield return new WaitForSeconds(this.outAniTime);
		}
		this.root.SetActive(true);
		this.state = InGameNoticeWindow.STATE.IN;
		if (data.isSystem)
		{
			this.item.SetMessage(data, Color.white, 0f);
		}
		else
		{
			this.item.SetMessage(data, CommonColor.ChatColor((int)InGameNoticeWindow.chatServerType), 0f);
		}
		this.ani.Play(this.inAniName);
		yield return new WaitForSeconds(this.inAniTime);
		this.state = InGameNoticeWindow.STATE.SHOW;
		yield return new WaitForSeconds(this.DisplayTime);
		this.state = InGameNoticeWindow.STATE.OUT;
		this.ani.Play(this.outAniName);
		yield return new WaitForSeconds(this.outAniTime);
		this.root.SetActive(false);
		this.state = InGameNoticeWindow.STATE.NONE;
		yield break;
	}
}
