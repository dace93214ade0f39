/*
 * Service for the China iOS build. Reporting CN_IOS makes IsIOSCN true, and the class also changes
 * the game code, the Google Plus check and the info panel.
 */
using UnityEngine;

public class ServiceChinaIOS : Service
{

    public override TYPE GetType()
    {
        return TYPE.CN_IOS;
    }

    public override bool IsShopBonusString()
    {
        return false;
    }

    public override string GetGameCode()
    {
        return "ffightcn";
    }

    public override bool IsGooglePlusConnected()
    {
        return false;
    }

    public override void ConfigUIGameInfoPanel(ConfigUIGameInfoPanel panel)
    {
        base.ConfigUIGameInfoPanel(panel);
        panel.gl.SetActive(true);
        // This runs after the base call, so the suffix is added to the refreshed version text.
        panel.versionLabel.text += "c";
        panel.couponBtn.SetActive(false);
    }
}
