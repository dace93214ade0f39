/*
 * HP bar and buff-icon row for one unit in a multiple-AI battle, built on HUDBuffIcon. The
 * OnAddBuff, OnRemoveBuff and OnUpdateBuff overrides route through methods that ignore any AI
 * other than linkedAI. UpdatePosition lays buff icons and then debuff icons out in a single row.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MultipleAIBattleHPBar : HUDBuffIcon
{
	public UILabel label;
	public HPBarPrefab prefab;
	bool hide = false;

	public void UpdateHpBar(int currentHp, int totalHp)
	{
		// The fill rate is current over total HP; for example 300 and 1200 give 0.25 and the label
		// "300/1200".
		float rate = (float)currentHp / (float)totalHp;
		label.text = currentHp+"/"+totalHp;
		prefab.slider.value = rate;
	}

	public void ShowBuffIcon(AI ai, HitBuffInfo buffData)
	{
		if (linkedAI != ai)
			return;

		base.Show(buffData, ai);
	}

	public void RemoveBuffIcon(AI ai, ABILITY type, SKILL_KIND skillKind)
	{
		if (linkedAI != ai)
			return;
		
		Remove(type, 0L, skillKind, 0);
	}

	/// <summary>
	/// Clears the icons and deactivates the object two seconds later. The hide flag is never reset
	/// in this class, so only the first call does anything.
	/// </summary>
	void Hide()
	{
		if (gameObject.activeSelf == false)
		{
			return;
		}
		if( hide == true )
			return;

		RemoveAllIcons();
		this.hide = true;
		StartCoroutine( "HideRoutine" );
	}

	IEnumerator HideRoutine()
	{
		yield return new WaitForSeconds( 2f );
		NGUITools.SetActive( this.gameObject, false );
	}

	protected override int GetIconSize()
	{
		return 42;
	}

	protected override UIWidget.Pivot GetPivot()
	{
		return UIWidget.Pivot.Center;
	}

	public void UpdateBuffIcon(AI ai, HitBuffInfo buff)
	{
		if (linkedAI != ai)
			return;
		
		UpdateLabel(buff, buff.Type == ABILITY.Barrier);
	}

	protected override void UpdatePosition()
	{
		Transform trans = null;
		int momentCount = 0;

		for (int i = 0; i < buffList_.Count; i++)
		{
			trans = buffList_[i].buffIcon.transform;
			// Buffs come first, then debuffs, in one row at y = -35 with a 43-unit step from x =
			// -286. For example, two buffs and one debuff sit at -286, -243 and -200.
			trans.localPosition = new Vector3(-286 + (momentCount++ * 43), -35, 0);
		}
		
		for (int i = 0; i < debuffList_.Count; i++)
		{
			trans = debuffList_[i].buffIcon.transform;
			trans.localPosition = new Vector3(-286 + (momentCount++ * 43), -35, 0);
		}
	}

	public override void OnAddBuff(HitBuffInfo buff, AI ai)
	{
		ShowBuffIcon(ai, buff);
	}

	public override void OnRemoveBuff(HitBuffInfo buff, AI ai)
	{
		// Removal always passes SKILL_KIND.Normal, whatever skill applied the buff.
		RemoveBuffIcon(ai, buff.Type, SKILL_KIND.Normal);
	}

	public override void OnUpdateBuff(HitBuffInfo buff, AI ai)
	{
		UpdateBuffIcon(ai, buff);
	}
}
