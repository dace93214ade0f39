/*
 * Fills a fixed pool of pre-made rows (itemList) with ability entries, skipping entries whose Id
 * is ABILITY.NONE, and then asks the grid to reposition. The overloads that take ref lists write
 * rows in order from index 0, then activate exactly the rows they filled and hide the rest. The
 * other setters first hide every row with DisableAbilityListViewItem and then Init rows from index
 * 0. Comparison setters pair old and new lists, either to show a before and after value or to flag
 * an entry as new. Entries that do not fit in the pool are dropped or logged.
 */
using System.Collections.Generic;
using UnityEngine;

public class AbilityListView : MonoBehaviour
{
	/// <summary>
	/// Optional; UpdateGrid skips Reposition when it is null.
	/// </summary>
	public UIGrid grid;
	/// <summary>
	/// Rows are reused by index and never created here, so Count caps how many entries any setter
	/// can show.
	/// </summary>
	public List<AbilityListItem> itemList = new List<AbilityListItem>();

	/// <summary>
	/// usesResultValue picks the column. When true, the text goes to paramRight and param is null;
	/// otherwise it is the reverse. Every row is a base row with isNew false.
	/// </summary>
	public void SetData(ref List<Ability> baseAbilities, bool usesResultValue = false)
	{
		int idx = 0;
		// Abilities beyond the pooled rows are dropped.
		for (int i = 0; i < baseAbilities.Count; ++i)
		{
			var ability = baseAbilities[i];
			if (ability.Id == ABILITY.NONE)
				continue;

			if (idx >= itemList.Count)
				break;

			if (usesResultValue)
				itemList[idx].Init(isBase:true, name:Ability.GetTypeName(ability.Id), param:null, isNew:false, paramRight:ability.GetParamText());
			else
				itemList[idx].Init(isBase:true, name:Ability.GetTypeName(ability.Id), param:ability.GetParamText(), isNew:false, paramRight:null);
			
			++idx;
		}

		// Shows rows 0..idx-1 and hides the rest, so rows left over from an earlier, longer call
		// disappear. With a pool of 6 and 4 entries filled, rows 4 and 5 are hidden.
		for (int i = 0; i < itemList.Count; ++i)
			itemList[i].gameObject.SetActive(i < idx);

		UpdateGrid();
	}

	/// <summary>
	/// Base abilities come first, then random ones flagged isBase false. Both share idx, so random
	/// rows continue right after the base rows. If the base rows fill the pool, the random loop
	/// breaks at once.
	/// </summary>
	public void SetData(ref List<Ability> baseAbilities, ref List<Ability> randomAbilities)
	{
		int idx = 0;
		for (int i = 0; i < baseAbilities.Count; ++i)
		{
			Ability ability = baseAbilities[i];
			if (ability.Id == ABILITY.NONE)
				continue;

			if (idx >= itemList.Count)
				break;

			itemList[idx].Init(isBase:true,
								name:Ability.GetTypeName(ability.Id),
								param:ability.GetParamText(), isNew:false, paramRight:null);
			++idx;
		}

		for (int i = 0; i < randomAbilities.Count; ++i)
		{
			Ability ability = randomAbilities[i];
			if (ability.Id == ABILITY.NONE)
				continue;

			if (idx >= itemList.Count)
				break;

			itemList[idx].Init(isBase:false,
								name:Ability.GetTypeName(ability.Id),
								param:ability.GetParamText(), isNew:false, paramRight:null);
			++idx;

		}

		for (int i = 0; i < itemList.Count; ++i)
			itemList[i].gameObject.SetActive(i < idx);

		UpdateGrid();
	}

