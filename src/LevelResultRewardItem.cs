/*
 * A reward slot on the level result screen that extends ItemIcon with a highlight frame, one
 * shared caption label and an optional extra-text label. SetFirstClearReward, SetBonusClearReward,
 * SetDimensionRiftClearReward and SetTextIntrusion all write the same firstReward label, so
 * whichever runs last sets both its visibility and its text. ShowEffect looks up item rewards in
 * the item database, highlights hero-map items and fills a tooltip.
 */
using UnityEngine;
using Monster;

public class LevelResultRewardItem : ItemIcon
{
	public GameObject	highlightFrame;
	public UILabel		firstReward;

	public UILabel lbExtra;

	void Awake()
	{
		// The frame starts hidden; in this class only Highlight turns it back on.
		highlightFrame.SetActive (false);
	}

	public void SetFirstClearReward(bool firstClearReward)
	{
		if (firstReward != null)
		{
			// The localized text is written even when the label is being hidden, so a later
			// activation shows this caption unless another setter overwrites it.
			firstReward.gameObject.SetActive( firstClearReward );
			firstReward.text = Localization.Get ("RESULT_1ST_CLEARREWARD");
		}
	}

	public void SetBonusClearReward(bool bonusReward)
	{
		if (firstReward != null)
		{
			firstReward.gameObject.SetActive( bonusReward );
			firstReward.text = Localization.Get ("RESULT_BONUSREWARD");
		}
	}

	public void SetDimensionRiftClearReward(bool additionalReward)
	{
		if (firstReward != null)
		{
			firstReward.gameObject.SetActive( additionalReward );
			firstReward.text = Localization.Get ("HIDDEN_STAGE_EXTRA");
		}
	}

	public void SetItemCountFormat(Color color, float scale)
	{
		if (labelCount != null)
		{
			labelCount.color = color;
			labelCount.transform.SetLocalScale(scale, scale);
		}
	}

	public void Highlight()
	{
		highlightFrame.SetActive( true );
		
		// The particle effect is optional: a frame without a child ParticleSystem is only shown.
		var system = highlightFrame.GetComponentInChildren<ParticleSystem>();
		if( system != null )
		{
			system.Play();
		}
	}

	public void SetTextIntrusion(bool isAlly)
	{
		if (firstReward != null)
		{
			firstReward.gameObject.SetActive( true );

			if (isAlly)
			{
				firstReward.text = Localization.Get("IntrusionAllyReward");
			}
			else
			{
				firstReward.text = Localization.Get("IntrusionEnemyReward");
			}
		}
	}

	public void ShowEffect(RewardData rewardData, GameObject obj)
	{
		// Only ITEM rewards are handled, and rewardData.value is used as the item id. The tooltip
		// is looked up on obj, which need not be this slot.
		if( rewardData.type == REWARD_TYPE.ITEM )
		{
			var itemData = Global.db.GetItemData( rewardData.value );
			
			if( itemData != null )
			{
				if( itemData.IsHeroMap() )
				{
					Highlight();
				}
				
				var tooltip = obj.GetComponent<ItemTooltip>();
				if( tooltip != null )
				{
					tooltip.SetData( itemData );
				}
			}
		}
	}

	public void ShowExtraText(string str)
	{
		if (null == lbExtra) return;
		// The label is activated before its text is set, so the first call also makes it visible.
		if (!lbExtra.gameObject.activeSelf) lbExtra.gameObject.SetActive(true);
		lbExtra.text = str;
	}

	public void ShowExtraTextWithRewardData(RewardData rewardData)
	{
		var heroDesc = rewardData.GetHeroDesc();
		// Ownable takes priority. SHOP_EXTRA_2 is formatted with nextEvoGrade only when
		// evoNoCoinCheck is true and TierUpgrade is false. In every other case, including a null
		// hero description, the extra label keeps whatever it already showed.
		if (heroDesc != null)
		{
			if (heroDesc.Ownable)
			{
				ShowExtraText(Localization.Get("SHOP_EXTRA_1"));
			}
			else if (heroDesc.evoNoCoinCheck && !heroDesc.TierUpgrade)
			{
				ShowExtraText(string.Format(Localization.Get("SHOP_EXTRA_2"), heroDesc.nextEvoGrade));
			}
		}
	}
}
