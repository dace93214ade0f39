/*
 * Plays the evolution result: stats for the previous and the new hero id, and a skill the new
 * grade adds. Show stores the hero and effect, hides the UI, fills the stat labels and skill
 * block, and starts the effect with this panel and the preview hero object. ShowResult then runs
 * PlayResult, which shows the shared default panel and turns on info, skill and buttons in 0.5
 * second steps. Hide and OnDisable both stop the effect.
 */
using UnityEngine;
using System.Collections;

public class HeroResultEvolution : MonoBehaviour
{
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

    /// <summary>
    /// Show passes this panel to effect.Play. Without an effect, the result stages start only if
    /// something calls ShowResult.
    /// </summary>
    private HeroResultEvolutionEffect effect;
    private MyHeroInfo myHeroInfo;
    /// <summary>
    /// True once the new grade lists a skill id that the previous grade lacks. PlayResult uses it
    /// to show skillRoot.
    /// </summary>
    private bool hasNewSkill;

    public void Show(MyHeroInfo heroInfo, HeroResultEvolutionEffect effect, int prevHeroId = -1)
    {
        myHeroInfo = heroInfo;
		this.effect = effect;

        hasNewSkill = false;
		
		closeBtn.SetActive(false);
		showoffBtn.SetActive(false);
		
		InfoRoot.SetActive(false);
		skillRoot.SetActive(false);
		heroResultDefaultPanel.Hide();
		gameObject.SetActive(true);
		
		if (heroInfo != null)
        {
            MyHeroInfo prevHeroInfo = heroInfo.Copy(true, true, true);
			// A prevHeroId of -1 means the current id minus one, so hero 12 is compared with 11.
			prevHeroInfo.HeroId = (prevHeroId == -1 ? heroInfo.HeroId - 1 : prevHeroId);
			
			StatusData prevStatus = null;
			StatusData nextStatus = null;
			StatusData.GetHeroStatus(ref prevStatus, prevHeroInfo, Global.me, CHARACTER_TYPE.Player, false, false);
			StatusData.GetHeroStatus(ref nextStatus, heroInfo, Global.me, CHARACTER_TYPE.Player, false, false);

            // The stat labels and the skill search run only when both statuses were produced.
            if (prevStatus != null && nextStatus != null)
            {
                phyAtkNameLabel.text = Localization.Get("STAT_PHYSICAL_POWER");
                phyAtkOldLabel.text = prevStatus.FinalAtkPhysic.ToString();
                phyAtkNewLabel.text = CommonUtil.GetStatTextFormat(nextStatus.FinalAtkPhysic, prevStatus.FinalAtkPhysic);

                phyDefNameLabel.text = Localization.Get("STAT_DEFENSE_POWER");
                phyDefOldLabel.text = prevStatus.FinalDefPhysic.ToString();
                phyDefNewLabel.text = CommonUtil.GetStatTextFormat(nextStatus.FinalDefPhysic, prevStatus.FinalDefPhysic);

                energyAtkNameLabel.text = Localization.Get("STAT_ENERGY_POWER");
                energyAtkOldLabel.text = prevStatus.FinalAtkEnergy.ToString();
                energyAtkNewLabel.text = CommonUtil.GetStatTextFormat(nextStatus.FinalAtkEnergy, prevStatus.FinalAtkEnergy);

                energyDefNameLabel.text = Localization.Get("STAT_ENERGY_DEF_POWER");
                energyDefOldLabel.text = prevStatus.FinalDefEnergy.ToString();
                energyDefNewLabel.text = CommonUtil.GetStatTextFormat(nextStatus.FinalDefEnergy, prevStatus.FinalDefEnergy);

                hpNameLabel.text = Localization.Get("STAT_HP");
                hpOldLabel.text = prevStatus.FinalHp.ToString();
                hpNewLabel.text = CommonUtil.GetStatTextFormat(nextStatus.FinalHp, prevStatus.FinalHp);

                HeroData nextData = heroInfo.Data;
                // The previous grade is looked up in the same group, costume and tier. If it is
                // missing, no skill is found and the skill block stays hidden.
                HeroData prevData = Global.db.FindHeroData(nextData.HeroGroupId, nextData.grade - 1, nextData.costumeId, nextData.tier);
                if (prevData != null)
                {
                    // An id of 0 ends each list. Every new id not in the previous list counts, and
                    // the last one with skill data fills the icon. For example, previous [5,7,0]
                    // and next [5,7,9] make 9 new.
                    int skillCount = nextData.skillIds.Length;
                    for (int i = 0; i < skillCount; i++)
                    {
                        int nextSkillId = nextData.skillIds[i];
                        if (nextSkillId == 0)
                        {
                            break;
                        }

                        bool find = false;
                        for (int j = 0; j < skillCount; j++)
                        {
                            int prevSkillId = prevData.skillIds[j];
                            if (prevSkillId == 0)
                            {
                                break;
                            }
                            
                            if (prevSkillId == nextSkillId)
                            {
                                find = true;
                            }
                        }

                        if (find == false)
                        {
                            hasNewSkill = true;

                            SkillData skillData = Global.db.GetSkillData(nextSkillId, false, false);
                            if (skillData != null)
                            {
                                CommonUtil.SetExtendTexture(skillIcon, skillData.SkillIcon, SkillData.SkillIcon_Alpha, false);
                                skillNameLabel.text = skillData.Name;

                                if (skillTooltip != null)
                                {
                                    skillTooltip.SetData(skillData.skillId, SKILL_KIND.Normal);
                                }
                            }
                        }
                    }
                }
            }
		}

		if (effect != null)
        {
            // The effect is given this panel and the object of the hero the preview manager
            // currently holds.
            effect.Play(this, Global.lobbyPreviewMgr.GetPreviewHero().obj);
        }
	}
	
	public void Hide()
    {
		if (effect != null)
        {
			effect.Stop();
		}
	}
	
	public void ShowResult()
    {
        // Does nothing when Show has not stored a hero.
        if (myHeroInfo != null)
        {
            StartCoroutine(PlayResult(myHeroInfo));
        }
    }
	
	void OnDisable()
    {
		if (effect != null)
        {
			effect.Stop();
		}
	}
	
	private IEnumerator PlayResult(MyHeroInfo heroInfo)
    {
        // The default panel shows the Evolution title and the full set of stars.
        heroResultDefaultPanel.Show(heroInfo, SceneHeroResult.RESULT.Evolution);

		yield return new WaitForSeconds(0.5f);

		InfoRoot.SetActive(true);
		if (hasNewSkill) {
			skillRoot.gameObject.SetActive(true);		
		}
        
        // After a second in total, the close and show-off buttons appear.
        yield return new WaitForSeconds(0.5f);
		
		closeBtn.SetActive(true);
		
		showoffBtn.SetActive(Global.service.IsShowOffEnable());
	}
}
