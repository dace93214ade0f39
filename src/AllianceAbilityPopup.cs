/*
 * Popup that compares the abilities of the alliance's current level with those of a chosen higher
 * level. Show fixes currentLevel and starts nextLevel one above it. The prev and next buttons step
 * nextLevel between currentLevel + 1 and Global.constant.AllianceMaxLevel. Every change calls
 * UpdateAbilityList, which refreshes the buttons and labels and rebuilds both scroll views from
 * AllianceLevelData.
 */
using UnityEngine;
using System.Collections.Generic;

public class AllianceAbilityPopup : PopupBase {

    public UIReuseScrollView currentScrollView = null;
    public UIReuseScrollView nextScrollView = null;

    public UIButton prevBtn = null;
    public UIButton nextBtn = null;

    public UILabel currentLevelLabel = null;
    public UILabel nextLevelLabel = null;

    private int currentLevel = 0;
    private int nextLevel = 0;

    public void Show( int currentLevel )
    {
        base.Show();

        this.currentLevel = currentLevel;
        this.nextLevel = currentLevel + 1;

        UpdateAbilityList();
    }

    public override void OnClickCancel()
    {
        base.Hide();
    }

    public void OnClickPrev()
    {
        // Stepping below currentLevel + 1 snaps back, so with currentLevel 5 nextLevel never drops
        // under 6.
        nextLevel--;

        if( currentLevel >= nextLevel )
        {
            nextLevel = currentLevel + 1;
        }

        UpdateAbilityList();
    }

    public void OnClickNext()
    {
        nextLevel++;

        // Stepping past the alliance maximum clamps nextLevel to AllianceMaxLevel.
        if( nextLevel > Global.constant.AllianceMaxLevel )
        {
            nextLevel = Global.constant.AllianceMaxLevel;
        }

        UpdateAbilityList();
    }

    void UpdateAbilityList()
    {
        // Each button shows only when there is room to move that way. At currentLevel 5 and
        // nextLevel 6 the prev button is hidden.
        prevBtn.gameObject.SetActive(nextLevel > currentLevel + 1);
        nextBtn.gameObject.SetActive(nextLevel < Global.constant.AllianceMaxLevel);

        currentLevelLabel.text = string.Format( Localization.Get("COMMON_LV"), currentLevel );

        // At the maximum level the right-hand label shows the max-level text instead of a number.
        if( nextLevel < Global.constant.AllianceMaxLevel )
        {
            nextLevelLabel.text = string.Format(Localization.Get("COMMON_LV"), nextLevel);
        }
        else
        {
            nextLevelLabel.text = Localization.Get("LB_MAX_LV");
        }

        InitAbilityList( currentLevel, currentScrollView );
        InitAbilityList( nextLevel, nextScrollView );
    }

    void InitAbilityList(int level, UIReuseScrollView scrollView )
    {
        // Clearing first means a level with no data or no abilities leaves the view empty instead
        // of showing the previous level's rows.
        scrollView.RemoveAll();

        AllianceLevelData allianceLevelData = AllianceLevelData.Get( level );
        if( null == allianceLevelData )
        {
            return;
        }

        List<AllianceAbilityData> list = allianceLevelData.abilityList;

        if( 0 == list.Count )
        {
            return;
        }

        scrollView.Init(
            list.Count,
            ( item, index ) =>
            {
                // Rows are filled only for indexes inside the list.
                if( list.Valid( index ) )
                {
                    AllianceAbilityListItem content = item.GetContent<AllianceAbilityListItem>();
                    content.SetData( list[index] );
                }
            }
            );
    }
}
