/*
 * Shows the icon for a shop item or bundle in one of four displays: a single slot, a two-slot
 * group, a three-slot group, or a plain icon texture loaded from an asset bundle. Each Set call
 * first hides every display and then turns one on. Items with a shop icon table entry pick a group
 * by that entry's totalCount, and hero-map goods use the single slot with a ShopIconData texture.
 * Anything else loads its textures asynchronously into the plain icon. For the two list groups,
 * only the first entry's parent object is switched on or off.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShopGoodsIcon : MonoBehaviour
{
	public UITexture icon;

	public ShopBioMetricsObject bioMetrics = null;
	public List< ShopBioMetricsObject > bioMetrics2 = new List< ShopBioMetricsObject >();
	public List< ShopBioMetricsObject > bioMetrics3 = new List< ShopBioMetricsObject >();

	/// <summary>
	/// Hiding every display first keeps a reused icon from still showing the group left over from
	/// its previous item.
	/// </summary>
	public void Set (ShopItemData goodsData, bool isGrey = false)
	{
		if (bioMetrics != null) {
			if (bioMetrics.icon != null) {
				bioMetrics.icon.transform.parent.gameObject.SetActive(false);
			}
		} 

		if (bioMetrics2.Count > 0) {
			if (bioMetrics2[0].icon != null) {
				bioMetrics2[0].icon.transform.parent.gameObject.SetActive(false);
			}
		} 

		if (bioMetrics3.Count > 0) {
			if (bioMetrics3[0].icon != null) {
				bioMetrics3[0].icon.transform.parent.gameObject.SetActive(false);
			}
		} 

		if (icon != null) {
			icon.gameObject.SetActive (false);
		}

		// The icon table entry is checked before the hero-map test, so a hero-map item that has an
		// entry still goes through UpdateBioMetricsUI.
		if (Global.db.shopIconTable.ContainsKey (goodsData.id)) {
			ShopIconData iconData = (ShopIconData)Global.db.shopIconTable [goodsData.id];
			UpdateBioMetricsUI (goodsData, iconData, isGrey);
		} 
		else if (goodsData.goods.IsHeroMap ()) {
			if (bioMetrics != null) {
				if (bioMetrics.icon != null) {
					bioMetrics.icon.transform.parent.gameObject.SetActive(true);
					CommonUtil.SetExtendTexture (bioMetrics.icon, ShopIconData.GetTexture (goodsData.icon), ShopIconData.GetAlphaTexture (goodsData.icon), isGrey);
				}
			} 
		} else {
			// The callback runs once the bundle is available, so the plain icon stays hidden until
			// both textures are loaded; goodsData and isGrey are captured by the closure.
			Global.assetBundleMgr.LoadFromCacheOrDownload (goodsData.icon, gameObject,
				delegate (IAssetLoader loader)
				{
					Texture texture = loader.Load (goodsData.texPath, typeof(Texture)) as Texture;
					Texture alphaTexture = loader.Load (goodsData.alphaTexPath, typeof(Texture)) as Texture;
					icon.gameObject.SetActive (true);
					CommonUtil.SetExtendTexture (icon, texture, alphaTexture, isGrey);
				});
		}
	}

	/// <summary>
	/// Uses the bundle's own icon unless its first item is hero-map goods and the single slot
	/// exists; in that case the item's ShopIconData texture fills the single slot instead.
	/// </summary>
	public void Set (ShopBundleData bundleData, bool isGrey = false)
	{
		if (bioMetrics != null) {
			if (bioMetrics.icon != null) {
				bioMetrics.icon.transform.parent.gameObject.SetActive(false);
			}
		} 

		if (bioMetrics2.Count > 0) {
			if (bioMetrics2[0].icon != null) {
				bioMetrics2[0].icon.transform.parent.gameObject.SetActive(false);
			}
		} 

		if (bioMetrics3.Count > 0) {
			if (bioMetrics3[0].icon != null) {
				bioMetrics3[0].icon.transform.parent.gameObject.SetActive(false);
			}
		} 

		icon.gameObject.SetActive (false);

		ShopItemData heroData = null;
		// When Valid(0) fails, heroData stays null and the bundle's own icon is loaded.
		if (bundleData.items.Valid (0)) {
			heroData = bundleData.items [0];
		}

		if (heroData != null && heroData.goods.IsHeroMap () && bioMetrics != null && bioMetrics.icon != null) {
			bioMetrics.icon.transform.parent.gameObject.SetActive(true);
			CommonUtil.SetExtendTexture (bioMetrics.icon, ShopIconData.GetTexture (heroData.icon), ShopIconData.GetAlphaTexture (heroData.icon), isGrey);
		} 
		else {
			Global.assetBundleMgr.LoadFromCacheOrDownload (bundleData.icon, gameObject,
				delegate (IAssetLoader loader)
				{
					Texture texture = loader.Load (bundleData.texPath, typeof(Texture)) as Texture;
					Texture alphaTexture = loader.Load (bundleData.alphaTexPath, typeof(Texture)) as Texture;
					icon.gameObject.SetActive (true);
					CommonUtil.SetExtendTexture (icon, texture, alphaTexture, isGrey);
				});
		}
	}

	/// <summary>
	/// Shows only the group whose size equals iconData.totalCount and fills its textures by slot
	/// index. For 2 or 3 it also sets each label from the package looked up by goodsData.goodsVal.
	/// A totalCount outside 1 to 3 leaves every group hidden and sets nothing.
	/// </summary>
	private void UpdateBioMetricsUI (ShopItemData goodsData, ShopIconData iconData, bool isGrey)
	{
		if (iconData == null) {
			return;
		}

		int count = iconData.totalCount;
		if (bioMetrics != null) {
			if (bioMetrics.icon != null) {
				bioMetrics.icon.transform.parent.gameObject.SetActive(count == 1);
			}
		} 

		if (bioMetrics2.Count > 0) {
			if (bioMetrics2[0].icon != null) {
				bioMetrics2[0].icon.transform.parent.gameObject.SetActive(count == 2);
			}
		} 

		if (bioMetrics3.Count > 0) {
			if (bioMetrics3[0].icon != null) {
				bioMetrics3[0].icon.transform.parent.gameObject.SetActive(count == 3);
			}
		} 

		switch(count)
		{
		case 1:

			if (bioMetrics != null) {
				if (bioMetrics.icon != null) {
					CommonUtil.SetExtendTexture (bioMetrics.icon, iconData.GetTexture (0), iconData.GetAlphaTexture (0), isGrey);
				}
			} 

			break;
		case 2:

			int packageId = goodsData.goodsVal;
			for (int i = 0; i < bioMetrics2.Count; i++) {
				if (bioMetrics2 [i].icon != null) {
					CommonUtil.SetExtendTexture (bioMetrics2 [i].icon, iconData.GetTexture (i), iconData.GetAlphaTexture (i), isGrey);

					PackageItemData packageItem = Global.db.GetPackageItemData (packageId);
					if (packageItem != null) {
						// Slot i shows quantity type i + 1; for example, the second slot (i = 1)
						// shows GetPackageQtyInList(2).
						int qtyType = i + 1;
						int count2 = packageItem.GetPackageQtyInList (qtyType);
						if (bioMetrics2 [i].lbCount != null) {
							bioMetrics2 [i].lbCount.text = count2.ToString ();
						}
					}
				}
			}
			break;

		case 3:

			int packageId2 = goodsData.goodsVal;
			// Same as the two-slot case, run over bioMetrics3, with quantity types counting from
			// 1.
			for (int i = 0; i < bioMetrics3.Count; i++) {
				if (bioMetrics3 [i].icon != null) {
					CommonUtil.SetExtendTexture (bioMetrics3 [i].icon, iconData.GetTexture (i), iconData.GetAlphaTexture (i), isGrey);

					PackageItemData packageItem = Global.db.GetPackageItemData (packageId2);
					if (packageItem != null) {
						int qtyType = i + 1;
						int count2 = packageItem.GetPackageQtyInList (qtyType);
						if (bioMetrics3 [i].lbCount != null) {
							bioMetrics3 [i].lbCount.text = count2.ToString ();
						}
					}
				}
			}
			break;
		}
	}
}
