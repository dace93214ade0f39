/*
 * Runs a costume shop with four category tabs, ALL, NEW, SALE and HAS, and each tab has its own
 * scroll view indexed by the category value. Every Show rebuilds the category lists from
 * CostumeDataHelper. It then opens the passed category, or redraws the current one when returning.
 * UpdateList refreshes the alarm badges, resolves an unset tab, fills the view and clears
 * owned-costume alarms when HAS is opened.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class SceneHeroCostume : SceneBase<SceneHeroCostume>
{
	// テーブルデータ参照用
	public GameObject alramNew;
	public GameObject alramOnSale;
	public GameObject alramAvailable;
	public UIToggle[] tabs;

	[SerializeField]
	List<UIReuseScrollView> listScrollView = new List<UIReuseScrollView>();

	/// <summary>
	/// MAX means no tab is chosen yet, and UpdateList replaces it with a real category.
	/// </summary>
	COSTUME_SHOP_CATEGORY curTab = COSTUME_SHOP_CATEGORY.NEW;

	Dictionary<COSTUME_SHOP_CATEGORY, List<int>> listHero = new Dictionary<COSTUME_SHOP_CATEGORY, List<int>>();
	Dictionary<int, HeroData> dicHero = new Dictionary<int, HeroData>();

	CostumeDataHelper costumedataHelper = new CostumeDataHelper();

	private void Awake()
	{
		AddScene(SCENE.HeroCostume);
	}

	public override void Show(bool isBack, object opt)
	{
		base.Show(isBack, opt);

		// Hides the four category views so that only the chosen one is turned on later.
		for (int i = 0; i < 4; ++i)
		{
			listScrollView[i].gameObject.SetActive(false);
		}

		InitList();

		if ( !isBack )
		{
			COSTUME_SHOP_CATEGORY cate = COSTUME_SHOP_CATEGORY.MAX;
			// opt carries the category as a boxed int. Without opt, MAX lets UpdateList pick the
			// default.
			if ( opt != null ) cate = (COSTUME_SHOP_CATEGORY)((Int32)opt);
		
			ChangePanel( cate );
		}
		else
		{
			UpdateList();
		}
	}

	HeroData GetHeroData(int heroId)
	{
		return Global.db.GetHeroData(heroId);
	}

	void UpdateList()
	{
		// アラーム設定.
		alramNew.SetActive(Global.me.shopEvent.IsCostumeShopHasNewItem(true));
		alramOnSale.SetActive(Global.me.shopEvent.IsCostumeShopOnSale(true) || Global.me.IsFirstBuyUniform() );
		alramAvailable.SetActive( Global.me.myCostume.CountAlramHeroGrouId() > 0 ? true : false );

		// 初期化時ALLが未設定なら設定する.
		if ( curTab == COSTUME_SHOP_CATEGORY.MAX )
		{
			// Default priority: NEW if there are new items, then SALE if items are on sale,
			// otherwise ALL.
			if ( alramNew.activeSelf )
			{
				curTab = COSTUME_SHOP_CATEGORY.NEW;
			}else if( alramOnSale.activeSelf )
			{
				curTab = COSTUME_SHOP_CATEGORY.SALE;
			}else{
				curTab = COSTUME_SHOP_CATEGORY.ALL;
			}
		}
		for (int i = 0; i < tabs.Length; ++i)
		{
			// Tab i is on only when i equals the category value.
			tabs[i].SetState( (int)curTab == (Int32)i );
		}

		var listView = GetSrollView(curTab);
		listView.gameObject.SetActive(true);

		var tempListHero = listHero[curTab];
		// The view is re-initialised on every update. The callback reads curTab when it runs
		// rather than capturing it.
		listScrollView[(int)curTab].Init(tempListHero.Count, (item, index) =>
		{
			if (index < tempListHero.Count)
			{
				var heroGroupId = tempListHero[index];
				if ( !dicHero.ContainsKey(heroGroupId))
				{
					// HeroData is cached per list entry and passed to GetHeroData as a hero ID.
					dicHero.Add(heroGroupId, GetHeroData(heroGroupId));
				}

				var content = item.GetContent<HeroBookListItem>();
				if (content != null)
				{
					var data = dicHero[heroGroupId];
					var info = costumedataHelper.GetCostumeData( data.costumeId );
					
					content.SetDataForCostumeShop(data, curTab, info);
					// Per-item alarm marks appear only on the HAS tab.
					if ( curTab == COSTUME_SHOP_CATEGORY.HAS)
					{
						content.SetVisibleAlram(Global.me.myCostume.HasAlramHeroGroupId(data.HeroGroupId));
					}else{
						content.SetVisibleAlram(false);	
					}
				}
			}
		});

		// 所持タブを開いたらアラームをオフに
		if ( curTab == COSTUME_SHOP_CATEGORY.HAS)
		{
			// Runs after the list is set up, so the HAS badge is off on the next update.
			Global.me.myCostume.ClearAlramHeroGroupId();
		}
	}

	public void OnClickTabAll()
	{
		ChangePanel(COSTUME_SHOP_CATEGORY.ALL);
	}

	public void OnClickTab1()
	{
		ChangePanel(COSTUME_SHOP_CATEGORY.NEW);
	}

	public void OnClickTab2()
	{
		ChangePanel(COSTUME_SHOP_CATEGORY.SALE);
	}

	public void OnClickTab3()
	{
		ChangePanel( COSTUME_SHOP_CATEGORY.HAS );
	}

	void ChangePanel(COSTUME_SHOP_CATEGORY category)
	{
		listScrollView[(int)curTab].gameObject.SetActive(false);
		curTab = category;
		UpdateList();
	}

	UIReuseScrollView GetSrollView( COSTUME_SHOP_CATEGORY category )
	{
		return listScrollView[(int)category];
	}

	void InitList()
	{
		// ComposeData runs before GetList reads the lists. listHero is cleared first because Add
		// throws on a key that already exists.
		costumedataHelper.ComposeData();
		List<int> listAll = new List<int>();
		List<int> listNew = new List<int>();
		List<int> listSale = new List<int>();
		List<int> listHave = new List<int>();
		costumedataHelper.GetList( ref listAll, ref listNew, ref listSale, ref listHave);
		listHero.Clear();
		listHero.Add( COSTUME_SHOP_CATEGORY.ALL, listAll );
		listHero.Add( COSTUME_SHOP_CATEGORY.NEW, listNew );
		listHero.Add( COSTUME_SHOP_CATEGORY.SALE, listSale );
		listHero.Add( COSTUME_SHOP_CATEGORY.HAS, listHave );
	}
}
