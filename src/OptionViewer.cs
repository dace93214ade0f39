/*
 * Fills two NGUI grids with rows for item abilities and skills. Callers pass an item's initial
 * option, a list of abilities, or a list of skills. All three paths end in SetData_Internal, which
 * clears both grids and instantiates one prefab row per non-null entry. An optional DataReceiver,
 * stored for the duration of the rebuild, decides each row's color, tooltip text and new tag.
 */
using System.Collections.Generic;

using UnityEngine;

public class OptionViewer : MonoBehaviour
{
	/// <summary>
	/// Hooks a caller overrides to mark particular abilities and skills. Every default returns
	/// false, so a plain instance behaves like null: default label colors, empty tooltips and
	/// hidden new tags.
	/// </summary>
	public class DataReceiver
	{
		public virtual bool CheckUseAbilityTooltip(Ability ability, out string desc)
		{
			desc = string.Empty;
			return false;
		}
		public virtual bool CheckUseAbilityNewTag(Ability ability)
		{
			return false;
		}
		public virtual bool CheckUseAbilityColor(Ability ability, out Color color)
		{
			color = Color.white;
			return false;
		}

		public virtual bool CheckUseSkillNewTag(SkillData skillData)
		{
			return false;
		}
	}

	public UIGrid gridAbility;
	public UIGrid gridSkill;
	public GameObject prefabRoot;
	public GameObject abilityPrefab;
	public GameObject skillPrefab;
	
	private DataReceiver dataReceiver;

	public void SetRandomOption(MyItem item, DataReceiver dataReceiver = null) 
	{
		// When the item or its option is null, the method returns early and leaves the grids and
		// the stored receiver as they were.
		if (item == null || item.initOption == null)
			return;

		this.dataReceiver = dataReceiver;

		List<Ability> abList	= item.initOption.abilities;
		List<SkillData> skList	= new List<SkillData>();

		int c = item.initOption.randomSkills.Count;
		if ( c > 0 )
		{
			for ( int i = 0; i < c; i++ )
			{
				// Random skills are stored as ids, which are resolved through the skill table; ids
				// with no entry are dropped.
				SkillData sk = Global.db.GetSkillData( item.initOption.randomSkills[i] );
				if ( null != sk )
					skList.Add( sk );
			}
		}

		this.SetData_Internal(abList, skList);
	}

	public void SetAbilities(List<Ability> abilities, DataReceiver dataReceiver = null)
	{
		this.dataReceiver = dataReceiver;

		this.SetData_Internal(abilities, null);
	}

	public void SetSkills(List<SkillData> skillDatas, DataReceiver dataReceiver = null)
	{
		this.dataReceiver = dataReceiver;

		this.SetData_Internal(null, skillDatas);
	}

	private void SetData_Internal(List<Ability> abilities, List<SkillData> skillDatas)
	{
		// prefabRoot is hidden on every rebuild.
		this.prefabRoot.SetActive(false);

		// Both grids are always cleared, so SetAbilities also empties the skill grid and SetSkills
		// empties the ability grid.
		this.gridAbility.ClearChildAll();
		this.gridSkill.ClearChildAll();

		if (abilities != null && this.abilityPrefab != null)
		{
			for (int i = 0, size = abilities.Count; i < size; ++i)
			{
				Ability ab = abilities[i];
				if (ab == null)
					continue;

				GameObject childObject = NGUITools.AddChild(this.gridAbility.gameObject, abilityPrefab);
				this.gridAbility.AddChild(childObject.transform);

				UILabel[] labels = childObject.GetComponentsInChildren<UILabel>(true);
				// An ability row needs at least two labels. The first gets the name and the second
				// the parameter text, and both take the receiver's color when it returns true.
				if (labels != null && 2 <= labels.Length)
				{
					labels[0].text = ab.Name;
					labels[1].text = ab.GetParamText();

					Color color;
					if (this.dataReceiver != null && this.dataReceiver.CheckUseAbilityColor(ab, out color))
					{
						labels[0].color = color;
						labels[1].color = color;
					}
				}

				Tooltip[] tooltips = childObject.GetComponentsInChildren<Tooltip>(true);
				if (tooltips != null && 1 <= tooltips.Length)
				{
					string desc = string.Empty;
					// The first tooltip gets the receiver's description when it opts in, and empty
					// strings otherwise.
					if (this.dataReceiver != null && this.dataReceiver.CheckUseAbilityTooltip(ab, out desc))
					{
						tooltips[0].SetData(desc, string.Empty);
					}
					else
					{
						tooltips[0].SetData(string.Empty, string.Empty);
					}
				}

				// A NewTag child, when the prefab has one, is shown only when the receiver says
				// so.
				GameObject newTag = childObject.FindGameObjectWithName("NewTag");
				if (newTag != null)
				{
					if (this.dataReceiver != null && this.dataReceiver.CheckUseAbilityNewTag(ab))
					{
						newTag.SetActive(true);
					}
					else
					{
						newTag.SetActive(false);
					}
				}
			}
		}
		
		if (skillDatas != null && this.skillPrefab != null)
		{
			for (int i = 0, size = skillDatas.Count; i < size; ++i)
			{
				SkillData sk = skillDatas[i];
				if (sk == null)
					continue;

				GameObject childObject = NGUITools.AddChild(this.gridSkill.gameObject, skillPrefab);
				this.gridSkill.AddChild(childObject.transform);

				UILabel[] labels = childObject.GetComponentsInChildren<UILabel>(true);
				if (labels != null && 1 <= labels.Length)
				{
					// Skill rows use only their first label, filled with the Normal-kind
					// description.
					labels[0].text = sk.GetDesc(SKILL_KIND.Normal);
				}

				GameObject newTag = childObject.FindGameObjectWithName("NewTag");
				if (newTag != null)
				{
					if (this.dataReceiver != null && this.dataReceiver.CheckUseSkillNewTag(sk))
					{
						newTag.SetActive(true);
					}
					else
					{
						newTag.SetActive(false);
					}
				}
			}
		}
	}
}
