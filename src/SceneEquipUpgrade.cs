using UnityEngine;
using LitJson;

/// <summary>
/// Upgrade screen of one piece of the preview hero's equipment (the hero info's slot, weapon first): a rank up for gold and
/// materials, ranks up for cash or to the top, and new draws of its random option.
/// </summary>
public class SceneEquipUpgrade : SceneBase<SceneEquipUpgrade>
{
	public EquipUpgradeCurrentItemInfo currentItemInfo;
	public EquipUpgradeRequiredInfo requiredInfo;

	int selectedIndex;

	void Awake()
	{
		AddScene(SCENE.EquipUpgrade);
	}

	public override void Show(bool isBack, object opt)
	{
		base.Show(isBack, opt);
		if (!isBack)
			selectedIndex = 0;
		Refresh();
	}

	/// <summary>
	/// Sent by the hero info's equipment slot once this scene is current: the slot index of MyHeroInfo to work on.
	/// </summary>
	public void SelectIndex(int index)
	{
		selectedIndex = index;
		Refresh();
	}

	MyHeroInfo Hero
	{
		get { return Global.me.GetHero(LobbyPreviewManager.PreviewHeroId); }
	}

	/// <summary>
	/// The hero's own equipment record: the option popups change its option in place.
	/// </summary>
	EquipmentInfo Equip
	{
		get
		{
			MyHeroInfo hero = Hero;
			return (hero != null) ? hero.GetEquipmentForWearWithEquipSlot(selectedIndex) : null;
		}
	}

	EquipmentData NextRankData
	{
		get
		{
			EquipmentInfo equip = Equip;
			return (equip != null) ? Global.db.GetNextRankEquipmentData(equip.ItemId) : null;
		}
	}

	void Refresh()
	{
		EquipmentInfo equip = Equip;
		EquipmentData data = (equip != null) ? equip.GetEquipmentData() : null;
		if (data == null)
			return;

		EquipmentData next = NextRankData;
		ItemData nextItemData = (next != null) ? Global.db.GetItemData(next.equipItemId) : null;

		currentItemInfo.Init(data, equip, equip.Data, nextItemData, Hero);
		requiredInfo.Init(next, equip.Data, nextItemData, next != null, equip.UpgradePoint);
	}

	public void OnClickUpgrade()
	{
		EquipmentData next = NextRankData;
		if (next == null)
			return;

		if (next.equipLevel > Hero.Level)
		{
			Global.popup.ShowOk(string.Format(Localization.Get("HERO_INFO_EQUIPRANKUP_REQUIRE_LEVEL"), Hero.Level, next.equipLevel));
			return;
		}

		if (next.rankUpPrice > Global.me.Coin)
		{
			Global.popup.ShowOkCancel(Localization.Get("SYS_NOTENOUGH_GOLD"), Global.Root, "MoveToGoldShop");
			return;
		}

		if (!next.HasMaterials())
		{
			Global.popup.ShowOk(Localization.Get("SYS_ITEM_LACK"));
			return;
		}

		Global.packetTransfer.EquipUpgrade(gameObject, Hero.HeroGroupId, next);
	}

	/// <summary>
	/// The popup shows the rank the player's cash reaches and asks for it.
	/// </summary>
	public void OnClickCashUpgrade()
	{
		EquipmentInfo equip = Equip;
		EquipmentData data = (equip != null) ? equip.GetEquipmentData() : null;
		if (data == null || NextRankData == null)
			return;

		Global.GetPrefab<EquipCashUpgradeConfirmPopup>().Show(gameObject, Hero.HeroGroupId, data);
	}

	/// <summary>
	/// The popup shows the rank the gold and materials reach; its OK asks the server for all of them.
	/// </summary>
	public void OnClickMaxUpgrade()
	{
		EquipmentData next = NextRankData;
		if (next == null)
			return;

		int heroGroupId = Hero.HeroGroupId;
		Global.GetPrefab<EquipMaxUpgradeConfirmPopup>().Show(next, delegate ()
		{
			Global.packetTransfer.EquipMaxUpgrade(gameObject, heroGroupId, next.equipType, false);
		});
	}

	public void OnClickChangeOption()
	{
		EquipmentInfo equip = Equip;
		if (equip == null)
			return;

		Global.GetPrefab<EquipChangeRandomOption>().Show(equip, OnOptionChanged);
	}

	/// <summary>
	/// The answer of every upgrade: "equip" (the equipment as it is now), "updateItemList" (the materials left); the gold and
	/// cash came with its "ugi".
	/// </summary>
	public void OnEquipUpgradeOk(EquipUpgradeResponse response)
	{
		MyHeroInfo hero = Hero;
		EquipmentInfo equip = Equip;
		if (equip == null)
			return;

		EquipmentInfo oldInfo = equip.Copy(true);
		EquipmentInfo resultInfo = null;
		JsonReader reader = new JsonReader(response.json);
		while (reader.Read())
		{
			if (JsonUtil.IsPropertyName(reader, "equip"))
			{
				resultInfo = new EquipmentInfo();
				while (reader.Read() && reader.Token != JsonToken.ObjectEnd)
				{
					if (reader.Token == JsonToken.PropertyName)
						resultInfo.LoadJson(reader);
				}
			}
			else if (JsonUtil.IsPropertyName(reader, "updateItemList"))
			{
				Global.me.inventory.AddJson(reader, ref response.materialList);
			}
		}

		if (resultInfo == null)
			return;

		hero.SetEquipmentInfo(selectedIndex, resultInfo);

		EquipmentData oldData = oldInfo.GetEquipmentData();
		EquipmentData resultData = resultInfo.GetEquipmentData();
		Global.nmlog.EquipUpgrade(oldData, resultData, response.materialList, 0, resultInfo.UpgradePoint, 0);

		EquipUpgradeResult popup = Global.GetPrefab<EquipUpgradeResult>();
		popup.Hide();
		popup.ShowUpgraded(0, 0f, oldInfo, resultInfo, OnResultClosed, response.useCash, response.autoUpgrade, resultData.equipRank - oldData.equipRank);

		Refresh();
	}

	void OnOptionChanged(EquipChangeRandomOption sender, Ability changedAbility, EquipOptionChangeResult result)
	{
		EquipUpgradeResult popup = Global.GetPrefab<EquipUpgradeResult>();
		popup.Hide();
		popup.ShowOptionChanged(sender.EquipInfo, changedAbility, OnResultClosed, false, result);

		Refresh();
	}

	/// <summary>
	/// The result's enhance button asks for the next rank the same way.
	/// </summary>
	void OnResultClosed(EquipUpgradeResult sender, bool retry)
	{
		if (retry)
			OnClickUpgrade();
	}
}
