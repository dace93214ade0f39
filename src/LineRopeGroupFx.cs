/*
 * Manages ropes that run from one owner AI's attach node to several target AIs, with at most one
 * rope per target. Init must run before AddJoin. It resolves the attach node by name through the
 * owner's effect controller and falls back to the owner's root object. RemoveRopeAll destroys the
 * ropes and empties the list, so the same targets can be joined again. HideRopeAll only
 * deactivates the ropes and keeps their entries, so AddJoin goes on skipping those targets.
 */
using UnityEngine;
using System.Collections.Generic;

public class LineRopeGroupFx : MonoBehaviour {
	private class HitLineRope
	{
		public AI targetAI;
		public LineRopeFx lineRopeFx;
	}
	
	AI ownerAI;
	GameObject attachNode;
	/// <summary>
	/// Created on the first AddJoin. Both removal methods return early while it is still null.
	/// </summary>
	List<HitLineRope> hittedList;
	
	public GameObject lineRopePrefab;
	
	public void Init( AI _ownerAI, string _attachNodeName )
	{
		ownerAI = _ownerAI;
		if( string.IsNullOrEmpty( _attachNodeName ) == false )
		{
			EffectController effCtrl = ownerAI.aniCtrl.GetEffectController();
			if( effCtrl != null ) 
			{
				Transform t = effCtrl.GetParentTransform( _attachNodeName );
				if( t != null )
					attachNode = t.gameObject;
			}
		}
		
		if( attachNode == null )
			attachNode = ownerAI.GetRootGameObject();
	}
	
	public void AddJoin( AI targetAI, Vector3 _joinOffset, float _joinTime )
	{
		if( hittedList == null )
			hittedList = new List<HitLineRope>();
		
		// A target that already has a rope is ignored, even when that rope is hidden.
		for( int i=0; i<hittedList.Count; ++i )
		{
			if( hittedList[i].targetAI == targetAI )
				return;
		}
		
		GameObject temp = Instantiate( lineRopePrefab, Vector3.zero, Quaternion.identity ) as GameObject;
		if( temp != null )
		{
			// Attaches each rope under the attach node. The rope's start point is set to that node
			// as well.
			temp.transform.parent = attachNode.transform;
			temp.SetActive( true );
			
			LineRopeFx lineRopeFx = temp.GetComponent<LineRopeFx>();
			if( lineRopeFx != null )
			{
				// The rope starts at the node itself and ends at the target's root object plus the
				// join offset, growing over the join time.
				lineRopeFx.Init( attachNode, targetAI.GetRootGameObject(), Vector3.zero, _joinOffset, _joinTime );
				
				HitLineRope hitLineRope = new HitLineRope();
				hitLineRope.targetAI = targetAI;
				hitLineRope.lineRopeFx = lineRopeFx;
				
				hittedList.Add( hitLineRope );
			}
			else
			{
				Global.ObjectPool.Recycle( gameObject );
			}
		}
	}
	
	public void RemoveRopeAll()
	{
		if( hittedList == null )
			return;
		
		for( int i=0; i<hittedList.Count; ++i )
		{
			if( hittedList[i].lineRopeFx != null )
			{
				hittedList[i].lineRopeFx.Clear();
				hittedList[i].lineRopeFx.gameObject.transform.parent = null;
				Destroy( hittedList[i].lineRopeFx.gameObject );
			}
		}
		
		// Entries whose component was null are dropped here too, without being destroyed.
		hittedList.Clear();
	}
	
	public void HideRopeAll()
	{
		if( hittedList == null )
			return;
		
		for( int i=0; i<hittedList.Count; ++i )
		{
			if( hittedList[i].lineRopeFx != null )
				hittedList[i].lineRopeFx.gameObject.SetActive( false );
		}
	}
}
