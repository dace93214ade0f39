/*
 * Presents a clear-ticket result: coin and shield experience labels, the stage name, reward item
 * icons and, when hero experience was gained, a gauge for each hero. Show fills everything, then
 * starts either ShowButtons or the chain SetupPlayers, ShowRank and ShowLevelUpHeroes. In the hero
 * chain, a looping count sound plays if any hero's experience changed. StopExpCountSound is passed
 * to each hero slot as its end callback and stops the sound once all open slots have finished.
 * OnClickFinishPopup lets the player skip the gauge animation, which also shortens the remaining
 * waits in ShowRank to zero.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 소탕 성공 할 때 나오는 팝업
/// </summary>
public class ClearTicketSuccessPopup : PopupBase
{
	public UILabel		stageName;
	public UILabel		coin;
	public UILabel		shieldExp;
	public UILabel		labelVipHeroExpGain;
	public GameObject	vipBonus;
	public GameObject	buttons;
	public ItemIcon[]	iconList;
	public GameObject	ObjGrade;
	public GameObject	ObjVipHeroExpGain;
	public AudioSource	audioCountLoop;
	public List<ClearTicketResultHeroInfo>	heroInfoes = new List<ClearTicketResultHeroInfo>();

	private List<MyHeroInfo>	oldHeroList;
	private List<MyHeroInfo>	curHeroList;
	private int						endExpCount = 0;
	private bool					enablePlayExpCount;
	private bool					startExpAni;
	private bool					stopExpAni;
	
	/// <summary>
	/// 팝업을 보여준다.
	/// </summary>
	public void Show (List<MyItem> itemList, int coin, int shieldExp, long clearTicketIsn, bool vipBonus, bool gainHeroExp, List<MyHeroInfo> oldHeroes, List<MyHeroInfo> curHeroes)
	{
		popupSound = "ui_result-02";
		base.Show();
		
		this.coin.text		= CommonUtil.GetRequiredCoin( coin, false );
		this.shieldExp.text = CommonUtil.GetNumFromLanguage(shieldExp);
		stageName.text		= LevelPlayData.StageName;
		oldHeroList			= oldHeroes;
		curHeroList			= curHeroes;
		startExpAni			= false;
		stopExpAni			= false;

		// 보상정보 셋팅
		InitIconList();
		// index counts filled icons separately from i, so skipped items leave no gap. With the
		// ticket, an empty coin stack and five gems as items, the gems take iconList[0].
		int index = 0;
		int len = itemList.Count;
		for (int i = 0; i < len; ++i)
		{
			MyItem item = itemList[i];
			if (item == null)
			{
				continue;
			}
			
			if (item.itemCount <= 0)
			{
				continue;
			}
			
			// 소탕권은 표시하지 않음
			if (item.isn == clearTicketIsn)
			{
				continue;
			}
			
			// Once every icon is used, the remaining items are not shown.
			if (iconList == null ||
			    iconList.Length <= index)
			{
				break;
			}
			
			ItemData itemData = item.Data;
			ItemIcon icon = iconList[index++];
			
			int gradeStar = (itemData.DisplayGradeStar()) ? itemData.grade : 0;
			if (icon != null)
			{
				icon.Init(itemData.Icon, itemData.Icon_Alpha, gradeStar, 0, item.itemCount, item.Data.IsHeroMap(), false, true);
				
				ItemTooltip tooltip = icon.gameObject.GetComponent<ItemTooltip>();
				if (tooltip != null)
				{
					tooltip.SetData(itemData);
				}
			}
		}
		
		buttons.SetActive(false);

		// Only one of these two objects is active. OnClickFinishPopup uses the hero-experience one
		// to tell which mode is showing.
		ObjGrade.SetActive(!gainHeroExp);
		ObjVipHeroExpGain.SetActive(gainHeroExp);

		if (gainHeroExp)
		{
			StartCoroutine("SetupPlayers");
		}
		else
		{
			StartCoroutine("ShowButtons");
		}

		this.vipBonus.SetActive(vipBonus);
	}
	
	/// <summary>
	/// 보상 아이콘 리셋
	/// </summary>
	void InitIconList()
	{
		// Every icon and tooltip is cleared so nothing from an earlier showing remains.
		if (iconList == null) { return; }
		
		int iconLen = iconList.Length;
		for (int i = 0; i < iconLen; ++i)
		{
			ItemIcon itemIcon = iconList[i];
			if (itemIcon != null)
			{
				itemIcon.Init();
				ItemTooltip tooltip = itemIcon.gameObject.GetComponent<ItemTooltip>();
				if (tooltip != null)
				{
					tooltip.InitData();
				}
			}
		}
	}
	
	/// <summary>
	/// 취소 버튼
	/// </summary>
	public override void OnClickCancel()
	{
		Hide();
	}

	private void StopExpCountSound()
	{
		// Callbacks are counted only while the loop sound is flagged. Once their number equals the
		// open hero slots, for example the third end with three open, the loop stops.
		if (enablePlayExpCount == true)
		{
			++endExpCount;
			int heroExpGainCount = 0;
			foreach (ClearTicketResultHeroInfo ticketInfo in heroInfoes)
			{
				if (ticketInfo.IsOpen() == true)
				{
					++heroExpGainCount;
				}
			}

			if (heroExpGainCount == endExpCount)
			{
				if (audioCountLoop)
				{
					Global.audioMgr.StopSFX(audioCountLoop);
				}
				enablePlayExpCount = false;
			}
		}
	}

	IEnumerator ShowButtons()
	{
		yield return new WaitForSeconds( 1.5f );

		buttons.SetActive( true );
	}

	IEnumerator SetupPlayers()
	{
		endExpCount = 0;
		enablePlayExpCount = false;
		if (labelVipHeroExpGain != null)
		{
			VIPBenefitInfo vipInfo = Global.me.vipSystem.GetBenefit(ABILITY.VIPClearTicketGetExp, 0);
			if (vipInfo != null)
			{
				// The bonus parameter is shown as a whole percent, so 0.25 becomes 25.
				labelVipHeroExpGain.text = string.Format(Localization.Get("VIP_EXP_BONUS_RATE"), Mathf.FloorToInt(vipInfo.GetParam1Float() * 100f));
			}
		}

		for (int index = 0; index < heroInfoes.Count; ++index)
		{
			heroInfoes[index].Hide();
		}

		// All slots are hidden and one frame passes before new data is set.
		yield return null;

		int slot = 0;

		// The two hero lists are paired by index, and oldHeroList must be at least as long as
		// curHeroList. Indices where either entry is null are skipped, so slot can fall behind
		// index.
		for (int index = 0; index < curHeroList.Count; ++index)
		{
			if (curHeroList[index] != null &&
			    oldHeroList[index] != null)
			{
				heroInfoes[slot].SetData(oldHeroList[index], curHeroList[index], StopExpCountSound);

				if (oldHeroList[index].Exp != curHeroList[index].Exp)
				{
					enablePlayExpCount = true;
				}

				++slot;
			}
		}

		StartCoroutine("ShowRank");
	}

	private void PlayBestCondition()
	{
		for (int i = 0; i < heroInfoes.Count; ++i)
		{
			heroInfoes[i].PlayBestCondition(CommonUtil.RGBToColor(255, 121, 62), 1.4f);
		}
	}

	IEnumerator ShowRank()
	{
		yield return new WaitForSeconds(1.0f);

		// From here on, a finish click is accepted.
		startExpAni = true;

		if (stopExpAni == false)
		{
			int numHero = heroInfoes.Count;
			for (int i = 0; i < numHero; ++i)
			{
				if (null != heroInfoes[i])
				{
					heroInfoes[i].ShowExp();	// 경험치 게이지 증가
				}
			}
			if (enablePlayExpCount == true &&
			    audioCountLoop)
			{
				Global.audioMgr.PlaySFX(audioCountLoop, true);
			}
		}

		if (HasBestCondition()) 
		{
			// After a skip, stopExpAni cuts these waits to zero.
			yield return new WaitForSeconds((stopExpAni) ? 0f : 1f);
			
			PlayBestCondition();
			
			yield return new WaitForSeconds((stopExpAni) ? 0f : 0.8f);
		}
		else 
		{
			yield return new WaitForSeconds((stopExpAni) ? 0f : 0.8f);
		}

		buttons.SetActive(true);

		ShowLevelUpHeroes();
	}

	private bool HasBestCondition()
	{
		for (int i = 0; i < oldHeroList.Count; ++i)
		{
			if (oldHeroList[i] != null && oldHeroList[i].IsBestCondition())
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// 레벨이 오른 영웅들이 있다면 축하팝업 보여준다.
	/// </summary>
	private void ShowLevelUpHeroes()
	{
		List<HeroLevelUpInfo> levelUpList = null;
		
		int count = heroInfoes.Count;
		for (int i = 0; i < count; ++i)
		{
			if (heroInfoes[i].IsLevelUp()) 
			{
				if (levelUpList == null) 
				{
					levelUpList = new List<HeroLevelUpInfo>();
				}
				
				// The level-up popup opens only if at least one slot levelled up. GetOriginLevel
				// gives each hero's level before the run.
				levelUpList.Add(new HeroLevelUpInfo(heroInfoes[i].GetHeroInfo(), heroInfoes[i].GetOriginLevel()));
			}
		}
		
		if (levelUpList != null) 
		{
			Global.GetPrefab<HeroLevelUpPopup>().Show(levelUpList, null, (Global.me.autoStartStage.On == true) ? 5 : 0);
		}
	}

	public void OnClickFinishPopup()
	{
		if (ObjVipHeroExpGain.activeSelf == false)
		{
			return;
		}

		// Clicks before the gauges start, or after they were already stopped, are ignored.
		if (stopExpAni ||
		    startExpAni == false)
		{
			return;
		}

		int numHero = heroInfoes.Count;
		// Each slot with a running gauge calls StopExpCountSound as it stops, which can end the
		// loop sound.
		for (int i = 0; i < numHero; ++i)
		{
			if (null != heroInfoes[i])
			{
				heroInfoes[i].StopExpRoutine();	// 경험치 게이지 멈춤
			}
		}

		stopExpAni = true;
	}
}
