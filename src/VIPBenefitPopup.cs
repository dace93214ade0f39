/*
 * Popup that pages through VIP levels and lists each level's benefits, with a detail view for one
 * benefit. mIndex picks an entry of Global.db.vipList, with -1 standing for level 0, which has no
 * list; ShowWithLevel and the prev/next buttons change it, and UpdateData clamps it and refreshes
 * titles, list and arrows. SetVipInfoList flattens the level's benefitTable into mVipBenefitList
 * and feeds the reusable scroll view, whose rows open SetVipDetailInfo. When opened with
 * openConfig true, closing shows ConfigUI again.
 */
using UnityEngine;
using System.Collections.Generic;

public class VIPBenefitPopup : PopupBase
{
    public UILabel titleLevel;
    public UILabel titleLevel_0;
    public GameObject prevBtn;
    public GameObject nextBtn;
    public UILabel currentLabel;
    public UILabel nextLabel;
    public UISlider gauge;
    public UILabel gaugeLabel;
    public GameObject chargeInfo;
    public GameObject vipInfoList;
    public GameObject vipDetailInfo;
    public UILabel vipDetailTitle;
    public UILabel vipDetailDesc;
    public UIReuseScrollView scrollView;
    public UIScrollView detailScrollView;

    private int mIndex = 0;
    private List<AbilityGroupData> mVipBenefitList = new List<AbilityGroupData>();
	/// <summary>
	/// Reset by Show() and GotoShop, so only Show(true) brings ConfigUI back on Close.
	/// </summary>
	private bool isOpenConfig = false;

    public override void Show()
    {
		isOpenConfig = false;
		ShowWithLevel (0);
    }

	public void Show(bool openConfig)
	{
		isOpenConfig = openConfig;
		ShowWithLevel (0);
	}

    public void ShowWithLevel(int vipLevel = 0)
    {
        base.Show();
        VIPSystem vipSystem = Global.me.vipSystem;

        int curLv = vipSystem.Level;
        // 0 means the player's current level.
        if (vipLevel == 0)
        {
            vipLevel = curLv;
        }

        currentLabel.text = curLv.ToString();
        // At max level a max-rank text is shown; otherwise the consumption still needed and the
        // next level number.
        nextLabel.text = (curLv == vipSystem.LevelMax) ? Localization.Get("VIP_VIP_RANK_MAX") : string.Format(Localization.Get("VIP_17"), vipSystem.nextComsumption - vipSystem.currentConsumption, (curLv + 1));

        // Levels map to vipList by level minus one, as in VIPLevelUpPopup: level 3 gives index 2
        // and level 0 gives -1.
        mIndex = vipLevel - 1;

        if (mIndex < -1)
            mIndex = -1;

        UpdateData();
    }

    public override void Hide()
    {
        base.Hide();
        Global.tooltip.Hide();
    }

    public void OnClickPrev()
    {
        mIndex--;
        UpdateData();
    }

    public void OnClickNext()
    {
        mIndex++;
        UpdateData();
    }

    void UpdateData()
    {
        // Clamps to the range -1 to Count − 1; with an empty vipList this gives -1.
        if (mIndex < -1)
            mIndex = -1;
        else if (mIndex >= Global.db.vipList.Count)
            mIndex = Global.db.vipList.Count - 1;

        if (mIndex == -1)
        {
            vipInfoList.SetActive(false);
        }
        else
        {
            vipInfoList.SetActive(true);
            VIPData data = Global.db.vipList[mIndex];
            SetVipInfoList(data);
            titleLevel.text = string.Format(Localization.Get("VIP_4"), data.level);
        }

        titleLevel_0.gameObject.SetActive(mIndex == -1);
        titleLevel.gameObject.SetActive(!(mIndex == -1));

        // Paging always leaves the detail view.
        vipDetailInfo.SetActive(false);

		prevBtn.SetActive(mIndex > -1);
		nextBtn.SetActive(mIndex < Global.db.vipList.Count - 1);
    }

   

    public void OnBackVipDetailInfo()
    {
        vipInfoList.SetActive(true);
        vipDetailInfo.SetActive(false);
    }

    void OnDestroy()
    {
        mVipBenefitList.Clear();
    }

    void SetVipDetailInfo(int vipGoupID)
    {
        vipInfoList.SetActive(false);
        vipDetailInfo.SetActive(true);

        vipDetailTitle.text = Localization.Get("VIP_" + vipGoupID);

        // The first benefit with a matching group id is used; with no match the previous
        // description text stays.
        AbilityGroupData info = null;
        for (int i = 0; i < mVipBenefitList.Count; i++)
        {
            if (mVipBenefitList[i] == null)
                continue;

            if (mVipBenefitList[i].groupId == vipGoupID)
            {
                info = mVipBenefitList[i];
                break;
            }
        }

        if (info != null)
        {
            System.Text.StringBuilder descKey = new System.Text.StringBuilder();
            descKey.Append("VIP_DESC_DETAIL_");
            // A key is built from the numeric ability id, e.g. 12 gives "VIP_DESC_DETAIL_12";
            // clear-ticket offers add "_1" for clear tickets, checked first, or "_2" for hero
            // maps.
            descKey.Append(((int)info.abilityId).ToString());

            if (info.abilityId == ABILITY.VIPClearTicketOffer)
            {
                if (Global.db.GetVipDataHasItemType(info, ITEM_TYPE.ConsumableClearTicket))
                {
                    descKey.Append("_1");
                }
                else if (Global.db.GetVipDataHasItemType(info, ITEM_TYPE.MaterialHeroMap))
                {
                    descKey.Append("_2");
                }
            }

            vipDetailDesc.text = Localization.Get(descKey.ToString());
        }
        
        detailScrollView.ResetPosition();
    }

    void SetVipInfoList(VIPData data)
    {
        // Cleared before each refill so the row indexes refer only to the current level.
        mVipBenefitList.Clear();

        foreach (var pair in data.benefitTable)
        {
            var list = pair.Value;

            for (int i = 0, max = list.Count; i < max; i++)
            {
                mVipBenefitList.Add(list[i].abilityGroupData);
            }
        }

        scrollView.RemoveAll();
        // Each row's callback opens the detail view for its group id.
        scrollView.Init(mVipBenefitList.Count, (item, i) =>
        {
            var btn = item.GetContent<VIPBenefitItem>();
            btn.SetData(mVipBenefitList[i].groupId, (vipGroupid) =>
            {
                SetVipDetailInfo(vipGroupid);
            }, Global.me.vipSystem.IsNewAbility(mVipBenefitList[i].abilityId, data.level));
        });
    }

    public void GotoShop()
    {
		// Going to the shop does not reopen the config screen.
		isOpenConfig = false;
        Close();
        Global.sceneMgr.MoveToCashShop();
    }

	public void OnCloseVipPopup()
	{
		Close ();
	}

	public override void Close()
	{
		if (isOpenConfig)
			Global.GetPrefab<ConfigUI> ().Show ();
		base.Close ();
	}
}
