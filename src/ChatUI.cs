/*
 * Static front for the chat UI. Awake publishes the single instance and hands its list, preview
 * and channel label to the shared chat client. While no instance exists, the static methods do
 * nothing, except SendChat, which queues itself on the executor and runs when Start fires the
 * CHATUI_START event. Common-channel text is masked by Filter before sending.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;

public class ChatUI : MonoBehaviour 
{
	public static ChatUI instance;
	
	public UICamera rootCamera;
	public ChatList chatList;
	public ChatPreview chatPreview;
	public UILabel channelLabel;
	public UISlideMenu chatSlideMenu;

	public ChatClient chatClient
	{
		get
		{
			return Global.chatClient;
		}
	}
	
	void Awake()
	{
		instance = GetComponent<ChatUI>();
		// These references must be assigned before the client adds messages or shows channel
		// changes.
		instance.chatClient.chatList = instance.chatList;
		instance.chatClient.chatPreview = instance.chatPreview;
		instance.chatClient.channelLabel = instance.channelLabel;
		
		int channel = instance.chatClient.CurChannelIndex;
		if (channel > 0)
			instance.channelLabel.text = string.Format(Localization.Get("CHAT_CH_NO"), channel);
	}

	void OnDestroy()
	{
		instance = null;
	}

	// Use this for initialization
	void Start () 
	{		
		Global.executor.Exec(EXECUTOR_TIME.CHATUI_START);

		// A server chat flag hides the whole UI right after the start event has run queued sends.
		if (ServerInfo.IsReview(REVIEW_FLAG_TYPE.CHAT))
		{
			gameObject.SetActive(false);
		}
	}
	
	public static void Show(bool bShow)
	{
		if (null == instance)
		{
			return;
		}
		
		instance.gameObject.SetActive(bShow);

		if (!bShow)
		{
			ShowList(false);
		}
	}

	public static void ShowList(bool bShow)
	{
		if (null == instance)
		{
			return;
		}
		
		instance.ShowUI(bShow);
	}
	
	public static void SendHeroLinkChat(CHAT_TYPE type, int heroId)
	{
		if (null == instance)
			return;

		if (Global.Tutorial.IsPlaying())
			return;
		
		MyHeroInfo hero = Global.me.GetHero(heroId);
		if (hero != null)
		{
			StringBuilder sb = new StringBuilder();
			// Builds the "heroId=..,lv=..,awaken=.." payload format that ChatListItem.AddCharacter
			// parses.
			sb.AppendFormat("heroId={0},lv={1},awaken={2}", hero.HeroId, hero.Level, hero.AwakenGrade);
			instance.chatClient.SendChat(type, sb.ToString());
		}
	}
	
	public static void SendChat(CHAT_TYPE type, string msg)
	{
		if (null == instance)
		{
			Global.executor.Register(() => { 
				SendChat(type, msg);
			}, EXECUTOR_TIME.CHATUI_START, 0, EXECUTOR_TYPE.ALL, 0f);
			return;
		}
		
		if (type == CHAT_TYPE.COMMON)
			msg = Filter(msg);
		instance.chatClient.SendChat(type, msg);
	}
	
	public static void AppendSystem(string text)
	{
		if (null == instance)
		{
			return;
		}
		instance.chatClient.AppendSystem(text);
	}

	public static string Filter(string msg)
	{
		if (BanWordData.Instance.wordList.ContainsKey(1))
		{
			foreach (string banWord in BanWordData.Instance.wordList[1])
			{
				// Each case-insensitive match is replaced in place and the search starts again
				// from the beginning, so banned "bad" turns "so BAD" into "so ***".
				while (true)
				{
					int pos = msg.IndexOf(banWord, System.StringComparison.OrdinalIgnoreCase);
					if (pos >= 0)
					{
						string orgWord = msg.Substring(pos, banWord.Length);
						msg = msg.Remove(pos, banWord.Length);
						msg = msg.Insert(pos, GetReplaceWord(orgWord));
					}
					else
					{
						break;
					}
				}
			}
		}

		return msg;
	}

	private static string GetReplaceWord(string banWord)
	{
		string replaceWord = string.Empty;
		int len = banWord.Length;
		// One asterisk per character, so the length and the positions of later text are kept.
		while (len-- > 0)
		{
			replaceWord += "*";
		}
		return replaceWord;
	}

	public void ShowUI(bool bShow)
	{
		// Pushing the camera when shown and popping it when hidden keeps input routing in step
		// with visibility.
		rootCamera.gameObject.SetActive( bShow );
		if (bShow)
			Global.UiCollisionManager.PushRootCamera(gameObject, rootCamera);
		else
			Global.UiCollisionManager.PopAllCamerasWithGameObject(gameObject);
	}
	
	void OnDisable()
	{
		if (chatSlideMenu)
		{
			chatSlideMenu.CloseImmediatly();
		}
	}
}
