/*
 * Shows one monster or hero icon in a scroll list slot, with a tooltip while the slot is pressed.
 * Either SetData overload activates info. The press and release handlers do nothing while info is
 * inactive, which is how InitData marks the slot as empty.
 */
using UnityEngine;

public class ChaoticInfoMonsterSlot : cUIScrollListBase
{
	// member
	public GameObject info;
	public GameObject boss;
	public UITexture icon;
	public UILabel levelLabel;
	public UISprite synastry;

	MobData mobData;
	HeroData heroData;

	/// <summary>
	/// The boss marker shows only when bossType's numeric value is above 1.
	/// </summary>
	public void SetData(MobData mobData, int level, BOSS_TYPE bossType)
	{
		this.mobData = mobData;
	
		info.SetActive(true);
		if((null != boss))
			boss.SetActive((int)bossType > 1);
		levelLabel.text = string.Format(Localization.Get("COMMON_LV"), level);
		CommonUtil.SetExtendTexture(icon, mobData.Icon, mobData.Icon_Alpha);
		synastry.spriteName = mobData.SynastrySmallSpriteName;
	}
	
	public void InitData()
	{
		info.SetActive(false);
	}
	
	/// <summary>
	/// The tooltip uses mobData when it is set and falls back to heroData otherwise.
	/// </summary>
	public void OnPress()
	{
		if(false == info.activeSelf)
			return;
		
		Vector3 pos = gameObject.transform.position;
		if(null != mobData)
			Global.MobInfoTooltip.Show(mobData, pos.x, pos.y, icon.width, 9.7f, 73.8f);
		else if(null != heroData)
			Global.MobInfoTooltip.Show(heroData, pos.x, pos.y, icon.width, 9.7f, 73.8f);
	}
	
	public void OnRelease()
	{
		if(false == info.activeSelf)
			return;
		
		Global.MobInfoTooltip.Hide();
	}
	/// <summary>
	/// The hero is looked up by group id, and the level label is left blank.
	/// </summary>
	public void SetData(int groupId)
	{
		heroData = Global.db.GetHeroDataByGroupId(groupId);
		info.SetActive(true);
		if((null != boss))
			boss.SetActive(false);
		levelLabel.text = string.Empty;
		CommonUtil.SetExtendTexture(icon, heroData.Icon, heroData.Alpha);
		synastry.spriteName = heroData.SynastrySmallSpriteName;
	}
}
