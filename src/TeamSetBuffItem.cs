/*
 * Shows one team set buff as a row of hero cards plus its localized name and ability text. For a
 * hero-group buff, card i shows the hero of group values[i], with a check when that hero can join.
 * Otherwise values[0] is a grade and values[1] is how many grade placeholders to show.
 * OnClickApply puts the group's owned heroes into the deck, and the hero buttons open
 * TeamSetBuffPopup for one group.
 */
using UnityEngine;
using System;

[Serializable]
public class TeamSetBuffItemCard
{
	/// <summary>
	/// Inspector-wired objects for one card slot of the row.
	/// </summary>
	public GameObject obj;
	public GameObject check;
	public GameObject emptyHero;
	public GameObject grade;
	public GameObject newTier;
}

public class TeamSetBuffItem : cUIScrollListBase
{
	public UILabel abilityDescLabel;
	public UILabel nameLabel;
	public UIButton applyBtn;
	public TeamSetBuffItemCard[] teamCards;

	private TeamSetBuff setBuffData;
	private bool check_raid = false;

	public void SetData(TeamSetBuff setBuffData, bool teamChangeEnable = false, JoinCondition joinCondition = null, bool raid = false)
	{
		this.setBuffData = setBuffData;
		check_raid = raid;

		// 이펙트가 Hero인 경우 HeroSlot 에 해당 Hero의 이미지를 보여준다.
		if (setBuffData.type == TEAMSETBUFF_TYPE.HeroGroupId)
		{
			int count = teamCards.Length;
			UsedHeroGroupIdList usedHeroGroupList = Global.me.raidDataHelper.GetUsedHeroList();

			for (int i=0; i<count; ++i)
			{
				TeamSetBuffItemCard teamCard = teamCards[i];

				teamCard.emptyHero.SetActive(false);

				HeroData data = null;

				// Here values needs at least as many entries as teamCards.
				int groupId = setBuffData.values[i];

				// An owned hero uses its own data; otherwise the database entry is shown, and
				// SetCharacterTexture gets true when the player lacks the hero.
				MyHeroInfo hero = Global.me.GetHeroByGroupId(groupId);
				if (hero != null)
				{
					data = hero.Data;
				}
				else
				{
					data = Global.db.GetHeroDataByGroupId(groupId);
				}

				if (data != null)
				{
					teamCard.obj.SetActive(true);
					teamCard.grade.SetActive(false);

					UITexture[] texs = teamCard.obj.GetComponentsInChildren<UITexture>(true);
					if (texs != null && texs.Length > 0)
					{
						texs[0].gameObject.SetActive(true);
						texs[0].SetCharacterTexture(data, hero == null);
					}

					// 버프 추가 바로 전의 팀 정보를 가저오기 때문에,
					// Raid여부 요구사항과 Own 여부가 true 면 그녀석 포함
					// +적용 후 다시 팀빌딩 들어가면 반영된 이펙트가 안보이기 때문에 수정

					HeroList.Desc desc = Global.heroList.GetHeroDesc(data.HeroGroupId, false);

					// In raid mode a hero also needs JoinRaid and must not already be used in the
					// raid. check_raid keeps the value from the last card with data, and that
					// value is later passed to the popup.
					if (raid)
						check_raid = desc != null && desc.JoinRaid && !usedHeroGroupList.IsUsedHero(data.groupId);

					// Example: an owned hero in raid mode that is already used gets no check.
					// Outside raid mode, owning the hero is enough unless joinCondition rejects
					// it.
					bool enabled = desc != null && desc.Own && (!raid || check_raid);

					// 조건 적용중인지
					if (enabled && joinCondition != null)
					{
						enabled = joinCondition.EnableHero(hero);
					}

					if(teamCard.newTier)
					{
						teamCard.newTier.SetActive(data.IsNewTier);
					}

					teamCard.check.SetActive(enabled);
				}
				else
				{
					teamCard.obj.SetActive(false);
				}
			}

			if (applyBtn != null)
			{
				applyBtn.gameObject.SetActive(teamChangeEnable);
			}
		}
		// Hero면 HeroCardSlot 에 Hero of Grade에 지정된 등급의 이미지를 보여준다.
		else
		{
			// Example: values {5, 2} with three cards shows two placeholders set with SetGrade(5)
			// and no hero art, and hides the third card.
			int category = setBuffData.values[0];
			int length = setBuffData.values[1];

			int count = teamCards.Length;
			
			for (int i=0; i<count; ++i)
			{
				TeamSetBuffItemCard teamCard = teamCards[i];

				if (i < length)
				{
					teamCard.obj.SetActive(true);
					teamCard.emptyHero.SetActive(true);
					teamCard.check.SetActive(false);
					teamCard.grade.SetActive(true);
					if(teamCard.newTier)
					{
						teamCard.newTier.SetActive(false);
					}
					HeroGrade gradeComponent = teamCard.grade.GetComponentInChildren<HeroGrade>();
					if (gradeComponent != null)
					{
						gradeComponent.SetGrade(category, 0, 0);
					}
					UITexture tex = teamCard.obj.GetComponentInChildren<UITexture>();
					if (tex != null)
					{
						tex.gameObject.SetActive(false);
					}
				}
				else
				{
					teamCard.obj.SetActive(false);
				}
			}

			if (applyBtn != null)
			{
				applyBtn.gameObject.SetActive(false);
			}
		}
		
		System.Text.StringBuilder builder = new System.Text.StringBuilder();
		
		// Up to three abilities are described, stopping at the first ID_NULL, and each is composed
		// with index 0.
		for(int i=0; i<3; ++i)
		{
			ABILITY id = setBuffData.abilities[i].Id;
			if(id == ABILITY.ID_NULL)
			{
				break;
			}
			
			Ability.ComposeAbilityDesc(id, setBuffData.abilities[i].Param, 0, ref builder);
		}

		if (abilityDescLabel != null)
		{
			abilityDescLabel.text = builder.ToString();
		}
		nameLabel.text = Localization.Get("TEAM_SET_BUFF_" + setBuffData.id);
	}

