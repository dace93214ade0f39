/*
 * Team tab bar showing five team buttons, lock overlays, the leader skill icon and the team buff
 * icons. SetData refreshes the locks through Global.me.deck, selects the current deck's tab,
 * redraws abilities and shows the manage button only when ready and outside Chaotic mode. Tab
 * indices are zero-based while currentDeckNo and the unlock popup use one-based team numbers,
 * hence the -1 and +1 conversions.
 */
using UnityEngine;

public class HeroManageTeamButtonGroup : MonoBehaviour
{
	public GameObject[] selectSprite;
	public GameObject[] lockSprite;
    public UITexture[] teamBuffList;
    public GameObject leaderSkillOff;
    public UITexture leaderSkill;
	public GameObject manageButton;

    public GameObject heroBtnAlarm;

    public void SetData(bool stageReady)
    {
        Global.me.deck.UpdateTeamTabUI(lockSprite);
        // Refreshes pass uiOnly true; the button handlers below pass false.
        SelectTeamButton(Global.me.currentDeckNo - 1, true);
        ShowTeamAbility();

		if (manageButton != null)
		{
			manageButton.SetActive(stageReady && LevelPlayData.GameMode != GAMEMODE.Chaotic);
		}

        UpdateAlarm();
	}

    public void UpdateAlarm()
    {
        if (null != heroBtnAlarm)
            heroBtnAlarm.SetActive(Global.heroList.HasAlarm());
    }


	//////////////////////////
	// 버튼 클릭 이벤트
	public void OnClickTeam1()
	{
		SelectTeamButton(0, false);
	}

	public void OnClickTeam2()
	{
		SelectTeamButton(1, false);
	}

	public void OnClickTeam3()
	{
		SelectTeamButton(2, false);
	}

	public void OnClickTeam4()
	{
		SelectTeamButton(3, false);
	}

	public void OnClickTeam5()
	{
		SelectTeamButton(4, false);
	}

	// 관리
	public void OnClickManage()
	{
		// 부모 컨트롤러 클래스에 전달
		Global.sceneMgr.SendMessageToCurrentScene("OnClickTeamManageButton", null);
	}

	// 팀 선택으로 바뀌었을때
	public void OnChangeDeckOk(string result)
	{
		SelectTeamButton(Global.me.currentDeckNo - 1, true);
        ShowTeamAbility();
	}

	// Team 선택 이벤트
	private void SelectTeamButton(int index, bool uiOnly = true)
	{
		// Lock 상태일 때는 락 해제 팝업 떠야함.
		if (lockSprite.Valid(index) && lockSprite[index].activeSelf)
		{
			// A locked tab opens the unlock conditions for that one-based team number instead of
			// selecting it.
			Global.me.deck.ShowTeamTabUnlockCondition((index + 1), gameObject);
		}
		else
		{
			Global.me.deck.SelectTeamTabUI(selectSprite, index, uiOnly);
		}
	}

    ///////////////////////////
    // 팀 잠금해제 버튼 클릭
    private void OnClickUnlockTeamGroup()
    {
        // With no decks bought this is 4 and costs UNLOCK_TEAM_GROUP_4; any other count, such as 1
        // bought giving 5, costs UNLOCK_TEAM_GROUP_5.
        int numDecksPurchased = Global.me.numDecksPurchased + 4;
        int needCash = (numDecksPurchased == 4) ? Global.constant.UNLOCK_TEAM_GROUP_4 : Global.constant.UNLOCK_TEAM_GROUP_5;
        
        if (needCash > Global.me.Cash)
        {
            // Short on cash, an OK/Cancel popup targeting "MoveToCashShop" on Global.Root is shown
            // and no request is sent.
            Global.popup.ShowOkCancel(Localization.Get("SYS_NOTENOUGH_CASH"), Global.Root, "MoveToCashShop", string.Empty);
        }
        else
        {
            Global.packetTransfer.UnlockDeck(gameObject);
        }
    }

    // 팀 잠금해제 완료시 Ui 갱신
    private void UnlockDeckOk()
    {
		Global.me.deck.UpdateTeamTabUI(lockSprite);
    }

    public void ShowTeamAbility()
    {
        ShowTeamAbility(Global.me);
    }

    public void ShowTeamAbility(IPlayer player)
    {
        // Every icon is hidden first so nothing left from an earlier player or deck stays visible;
        // a null player leaves only the leader-off placeholder showing.
        int length = teamBuffList.Length;
        for (int i = 0; i < length; ++i)
            teamBuffList[i].gameObject.SetActive(false);

        leaderSkillOff.SetActive(true);
        leaderSkill.gameObject.SetActive(false);

        if (player == null)
		{
			return;
		}
        
        MyHeroInfo leaderHero = player.GetLeader();
        // The leader skill icon appears only for an awakened leader whose awaken and skill data
        // both resolve; otherwise the placeholder stays.
        if (leaderHero != null && leaderHero.AwakenGrade > 0)
        {
            HeroAwakeData awakenData = Global.db.GetHeroAwakenData(leaderHero.HeroGroupId, leaderHero.AwakenGrade);
            if (awakenData != null)
            {
                SkillData skillData = Global.db.GetSkillData(awakenData.GetLeaderSkillId(leaderHero.Data));
                if (skillData != null)
                {
                    CommonUtil.SetExtendTexture(leaderSkill, skillData.SkillIcon, SkillData.SkillIcon_Alpha);
                    leaderSkillOff.SetActive(false);
                    leaderSkill.gameObject.SetActive(true);
                    
                    SkillTooltip leaderSkillTip = leaderSkill.GetComponent<SkillTooltip>();
                    if (leaderSkillTip != null)
                        leaderSkillTip.SetData(skillData, SKILL_KIND.LeaderSkill);
                }
            }
        }

        // Buffs are refreshed before reading, and any buff beyond the number of icon slots is
        // skipped.
        player.UpdateTeamBuff();
        var buffList = player.GetTeamBuffList();
        int count = buffList.Count;
        for (int i = 0; i < count; ++i)
        {
            if (i < length)
            {
                buffList[i].SetIcon(teamBuffList[i]);
                
                teamBuffList[i].gameObject.SetActive(true);
                TeamBuffTooltip tooltip = teamBuffList[i].GetComponent<TeamBuffTooltip>();
                if (tooltip != null)
                    tooltip.SetData(buffList[i]);
            }
        }
    }

    private void Awake()
    {
        SkillTooltip leaderOff = leaderSkillOff.GetComponent<SkillTooltip>();
        // The placeholder gets a tooltip with skill id -1.
        if (leaderOff != null)
            leaderOff.SetData(-1, SKILL_KIND.Normal);
    }
};
