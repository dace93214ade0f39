/*
 * Shows one hero as a selectable entry in a reset list, with its texture, level, name and an
 * optional new-tier marker. The owning list passes a delegate in SetData, and each click asks it
 * whether the selection may flip before swapping the select and deselect images. Awake caches the
 * UISprite on ui, so ToggleButtonImage, which SetData calls, depends on Awake having run.
 */
using UnityEngine;

public class VillainSiegeHeroResetListItem : MonoBehaviour
{


    public UITexture    texture;
    public UILabel      lbLevel;
    public UILabel      lbName;

    public GameObject   select;
    public GameObject   deselect;

    //이미지 on/off
    public GameObject ui;

    public GameObject newTier; 

    private UISprite panel;

    [HideInInspector]
    public MyHeroInfo heroInfo;

    public delegate bool CheckItemCountDelegate(bool increase);
    CheckItemCountDelegate checkItemCount;

    /// <summary>
    /// Shows the entry and always starts it with the select image on.
    /// </summary>
    public void SetData(MyHeroInfo info, CheckItemCountDelegate checkItemCount)
    {
        ui.SetActive(true);

        heroInfo = info;
        lbLevel.text = string.Format("{0} / {1}", info.Level, info.LevelMax);
        
        this.checkItemCount = checkItemCount;
        CommonUtil.SetCharacterTexture(texture, info.Data, true);
        lbName.text = info.Name;

        if (newTier != null)
        {
            newTier.SetActive(heroInfo.Data.IsNewTier);
        }

        ToggleButtonImage(true);
    }  

    public void InitData()
    {
        ui.SetActive(false);
    }

    public void OnClickSelect()
    {
        //선택 이미지 끌때 Limit 넘 는지 체크 + colooseumHeroResetListMain에서 처리
        bool isSelect = select.activeSelf;

        // The delegate receives whether select is currently showing, and the images flip only when
        // it returns true.
        if (checkItemCount(isSelect))
		{
            ToggleButtonImage(!isSelect);
		}
    }
    /// <summary>
    /// select가 파란색 이미지
    /// deselect가 흐린색 이미지
    /// (초기화 시 select가 켜져있어야함)
    /// </summary>
    public bool IsSelected()
    {
        // Reports the deselect object's state, which ToggleButtonImage always sets to the opposite
        // of select.
        return deselect.gameObject.activeSelf;
    }

    void ToggleButtonImage(bool on)
    {
        select.SetActive(on);
        deselect.SetActive(!on);
        
        // Each state swaps the background sprite name on the cached panel.
        if (select.activeSelf)
        {
            panel.spriteName = "nWindow_innerbox";
        }
        else
        {
            panel.spriteName = "nWindow_innerbox_select";
        }
    }
    
    void Awake()
    { 
        panel = ui.GetComponent<UISprite>();
        
    }


 }
