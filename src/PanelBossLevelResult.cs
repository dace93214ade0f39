/*
 * Result panel for a boss (chaotic) stage. Show disables the buttons, then on a clear parses the
 * server result JSON into the main and recommended-hero reward lists, and on a fail shows the
 * boss's remaining HP. It then merges the server rewards into the locally configured reward lists
 * and lays out two icon rows. A CHAOTIC_GACHA slot plays a reveal coroutine that swaps in the
 * received reward and re-enables the buttons. Without one, the buttons are re-enabled after a
 * one-second Invoke.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LitJson;

public class PanelBossLevelResult : MonoBehaviour
{ 
	public Transform itemIconRoot;
	public ItemIcon[] itemIcons;
	
	public Transform bonusItemIconRoot;
	public ItemIcon[] bonusItemIcons;
	public Transform bonusLabel;

	public UITexture bossTexture;
	public UISlider bossHPbar;
	public UILabel bossHPLabel;
	public UILabel resultText;

    public UILabel sucDesc;
	public UIButton nextBtn;
	public UIButton exitBtn;

	public UILabel vipBonus;

	/// <summary>
	/// Returns the value of the first BOSS info entry for the current stage, or 0 when there is
	/// none.
	/// </summary>
	private int bossId{get
		{
			List<StageInfoData> infos = Global.db.GetStageInfoData(LevelPlayData.StageIndex);
			for(int i=0; i<infos.Count;i++)
			{
				if(infos[i].infoType == STAGE_INFO.BOSS)
				{
					return infos[i].infoValue;
				}
			}
			return 0;
		}}
	
	public void OnClickRetry()
	{
		LevelPlayData.Reset(false);
		LevelManager.Instance.ExitGame(LevelPlayData.IsMulti() ? SCENE.LEVEL_MULTI : SCENE.LEVEL, 0.5f);
	}
	
	public void OnClickExit()
	{
		LevelManager.Instance.ExitGame(SCENE.Lobby, 0.5f);
	}
	
	private List<RewardData> rewards_ = new List<RewardData>();
	private List<RewardData> recomRewards_ = new List<RewardData>();
	private CHAOTICSTONE_REWARD_STATUS chaoticsStoneRewardStatus_;

	/// <summary>
	/// Walks every property name in the token stream at any depth. Inside recReward, a nested loop
	/// counts object depth and reads only the attachedItemList found there into recomRewards_,
	/// stopping when that object closes.
	/// </summary>
	private void ParseAttachedItemList(string text)
	{
		rewards_.Clear();
		recomRewards_.Clear();

		JsonReader rootReader = new JsonReader(text);
		int vipChaoticBonus = 0;
		while (rootReader.Read())
		{
			if (rootReader.Token != JsonToken.PropertyName)
			{
				continue;
			}

			string name = JsonUtil.GetPropertyName(rootReader);
			if (name.Equals("attachedItemList"))
			{
				RewardData.LoadJson(rootReader, out rewards_, false);
			}
			else if (name.Equals("vipChaoticStone"))
			{
				vipChaoticBonus = JsonUtil.GetValueInt(rootReader);
			}
			else if (name.Equals("vths"))
			{
				chaoticsStoneRewardStatus_ = (CHAOTICSTONE_REWARD_STATUS)(JsonUtil.GetValueInt(rootReader));
			}
			else if (name.Equals("recReward"))
			{
				int recRewardDepth = 0;
				while (rootReader.Read())
				{
					if (JsonUtil.IsObjectStartToken(rootReader))
					{
						recRewardDepth++;
					}
					else if (JsonUtil.IsObjectEndToken(rootReader))
					{
						recRewardDepth--;
						if (recRewardDepth <= 0) break;
					}
					else if (JsonUtil.IsPropertyToken(rootReader))
					{
						if (JsonUtil.IsPropertyName(rootReader, "attachedItemList"))
							RewardData.LoadJson(rootReader, out recomRewards_, false);
					}
				}
			}
		}

		bool hasChaoticReward = false;
		int count = rewards_.Count;
		for (int i = 0; i < count; i++)
		{
			if (rewards_[i].type == REWARD_TYPE.CHAOTIC)
			{
				// The VIP bonus is subtracted from the first CHAOTIC reward so the icon shows the
				// base amount and the bonus appears on its own line; qty 15 with bonus 5 shows 10.
				rewards_[i].qty = rewards_[i].qty - vipChaoticBonus;
				hasChaoticReward = true;
				break;
			}
		}

		if (vipChaoticBonus > 0)
		{
			vipBonus.text = string.Format(Localization.Get("VIP_11"), vipChaoticBonus);
		}

		// The VIP line appears only with a positive bonus, a chaotic reward in the list, and a
		// status other than ALREADY_ENOUGH.
		vipBonus.gameObject.SetActive(vipChaoticBonus > 0 && chaoticsStoneRewardStatus_ != CHAOTICSTONE_REWARD_STATUS.ALREADY_ENOUGH && hasChaoticReward);
		
		if (chaoticsStoneRewardStatus_ == CHAOTICSTONE_REWARD_STATUS.DEFAULT)
		{
			sucDesc.text = Localization.Get("CHAOTIC_SUC_DESC");
		}
		else
		{
			sucDesc.text = Localization.Get("TOKEN_LIMIT_NOTICE_2");
		}

        resultText.text = Localization.Get("LB_CLEAR_SUCCESS");
	}

	public void Show(string result)
	{
        // Buttons stay disabled until the one-second Invoke or a gacha reveal turns them back on.
        SetButtonEnable(false);

		TimerManager.SetTimeScale(1f, false, false);
		VibrationManager.Vibrate();

		MobData bossData = Global.db.GetMobData(bossId);
        bool isClearSuccess = LevelPlayData.levelResult == LEVEL_RESULT.Clear;
        sucDesc.gameObject.SetActive(isClearSuccess);
		vipBonus.gameObject.SetActive(false);
		
		if (isClearSuccess)
		{
			ParseAttachedItemList(result);
            CommonUtil.SetGreyscaleTexture(bossTexture, bossData.Icon, bossData.Icon_Alpha);
			bossHPbar.value = 0f;
			bossHPLabel.text = "0%";
		}
		else if (LevelPlayData.levelResult == LEVEL_RESULT.Fail)
		{
			// A failed run never parses the result, so the status comes from whether the player
			// already holds the maximum number of chaotic stones.
			chaoticsStoneRewardStatus_ = Global.me.IsMaxChaoticStone() ? CHAOTICSTONE_REWARD_STATUS.ALREADY_ENOUGH : CHAOTICSTONE_REWARD_STATUS.DEFAULT;
			CommonUtil.SetExtendTexture(bossTexture, bossData.Icon, bossData.Icon_Alpha, false);
			AI monster = LevelManager.Instance.GetBossAI();
			if (monster != null)
			{
				// HP is shown as a whole percent, truncated; 2500 of 10000 gives 0.25 and "25%".
				float hpRate = (float)monster.GetHP() / (float)monster.status.MaxHp;
				bossHPbar.value = hpRate;
				bossHPLabel.text = ((int)(hpRate * 100)) + "%";
			}
			
			resultText.text = Localization.Get("LB_CLEAR_FAIL");
		}

		// Takes the hundreds and thousands digits of the stage index; 12345 gives 23.
		int normalPart = LevelPlayData.StageIndex / 100 % 100;

		List<RewardData> localRewards = Global.db.GetChaoticRewardList(normalPart, true);

		List<RewardData> localRecommandRewards = new List<RewardData>();
		List<int> selectedSlots = Global.me.stagePlayInfo.CurrentVillainSiegeRecomList;
		List<RewardData> reommandRewards = Global.db.GetChaoticRecommandHeroRewardList(normalPart, true);
		if(selectedSlots != null && reommandRewards != null)
		{
			// Recommended reward i is kept only when the hero slot selected at position i still
			// has an AI and reward i exists.
			for(int i = 0; i < selectedSlots.Count;i ++)
			{
				if(LevelManager.Instance.GetHeroSlotAI( selectedSlots[ i ] ) == null) continue;
				if(!reommandRewards.Valid( i )) continue;

				localRecommandRewards.Add(reommandRewards[ i ]);
			}
		}
		
		bool exitButtonEnable = true;
		float startX = 0f;
		UpdateLocalRewards(ref localRecommandRewards, recomRewards_);
		bonusItemIconRoot.gameObject.SetActive(localRecommandRewards.Count > 0);
		if (bonusItemIconRoot.gameObject.activeSelf)
		{
			// The bonus row is shifted by half an icon width for each unused icon. With 3 bonus
			// icons, 1 reward and a width of 88, the root moves 176 right and the label 176 left.
			startX = (bonusItemIcons.Length - localRecommandRewards.Count) * itemHalfWith;
			bonusItemIconRoot.SetLocalPositionX(bonusRewadX + startX);
			bonusLabel.SetLocalPositionX(-startX);
			SetItemIcons(localRecommandRewards, recomRewards_, bonusItemIcons, isClearSuccess, ref exitButtonEnable);
		}

		// The main row starts further left when a bonus row is shown, and it is offset for a
		// layout of five icons; 3 rewards add 176.
		startX = localRecommandRewards.Count > 0 ? hasBonusRewardX : rewardX;
		UpdateLocalRewards(ref localRewards, rewards_);
		itemIconRoot.SetLocalPositionX(startX + (5 - localRewards.Count) * itemHalfWith);
		SetItemIcons(localRewards, rewards_, itemIcons, isClearSuccess, ref exitButtonEnable);

		float delay = 1.0f;
		// When a gacha reveal was started, SetItemIcons cleared this flag and the coroutine
		// re-enables the buttons instead.
		if (exitButtonEnable)
		{
			Invoke("InvokeButtonEnableOn", delay);
		}
	}

	public float itemHalfWith = 88;
	public float rewardX;
	public float hasBonusRewardX = -280;
	public float bonusRewadX = 450;

	/// <summary>
	/// A longer server list replaces the local list reference outright. Otherwise each local entry
	/// is overwritten in place by the server entry at the same index, except CHAOTIC_GACHA entries,
	/// which stay as placeholders for the reveal.
	/// </summary>
	void UpdateLocalRewards(ref List<RewardData> localRewards, List<RewardData> rewards)
	{
		if (localRewards.Count < rewards.Count)
		{
			localRewards = rewards;
		}
		else
		{
			for (int i = 0; i < localRewards.Count; i++)
			{
				if (localRewards[i].type != REWARD_TYPE.CHAOTIC_GACHA && rewards.Valid(i))
				{
					localRewards[i] = rewards[i];
				}
			}
		}
	}

	/// <summary>
	/// Icons past the reward count are hidden. Every active icon is expected to carry a Tooltip
	/// component.
	/// </summary>
	bool SetItemIcons(List<RewardData> localRewards, List<RewardData> rewards, ItemIcon[] itemIcons, bool success, ref bool exitButtonEnable)
	{
		int icons = itemIcons.Length;
		for (int i = 0; i < icons; ++i)
		{
			ItemIcon itemIcon = itemIcons[i];
			if (i >= localRewards.Count)
			{
				itemIcon.gameObject.SetActive(false);
				continue;
			}

			itemIcon.gameObject.SetActive(true);

			//랜덤 무늬 뽑기면...
			if (success && localRewards[i].type == REWARD_TYPE.CHAOTIC_GACHA && rewards != null && i < rewards.Count)
			{
				// The gacha placeholder is shown with quantity 0, the buttons are locked and the
				// coroutine later replaces it with rewards[i].
				localRewards[i].qty = 0;
				itemIcon.Init(localRewards[i], !success);
				exitButtonEnable = false;
				SetButtonEnable(false);
				StartCoroutine(ShowRandomPick(rewards[i], itemIcon));
			}
            //무늬는 방어시에도 다 보여줌 Chaotics
			else if (localRewards[i].type == REWARD_TYPE.CHAOTIC)
			{
				if (chaoticsStoneRewardStatus_ == CHAOTICSTONE_REWARD_STATUS.ALREADY_ENOUGH)
				{
					// A quantity of -1 marks chaotic stones the player cannot receive because they
					// already hold enough.
					localRewards[i].qty = -1;
				}
				itemIcon.Init(localRewards[i], !success);
			}
			else
			{
				itemIcon.Init(localRewards[i], !success);
			}

			var tooltip = itemIcons[i].GetComponent<Tooltip>();

            // Only gacha placeholders show a description in their tooltip.
            if (localRewards[i].type == REWARD_TYPE.CHAOTIC_GACHA)
            {
                tooltip.SetData(localRewards[i].name, localRewards[i].desc, null);
            }
            else
            {
                tooltip.SetData(localRewards[i].name, string.Empty, null);
            }
		}

		return exitButtonEnable;
	}

	/// <summary>
	/// Turns on every particle under the icon, plays its first Animation and waits for it to
	/// finish, then initializes the icon with the received reward and re-enables the buttons. With
	/// several gacha slots, the first reveal to finish re-enables them.
	/// </summary>
	IEnumerator ShowRandomPick(RewardData receivedReward, ItemIcon itemIcon)
	{
		ParticleSystem[] particles = itemIcon.gameObject.GetComponentsInChildren<ParticleSystem>(true);
		if (particles != null)
		{
			int len = particles.Length;
			for(int i = 0; i < len; i++)
			{
				particles[i].gameObject.SetActive(true);
			}
		}

		Animation animation = null;
		Animation[] anims = itemIcon.gameObject.GetComponentsInChildren<Animation>(true);
		if (anims != null && anims.Valid(0))
		{
			animation = anims[0];
			animation.Play();
		}

		while (animation != null && animation.isPlaying) yield return new WaitForEndOfFrame();

		itemIcon.Init(receivedReward, false);
		Tooltip tooltip = itemIcon.GetComponent<Tooltip>();
		if (tooltip != null)
		{
			tooltip.SetData(receivedReward.name, string.Empty, null);
		}
		SetButtonEnable(true);
	}

	void SetButtonEnable(bool enable)
	{
		nextBtn.isEnabled = enable;
		exitBtn.isEnabled = enable;
	}

	/// <summary>
	/// Called by name through Invoke from Show.
	/// </summary>
	void InvokeButtonEnableOn()
	{
		SetButtonEnable(true);
	}
}
