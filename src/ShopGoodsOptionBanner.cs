/*
 * Cycles a shop item's option banners (1+α or 1+1 event, sales period, limited count), showing one
 * at a time. Refresh adds each banner to bannerList or removes it according to the item, and Play
 * moves the cycle on to the next index. Update runs a three-step loop: hold for two seconds, tilt
 * the current banner to 90 degrees around X, then swap in the next banner and tilt it back to 0.
 * With one banner or none, Update does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShopGoodsOptionBanner : MonoBehaviour
{
	public GameObject plusEventBanner;
	public UILabel plusEventLabel;

	public GameObject salesPeriodBanner;
	public UILabel salesPeriodLabel;

	public GameObject limitCountBanner;
	public UILabel limitCountLabel;

	/// <summary>
	/// Active banners in the order they were added; len mirrors its Count, and the list is set to
	/// null when the last banner is removed.
	/// </summary>
	private List<GameObject> bannerList;
	private int len;
	private int idxCur;
	private int idxNext;
	private int step;
	private float elapse = 0;
	private float xDegree = 0;
	/// <summary>
	/// Tilt speed in degrees per second; at 200, each 90-degree half of a flip takes 0.45 s.
	/// </summary>
	private float velocity = 200;

	/// <summary>
	/// A new banner starts hidden until Play or the rotation shows it; adding a duplicate returns
	/// false and changes nothing.
	/// </summary>
	private bool Add(GameObject obj)
	{
		if (bannerList == null) {
			bannerList = new List<GameObject> ();
		}

		if (!bannerList.Contains (obj)) {
			bannerList.Add (obj);
			obj.SetActive (false);
			len = bannerList.Count;
			return true;
		}

		return false;
	}

	public void Play()
	{
		if (len == 0) {
			return;
		}

		// On the first call both indices are 0, so banner 0 is shown and banner 1 (or 0 again,
		// after wrapping) is readied at 90 degrees.
		idxCur = idxNext;
		++idxNext;
		if (!bannerList.Valid (idxNext)) {
			idxNext = 0;
		}

		GameObject objCur = bannerList [idxCur];
		objCur.SetActive (true);
		objCur.transform.localRotation = Quaternion.identity;

		// With a single banner, idxCur equals idxNext, so this skip keeps the shown banner from
		// being hidden again.
		if (idxCur != idxNext) {
			GameObject objNext = bannerList [idxNext];
			objNext.SetActive (false);
			objNext.transform.localRotation = Quaternion.Euler (90, 0, 0);
		}

		elapse = 0;
		xDegree = 0;
		step = 0;
	}

	/// <summary>
	/// Resets either index to 0 if it falls past the shorter list. With one banner left it makes
	/// that banner visible, because Update no longer rotates.
	/// </summary>
	private void Remove(GameObject obj)
	{
		if (bannerList == null) {
			return;
		}

		if (bannerList.Remove(obj)) {
			obj.SetActive (false);
			len = bannerList.Count;
			if (idxCur >= len) {
				idxCur = 0;
			}
			if (idxNext >= len) {
				idxNext = 0;
			}
			if (len == 0) {
				bannerList = null;
			} else if (len == 1) {
				bannerList [0].SetActive (true);
			}
		}
	}

	public void Refresh (ShopItemData goodsData, EVENT_TYPE eventType, string eventString)
	{

		// Items that are free now hide the whole banner strip.
		if (!goodsData.isFreeNow) {

			gameObject.SetActive (true);

			// 1+α 이벤트
			if (plusEventBanner != null) {
				bool enable = eventType == EVENT_TYPE.ONE_PLUS_ALPHA || eventType == EVENT_TYPE.ONE_PLUS_ONE;
			
				if (enable) {
					Add (plusEventBanner);
					plusEventLabel.text = eventString;
				} else {
					Remove (plusEventBanner);
				}
			}


			// 판매 기간
			ShopItemPeriod period = goodsData.salesPeriod;
			long remainTime = period.RemainingMilliSeconds;
			if (remainTime > 0) {
				Add (salesPeriodBanner);
				// Milliseconds are cut to whole seconds for the timer text; for example, 90500 ms
				// gives 90.
				salesPeriodLabel.text = string.Format (Localization.Get ("SHOP_01"), TimerManager.GetShortRemainTimeString ((int)(remainTime / 1000)));
			} else {
				Remove (salesPeriodBanner);
			}

			// 한정 판매
			if (goodsData.IslimitedGoods) {
				Add (limitCountBanner);
				limitCountLabel.text = string.Format (Localization.Get ("LIMITEDGOODS_COUNT"), goodsData.remainLimitedGoods);
			} else {
				Remove (limitCountBanner);
			}

		} else {
			gameObject.SetActive (false);
		}
	}

	public void Update()
	{
		if (len <= 1) {
			return;
		}

		switch (step) {
		case 0:
			elapse += Time.deltaTime;
			if (elapse >= 2.0f) {
				++step;
				elapse = 0;
				xDegree = 0;
			}
			break;
		case 1:
			xDegree += Time.deltaTime * velocity;
			if (xDegree >= 90) {
				// At 90 degrees the current banner is edge-on, so the swap happens unseen; the
				// next banner starts at 90 and unfolds back to 0 in step 2.
				bannerList [idxCur].SetActive (false);
				bannerList [idxNext].SetActive (true);
				bannerList [idxNext].transform.localRotation = Quaternion.Euler (90, 0, 0);
				++step;
				xDegree = 90;
			} else {
				bannerList [idxCur].transform.localRotation = Quaternion.Euler (xDegree, 0, 0);
			}
			break;
		case 2:
			xDegree -= Time.deltaTime * velocity;
			if (xDegree <= 0) {
				step = 0;
				idxCur = idxNext;
				++idxNext;
				if (!bannerList.Valid (idxNext)) {
					idxNext = 0;
				}
			} else {
				bannerList [idxNext].transform.localRotation = Quaternion.Euler (xDegree, 0, 0);
			}
			break;
		}
	}
}
