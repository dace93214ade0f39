/// <summary>
/// Reads CSV rows of five integers into price records and adds each one to a BetterDictionary under
/// its grade. The column order is grade, upgrade gold, convert gold, unequip cash and upgrade
/// material count. Returns without change when the file fails to load.
/// </summary>
public class CardPriceData
{
    public int grade;
    public int upgradeGoldPrice;
    public int convertGoldPrice;
    public int unequipCashPrice;
    public int upgradeMaterialCount;

    public CardPriceData() { }

    public static void LoadCSV(string path, ref BetterDictionary<int, CardPriceData> table)
    {
        CSVReadValue r = new CSVReadValue();
        CSVLoader loader = new CSVLoader();
        int c;

        if (!loader.Load(ref r, path)) return;

        while (r.IsEOF() == false)
        {
            CardPriceData data = new CardPriceData();

            c = 0;
            data.grade = r.GetInt(c++);
            data.upgradeGoldPrice = r.GetInt(c++);
            data.convertGoldPrice = r.GetInt(c++);
            data.unequipCashPrice = r.GetInt(c++);
            data.upgradeMaterialCount = r.GetInt(c++);

            table.Add(data.grade, data);

            r.MoveNext();
        }
    }
}
