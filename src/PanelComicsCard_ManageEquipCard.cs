/*
 * Runs the equipped-card slot panel of the comics card scene. Init runs on Start, on every later
 * OnEnable and after a successful equip. It reopens the shop if it was hidden on disable, reads
 * the parent's state, switches touch between the top menu camera and a blocking collider, and
 * fills each slot from GetEquipCards. Slot taps depend on that state. In MANAGE_EQUIP_CARD_EQUIP
 * they equip the parent's StateParam card into the tapped slot after a confirm or compare popup.
 * Otherwise they open the detail scene or the parent's second tab. The shop uses GetShopItemList,
 * and the purchase methods share lastBuyRequestShopItem until a result arrives.
 */
using System.Collections.Generic;
using UnityEngine;

#region [Define]
public class PanelComicsCard_ManageEquipCard : MonoBehaviour
#endregion
{
    #region [Variable]
    public UIGrid grid;                         // 장착할 카드 1~6칸
    public GameObject blockTouch;               // 상단메뉴, 탭 클릭 방지하는 콜라이더
    public UIButton buttonCardShop;             // 카드 상점
    public UIButton buttonOption;               // 옵션 변경
    public NewMark newMark;                     // 뉴마크(카드 상점)

    /// <summary>
    /// Unity calls OnEnable before Start on first activation. This flag keeps Init from running
    /// twice then.
    /// </summary>
    private bool started;
    private SceneComicsCard parent;
    private ComicsCardSlot[] cardSlots;
    private ShopItemData lastBuyRequestShopItem;
    /// <summary>
    /// Set when the panel is disabled while the shop is showing, so the next Init can reopen it.
    /// </summary>
    private bool openShopWhenActive;
    private List<SHOP_EXPOSE_TYPE> shopExposeTypes = new List<SHOP_EXPOSE_TYPE>();    // 뉴마킹 타입들    
    #endregion

    #region [MonoBehaviour]
    void Awake()
    {
        cardSlots = grid.gameObject.GetComponentsInChildren<ComicsCardSlot>(true);

        shopExposeTypes.Add(SHOP_EXPOSE_TYPE.SHOP_COMICS_CARD);
        shopExposeTypes.Add(SHOP_EXPOSE_TYPE.COMICS_CARD);
    }

    protected void Start()
    {
        Init();
        started = true;
    }

    protected void OnEnable()
    {
        if (started == false)
        {
            return;
        }
        Init();
    }
    
    /// <summary>
    /// Hides the shop and re-enables the top menu camera and blocker state, so the disabled panel
    /// does not leave the top menu blocked.
    /// </summary>
    protected void OnDisable()
    {
        if (ShopPopup.IsShow())
        {
            ShopPopup.instance.HidePopup();
            openShopWhenActive = true;
        }

        // 상단 메뉴 터치 활성화
        LobbyBaseMenu topMenu = Global.sceneMgr.topMenu;
        if (topMenu != null) {
            topMenu.uiCamera.enabled = true;
        }

        blockTouch.gameObject.SetActive(false);
    }
    #endregion

    #region [API]
    public void SetParent(SceneComicsCard parent)
    {
        this.parent = parent;
    }
    #endregion

    #region [Network]
    public void OnClickShowCardShop()
    {
        ShopPopup.Show(GetShopItemList, Localization.Get("POPUP_CARD_SHOP"));
    }

    public void OnClickShowOption()
    {        
        EquipComicsCardOptionPopup.Show();
    }

    public void OnClickCancelEquip()
    {
        if (parent == null)
        {
            return ;
        }

        parent.State = SceneComicsCard.STATE.MANAGE_EQUIP_CARD_DEFAULT;
    }

    /// <summary>
    /// Clears any pending detail-scene start option before switching scenes.
    /// </summary>
    public void OnClickCancelEquipAndBack()
    {
        if (parent == null)
        {
            return;
        }
        SceneComicsCardDetail.START_OPTION = null;
        parent.State = SceneComicsCard.STATE.CARD_LIST;
        Global.sceneMgr.SwitchScene(SCENE.ComicsCardDetail, false);
    }

    public void OnEquipCardOk(string text)
    {
        Init();
    }
    #endregion

    #region [Callback]
    #endregion

    #region [Biz]
    /// <summary>
    /// The state and StateParam read here are captured by each slot's tap handler. After a state
    /// change, Init must run again for the taps to follow the new state.
    /// </summary>
    private void Init()
    {
        if (openShopWhenActive)
        {
            OnClickShowCardShop();
            openShopWhenActive = false;
        }

        SceneComicsCard.STATE state = SceneComicsCard.STATE.NONE;
        MyItem stateParam = null;
        if (parent != null)
        {
            state = parent.State;
            stateParam = parent.StateParam;
        }
        bool isEquip = state == SceneComicsCard.STATE.MANAGE_EQUIP_CARD_EQUIP;
        // In equip mode the top menu camera is turned off and the blocker is turned on, so only
        // the slots can be tapped.
        Global.sceneMgr.topMenu.uiCamera.enabled = !isEquip;    // ui캠 VS 블락
        blockTouch.gameObject.SetActive(isEquip);

        bool equipped = false;
        List<MyItem> cards = Global.me.myComicsCard.GetEquipCards();
        int slotCount = cardSlots.Length;
        for (int i = 0; i < slotCount; i++)
        {
            if (cardSlots[i] == null)
            {
                continue;
            }
            ComicsCard.OnComicsCardClicked onComicsCardClicked = delegate(int index, MyItem item)
            {
                // 장착
                if (state == SceneComicsCard.STATE.MANAGE_EQUIP_CARD_EQUIP)
                {
                    // A duplicate reported by IsDuplicate for this card and slot shows an error
                    // and stops the equip.
                    bool isDuplicate = Global.me.myComicsCard.IsDuplicate(stateParam, index);
                    if (isDuplicate)
                    {
                        Global.popup.ShowOk(Localization.Get("POPUP_EQUIP_ERROR_2"));
                        return ;
                    }
                    PopupUI.PopupDelegate okDelegate = delegate()
                    {
                        // Leaves equip mode before sending. With no StateParam card, nothing is
                        // sent.
                        OnClickCancelEquip();
                        if (stateParam == null)
                        {
                            return ;
                        }
                        Global.packetTransfer.EquipCard(gameObject, stateParam.isn, index);
                    };

                    // An occupied slot opens a comparison with the current card. An empty slot
                    // gets a plain confirm.
                    if (item != null)
                    {
                        ComicsCardComparePopup.Show(item, stateParam, okDelegate);
                        return;
                    }

                    Global.popup.ShowOkCancel(
                        Localization.Get("POPUP_CARD_EQUIP"),
                        okDelegate
                    );
                    return ;
                }
					
                // 빠른 세팅
                if (item != null)
                {
                    SceneComicsCardDetail.START_OPTION = new SceneComicsCardDetail.StartOption(item, true, true, 0, ComicsCardSystem.SORT_ORDER.NONE, false, false);
                    Global.sceneMgr.SwitchScene(SCENE.ComicsCardDetail, false);
                    return;
                }

                if (parent == null)
                {
                    return;
                }
                parent.OnClickTab2();
            };
            // Slot i shows the i-th equipped card. Slots past the end of the list, or with a null
            // entry, are shown empty with a message.
            if (cards.Valid(i) && cards[i] != null)
            {
                cardSlots[i].SetCard(
                    i,
                    cards[i],
                    onComicsCardClicked,
                    true
                );
                equipped = true;
            }
            else
            {
                cardSlots[i].SetEmpty(index: i, func: onComicsCardClicked, msg: Localization.Get("MSG_EMPTY_CARD"));
            }
            cardSlots[i].ShowArrow(state == SceneComicsCard.STATE.MANAGE_EQUIP_CARD_EQUIP);
        }
        // The option button is enabled only if at least one slot received a card.
        if (equipped)
        {
            buttonOption.Enable();
        }
        else
        {
            buttonOption.Disable();
        }

        newMark.UpdateMark();
    }
        
    // '코믹스 카드 상점' 카드 목록
    private List<ShopItemData> GetShopItemList()
    {
        // Keeps shop entries that are not disabled, are GACHA goods and have canExposeComicsCard
        // set. Order follows the enumeration of shopTable.
        List<ShopItemData> list = new List<ShopItemData>();
		foreach(var item in Global.db.shopTable)
        {
            ShopItemData shopItemData = item.Value;
            if (shopItemData.disable)
            {
                continue ;
            }
            
            if (shopItemData.goodsType != REWARD_TYPE.GACHA)
            {
                continue ;
            }
            if (shopItemData.canExposeComicsCard == false)
            {
                continue ;
            }
            list.Add(shopItemData);
        }
        return list;
    }

    /// <summary>
    /// Records the item before deciding. With insufficient funds, a confirm popup offers to go to
    /// the cash shop, and the recorded item stays set.
    /// </summary>
    private void Repurchase(ShopItemData shopItemData)
    {
        lastBuyRequestShopItem = shopItemData;

        if (lastBuyRequestShopItem != null)
        {
            if (lastBuyRequestShopItem.IsEnableBuy())
            {
                Global.packetTransfer.BuyGoods(gameObject, lastBuyRequestShopItem.id);
            }
            else
            {
                Global.popup.ShowOkCancel(Localization.Get("SYS_NOTENOUGH_CASH"), Global.Root, "MoveToCashShop", string.Empty);
            }
        }
    }

	/// <summary>
	/// The result is applied only when a request was recorded. The record is cleared either way.
	/// </summary>
	private void BuyGoodsOk(BuyGoodsResult result)
	{
        if (lastBuyRequestShopItem != null)
        {
            Global.me.OnBuyGoodsOk(result, lastBuyRequestShopItem);
        }
        
        lastBuyRequestShopItem = null;
	}

	private void BuyGoodsFail(string text)
	{
        PacketErrorcode.BuyGoodsFail(text);
        lastBuyRequestShopItem = null;
	}
    #endregion
}
