/*
 * A costume room list entry showing a hero portrait, greyed when no hero of its group is owned.
 * Clicking asks the costume room to move its camera to this entry's index, and selection fades the
 * portrait and sprite over 0.2 seconds.
 */
using UnityEngine;

public class HeroCostumeListItem : cUIScrollListBase
{
    public UITexture characterTexture;

    SceneHeroCostumeRoom costumeRoom;
    int heroId;
    int index;

    public void SetData(HeroData heroData, int _index, SceneHeroCostumeRoom _costumeRoom)
    {
        costumeRoom = _costumeRoom;
        index = _index;
        heroId = heroData.heroId;

        int heroGroupId = HeroData.ComputeHeroGroupId(heroId);
        HeroList.Desc desc = Global.heroList.GetHeroDesc(heroGroupId, false);
        // A missing description counts as not owned.
        bool grayScale = desc == null || !desc.Own;

        CommonUtil.SetCharacterTexture(characterTexture, heroData, grayScale);
    }

    void OnClick()
    {
        costumeRoom.MoveCameraToSelectedIndex(index);
    }

    public override void Select(bool on, UIReuseScrollView.SelectFrom from)
    {
        if (characterTexture != null) 
            TweenColor.Begin(characterTexture.gameObject, 0.2f, on ? Color.white : Color.grey);
        
        UISprite sprite = gameObject.GetComponentInChildren<UISprite>();
        if (sprite != null) 
            TweenColor.Begin(sprite.gameObject, 0.2f, on ? Color.white : Color.grey);
    }
}