	public void OnClickApply()
	{
		if (setBuffData.type != TEAMSETBUFF_TYPE.HeroGroupId)
			return;

		int[] deckSlots = new int[3];
		// A missing or unowned hero leaves its slot at 0. The three ids go to ChangeDeck with this
		// object as the target.
		for (int i = 0; i < 3; ++i)
		{
			HeroData data = Global.db.GetHeroDataByGroupId(setBuffData.values[i]);
			if (data != null)
			{
				MyHeroInfo heroInfo = Global.me.GetHeroByGroupId(data.HeroGroupId);
				if (heroInfo != null)
				{
					deckSlots[i] = heroInfo.HeroId;
				}
			}
		}

		Global.me.ChangeDeck(deckSlots[0], deckSlots[1], deckSlots[2], gameObject, true);
	}
	
	public void OnClickHero1()
	{
		ShowTeamSetBuff(0);
	}
	public void OnClickHero2()
	{
		ShowTeamSetBuff(1);
	}

	public void OnClickHero3()
	{
		ShowTeamSetBuff(2);
	}

	public void ShowTeamSetBuff(int index)
	{
		if (setBuffData.type != TEAMSETBUFF_TYPE.HeroGroupId)
			return;

		HeroData data = null;
		// An out-of-range index or an unknown group opens nothing.
		if (index >= 0 && index < setBuffData.values.Length)
		{
			data = Global.db.GetHeroDataByGroupId(setBuffData.values[index]);
		}

		if (data != null)
		{
			TeamSetBuffPopup popup = Global.GetPrefab<TeamSetBuffPopup>();
			popup.Show(TeamSetBuffPopup.TAB.CLASSIFIED_TEAM, data.groupId, null, false, check_raid);
		}
	}

	/// <summary>
	/// Hides TeamSetBuffPopup.
	/// </summary>
	public void OnChangeDeckOk(string res)
	{
		var popup = Global.GetPrefab<TeamSetBuffPopup>();
		popup.Hide();
	}
}
