/*
 * One monster slot in the stage info list. SetData shows the icon, level, affinity sprite and boss
 * mark, and InitData hides the slot. Pressing opens a tooltip, and releasing closes it through a
 * trigger added in Awake. UpdateLevelColor tints the level label by comparing the monster's level
 * with the highest hero level among the first three deck positions.
 */
using UnityEngine;

public class StageInfoMonsterSlot : MonoBehaviour
{
    public GameObject info;
    public GameObject boss;
    public UITexture icon;
    public UILabel levelLabel;
    public UISprite synastry;

    public Color[] LevelColors;

    /// <summary>
    /// Null means the slot is empty, and UpdateLevelColor then leaves the label as it is.
    /// </summary>
    MobData mobData = null;
    /// <summary>
    /// Width of the slot background, read in Awake and passed to the tooltip; 0 when there is no
    /// background sprite.
    /// </summary>
    int width = 0;
    int level = 0;

    public void SetData(MobData mobData, int level, MOB_TYPE mobType)
    {
        this.mobData = mobData;
        this.level = level;

        info.SetActive(true);
        // Only final bosses get the boss mark; middle bosses do not.
        boss.SetActive(mobType == MOB_TYPE.BossFinal);

        levelLabel.text = string.Format(Localization.Get("COMMON_LV"), level);
        CommonUtil.SetExtendTexture(icon, mobData.Icon, mobData.Icon_Alpha, false);
        synastry.spriteName = mobData.SynastrySmallSpriteName;
        UpdateLevelColor();
    }

    public void InitData()
    {
        mobData = null;
        info.SetActive(false);
    }

    public void OnPress()
    {
        // Presses on an empty slot open no tooltip.
        if (info.activeSelf)
        {
            Vector3 iconPos = this.gameObject.transform.position;
            Global.GetPrefab<MobInfoTooltip>().Show(mobData, iconPos.x, iconPos.y, width, 21.5f, 96);
        }
    }

    public void OnRelease()
    {
        if (info.activeSelf)
        {
            Global.GetPrefab<MobInfoTooltip>().Hide();
        }
    }

    private void Awake()
    {
        EventDelegate hidePress = new EventDelegate(this, "OnRelease");
        // The added trigger routes release events to OnRelease, so the tooltip closes when the
        // press ends.
        UIEventTrigger eventTrigger = this.gameObject.AddComponent<UIEventTrigger>();
        eventTrigger.onRelease.Add(hidePress);

        UISprite slotBG = gameObject.GetComponent<UISprite>();
        if (slotBG != null)
        {
            width = slotBG.width;
        }
    }

    public void UpdateLevelColor()
    {
        if (mobData == null)
        {
            return;
        }

        int maxHeroLevel = 0;
        // Checks deck positions 0 to 2 and skips empty ones; with no heroes the maximum stays 0.
        for (int i = 0; i < 3; ++i)
        {
            MyHeroInfo myHeroInfo = Global.me.GetCurrentDeckHero(i);
            if (myHeroInfo != null)
            {
                maxHeroLevel = Mathf.Max(myHeroInfo.Level, maxHeroLevel);
            }
        }

        // Score is the monster level minus the best hero level: 5 or more gives color 0, 3 to 4
        // gives 1, 2 gives 2, 0 to 1 gives 3, -1 gives 5 and -2 or less gives 4; for example,
        // monster 12 against hero 10 gives index 2.
        int score = this.level - maxHeroLevel;
        Color col = Color.white;

        if (score > 4)
        {
            // 레벨 차이 +5 이상
            col = GetLevelColor(0);
        }
        else if (score > 2)
        {
            col = GetLevelColor(1);
        }
        else if (score > 1)
        {
            col = GetLevelColor(2);
        }
        else if (score > -1)
        {
            col = GetLevelColor(3);
        }
        else if (score < -1)
        {
            col = GetLevelColor(4);
        }
        else
        {
            col = GetLevelColor(5);
        }
        levelLabel.color = col;
    }

    Color GetLevelColor(int index)
    {
        // An index past the configured colors falls back to white.
        if (LevelColors.Length <= index)
        {
            return Color.white;
        }
        return LevelColors[index];
    }
}
