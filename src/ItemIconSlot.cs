/*
 * Equipment slot that holds one owned item, draws it through an ItemIcon, and can be shown empty
 * or locked. Lock and Init both clear the held item and reset the icon, and differ only in whether
 * the lock icon is shown.
 */
using UnityEngine;

public class ItemIconSlot : MonoBehaviour {
	public ItemIcon itemicon;
	public GameObject lockicon;
	MyItem myItem;
	
	//어느 아이템이라도 할당된 경우.
	public bool isSetting {
		get {
			return myItem != null ;
		}
	}

	//잠긴 슬롯이다
	public bool isLock {
		// Lock state is read from the lock icon's visibility, so it follows Lock, Init and Set.
		get {
			return lockicon.activeSelf;
		}
	}

	/// <summary>
	/// Returns the held item's isn, or 0 when the slot is empty.
	/// </summary>
	public long isn {
		get {
			if(myItem == null) {
				return 0;
			}
			return myItem.isn;
		}
	}
	
	public void Lock() {
		myItem = null;
		itemicon.Init();
		lockicon.SetActive (true);
	}
	
	public void Init() {
		myItem = null;
		itemicon.Init();
		lockicon.SetActive (false);
	}
	
	public void Set(MyItem item) {
		myItem = item;
		// Grade and enchant level come from the item, and no count is passed, so no count is
		// shown.
		itemicon.Init(item.Data.Icon, item.Data.Icon_Alpha, item.Data.grade, item.EnchantLv);
		lockicon.SetActive (false);
	}

}
