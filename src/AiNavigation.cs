/*
 * Keeps one direction marker per registered AI, parented to this object, and points each marker
 * from the active hero toward its AI while that AI should be shown. AddAi checks the AI against
 * the filter for its search type, loads and caches the marker prefab by path, makes one instance
 * per AI and records the search type. RemoveAi destroys that instance and drops the AI from every
 * collection. Each frame Update moves this object just above the hero and picks the nearest unseen
 * mob once. It then shows boss and remote-player markers while their AI is alive and not visible,
 * and shows a mob marker only for that nearest mob.
 */
using UnityEngine;
using System.Collections.Generic;

public class AiNavigation : MonoBehaviour
{
	/// <summary>
	/// Distance from this object, in its local space, at which each marker is placed along the
	/// direction to its AI.
	/// </summary>
	public float CENTER_RADIUS = 1.1f;
	
	/// <summary>
	/// A failed load is stored as null as well, so a bad path is not loaded again and every later
	/// AddAi with that path logs the error.
	/// </summary>
	Dictionary<string, GameObject> mPrefabCache = new Dictionary<string, GameObject>();
	Dictionary<AI, GameObject> mAiPrefabInstCache = new Dictionary<AI, GameObject>();
	/// <summary>
	/// The type chosen at registration decides which visibility rule Update applies to the AI's
	/// marker.
	/// </summary>
	Dictionary<AI, SEARCH_TYPE> mAiSearchTypeCache = new Dictionary<AI, SEARCH_TYPE>();
	List<AI> mAiList = new List<AI>();

	public enum SEARCH_TYPE : int
	{
		NONE = 0,
		SEARCH_BOSS = 1,
		SEARCH_CLOSEST_MOB = 2,
		SEARCH_REMOTE_PLAYER = 3,
	}

	void Start()
	{
	}
	
	public void AddAi( AI ai, string prefab, SEARCH_TYPE searchType )
	{
		// 이미 들어가 있을 경우, 넘어간다
		if( mAiList.Contains( ai ) )
			return;

		// Registration uses the filters with the rendering check turned off, so an AI that is on
		// screen now can still be registered. NONE passes every filter and gets a marker, but
		// Update never shows or hides it.
		if ( searchType == SEARCH_TYPE.SEARCH_BOSS && false == IsBossNavigation( ai, false ) )
		{
			return;
		}

		if ( searchType == SEARCH_TYPE.SEARCH_CLOSEST_MOB && false == IsMobNavigation( ai, false ) )
		{
			return;
		}

		if ( searchType == SEARCH_TYPE.SEARCH_REMOTE_PLAYER && false == IsRemotePlayerNavigation( ai, false ) )
		{
			return;
		}
		
		// The AI is added only when a marker instance exists, so a missing prefab leaves it
		// unregistered.
		GameObject prefabInst = GetPrefabInstance( ai, prefab );
		if ( prefabInst != null )
		{
			mAiList.Add( ai );
			mAiSearchTypeCache.Add( ai, searchType );
		}
	}
	
	public void RemoveAi( AI ai )
	{
		// Safe to call for an AI that was never added, because removing an absent list entry or
		// dictionary key does nothing.
		mAiList.Remove( ai );
		GameObject prefabInst;
		if ( mAiPrefabInstCache.TryGetValue( ai, out prefabInst ) && prefabInst != null )
			Destroy( prefabInst );
		mAiPrefabInstCache.Remove( ai );
		mAiSearchTypeCache.Remove( ai );
	}
	
	/// <summary>
	/// Returns the AI's existing instance if it has one, otherwise instantiates the cached prefab,
	/// loading it on first use. Returns null when the prefab is missing.
	/// </summary>
	GameObject GetPrefabInstance( AI ai, string prefabPath )
	{
		if( mAiPrefabInstCache.ContainsKey( ai ) )
			return mAiPrefabInstCache[ai];
		
		GameObject prefab = null;
		if( mPrefabCache.ContainsKey( prefabPath ) == false )
		{
			prefab = AssetBundleLoader.Load<GameObject>(prefabPath);
			mPrefabCache.Add( prefabPath, prefab );
		}
		else
		{
			prefab = mPrefabCache[prefabPath];
		}
		
		if( prefab != null )
		{
			GameObject prefabInst = Instantiate( prefab, Vector3.zero, Quaternion.identity ) as GameObject;
			// Parenting to this hero-following object lets SetNavigation place markers with local
			// coordinates around the hero.
			prefabInst.transform.parent = transform;
			
			mAiPrefabInstCache.Add( ai, prefabInst );

			return prefabInst;
		}
		else
		{
			Debug.LogError( "[E] GetPrefabInstance : prefab doesn't exist (" + prefabPath + ")", LogFilter.SYSTEM );
		}

		return null;
	}
	
