/*
 * Fills one villain siege chapter entry with its localized title, recommended level, cleared mark
 * and a row of textures taken from the chapter's stages. A click stores the stage id from the data
 * given to SetData and switches to the ChaoticReady scene, so SetData must run first.
 */
using UnityEngine;
using System.Collections.Generic;

public class VillanSiegeScrollItem : cUIScrollListBase
{

    public UILabel title;
    public UITexture[] icons;

   
    public UILabel recomLevel;
    public GameObject completed;

    StageData data_;
    public void SetData(StageData data)
    {
        data_ = data;

        // The chapter is padded to two digits, so chapter 3 reads the key VILLAINSIEGE_CHAPTER_03.
        title.text = Localization.Get(string.Format("VILLAINSIEGE_CHAPTER_{0:00}", data.chapter));

        recomLevel.text = data.recomLevel;

        System.Collections.Generic.List<StageData> stageList = new System.Collections.Generic.List<StageData>();
        Global.db.GetStageList(data.chapter, data.stageType, ref stageList, false);

        // texture group 으로 바꾸는 작업
        List<string> texGroups = new List<string>();
        foreach(StageData stageData in stageList)
        {
            string fileName = ImagePackManager.Instance.GetTextureFile(stageData);
            if (texGroups.Contains(fileName) == true)
                continue;
            texGroups.Add(fileName);
        }

        // 첫번째 배경은 메인 background
        // 나머지는 관문 segment
        string mainTexGroup = ImagePackManager.Instance.GetTextureFile(data);

        // The chapter counts as cleared once no villain siege plays remain for it.
        bool villainSiegeIsCleared = !Global.me.stagePlayInfo.RemainVillainSiegePlayCount(data.chapter);

        // 이미지 교체
        ImagePackManager.Instance.SetTexture(icons[0], mainTexGroup, villainSiegeIsCleared);

        int index = 1;
        // The main texture has already gone into icons[0], so the loop places only the other
        // groups, in first-seen order.
        texGroups.Remove(mainTexGroup);
        // Fills icons[1] onward, stopping at whichever runs out first. For example, with 4 icons
        // and 2 remaining groups, icons[1] and icons[2] are set and icons[3] is left as it was.
        for (; index < icons.Length && index < texGroups.Count + 1; ++index)
        {
            ImagePackManager.Instance.SetTexture(icons[index], texGroups[index - 1], villainSiegeIsCleared);
        }

        if(completed)
            completed.SetActive(villainSiegeIsCleared);
    }

    public void OnClick()
    {
        LevelPlayData.StageIndex = data_.stageId;
        Global.sceneMgr.SwitchScene(SCENE.ChaoticReady, false);
    }
}