	/// <summary>
	/// Returns the number of rows filled, which the four-list overload uses as its starting index.
	/// Pass one pairs each old ability with the first new one of the same Id and shows old text on
	/// the left and new text on the right. Pass two shows the unmatched new ones as new. For old
	/// [A,B] and new [B,C], the rows are B (old→new) and C (new); A has no match and gets no row.
	/// </summary>
	public int SetData(ref List<Ability> oldBaseAbilities, List<Ability> newBaseAbilities)
	{
		int idx = 0;

		// A copy, so the removals below leave the caller's list unchanged.
		List<Ability> copyNewBaseAbilities = new List<Ability>(newBaseAbilities);
		for (int i = 0; i < oldBaseAbilities.Count; ++i)
		{
			Ability oldAbility = oldBaseAbilities[i];

			for (int j = 0; j < copyNewBaseAbilities.Count; ++j)
			{
				Ability newAbility = copyNewBaseAbilities[j];
				// Ids at or below ABILITY.NONE never pair.
				if(oldAbility.Id > ABILITY.NONE && oldAbility.Id == newAbility.Id)
				{
					if (itemList.Count > idx)
					{
						itemList[idx].Init(isBase: true,
							name: Ability.GetTypeName(oldAbility.Id),
							param: oldAbility.GetParamText(),
							isNew: false,
							paramRight: newAbility.GetParamText());
						idx++;
					}
					else
					{
						Debug.LogError(("itemIdx(" + idx + ") is over!"), LogFilter.SYSTEM);
					}

					// The match is consumed even when the pool is full, so a new entry pairs with
					// at most one old entry. Breaking right after RemoveAt keeps the inner loop
					// from using the shifted index.
					copyNewBaseAbilities.RemoveAt(j);
					break;
				}
			}
		}

		for (int i = 0; i < copyNewBaseAbilities.Count; ++i)
		{
			var newAbility = copyNewBaseAbilities[i];
			if (newAbility.Id <= ABILITY.NONE) continue;

			if (itemList.Count > idx)
			{
				itemList[idx].Init(isBase: true,
					name: Ability.GetTypeName(newAbility.Id),
					param: newAbility.GetParamText(),
					isNew: true,
					paramRight: null);
				idx++;
			}
			else
			{
				Debug.LogError(("itemIdx(" + idx + ") is over!"), LogFilter.SYSTEM);
			}
		}


		for (int i = 0; i < itemList.Count; ++i)
			itemList[i].gameObject.SetActive(i < idx);

		UpdateGrid();

		return idx;
	}

	public void SetData(ref List<Ability> oldBaseAbilities, List<Ability> newBaseAbilities, ref List<Ability> equipInfoAbilities, List<Ability> newEquipInfoAbilities)
	{
		// Base comparison rows come first; equip-info rows start at the first row the base
		// overload left free.
		int idx = SetData(ref oldBaseAbilities, newBaseAbilities);

		List<Ability> copyNewEquipInfoList = new List<Ability>(newEquipInfoAbilities);
		// Every current equip-info ability gets a non-new row. It then consumes one new entry that
		// has both the same Id and the same Param.
		for (int i = 0; i < equipInfoAbilities.Count; ++i)
		{
			var ability = equipInfoAbilities[i];
			if (ability.Id <= ABILITY.NONE)
				continue;

			if (itemList.Count > idx)
			{
				itemList[idx].Init(isBase: false,
					name: Ability.GetTypeName(ability.Id),
					param: ability.GetParamText(),
					isNew: false,
					paramRight: null);
				idx++;
			}
			else
			{
				Debug.LogError(("itemIdx(" + idx + ") is over!"), LogFilter.SYSTEM);
			}

			foreach (Ability newAbility in copyNewEquipInfoList)
			{
				if (newAbility.Id == ability.Id && newAbility.Param == ability.Param)
				{
					// The break must directly follow Remove, because continuing a foreach over a
					// List after changing it throws.
					copyNewEquipInfoList.Remove(newAbility);
					break;
				}
			}
		}

		// What remains are new abilities with no identical current entry. For current [X+5] and
		// new [X+5, Y+3], only Y+3 is shown, with isNew set.
		for (int i = 0; i < copyNewEquipInfoList.Count; ++i)
		{
			var newAbility = copyNewEquipInfoList[i];
			if (newAbility.Id <= ABILITY.NONE) continue;

			if (itemList.Count > idx)
			{
				itemList[idx].Init(isBase: false,
					name: Ability.GetTypeName(newAbility.Id),
					param: newAbility.GetParamText(),
					isNew: true,
					paramRight: null);
				idx++;
			}
			else
			{
				Debug.LogError(("itemIdx(" + idx + ") is over!"), LogFilter.SYSTEM);
			}
		}

		for(int i = 0; i < itemList.Count; ++i)
			itemList[i].gameObject.SetActive(i < idx);

		UpdateGrid();
	}

