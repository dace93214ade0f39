/*
 * Lets the player pick one of two camps in the current influence war. Each camp button asks for
 * confirmation, or offers the other camp when that one is locked, and a confirmed choice is sent
 * through packetTransfer with this gameObject. A JSON reply is loaded back into
 * Global.me.influenceWar. The error path handles expiry and camp locks before the popup closes.
 */
using UnityEngine;

public class InfluenceWarSelectPopup : AbstractPopupUI<InfluenceWarSelectPopup>
{
    public UILabel titleLabel;
    public InfluenceWarPreview preview;
    public UILabel stateLabel;
    public UITexture backgroundTexture;
    public Tooltip tooltip;

    /// <summary>
    /// Kept because the failure handler receives only an error code and must still know which camp
    /// was requested.
    /// </summary>
    private InfluenceWar.Camp selectCamp_;

    InfluenceWar influenceWar { get { return Global.me.influenceWar; } }

    public static void Show(OnCloseDelegate d)
    {
        instance.SetOnCloseDelegate(d);
        instance.Show_();
    }

    public void Show_()
    {
        OnShow();
    }

    void Start()
    {
        // When table data is missing, the title, tooltip and background are left as they are.
        var data = Global.db.GetInfluenceWar(influenceWar.id);
        if (data != null)
        {
            titleLabel.text = Localization.Get(data.selectText);
            tooltip.SetData(Localization.Get(data.selectTooltip));
        }

        if (influenceWar.data != null)
        {
            CommonUtil.SetTexture(backgroundTexture, influenceWar.data.selectBackgroud);
        }
    }

    public void OnClickYesCamps()
    {
        if (influenceWar.lockYesCamp)
        {
            // The YES camp is locked, so the confirmation offered leads to the NO camp instead.
            Global.popup.ShowOkCancel(Localization.Get("FACTION_SELECT_LOCK_01"), SelectNoCamp, null);
        }
        else
        {
            Global.popup.ShowOkCancel(Localization.Get("FACTION_SELECT_CHECK_01"), SelectYesCamp, null);
        }
    }

    public void OnClickNoCamps()
    {
        if (influenceWar.lockNoCamp)
        {
            // Mirror of the YES case: a locked NO camp offers YES instead.
            Global.popup.ShowOkCancel(Localization.Get("FACTION_SELECT_LOCK_02"), SelectYesCamp, null);
        }
        else
        {
            Global.popup.ShowOkCancel(Localization.Get("FACTION_SELECT_CHECK_02"), SelectNoCamp, null);
        }
    }

    void SelectYesCamp()
    {
        Select(InfluenceWar.Camp.YES);
    }

    void SelectNoCamp()
    {
        Select(InfluenceWar.Camp.NO);
    }

    void Select(InfluenceWar.Camp camp)
    {
        selectCamp_ = camp;
        Global.packetTransfer.InfluenceWarChoice(gameObject, influenceWar.eventId, (int)camp);
    }

    void InfluenceWarChoiceOk(string result)
    {
        var reader = new LitJson.JsonReader(result);
        while (reader.Read())
        {
            if (!JsonUtil.IsPropertyToken(reader))
            {
                continue;
            }

            var propertyName = JsonUtil.GetPropertyName(reader);
            if (propertyName.Equals("facAllInfo"))
            {
                // Only the facAllInfo property is loaded; every other property in the reply is
                // skipped.
                Global.me.influenceWar.Load(reader, false);
            }
        }

        // Runs after loading, so OnSelected reads isYesCamp as it stands once the reply is
        // applied.
        OnSelected();
    }

    void InfluenceWarChoiceFail(string errorCode)
    {
        var error = WWWResult.GetErrorCode(errorCode);
        switch (error)
        {
            // These three codes share one message, after which the war is expired and the popup
            // closes.
            case 1070001:
            case 1070003:
            case 1070004:
                Global.popup.ShowOk(Localization.Get("LB_ERR_E1070003"), OnExpire);
                break;
            case 1070006:
                // The requested camp is now locked, so the flags are set to match, the other camp
                // is offered, and the preview is redrawn with the new lock state.
                if (selectCamp_ == InfluenceWar.Camp.YES)
                {
                    influenceWar.lockYesCamp = true;
                    influenceWar.lockNoCamp = false;
                    Global.popup.ShowOkCancel(Localization.Get("FACTION_SELECT_LOCK_01"), SelectNoCamp, null);
                }
                else
                {
                    influenceWar.lockYesCamp = false;
                    influenceWar.lockNoCamp = true;
                    Global.popup.ShowOkCancel(Localization.Get("FACTION_SELECT_LOCK_02"), SelectYesCamp, null);
                }
                preview.UpdateUI();
                break;
            default:
                // Any other code goes to the generic error display.
                PacketErrorcode.Show(errorCode, gameObject);
                break;
        }
    }

    void OnExpire()
    {
        influenceWar.Expire();
        OnClose();
    }
    void OnSelected()
    {
        Global.popup.ShowOk(Localization.Get(influenceWar.isYesCamp ? "FACTION_SELECT_FINISH_01" : "FACTION_SELECT_FINISH_02"), OnClose);
    }

    public void OnClickExit()
    {
        Global.popup.ShowOk(Localization.Get("FACTION_SELECT_NEXT"), OnClose);
    }
}
