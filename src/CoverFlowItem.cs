/*
 * Acts as one element of a CoverFlow. It snapshots its widgets' original depths on enable and
 * registers with its CoverFlow. It scales itself by distance from the panel centre, and it raises
 * or restores those depths when told whether it is the centre. SetData must run first for
 * registration to happen, because both OnEnable and SetData register, and AddCoverItem ignores
 * duplicates.
 */
using UnityEngine;
using System.Collections.Generic;

public class CoverFlowItem : MonoBehaviour
{
	Transform mTrans;
	public class WidgetDepth
	{
		public UIWidget widget;
		public int depth;
	}
	
	CoverFlow coverFlow;
	List<WidgetDepth> widgetList = new List<WidgetDepth>();
	int dataIndex = 0;
	public GameObject centerEffect;
	
	public int GetDataIndex()
	{
		return dataIndex;
	}
	
	public void SetData( CoverFlow _coverFlow, int _dataIndex )
	{
		dataIndex = _dataIndex;
		coverFlow = _coverFlow;
		if( coverFlow != null )
			coverFlow.AddCoverItem( this );
	}
	
	void OnEnable()
	{
		mTrans = transform;
		// The snapshot is rebuilt on each enable. The depths stored here stay the base values, so
		// repeated centre changes never pile up.
		widgetList.Clear();
		UIWidget[] uiWidgetlist = gameObject.GetComponentsInChildren<UIWidget>( true );
		for( var i = 0; i < uiWidgetlist.Length; ++i )
		{
			WidgetDepth widget = new WidgetDepth();
			widget.widget = uiWidgetlist[i];
			widget.depth = uiWidgetlist[i].depth;
			widgetList.Add( widget );
		}
		
		if( coverFlow != null )
			coverFlow.AddCoverItem( this );
	}
	
	void OnDisable()
	{
		// Restores base depths and hides the effect before leaving the list.
		OnChangedCenter( false, 0 );
		if( coverFlow != null )
			coverFlow.RemoveCoverItem( this );
	}
	
	/// <summary>
	/// Measures distance along the scroll axis only. Scale goes linearly from upScale at distance 0
	/// to downScale at downScaleDist or beyond. Example: distance 200, item distance 50, up 1, down
	/// 0.7 gives a = 150/200 = 0.75, so the scale is 0.7 + 0.3 × 0.75 = 0.925. mTrans is set in
	/// OnEnable.
	/// </summary>
	public float UpdateScale( UIPanel _scrollPanel, UIScrollView.Movement movement, float downScaleDist, float upScale, float downScale )
	{
		if( _scrollPanel != null )
		{
			float dist = 0;
			if (movement == UIScrollView.Movement.Vertical)
			{
				dist = Mathf.Abs(mTrans.localPosition.y - _scrollPanel.clipOffset.y);
			}
			else
			{
				dist = Mathf.Abs(mTrans.localPosition.x - _scrollPanel.clipOffset.x);
			}
			
			float a = Mathf.Clamp( downScaleDist - dist, 0, downScaleDist ) / downScaleDist;		
			a = Mathf.Lerp( downScale, upScale, a );
			mTrans.SetLocalScale(a,a,a);
			return dist;
		}
		// With no panel it returns 0, which makes this item count as the nearest.
		return 0;
	}
	
	/// <summary>
	/// 센터에 있는 아이템에 따라 영역 범위에 따른 depth를 빠르게 수정함
	/// </summary>
	/// <param name="isCenter">If set to <c>true</c> is center.</param>
	/// <param name="widgetDepthAdjust">Widget depth adjust.</param>
	public void OnChangedCenter( bool isCenter, int widgetDepthAdjust )
	{
		if( widgetList == null )
			return;
		
		for( var i = 0; i < widgetList.Count; ++i )
		{
			if( widgetList[ i ].widget != null )
			{
				if( isCenter )
				{
					widgetList[ i ].widget.depth = widgetList[ i ].depth + widgetDepthAdjust;
				}				
				else
				{
					widgetList[ i ].widget.depth = widgetList[ i ].depth;
				}
			}
		}
		
		OnCenterEffect( isCenter );
	}
	
	public void OnCenterEffect( bool isCenter )
	{
		if( centerEffect != null && centerEffect.activeSelf != isCenter )
		{
			centerEffect.SetActive( isCenter );
		}
		
	}
}
