/*
 * Shows the before and after stats of a tier evolution, plus any skill the new tier adds. Show
 * computes both status sets with the same player context and fills the old and new labels. It
 * compares the skill lists of the new hero data and the previous tier's data to find a new skill.
 * It then starts PlayResult, which reveals the panel, the camera animation, the info, the skill
 * and the tier effect in half-second steps.
 */
using UnityEngine;
using System.Collections;

public class HeroResultTierEvolution : MonoBehaviour
{
	// UI 객체
	public UILabel phyAtkNameLabel;
	public UILabel phyAtkOldLabel;
	public UILabel phyAtkNewLabel;
	public UILabel energyAtkNameLabel;
	public UILabel energyAtkOldLabel;
	public UILabel energyAtkNewLabel;
	
	public UILabel phyDefNameLabel;
	public UILabel phyDefOldLabel;
	public UILabel phyDefNewLabel;
	public UILabel energyDefNameLabel;
	public UILabel energyDefOldLabel;
	public UILabel energyDefNewLabel;	
	
	public UILabel hpNameLabel;
	public UILabel hpOldLabel;
	public UILabel hpNewLabel;
	
	public UITexture skillIcon;
	public UILabel skillNameLabel;
	public SkillTooltip skillTooltip;

	public GameObject InfoRoot;
	public GameObject skillRoot;
	public GameObject closeBtn;
	public GameObject showoffBtn;
	public GameObject preViewCamera;
	public HeroResultDefaultPanel heroResultDefaultPanel;
	public Animation heroCameraAni;
	
	// 인스턴스 객체
	private MyHeroInfo myHeroInfo;
	/// <summary>
	/// Set when the new tier has a skill id that the previous tier lacks; it decides whether
	/// skillRoot is shown.
	/// </summary>
	private bool hasNewSkill;
	
	public void Show( MyHeroInfo heroInfo, MyHeroInfo prevHeroInfo, LobbyPreviewManager.PreviewDesc previewDesc )
	{
		// If either info is null, nothing is shown and the object is not activated.
		if( heroInfo == null || prevHeroInfo == null )
		{
			return;
		}
		
		myHeroInfo = heroInfo;
		hasNewSkill = false;
		
		closeBtn.SetActive(false);
		showoffBtn.SetActive(false);
		InfoRoot.SetActive(false);
		skillRoot.SetActive(false);
		heroResultDefaultPanel.Hide();
		gameObject.SetActive(true);
		
		if( heroInfo != null && prevHeroInfo != null )
		{
			StatusData status = null, prevStatus = null;
			StatusData.GetHeroStatus(ref prevStatus, prevHeroInfo, Global.me, CHARACTER_TYPE.Player, false, false);
			StatusData.GetHeroStatus(ref status, heroInfo, Global.me, CHARACTER_TYPE.Player, false, false);
		
			if( status != null && prevStatus != null )
			{
				// 스테이터스 UI
				phyAtkNameLabel.text    = Localization.Get("STAT_PHYSICAL_POWER");
				phyAtkOldLabel.text     = prevStatus.FinalAtkPhysic.ToString();
				// The old value is plain text, while the new value is formatted against the old
				// one.
				phyAtkNewLabel.text     = CommonUtil.GetStatTextFormat(status.FinalAtkPhysic,  prevStatus.FinalAtkPhysic);
								
				phyDefNameLabel.text    = Localization.Get("STAT_DEFENSE_POWER");
				phyDefOldLabel.text     = prevStatus.FinalDefPhysic.ToString();
				phyDefNewLabel.text     = CommonUtil.GetStatTextFormat(status.FinalDefPhysic,  prevStatus.FinalDefPhysic);
								
				energyAtkNameLabel.text = Localization.Get("STAT_ENERGY_POWER");
				energyAtkOldLabel.text  = prevStatus.FinalAtkEnergy.ToString();
				energyAtkNewLabel.text  = CommonUtil.GetStatTextFormat(status.FinalAtkEnergy, prevStatus.FinalAtkEnergy);
								
				energyDefNameLabel.text = Localization.Get("STAT_ENERGY_DEF_POWER");
				energyDefOldLabel.text  = prevStatus.FinalDefEnergy.ToString();
				energyDefNewLabel.text  = CommonUtil.GetStatTextFormat(status.FinalDefEnergy, prevStatus.FinalDefEnergy);
								
				hpNameLabel.text        = Localization.Get("STAT_HP");
				hpOldLabel.text         = prevStatus.FinalHp.ToString();
				hpNewLabel.text         = CommonUtil.GetStatTextFormat(status.FinalHp , prevStatus.FinalHp);
				
				HeroData data = heroInfo.Data;
				// Data for the tier before this hero's current one, looked up by group, grade,
				// costume and tier.
				HeroData prev = Global.db.PreHeroData(data.HeroGroupId, data.grade, data.costumeId, data.tier);
				if( prev != null )
				{
					int addSkillCnt = data.skillIds.Length;
					int prevSkillCnt = prev.skillIds.Length;
					
					for(int i = 0; i < addSkillCnt; i ++)
					{
						int skillId = data.skillIds[i];
						// A zero id ends each skill list. For example, new [10, 11, 12, 0] against
						// previous [10, 11, 0] marks only 12 as new.
						if( skillId == 0) break;
						
						bool bPrev = false;
						for(int j = 0; j < prevSkillCnt; j ++)
						{
							int prevSkillId = prev.skillIds[j];
							if( prevSkillId == 0) break;
							
							if( prevSkillId == skillId )
							{
								bPrev = true;
							}
						}
						
						if( bPrev == false )
						{
							// 스킬 변경 UI
							hasNewSkill = true;
							
							SkillData skill = Global.db.GetSkillData(skillId, false);
							if( skill != null )
							{
								// When several skills are new, each one overwrites the icon and
								// name, so the last one found is shown.
								CommonUtil.SetExtendTexture(skillIcon, skill.SkillIcon, SkillData.SkillIcon_Alpha);
								skillNameLabel.text = skill.Name;
								
								if( skillTooltip != null )
								{
									skillTooltip.SetData( skill.skillId, SKILL_KIND.Normal );
								}
							}
						}
					}
				}
			}
		}
		
		Global.audioMgr.PlaySFX("UI_got_hero");
		
		if( myHeroInfo != null )
			StartCoroutine(PlayResult(myHeroInfo, previewDesc));
		else
			Debug.LogError("HeroResultGotHero info is null", LogFilter.SYSTEM);
	}
	
	/// <summary>
	/// The staged reveal takes about 1.5 seconds before the close and show-off buttons appear.
	/// </summary>
	IEnumerator PlayResult(MyHeroInfo Info, LobbyPreviewManager.PreviewDesc previewDesc)
	{
		yield return new WaitForSeconds(0.5f);
		
		heroResultDefaultPanel.Show(Info, SceneHeroResult.RESULT.TierEvolution, 144f, null, true );
		yield return new WaitForSeconds(0.5f);
		
		if(heroCameraAni) {
			heroCameraAni.Play("HeroResultEvoCamera01");
		}
		
		InfoRoot.SetActive(true);
		
		if( hasNewSkill ) {
			skillRoot.gameObject.SetActive(true);
		}
		
		if (previewDesc != null)
		{
			// The tier effect plays on the preview only when a preview description was passed.
			previewDesc.PlayTierEffect(Info.TierGrade);
		}
		
		yield return new WaitForSeconds(0.5f);		
		closeBtn.SetActive(true);
		showoffBtn.SetActive(Global.service.IsShowOffEnable());
	}	
}
