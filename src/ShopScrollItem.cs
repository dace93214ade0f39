/*
 * Displays one shop entry in a scrolling grid and drives its purchase flow. SetData stores the
 * item and two callbacks, then fills labels, icon, bonus and VIP badges, and chooses which price,
 * sale or free-purchase widgets are visible. Free-type and plus-one items get a once-per-second
 * refresh. A click runs confirmation popups before sending a goods or billing request, and the
 * response methods either refresh the row or pass the error on.
 */
using UnityEngine;
using LitJson;

public class ShopScrollItem : UICustomGridItem
{
	public Vector2 cellSize;
	public Vector2 cellOffset;
	public UILabel title;
	public UILabel desc;
	public UITexture icon;
	public UIButton buyBtn;
	public UIButtonOffset buyBtnOffset;
	public UISprite priceIcon;
	public UILabel price;
	public UILabel currencyLabel;
	public GameObject sale;
	public UILabel saleOriginPrice;
	public UILabel salePrice;
	public GameObject freeTimeGroup;
	public GameObject freeBtnGroup;
	public UILabel freeTimeLabel;
	public GameObject bonus;
	public UILabel bonusLabel;
	public GameObject plusOneGroup;
	public GameObject alarm;
	public GameObject package;
	public GameObject freeTimeVip;
	public GameObject vip;
	public UILabel vipLevel;
	
	ShopItemData data_;
	
	public ShopItemData Data
	{
		get { return data_; }
	}
	
	/// <summary>
	/// Set by SetData and called without a null check in BuyGoodsOk, so SetData must run before any
	/// purchase response arrives.
	/// </summary>
	BuyDeleage onBuyGoods;
	
	DBTable.UpdateShopTableDelegate updateShopTableDelegate;
	
	bool mPressHold;
	float mPressHoldTime;
	
	/// <summary>
	/// The handler may set deleteGoods to true to report that the entry was removed, which skips
	/// the refresh after purchase.
	/// </summary>
	public delegate void BuyDeleage(string text, ShopItemData data, ref bool deleteGoods);
	
	private void Update()
	{
		if(mPressHold)
		{
			float diffTime = RealTime.time - mPressHoldTime;

			if(diffTime > 1.0f)
			{
				UIDragScrollView uids = this.gameObject.GetComponent<UIDragScrollView>();
				if(uids != null && uids.scrollView != null)
				{
					uids.scrollView.Press(false);
				}
			}
		}
	}

	public override float CellHeight()
	{
		return cellSize.y;
	}
	
	public override float CellWidth()
	{
		return cellSize.x;
	}
	
	public override float CellOffsetX()
	{
		return cellOffset.x;
	}
	
	public override float CellOffsetY()
	{
		return cellOffset.y;
	}
	
	/// <summary>
	/// Must run before any other use of the row, because InitUI and the click paths read data_
	/// without a null check.
	/// </summary>
	public void SetData(ShopItemData data, BuyDeleage buyGoodsDelegate, DBTable.UpdateShopTableDelegate updateShopTableDelegate)
	{
		this.data_ = data;
		this.onBuyGoods = buyGoodsDelegate;
		this.updateShopTableDelegate = updateShopTableDelegate;
		
		InitUI();
	}
	
	void InitUI()
	{
		title.text = data_.name;
		desc.text = data_.desc;
		
		CommonUtil.SetExtendTexture(icon, data_.tex, data_.alphaTex);
		
		icon.MakePixelPerfect();

		SetSpriteByPriceType(priceIcon, data_.priceType);

		UpdateUI();
		
		bonus.SetActive(data_.isBonus);
		if(data_.isBonus)
		{
			// Item-table rewards read as a count and others as an added amount; for a non-item
			// bonus named Gold with qty 100 the label is "Gold +100".
			string expression = RewardData.IsItemTable(data_.bonus.type) ? "{0} X {1}" : "{0} +{1}";
			bonusLabel.text = string.Format(expression, data_.bonus.name, data_.bonus.qty);
		}

		UpdateVIPItemUI();

		CheckUpdateUIOnTime();
	}
	
	void UpdatePrice()
	{
		if (data_.priceType == PRICE_TYPE.IAP)
		{
			// Uses the store's localized currency and price; when no details come back, the label
			// falls back to USD and the table price string.
			IAPSkuDetails li = Plugins.FenretosIAP.GetProductDetails(data_.itemCode);
			if (li != null)
			{
				currencyLabel.text = li.localcurrency;
				price.text = li.price;
			}
			else
			{
				currencyLabel.text = "USD";
				price.text = data_.priceStr;
			}
		}
		else
		{
			price.text = data_.priceStr;
		}
	}

	void OnEnable()
	{
		CheckUpdateUIOnTime();
	}

