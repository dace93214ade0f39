/*
 * Keeps the raw JSON text of a goods purchase, together with the coin, cash and energy gains read
 * from Global.me when it is constructed.
 */
using JsonParser = LitJson.JsonMapper;
using JsonData = LitJson.JsonData;

public class BuyGoodsResult
{
    public BuyGoodsResult(string text)
    {
        this.json = text;
        this.addCoin    = Global.me.CoinGain;
        this.addCash    = Global.me.CashGain;
        this.addEnergy  = Global.me.EnergyGain;
    }

    public string   json;
    public int      addCoin;
    public int      addCash;
    public int      addEnergy;
}
