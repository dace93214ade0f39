/*
 * Keeps the player's items as one flat List<MyItem> matched by isn. LoadJson fills it from a JSON
 * array. The AddJson overloads, SetItemCount, UpdateItem, UpdateItemCount and AddItem change it
 * piece by piece. Lookups, counts and list builders walk the list in order, and the first match
 * wins. The count-based removals pass through RemoveItem(isn, count, ref delItem), which drops an
 * entry once its count is used up. Several methods read Global (item database, constants, the
 * player, popups, events), so that state must exist before they run.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

[CustomBuffContract]
public class MyInventory
{
	/// <summary>
	/// Backing list shared by every method; list order decides which entry the first-match lookups
	/// return.
	/// </summary>
	public List<MyItem> myItems = new List<MyItem>();

	/// <summary>
	/// Serialized as member 1 through an array: the getter hands out a ToArray snapshot, and the
	/// setter replaces the whole contents.
	/// </summary>
	[CustomBuffMember(1)]
	public MyItem[] myItems_
	{
		get { return myItems.ToArray(); }
		set
		{
			myItems.Clear();
			myItems.AddRange(value);
		}
	}

	public void Clear()
	{
		myItems.Clear();
	}

	/// <summary>
	/// Rebuilds the list from a JSON array of item objects: ObjectStart starts a new MyItem, each
	/// PropertyName hands the reader to that item's LoadJson, ObjectEnd appends the item and
	/// ArrayEnd stops. Unlike AddJson, a zero count is stored as is.
	/// </summary>
	public void LoadJson(LitJson.JsonReader reader)
	{
		// Clearing first means the list afterwards holds only what this JSON contained.
		Clear();
		MyItem item = null;
		while(reader.Read())
		{
			if (reader.Token == LitJson.JsonToken.ArrayEnd)
				break;
			else if(reader.Token == LitJson.JsonToken.ObjectStart)
				item = new MyItem();
			else if(reader.Token == LitJson.JsonToken.ObjectEnd)
				myItems.Add(item);
			else if(reader.Token == LitJson.JsonToken.PropertyName)
				item.LoadJson(reader);
		}
	}

	/// <summary>
	/// Fills in itemType from the item database for entries still marked NONE; an itemId the
	/// database does not know leaves the entry at NONE.
	/// </summary>
	public void UpdateItemType()
	{
		foreach(MyItem i in myItems)
		{
			if(i.itemType == ITEM_TYPE.NONE)
			{
                ItemData data = Global.db.GetItemData(i.itemId);
				if (data == null)
                    continue;				
				i.itemType = data.itemType;
			}
		}
	}

	/// <summary>
	/// Merges a JSON array into the list by isn: a zero count removes the entry, an unknown isn
	/// appends the parsed object itself, and a known isn takes only the new itemCount while its
	/// other fields stay as they were.
	/// </summary>
	public void AddJson(LitJson.JsonReader reader)
	{
		MyItem item = null;
		while(reader.Read())
		{
			if (reader.Token == LitJson.JsonToken.ArrayEnd)
				break;
			else if(reader.Token == LitJson.JsonToken.ObjectStart)
				item = new MyItem();
			else if(reader.Token == LitJson.JsonToken.ObjectEnd)
			{
				if(item != null)
				{
					MyItem temp = GetItem(item.isn);
					if (item.itemCount == 0)
					{
						RemoveItem(item.isn);
					} 
					else if(temp == null)
					{
						myItems.Add(item);
						temp = item;
					}
					else
					{
						temp.itemCount = item.itemCount;
					}
				}
			}
			else if(reader.Token == LitJson.JsonToken.PropertyName && item != null)
				item.LoadJson(reader);
		}
	}

	/// <summary>
	/// Sets an absolute count: zero removes the stack, and an isn that is not held is ignored.
	/// </summary>
	public void SetItemCount(long isn, int count)
	{	
		if (count == 0)
		{
			RemoveItem(isn);
		}
		else
		{
			MyItem item = GetItem(isn);
			if (item != null)
				item.itemCount = count;
		}
	}

		
	/// <summary>
	/// Takes either a single item object or an array. ArrayStart sets isArray, and without it the
	/// method returns after the first ObjectEnd. When changedList is given, it receives the parsed
	/// item with itemCount rewritten to the change from the stored count.
	/// </summary>
	public void AddJson(LitJson.JsonReader reader, ref List<MyItem> changedList)
	{
		MyItem item = null;
		bool isArray = false;
		while(reader.Read())
		{
			switch (reader.Token) 
			{
			case LitJson.JsonToken.ArrayStart:
				isArray = true;
				break;
			case LitJson.JsonToken.ArrayEnd:
				return;
			case LitJson.JsonToken.ObjectStart:
				item = new MyItem();
				break;
			case LitJson.JsonToken.ObjectEnd:
				{					
					// 모아보내오면 배열로 아이템이 온다.
					// 보내온 내용대로 업데이트 하기위해서 수량이 0이면 삭제, 아니면 추가(업데이트)를 한다.

					MyItem temp = GetItem(item.isn);

					// 없으면 추가
					if(temp == null)
					{	
						// The list stores the result of item.Copy(true), while changedList gets
						// the parsed item with its full count.
						temp = item.Copy(true);
						myItems.Add(temp);

						// 보내온 수량을 추가한다.
						if( changedList != null )
						{
							changedList.Add(item);
						}
					}
					// 있으면 수량 업데이트...
					else
					{
						// The old count must be read before RemoveItem or the overwrite below
						// destroys it.
						int prvItemCount = temp.itemCount;

						if (item.itemCount == 0)
						{
							RemoveItem(item.isn);
						}
						else
						{
							temp.itemCount = item.itemCount;
						}

						if( changedList != null )
						{
							// An unchanged count produces no entry in changedList.
							if(item.itemCount != prvItemCount)
							{
								// Example: stored 5, incoming 3 gives a delta of -2; incoming 0
								// removes the stack and gives -5.
								item.itemCount = item.itemCount - prvItemCount;
								changedList.Add(item);
							}
						}
					}
					// A lone object with no enclosing array ends the read here.
					if(isArray == false)
					{
						return;
					}
				}
				break;
			case LitJson.JsonToken.PropertyName:
				item.LoadJson(reader);
				break;
			} /* switch (reader.Token) */
		} /* while(reader.Read()) */
	} /* public void AddJson(LitJson.JsonReader reader, ref List<MyItem> changedList) */

	/// <summary>
	/// Linear search by isn; returns null if nothing matches.
	/// </summary>
	public MyItem GetItem(long isn)
	{
		int count = myItems.Count;
		
		for(int i = 0; i < count; ++i)
		{
			if(isn == myItems[i].isn)
				return myItems[i];
		}
		return null;
	}
	
	/// <summary>
	/// First entry of that type, whether equipped or not.
	/// </summary>
	public MyItem GetItem(ITEM_TYPE itemType)
	{
		int count = myItems.Count;
		
		for(int i = 0; i < count; ++i)
		{
			if(itemType == myItems[i].itemType)
				return myItems[i];
		}
		return null;
	}

	/// <summary>
	/// A single stack must hold at least itemCount; counts in separate stacks of the same itemId
	/// are not added together here.
	/// </summary>
	public MyItem GetItem(int itemId, int itemCount)
	{
		for(int i = 0, count = myItems.Count; i < count; ++i)
		{
			if(itemId == myItems[i].itemId && itemCount <= myItems[i].itemCount)
				return myItems[i];
		}
		return null;
	}
	
	/// <summary>
	/// Returns 0 when the itemId is absent, so callers can read 0 as "none".
	/// </summary>
	public long GetItemISN(int itemId)
	{
		for(int i = 0, count = myItems.Count; i < count; ++i)
		{
			if(itemId == myItems[i].itemId)
				return myItems[i].isn;
		}
		return 0;
	}
		
	/// <summary>
	/// Sums the counts of all stacks with this itemId, equipped ones included.
	/// </summary>
	public int GetItemCount(int itemId)
	{
		int count = 0;
		for(int i = 0, size = myItems.Count; i < size; ++i)
		{
			if(itemId == myItems[i].itemId)
				count += myItems[i].itemCount;
		}
		return count;
	}
	
	/// <summary>
	/// exceptTargetISN skips the entry whose isn equals Global.me.TargetItemISN.
	/// </summary>
	public int GetItemCount(ITEM_TYPE itemType, bool exceptEquipped = false, bool exceptTargetISN = false)
	{
		int count = 0;
		for(int i = 0, size = myItems.Count; i < size; ++i)
		{
			if(exceptEquipped)
			{
				if(myItems[i].equipped)
					continue;
			}

			if(exceptTargetISN)
			{
				if(myItems[i].isn == Global.me.TargetItemISN)
					continue;
			}

			if(itemType == myItems[i].itemType)
				count += myItems[i].itemCount;
		}
		return count;
	}
	
	/// <summary>
	/// The type range is inclusive at both ends and uses the enum's underlying order. Only entries
	/// whose equipped flag equals the argument are counted, so the default counts unequipped items
	/// only.
	/// </summary>
	public int GetItemCountRange(ITEM_TYPE itemTypeStart, ITEM_TYPE  itemTypeEnd, bool equipped = false)
	{
		int count = 0;
		for(int i = 0, size = myItems.Count; i < size; ++i)
		{
			if(equipped != myItems[i].equipped)
				continue;
			
			ITEM_TYPE itemType = myItems[i].itemType;
			if(itemType >= itemTypeStart && itemType <= itemTypeEnd)
				count += myItems[i].itemCount;
		}
		return count;
	}
	
	/// <summary>
	/// Counts entries, not quantities: a stack of 10 counts as 1. Equipped entries are left out.
	/// CheckCapacity compares this number to the slot limit.
	/// </summary>
	public int GetTotalItemCount()
	{
		int count = 0;
		for(int i = 0, size = myItems.Count; i < size; ++i)
		{
			if(myItems[i].equipped)
				continue;

			++count;
		}
		return count;
	}
	
	/// <summary>
	/// Appends to the caller's list without clearing it; the same holds for every Get...List method
	/// below.
	/// </summary>
	public void GetItemList(ref List<MyItem> list, ITEM_TYPE itemType, bool equipped = false)
	{
		int count = myItems.Count;

		for(int i = 0; i < count; ++i)
		{
			MyItem myItem = myItems[i];

			if(itemType != myItem.itemType)
				continue;
			
			if(equipped != myItem.equipped)
				continue;
						
			list.Add(myItems[i]);
		}
	}

	/// <summary>
	/// An exceptISN of 0 turns the exclusion off.
	/// </summary>
	public void GetItemListWithItemId(ref List<MyItem> list, int itemId, long exceptISN = 0, bool equipped = false)
	{
		int count = myItems.Count;
		
		for(int i = 0; i < count; ++i)
		{
			MyItem myItem = myItems[i];
			if(itemId != myItem.itemId)
				continue;

			if(exceptISN != 0 && exceptISN == myItem.isn)
				continue;

			if(equipped != myItem.equipped)
				continue;

			list.Add(myItems[i]);
		}
	}

	/// <summary>
	/// With getBoost, both EquipSpecial and ConsumableEquipSpecialBoost are admitted; without it,
	/// only EquipSpecial. A grade of -1 skips the grade check. Entries without Data are dropped
	/// before Data is read.
	/// </summary>
	public void GetSpecialEquipmentItemList(ref List<MyItem> list, int grade, long exceptISN = 0, bool equipped = false, bool getBoost = true)
	{
		int count = myItems.Count;
		for(int i = 0; i < count; ++i)
		{
			MyItem myItem = myItems[i];

			// check item type
			if(getBoost)
			{
				// itemType 이 스페셜이 아니거나, itemType이 스페셜 부스트가 아닌 경우
				if(myItem.itemType != ITEM_TYPE.EquipSpecial && myItem.itemType != ITEM_TYPE.ConsumableEquipSpecialBoost )
					continue;
			}
			else
			{
				// 부스트가 아니면서, itemType이 스페셜이 아닌 경우
				if(myItem.itemType != ITEM_TYPE.EquipSpecial )
					continue;
			}

			if(myItem.Data == null)
				continue;

			// check grade
			if(grade != -1)
			{
				if(grade != myItem.Data.GetSpecialEquipGrade())
					continue;
			}

			// exceptISN
			if(exceptISN != 0 && exceptISN == myItem.isn)
				continue;

			if(equipped != myItem.equipped)
				continue;

			list.Add(myItems[i]);
		}
	}

	/// <summary>
	/// Lists unequipped items of one type, leaving out the target itself.
	/// </summary>
	public void GetEnchantableItemList(ref List<MyItem> list, ITEM_TYPE itemType, long TargetIsn)
	{
		int count = myItems.Count;

		for(int i = 0; i < count; ++i)
		{
			MyItem myItem = myItems[i];
			
			if(itemType != myItem.itemType)
				continue;
			
			if(TargetIsn == myItem.isn)
				continue;
			
			if(myItem.equipped)
				continue;
			
			list.Add(myItems[i]);
		}
	}

	/// <summary>
	/// Counts the same entries that GetAwakenableItemList collects: unequipped, not the target, and
	/// with Data.grade at or above ISO8BeginAwakenGrade.
	/// </summary>
	public int GetAwakenableItemCount(ITEM_TYPE itemType, long TargetIsn)
	{
		int count = 0;
		for(int i = 0, size = myItems.Count; i < size; ++i)
		{
			MyItem myItem = myItems[i];
			if(itemType != myItem.itemType)
				continue;
			
			if(TargetIsn == myItem.isn)
				continue;
			
			if(myItem.equipped)
				continue;

			if(myItem.Data.grade < Global.constant.ISO8BeginAwakenGrade)
				continue;

			count++;
		}
		return count;
	}

	public void GetAwakenableItemList(ref List<MyItem> list, ITEM_TYPE itemType, long TargetIsn)
	{
		int count = myItems.Count;
		
		for(int i = 0; i < count; ++i)
		{
			MyItem myItem = myItems[i];
			
			if(itemType != myItem.itemType)
				continue;
			
			if(TargetIsn == myItem.isn)
				continue;
			
			if(myItem.equipped)
				continue;

			if(myItem.Data.grade < Global.constant.ISO8BeginAwakenGrade)
				continue;

			list.Add(myItems[i]);
		}
	}

	/// <summary>
	/// Mix candidates are unequipped items of the type, excluding isn itself, whose grade is
	/// exactly grade and still below the awaken threshold, and whose EnchantLv has reached
	/// ISO8EnchantMax.
	/// </summary>
	public void GetISO8MixableItemList(ref List<MyItem> list, ITEM_TYPE itemType, int grade, long isn)
	{
		int count = myItems.Count;
		
		for(int i = 0; i < count; ++i)
		{
			MyItem myItem = myItems[i];

			if(myItem.isn == isn)
				continue;

			if(myItem.equipped)
				continue;

			if(itemType != myItem.itemType)
				continue;

			if(myItem.Data.grade >= Global.constant.ISO8BeginAwakenGrade)
				continue;

			if(grade != myItem.Data.grade)
				continue;

			if(myItem.EnchantLv < Global.constant.ISO8EnchantMax)
				continue;

			list.Add(myItems[i]);
		}
	}

	/// <summary>
	/// Inclusive type range; equipped entries are included here.
	/// </summary>
	public void GetItemListRange(ref List<MyItem> list, ITEM_TYPE itemTypeStart, ITEM_TYPE itemTypeEnd)
	{
		int count = myItems.Count;
		
		for(int i = 0; i < count; ++i)
		{
			ITEM_TYPE itemType = myItems[i].itemType;
			
			if(itemType < itemTypeStart || itemType > itemTypeEnd)
				continue;
			
			list.Add(myItems[i]);
		}
	}

	/// <summary>
	/// A grade of 0 means any grade. This filter reads the Grade property, not Data.grade.
	/// </summary>
	public void GetItemListRangeEx(ref List<MyItem> list, ITEM_TYPE itemTypeStart, ITEM_TYPE itemTypeEnd, int grade = 0, bool exceptEquipped = true)
	{
		int count = myItems.Count;
		
		for(int i = 0; i < count; ++i)
		{
			if(exceptEquipped)
			{
				if(myItems[i].equipped == true)
					continue;
			}

			ITEM_TYPE itemType = myItems[i].itemType;
			
			if(itemType >= itemTypeStart && itemType <= itemTypeEnd)
			{
				if(grade == 0 || myItems[i].Grade == grade)
				{
					list.Add(myItems[i]);
				}
			}
		}
	}

	/// <summary>
	/// Takes count units from the matching stack, or the whole entry when the stack holds count or
	/// fewer. delItem, if given, records isn, itemId, itemType and the requested count. Example: a
	/// stack of 3 with count 5 removes the entry, and delItem.itemCount becomes 5.
	/// </summary>
	public void RemoveItem(long isn, int count, ref MyItem delItem)
	{
		int listCount = myItems.Count;
		for(int i = 0; i < listCount; ++i)
		{
			if(myItems[i].isn == isn)
			{
				if(delItem != null)
				{
					delItem.isn = isn;
					delItem.itemId = myItems[i].itemId;
					delItem.itemCount = count;
					delItem.itemType = myItems[i].itemType;
				}

				int n = myItems[i].itemCount;
				if(n <= count)
				{
					myItems.RemoveAt(i);
				}
				else if(n > count)
				{
					myItems[i].itemCount -= count;
				}
				break;
			}
		}
	}
	
	public void RemoveItem(long isn, int count)
	{
		MyItem temp = null;
		RemoveItem(isn, count, ref temp);
	}

	/// <summary>
	/// Removes the whole stack by passing its full count.
	/// </summary>
	public void RemoveItem(long isn)
	{		
		MyItem temp = GetItem(isn);

		if(temp != null)
		{
			RemoveItem(isn, temp.itemCount);
		}
	}

	/// <summary>
	/// Takes count units of itemId from stacks in list order, emptying whole stacks until the rest
	/// fits into one. Results are merged into delItemList by isn. Example: stacks of 2 and 5 with
	/// count 4 removes the first stack, leaves the second at 3, and records 2 and 2. An itemId
	/// unknown to the database does nothing.
	/// </summary>
	public void RemoveItemByItemId(int itemId, int count, ref List<MyItem> delItemList)
	{
		ItemData itemData = Global.db.GetItemData(itemId);

		if(itemData == null)
			return;

		int i = 0;
		while(i < myItems.Count)
		{
			if(itemId == myItems[i].itemId)
			{
				MyItem delItem = null;
				if(delItemList != null)
				{
					delItem = delItemList.Find(iter => iter.isn == myItems[i].isn);

					if(delItem == null)
					{
						delItem = new MyItem();
						delItem.isn = myItems[i].isn;
						delItem.itemId = myItems[i].itemId;
						delItem.itemType = myItems[i].itemType;
						delItem.itemCount = 0;
						delItemList.Add(delItem);
					}
				}

				int n = myItems[i].itemCount;
				if(n > count)
				{
					if(delItem != null)
					{
						delItem.itemCount += count;
					}
					myItems[i].itemCount -= count;
					break;
				}
				else if(n == count)
				{
					if(delItem != null)
					{
						delItem.itemCount += count;
					}
					myItems.RemoveAt(i);
					break;
				}
				else
				{
					if(delItem != null)
					{
						delItem.itemCount += n;
					}
					count -= n;
					myItems.RemoveAt(i);
					if(myItems.Count == 0)
					{
						break;	
					}
					// No ++i here: RemoveAt moved the next entry into index i.
					continue;					
				}
			}
			++i;
		}
	}
	
	public void RemoveItemByItemId(int itemId, int count)
	{
		List<MyItem> tList = null;
		RemoveItemByItemId(itemId, count, ref tList);
	}

	/// <summary>
	/// For an existing isn, a zero count removes the stack; otherwise Modified applies newItem.
	/// After that, newItem.itemCount becomes the change, for example old 4 and new 7 gives 3. An
	/// unknown isn adds newItem itself to the list. ITEM_CHANGED is sent in every case except a
	/// null newItem.
	/// </summary>
	public void UpdateItem(ref MyItem newItem)
	{
		if (newItem == null)
			return;
		
		MyItem existItem = GetItem(newItem.isn);

		if (existItem != null)
		{
			// 기존 아이템이 있는경우
			int temp = existItem.itemCount;
			if (newItem.itemCount == 0)
			{
				RemoveItem(newItem.isn);
			}
			else
			{
				existItem.Modified(newItem);
			}
			// This must come after Modified, which still needs to see the absolute count.
			newItem.itemCount -= temp;
		}
		else
		{
			// 기존 아이템이 없는경우
			myItems.Add(newItem);
		}
		
		Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.ITEM_CHANGED,"isn",newItem.isn, "itemtype", newItem.itemType));
	}

	/// <summary>
	/// A zero count removes the entry and returns true; usedItem is that removed entry with its
	/// count negated. Otherwise the count is overwritten, usedItem is a copy whose count holds the
	/// change, and the result is false. An unknown isn gives false with usedItem null.
	/// </summary>
	public bool UpdateItemCount(long isn, int count, out MyItem usedItem)
	{
		usedItem = null;	

		if (count == 0)
		{
			// 삭제
			for (int i = 0, max = myItems.Count; i < max; ++i)
			{
				if (myItems[i].isn == isn)
				{
					usedItem = myItems[i];
					usedItem.itemCount = -usedItem.itemCount;
					myItems.RemoveAt(i);
					return true;
				}
			}
		}
		else 
		{
			// 수정
			MyItem item = GetItem(isn);
			if (item != null)
			{
				usedItem = item.Copy(true);
				usedItem.itemCount = count - item.itemCount;
				item.itemCount = count;
			}
		}

		return false;
	}

	public bool UpdateItemCount(long isn, int count)
	{
		MyItem usedItem;
		return UpdateItemCount(isn, count, out usedItem);
	}

	public void AddItem(MyItem item)
	{
		myItems.Add(item);
	}

	/// <summary>
	/// An existing isn adds to its stack unless ItemData.IsNonStackableType says the type cannot
	/// stack. In that case an error is logged and the existing item is returned unchanged.
	/// </summary>
	public MyItem AddItem(int itemId, ITEM_TYPE itemType, long isn, int itemCount)
	{
		MyItem item = GetItem(isn);
		
		if (item == null) 
		{
			item = new MyItem();
			
			item.itemId = itemId;
			item.itemType= itemType;
			item.itemCount = itemCount;
			item.isn = isn;
			AddItem (item);
		} 
		else 
		{
			if (ItemData.IsNonStackableType (itemType) == false) 
			{
				item.itemCount += itemCount;
			} 
			else 
			{
				Debug.LogError ("It's a non-stackable item type : itemType=" + itemType +", itemId=" + itemId, LogFilter.SYSTEM);
			}
		}
		return item;
	}

	/// <summary>
	/// Takes one unit of each isn in delList; an isn listed twice takes two. A missing isn returns
	/// null and keeps the removals already made. The result is equipped if any consumed item was.
	/// Any entry already holding the result isn is replaced by a new item with a count of 1.
	/// </summary>
	public MyItem Mix(int itemId, ITEM_TYPE itemType, long isn, List<long> delList, string strOption, int enchantLv = 0)
	{
		bool equipped = false;
		MyItem item = null;
		for(int i = 0; i < delList.Count; i++)
		{
			long tempIsn = delList[i];

			item = GetItem(tempIsn);
			if (item == null)
			{
				Debug.LogError("item is not exist : " + tempIsn, LogFilter.SYSTEM);
				return null;
			}
			if (item.equipped == true)
				equipped = true;

			RemoveItem(tempIsn,1);
		}
		
		// 합성결과물
		item = GetItem(isn);
		if( item != null )
		{
			myItems.Remove(item);
		}
			
		item = new MyItem (strOption);
		item.isn = isn;
		item.itemId = itemId;
		item.itemType = itemType;
		item.equipped = equipped;
		item.EnchantLv = enchantLv;
		item.itemCount = 1;
		myItems.Add(item);
		
		return item;
	}

	public void EquipISO(long isn, bool equip = true)
	{
		MyItem item = GetItem(isn);
		if(item != null)
		{
			item.equipped = equip;
		}
	}
	
	/// <summary>
	/// isn values of 0 or below are skipped. delItemList gets one new MyItem for each isn
	/// processed, filled only if RemoveItem finds that isn.
	/// </summary>
	public void RemoveItems(List<long> delList, ref List<MyItem> delItemList)
	{
		for(int i = 0; i < delList.Count; i++)
		{
			if(delList[i] > 0)
			{
				MyItem delItem = null;
				if(delItemList != null)
				{
					delItem = new MyItem();
					delItemList.Add(delItem);
				}

				RemoveItem(delList[i], 1, ref delItem);
			}
		}
	}

	public void RemoveItems(List<long> delList)
	{
		List<MyItem> delItemList = null;
		RemoveItems(delList, ref delItemList);
	}

	/// <summary>
	/// Reads Global.me.inventory, not this instance. The inventory counts as full when its
	/// unequipped entries reach MaxItemCount. canOkCancel chooses between the popup that offers a
	/// move to the inventory and a plain OK popup.
	/// </summary>
	public bool CheckCapacity(bool canOkCancel = true, bool showPopup = true)
	{
		int maxItemCount = Global.me.MaxItemCount;
		int currItemCount = Global.me.inventory.GetTotalItemCount();
		if (currItemCount >= maxItemCount)
		{
			if(showPopup)
			{
				if(canOkCancel)
					Global.popup.ShowOkCancel(Localization.Get("LB_INVENTORY_ADD_POP_3"), Localization.Get("BTN_INVENTORY"), Localization.Get("BTN_CANCEL"), null, "MoveToInventory", string.Empty);
				else
					Global.popup.ShowOk(Localization.Get("LB_INVENTORY_ADD_POP_4"), null, string.Empty);
			}
			return false;
		}
		return true;
	}

	public bool EnableUseExpPosion(MyHeroInfo heroInfo)
	{
		if (heroInfo.Level == heroInfo.LevelMax)
		{			
			Global.popup.ShowOk(Localization.Get("SYS_HERO_ISMAXLV"), null, string.Empty);
			return false;
		}

		// The true argument leaves equipped potions out of the count.
		int eggCount = Global.me.inventory.GetItemCount(heroInfo.expPotionType, true);
		if (eggCount == 0)
		{
			Global.popup.ShowOk( heroInfo.expPotionType == ITEM_TYPE.ConsumableExpPotion ? Localization.Get("EXPCHIP_3") : Localization.Get("EXPCHIP_3_1"), null, string.Empty);			
			return false;
		}
		return true;
	}

	public List<MyItem> GetAvailableEvolutionItems(MyHeroInfo myHeroInfo)
	{
		if (myHeroInfo == null || myHeroInfo.IsNewTier)
			return new List<MyItem>();

		int curGrade = myHeroInfo.Grade;

		// Example: at grade 3, a normal item needs useValue exactly 4, while a luxury item
		// qualifies with any useValue above 3.
		List<MyItem> list = myItems.FindAll(d => (d.itemType == ITEM_TYPE.ConsumableEvoluteHero && d.Data.useValue == curGrade + 1) || (d.itemType == ITEM_TYPE.ConsumableLuxuryEvoluteHero && d.Data.useValue > curGrade));
		MyItem.SortEvolutionAwakeningItems(ref list, false);

		return list;
	}

	public List<MyItem> GetAvailableAwakeningItems(MyHeroInfo myHeroInfo)
	{
		if (myHeroInfo == null || myHeroInfo.IsNewTier)
			return new List<MyItem>();

		int curAwakeLevel = myHeroInfo.AwakenGrade;
		int maxAwakeLevel = myHeroInfo.Grade;
		// Returns an empty list when awakening has already reached the hero's grade.
		if (curAwakeLevel >= maxAwakeLevel)
			return new List<MyItem>();

		// Example: awaken level 2 at grade 4 lets normal items with useValue 3 through, and luxury
		// items with useValue 3 or 4.
		List<MyItem> list = myItems.FindAll(d => (d.itemType == ITEM_TYPE.ConsumableAwakeHero && d.Data.useValue == curAwakeLevel + 1) || (d.itemType == ITEM_TYPE.ConsumableLuxuryAwakeHero && d.Data.useValue > curAwakeLevel && d.Data.useValue <= maxAwakeLevel));
		MyItem.SortEvolutionAwakeningItems(ref list, false);
		
		return list;
	}

	public List<MyItem> GetAvailableTierEvolutionItems(MyHeroInfo myHeroInfo)
	{
		if (myHeroInfo == null || myHeroInfo.IsNewTier)
			return new List<MyItem>();

		if (!myHeroInfo.EnableTierEvolution() || myHeroInfo.IsGradeMaxByTier1 == false)
			return new List<MyItem>();

		bool nonLuxuryCondition = myHeroInfo.IsAwakenGradeMax && myHeroInfo.IsLevelMax && myHeroInfo.IsMaxLevelEquipment();

		// Luxury tier items pass whenever the earlier checks succeed; normal ones also need awaken
		// grade, level and equipment at their maximums.
		List<MyItem> list = myItems.FindAll(d => (d.itemType == ITEM_TYPE.ConsumableTierEvoluteHero && nonLuxuryCondition) || (d.itemType == ITEM_TYPE.ConsumableLuxuryTierEvoluteHero));
		MyItem.SortEvolutionAwakeningItems(ref list, false);

		return list;
	}
}
