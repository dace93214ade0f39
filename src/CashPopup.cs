/*
 * Confirmation popup for spending cash or gold. One Show overload takes a delegate and the other a
 * target object and message name; each clears the other's fields. OnClickUse runs whichever is
 * set, then resets both and hides.
 */
using UnityEngine;

public class CashPopup : PopupBase
{
	public UILabel titleLabel;
	public UILabel textLabel;
	public UILabel costLabel;
	public UISprite icon;
	

	public UILabel useButtonLabel;
	
	GameObject eventTarget;
	
	string eventName;
	PopupBase.OnDelegate onDelegate;
	
	public void Show(string title, string desc, string okBtnLabel, PRICE_TYPE priceType, int price, PopupBase.OnDelegate onDelegate)
	{
		eventTarget = null;
		eventName = string.Empty;
		this.onDelegate = onDelegate;
		
		Show_Internal(title, desc, okBtnLabel, priceType, price);
	}
	
	public void Show(string title, string desc, string okBtnLabel, PRICE_TYPE priceType, int price, GameObject eventTarget, string eventName)
	{
		this.eventTarget = eventTarget;
		this.eventName = eventName;
		onDelegate = null;
		
		Show_Internal(title, desc, okBtnLabel, priceType, price);
	}

	void Show_Internal(string title, string desc, string okBtnLabel, PRICE_TYPE priceType, int price)
	{
		titleLabel.text = title;
		textLabel.text = desc;
		// The raw number is the default; CASH and GOLD below replace it with formatted text and
		// set the icon, while other price types keep the number and the previous icon.
		costLabel.text = price.ToString();
		useButtonLabel.text = okBtnLabel;
		
		switch (priceType)
		{
		case PRICE_TYPE.CASH:
			icon.spriteName = "lobby_3";
			costLabel.text = CommonUtil.GetRequiredCash(price, false);
			break;
		case PRICE_TYPE.GOLD:
			icon.spriteName = "lobby_2";
			costLabel.text = CommonUtil.GetRequiredCoin(price, false);
			break;
		}
		
		base.Show();
	}
	public void OnClickUse()
	{
		// A target takes precedence over the delegate, and its message is sent without requiring a
		// receiver, so a missing method raises no error.
		if (eventTarget != null)
		{
			eventTarget.SendMessage(eventName, SendMessageOptions.DontRequireReceiver);
		}
		else if (onDelegate != null)
		{
			onDelegate();
		}
		
		eventTarget = null;
		eventName = string.Empty;
		onDelegate = null;
		base.Hide();
	}
}
