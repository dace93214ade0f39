/*
 * Shows one shop bundle. Show stores the ShopBundleData, and Refresh fills the title, the
 * description and one ShopBundleItem slot per goods, then builds a shuffled list of hero rewards
 * that the UpdateHero coroutine cycles through the lobby preview. Slots call back into Buy, and
 * BuyGoodsOk calls Refresh again. Show calls Refresh only once Start has set isStart and found the
 * camera.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
public class SceneShopBundleItem : SceneBase<SceneShopBundleItem> {
	private ShopBundleData bundleData;
	private List<ShopItemData> goodsDataList;
	public UILabel title;
	public UILabel desc;
	public LobbyCharacterView preview;
	public float previewRefreshTime = 10.0f;
	public ShopBundleItem[] items;
	public HeroClassIcon classIcon;
	public UILabel synastryLabel;
	public UILabel nameLabel;
	private ShopItemData buyingGoods;
	private List<RewardData> previewList = new List<RewardData>();
	private bool isStart = false;
	private int previewSeq = 0;
	private UICamera cam;

	void Awake() {
		AddScene(SCENE.ShopBundleItem);
	}

	// Use this for initialization
	void Start () {
		isStart = true;
		cam = GetComponentInChildren<UICamera>();
		Refresh();
	}
	
	public override void Show(bool isBack, object opt)
	{
		base.Show (isBack, opt);

		// A null opt keeps the bundle from the previous Show, so Refresh must not run before a
		// bundle has been given once.
		if(opt != null)
		{
			bundleData = (ShopBundleData)opt;
			goodsDataList = bundleData.items;
		}

		MultiGachaItemPopup.CheckShow();

		if(isStart) Refresh();
	}

	public override void Hide(bool isBack)
	{
		base.Hide (isBack);
		MultiGachaItemPopup.CheckHide();
	}

	void Buy(ShopItemData goodsData) {		
		buyingGoods = goodsData;

		// The callback given to IsEnableBuy reloads shop data and then calls Refresh; when
		// IsEnableBuy returns false, nothing else happens.
		if(goodsData.IsEnableBuy(new PopupUI.PopupDelegate(() => {
			Global.db.ForceUpdateShopData(new DBTable.UpdateShopTableDelegate(Refresh));
		}))) {
			// Non-IAP goods go through a confirm popup before the buy request, and IAP goods start
			// billing only if CanBuyCashItem allows it.
			if(goodsData.priceType != PRICE_TYPE.IAP) {
				BuyConfirmPopup.Show(goodsData, goodsData.buyDesc, new PopupUI.PopupDelegate(() => {
					Global.packetTransfer.BuyGoods(this.gameObject, goodsData.id, goodsData.isFreeNow);
				}));
			} else {
				if(BuyCashItemOperation.CanBuyCashItem()) {
					BuyCashItemOperation.BuyCashItem(goodsData, new PopupUI.PopupDelegate(()=>
					{
						Global.packetTransfer.StartBilling(this.gameObject, goodsData.itemCode);
					}));
				}
			}	
		}
	}

	void Refresh()
	{
		title.text = bundleData.name;
		desc.text = bundleData.desc;
		for(int i = 0; i < items.Length; i ++)
		{
			// Slots past the goods count are hidden and get no data: with 4 slots and 2 goods,
			// slots 2 and 3 go inactive.
			items[i].gameObject.SetActive(i < goodsDataList.Count);
			if(items[i].gameObject.activeSelf)
			{
				items[i].SetData(goodsDataList[i], new ShopBundleItem.BuyDeleage(Buy));
			}
		}
		// Only the first goods found in randomPickTable supplies previews, filtered to hero
		// rewards; if none is found the list stays empty and UpdateHero ends at once.
		previewList = new List<RewardData>();
		foreach(ShopItemData goods in goodsDataList)
		{
			if(Global.db.randomPickTable.ContainsKey(goods.goodsVal))
			{
				previewList = new List<RewardData>(Global.db.randomPickTable[goods.goodsVal].rewards);
				previewList.RemoveAll(d=>d.type != REWARD_TYPE.HERO);
				previewList.Shuffle();
				break;
			}
		}
		
		previewSeq = 0;
		// Stopping by name before restarting keeps one preview loop running after repeated Refresh
		// calls.
		StopCoroutine("UpdateHero");
		StartCoroutine("UpdateHero");		
	}
		
	IEnumerator UpdateHero()
	{
		WaitForSeconds w = new WaitForSeconds(previewRefreshTime);
		while(previewList.Count > 0)
		{
			LobbyPreviewManager.PreviewHeroId = previewList[previewSeq].value;
			preview.LoadPreviewHero(8);

			//after load , need call below cmd
			preview.RotateHeroWithAngle(0,180.0f);
			preview.PlaySuccAnimation(0);

			// mute
			if (!cam.IsCollisionEnabled())
			{
				GameObject previewHero = Global.lobbyPreviewMgr.GetPreviewHero().obj;
				if (previewHero != null)
				{
					AudioSource src = previewHero.GetComponentInChildren<AudioSource>();

					if (src != null)
						src.mute = true;
				}
			}

			HeroData currentHero = Global.db.GetHeroData(LobbyPreviewManager.PreviewHeroId);
			if (currentHero != null)
			{
				classIcon.SetData(currentHero);
				synastryLabel.text = currentHero.ClassTypeName;
				nameLabel.text = currentHero.Name;
			}
			yield return w;
			previewSeq++;
			// Wraps the index: with 3 heroes it runs 0, 1, 2, 0.
			previewSeq = previewSeq % previewList.Count;
		}
	}

	void BuyGoodsOk(BuyGoodsResult result)
	{
		Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.BUYED, null));
		Global.me.OnBuyGoodsOk(result, buyingGoods);
		if(gameObject.activeSelf) Refresh();  // added to avoid emitted event
	}

	public void OnClickBack()
	{
		Global.sceneMgr.SwitchToPrevScene();
	}
}
