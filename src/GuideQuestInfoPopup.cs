/*
 * Shows the current guide quest: title, description, progress, reward icons, and buttons for
 * tutorial, quick move and reward claim. ShowPopup fills the popup through SetResult only when
 * guide quests are enabled and the quest is in progress or complete, and otherwise hides it.
 * ShowPopup runs on Show, on GUIDE_QUEST_UPDATE, after a reward claim and after a scene move is
 * confirmed. Hide and SetResult both set the global isOpenGuideQuestPopup flag and toggle the
 * camera object along with the popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuideQuestInfoPopup : MonoBehaviour
{
	public GameObject cameraObject;

	public UILabel questTitle;
	public UILabel questDesc;
	public ItemIcon[] rewardItemIcons;
	public UILabel progressText;
	public UIButton rewardButton;

	public UIButton tutorialButton;
	public UIButton quickButton;

	public Tooltip 	tooltipReward1;

	private GuideQuest  guideQuestdata;
	private MissionData guideQuestMissionData;

	void Start()
	{
		// ShowPopup is bound by its string name, so it refreshes or hides the popup whenever the
		// guide quest changes.
		Global.Event.addEventListener(CUSTOM_EVENT.GUIDE_QUEST_UPDATE, this.gameObject, "ShowPopup");
	}

	void OnEnable()
	{}
	
	void Update()
	{	
		if( CommonUtil.IsBackKeyPressed(this.gameObject) )
		{
			Hide();
		}
	}

	public void Show()
	{
		ShowPopup();
	}

	void ShowPopup()
	{
		if( Global.me.enableGuideQuest() )
		{
			if( Global.me.guideQuest.IsProgressQuest() || Global.me.guideQuest.IsComplete() )
			{
				SetResult();
			}
			else
			{
				Hide();
			}
		}
		else
		{
			Hide();
		}
	}

	public void Hide()
	{
		Global.me.isOpenGuideQuestPopup = false;
		this.cameraObject.SetActive(false);
		this.gameObject.SetActive(false);
	}

	private void SetResult()
	{
		// The popup is made visible before the data checks, so when quest or mission data is null
		// it stays open with its earlier content.
		Global.me.isOpenGuideQuestPopup = true;
		this.cameraObject.SetActive(true);
		this.gameObject.SetActive(true);

		int mapHeroid = Global.me.guideQuest.selectHeroId;
		guideQuestdata = Global.me.guideQuest;
		if( guideQuestdata == null )
			return;

		guideQuestMissionData = guideQuestdata.data;
		if( guideQuestMissionData == null )
			return;

		//튜토리얼이 없으면 튜토리얼버튼 비활성화하고 씬ID가 없으면  퀵버튼 비활성화
		this.tutorialButton.isEnabled =  !guideQuestdata.IsLockTutorial() && ( guideQuestdata.guideTutoData.tutorialID != 0 );
		this.quickButton.isEnabled =  !guideQuestdata.IsLockQuickFunction() && ( guideQuestdata.guideTutoData.sceneID != 0 );

		this.questTitle.text = guideQuestdata.GuideTitle();
		this.questDesc.text = guideQuestdata.GuideDesc();

		this.rewardButton.isEnabled = guideQuestdata.IsComplete();

		// A complete quest shows its target on both sides, for example "5/5", even if curCount
		// differs.
		int curProgressCount = guideQuestdata.IsComplete() ? guideQuestdata.completeCount : guideQuestdata.curCount;
		this.progressText.text = string.Format("{0}/{1}", curProgressCount, guideQuestdata.completeCount );

		HeroAwakeData awakeData = null;
		// Awakening data for awakening level 1 of the hero's group is looked up only when a hero
		// is selected, and it is used below to fill in awakening-material rewards.
		if( mapHeroid != 0 )
		{
			awakeData = Global.db.GetHeroAwakenData(guideQuestdata.heroData.HeroGroupId, 1);
		}

		List<RewardData>  rewardList = guideQuestMissionData.rewards;
		if( rewardList != null )
		{
			for( int i = 0; i < this.rewardItemIcons.Length; ++i)
			{
				// Icons beyond the reward count are hidden. For example, 2 rewards and 3 icons
				// leaves the third icon off.
				if( rewardList.Count > i )
				{
					this.rewardItemIcons[i].gameObject.SetActive(true);
					if( rewardList[i].type == REWARD_TYPE.HERO_MAP )
					{
						// A hero-map reward is shown as the quest's selected hero by writing that
						// id into the reward's value before drawing it.
						rewardList[i].value = mapHeroid;
					}
					else if( rewardList[i].type == REWARD_TYPE.MATERIAL_AWAKEN && awakeData != null )
					{
						rewardList[i].value = awakeData.awakeningItemId;
					}
					rewardItemIcons[i].Init(rewardList[i], false);

					// The only tooltip is the first reward's.
					if (i == 0) tooltipReward1.SetText(rewardList[i].guide_desc);
				}
				else
				{
					this.rewardItemIcons[i].gameObject.SetActive(false);
				}
			}
		}
	}

	public void OnClickGuideQuestReward()
	{
		// The reward button is only enabled when the quest is complete, and this check repeats
		// that rule before sending the claim.
		if( !guideQuestdata.IsComplete() )
			return;

		Global.packetTransfer.ClaimGuideQuestRewards(this.gameObject, guideQuestdata.curQuestId );
	}

	public void ClaimGuideQuestRewardsSuccess(List<RewardData> rewards)
	{
		ShowPopup();
	}

	public void ClickTutorial()
	{
		if( guideQuestdata != null )
		{
			guideQuestdata.ShowTutorial();
		}
	}

	public void ClickQuick()
	{
		if( guideQuestdata != null )
		{
			// Quick move is allowed only once the quest's tutorial main step is cleared. Otherwise
			// the tutorial is shown instead.
			if( Global.Tutorial.IsClear(( TUTORIAL_MAINSTEP ) guideQuestdata.guideTutoData.tutorialMainStep) )
			{
				guideQuestdata.GoToScene();
			}
			else
			{
				ClickTutorial();
			}
		}
	}

	public void ClickClose()
	{
		Hide();
	}

	public void GuideCheckTutorial()
	{
		// Asks the quest to check for completion under the TUTORIAL_CLEAR achieve type, reporting
		// back to this object.
		guideQuestdata.CheckGuideQuestComplete(this.gameObject, MISSION_ACHIEVE_TYPE.TUTORIAL_CLEAR);
	}
	
	public void ConfirmMovingSceneGuideQuestsSuccess(string text)
	{
		ShowPopup();
	}

	public void ClickGuideQuestList()
	{
		//protobuf::MISSION_CATEGORY
		//퀘스트는 300
		//guideQuestData.isgrow =  성장퀘스트 301
		if( guideQuestdata != null )
		{
			Global.sceneMgr.SwitchSceneWithOption(SCENE.EventMissionList, (MISSION_CATEGORY)(guideQuestdata.isGrow ? 301 : 300 )  );
		}
	}
}
