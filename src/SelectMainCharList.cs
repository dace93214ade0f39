/*
 * A scroll-list cell for one hero in the main-character picker. SetData shows the hero's texture
 * and tier mark, stores its id, and highlights the cell when that id matches the current main
 * hero; a click hands the stored id to the delegate.
 */
using UnityEngine;

public class SelectMainCharList : cUIScrollListBase
{
    public delegate void OnClickDelegate(int heroId);

    public UITexture heroIcon;
    public GameObject tier2;
    public GameObject selected;

    private OnClickDelegate onClick;
    private int heroId;

    public void SetData(HeroData heroData, OnClickDelegate onClick, int mainHeroId)
    {
        this.onClick = onClick;

        // A null hero blanks the cell and stores id 0, so the cell is highlighted only if
        // mainHeroId is also 0.
        if (heroData == null)
        {
            heroIcon.mainTexture = null;
            tier2.SetActive(false);
            heroId = 0;
        }
        else
        {
            CommonUtil.SetCharacterTexture(heroIcon, heroData);
            tier2.SetActive(heroData.IsNewTier);
            heroId = heroData.heroId;
        }

        Select((mainHeroId == heroId), UIReuseScrollView.SelectFrom.Init);
    }

    public void OnClick()
    {
        if (onClick != null)
            onClick(heroId);
    }

    public override void Select(bool on, UIReuseScrollView.SelectFrom from)
    {
        selected.SetActive(on);
    }
}
