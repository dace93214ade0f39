/*
 * Runs a cover-flow effect over a scroll view. Items register themselves, and every frame Update
 * asks each one to rescale by its distance from the panel's clip centre and remembers the nearest.
 * When useWidgetDepth is set and the nearest item changes, every item is told whether it is the
 * centre, so the centre can be raised in depth. SetCenter moves the view to the item that holds a
 * given data index. Clearing the list on disable relies on items registering again when they are
 * enabled.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CoverFlow : MonoBehaviour
{

	[TooltipAttribute("true일경우, 스크롤되는 아이템들이 서로 겹치게 연출이 되면 Widget의 depth를 실시간으로 변경함" )]
	public bool useWidgetDepth = false;
	
	public UIPanel scrollviewPanel;
	public UIScrollView scrollview;
	public UICenterOnChild centerOnChild;
	
	[TooltipAttribute("초기에 특정 인덱스를 센터로 이동시킬때 Spring 기능 사용할지 바로 이동할지 기능" )]
	public bool setCenterImmediately = false;
	
	[TooltipAttribute("downScale 크기가 될때의 최대 거리" )]
	public float downScaleDist;
	/// <summary>
	/// Amount added to the centre item's original widget depths so it draws above items it
	/// overlaps.
	/// </summary>
	private readonly int widgetDepthAdjust = 100;	
	
	[TooltipAttribute("멀어졌을때 커지는거 최대크기" )]
	public float upScale = 1f;
	
	[TooltipAttribute("멀어졌을때 작아질 최대크기" )]
	public float downScale = .7f;
	
	/// <summary>
	/// A value of -1 means no centre has been applied, which forces the next Update to apply depths
	/// again.
	/// </summary>
	int currentCenter = -1;
	
	List<CoverFlowItem> coverList = new List<CoverFlowItem>();
	
	
	
	public void AddCoverItem( CoverFlowItem item )
	{
		if( !coverList.Contains( item ) )
			coverList.Add( item );
	}
	
	public void RemoveCoverItem( CoverFlowItem item )
	{
		coverList.Remove( item );
	}
	
	void Awake()
	{
		// Keeps the view draggable even when all items fit inside the panel.
		scrollview.disableDragIfFits = false;
	}
	
	void OnDisable()
	{
		coverList.Clear();
		currentCenter = -1;
	}
	
	
	void Update()
	{
		int index = 0;
		float minDistance = float.MaxValue;
		for (int i = 0; i < coverList.Count; ++i)
		{
			float dist = coverList[i].UpdateScale(scrollviewPanel, scrollview.movement, downScaleDist, upScale, downScale);
			// A strict comparison means that on equal distances the earlier item in the list wins.
			if (dist < minDistance)
			{
				minDistance = dist;
				index = i;
			}
		}
		if (useWidgetDepth && currentCenter != index)
			OnChangedCenter(index);
	}	
		
	/// <summary>
	/// 센터에 있는 아이템이 바뀔때 호출됨.
	/// </summary>
	/// <param name="_newCenterIndex">New center index.</param>
	void OnChangedCenter(int _newCenterIndex)
	{
		if (coverList.Count > 0)
		{
			currentCenter = _newCenterIndex;
			for (int i = 0; i < coverList.Count; ++i)
			{
				if (coverList[i] != null)
					coverList[i].OnChangedCenter(i == currentCenter, widgetDepthAdjust);
			}
		}
	}

	/// <summary>
	/// 중심을 index에 맞게 이동시킴. coverlist에서 index를 검색
	/// </summary>
	/// <param name="index">Index.</param>
	public void SetCenter(int index, bool isRecursive = false)
	{
		CoverFlowItem tmp = null;
		for (int i = 0; i < coverList.Count; ++i)
		{
			if( coverList[i] == null )
				continue;
			
			if( coverList[i].GetDataIndex() == index )
			{
				tmp = coverList[i];
				break;
			}
		}
		
		// Items that hold the index may not exist yet in a reusing scroll view. It is scrolled to
		// the index, and the search is run once more. isRecursive stops a second try from looping.
		if( tmp == null )
		{
			// 일단, ReuseScrollView 에만 대응...
			if (!isRecursive)
			{
				MonoBehaviour mono = scrollview;
				UIReuseScrollView reuseScroll = (UIReuseScrollView)(mono as UIReuseScrollView);
				if (reuseScroll != null)
				{
					reuseScroll.MoveByIndex(index, 0f);
					SetCenter(index, true);
				}
			}
			return;
		}
		
		SetCenterWithCoverFlowItem( tmp );
	}
	
	void SetCenterWithCoverFlowItem( CoverFlowItem coveritem )
	{
		if( coveritem == null )
			return;
		
		// Resets the centre so the depth change is applied again after the move.
		currentCenter = -1;
		
		if (centerOnChild != null)
		{
			if( centerOnChild.enabled )
				centerOnChild.CenterOn (coveritem.transform, setCenterImmediately);
		}
		else if( scrollviewPanel != null && scrollviewPanel.clipping != UIDrawCall.Clipping.None )
		{
			// Negating the item's position in the panel's local space gives the panel offset that
			// puts the item at the centre. Axes the view cannot scroll keep the panel's current
			// coordinate.
			Vector3 pos = -scrollviewPanel.cachedTransform.InverseTransformPoint( coveritem.transform.position );
			if( !scrollview.canMoveHorizontally )
					pos.x = scrollviewPanel.cachedTransform.localPosition.x;
			if( !scrollview.canMoveVertically )
					pos.y = scrollviewPanel.cachedTransform.localPosition.y;
			
			SpringPanel.MoveImmediate( scrollviewPanel.cachedGameObject, pos );
		}
	}
}
