/*
 * Holds the costume-room filter and price-order state behind one button. Setting the filter also
 * rewrites the button label from localized text, Next cycles through the filters, and Sort flips
 * the price direction and its arrow. Init should run before use, since it sets the All filter and
 * ascending order and syncs the arrow sprite to match.
 */
using UnityEngine;

public class HeroCostumeRoomSortButton : MonoBehaviour {
	public GameObject showSortPriceOrderArrow;
	public UILabel costumeListButtonLabel;

	HeroCostumeSortList _heroCostumeSortList;
	public HeroCostumeSortList heroCostumeSortList {
		get { return _heroCostumeSortList;}
		set {
			_heroCostumeSortList = value;
			// Every assignment, even of the current value, rewrites the label; any value without
			// its own case shows the All text.
			switch(value){
			case HeroCostumeSortList.Available:
				costumeListButtonLabel.text = Localization.Get("COSTUME_SORT_AVAILABLE");
				break;
			case HeroCostumeSortList.UnAvailable:
				costumeListButtonLabel.text = Localization.Get("COSTUME_SORT_UNAVAILABLE");
				break;
			case HeroCostumeSortList.Sale:
				costumeListButtonLabel.text = Localization.Get("COSTUME_SORT_ONSALE");
				break;
			default:
				costumeListButtonLabel.text = Localization.Get("COSTUME_SORT_ALL");
				break;
			}
		}
	}
	public void Init() {
		heroCostumeSortList = HeroCostumeSortList.All;
		sortByPriceDesc = false;
		CommonUtil.SpriteFlipY(showSortPriceOrderArrow.transform, !sortByPriceDesc);
	}

	public void Next() {
		// Sale wraps back to All; every other value steps to the next enum member, so the cycle
		// follows the enum's declared order.
		if(heroCostumeSortList == HeroCostumeSortList.Sale) {
			heroCostumeSortList = HeroCostumeSortList.All;
		}
		else heroCostumeSortList += 1;
	}

	bool sortByPriceDesc = false;
	/// <summary>
	/// Only the Price type changes state; any other sort type is ignored, and the arrow is flipped
	/// whenever the order is ascending.
	/// </summary>
	public void Sort(HeroCostumeSortType _sortType){
		switch (_sortType) {
		case HeroCostumeSortType.Price:
			sortByPriceDesc = !sortByPriceDesc;
			CommonUtil.SpriteFlipY(showSortPriceOrderArrow.transform, !sortByPriceDesc);
			break;
		}
	}

	public HeroCostumeSortList GetSortType(){
		return heroCostumeSortList;
	}
	public bool IsSortByDesc(){
		return sortByPriceDesc;
	}
}
