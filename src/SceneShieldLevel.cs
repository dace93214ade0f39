/*
 * Shows the player's shield level screen: nickname, profile image, level, experience bar and a
 * fixed set of skill tree slots. Start fills the profile and slots once, and OnEnable refreshes
 * the level and experience every time the object is enabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneShieldLevel : SceneBase<SceneShieldLevel>
{
    public UITexture myProfile;
    public UILabel levelLabel;
    public UILabel nickLabel;
    public UIProgressBar expProgressBar;
    public SkillTreeItem[] skillTreeItem;
    public UILabel effCountLabel;
    public UISprite nextPageSprite;

    public ShieldLevelChangeSkillPanel changePanel;
    public ShieldLevelLearnSkillPanel learnPanel;
    public GameObject learnParticle;

    List<ShieldSkillTreeData> curlist;

    void Awake()
    {
        AddScene(SCENE.ShieldLab);
    }

    /// <summary>
    /// Every slot is initialised: slots beyond the database list get null. For example, 5 slots and
    /// 3 entries leave slots 3 and 4 empty.
    /// </summary>
    void InitSkillTreeList()
    {
        curlist = Global.db.GetShieldSkillTreeDataList();
        for (int i = 0; i < skillTreeItem.Length; ++i)
        {
            if (curlist.Count > i)
            {
                skillTreeItem[i].Init(this, curlist[i]);
            }
            else
            {
                skillTreeItem[i].Init(this, null);
            }
        }
    }

    // Use this for initialization
    void Start()
    {
        if (nickLabel)
        {
            nickLabel.text = Global.me.nick;
        }

        if (myProfile)
        {
            SingletonMono_DestoryType<ImageCacheLoader>.Instance.LoadImage(Global.me.friendData.pictureUrl, myProfile, userId: Global.me.userId);
        }

        InitSkillTreeList();

        UpdateSkillInfo();
    }

    void OnEnable()
    {
        if (levelLabel)
        {
            levelLabel.text = string.Format(Localization.Get("COMMON_LV"), Global.me.ShieldLevel);
        }

        if (expProgressBar)
        {
            ShieldLevelData levelData = Global.db.GetShieldLevelData(Global.me.ShieldLevel);
            // Missing level data logs an error and returns early, so learnParticle is not
            // deactivated in that case.
            if (levelData == null)
            {
                Debug.LogError("shieldLevelData is null", LogFilter.SYSTEM);
                return;
            }

            // Both values are cast to float before dividing. For example, 30 of 120 exp gives
            // 0.25.
            expProgressBar.value = (float)Global.me.ShieldExp / (float)levelData.exp;
        }

        learnParticle.SetActive(false);
    }

    public void OnClickSkillButton(int treeId, int skillId, int tick, Vector3 pos)
    {
    }

    public void UpdateSkillInfo(bool learnEffect = false)
    {
    }
}
