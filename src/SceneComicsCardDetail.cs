/*
 * Shows the detail screen for one comics card and lets the player page through a sorted list of
 * cards. Entry data arrives through the static START_OPTION, which Start and Show consume and then
 * clear; otherwise the last option is reused. InitUI picks the current item, CreateMyItems builds
 * the list and the index for that item, and RefreshUI fills in the widgets. The buttons hand the
 * item to the upgrade, convert or card scenes, or send sell and unequip requests.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public class SceneComicsCardDetail : SceneBase<SceneComicsCardDetail>
{
	//===============================================================
	// nested types
	//===============================================================
	public class StartOption
	{
		/// <summary>
		/// Item to open on. InitUI clears this once it has read it, so showing the scene again with
		/// the same option keeps the card the player paged to.
		/// </summary>
		public MyItem myItem;
		/// <summary>
		/// When false, the scene shows only this one card and paging is off.
		/// </summary>
		public bool   useList = true;
		public bool   equipped;
		/// <summary>
		/// Used only for the unequipped list, where it is passed to GetUneqipCards.
		/// </summary>
		public int    grade; //1성, 2성.
		public ComicsCardSystem.SORT_ORDER sortOrder;
		public bool   gradeSortDesc;
		public bool   qualitySortDesc;

		public StartOption(
			MyItem myItem,
			bool useList,
			bool equipped,
			int grade = 0,
			ComicsCardSystem.SORT_ORDER sortOrder = ComicsCardSystem.SORT_ORDER.NONE,
			bool gradeSortDesc = false,
			bool qualitySortDesc = false
		)
		{
			this.myItem        = myItem;
			this.useList       = useList;
			this.equipped      = equipped;
			this.grade         = grade;
			this.sortOrder     = sortOrder;
			this.gradeSortDesc = gradeSortDesc;
			this.qualitySortDesc = qualitySortDesc;
		}
	}

	//===============================================================
	// constants
	//===============================================================
	public static StartOption START_OPTION = null;

	//===============================================================
	// variables
	//===============================================================
	public ComicsCard comicsCard;
	public UILabel    labelCardName;
	public UILabel    labelCardGrade;

	public UIButton   buttonEquip;
	public UIButton   buttonUnequip;
	public UIButton   buttonUpgrade;
	public UIButton   buttonConvert;
	public UIButton   buttonSell;

	public UIButton    buttonPrev;
	public UIButton    buttonNext;

	public OptionViewer randomOptionViewer;

	//===============================================================
	// privates
	//===============================================================
	private bool    started = false;
	private MyItem  myItem;
	private List<MyItem> myItems;

	private int           index;
	private StartOption   startOption;
	static private Predicate<MyItem> ats;

	//===============================================================
	// interface
	//===============================================================
	public void OnClickPrev()
	{
		if(myItems == null)
			return;

		// Decrements, then clamps at zero. From index 3 the next card is index 2; from index 0 it
		// stays at 0.
		index = Mathf.Max(0, --index );
		myItem = myItems[ index ];
		// InitUI rebuilds the list and finds the index again by item reference, so the list stays
		// current and the buttons are refreshed.
		InitUI(startOption);
	}

	public void OnClickNext()
	{
		if(myItems == null)
			return;

		// Increments, then clamps at the last index. With 5 items, index 4 stays at 4.
		index = Mathf.Min(myItems.Count - 1, ++index );
		myItem = myItems[ index ];
		InitUI(startOption);
	}

	public void OnClickUpgrade()
	{
		SceneComicsCardUpgrade.TARGET_ITEM = myItem;
		Global.sceneMgr.SwitchScene( SCENE.ComicsCardUpgrade, false );
	}

	public void OnClickConvert()
	{
		SceneComicsCardConvert.TARGET_ITEM = myItem;
		Global.sceneMgr.SwitchScene( SCENE.ComicsCardConvert, false );
	}

	public void OnClickSell()
	{
		if(myItem == null || myItem.Data == null)
			return;
		if(Global.me.myShop.ValidateToSell(myItem.isn) == false)
			return;

		// Nothing is sent until the player confirms. The whole stack is sold, keyed by the item's
		// isn.
		SellItemPopup.Show(myItem.Name, myItem.Data.sellPrice, delegate(){
			BetterDictionary<long, int> itemInfo = new BetterDictionary<long, int>();
			itemInfo.Add( myItem.isn, myItem.itemCount );
			
			Global.packetTransfer.SellSeveralItems(this.gameObject, itemInfo);
		});
	}

	public void OnClickEquip()
	{
		// Hands the equip state and this card to the card scene through its statics before
		// switching to it.
		SceneComicsCard.FORCE_INIT_STATE       = SceneComicsCard.STATE.MANAGE_EQUIP_CARD_EQUIP;
		SceneComicsCard.FORCE_INIT_STATE_PARAM = myItem;

		// Goes back to an existing card scene instead of opening a new one.
		if( Global.sceneMgr.IsInList(SCENE.ComicsCard) )
			Global.sceneMgr.SwitchToPrevScene( SCENE.ComicsCard );
		else
			Global.sceneMgr.SwitchScene( SCENE.ComicsCard, false );

	}

	public void OnClickUnequip()
	{
		if(myItem == null || myItem.Data == null)
			return;

		// The unequip fee depends on the card's grade.
		int price = Global.db.GetComicsCardUnequipCashPrice(myItem.Data.grade);

		PopupBase.OnDelegate callback = delegate(){
			// When cash is short, the player is offered the cash shop through a MoveToCashShop
			// message on this gameObject, and the unequip stops.
			if(Global.me.Cash < price)
			{
				Global.popup.ShowOkCancel(
					Localization.Get("SYS_NOTENOUGH_CASH"),
					this.gameObject,
					"MoveToCashShop"
				);
				return;
			}

			if(Global.me.inventory.CheckCapacity(false, true) == false)
				return;

			int slotIndex = Global.me.myComicsCard.GetSlotIndex(myItem);
			// A slot index of -1 means the card is not found in any equip slot, so no request is
			// sent.
			if(slotIndex == -1 ) 
				return;

			Global.packetTransfer.UnequipCard(this.gameObject, myItem.isn, slotIndex) ;
		};
		
		Global.GetPrefab<CashPopup>().Show(
			Localization.Get("LB_POPUP"), 
			Localization.Get("POPUP_CARD_UNEQUIP"),
			Localization.Get("BTN_CARD_UNEQUIP"), 
			PRICE_TYPE.CASH, 
			price,
			callback
		);
	}

	public void OnUnequipCardOk(string text)
	{
		Global.sceneMgr.SwitchToPrevScene( true );
	}
	//===============================================================
	// overrides
	//===============================================================
	public override void Show (bool isBack, object opt)
	{
		base.Show (isBack, opt);

		if(started)
		{	
			// Before Start has run, the option is left for Start to consume.
			InitUI(START_OPTION!=null? START_OPTION : startOption);
			START_OPTION = null;
		}
	}

	public override void Hide (bool isBack)
	{
		base.Hide (isBack);
	}
	
	//-------------------------------------------------------
	void InitUI(StartOption startOption)
	{
		// The option is stored even when null, so paging and later Shows reuse it.
		this.startOption = startOption;

		if(startOption == null)
			return;

		if(startOption.myItem != null)
		{
			myItem = startOption.myItem;
			startOption.myItem = null;
		}
		if(myItem == null)
			return;

		//인덱스 얻기.
		CreateMyItems(myItem);
		RefreshUI();
	}
	
	//-------------------------------------------------------
	void RefreshUI()
	{
		if(myItem == null)
			return;

		bool equipped = myItem.equipped;
		buttonEquip.gameObject.SetActive( !equipped );
		buttonUnequip.gameObject.SetActive( equipped );

		bool isExistUpgrade = Global.me.myComicsCard.IsExistNextUpgrade(myItem);
		buttonUpgrade.gameObject.SetActive( isExistUpgrade );
		buttonConvert.gameObject.SetActive( !isExistUpgrade );
		
		buttonSell.SetEnable( !myItem.equipped );

		// Prev shows only when there is an earlier card, and Next only when there is a later one.
		buttonPrev.gameObject.SetActive( myItems.Count>1 && index>0);
		buttonNext.gameObject.SetActive( myItems.Count>1 && index<(myItems.Count-1));

		
		comicsCard.SetData(0, myItem, delegate(int i, MyItem item){
			Global.GetPrefab<ComicsCardExpandPopup>().Show(myItem);	
		}, true, false);

		labelCardName.text  = myItem.Name;
		// The grade text is looked up with a 0-based value, so grade 1 uses 0.
		labelCardGrade.text = CommonColor.GradeColorText( myItem.Data.grade - 1 );;

		randomOptionViewer.SetRandomOption(myItem);
	}

	//------------------------------------------------------------
	void CreateMyItems(MyItem myItem)
	{
		if(startOption.useList)
		{

			if(startOption.equipped)
			{
				myItems = Global.me.myComicsCard.GetEquipCards();
				// Null entries, which are presumably empty equip slots, are dropped so that paging
				// only lands on real cards.
				myItems.RemoveAll(delegate(MyItem d) {
					return d==null;
				});
			}
			else
			{
				myItems = Global.me.myComicsCard.GetUneqipCards(startOption.grade);
			}
			ComicsCardSystem.Sort(myItems, startOption.sortOrder, startOption.gradeSortDesc, startOption.qualitySortDesc);
			
			// Finds the card by reference within the freshly sorted list.
			index = myItems.FindIndex(d=>d==myItem);
		}
		else
		{
			myItems = new List<MyItem>();
			myItems.Add(myItem);
			index = 0;
		}
	}
	
	//-------------------------------------------------------
	void Awake()
	{
		AddScene(SCENE.ComicsCardDetail);
	}

	//-------------------------------------------------------
	void Start()
	{
		started=true;
		
		InitUI(START_OPTION!=null? START_OPTION : startOption);
		START_OPTION = null;
	}

	public void SellSeveralItemsOk(string text)
	{
		Global.sceneMgr.SwitchToPrevScene( true );
	}
}