	public void OnClickShowVIPBenefit()
	{
		Global.VIPBenefitPopup.Show();
	}

	void OnDisable()
	{
		// Stops the repeating refresh while hidden; OnEnable starts it again if the item still
		// needs it.
		CancelInvoke();
	}

	void CheckUpdateUIOnTime()
	{
		// Cancelling first keeps repeated calls from SetData and OnEnable from stacking several
		// one-second schedules.
		CancelInvoke();
		
		if(IsUpateUIOnTime())
		{
			// UpdateUIOnTime is invoked by name, so renaming it silently stops the refresh.
			InvokeRepeating("UpdateUIOnTime", 1.0f, 1.0f);
		}
	}

	void UpdateUI()
	{
		UpdateAlarm();
		
		if(data_.isFreeType)
		{
			if(data_.isFreeNow)
			{
				freeTimeGroup.SetActive(false);
				freeBtnGroup.SetActive(true);
				price.gameObject.SetActive(false);
				priceIcon.gameObject.SetActive(false);
				sale.SetActive(false);

			}
			else
			{
				freeTimeGroup.SetActive(true);
				freeTimeLabel.text = data_.NextFreePurchaseTimeString;
				freeBtnGroup.SetActive(false);
				priceIcon.gameObject.SetActive(true);

				if(Global.me.vipSystem.HasBenefit(ABILITY.VIPFreeDrawIntervalDown))
				{
					freeTimeVip.SetActive(true);
				}
				else
				{
					freeTimeVip.SetActive(false);
				}
			}
			
			// Set even when the price label is hidden; for non-sale items the branch below
			// overwrites it through UpdatePrice.
			price.text = data_.priceStr;
		}
		else
		{
			freeBtnGroup.SetActive(false);
			freeTimeGroup.SetActive(false);
		}
		
		if(!data_.isFreeNow)
		{
			if(data_.IsOnSale)
			{
				price.gameObject.SetActive(false);
				sale.SetActive(true);
				// [s] is NGUI strikethrough markup, so the original price shows crossed out beside
				// the sale price.
				saleOriginPrice.text = "[s] " + data_.priceStr;
				salePrice.text = data_.salePriceStr;
			}
			else
			{
				price.gameObject.SetActive(true);
				sale.SetActive(false);
				
				UpdatePrice();
			}

			// plusOneGroup and package may be left unassigned; they are skipped when null.
			if(plusOneGroup != null)
			{
				plusOneGroup.SetActive(data_.IsPlusOne());
			}
		}
		else if(plusOneGroup != null)
		{
			plusOneGroup.SetActive(false);
		}
		
		if(package != null)
		{
			package.SetActive(data_.goods.isPackage);
		}

		UpdateVIPItemUI();
	}

	void UpdateUIOnTime()
	{
		UpdateUI();
	}
	
	bool IsUpateUIOnTime()
	{
		// Null-safe, so an OnEnable before SetData schedules nothing.
		if(data_ != null)
		{
			return data_.isFreeType || data_.IsPlusOne();
		}
		
		return false;
	}
	
	public void SetSpriteByPriceType(UISprite spr, PRICE_TYPE type)
	{
		string spriteName = string.Empty;
		
		switch(type)
		{
		case PRICE_TYPE.GOLD: 	spriteName = "lobby_2"; 		break;
		case PRICE_TYPE.CASH: 	spriteName = "lobby_3"; 	break;
		case PRICE_TYPE.FRIENDSHIPPOINT: 	spriteName = "lobby_4"; 	break;
				case PRICE_TYPE.TROPHY: 	spriteName = "coin_pvp01"; 	break;
				case PRICE_TYPE.CHAOTIC: 	spriteName = "coin_chaotic01"; 	break;
		}
		

		// Types not listed above, IAP included, leave the sprite name empty.
		CommonUtil.SetSprite(priceIcon, spriteName, 0);

		// The currency label is shown only for IAP prices, and UpdatePrice fills its text.
		currencyLabel.cachedGameObject.SetActive(type == PRICE_TYPE.IAP);
	}
	
	public void BuyCashItem()
	{
		Global.packetTransfer.StartBilling(gameObject, data_.itemCode);
	}	
	
	public void StartBillingFail(string errorCode)
	{
		PacketErrorcode.StartBillingFail(errorCode, updateShopTableDelegate);
	}
	
