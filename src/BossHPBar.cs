/*
 * Shows the HP bar and buff icons for one linked boss, using the icon handling inherited from
 * HUDBuffIcon. Link clears any pending hide, fills the label, the slider and the synastry sprite,
 * and rebuilds the icons from the AI's current buff list. Update rewrites the text and the slider
 * only when HP changes. It hides the bar when there is no linked AI or the AI is dead. Hiding
 * removes the icons at once and deactivates the object two seconds later. Buff callbacks for any
 * AI other than the linked one are ignored.
 */
using UnityEngine;
using System.Collections;

public class BossHPBar : HUDBuffIcon
{
	public UILabel label;
	public HPBarPrefab prefab;
	int prevHP = 0;
	bool hide = false;

	/// <summary>
	/// Returns true only in a raid hidden stage.
	/// </summary>
	public static bool IsUseAutoChangeNextBossWhenDead()
	{
		if(LevelPlayData.IsRaidHiddenStage())
			return true;

		return false;
	}

	void Awake()
	{
		NGUITools.SetActive(gameObject, false);
	}

	void Update()
	{
		if(null == linkedAI)
		{
			Hide();
			return;
		}

		// prevHP caches the last HP drawn. For example, 2500 of 10000 HP gives the label
		// "2500/10000" and a slider value of 0.25.
		if(prevHP != linkedAI.GetHP())
		{
			float value = (float)linkedAI.GetHP() / (float)linkedAI.status.MaxHp;
			
			label.text = linkedAI.GetHP() + "/" + linkedAI.status.MaxHp;
			prefab.slider.value = value;
			
			prevHP = linkedAI.GetHP();
		}
		
		if(linkedAI.IsDead())
		{
			Hide();
		}
	}
	
	public void Link(AI ai)
	{
		// The coroutine is stopped by its string name, which matches how Hide starts it; relinking
		// cancels a pending deactivation.
		StopCoroutine("HideRoutine");
		hide = false;
		
		LinkedAI = ai;
		prevHP = ai.GetHP();
		label.text = linkedAI.GetHP() + "/" + linkedAI.status.MaxHp;

		if (null != prefab.slider)
		{
			prefab.slider.value = (float)((float)linkedAI.GetHP() / (float)linkedAI.status.MaxHp);
		}

		MobData mobData = Global.db.GetMobData(ai.characterId);
		if(mobData != null) {
			prefab.synastry.spriteName = mobData.SynastrySpriteName;
		}

		// 이전 데이터 삭제
		RemoveAllIcons();
		// 현시점까지 넣어준 모든 효과 갱신
		var buffList = ai.buffManager.GetBuffList(ABILITY.None, false, false);
		if (buffList != null) {
			for(int i=0; i<buffList.Count; ++i) {
				var buffInfo = buffList[i];
				// Only buffs flagged for icon display are shown.
				if(buffInfo.IsIconDisplay == false)
					continue;
				ShowBuffIcon(ai, buffInfo);
			}
		}
	}

	public bool IsLinkedAI()
	{
		return (null != LinkedAI) ? true : false;
	}

	public void ShowBuffIcon(AI ai, HitBuffInfo buffData)
	{
		if(LinkedAI != ai)
			return;

		Show(buffData, ai);
	}

	public void RemoveBuffIcon(AI ai, ABILITY type, SKILL_KIND skillKind)
	{
		if(LinkedAI != ai)
			return;

		Remove(type, 0, skillKind);
	}

	void Hide()
	{
		if(false == this.gameObject.activeSelf)
			return;

		// The hide flag keeps a dead boss from restarting the coroutine every frame.
		if(hide)
			return;

		RemoveAllIcons();
		hide = true;
		StartCoroutine("HideRoutine");
	}

	IEnumerator HideRoutine()
	{
		yield return new WaitForSeconds(2.0f);

		NGUITools.SetActive(this.gameObject, false);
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
		if(LinkedAI != ai)
			return;
		
		UpdateLabel(buff, buff.Type == ABILITY.Barrier);
	}
	
	
	/// <summary>
	/// Buffs come first and debuffs after them, in one row at y -35, 43 units apart from x -286.
	/// Two buffs and one debuff sit at -286, -243 and -200.
	/// </summary>
	protected override void UpdatePosition()
	{
		Transform t = null;
		int index = 0;
		for(int i=0; i<buffList_.Count; ++i) {
			t = buffList_[i].buffIcon.transform;
			t.localPosition = new Vector3(-286.0f + ((index++) * 43.0f),
										  -35.0f,
		                              	  0.0f);
		}
		
		for(int i=0; i<debuffList_.Count; ++i) {
			t = debuffList_[i].buffIcon.transform;
			t.localPosition = new Vector3(-286.0f + ((index++) * 43.0f),
										  -35.0f,
		                              	  0.0f);
		}
	}


	public override void OnAddBuff(HitBuffInfo buff, AI ai)
	{
		ShowBuffIcon(ai, buff);
	}

	public override void OnRemoveBuff(HitBuffInfo buff, AI ai)
	{
		// Removal always passes id 0 and SKILL_KIND.Normal, whatever the buff's own kind.
		RemoveBuffIcon(ai, buff.Type, SKILL_KIND.Normal);
	}

	public override void OnUpdateBuff(HitBuffInfo buff, AI ai)
	{
		UpdateBuffIcon(ai, buff);
	}
}