	/// <summary>
	/// Base rows come from Data.abilities and random rows from randomOption.abilities. Labels use
	/// ability.Name instead of Ability.GetTypeName.
	/// </summary>
	public void SetData(EquipmentInfo equipInfo)
	{
		DisableAbilityListViewItem();

		int itemIdx = 0;

		var list = equipInfo.Data.abilities;
		int count = list.Count;
		for (int i = 0; i < count; ++i)
		{
			// The pool bound is checked before the entry is read, so extra NONE entries after the
			// pool is full make no difference.
			if (itemIdx >= itemList.Count)
				break;

			var ability = list[i];
			if (ability.Id == ABILITY.NONE)
				continue;

			var listItem = itemList[itemIdx++];
			listItem.Init(isBase:true, name:ability.Name, param:ability.GetParamText(), isNew:false, paramRight:null);
		}

		list = equipInfo.randomOption.abilities;
		count = list.Count;
		for (int i = 0; i < count; ++i)
		{
			if (itemIdx >= itemList.Count)
				break;

			var ability = list[i];
			if (ability.Id == ABILITY.NONE)
				continue;

			var listItem = itemList[itemIdx++];
			listItem.Init(isBase:false, name:ability.Name, param:ability.GetParamText(), isNew:false, paramRight:null);
		}

		UpdateGrid();
	}

	public void SetBaseData(ref List<Ability> list)
	{
		DisableAbilityListViewItem();

		int itemIdx = 0;
		for (int i = 0, cnt = list.Count; i < cnt; ++i)
		{
			if (itemIdx >= itemList.Count)
				break;

			var ability = list[i];
			if (ability.Id == ABILITY.NONE)
				continue;

			var listItem = itemList[itemIdx++];
			listItem.Init(isBase:true, name:ability.Name, param:ability.GetParamText(), isNew:false, paramRight:null);
		}

		UpdateGrid();
	}

	public void SetRandomData(ref List<Ability> list)
	{
		DisableAbilityListViewItem();

		int itemIdx = 0;
		for (int i = 0, cnt = list.Count; i < cnt; ++i)
		{
			if (itemIdx >= itemList.Count)
				break;

			var ability = list[i];
			if (ability.Id == ABILITY.NONE)
				continue;

			var listItem = itemList[itemIdx++];
			listItem.Init(isBase:false, name:ability.Name, param:ability.GetParamText(), isNew:false, paramRight:null);
		}

		UpdateGrid();
	}

	/// <summary>
	/// An option ability is flagged new unless the old list holds an entry with the same Id and
	/// Param. Matched old entries are removed from a copy, so duplicates pair one to one. For old
	/// [X+5] and option [X+5, X+5], the first is not new and the second is new.
	/// </summary>
	public void SetRandomAbilityData(RandomOption option, List<Ability> oldRandomList)
	{
		DisableAbilityListViewItem();

		int itemIdx = 0;
		int count = option.abilities.Count;
		List<Ability> copyOldRandomList = new List<Ability>(oldRandomList);
		for (int i = 0; i < count; ++i)
		{
			if (itemIdx >= itemList.Count)
				break;

			var ability = option.abilities[i];
			if (ability.Id == ABILITY.NONE)
				continue;

			bool isNew = true;
			for (int j = 0; j < copyOldRandomList.Count; j++)
			{
				var optionAbility = copyOldRandomList[j];
				if (optionAbility.Id == ability.Id && optionAbility.Param == ability.Param)
				{
					isNew = false;
					copyOldRandomList.RemoveAt(j);
					break;
				}
			}

			var listItem = itemList[itemIdx++];
			listItem.Init(isBase:false, name:ability.Name, param:ability.GetParamText(), isNew:isNew, paramRight:null);

			// Every random skill is listed after each ability, as far as the pool allows.
			if (option.randomSkills.Count > 0)
			{
				// Skill rows get empty param text and inherit the isNew of the ability row above
				// them. Two abilities and three skills take eight rows, as far as the pool allows.
				for (int j = 0; j < option.randomSkills.Count; j++)
				{
					if (itemIdx >= itemList.Count)
						break;

					listItem = itemList[itemIdx++];
					listItem.Init(isBase: false, name: SkillData.GetName(option.randomSkills[j]), param: string.Empty, isNew: isNew, paramRight: null);
				}
			}
		}

		UpdateGrid();
	}