	void OnTestVerifyBillingOk(string text)
	{
		// "now" is read first so the free-shop list gets that time no matter where the property
		// sits in the response.
		long now = JsonUtil.GetValueLong(text, "now");
		JsonReader reader = new JsonReader(text);

		// Walks every property token in the response; names other than the three below are
		// skipped.
		while( reader.Read() )
		{
			if( reader.Token != JsonToken.PropertyName )
			{
				continue;
			}

			string propertyName = JsonUtil.GetPropertyName( reader );

			if( propertyName.Equals( "vip" ) )
			{
				Global.me.vipSystem.LoadJson(reader, false);
			}
			else if( propertyName.Equals( "leftHiddenEncounters" ) )
			{
				Global.me.vipSystem.remainingDimensionRiftCount = JsonUtil.GetValueInt(reader);
			}
			else if( propertyName.Equals( "fpi" ) )
			{
				Global.me.shopEvent.freeShop.LoadFreeShopItemList(reader, now);
			}
		}
	}

	void OnClick()
	{
		OnClickBuy();
	}

	public void OnClickBuy()
	{
		// Items that cannot be bought do nothing on click, except cash boosters, which show the
		// SHOP_BOOSTER_EXISTS message.
		if (data_.IsEnableBuy())
		{
			if (data_.priceType != PRICE_TYPE.IAP)
			{
				var result = data_.CheckBuyPackageItem();
				switch (result)
				{
					case ShopItemData.ResultBuyPackage.NoBuyAbleCount:
						Global.popup.ShowOk(Localization.Get("PACKAGE_08"));
						return;

					// Only part of the package can be bought, so the exclude popup is shown in
					// place of the usual confirm and is given BuyOkClick as its callback.
					case ShopItemData.ResultBuyPackage.PartialBuyAbleCount:
						PackageItemExcludePopup.Show(() =>
						{
							BuyOkClick();
						}, data_);
						return;

					default:
						// Passes this GameObject and the method name BuyOkClick, so the popup's
						// accept path depends on that name.
						Global.popup.ShowOkCancel(string.Format(Localization.Get("SHOP_OKCANCEL"), data_.name), gameObject, "BuyOkClick");
						break;
				}
			}
			else
			{
				if (data_.IsSubscription && !Plugins.FenretoS.isChannelConnected)
				{
					Global.popup.ShowOkCancel(string.Format(Localization.Get("SHOP_OKCANCEL_WARNING"), data_.name), gameObject, "BuyCashItem");
				}
				else
				{
					BuyCashItem();
				}
			}
		}
		else if(data_.isCashBooster)
		{
			Global.popup.ShowOk(string.Format(Localization.Get("SHOP_BOOSTER_EXISTS"), data_.name));
		}
	}
	
	public void BuyOkClick()
	{
		Global.packetTransfer.BuyGoods(gameObject, data_.id, data_.isFreeNow);
	}
	
	void BuyGoodsOk(BuyGoodsResult result)
	{
		bool deleteGoods = false;
		
		onBuyGoods(result.json, data_, ref deleteGoods);
		
		if(!deleteGoods)
		{
			UpdateUI();
		}	
	}
	
	public void UpdateAlarm()
	{
		bool isNew = Global.me.myShop.HasNew(data_);
		
		if(isNew != alarm.activeSelf)
		{
			alarm.SetActive(isNew);
		}
	}

	void BuyGoodsFail(string text)
	{
		// Recomputes the next free-purchase time from WWWUtil.recentNow before the shared failure
		// handling runs.
		data_.RefreshNextFreePurchaseTime(WWWUtil.recentNow);
		PacketErrorcode.BuyGoodsFail(text, updateShopTableDelegate);
	}
	
	public void OnClickPackage()
	{
		PackageItemPopup.Show(data_, Localization.Get("PACKAGE_01"), 
		                      PACKAGE_SHOW_TYPE.PREVIEW, SCENE.Shop);
	}

	void UpdateVIPItemUI()
	{
		// A required level above zero shows the badge with that level; zero or below hides it.
		bool isVIP = data_.requiredVIPLevel > 0;

		if (isVIP)
		{
			vip.SetActive(true);
			vipLevel.text = data_.requiredVIPLevel.ToString();
		}
		else
		{
			vip.SetActive(false);
		}
	}
	
	
	PopupUI refPopup;
	
	/// <summary>
	/// Created from the asset bundle on first read and kept inactive; assigning any value, even
	/// null, passes the cached popup to DestroyObject and clears the reference, so the next read
	/// creates a new one.
	/// </summary>
	PopupUI popup
	{
		get
		{
			if(refPopup == null)
			{
				GameObject original = AssetBundleLoader.Load<GameObject>("ui/UIBuyConfirmPopup.prefab");
				GameObject instance = Object.Instantiate(original, Vector3.zero, Quaternion.identity) as GameObject;
				
				refPopup = instance.GetComponent<PopupUI>();
				refPopup.gameObject.SetActive(false);
			}
			
			return refPopup;				
		}
		
		set
		{
			if(refPopup != null)
			{
				Object.DestroyObject(refPopup);
			}
			
			refPopup = null;
		}
	}
}
