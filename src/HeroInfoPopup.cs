/*
 * Shows a read-only info panel for one hero. The panel holds level and name, physical attack,
 * defense and HP, class, grade, skill slots and a leader skill, with a 3D preview rendered by its
 * own camera. ShowHeroInfo fills every field from the database and then calls Show. Show activates
 * the root camera and pushes it onto the UI collision manager; Hide and OnClickClose undo that.
 * The skill slot list is gathered from child components on first use and reused afterwards.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeroInfoPopup : MonoBehaviour
{
    public UICamera rootCamera;
    public Camera cameraCharView;
    public LobbyCharacterView preview;
    public UITexture textureCharView;

    public HeroGrade heroGrade;
    public UILabel nameLabel;
    public UILabel attackLabel;
    public UILabel defenseLabel;
    public UILabel hpLabel;
    public UILabel classLabel;
    public HeroClassIcon classIcon;

    private List<HeroInfoSkillItem> skillItemList = new List<HeroInfoSkillItem>();

    public void ShowHeroInfo(int heroId, int level, int awakenLevel)
    {
        // The shared preview id is set before the hero data check, so it changes even when the id
        // is not found.
        LobbyPreviewManager.PreviewHeroId = heroId;

        HeroData heroData = Global.db.GetHeroData(heroId);
        if (heroData == null)
            return;

        nameLabel.text = string.Format(Localization.Get("COMMON_LV_NICK"), level, heroData.Name);

        StatusData statusData = null;
        StatusData.GetHeroBaseStatus(level, awakenLevel, heroData, ref statusData, false);

        if (statusData != null)
        {
            attackLabel.text = statusData.FinalAtkPhysic.ToString();
            defenseLabel.text = statusData.FinalDefPhysic.ToString();
            hpLabel.text = statusData.FinalHp.ToString();
        }

        classLabel.text = heroData.ClassTypeName;
        classIcon.SetData(heroData);
        heroGrade.SetGrade(heroData.grade, awakenLevel);

        // Slots are collected once, inactive children included, in hierarchy order; their
        // positions match skill id indexes.
        if (skillItemList.Count == 0)
        {
            HeroInfoSkillItem[] components = gameObject.GetComponentsInChildren<HeroInfoSkillItem>(true);
            for (int i = 0; i < components.Length; ++i)
            {
                skillItemList.Add(components[i]);
            }
        }

        // The tier NONE entry of the group and costume defines which skill is in which slot. A
        // slot is marked owned when this hero's own skillIds contain its skill.
        HeroData baseHeroData = Global.db.FindHeroDataByEnd(heroData.groupId, heroData.costumeId, TIER.NONE);
        if (baseHeroData == null)
        {
            Debug.LogError("[E] heroData doesn't exist> heroId(" + heroData.groupId + ", " + Global.db.GetHeroMaxGradeFromGroupId(heroData.groupId) + ", " + heroData.costumeId + ")", LogFilter.SYSTEM);
            return;
        }

        for (int i = 0, max = baseHeroData.skillIds.Length; i < max; ++i)
        {
            int skillId = baseHeroData.skillIds[i];

            //--------------------------------------------------
            //--중첩 표시.
            bool own = false;
            for (int j = 0; j < heroData.skillIds.Length; ++j)
            {
                if (skillId == heroData.skillIds[j])
                {
                    own = true;
                    break;
                }
            }

            // A skill id of 0 means an empty slot, and that slot is hidden.
            if (skillId == 0)
            {
                skillItemList[i].gameObject.SetActive(false);
            }
            else
            {
                skillItemList[i].gameObject.SetActive(true);
                skillItemList[i].SetData(skillId, own);

                //--------------------------------------------------
                //--툴팁 정보 전달.
                SkillTooltip tooltip = skillItemList[i].gameObject.GetComponent<SkillTooltip>();
                if (tooltip)
                {
                    tooltip.SetData(skillId, SKILL_KIND.Normal);
                }
            }
        }

        HeroAwakeData awakenData = null;

        // Awaken level 0 previews the level-1 leader skill, shown as not owned; any other level
        // uses its own data and marks the skill owned.
        if (awakenLevel == 0)
            awakenData = Global.db.GetHeroAwakenData(heroData.groupId, 1);
        else
            awakenData = Global.db.GetHeroAwakenData(heroData.groupId, awakenLevel);

        if (awakenData != null)
        {
            // The last collected slot receives the leader skill.
            skillItemList[skillItemList.Count - 1].SetData(awakenData.GetLeaderSkillId(heroData), awakenLevel != 0);

            SkillTooltip tooltip = skillItemList[skillItemList.Count - 1].gameObject.GetComponent<SkillTooltip>();
            if (tooltip)
            {
                tooltip.SetData(awakenData.GetLeaderSkillId(heroData), SKILL_KIND.Normal);
            }
        }
        Show();
    }

    void Show()
    {
        // The active root camera doubles as the shown flag, so repeated calls do not push the
        // camera twice.
        if (rootCamera.gameObject.activeSelf)
            return;

        rootCamera.gameObject.SetActive(true);
        preview.gameObject.SetActive(true);
        // The camera is pushed so the UI collision manager routes input to this popup's camera;
        // Hide pops every camera registered for this object.
        Global.UiCollisionManager.PushRootCamera(this.gameObject, this.rootCamera, 0);

        preview.LoadPreviewHero(24);
        preview.PlayAnimation(0, "idle");       // skip/jump/idle
    }

    void Hide()
    {
        if (rootCamera.gameObject.activeInHierarchy == false)
            return;

        rootCamera.gameObject.SetActive(false);
        preview.gameObject.SetActive(false);
        Global.UiCollisionManager.PopAllCamerasWithGameObject(this.gameObject);
    }

    public void OnClickClose()
    {
        Hide();
    }
}
