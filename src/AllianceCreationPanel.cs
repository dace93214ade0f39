/*
 * Panel for founding an alliance. Show activates it, sets icon 1, takes the flag country from the
 * current language code, and shows the flag button only when multi-language is enabled.
 * OnClickCreateAlliance checks coins, an empty name and the ban-word result, in that order. It
 * then asks for confirmation and sends the create request with the name and the country code.
 */
using UnityEngine;

public class AllianceCreationPanel : MonoBehaviour
{
    public AllianceNationalFlagPopup nationalFlagPopup = null;
    public UIInput allianceName = null;
    public UITexture allianceIcon = null;
    public UISprite nationalFlag = null;
    public UIButton nationalFlagButton = null;
    public UILabel cost = null;

    private string countryCode = null;

    public void Show()
    {
        gameObject.SetActive(true);

        CommonUtil.SetExtendTexture(allianceIcon, AllianceInfo.GetIcon(1), AllianceInfo.GetIconAlpha());
        SetCountryCode(LocalizationModule.GetLanguageCode());

        nationalFlagButton.gameObject.SetActive(Global.service.IsMultiLanguageEnable());
    }

    /// <summary>
    /// This runs on every activation, so the cost label is refreshed from the constant each time
    /// the panel opens.
    /// </summary>
    void OnEnable()
    {
        // cost
        int cost = Global.constant.AllianceCreationCost;
        this.cost.text = CommonUtil.GetRequiredCoin(cost);
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }

    public void OnClickCreateAlliance()
    {
        int cost = Global.constant.AllianceCreationCost;
        // The coin check comes first, so a player short of coins gets the shop prompt even when
        // the name is empty.
        if (cost > Global.me.Coin)
        {
            Global.popup.ShowOkCancel(Localization.Get("SYS_NOTENOUGH_GOLD"), this.gameObject, "MoveToGoldShop");
            return;
        }

        if (string.IsNullOrEmpty(this.allianceName.value) == true)
        {
            Global.popup.ShowOk(Localization.Get("ALLIANCE_SYS_01"));
            return;
        }

        // A result of 0 passes. Any other result becomes part of the error text key, so result 4
        // shows "ALLIANCE_SYS_4".
        int validateResult = BanWordData.Instance.Validate( this.allianceName.value, 2, 14 );
        if( validateResult == 0 )
        {
            string msg = string.Format( Localization.Get( "ALLIANCE_SYS_03" ), this.allianceName.value );

            Global.popup.ShowOkCancel( msg ,
                delegate ( )
                {
                    // The request is sent only after the player confirms. It uses the name and
                    // countryCode as they are at that moment.
                    Global.packetTransfer.CreateAlliance( this.gameObject , this.allianceName.value , countryCode );

                    // 방어코드
                    this.allianceName.value = string.Empty;
                }
            );
        }
        else
        {
            string key = "ALLIANCE_SYS_" + validateResult;
            Global.popup.ShowOk( Localization.Get(key) );
        }
    }

    public void OnClickChangeNationalFlag()
    {
        this.nationalFlagPopup.Show(this.countryCode, this.gameObject);
    }

    /// <summary>
    /// Keeps the code used by the create request and updates the flag sprite to match it.
    /// </summary>
    public void SetCountryCode(string countryCode)
    {
        this.countryCode = countryCode;
        this.nationalFlag.spriteName = AllianceInfo.GetNationalFlagSprite(this.countryCode);
    }
}
