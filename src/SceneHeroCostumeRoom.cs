/*
 * Runs the hero costume screen: a scrollable list of heroes that have costumes, a 3D preview row
 * with one slot per costume of the selected hero, and buy, equip and package-purchase buttons for
 * the focused slot. On enable or on a hero-change event, the helper's data is rebuilt and the
 * costume list for the selected hero group is fetched. The camera jumps to the chosen slot, and a
 * coroutine loads the preview models outward from that slot. RefreshPrice then picks the button
 * mode and prices, while purchase and equip requests go to the packet layer and return through
 * result callbacks that refresh the same state. Many hooks are bound by method name strings, so
 * renaming them silently breaks the wiring.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using LitJson;

public class SceneHeroCostumeRoom : SceneBase<SceneHeroCostumeRoom>
{
    public HeroInfoStatPanel heroStatPanel;
    public LobbyCharacterView preview;

	public GameObject cameraObject;
	public GameObject dragRotateGameObject;

	/// <summary>
	/// Cached from dragRotateGameObject in Awake; it is used to lock rotation input while previews
	/// load and to set which slot is rotated.
	/// </summary>
	DragRotateModel dragRotateModel;

	/// <summary>
	/// Camera local position captured in Awake; each slot's camera position is this plus a per-slot
	/// X offset, so it must be read before any tween moves the camera.
	/// </summary>
	Vector3 cameraObjectBasePosition = Vector3.zero;

	/// <summary>
	/// Despite the name, this is the index of the focused slot in hasCostumeDataList, not an index
	/// into the hero list.
	/// </summary>
	int selectedHeroIndex = 0;
	int selectedHeroGroupId = 0;
    /// <summary>
    /// Hero id used to choose the focused costume and scroll target; set from Show's option, from
    /// the change event, and rewritten by RefreshPrice to the currently shown hero id.
    /// </summary>
    int sceneSwitchOptionHeroId = 0;
	/// <summary>
	/// True when the selected group differs from the last one; only then are preview models
	/// unloaded and reloaded.
	/// </summary>
	bool changeSelectedHeroId = false;

    public GameObject equipNotify;
    public UILabel equipNotifyName;
    public UILabel equipNotifyCostumeName;

    bool heroListVisible = true;

	public GameObject heroListPanel;
	public GameObject heroListViewPanel;

    public UISprite heroListPanelArrow;

    public UIReuseScrollView heroScrollView;

	List<HeroData> herohasCostumeList = new List<HeroData>();

    public GameObject btnBuyOnCenter;

    public GameObject packageGroup;
    public GameObject btnEquip;
    public GameObject btnEquipped;

    public GameObject btnZoom;

    public UILabel lableBuyOnCenter;

    public UILabel lableBuyPackage;
    public UILabel lableEquipped;

    public UITexture costumeImage;
    public UISprite priceIconOnCenter;
    public UISprite priceIconPackage;

    public UITexture packageItemIcon;
    public UILabel packageItemName;

    public ShopSalePrice saleBuyOnCenter;
    public ShopSalePrice saleBuyPackage;

    public ShopLimitedTimeOffer limitedTimeOffer;
    public ShopLimitedTimeOffer packageLimitedTimeOffer;

    /// <summary>
    /// One entry per costume slot of the selected hero group, in preview order; slot indices
    /// everywhere in this class index this list.
    /// </summary>
    List<CostumeData> hasCostumeDataList = new List<CostumeData>();

    /// <summary>
    /// Slot indices whose preview load has been requested; used to skip duplicate loads and to
    /// block navigation to slots not yet loaded.
    /// </summary>
    List<int> loadedPreviewCostumes = new List<int>();

    public ComboBox filter;
    public SortButton sortPrice;

    HeroCostumeSortList sortType;

    enum BtnGroupMode
    {
        AllOff,
        Buy,
        Equip,
        Equipped,
        NotHave,
        CantBuy
    }

    enum ResultCheckBuy
    {
        Ok,
        NoBaseHero,
        NoHeroData,
        NoCostumeData,
        NoShopItemData,
        NotEnoughPrice,
		AlreadyHasCostume,
    }

    CostumeDataHelper costumeDataHelper = new CostumeDataHelper();

    /// <summary>
    /// False while the camera is tweening between slots; blocks the periodic price refresh and the
    /// buy click until RefreshPrice sets it back to true.
    /// </summary>
    bool btnEnableBuyEquip = false;
    /// <summary>
    /// Shop goods id of the purchase in flight from this scene; zero means none, and the purchase
    /// callbacks then do nothing.
    /// </summary>
    int boughtShopGoodsId = 0;

    public GameObject btnMovePreCostume;
    public GameObject btnMoveNextCostume;

    /// <summary>
    /// Registers for the scene manager and global events. The listener methods are named as
    /// strings, so their names must stay in step with these calls.
    /// </summary>
    void Awake()
    {
        AddScene(SCENE.HeroCostumeRoom);

        // Stored before any tween runs so slot offsets are always measured from the unmoved camera
        // position.
        cameraObjectBasePosition = cameraObject.transform.localPosition;

        dragRotateModel = dragRotateGameObject.GetComponent<DragRotateModel>();
		
		Global.Event.addEventListener(CUSTOM_EVENT.COSTUME_CHANGE_SHOWED_HERO, gameObject, "OnEvent_ChangeShowedHero", 9999999);
        Global.Event.addEventListener(CUSTOM_EVENT.ENTER_HEROINFO_ZOOM_MODE, gameObject, "OnEnterZoomMode", 9999999);
        Global.Event.addEventListener(CUSTOM_EVENT.LEAVE_HEROINFO_ZOOM_MODE, gameObject, "OnLeaveZoomMode", 9999999);
    }

    /// <summary>
    /// Clearing both lists here ensures slots loaded during a previous visit are not treated as
    /// loaded when the scene opens again.
    /// </summary>
    void OnEnable()
    {
        hasCostumeDataList.Clear();
        loadedPreviewCostumes.Clear();

        Global.sceneMgr.SetActiveToBgLight(true);
        equipNotify.SetActive(false);

        CameraCollisionManager.SetEnableUICameraAll(gameObject, true);

        RefreshAll();

        // Restarts the one-second price refresh loop; coroutines stop when the object is disabled,
        // so it must be started again on each enable.
        InitRefreshPrice();
    }

    /// <summary>
    /// Locks drag input until LoadHero_Routine finishes, forces a reload of the preview models,
    /// rebuilds helper data and resets the filter. Buttons are hidden until the delayed refresh
    /// picks a mode.
    /// </summary>
    void RefreshAll()
    {
        StartLockInput();
        changeSelectedHeroId = true;

        costumeDataHelper.ComposeData();

        InitFilter();

        ChangeBtnGroupMode(BtnGroupMode.AllOff);

        // RefreshPreview runs about 0.01 seconds later, so it reads selectedHeroGroupId as it
        // stands at that time rather than at enable time.
        Invoke("RefreshPreview", 0.01f);
    }

    void RefreshPreview()
    {
        RefreshPreviewCostumeList(selectedHeroGroupId);
        RefreshPrice(true);
    }

    void OnBack()
    {
        OnLeaveScene();
    }

    void OnLeaveScene()
    {
        Global.sceneMgr.SetActiveToBgLight(true, true);
        Global.sceneMgr.PlayBackground_BlackFadeOut();

        // Resetting to zero makes the next Show or event count as a group change, so previews are
        // reloaded when the scene is entered again.
        selectedHeroGroupId = 0;

        costumeDataHelper.ClearData();

        Global.lobbyPreviewMgr.CostumeHero_UnloadAll();
    }
    /// <summary>
    /// Restores the list to its open state: arrow pointing up, panel at origin and filter dropdown
    /// closed.
    /// </summary>
    private void InitWidgetPosition()
    {
        heroListVisible = true;
        if (btnZoom != null)
        {
            btnZoom.SetActive(true);
        }
        heroListPanelArrow.cachedTransform.SetLocalScaleY(heroListVisible ? 1.0f : -1.0f);
        heroListViewPanel.transform.localPosition = Vector3.zero;
        filter.gameObject.SetActiveParent(false);
    }
    /// <summary>
    /// The option, when given, must be a boxed int hero id; the cast throws for any other type. The
    /// group of that hero becomes the selected group before the base class shows the scene.
    /// </summary>
    public override void Show(bool isBack, object opt)
    {
        if (opt != null)
        {
            sceneSwitchOptionHeroId = (int)opt;
        }

        // Layout is reset only on forward entry; returning with isBack keeps the list's open or
        // closed state.
        if (isBack == false)
        {
            this.InitWidgetPosition();
        }

        HeroData data = Global.db.GetHeroData(sceneSwitchOptionHeroId);
        if (data != null)
        {
            SetSelectedHeroGroupId(data.HeroGroupId);
            changeSelectedHeroId = true;
        }
		
        base.Show(isBack, opt);
        PackageItemPopup.StoredShow(SCENE.HeroCostumeRoom);
    }

    public override void Hide(bool isBack)
    {
        this.InitWidgetPosition();
        base.Hide(isBack);
    }

    private void RefreshHeroListScrollView()
    {
        // Fills herohasCostumeList with the current filter and price order; the sort button's
        // ascending flag is passed inverted.
        costumeDataHelper.GetListHasCostumeHero(ref herohasCostumeList, (HeroCostumeSortList)filter.GetSelected(), !sortPrice.ascending);
        int topHeroDataIndex = 0;
        // Scrolls to the row of the hero group being viewed. Example: if that group sits at
        // position 5 in the filtered list, the view scrolls by 5 items; with no match or no hero
        // id it stays at the top.
        if (this.sceneSwitchOptionHeroId > 0)
        {
            int oldGroupId = HeroData.ComputeHeroGroupId(this.sceneSwitchOptionHeroId);

            for (int i = 0, cnt = herohasCostumeList.Count; i < cnt; ++i)
            {
                if (herohasCostumeList[i].HeroGroupId == oldGroupId)
                {
                    topHeroDataIndex = i;
                    break;
                }
            }
        }

       	// Rows are recycled, so the callback rebinds each visible row by index and re-marks the
       	// selected group every time a row is reused.
       	heroScrollView.Init(herohasCostumeList.Count, (item, index) =>
        {
            if (index < herohasCostumeList.Count)
            {
                HeroManageHeroListItem content = item.GetContent<HeroManageHeroListItem>();
                if (content != null)
                {
                    content.SetData(gameObject, herohasCostumeList[index], !Global.me.HasHeroByGroupId(herohasCostumeList[index].HeroGroupId), HeroCard.Type.Costume);
                    content.Select(this.selectedHeroGroupId == herohasCostumeList[index].HeroGroupId, UIReuseScrollView.SelectFrom.Init);
                }
            }
        });

        heroScrollView.ScrollByItemCount(topHeroDataIndex);
    }

    /// <summary>
    /// Refreshes the list data, then rebinds only the visible row whose card shows the changed
    /// group, so the owned state shown on it updates without rebuilding the scroll view.
    /// </summary>
    private void ChangeScrollViewHeroCard(HeroData changedHeroData)
    {
        costumeDataHelper.GetListHasCostumeHero(ref herohasCostumeList, (HeroCostumeSortList)filter.GetSelected(), !sortPrice.ascending);

        for (int i = 0; i < heroScrollView.mList.Count; ++i )
        {
            UIListItem uiListItem = heroScrollView.mList[i];
            HeroManageHeroListItem content = uiListItem.GetContent<HeroManageHeroListItem>();
            if (content != null && content.heroCard != null)
            {
                if (content.heroCard.HeroGroupId == changedHeroData.HeroGroupId)
                {
                    content.SetData(gameObject, changedHeroData, !Global.me.HasHeroByGroupId(changedHeroData.HeroGroupId), HeroCard.Type.Costume);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Sets the change flag only when the group really differs, so repeated events for the same
    /// hero do not reload the preview models.
    /// </summary>
    private void SetSelectedHeroGroupId(int heroGroupId)
    {
        if (this.selectedHeroGroupId != heroGroupId)
        {
            this.selectedHeroGroupId = heroGroupId;
            this.changeSelectedHeroId = true;
        }
        else
        {
            this.changeSelectedHeroId = false;
        }
    }
    private bool IsChangeSelectedHeroGroupId()
    {
        return this.changeSelectedHeroId;
    }

    /// <summary>
    /// Builds the slot list for the group and lets the helper choose the slot that matches
    /// sceneSwitchOptionHeroId. The camera is placed there without a tween, and models are loaded
    /// only if the group changed.
    /// </summary>
    void RefreshPreviewCostumeList(int heroGroupId)
    {
        hasCostumeDataList.Clear();
        loadedPreviewCostumes.Clear();

        int selectIndex = 0;
        HeroData currentHeroData = Global.db.GetHeroDataByGroupId(heroGroupId);
        if (currentHeroData != null)
        {
            costumeDataHelper.GetCostumeDataWithHeroGroupId(currentHeroData.HeroGroupId, ref hasCostumeDataList, ref selectIndex, sceneSwitchOptionHeroId);
        }

        // Runs even when the group is unknown; selectIndex then stays 0 and the list is empty.
        ResetPreviewCamera(selectIndex);

        LoadHeroWithCostumeList();
    }

    void LoadHeroWithCostumeList()
    {
        // The row highlight and the model reload both depend on the group change, so with an
        // unchanged group the already loaded models stay in place.
        if (IsChangeSelectedHeroGroupId() == true)
        {
            for (int i = 0; i < heroScrollView.mList.Count; ++i)
            {
                UIListItem uiListItem = heroScrollView.mList[i];
                HeroManageHeroListItem content = uiListItem.GetContent<HeroManageHeroListItem>();
                if (content != null)
                {
                    content.Select(this.selectedHeroGroupId == content.heroCard.HeroGroupId, UIReuseScrollView.SelectFrom.Click);
                }
            }

            Global.lobbyPreviewMgr.CostumeHero_UnloadAll();
            StartCoroutine("LoadHero_Routine");
        }
    }

    /// <summary>
    /// Loads the focused slot first, then alternates one step left and one step right, waiting 0.1
    /// s after each load that happened. Example with 3 slots and focus 1: loads 1, then 0, then 2;
    /// the next pass finds -1 and 3 out of range and stops. Drag input is unlocked only at the end.
    /// </summary>
    IEnumerator LoadHero_Routine()
    {
        // The 0.3 s delay comes after CostumeHero_UnloadAll has been called in
        // LoadHeroWithCostumeList.
        yield return new WaitForSeconds(0.3f);
        int firstIndex = selectedHeroIndex;
        if (LoadHero(firstIndex, firstIndex) == true)
        {
            yield return new WaitForSeconds(0.1f);
        }

        int indexOfLeft = firstIndex;
        int indexOfRight = firstIndex;
        while (true)
        {
            // The pre-decrement and pre-increment run on every pass, even when the load is
            // skipped, so both cursors keep moving outward until both leave the range.
            if (0 <= --indexOfLeft && LoadHero(indexOfLeft, firstIndex) == true)
            {
                yield return new WaitForSeconds(0.1f);
            }
            if (++indexOfRight < hasCostumeDataList.Count && LoadHero(indexOfRight, firstIndex) == true)
            {
                yield return new WaitForSeconds(0.1f);
            }

            if (!(indexOfLeft > 0 || indexOfRight < hasCostumeDataList.Count))
            {
                break;
            }
        }

        EndLockInput();
    }
    void StartLockInput()
    {
        if (dragRotateModel != null)
        {
            dragRotateModel.SetLockInput(true);
        }
    }
    void EndLockInput()
    {
        if (dragRotateModel != null)
        {
            dragRotateModel.SetLockInput(false);
        }
    }

    /// <summary>
    /// Loads a slot at most once per list build and records it first, so navigation can treat it as
    /// ready. The focus index is passed so the preview can place the model relative to the focused
    /// slot.
    /// </summary>
    bool LoadHero(int selfIndex, int focusIndex)
    {
        if ((selfIndex >= 0 && selfIndex < hasCostumeDataList.Count) && loadedPreviewCostumes.Contains(selfIndex) == false)
        {
            CostumeData costuemData = hasCostumeDataList[selfIndex];

            loadedPreviewCostumes.Add(selfIndex);
            preview.CostumeHero_Load(selfIndex, costuemData.HeroId, costuemData.HasCostume(), focusIndex);
            return true;
        }

        return false;
    }

    void UnloadHero(int selfIndex)
    {
        Global.lobbyPreviewMgr.CostumeHero_Unload(selfIndex);
    }

    /// <summary>
    /// Turns off UI camera input and buy and equip actions during the 0.2 s camera tween;
    /// OnMoveCameraSelectedIndex turns them back on and refreshes the buttons for the new slot.
    /// </summary>
    public void MoveCameraToSelectedIndex(int _selectedHeroIndex)
	{
        CameraCollisionManager.SetEnableUICameraAll(gameObject, false);

        btnEnableBuyEquip = false;

        SetSelectedCostumeIndex(_selectedHeroIndex);

        Vector3 oldPosition = cameraObject.transform.localPosition;
        Vector3 newPosition = GetCameraPosition(selectedHeroIndex);
		TweenUtil.AddTweenPosition(cameraObject, oldPosition, newPosition, 0.2f, 0, new EventDelegate(this, "OnMoveCameraSelectedIndex"));

        dragRotateModel.SetSlot(selectedHeroIndex);
        preview.CostumeHero_ChangeFocus(selectedHeroIndex, hasCostumeDataList);
	}   

	void OnMoveCameraSelectedIndex()
	{
        CameraCollisionManager.SetEnableUICameraAll(gameObject, true);
        RefreshPrice(true);
    }

    /// <summary>
    /// Only X changes between slots; for example, slot 2 sits at the base position plus
    /// HeroPreviewCostume.GetPositionX(2).
    /// </summary>
    Vector3 GetCameraPosition(int selectedCostumeIndex)
    {
        Vector3 newPosition = cameraObjectBasePosition;
        newPosition.x += HeroPreviewCostume.GetPositionX(selectedCostumeIndex);
        return newPosition;
    }

    /// <summary>
    /// Snaps the camera to the slot without a tween; used when a new costume list is built.
    /// </summary>
    void ResetPreviewCamera(int selectedCostumeIndex)
    {
        SetSelectedCostumeIndex(selectedCostumeIndex);

        dragRotateModel.SetSlot(selectedHeroIndex);
        cameraObject.transform.localPosition = GetCameraPosition(selectedCostumeIndex);
    }

    /// <summary>
    /// Flips the arrow by negating its Y scale and slides the list between y 0 (shown) and y -229
    /// (hidden) over 0.2 s.
    /// </summary>
    public void OnClickShowHeroList()
    {
        heroListVisible = !heroListVisible;
        heroListPanelArrow.cachedTransform.SetLocalScaleY(heroListVisible ? 1.0f : -1.0f);

        Vector3 headerPos = Vector3.zero;
        Vector3 gridPos = Vector3.zero;
        headerPos.y = 0;
        gridPos.y = -229;
        heroListViewPanel.transform.localPosition = Vector3.zero;

        if (heroListVisible)
        {
            TweenUtil.AddTweenPosition(heroListPanel, gridPos, headerPos, 0.2f);
        }
        else
        {
            TweenUtil.AddTweenPosition(heroListPanel, headerPos, gridPos, 0.2f);
        }
    }

    public void OnClickShowHeroListMenu()
    {
        filter.gameObject.SetActiveParent(!filter.gameObject.activeInHierarchy);
    }

    public void OnClickPriceSort()
    {
        RefreshHeroListScrollView();
    }

    /// <summary>
    /// Items are added only the first time, since the combo box keeps them across visits. The combo
    /// index is cast straight to HeroCostumeSortList, so the item order must match that enum's
    /// order.
    /// </summary>
    void InitFilter()
    {
        if (filter.GetItemCount() == 0)
        {
            filter.SetOnChanged(OnComboChanged);
            filter.AddItem(Localization.Get("COSTUME_SORT_ALL"));
            filter.AddItem(Localization.Get("COSTUME_SORT_AVAILABLE"));
            filter.AddItem(Localization.Get("COSTUME_SORT_UNAVAILABLE"));
            filter.AddItem(Localization.Get("COSTUME_SORT_ONSALE"));
        }

        // Each refresh resets the filter to All and the price sort with SetData(true), whatever
        // the user picked on the last visit.
        sortType = HeroCostumeSortList.All;
        sortPrice.SetData(true);
        filter.Select((int)sortType);
        filter.Close();
    }

    void OnComboChanged(int idx)
    {
        sortType = (HeroCostumeSortList)idx;
        RefreshHeroListScrollView();
    }

    /// <summary>
    /// For a costume id above zero, returns the package that contains that costume's shop goods,
    /// but only if the package is enabled and not every costume in it is already owned. For costume
    /// id 0, returns the helper's package for the hero group. Any other case returns null.
    /// </summary>
    PackageItemData GetPackageData(int heroGroupId, int costumeId)
    {
        PackageItemData packageItemData = null;

        if (costumeId > 0)
        {
            CostumeData costume = costumeDataHelper.GetCostumeData(costumeId);
            if (costume != null && costume.shopData != null)
            {
                packageItemData = Global.db.GetPackageItemByIncludeItem(costume.shopData.goods.type, costume.shopData.goods.value);
                if (packageItemData != null && !packageItemData.IsDisableShopItem() && !packageItemData.HasAllCostume())
                {
                    return packageItemData;
                }
            }
        }

        if (costumeId == 0)
        {
            packageItemData = costumeDataHelper.GetPackageData(heroGroupId);
            return packageItemData;
        }

        return null;
    }

    /// <summary>
    /// Stopping by name first keeps a single instance of the loop running.
    /// </summary>
    void InitRefreshPrice()
    {
        StopCoroutine("UpdateRefreshPrice_Routine");
        StartCoroutine("UpdateRefreshPrice_Routine");
    }

    /// <summary>
    /// Once a second, refreshes prices and buttons without rebuilding stats, so sale and
    /// limited-time labels keep updating; this is skipped while a camera move is in progress.
    /// </summary>
    IEnumerator UpdateRefreshPrice_Routine()
    {
        WaitForSeconds ws = new WaitForSeconds(1f);

        while (true)
        {
            if (btnEnableBuyEquip)
            {
                RefreshPrice(false);
            }

            yield return ws;
        }
    }

    /// <summary>
    /// Picks one button mode from ownership and selling state and fills in price labels, package
    /// info and, when isRefreshStat is true, the package icon and stat panel. Buy and equip actions
    /// are enabled again on entry.
    /// </summary>
    void RefreshPrice(bool isRefreshStat = true)
    {
        btnEnableBuyEquip = true;
        HeroData selectedHeroData = GetSelectedHeroData();
        if (selectedHeroData != null)
		{
			// Remembers the shown hero id, so a later rebuild of the costume list or the hero list
			// returns to this costume.
			sceneSwitchOptionHeroId = selectedHeroData.heroId;
			
            bool hasCostume = Global.me.myCostume.HasCostume(selectedHeroData.HeroGroupId, selectedHeroData.costumeId);
            bool equipedCurrently = Global.me.myCostume.IsEquipCostume(selectedHeroData.HeroGroupId, selectedHeroData.costumeId);

            CostumeData costumeData = costumeDataHelper.GetCostumeData(selectedHeroData.costumeId);
            
            UniformData.SetUniformImage(selectedHeroData.costumeId, costumeImage);

            PackageItemData packageData = GetPackageData(selectedHeroData.HeroGroupId, selectedHeroData.costumeId);
            if (packageGroup != null)
            {
                if (packageData != null && !packageData.IsDisableShopItem() && packageGroup != null)
                {
                    ShopItemData packageShopData = packageData.GetShopItemData();
                    packageGroup.SetActive(true);
                    // The icon is downloaded only on full refreshes; the one-second loop passes
                    // false so it does not reload the asset each tick.
                    if (isRefreshStat == true)
                    {
                        packageItemName.text = packageShopData.name;
                        packageItemIcon.gameObject.SetActive(false);
                        Global.assetBundleMgr.LoadFromCacheOrDownload(packageShopData.icon, gameObject, (loader) =>
                        {
                            Texture icon = loader.Load(packageShopData.texPath, typeof(Texture)) as Texture;
                            Texture iconAlpha = loader.Load(packageShopData.alphaTexPath, typeof(Texture)) as Texture;
                            packageItemIcon.gameObject.SetActive(true);
                            CommonUtil.SetExtendTexture(packageItemIcon, icon, iconAlpha);
                            packageItemIcon.MakePixelPerfect();
                        });
                    }
                    lableBuyPackage.SetText(packageShopData.GetPackagePriceString());
                    SetSpriteByPriceType(priceIconPackage, packageShopData.priceType);
                    // When a sale display is shown, the plain price label is hidden so only one
                    // price is visible.
                    bool isSale = this.saleBuyPackage.SetData(packageShopData);
                    lableBuyPackage.gameObject.SetActive(!isSale);

                    if(packageLimitedTimeOffer != null)
                    {
                        packageLimitedTimeOffer.SetData(packageShopData, ShopLimitedTimeOffer.TextType.Long);
                    }
                }
                else
                {
                    packageGroup.SetActive(false);
                }
            }

            // Branch order matters: an unowned costume that is on sale shows Buy; owned costumes
            // show Equip or Equipped; an unowned costume that is not on sale shows CantBuy; and
            // the costume id 0 case falls through to NotHave.
            if (!hasCostume && costumeData != null && costumeData.IsSelling())
			{
                ChangeBtnGroupMode(BtnGroupMode.Buy);
                

                lableBuyOnCenter.SetText(costumeData.PriceString);
                SetSpriteByPriceType(priceIconOnCenter, costumeData.shopData.priceType);
                bool isSale = this.saleBuyOnCenter.SetData(costumeData.shopData);
                lableBuyOnCenter.gameObject.SetActive(!isSale);
                if(limitedTimeOffer != null)
                {
                    limitedTimeOffer.SetData(costumeData.shopData, ShopLimitedTimeOffer.TextType.Long);
                }
            
			}
			else if (hasCostume && !equipedCurrently)
			{
                ChangeBtnGroupMode(BtnGroupMode.Equip);
			}
            else if (hasCostume && equipedCurrently)
            {
                ChangeBtnGroupMode(BtnGroupMode.Equipped);
                lableEquipped.text = Localization.Get("BTN_EQUIPPED");
            }
			else if(selectedHeroData.costumeId > 0)
			{
				ChangeBtnGroupMode(BtnGroupMode.CantBuy);
				lableEquipped.text = Localization.Get("BTN_BUY_UNIFORM_FAIL");
			}
            else
            {
                ChangeBtnGroupMode(BtnGroupMode.NotHave);
                lableEquipped.text = Localization.Get("BTN_DONTHAVE");
            }
        }
        else
        {
            ChangeBtnGroupMode(BtnGroupMode.AllOff);
        }

        if (isRefreshStat == true)
        {
            RefreshStat();
        }
    }
    /// <summary>
    /// Builds a pair of hero infos, one without and one with the costume, for the stat panel to
    /// compare. An unowned hero is simulated at its starting grade from the hero list; an owned
    /// hero is copied and only its costume is swapped, so the player's real data is not changed.
    /// </summary>
    void RefreshStat()
    {
        HeroData data = GetSelectedHeroData();

        if (data != null)
        {
            MyHeroInfo heroInfo = null;
            MyHeroInfo HeroInfoAsCostume = null;
            
            heroInfo = Global.me.GetHeroByGroupId(this.selectedHeroGroupId);
            if (heroInfo == null)
            {
                heroInfo = new MyHeroInfo();
                HeroInfoAsCostume = new MyHeroInfo();
                
                HeroList.Desc heroDesc = Global.heroList.GetHeroDesc(selectedHeroGroupId);
                // If there is no description, both infos stay default-constructed and the panel
                // gets empty data.
                if (heroDesc != null)
                {
                    heroInfo.SetDataForPreview(selectedHeroGroupId, heroDesc.startGrade, 0, data.tier);
                    HeroInfoAsCostume.SetDataForPreview(selectedHeroGroupId, heroDesc.startGrade, data.costumeId, data.tier);
                }
            }
            else
            {
                HeroInfoAsCostume = heroInfo.Copy();
                HeroInfoAsCostume.ChangeHeroIdForCostumePreviewStat(data.costumeId);
            }

            heroStatPanel.SetDataForCostume(heroInfo, HeroInfoAsCostume, Global.me.inventory);
        }
    }

    void ChangeBtnGroupMode(BtnGroupMode mode)
    {
        // 새로 구매하기
        btnBuyOnCenter.gameObject.SetActive(BtnGroupMode.Buy == mode);

        // 보유하고 장착하지 않음
        btnEquip.gameObject.SetActive(BtnGroupMode.Equip == mode);

        // 해당 영웅이 코스튬을 제외하고 일치하는 영웅을 보유하지 않음
        // 해당 영웅의 기본 버전을 보유하고 있지 않음
        // 코스튬 구매불가 (Sale 아니거나 bundle 상품 미가입)
        // 장착중
        btnEquipped.gameObject.SetActive(mode == BtnGroupMode.Equipped || mode == BtnGroupMode.NotHave || BtnGroupMode.CantBuy == mode);
    }
    
    /// <summary>
    /// Returns null when the slot index is past the end, for example while the list is empty, so
    /// callers must handle the null.
    /// </summary>
    public HeroData GetSelectedHeroData()
    {
        if (selectedHeroIndex < hasCostumeDataList.Count)
        {
            return hasCostumeDataList[selectedHeroIndex].heroData;
        }
        
        return null;
    }

	/// <summary>
	/// The event must carry int values under HeroGroupId and HeroId; the hero id is stored even
	/// when the group does not change, but a refresh follows only on a group change.
	/// </summary>
	void OnEvent_ChangeShowedHero(CustomEvent e)
	{
        SetSelectedHeroGroupId((int)e.arguments["HeroGroupId"]);
        this.sceneSwitchOptionHeroId = (int)e.arguments["HeroId"];

        if (IsChangeSelectedHeroGroupId())
        {
            RefreshPreview();
        }
	}	
	
    public void OnEnterZoomMode(CustomEvent evt)
    {
        if (btnZoom != null)
        {
            btnZoom.SetActive(true);
        }

        HeroData heroData = GetSelectedHeroData();
        if (heroData != null)
        {
            // Costume id 0 leaves the background as it is.
            if (heroData.costumeId > 0)
            {
                UniformData.SetUniformImageLobbyBg(heroData.costumeId);
            }
        }
    }

    public void OnLeaveZoomMode(CustomEvent evt)
    {
        Global.sceneMgr.EnableBackGround(backGroundImgae, string.Empty, true);
        if (btnZoom != null)
        {
            btnZoom.SetActive(true);
        }
    }

    public void OnClickZoomMode()
    {
        if (Global.sceneMgr.IsHeroInfoZoomMode() == true)
        {
            Global.sceneMgr.DispatchEvent_LeaveZoomMode();
        }
        else
        {
            Global.sceneMgr.DispatchEvent_EnterZoomMode();
        }
    }

    public void OnClickSkillPreview()
    {
        HeroData heroData = GetSelectedHeroData();
        if (heroData != null)
        {
            // Stores the hero for the skill preview and loads a separate level, leaving this
            // scene.
            LevelPlayData.SkillPreview.ReserveInfo(SCENE.None, 0);
            LevelPlayData.SkillPreview.SetData(heroData);
            SceneLoading.LoadLevel("skillpreview", SCENE.None);
        }
    }

    /// <summary>
    /// Checks run in a fixed order and the first failure is returned, so NoBaseHero is reported
    /// only when the costume is otherwise buyable. costumeData is assigned on every path after the
    /// hero check, so callers can read it for any result except NoHeroData.
    /// </summary>
    ResultCheckBuy CheckBuy(out CostumeData costumeData)
    {
        HeroData selectedHeroData = GetSelectedHeroData();
        if (selectedHeroData == null)
        {
            costumeData = null;
            return ResultCheckBuy.NoHeroData;
        }

        costumeData = costumeDataHelper.GetCostumeData(selectedHeroData.costumeId);
        if (costumeData == null)
        {
            return ResultCheckBuy.NoCostumeData;
        }

        if (costumeData.shopData == null)
        {
            return ResultCheckBuy.NoShopItemData;
        }

        if (Global.me.myCostume.HasCostume(selectedHeroData.costumeId))
        {
            return ResultCheckBuy.AlreadyHasCostume;
        }

        // IsEnableBuy returning false is reported as NotEnoughPrice; OnClickBuyCostume has no case
        // for that result, so the click has no visible effect.
        if (costumeData.shopData.IsEnableBuy() == false)
        {
            return ResultCheckBuy.NotEnoughPrice;
        }

        MyHeroInfo heroInfo = Global.me.GetHeroByGroupId(selectedHeroData.HeroGroupId);
        if (heroInfo == null)
        {
            return ResultCheckBuy.NoBaseHero;
        }

        return ResultCheckBuy.Ok;
    }
    ShopItemData GetSelectedHeroShopData()
    {
        HeroData selectedHeroData = GetSelectedHeroData();
        if (selectedHeroData != null)
        {
            CostumeData costumeData = costumeDataHelper.GetCostumeData(selectedHeroData.costumeId);
            if (costumeData != null)
            {
                return costumeData.shopData;
            }
        }
        return null;
    }

    /// <summary>
    /// Stops without feedback when there is no slot, package or enabled shop item. Otherwise the
    /// package check decides between a confirm preview, a "cannot buy" message and a popup for
    /// partial purchase, and both purchase paths end in BuyOkClickPackage.
    /// </summary>
    public void OnClickBuyPackage()
    {
        HeroData selectedHeroData = GetSelectedHeroData();
        if (selectedHeroData == null)
        {
            return;
        }

        PackageItemData packageData = GetPackageData(selectedHeroData.HeroGroupId, selectedHeroData.costumeId);
        if (packageData == null)
        {
            return;
        }

        ShopItemData packageShopData = packageData.GetShopItemData();
        if (packageShopData == null || packageShopData.disable == true)
        {
            return;
        }

        if (packageShopData.IsEnableBuy() == false)
        {
            return;
        }

        ShopItemData.ResultBuyPackage resultCheck = packageShopData.CheckBuyPackageItem();
        switch (resultCheck)
        {
        case ShopItemData.ResultBuyPackage.Ok:
            PackageItemPopup.ShowPreviewBuyType(packageShopData, Localization.Get("PACKAGE_01"), (_) => { BuyOkClickPackage(packageShopData); }, SCENE.HeroCostumeRoom);
            break;
        case ShopItemData.ResultBuyPackage.NoBuyAbleCount:
            Global.popup.ShowOk(Localization.Get("PACKAGE_08"));
            break;
        case ShopItemData.ResultBuyPackage.PartialBuyAbleCount:
            PackageItemExcludePopup.Show(() => { BuyOkClickPackage(packageShopData); }, packageShopData);
            break;
        }
    }

    /// <summary>
    /// Ignored while the camera is moving. For NoBaseHero, the confirm popup names the base hero
    /// twice and still leads to BuyOkClick, so the purchase can go ahead after confirmation.
    /// </summary>
    public void OnClickBuyCostume()
    {
        if (btnEnableBuyEquip == false)
        {
            return;
        }

        CostumeData lastBuyCostume = null;
        ResultCheckBuy lastCheckBuy = CheckBuy(out lastBuyCostume);
        switch (lastCheckBuy)
        {
        case ResultCheckBuy.Ok:
            StringBuilder sb = new StringBuilder();
            // The first-purchase notice is placed before the confirm text, separated by a blank
            // line.
            if (lastBuyCostume.IsFirstBuy == true)
            {
                sb.Append(Localization.Get("Uniform_Firstbuy_dis_03")).Append("\n\n");
            }
            sb.Append(string.Format(Localization.Get("SHOP_OKCANCEL"), lastBuyCostume.GetName()));

            Global.popup.ShowOkCancel(sb.ToString(), gameObject, "BuyOkClick");
            break;
        case ResultCheckBuy.NoBaseHero:
            {
                HeroData defaultCostumeHero = Global.db.GetHeroDataByGroupIdAndCostumeId(lastBuyCostume.HeroGroupId, 0);
                if (defaultCostumeHero != null)
                {
                    string message = string.Format(Localization.Get("COSTUME_BUY_NO_DEFAULT_HERO"), defaultCostumeHero.Name, defaultCostumeHero.Name);
                    Global.popup.ShowOkCancel(message, gameObject, "BuyOkClick");
                }
            }
            break;
        case ResultCheckBuy.NoHeroData:
            Global.popup.ShowOkCancel("E_COSTUME_0001", Global.Root);
            break;
        case ResultCheckBuy.NoCostumeData:
            Global.popup.ShowOkCancel("E_COSTUME_0002", Global.Root);
            break;
        case ResultCheckBuy.NoShopItemData:
            Global.popup.ShowOkCancel("E_COSTUME_0003", Global.Root);
            break;
        case ResultCheckBuy.AlreadyHasCostume:
            Global.popup.ShowOkCancel(Localization.Get("COSTUME_BUY_ALREADY_HAS"), Global.Root);
            break;
        }
    }

    /// <summary>
    /// Price types not listed here leave the sprite name empty.
    /// </summary>
    public void SetSpriteByPriceType(UISprite spr, PRICE_TYPE type)
    {
        string spriteName = string.Empty;

        switch (type)
        {
        case PRICE_TYPE.GOLD:
            spriteName = "lobby_2";
            break;
        case PRICE_TYPE.CASH:
            spriteName = "lobby_3";
            break;
        case PRICE_TYPE.FRIENDSHIPPOINT:
            spriteName = "lobby_4";
            break;
        case PRICE_TYPE.TROPHY:
            spriteName = "coin_pvp01";
            break;
        case PRICE_TYPE.CHAOTIC:
            spriteName = "coin_chaotic01";
            break;
        }

        CommonUtil.SetSprite(spr, spriteName);
    }    

    /// <summary>
    /// The previous and next buttons follow the slot bounds; with one slot both are hidden, with
    /// three slots and index 2 only the previous button shows.
    /// </summary>
    void SetSelectedCostumeIndex(int index)
    {
        selectedHeroIndex = index;

        if (null != btnMovePreCostume)
        {
            btnMovePreCostume.SetActive(selectedHeroIndex > 0);
        }
        if (null != btnMoveNextCostume)
        {
            btnMoveNextCostume.SetActive(selectedHeroIndex < hasCostumeDataList.Count - 1);
        }
    }

    /// <summary>
    /// Wraps around from the first slot to the last. Example with 4 slots: index 0 goes to 3, index
    /// 2 goes to 1. The move happens only if that slot's model load was already requested.
    /// </summary>
    public void OnClickMovePreCostume()
    {
        if (hasCostumeDataList.Count <= 0)
        {
            return;
        }

        int index = selectedHeroIndex - 1;
        if (0 > index)
        {
            index = hasCostumeDataList.Count - 1;
        }
        else
        {
            index %= hasCostumeDataList.Count;
        }

        if (true == loadedPreviewCostumes.Contains(index))
        {
            MoveCameraToSelectedIndex(index);
        }        
    }

    public void OnClickMoveNextCostume()
    {
        if (hasCostumeDataList.Count <= 0)
        {
            return;
        }

        // Example with 4 slots: index 3 goes to (3+1)%4 = 0, wrapping to the first slot.
        int index = (selectedHeroIndex + 1) % hasCostumeDataList.Count;
        if (true == loadedPreviewCostumes.Contains(index))
        {
            MoveCameraToSelectedIndex(index);
        }        
    }

    /// <summary>
    /// Reads the shop item of the focused slot at confirm time and records its id so the purchase
    /// callbacks can look it up; with no item the id stays 0 and the callbacks do nothing.
    /// </summary>
    void BuyOkClick()
    {
        this.boughtShopGoodsId = 0;

        ShopItemData shopItemData = GetSelectedHeroShopData();
        if (shopItemData != null)
        {
            this.boughtShopGoodsId = shopItemData.id;
            Global.packetTransfer.BuyGoods(gameObject, shopItemData.id, shopItemData.isFreeNow, -1);
        }
    }
    void BuyOkClickPackage(ShopItemData shopItemData)
    {
        this.boughtShopGoodsId = 0;
        if (shopItemData != null)
        {
            this.boughtShopGoodsId = shopItemData.id;
            Global.packetTransfer.BuyGoods(gameObject, shopItemData.id, shopItemData.isFreeNow, -1);
        }
    }

    /// <summary>
    /// Marks the shop scene for a UI update if that scene exists, applies the purchase to the
    /// player, then refreshes buttons and the list row. It also clears the first-purchase state
    /// that drives the notice in OnClickBuyCostume.
    /// </summary>
    void BuyGoodsOk(BuyGoodsResult result)
    {
        if (this.boughtShopGoodsId != 0)
        {
            ShopItemData shopItemData = Global.db.GetShopItemData(this.boughtShopGoodsId);

            if (SceneBase<SceneShop>.Instance != null && SceneBase<SceneShop>.Instance.shopViewController != null)
            {
                SceneBase<SceneShop>.Instance.shopViewController.ReserveUpdateUI();
            }

            Global.me.OnBuyGoodsOk(result, shopItemData);
            RefreshPrice();
            HeroData selectedHeroData = GetSelectedHeroData();
            if (selectedHeroData != null)
            {
                ChangeScrollViewHeroCard(selectedHeroData);
            }
            Global.me.FirstBuyUniform = FIRSTBUY_UNIFORM.DISABLE;
        }
    }

    /// <summary>
    /// Updates the item's next free purchase time, then shows the error; closing it runs a full
    /// RefreshAll, which rebuilds data and reloads previews.
    /// </summary>
    void BuyGoodsFail(string text)
    {
        if (this.boughtShopGoodsId != 0)
        {
            ShopItemData shopItemData = Global.db.GetShopItemData(this.boughtShopGoodsId);
            shopItemData.RefreshNextFreePurchaseTime(WWWUtil.recentNow);
        }

        PacketErrorcode.BuyGoodsFail(text, () =>
        {
            RefreshAll();
        });
    }

    /// <summary>
    /// Equipping needs an owned hero of the same group; otherwise a popup offers the place to
    /// obtain the base hero instead of sending the request.
    /// </summary>
    public void OnClickEquipCostume()
    {
        HeroData heroData = GetSelectedHeroData();
        if (heroData != null)
        {
            MyHeroInfo myHeroInfo = Global.me.GetHeroByGroupId(heroData.HeroGroupId);
            if (myHeroInfo == null)
            {
                HeroData baseHero = Global.db.GetHeroDataByGroupIdAndCostumeId(heroData.HeroGroupId, 0);
                if (baseHero != null)
                {
                    string message = string.Format(Localization.Get("COSTUME_EQUIP_NO_DEFAULT_HERO"), baseHero.Name);
                    Global.popup.ShowOkCancel(message, Localization.Get("BTN_OBTAIN_PLACE"), Localization.Get("BTN_CLOSE"), gameObject, "OnPopupBtn_HeroOptainPlace");
                }
                return;
            }

            Global.packetTransfer.CostumeEquip(gameObject, myHeroInfo.HeroId, myHeroInfo.HeroGroupId, heroData.costumeId);
        }
    }
    public void OnPopupBtn_HeroOptainPlace()
    {
        HeroData heroData = GetSelectedHeroData();
        if (heroData != null)
        {
            HeroData baseHero = Global.db.GetHeroDataByGroupIdAndCostumeId(heroData.HeroGroupId, 0);
            if (baseHero != null)
            {
                Global.itemGatherInfo.Show(baseHero.heroMapId);
            }
        }
    }

    /// <summary>
    /// The response text is parsed as JSON into the player's costume state before RefreshPrice, so
    /// the buttons switch to Equipped.
    /// </summary>
    void OnCostumeEquipOk(string text)
    {
        JsonReader jr = new JsonReader(text);
        Global.me.myCostume.LoadByEquipData(jr);
        RefreshPrice();
        ShowEquipOkNotify();
    }

    void OnCostumeEquipFail(string text)
    {
        PacketErrorcode.CostumeEquipFail(text);
    }

    void ShowEquipOkNotify()
    {
        HeroData heroData = GetSelectedHeroData();
        if (heroData != null)
        {
            equipNotifyName.text = heroData.Name;
            equipNotifyCostumeName.text = heroData.NameOfCostume;
            // Turning it off and on again re-enables the notice even when it is already shown, so
            // repeated equips restart it.
            equipNotify.SetActive(false);
            equipNotify.SetActive(true);
            Global.audioMgr.PlaySFX("ui_change", 0, false);
            preview.PlaySuccAnimation(this.selectedHeroIndex);
            ChangeScrollViewHeroCard(heroData);
        }
    }
}
