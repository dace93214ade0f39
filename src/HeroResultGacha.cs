/*
 * Shows the result of a shop hero purchase. Set stores the shop item, the hero map details and the
 * hero id, fills the hero map label and looks up a discounted repeat-purchase item along with its
 * price and discount text. Show hides every part and starts PlayResult. After one second,
 * PlayResult shows the default panel and the buttons, and after heroMoveAniDelayTime it shows the
 * hero details, the camera animation and the hero map.
 */
using UnityEngine;
using System.Collections;

public class HeroResultGacha : MonoBehaviour {
	public HeroResultDefaultPanel heroResultDefaultPanel;
	public GameObject closeBtn;
	public GameObject reBuyBtn;
	public GameObject heroMap;
	[HideInInspector]
	public int heroMapCount;
	[HideInInspector]
	public string heroMapName;
	[HideInInspector]
	public ShopItemData oriShopItemData;
	[HideInInspector]
	public ShopItemData reBuyShopItemData;
	[HideInInspector]
	public int curHeroId;
	public UILabel reBuyPrice;
	public UILabel reBuySale;
	public GameObject showoffBtn;
	public UILabel heroMapLabel;
	public HeroResultInfo heroInfo;
	public Animation heroCameraAni;
	public float heroMoveAniDelayTime = 1f;
	
	public void Show(MyHeroInfo myHeroInfo)
	{
		gameObject.SetActive(true);
		closeBtn.SetActive(false);
		heroMap.SetActive(false);
		showoffBtn.SetActive(false);
		reBuyBtn.SetActive(false);
		heroInfo.gameObject.SetActive(false);
		heroResultDefaultPanel.Hide();
		
		Global.audioMgr.PlaySFX("UI_got_hero");
		StartCoroutine("PlayResult", myHeroInfo);
	}
	
	public void Set(SceneHeroResultArg arg)
	{
		Set(arg.heroMapCount,arg.shopItemData,arg.heroMapName,arg.curHeroId);
	}
	
	public void Set(int heroMapCount, ShopItemData shopItemData, string heroMapName, int curHeroId)
	{
		this.heroMapCount=heroMapCount;
		this.curHeroId = curHeroId;
		oriShopItemData = shopItemData;
		this.heroMapName = heroMapName;
		HeroData hero = Global.db.GetHeroData(curHeroId);
		if(hero != null) {
			// When the hero id resolves, the label names the hero and its grade; otherwise it uses
			// the map name.
			heroMapLabel.text = string.Format(Localization.Get("SHOP_HEROMAP_MAP_3"),hero.Name,hero.grade);
		} else {
			heroMapLabel.text = string.Format(Localization.Get("SHOP_HEROMAP_MAP_2"),heroMapName);
		}
		
		reBuyShopItemData = null;
		if( shopItemData != null )
		{
			// The repeat-purchase item is looked up by the original item's id; if there is none,
			// the rebuy button stays hidden.
			reBuyShopItemData = Global.db.GetShopItemDataByStreak(shopItemData.id);
		}
		
		if(reBuyShopItemData != null) {
			int ori = shopItemData.curPrice;
			int reBuy = reBuyShopItemData.curPrice;
			// Integer percentage discount, truncated: 1000 then 800 gives 20, and 300 then 200
			// gives 33.
			int sale = ((ori-reBuy)*100) / ori;
			reBuyPrice.text = string.Format(Localization.Get("SHOP_REBUY_PRICE"),reBuy);
			reBuySale.text = string.Format(Localization.Get("SHOP_REBUY_SALE"),sale);
		}
	}
	
	IEnumerator PlayResult(MyHeroInfo Info)
	{
		yield return new WaitForSeconds(1f);
		
		// The panel gets the lobby preview hero info rather than the Info argument, and the
		// originally bought shop item.
		heroResultDefaultPanel.Show(Global.lobbyPreviewMgr.GetPreviewHeroInfo(), SceneHeroResult.RESULT.Gacha, 144f, oriShopItemData, false);
		closeBtn.SetActive(true);
		showoffBtn.SetActive(IsShowOff());
		reBuyBtn.SetActive(reBuyShopItemData != null);
		yield return new WaitForSeconds(heroMoveAniDelayTime);
		
		heroInfo.gameObject.SetActive(true);
		heroInfo.Show(Info.HeroId);
		
		if(heroCameraAni) {
			heroCameraAni.Play("HeroResultEvoCamera01");
		}
		
		// The hero map part appears when there is a map count or a hero id.
		heroMap.SetActive(heroMapCount != 0 || curHeroId != 0);
	}
	
	bool IsShowOff()
	{
		return Global.service.IsShowOffEnable();
	}
}
