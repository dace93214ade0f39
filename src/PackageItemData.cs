/*
 * Models a package as an id plus its list of rewards, built from CSV rows, and checks it against
 * the player's owned costumes and the shop table. Costume rewards the player already owns are
 * treated as excluded. IsExcludeItem decides this, GetExcludePrice gives the shop price to
 * subtract for such a reward, and GetPackageCount counts how many rewards remain buyable.
 */
using UnityEngine;
using System.Collections.Generic;

public class PackageItemData
{
    public int id;
	public int order;
    public List<RewardData> list = new List<RewardData>();

	// 이미 가진 컬렉트 아이템이 있는 패키지인지 확인.
	public bool IsInclude(REWARD_TYPE type, int value)
	{
		for (int i = 0; i < list.Count; i++)
		{
			RewardData rd = list[i];

			if (rd.type == type && rd.value == value)
			{
				return true;
			}
		}

		return false;
	}

    /// <summary>
    /// Each CSV row is one reward, in column order id, order, type, value, qty. Rows sharing an id
    /// are appended to the same package, which is created the first time its id appears. A failed
    /// load leaves the table unchanged.
    /// </summary>
    public static void LoadCSV(string path, ref Dictionary<int, PackageItemData> table)
    {
        CSVReadValue readValue = new CSVReadValue();
        CSVLoader	loader = new CSVLoader();
        if (!loader.Load(ref readValue, path))
        {
            return;
        }

        while (!readValue.IsEOF())
        {
            int itr = 0;
            int id = readValue.GetInt(itr);
            if (!table.ContainsKey(id))
            {
                PackageItemData data = new PackageItemData();
                data.id = id;
                table.Add(id, data);
            }

            RewardData rewardData = new RewardData();

            rewardData.order = readValue.GetInt(++itr);
            rewardData.type = (REWARD_TYPE)readValue.GetInt(++itr);
            rewardData.value = readValue.GetInt(++itr);
            rewardData.qty = readValue.GetInt(++itr);

			table[id].list.Add(rewardData);

            readValue.MoveNext();
        }
    }

	// 결제 대상에서 제외되는 패키지 아이템.
	public static bool IsExcludeItem(RewardData reward)
	{
		if (reward.type == REWARD_TYPE.COSTUME)
			return Global.me.myCostume.HasCostume(reward.value);

		return false;
	}

	// 패키지 구매할 때 제외되는 상품이 있을때 차감될 캐시.
	public static int GetExcludePrice(RewardData reward)
	{
		// Returns the costume's shop price only when the costume is already owned and a shop item
		// for it exists. Every other case yields 0.
		if (reward.type == REWARD_TYPE.COSTUME && IsExcludeItem(reward))
		{
			ShopItemData itemData = ShopItemData.GetShopItemDataWithCostumeId(reward.value);
			if (itemData != null)
			{
				return itemData.price;
			}
		}

		return 0;
	}

	// 패키지 구매 가능상품 갯수, 이미 가졌을 수 없는 상품 제외된 갯수.
	public static void GetPackageCount(int id, out int count, out int buyablecount)
	{
		count = 0;
		buyablecount = 0;
		PackageItemData itemData = Global.db.GetPackageItemData(id);
		if (itemData == null)
		{
			return;
		}

		// Example: a package of three rewards, one of them an owned costume, gives count 3 and
		// buyablecount 2.
		count = itemData.list.Count;
		foreach (RewardData rd in itemData.list)
		{
			if (!IsExcludeItem(rd))
			{
				buyablecount++;
			}
		}
	}

	public ShopItemData GetShopItemData()
	{
		return ShopItemData.GetShopItemDataWithGoodsValue(id);
	}

	public bool IsDisableShopItem()
	{
		ShopItemData data = GetShopItemData();
		if (data == null || data.disable == true)
			return true;

		return false;
	}

	public bool HasAllCostume()
	{
		for (int i = 0; i < list.Count; ++i)
		{
			RewardData data = list[i];
			// Non-costume rewards are skipped, so a package with no costumes returns true.
			if (data.type == REWARD_TYPE.COSTUME)
			{
				if (!Global.me.myCostume.HasCostume(data.value))
				{
					return false;
				}
			}
		}

		return true;
	}

	public int GetPackageQtyInList(int order)
	{
		for (int i = 0; i < list.Count; ++i)
		{
			// Returns the qty of the first reward with this order, or 0 when none matches.
			if (list[i].order == order)
			{
				return list[i].qty;
			}
		}

		return 0;
	}
}
