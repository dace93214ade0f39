/*
 * Enlarged view of one comics card. Start creates the card view and Show sets the item; RefreshUI
 * runs from both and returns early until both exist, so either order fills the card. Clicking the
 * card or the close button runs the close delegate and hides the popup.
 */
using UnityEngine;

public class ComicsCardExpandPopup : PopupBase {

	public GameObject cardParent;

	private ComicsCard card;
	private MyItem myItem;
	private OnDelegate mOnCloseDelegate;

	void Start () 
	{ 
		if(card == null)
		{
			card = Global.me.myComicsCard.CreateAndAttachCard(cardParent);
		}
		RefreshUI();
	}

	void OnDestroy()
	{ 
		if(Global.isQuit)	return;

		Global.db.ClearRandomPickTable();
	}

	public bool Show(MyItem myItem)
	{		
		this.myItem = myItem;

		base.Show();

		RefreshUI();

		return true;
	} 

 
	public void SetDelegate_OnClose(OnDelegate onDelegate)
	{
		mOnCloseDelegate = onDelegate;
	}

	public void OnClick_Close()
	{
		if(mOnCloseDelegate != null)
		{
			mOnCloseDelegate();
		}

		Hide();
	}

	void RefreshUI()
	{								 
		if(null == myItem || null == myItem.Data || null == card)
			return; 
		
		card.SetData(0, myItem, delegate(int index, MyItem item) {
			OnClick_Close();
		}, true);
	}
}
