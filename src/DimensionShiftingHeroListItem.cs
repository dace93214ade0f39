/*
 * Shows one hero in a scrollable selection list, with portrait, synastry sprite, level, a
 * selection mark and a disable overlay that follows the hero's current mission state. Init stores
 * the selection callback and the hero data. It then looks up the hero's mission through
 * Global.me.shieldLabInfo and calls RefreshState, which updates the overlay and the remaining-time
 * label only when the state has changed. UpdateRemainTime is called repeatedly to refresh the
 * timer text. OnClick asks the callback whether the hero may be picked and shows the mark only on
 * true.
 */
using UnityEngine;

// 차원전이 참여 가능 Hero 정보
public class DimensionShiftingHeroListItem : cUIScrollListBase {
	public delegate bool OnSelectHero(HeroData heroData);
	public UITexture texture;
	public UISprite spriteSynastry;
	public UILabel lbLevel;
    public UISprite spriteSelected;
	public UISprite spriteDisable;
    public UILabel lbRemainTime;
    public GameObject newTier;

    HeroData heroData;
	OnSelectHero callBack;
    MyDimensionShiftingMissionInfo info = null;
    DIMENSION_SHIFTING_STATE state;

	// 상태 Properties 정의부
    public int HeroGroupId {
        get
        {
            if (heroData == null)
            {
                return 0;
            }
            return heroData.HeroGroupId;
        }
    }

    public bool IsSelected {
        get
        {
			return spriteSelected.gameObject.activeSelf;
        }
    }

    public void Init(MyHeroInfo heroInfo, bool isSelected, OnSelectHero callBack)
    {
        this.callBack = callBack;
        // With a null heroInfo only the callback is kept; heroData keeps its previous value, so
        // HeroGroupId can still report an earlier hero or 0.
        if(null == heroInfo)
        {
            return;
        }
        this.heroData = heroInfo.Data;
        SetMissionId(Global.me.shieldLabInfo.GetMyMissionIdByHeroGoupId(heroInfo.HeroGroupId));
		if(texture) {
            CommonUtil.SetCharacterTexture(texture, heroInfo.Data, false);
		}
		if(spriteSynastry) {
			spriteSynastry.spriteName = heroInfo.Data.SynastrySpriteName;
		}
		if(lbLevel) {
			lbLevel.text = string.Format(Localization.Get("COMMON_LV"), heroInfo.Level);
		}
		if(spriteSelected) {
            spriteSelected.gameObject.SetActive(isSelected);
		}
        if (newTier)
        {
            newTier.SetActive(heroInfo.IsNewTier);
        }
    }

    public void SetMissionId(int missionId)
    {
        info = Global.me.shieldLabInfo.GetMyMission(missionId);
        RefreshState();
    }

    public void GetDispatchRewardOk()
    {
        // Dropping the mission makes UpdateRemainTime return at once; the state and overlay are
        // not refreshed here.
        info = null;
    }

    void RefreshState()
    {
        DIMENSION_SHIFTING_STATE state = Global.me.shieldLabInfo.GetMyMissionState(info);
        // UI work is skipped when the state is unchanged; the field starts at the enum's default
        // value, so a first state equal to that default leaves the overlay and timer label as they
        // were.
        if(this.state == state)
        {
            return;
        }
        this.state = state;

        if(spriteDisable) {
            // The overlay covers every state except READY and COMPLETE, and while it is visible
            // OnClick returns before calling the callback.
            spriteDisable.gameObject.SetActive(state != DIMENSION_SHIFTING_STATE.READY && state != DIMENSION_SHIFTING_STATE.COMPLETE);
		}
        if(lbRemainTime)
        {
            lbRemainTime.gameObject.SetActive(state == DIMENSION_SHIFTING_STATE.INPROGRESS);
            if(state == DIMENSION_SHIFTING_STATE.INPROGRESS && info != null)
            {
                // The timer is advanced before its text is read, so the label shows the current
                // remaining time instead of a stale value.
                info.ElapseTimer();
                lbRemainTime.text = info.RemainingTimeString;
            }
        }
    }

    public void UpdateRemainTime()
    {
        if (info == null)
        {
            return;
        }

        // RefreshState can switch the overlay when the mission state moves on, but the label text
        // below is rewritten on every call, even when the state has not changed.
        RefreshState();
        if (lbRemainTime)
        {
            lbRemainTime.text = info.RemainingTimeString;
        }
    }

    public void OnClick()
    {
        if(spriteDisable && spriteDisable.gameObject.activeSelf)
        {
            return;
        }
        // Relies on Init having stored the callback; a false result leaves the selection mark as
        // it was.
        if(callBack(heroData))
        {
            spriteSelected.gameObject.SetActive(true);
        }
    }

	public void ShowSelect(bool show)
	{
		if(spriteSelected)
		{
			spriteSelected.gameObject.SetActive(show);
		}
	}
}
