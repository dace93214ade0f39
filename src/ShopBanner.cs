/*
 * Shows shop event banner text on up to two labels and refreshes the banner queue when enabled.
 * Both labels share one sequence counter, so advancing either label also moves the index the other
 * label will use next.
 */
using UnityEngine;

public class ShopBanner : MonoBehaviour
{
	public UILabel label1;
	public UILabel label2;
	
	private int bannerSeq_;
	
	void OnEnable()
	{
		Global.me.shopEvent.UpdateBannerQueue();
		
		if(label1 != null)
		{
			label1.text = Global.me.shopEvent.GetBannerString(bannerSeq_);
		}
		
		if(label2 != null)
		{
			label2.text = Global.me.shopEvent.GetBannerString(bannerSeq_);
		}
	}
	
	public void OnNextBannerForLabel1()
	{
		if(label1 != null)
		{
			label1.text = Global.me.shopEvent.GetBannerString(++this.bannerSeq_);
		}	
	}
	
	public void OnNextBannerForLabel2()
	{
		if(label2 != null)
		{
			label2.text = Global.me.shopEvent.GetBannerString(++this.bannerSeq_);
		}
	}
}
