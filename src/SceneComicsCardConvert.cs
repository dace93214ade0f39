/*
 * Runs a card convert screen. A target item is handed to both the info panel and the material card
 * list, and clicks are routed between the two panels through this scene. The static TARGET_ITEM is
 * picked up once by Start or a later Show and then cleared; without it, the last target stays.
 */
using System.Collections.Generic;
using UnityEngine;

public class SceneComicsCardConvert : SceneBase<SceneComicsCardConvert>
{
	public PanelComicsCardConvert_ConvertInfo panelConvertInfo;
	public PanelComicsCardConvert_MaterialCardList panelMaterialCardList;

	public static MyItem TARGET_ITEM = null;

	bool started = false;
	MyItem targetItem;

	private void Awake ()
	{
		AddScene(SCENE.ComicsCardConvert);
		this.panelConvertInfo.SetParent(this);
		this.panelMaterialCardList.SetParent(this);
	}

	private void Start ()
	{
		this.started = true;

		MyItem targetItem = (TARGET_ITEM != null) ? TARGET_ITEM : this.targetItem;
		this.InitUI(targetItem, true);
		TARGET_ITEM = null;
	}

	public override void Show (bool isBack, object opt)
	{
		base.Show (isBack, opt);

		if (this.started)
		{
			MyItem targetItem = (TARGET_ITEM != null) ? TARGET_ITEM : this.targetItem;
			this.InitUI(targetItem, !isBack);
			TARGET_ITEM = null;
		}
	}

	public override void Hide (bool isBack)
	{
		base.Hide (isBack);
	}

	/// <summary>
	/// A selection goes ahead only while the info panel has an empty slot; otherwise the click is
	/// dropped. Unselecting is handed to the info panel alone.
	/// </summary>
	public void OnMaterialCardList_Clicked(MyItem item, bool selected)
	{
		if (selected)
		{
			if (this.panelConvertInfo.IsExistEmptySlot)
			{
				this.OnMaterialCardList_Selected(item);
			}
			else
			{
				return;
			}
		}
		else
		{
			this.panelConvertInfo.OnMaterialCardList_Clicked(item, selected);
		}
	}

	/// <summary>
	/// Marks the card in both panels, the material list first.
	/// </summary>
	public void OnMaterialCardList_Selected(MyItem item)
	{
		this.panelMaterialCardList.OnMaterialCardList_Selected(item);
		this.panelConvertInfo.OnMaterialCardList_Selected(item);
	}

	public void OnConvertInfo_Unselected(MyItem item)
	{
		this.panelMaterialCardList.OnConvertInfo_Unselected(item);
	}

	public void OnConvertInfo_Converted()
	{
		// After a convert, both panels are rebuilt for the same target with their scroll positions
		// reset.
		this.InitUI(this.targetItem, true);
	}

	public List<MyItem> GetAutoSelectCandidateList(int count)
	{
		return this.panelMaterialCardList.GetAutoSelectCandidateList(count);
	}

	void InitUI(MyItem targetItem, bool resetScrollViewPosition)
	{
		this.targetItem = targetItem;

		this.panelMaterialCardList.Init(targetItem, resetScrollViewPosition);
		this.panelConvertInfo.SetData(targetItem);
	}
}
