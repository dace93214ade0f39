/*
 * Shows one event stage entry with background, title and localized difficulty. Its button is
 * enabled only when the stage is opened. Both the enter button and a row click forward this item
 * to sceneGo via SendMessage.
 */
using UnityEngine;

public class EventStageListItem : cUIScrollListBase
{
    public GameObject sceneGo;

    public UITexture bg;
    public UILabel title;
    public UILabel difficulty;
    public UIButton btnEnter;

    StageData data_;

    public StageData Data
    {
        get { return data_; }
    }

    public void Clear()
    {
        bg.mainTexture = null;
        title.text = string.Empty;
        difficulty.text = string.Empty;

        data_ = null;
    }

    public void SetData(StageData data, GameObject sceneGo)
    {
        // Clearing first keeps no text or texture from a previously shown stage when the item is
        // reused.
        Clear();

        data_ = data;
        this.sceneGo = sceneGo;

        // packageData값. 없는 게 정상.
        ImagePackManager.Instance.SetTexture(bg, data);

        title.text = data.Name;
        // The difficulty key is built from the stage step; for example, step 2 looks up
        // "EVENTSTAGE_DIFFICULTY_2".
        difficulty.text = Localization.Get(string.Format("EVENTSTAGE_DIFFICULTY_{0}", data.step));

        btnEnter.isEnabled = Global.me.stagePlayInfo.IsStageOpened(data_.stageId);
    }

    public void OnClickEnter()
    {
        if(sceneGo != null)
        {
            sceneGo.SendMessage("OnClickEnter_EventStageListItem", this);
        }
    }

    public void OnClick()
    {
        OnClickEnter();
    }
}