	public void SetChangedRandomAbilityData(RandomOption option, int optionGroupId)
	{
		DisableAbilityListViewItem();

		int itemIdx = 0;
		for (int i = 0, cnt = option.abilities.Count; i < cnt; ++i)
		{
			if (itemIdx >= itemList.Count)
				break;

			var ability = option.abilities[i];
			if (ability.Id == ABILITY.NONE)
				continue;

			var listItem = itemList[itemIdx++];
			// Only abilities whose RandOptionGroupId equals optionGroupId are flagged new. Every
			// row's new label gets the changed-option text.
			listItem.Init(isBase:false, name:ability.Name, param:ability.GetParamText(), isNew:(optionGroupId == ability.RandOptionGroupId));
			listItem.SetNewLabelText(Localization.Get("LB_EQUIPUPGRADE_OPTION_CHANGED"));
		}

		UpdateGrid();
	}

	public void SetChangedData(List<Ability> oldList, List<Ability> newList, bool showOptionAddMsg = false)
	{
		DisableAbilityListViewItem();

		int itemIdx = 0;
		for (int i = 0, cnt = newList.Count; i < cnt; ++i)
		{
			if (itemIdx >= itemList.Count)
				break;

			var newAbility = newList[i];
			if (newAbility.Id == ABILITY.NONE)
				continue;

			var listItem = itemList[itemIdx++];
			// The new list's index i is passed as a position hint, so repeated Ids line up with
			// their old counterparts.
			var oldParamText = FindAbilityParamText(oldList, newAbility.Id, i);
			if (oldParamText != null)
				listItem.Init(isBase: true, name: newAbility.Name, param: oldParamText, isNew: false, paramRight: newAbility.GetParamText());
			else
				listItem.Init(isBase: true, name: newAbility.Name, param: newAbility.GetParamText(), isNew: true, paramRight: null);
		}

		// The extra row takes the next free index when there is room; itemIdx is not advanced for
		// it.
		if (showOptionAddMsg && itemIdx < itemList.Count)
		{
			// 능력치 개방
			itemList[itemIdx].Init(isBase:false, Localization.Get("EQUIP_2"), null, false, null);
		}

		UpdateGrid();
	}

	void DisableAbilityListViewItem()
	{
		for (int i = 0, cnt = itemList.Count; i < cnt; ++i)
		{
			itemList[i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Checks position idx first, then scans from the start, and returns null if the id is absent.
	/// For [A,B,A] with id A and idx 2, it returns list[2]'s text, not list[0]'s.
	/// </summary>
	public static string FindAbilityParamText(List<Ability> list, ABILITY id, int idx)
	{
		var count = list.Count;

		if (idx < count && list[idx].Id == id)
			return list[idx].GetParamText();

		for (int i = 0; i < count; ++i)
		{
			if (list[i].Id == id)
				return list[i].GetParamText();
		}

		return null;
	}

	public static bool IsAbilityExist(List<Ability> list, ABILITY id)
	{
		for (int i = 0, cnt = list.Count; i < cnt; ++i)
		{
			if (list[i].Id == id)
				return true;
		}

		return false;
	}

	void UpdateGrid()
	{
		if (grid != null)
			grid.Reposition();
	}
}
