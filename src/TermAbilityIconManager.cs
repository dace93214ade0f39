/*
 * Keeps a row of pooled TermAbilityIcon objects in step with the player's timed abilities.
 * UpdateUI rebuilds only when IsChanged finds a difference. ClearIcons then deactivates every
 * icon, and AddIcons reactivates or instantiates one per shown ability, placing the raid ability
 * first when it is present and unlocked. hasRaidTermAbility, set in AddIcons, tells IsChanged
 * whether slot 0 belongs to the raid icon.
 */
using System.Collections.Generic;
using UnityEngine;

public class TermAbilityIconManager : MonoBehaviour
{
	List<TermAbilityIcon> icons = new List<TermAbilityIcon>();
	bool hasRaidTermAbility = false;

	public void UpdateUI()
	{
		if (IsChanged())
		{
			ClearIcons();
			AddIcons();
		}
	}
	
	void ClearIcons()
	{
		foreach (TermAbilityIcon icon in icons)
		{
			icon.gameObject.SetActive(false);
		}
	}

	void AddIcons()
	{
		int index = 0;
		hasRaidTermAbility = Global.me.termAbilityRaid.HasAbility();
		if (hasRaidTermAbility && IsEnable(ABILITY.TermRaidAbility))
		{
			// The raid entry is a fresh TermAbilityData that carries only the id.
			TermAbilityData data = new TermAbilityData();
			data.ability.Id = ABILITY.TermRaidAbility;
			SetIcon(data, index++);
		}

		List<TermAbilityData> abilities = Global.me.termAbilityList.dataList;
		for (int i = 0, count = abilities.Count; i < count; ++i)
		{
			if (abilities[i] == null)
			{
				continue;
			}

			if (IsEnable(abilities[i].ability.Id))
			{
				SetIcon(abilities[i], index++);
			}
		}
	}

	TermAbilityIcon GetIcon(int idx)
	{
		if (icons.Valid(idx))
		{
			TermAbilityIcon icon = icons[idx];
			if (icon.gameObject.activeSelf)
			{
				return icon;
			}
		}

		return null;
	}

	void SetIcon(TermAbilityData abilityData, int index)
	{
		// Slots are 70 units apart on x: indexes 0, 1 and 2 sit at 0, 70 and 140.
		float x = index * 70.0f;

		// hard coding..
		float y = 0;

		if (icons.Valid(index))
		{
			TermAbilityIcon icon = icons[index];
			icon.gameObject.transform.SetLocalPosition(x, y);
			icon.gameObject.SetActive(true);
			icon.SetData(abilityData);
		}
		else
		{
			// The pool grows only here; icons beyond the shown count stay inactive for later
			// reuse.
			GameObject prefab = AssetBundleLoader.Load<GameObject>("ui/TermAbilityIcon.prefab");
			GameObject prefabObj = (GameObject)GameObject.Instantiate(prefab, Vector3.zero, Quaternion.identity);
			prefabObj.transform.parent = transform;
			prefabObj.transform.SetLocalPosition(x, y);
			prefabObj.transform.localScale = Vector3.one;

			// Layer
			CommonUtil.ChangeLayer(prefabObj, this.gameObject.layer);
			
			TermAbilityIcon icon = prefabObj.GetComponent<TermAbilityIcon>();

			icon.SetData(abilityData);

			icons.Add(icon);
		}
	}
	
	bool IsEnable(ABILITY abilityId)
	{
		// 국가별 조건 처리 기획적으로 필요할 듯 함, 지금은 스토리 1-11 이후
		if (abilityId == ABILITY.TermHeroMap ||
			abilityId == ABILITY.TermRaidAbility)
		{
			// TermHeroMap and TermRaidAbility stay hidden until the tutorial story stage is
			// cleared; every other id is shown.
			if (!Global.me.stagePlayInfo.IsStageClear(Global.constant.TutorialStoryStage))
			{
				return false;
			}
		}

		return true;
	}

	int GetActiveIconCount()
	{
		int activeCnt = 0;
		for (int i = 0, count = icons.Count; i < count; ++i)
		{
			if (icons[i].gameObject.activeSelf)
			{
				activeCnt++;
			}
		}

		return activeCnt;
	}

	bool IsChanged()
	{
		Global.me.termAbilityList.UpdateRemain();
		
		if (Global.me.stagePlayInfo.IsStageClear(Global.constant.TutorialStoryStage) &&
			Global.me.termAbilityRaid.HasAbility() != hasRaidTermAbility)
		{
			return true;
		}

		// List icons are compared from slot 1 when hasRaidTermAbility is set. A missing active
		// icon, or a different id at a slot, means a rebuild.
		int index = hasRaidTermAbility ? 1 : 0;
		int totalCnt = 0;

		List<TermAbilityData> abilities = Global.me.termAbilityList.dataList;
		for (int i = 0, count = abilities.Count; i < count; ++i)
		{
			if (abilities[i] == null)
			{
				continue;
			}
			
			if (!IsEnable(abilities[i].ability.Id))
			{
				continue;
			}

			TermAbilityIcon icon = GetIcon(index++);
			if (icon == null)
			{
				return true;
			}
			
			if (icon.abilibyId != abilities[i].ability.Id)
			{
				return true;
			}

			totalCnt++;
		}

		// 레이드 핫타임 정보는 특별 처리!
		if (hasRaidTermAbility)
		{
			totalCnt++;
		}
		
		int activeCount = GetActiveIconCount();
		// Example: with the raid ability present and two shown abilities, totalCnt is 3, so a
		// leftover fourth active icon makes the counts differ and forces a rebuild.
		return activeCount != totalCnt;
	}
}
