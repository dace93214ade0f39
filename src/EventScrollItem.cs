/*
 * Binds one row of the event list. SetData stores the event and the click callback, loads a
 * thumbnail chosen by event type, shows the selection highlight, and restarts a once-per-second
 * coroutine. That coroutine refreshes the remaining time and the state tag. OnClick hands the
 * stored event back to the callback.
 */
using UnityEngine;
using System.Collections;

public class EventScrollItem : cUIScrollListBase
{
	public UILabel	title;
	public UILabel	remainTime;

	public UISprite	stateIcon;
	public UILabel	stateLabel;

	public UITexture	thumbnail;
	public UISprite		select;

	ServerEvent	serverEvent;

	public delegate void OnClickDelegate(ServerEvent serverEvent);
	OnClickDelegate onClickDelegate;

	public void SetData(ServerEvent serverEvent, OnClickDelegate onClickDelegate, bool select)
	{
		this.serverEvent = serverEvent;
		this.onClickDelegate = onClickDelegate;
		this.title.text = serverEvent.title;

		// The name is built from eventType minus one, padded to two digits. For example, eventType
		// 3 gives "event_thumbnail02", loaded from "ui/event/event_thumbnail02.png".
		string thumbnailName = string.Format("event_thumbnail{0:D2}", (int)serverEvent.eventType-1);
		Texture eventThumbnail = AssetBundleLoader.Load<Texture>("ui/event/" + thumbnailName + ".png");
		Texture eventThumbnailAlpha = AssetBundleLoader.Load<Texture>("ui/event/event_thumbnail_alpha.png");
		CommonUtil.SetExtendTexture(thumbnail, eventThumbnail, eventThumbnailAlpha, false);
		
		this.select.gameObject.SetActive(select);
		// The sound plays every time a row is bound as selected, which includes each scroll
		// refresh that rebinds it.
		if ( select)
		{
			Global.audioMgr.PlaySFX("ui_click");
		}

		InitRemain();
	}

	void OnClick()
	{
		if ( onClickDelegate != null)
		{
			onClickDelegate(serverEvent);
		}
	}

	void InitRemain()
	{
		// Restarting by name leaves one loop per item when a recycled row receives SetData again.
		StopCoroutine("UpdateRemain_Routine");
		StartCoroutine("UpdateRemain_Routine");
	}

	IEnumerator UpdateRemain_Routine()
	{
		WaitForSeconds w = new WaitForSeconds(1f);

		while (true)
		{
			if ( serverEvent != null)
			{
				// READY takes precedence over isNew and shows the time until start. Any other
				// event shows the time until end, with the tag hidden unless it is new.
				if ( serverEvent.state == EVENT_STATE.READY)
				{
					remainTime.text = serverEvent.startRemainString;
					stateIcon.gameObject.SetActive(true);
					stateIcon.spriteName = "event_tag_next";
					stateLabel.text = Localization.Get("EVENT_04");
				}
				else if ( serverEvent.isNew)
				{
					remainTime.text = serverEvent.remainString;
					stateIcon.gameObject.SetActive(true);
					stateIcon.spriteName = "event_tag_new";
					stateLabel.text = Localization.Get("EVENT_03");
				}
				else
				{
					remainTime.text = serverEvent.remainString;
					stateIcon.gameObject.SetActive(false);
				}
			}

			yield return w;
		}
	}

}
