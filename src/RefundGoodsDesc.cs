/*
 * Rotates descriptive messages on one label for a shop item. SetData builds the list: the buyer
 * count first, then a free-gift line or a group-buying refund line. UpdateUI shows the first
 * message and, when there are more, plays the parent's animation and advances every delay plus
 * animationDelay seconds. Start launches the coroutine, and OnEnable relaunches it after later
 * re-enables, since deactivation stops coroutines.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

public class RefundGoodsDesc : MonoBehaviour
{
	public UILabel label;
	public float delay = 2f;
	public float animationDelay = 0;
	
	private List<string> msgList = new List<string>();
	private int buyerNum;
	private int idx;
	
	private Animation ani;
	private bool isStart;
	
	void Awake()
	{
		ani = label.transform.parent.GetComponent<Animation>();
	}
	void Start()
	{
		isStart = true;
		
		StartCoroutine( UpdateUI() );
	}
	
	void OnEnable()
	{
		// OnEnable runs before Start, so this flag keeps the first enable from starting a second
		// coroutine.
		if (isStart == true)
		{
			StartCoroutine( UpdateUI() );
		}
	}
	
	
	public void SetData(ShopItemData goodsData)
	{
		buyerNum = goodsData.sales;		
		msgList.Clear();
				
		msgList.Add(string.Format(Localization.Get("SHOP_JOINT_BUYING_VIEWBUYUSER"), buyerNum));
		
		if (goodsData.isFreeGift)
		{
			if (goodsData.currentBuyFreeGiftCount > 0)
			{
				// The 02 text is used when the bought count equals the free-gift count, and the 01
				// text otherwise.
				string tag = goodsData.freeGiftCount == goodsData.currentBuyFreeGiftCount ? "SHOP_FREEGIFT_02" : "SHOP_FREEGIFT_01";
				msgList.Add(string.Format(Localization.Get(tag), goodsData.currentBuyFreeGiftCount));
			}
		}
		else
		{
			// The refund tier is looked up from the goods id and the current buyer count.
			GroupBuyingRefundData groupBuyingRefundData = Global.db.GetCurrentGroupBuyingRefund(goodsData.id, buyerNum);
			if (groupBuyingRefundData != null)
			{
				msgList.Add(string.Format(Localization.Get("SHOP_JOINT_BUYING_VIEWREWARD"), groupBuyingRefundData.refundCash));
			}
		}
	}
	
	
	private IEnumerator UpdateUI()
	{
		idx = 0;
		if (msgList.Valid(idx))
		{
			label.text = msgList[idx];
		}

		
		// A single message never cycles. The count is re-read on each pass, and with three
		// messages idx goes 0, 1, 2, 0.
		while (msgList.Count > 1)
		{
			yield return new WaitForSeconds(delay);
			
			if (ani != null)
			{
				ani.Play();
			}
			
			yield return new WaitForSeconds(animationDelay);
			
			idx = (idx + 1) % msgList.Count;
			label.text = msgList[idx];	
		}
	}
}
