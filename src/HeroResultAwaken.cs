/*
 * Plays the awakening result: stats before and after, the leader skill of the new grade, and an
 * animated star. Show hides every part, computes stats for a copy of the hero set to the earlier
 * awaken grade and for the hero itself, and fills the labels and skill block. It then starts
 * PlayResult, which shows the shared default panel, moves the star onto the grade display and
 * animates it. After that it turns on info, skill and buttons in 0.5 second steps. OnEnable and
 * OnDisable keep the star's original parent, because PlayResult reparents it.
 */
using UnityEngine;
using System.Collections;

public class HeroResultAwaken : MonoBehaviour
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

	public UISprite starSprite;
	
	public UITexture skillIcon;
	public UILabel skillNameLabel;
	public UILabel skillLevelLabel;
	public SkillTooltip skillTooltip;

	public GameObject infoRoot;
	public GameObject skillRoot;
	public GameObject closeBtn;
	public GameObject showoffBtn;

    public HeroResultDefaultPanel heroResultDefaultPanel;

    /// <summary>
    /// Set by Show and read by PlayResult to decide whether skillRoot is turned on.
    /// </summary>
    private bool hasLeaderSkill;
    /// <summary>
    /// The star's original parent, restored on disable after PlayResult has moved the star.
    /// </summary>
    private Transform starParent;

    /// <summary>
    /// A prevAwakenGrade of -1 means one below the hero's current awaken grade.
    /// </summary>
    public void Show(MyHeroInfo heroInfo, int prevAwakenGrade = -1)
    {
        closeBtn.SetActive(false);
        showoffBtn.SetActive(false);
        infoRoot.SetActive(false);
        skillRoot.SetActive(false);
        heroResultDefaultPanel.Hide();
        gameObject.SetActive(true);

        MyHeroInfo prevHeroInfo = heroInfo.Copy(true, true, true);
        // For example, current grade 3 with no argument gives a previous grade of 2, while passing
        // 1 gives 1.
        prevHeroInfo.AwakenGrade = (prevAwakenGrade == -1 ? prevHeroInfo.AwakenGrade - 1 : prevAwakenGrade);

        StatusData prevStatus = null;
        StatusData nextStatus = null;
        // Both statuses are read below without a null check.
        StatusData.GetHeroStatus(ref prevStatus, prevHeroInfo, Global.me, CHARACTER_TYPE.Player, false, false);
        StatusData.GetHeroStatus(ref nextStatus, heroInfo, Global.me, CHARACTER_TYPE.Player, false, false);

        phyAtkNameLabel.text = Localization.Get("STAT_PHYSICAL_POWER");
        phyAtkOldLabel.text = prevStatus.FinalAtkPhysic.ToString();
        // The new value comes first and the old value second, as in every stat row.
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

        // The leader skill belongs to the new awaken grade; without data or a skill,
        // hasLeaderSkill stays false and the skill block is not shown.
        hasLeaderSkill = false;
        HeroAwakeData nextData = Global.db.GetHeroAwakenData(heroInfo.HeroGroupId, heroInfo.AwakenGrade);
        if (nextData != null)
        {
            // get leaderskill
            SkillData skillData = Global.db.GetSkillData(nextData.GetLeaderSkillId(heroInfo.Data), false, false);
            if (skillData != null)
            {
                CommonUtil.SetExtendTexture(skillIcon, skillData.SkillIcon, SkillData.SkillIcon_Alpha, false);
                skillNameLabel.text = skillData.Name;
                skillLevelLabel.text = string.Format(Localization.Get("COMMON_LV"), skillData.skillLevel);
                
                hasLeaderSkill = true;
                
                if (skillTooltip != null)
                {
                    skillTooltip.SetData(skillData.skillId, SKILL_KIND.LeaderSkill);
                }
            }
        }

        StartCoroutine(PlayResult(heroInfo));
    }

    void OnEnable()
    {
        // Captured only once, so the saved parent is the one in place the first time the object is
        // enabled.
        if (starParent == null)
        {
            starParent = starSprite.transform.parent;
        }
    }

    void OnDisable()
    {
        // Puts the star back so that a later Show starts from its original place rather than
        // inside a grade slot.
        starSprite.transform.parent = starParent;
    }

    private void PlayGradeSound()
    {
        Global.audioMgr.PlaySFX("Stage_Score_star");
    }

	private IEnumerator PlayResult(MyHeroInfo heroInfo)
    {
        Global.audioMgr.PlaySFX("ui_awakening");

        heroResultDefaultPanel.Show(heroInfo,SceneHeroResult.RESULT.Awaken);

        // The static popupType picks which grade display the star joins. The length and null
        // checks skip the reparenting rather than failing.
        var idx = (int)HeroResultDefaultPanel.popupType;
        if (idx < heroResultDefaultPanel.heroGrades.Length && heroResultDefaultPanel.heroGrades[idx] != null)
        {
            // The star goes to the slot that Get returns for AwakenGrade - 1. For grade 3 that is
            // slot 2, which the default panel leaves empty for awakening.
            starSprite.transform.parent = heroResultDefaultPanel.heroGrades[idx].Get(heroInfo.AwakenGrade - 1).transform;
            starSprite.transform.localPosition = Vector3.zero;
        }
        TweenUtil.AddTweenAlpha(starSprite.gameObject, 0.0f, 1.0f, 0.3f, 1.1f);
        // The star scales down from 20 times its size to normal, and PlayGradeSound is passed as
        // the tween's event delegate.
        TweenUtil.AddTweenScale(starSprite.gameObject, Vector3.one * 20f, Vector3.one, 0.4f, 1.1f, new EventDelegate(this, "PlayGradeSound"));

        yield return new WaitForSeconds(0.5f);
		
		infoRoot.SetActive(true);
		if (hasLeaderSkill)
        {
			skillRoot.gameObject.SetActive(true);
		}		
		
		yield return new WaitForSeconds(0.5f);

		closeBtn.SetActive(true);

		// The show-off button appears only when the service allows it.
		showoffBtn.SetActive(Global.service.IsShowOffEnable());
	}
}
