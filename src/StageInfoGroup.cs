/*
 * Builds a stage's info panel. Init reads the stage's info rows and sorts them into monsters,
 * reward items and a single hero-map item, then fills fixed pools of monster and reward slots and
 * clears any slot left without data. Monster rows are kept only when the stage's mob level table
 * has their id, and bossLevel takes its value from boss-type monsters. UpdateHeroMapInfo refreshes
 * the hero-map icon and daily counter and then the VIP charge button. The two tab handlers switch
 * between the reward view and the monster view.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Copies an info row's id, type and value and adds the mob type from the stage's mob level table,
/// which Init uses for sorting and boss detection.
/// </summary>
public class StageMobInfoData : StageInfoData
{
    public MOB_TYPE mobType;
    public StageMobInfoData (StageInfoData infoData, MOB_TYPE mobType)
    {
        stageId = infoData.stageId;
        infoType = infoData.infoType;
        infoValue = infoData.infoValue;

        this.mobType = mobType;
    }
}

public class StageInfoGroup : MonoBehaviour {
    public UIScrollView viewMob;
    public UIScrollView viewItem;
    public UITexture    textureHeroMap;
    public UILabel      lbHeroMapName;
    public GameObject   objDailyHeroMapLimit;
    public UIProgressBar progressHeroMapCount;
    public UILabel      lbHeroMapRemainCount;

    public GameObject   objRewardInfo;
    public GameObject   objMobInfo;

    public UIButton     buttonHeroMapCharge;

    //pooling되는 스트링, 재사용되는것들
    public List<StageInfoRewardScrollItem> itemList_ = new List<StageInfoRewardScrollItem>();
    /// <summary>
    /// Fixed pool of slots; monsters beyond its count are not shown.
    /// </summary>
    public List<StageInfoMonsterSlot> mobSlotList = new List<StageInfoMonsterSlot>();
    StageData                           stageData;
    StageInfoData                       heroMapInfo;
    ItemData                            heroMapItemData;

    [System.NonSerialized][UnityEngine.HideInInspector]
    public int bossLevel = 0;

	public void Init(ref StageData stageData)
    {
        this.stageData = stageData;

        int stageId = stageData.stageId;
        Dictionary<int, StageMobInfo> mobInfoList = new Dictionary<int, StageMobInfo>();
        // Fills the table keyed by mob id, which is looked up below with each row's infoValue.
        StageData.CollectMobLevelData(stageId, ref mobInfoList);

        bossLevel = 0;

        List<StageMobInfoData> listMob = new List<StageMobInfoData>();
        List<StageInfoData> listItem = new List<StageInfoData>();

        var stageInfoList = Global.db.GetStageInfoData(stageId);
        //스테이지 정보 셋팅
        heroMapInfo = null;
        if (stageInfoList != null)
        {
            for (int i = 0; i < stageInfoList.Count; ++i)
            {
                StageInfoData infoData = stageInfoList[i];
                switch (infoData.infoType)
                {
                    case STAGE_INFO.MOB:
                    case STAGE_INFO.BOSS:
                    case STAGE_INFO.SUB_BOSS:
                        // Mob, boss and sub-boss rows are handled the same way; an id missing from
                        // the level table raises an error popup and the row is dropped.
                        if (mobInfoList.ContainsKey(infoData.infoValue))
                        {
                            StageMobInfoData mobInfo = new StageMobInfoData(infoData, mobInfoList[infoData.infoValue].mobType);
                            listMob.Add(mobInfo);
                            // Each later final or middle boss overwrites bossLevel, so the last
                            // matching row decides it.
                            if (mobInfo.mobType == MOB_TYPE.BossFinal || mobInfo.mobType == MOB_TYPE.BossMiddleBossHp)
                            {
                                bossLevel = mobInfoList[infoData.infoValue].level;
                            }
                        }
                        else
                        {
                            Debug.LogErrorPopup(string.Format("{0}.txt not find mobId : {1}", stageId, infoData.infoValue));
                        }
                        break;
                    case STAGE_INFO.ITEM:
                        listItem.Add(infoData);
                        break;
                    case STAGE_INFO.ITEM_HEROMAP:
                        // Only one hero-map row is kept; a later one replaces an earlier one.
                        heroMapInfo = infoData;
                        break;
                }
            }
        }

        // 보스 타입이 리스트 상단에 오도록 정렬
        listMob.Sort(delegate (StageMobInfoData lhs, StageMobInfoData rhs) {
            // Comparing rhs to lhs sorts by descending MOB_TYPE value.
            return rhs.mobType.CompareTo(lhs.mobType);
        });

        InitMobSlot(mobInfoList, listMob);
        InitItemSlot(listItem);
        // When the stage has no hero-map row, InitHeroMapSlot returns at once and the hero-map
        // widgets keep their earlier values.
        InitHeroMapSlot(ref stageData, ref heroMapInfo);
        if (viewMob)
		{
			// 리스트 스크롤시 툴팁 종료
			viewMob.onDragStarted = () => {
				// Assigning rather than adding the handler keeps repeated Init calls from stacking
				// tooltip-hide handlers.
				Global.GetPrefab<MobInfoTooltip>().Hide();
			};
			viewMob.ResetPosition();
		}

		if (viewItem) {
			viewItem.onDragStarted = () => {
				Global.tooltip.Hide ();
			};
			viewItem.ResetPosition();
		}
    }

    void InitMobSlot(Dictionary<int, StageMobInfo> mobTable, List<StageMobInfoData> listMob)
    {
        for (int i = 0; i < mobSlotList.Count; ++i)
        {
            var infoObj = mobSlotList[i];
            if (i < listMob.Count)
            {
                StageInfoData stageInfo = listMob[i];

                MobData mobInfo = Global.db.GetMobData(stageInfo.infoValue);
                // A slot whose mob data is missing is skipped and keeps its previous content.
                if (mobInfo == null)
                    continue;

                if (mobTable.ContainsKey(mobInfo.mobId)) {
                    var roundInfo = mobTable[mobInfo.mobId];
                    infoObj.SetData (mobInfo, roundInfo.level, roundInfo.mobType);
                } else {
                    // A mob absent from the level table is shown as level 1, normal type.
                    infoObj.SetData (mobInfo, 1, MOB_TYPE.Normal);
                }       
            }
            else
            {
                infoObj.InitData();
            }
        }
    }

    void InitItemSlot(List<StageInfoData> listItem)
    {
        for (int i = 0; i < itemList_.Count; ++i)
        {
            if (i < listItem.Count)
            {
                ItemData itemData = Global.db.GetItemData(listItem[i].infoValue);
                itemList_[i].SetData(itemData);
            }
            else
            {
                // Reward slots without a matching row are reset to the empty frame.
                itemList_[i].Clear();
            }
        }
    }

    void InitHeroMapSlot(ref StageData stageData, ref StageInfoData heroMapInfo)
    {
        if(heroMapInfo == null) {
            return;
        }
        // Without item data for the hero-map row, the name, limit marker and counter are left
        // unchanged.
        heroMapItemData = Global.db.GetItemData(heroMapInfo.infoValue);
        if(heroMapItemData == null) {
            return;
        }
        if (lbHeroMapName) {
            lbHeroMapName.text = heroMapItemData.Name;
        }
        if(objDailyHeroMapLimit) {
            objDailyHeroMapLimit.SetActive(stageData.isDailyRewardHeroMapLimit);
        }
        UpdateHeroMapInfo();
    }

    public void UpdateHeroMapInfo() {
        if(stageData == null) {
            return;
        }

        int remainCount = Global.me.stagePlayInfo.GetTodayStageRemainHeroMapCount(stageData.stageId);

        if (textureHeroMap) {
            // The icon is drawn greyed only when no collections remain today and the stage has a
            // daily limit.
            bool isLimitOver = (remainCount < 1 && stageData.isDailyRewardHeroMapLimit); // 수집횟수가 모자랄경우 강제 회색화
            CommonUtil.SetExtendTexture(textureHeroMap, heroMapItemData.Icon, heroMapItemData.Icon_Alpha, isLimitOver);
        }
        if (progressHeroMapCount) {
            // Fill ratio of remaining to daily limit; for example, 2 left of 5 gives 0.4 and the
            // label "2/5".
            progressHeroMapCount.value = (float)remainCount / (stageData.dailyRewardHeroMapLimit);
            lbHeroMapRemainCount.text = string.Format("{0}/{1}", remainCount, stageData.dailyRewardHeroMapLimit);
        }

        UpdateHeroMapChargeButton();
    }

    void UpdateHeroMapChargeButton () {
        if (buttonHeroMapCharge == null) {
            return;
        }

        if (stageData == null) {
            return;
        }

        if (stageData.stageType == STAGE_TYPE.Normal) {
            int remainCount = Global.me.stagePlayInfo.GetTodayStageRemainHeroMapCount(stageData.stageId);
            // The charge button appears only on normal stages, when the remaining count is exactly
            // 0 and the VIP benefit is held.
            bool hasVipBenefit = (remainCount == 0 && Global.me.vipSystem.HasBenefit (ABILITY.VIPHeroMapCountLimitCharge));
            buttonHeroMapCharge.gameObject.SetActive (hasVipBenefit);
        } else {
            buttonHeroMapCharge.gameObject.SetActive (false);
        }
    }

    /// <summary>
    /// Recolors each monster's level because the comparison depends on the current deck heroes.
    /// </summary>
    public void OnTeamChanged()
    {
        for (int i = 0; i < mobSlotList.Count; ++i)
        {
            StageInfoMonsterSlot mobInfoScroll = mobSlotList[i];
            mobInfoScroll.UpdateLevelColor();
        }
    }

    public void OnClickHeroMap () {
        if(heroMapInfo == null) {
            return;
        }
        // Opens the gather info for the hero-map item id.
        Global.itemGatherInfo.Show(heroMapInfo.infoValue);
    }

    public void OnClickRewardTab () {
        // The two tab handlers keep the reward and monster views mutually exclusive.
        if (this.objRewardInfo) {
            this.objRewardInfo.SetActive(true);
        }
        if (this.objMobInfo) {
            this.objMobInfo.SetActive(false);
        }
    }

    public void OnClickMobInfoTab () {
        if (this.objRewardInfo) {
            this.objRewardInfo.SetActive(false);
        }
        if (this.objMobInfo) {
            this.objMobInfo.SetActive(true);
        }
    }
}