	public void SetNavigation( AI ai, GameObject navigation, bool visible )
	{
		if( visible )
		{
			navigation.SetActive( true );

			// The direction is flattened to the ground plane before the marker is rotated toward
			// it. For example, an AI offset by (3,5,4) gives (0.6,0,0.8), and with the default
			// radius of 1.1 the marker lands at about (0.66,0,0.88).
			Vector3 vDirShow = ai.transform.position - transform.position;
			vDirShow.y = 0;
			vDirShow.Normalize();
			
			navigation.transform.localPosition = Quaternion.FromToRotation( new Vector3(0f, 0f, 1f), vDirShow ) * new Vector3( ( 0.0f ), 0.0f, CENTER_RADIUS );
			
			Quaternion rotAdd = Quaternion.identity;
			rotAdd = Quaternion.FromToRotation( new Vector3(0f, 0f, 1f), vDirShow );
			
			navigation.transform.localRotation = rotAdd;
		}
		else
		{
			navigation.SetActive( false );
		}
	}

	/// <summary>
	/// Only mobs that pass IsMobNavigation with the rendering check, which means they are not
	/// currently visible, can win. The comparison uses squared distances, and on a tie the earlier
	/// entry in mAiList is kept. Returns null when no mob qualifies.
	/// </summary>
	AI FindCloestMob()
	{
		AI closest = null;
		foreach( AI ai in mAiList )
		{
			if ( IsMobNavigation( ai, true ) )
			{
				if ( closest == null )
				{
					closest = ai;
				}
				else
				{
					if ( ( closest.transform.position - transform.position ).sqrMagnitude > ( ai.transform.position - transform.position ).sqrMagnitude )
					{
						closest = ai;
					}
				}
			}
		}

		return closest;
	}

	bool IsMobNavigation( AI ai, bool checkRendering )
	{
		// A mob counts only when its data is present and at least one of its two target-off flags
		// is set.
		return ai != null && false == ai.IsDead() && ai.IsMob() && ai.data != null && ( ai.data.isTargetOffMob || ai.data.isTargetOffMobLv2 ) && ( !checkRendering || !ai.isVisible );
	}

	bool IsBossNavigation( AI ai, bool checkRendering )
	{
		return ai != null && false == ai.IsDead() && ai.IsBoss() && ( !checkRendering || !ai.isVisible );
	}

	bool IsRemotePlayerNavigation( AI ai, bool checkRendering )
	{
		return ai != null && false == ai.IsDead() && ai.IsPlayer() && ai.isRemote && ( !checkRendering || !ai.isVisible );
	}

	void Update()
	{
		GameObject hero = LevelManager.Instance.GetActiveHeroObject();
		if (hero != null)
			transform.position = new Vector3( hero.transform.position.x, hero.transform.position.y + 0.2f, hero.transform.position.z );

		// Computed once before the loop, so at most one mob marker is shown in a frame.
		AI closestPreviewAI = FindCloestMob();

		foreach( AI ai in mAiList )
		{
			SEARCH_TYPE eType = SEARCH_TYPE.NONE;
			if ( mAiSearchTypeCache.ContainsKey( ai ) )
				eType = mAiSearchTypeCache[ai];

			GameObject prefabInst = null;
			if ( mAiPrefabInstCache.ContainsKey( ai ) )
				prefabInst = mAiPrefabInstCache[ai];

			// Unity's bool conversion is false for a destroyed instance, so such entries are
			// skipped rather than used.
			if ( prefabInst )
			{
				if ( eType == SEARCH_TYPE.SEARCH_BOSS )
				{
					SetNavigation( ai, prefabInst, IsBossNavigation( ai, true ) );
				}
				else if ( eType == SEARCH_TYPE.SEARCH_CLOSEST_MOB )
				{
					SetNavigation( ai, prefabInst, ai == closestPreviewAI );
				}
				else if( eType == SEARCH_TYPE.SEARCH_REMOTE_PLAYER )
				{
					SetNavigation( ai, prefabInst, IsRemotePlayerNavigation( ai, true ) );
				}
			}
		}
	}
}
