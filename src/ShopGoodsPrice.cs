/*
 * Renders a goods price button in one of two modes: a single centered text (free, sold out,
 * joint-buying refund, or a bundle's free or buy label), or a price built from icon, currency and
 * amount widgets. Init picks the mode. SetPrice fills the price widgets by price type; for in-app
 * purchases it uses store product details when present and otherwise the goods' own price string.
 * Discounted non-IAP goods show both an original and a sale price. SortCenter then lays the
 * visible widgets out left to right, centered on zero, and Refresh re-evaluates limited and free
 * goods.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopGoodsPrice : MonoBehaviour
{	
	public bool isSortCenter = true; // 자식들 중앙 정렬 여부
	public UILabel text;
	public UILabel currency;
	public UISprite iconSpr;
	public UITexture iconTex;
	public UILabel price;
	public UILabel priceIAP; //IAP priceString

	public GameObject sale;
	public UILabel saleOriginPrice;
	public UILabel salePrice;
	

	private ShopItemData goodsData;
	private List<ShopItemData> goodsDataList;
	
	public void Init(ShopItemData goodsData, List<ShopItemData> goodsDataList)
	{
		this.goodsData = goodsData;
		this.goodsDataList = goodsDataList;

		// A non-null list switches the widget to bundle mode, where only a free or buy label is
		// shown and goodsData is not read.
		if(goodsDataList != null)	
		{
			RefreshBundle();
		}
		else
		{
			// The order matters: the joint-buying refund text takes priority over sold out, and
			// only goods matching neither get a price.
			if(goodsData.isRefund && goodsData.disable)
			{
				SetText(Localization.Get("BTN_SHOP_JOINT_BUYING_BUYGOODS"));
			}
			else if(goodsData.IslimitedGoods && goodsData.disableLimitBuy)
			{
				//한정 상품인데 팔리고 없으면 "품절"
				SetText(Localization.Get("LIMITEDGOODS_SOLD_OUT"));
			}
			else 
				SetPrice();
		}		
	}
	
	/// <summary>
	/// Hides every price widget and centers the text label at x 0, so SetPrice has to re-enable
	/// those widgets afterwards.
	/// </summary>
	private void SetText(string text_)
	{
		iconSpr.gameObject.SetActive(false);
		iconTex.gameObject.SetActive(false);
		currency.gameObject.SetActive(false);
		if(sale != null)
			sale.SetActive(false);
		price.gameObject.SetActive(false);
		
		text.pivot = UIWidget.Pivot.Center;
		text.transform.SetLocalPositionX(0f);
		text.gameObject.SetActive(true);
		text.text = text_;
	}
	
	private void Init()
	{
		Init(goodsData, goodsDataList);
	}
	
	public void SetPrice(ShopItemData goodsData)
	{
		this.goodsData = goodsData;
		SetPrice();
	}

	public void SetPrice()
	{
		
		// Free goods show the free label and skip the price layout entirely.
		if(goodsData.isFreeNow)
		{
			SetText(Localization.Get("SHOP_FREE"));		
			return;
		}

		text.gameObject.SetActive(false);
		iconSpr.gameObject.SetActive(true);
		iconTex.gameObject.SetActive(true);
		currency.gameObject.SetActive(true);
		if(sale != null)
			sale.SetActive(true);

		CommonUtil.SetSprite(iconSpr,CommonUtil.GetPriceTypeSpriteName(goodsData.priceType));
		// The currency label appears only for in-app purchases and the item texture only for
		// item-priced goods; other price types show just the sprite icon.
		currency.cachedGameObject.SetActive(goodsData.priceType == PRICE_TYPE.IAP);
		iconTex.cachedGameObject.SetActive(goodsData.priceType == PRICE_TYPE.ITEM);

		if (goodsData.priceType == PRICE_TYPE.ITEM)
			RewardData.SetTexture(iconTex, REWARD_TYPE.ITEM, goodsData.priceTypeValue,false);

		if(goodsData.priceType == PRICE_TYPE.IAP)
		{
			if(sale != null)
				sale.SetActive(false);

			price.gameObject.SetActive(true);
			IAPSkuDetails details = Plugins.FenretosIAP.GetProductDetails(goodsData.itemCode);

			// Formatted mode shows the store's complete price string in one label: priceIAP when
			// it is assigned, otherwise price. Without store details, a currency symbol chosen by
			// service region is put in front of priceStr.
			if(ServerInfo.ActiveIAPFormattedPrice)
			{
				currency.gameObject.SetActive(false);
				price.gameObject.SetActive(priceIAP == null); // priceIAP가 null이면 가격을 통째로 price에 출력	
				if(priceIAP != null)
					priceIAP.gameObject.SetActive(true);
				
				UILabel priceOutput = ( priceIAP != null )? priceIAP : price; // outpue은 priceIAP 혹은 price
				if(details != null)
				{
					priceOutput.text = details.formattedPrice;// equals "$12.99"
				}
				else
				{
					string msg = Global.service.IsGlobal() ? "$" : "¥";
					priceOutput.text = string.Format("{0}{1}",msg,goodsData.priceStr);
				}
			}
			else
			{
				// Split mode puts the currency code and the number in separate labels.
				currency.gameObject.SetActive(true);
				price.gameObject.SetActive(true);
				if(priceIAP != null)
					priceIAP.gameObject.SetActive(false);
				
				if(details != null)
				{
					currency.text = details.localcurrency;// equals "CNY" or "USD" or whatever had set
					price.text = details.price; // equals "12.99"
				}
				else
				{
					currency.text = Global.service.IsGlobal() ? "USD" : "CNY";
					price.text = goodsData.priceStr;
				}
			}
		}
		else
		{
			if(sale != null)
				sale.SetActive(goodsData.IsOnSale);

			currency.gameObject.SetActive(false);
			if(priceIAP != null)
				priceIAP.gameObject.SetActive(false);
			
			// sale.activeSelf equals IsOnSale here, because it was set just above.
			if(sale != null && sale.activeSelf)
			{
				price.gameObject.SetActive(false);
				if(saleOriginPrice != null)
				{
					// The [s] prefix is NGUI strikethrough markup, so the original price is shown
					// crossed out.
					saleOriginPrice.text = "[s] " + goodsData.priceStr;					
				}
				
				if(salePrice != null)
				{
					salePrice.text = goodsData.salePriceStr;					
				}
			}
			else
			{
				price.gameObject.SetActive(true);
				price.text = goodsData.curPriceStr;
			}
		}


		if(isSortCenter) SortCenter();
	}

	/// <summary>
	/// Sums the widths of sprites and textures and the printed sizes of labels, then places the
	/// widgets from minus half the total. Example: icon 30, currency 40 and price 60 give a total
	/// of 130, so the widgets land at -65, -35 and 5.
	/// </summary>
	private void SortCenter()
	{
		// The trailing space is included in the currency's printed size, which leaves a gap before
		// the amount.
		if(currency.gameObject.activeSelf) currency.text += " ";
		currency.overflowMethod = UILabel.Overflow.ResizeFreely;
		price.overflowMethod = UILabel.Overflow.ResizeFreely;
		if(saleOriginPrice != null) saleOriginPrice.overflowMethod = UILabel.Overflow.ResizeFreely;
		if(salePrice != null) salePrice.overflowMethod = UILabel.Overflow.ResizeFreely;

		List<UIWidget> widgetList = new List<UIWidget>();
		if(iconSpr.gameObject.activeSelf) widgetList.Add(iconSpr);
		if(currency.gameObject.activeSelf) widgetList.Add(currency);
		if(iconTex.gameObject.activeSelf) widgetList.Add(iconTex);
		if(price.gameObject.activeSelf) widgetList.Add(price);
		if(sale != null  &&sale.activeSelf) widgetList.Add(salePrice);
		
		float totalSize = 0f;
		foreach(UIWidget widget in widgetList)
		{
			widget.pivot = UIWidget.Pivot.Left;
			UILabel l = widget.gameObject.GetComponent<UILabel>();
			if(l == null)
				totalSize += widget.width;
			else
				totalSize += CommonUtil.CalculatePrintedSize(l).x;
		}
		
		float pos = -totalSize * 0.5f;
		
		foreach(UIWidget widget in widgetList)
		{
			widget.transform.SetLocalPositionX(pos);
			UILabel l = widget.gameObject.GetComponent<UILabel>();
			if(l == null)
				pos += widget.width;
			else
				pos += CommonUtil.CalculatePrintedSize(l).x;
		}
		//sale 정렬
		if(sale != null  && sale.activeSelf)
		{
			// Aligns the right edges of the two prices. Example: a sale price 80 wide at x 10 and
			// an original price 50 wide give 40, so both prices end at 90.
			pos = CommonUtil.CalculatePrintedSize(salePrice).x - CommonUtil.CalculatePrintedSize(saleOriginPrice).x;
			pos += salePrice.transform.localPosition.x;
			saleOriginPrice.pivot = UIWidget.Pivot.Left;
			saleOriginPrice.transform.SetLocalPositionX(pos);
		}
	}
	
	/// <summary>
	/// Limited goods are rebuilt through Init on every call. Free-type goods switch between price
	/// and free text only when the text label's visibility disagrees with isFreeNow.
	/// </summary>
	public void Refresh()
	{
		if(goodsData.IslimitedGoods)
		{
			Init();
		}
		else if(goodsData.isFreeType)
		{
			if(!goodsData.isFreeNow)
			{
				//무료인데 나와있으면 초기화
				if(text.gameObject.activeSelf)
					Init();
			}
			else
			{
				if(!text.gameObject.activeSelf)
					SetText(Localization.Get("SHOP_FREE"));
			}
		}
	}


	public void RefreshBundle()
	{
		// The free label appears if any item in the bundle is free now; otherwise the generic buy
		// label is shown.
		bool free = goodsDataList.Find(d =>{return d.isFreeNow;}) != null;
		if(free)
		{
			SetText(Localization.Get("SHOP_FREE"));
		}
		else
		{
			SetText(Localization.Get("BTN_SHOP_BUY"));
		}
	}

}
