/*
 * Cycles a label through group-buying messages. SetData builds the list from the buyer count and,
 * when a refund tier applies, its refund cash. UpdateUI shows the first message, then, while there
 * are two or more, waits delay seconds, plays the parent's animation, waits animationDelay seconds
 * and shows the next message. Start launches the coroutine, and OnEnable relaunches it on later
 * activations because disabling the object stops running coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GroupBuyingDesc : MonoBehaviour
{
	public UILabel label;
	public float animationDelay;
	public float delay = 2f;

	List<string> msgList = new List<string>();

	int buyerNum;
	GroupBuyingRefundData refundData;

	int idx;

	Animation ani;

	void Awake()
	{
		this.ani = this.label.transform.parent.GetComponent<Animation>();
	}

	void Start()
	{
		// OnEnable runs before Start on the first activation, so this flag keeps that first
		// activation from starting two coroutines.
		this.isStart = true;
		this.StartCoroutine(this.UpdateUI());
	}

	bool isStart;

	void OnEnable()
	{
		if (this.isStart)
		{
			this.StartCoroutine(this.UpdateUI());
		}
	}

	public void SetData(ShopItemData goodsData)
	{
		this.buyerNum = Global.db.GetGroupBuyingSalesCount(goodsData.id);
		this.refundData = Global.db.GetCurrentGroupBuyingRefund(goodsData.id, this.buyerNum);

		this.msgList.Clear();
		this.msgList.Add(string.Format(Localization.Get("SHOP_JOINT_BUYING_VIEWBUYUSER"), this.buyerNum));

		if (this.refundData != null)
		{
			this.msgList.Add(string.Format(Localization.Get("SHOP_JOINT_BUYING_VIEWREWARD"), this.refundData.refundCash));
		}
	}

	IEnumerator UpdateUI()
	{
		// 첫번째 텍스트 갱신
		this.idx = 0;
		if (this.msgList.Valid(this.idx)) this.label.text = this.msgList[this.idx];

		// 리스트에서 하나만 있을 경우 코루틴 종료
		while (this.msgList.Count > 1)
		{
			yield return new WaitForSeconds(this.delay);

			if (this.ani != null) this.ani.Play();

			yield return new WaitForSeconds(this.animationDelay);

			// 다음 텍스트 갱신
			this.idx = (this.idx + 1) % this.msgList.Count;
			// With two messages idx alternates 0, 1, 0, and each swap takes delay plus
			// animationDelay seconds.
			this.label.text = this.msgList[this.idx];
		}
	}
}
