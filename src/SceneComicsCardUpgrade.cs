/*
 * Runs the screen for upgrading one comics card by coordinating two panels: an upgrade-info panel
 * with material slots and a list of candidate material cards. Both panels call back into this
 * scene, and it forwards each event to the other panel. The target card arrives through the static
 * TARGET_ITEM, which is consumed on Start or Show.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneComicsCardUpgrade : SceneBase<SceneComicsCardUpgrade>
{
    //===============================================================
    // constants
    //===============================================================
    public static MyItem TARGET_ITEM = null;

    //===============================================================
    // variables
    //===============================================================
    public PanelComicsCardUpgrade_UpgradeInfo    panelUpgradeInfo;
    public PanelComicsCardUpgrade_MaterialCardList panelMaterialCardList;

    //===============================================================
    // privates
    //===============================================================
    private bool   started = false;
    private MyItem targetItem;


    //===============================================================
    // overrides
    //===============================================================
    void Awake()
    {
        AddScene(SCENE.ComicsCardUpgrade);

        // Each panel gets this scene so it can report clicks and selections back to it.
        panelUpgradeInfo.SetParent(this);
        panelMaterialCardList.SetParent(this);
    }

    //-------------------------------------------------------
    void Start()
    {
        started = true;


        InitUI(TARGET_ITEM != null ? TARGET_ITEM : targetItem, true);
        TARGET_ITEM = null;

    }

    //-------------------------------------------------------
    public override void Show(bool isBack, object opt)
    {
        base.Show(isBack, opt);

        if (started)
        {
            // When the player comes back to this scene, the list keeps its scroll position. A
            // fresh entry resets it.
            InitUI(TARGET_ITEM != null ? TARGET_ITEM : targetItem, !isBack);
            TARGET_ITEM = null;
        }
    }

    public override void Hide(bool isBack)
    {
        base.Hide(isBack);
    }

    //===============================================================
    // interface
    //===============================================================
    public void OnMaterialCardList_Clicked(MyItem item, bool selected)
    {
        if(selected)
        {
            // A selection is accepted only if a material slot is free. Otherwise the click does
            // nothing.
            if (panelUpgradeInfo.IsExistEmptySlot)
                OnMaterialCardList_Selected(item);
        }
        else
            panelUpgradeInfo.OnMaterialCardList_Clicked(item, selected);
    }

    public void OnMaterialCardList_Selected(MyItem item)
    {
        // Both panels are updated, the list first and then the info panel, so the two stay in
        // sync.
        panelMaterialCardList.OnMaterialCardList_Selected(item);
        panelUpgradeInfo.OnMaterialCardList_Selected(item);
    }

    public void OnUpgradeInfo_Unselected(MyItem item)
    {
        panelMaterialCardList.OnUpgradeInfo_Unselected(item);
    }

    public List<MyItem> GetAutoSelectCandidateList(int count)
    {
        return panelMaterialCardList.GetAutoSelectCandidateList(count);
    }

    public void OnUpgradeInfo_Upgraded()
    {
        // Reloads both panels for the same target after an upgrade and scrolls the list back to
        // the start.
        InitUI(targetItem, true);
    }

    //===============================================================
    // functions
    //===============================================================
    private void InitUI(MyItem targetItem, bool resetScrollViewPosition)
    {
        this.targetItem = targetItem;

        panelMaterialCardList.Init(targetItem, resetScrollViewPosition);
        panelUpgradeInfo.SetData(targetItem);
    }
}
