/*
 * Caches monster prefabs by case-insensitive resource name, loading each from an asset bundle on a
 * miss, and hands out instances of them. When ServerInfo.UseModelRecycle is off, Spawn
 * instantiates directly and nothing is tracked. When it is on, instances come from an ObjectPool
 * and are listed in spawnList until recycled. OnPreLoadLevel runs on each level change: reloading
 * the same level recycles everything, while a new level destroys pooled objects and trims the
 * cache to the prefabs of heroes that level needs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Monster;

public class ModelPool : MonoBehaviour
{
	/// <summary>
	/// Counts pool spawns that created a new object versus reused one; only Spawn increments them.
	/// </summary>
	private int spawncreate;
	private int spawnreuse;

	/// <summary>
	/// Keys ignore case, so "Orc" and "orc" share one entry.
	/// </summary>
	private Dictionary<string, GameObject> prefabCache = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
	private ObjectPool pool = new ObjectPool();
	/// <summary>
	/// Holds pooled instances not yet recycled; entries can become destroyed (Unity null) and are
	/// purged before collection.
	/// </summary>
	private List<GameObject> spawnList = new List<GameObject>();
		
	/// <summary>
	/// Starts as "lobby", so a first OnPreLoadLevel("lobby") takes the same-level branch.
	/// </summary>
	private string preLevel = "lobby";

	public bool IsPrefabCache(string resName)
	{
		return prefabCache.ContainsKey(resName);
	}

	/// <summary>
	/// The entry is removed only while recycling is off; with recycling on this call does nothing.
	/// </summary>
	public void RemovePrefabCache(string resName)
	{
		if (this.UnuseRecycle())
			prefabCache.Remove(resName);
	}

	/// <summary>
	/// On a miss, opens the monster bundle, loads "monster/&lt;resName&gt;.prefab" (e.g. "Orc"
	/// gives "monster/Orc.prefab"), caches it, then unloads the bundle info. A failed load caches
	/// nothing, so the next call retries.
	/// </summary>
	public GameObject GetPrefab(string resName)
	{
		GameObject prefab = null;
		if (prefabCache.ContainsKey(resName))
		{
			prefab = prefabCache[resName];
			return prefab;
		}

		AssetBundleInfo info = Global.assetBundleMgr.LoadMonsterAssetBundle(resName);

		string prefabPath = "monster/" + resName + ".prefab";
		prefab = AssetBundleLoader.Load<GameObject>(prefabPath);
		if (null == prefab)
		{
			Debug.LogErrorPopup(string.Format("[ERROR] prefab({0}) is NOT EXIST!", prefabPath));
			return null;
		}

		prefabCache.Add(resName, prefab);

		if (info != null)
			info.Unload();

		return prefab;
	}

	/// <summary>
	/// Keys are bundle names and values are ids that Global.db maps to prefab names; each bundle is
	/// opened once. Names already cached are skipped, and failed loads are logged and skipped.
	/// </summary>
	public void LoadPrefabs(Dictionary<string, List<int>> dicBundle)
	{
		string prefabName = string.Empty;
		string prefabPath = string.Empty;
		foreach (string name in dicBundle.Keys)
		{
			List<int> enhanceList = dicBundle[name];
			AssetBundleInfo info = Global.assetBundleMgr.LoadAssetBundle(name);

			foreach(int effectId in enhanceList)
			{
				prefabName = Global.db.GetPrefabName(effectId);

				if (prefabCache.ContainsKey(prefabName))
					continue;

				prefabPath = "monster/" + prefabName + ".prefab";
				GameObject prefab = AssetBundleLoader.Load<GameObject>(prefabPath);
				if (null == prefab)
				{
					Debug.LogErrorPopup(string.Format("[ERROR] prefab({0}) is NOT EXIST!", prefabPath));
					continue;
				}

				prefabCache.Add(prefabName, prefab);
			}

			if (info != null)
				info.Unload ();
		}
	}

	/// <summary>
	/// Keeps only entries whose key matches some usedList entry, ignoring case. Keys are gathered
	/// first because removing inside the enumeration would invalidate the enumerator.
	/// </summary>
	public void RemovePrefabCacheWithUsedList(List<string> usedList)
	{
		List<string> removeList = new List<string>();
		Dictionary<string, GameObject>.Enumerator it = prefabCache.GetEnumerator();
		while (it.MoveNext())
		{
			if (removeList.Contains(it.Current.Key) == true)
				continue;

			string used = usedList.Find(delegate(string d) { return String.Compare(d, it.Current.Key, StringComparison.OrdinalIgnoreCase) == 0; });
			if (used == null)
				removeList.Add(it.Current.Key);
		}

		// remove
		for (int i = 0; i < removeList.Count; ++i)
			prefabCache.Remove(removeList[i]);
		return;
	}

	/// <summary>
	/// The prefab is returned through the ref even when recycling is off.
	/// </summary>
	public GameObject Spawn(string resName, ref GameObject prefab)
	{
		prefab = this.GetPrefab(resName);
		if (null == prefab)
			return null;

		GameObject obj = null;

		// Direct instances are not added to spawnList, so Collect never sees them.
		if (this.UnuseRecycle())
		{
			obj = UnityEngine.Object.Instantiate(prefab) as GameObject;
		    return obj;
		}

		bool onInit = false;
		// The pool runs this callback only when it instantiates a new object, so onInit separates
		// fresh instances from reused ones.
		obj = pool.Spawn(prefab, (_obj) =>
		{
			++spawncreate;
			onInit = true;
		});

		spawnList.Add(obj);
		
		if (onInit)
			return obj;

		++spawnreuse;

		// A reused instance gets its layer and materials restored from the prefab, and its tagged
		// children switched back on.
		RebuildMaterial(obj, prefab);
		RebuildActive(obj.transform);

		return obj;
	}

	/// <summary>
	/// Skinned renderers take priority; only a prefab without any falls back to mesh renderers plus
	/// an animation resample.
	/// </summary>
	public void RebuildMaterial(GameObject obj, GameObject prefab)
	{
		if (obj.layer != prefab.layer)
			NGUITools.SetLayer(obj, prefab.layer);
		
		var prefabSkins = prefab.GetComponentsInChildren<SkinnedMeshRenderer>(true);
		if (prefabSkins.Length > 0)
		{
			RebuildMaterial(prefabSkins, obj.GetComponentsInChildren<SkinnedMeshRenderer>(true));
		}
		else
		{
			RebuildMaterial(prefab.GetComponentsInChildren<MeshRenderer>(true), obj.GetComponentsInChildren<MeshRenderer>(true));
			// 애니메이션 계산이 완료 안된 상태로 전투중 온게임이 스폰됨. 그 보정.
			Animation anim = obj.animation;
			if (anim != null)
			{
				// Only the first animation state is sampled at time zero and then disabled, posing
				// the model on its first frame.
				foreach (AnimationState state in anim)
				{
					state.time = 0;
					state.enabled = true;
					state.weight = 1;
					anim.Sample();
					state.enabled = false;
					break;	
				}
			}
		}
	}

	/// <summary>
	/// Walks the whole hierarchy, descending into inactive children too. It reactivates only
	/// inactive objects tagged RemoveInDie or RemoveInLobby.
	/// </summary>
	public void RebuildActive(Transform t)
	{
		if (null == t)
			return;

		if (t.gameObject.activeSelf == false)
		{
			if (t.CompareTag(Tag.RemoveInDie) || t.CompareTag(Tag.RemoveInLobby))
				t.gameObject.SetActive(true);
		}

		for (int i = 0; i < t.childCount; ++i)
			RebuildActive(t.GetChild(i));
	}

	/// <summary>
	/// Pairs renderers by object name, so every destination sharing a source's name gets that
	/// material. Sources with a null sharedMaterial are skipped.
	/// </summary>
	private void RebuildMaterial(Renderer[] sourRs, Renderer[] destRs)
	{
		for (int i = 0; i < sourRs.Length; ++i)
			for (int k = 0; k < destRs.Length; ++k )
				if (destRs[k].name == sourRs[i].name && sourRs[i].sharedMaterial != null)
					destRs[k].material = sourRs[i].sharedMaterial;
	}

	public void RecycleOrDestroy(GameObject obj)
	{
		if (this.UnuseRecycle())
			UnityEngine.Object.Destroy(obj);
		else
			Recycle(obj);
	}

	/// <summary>
	/// The pool detaches the object, and it is then reparented under this component.
	/// </summary>
	public void Recycle(GameObject obj)
	{
        if(this.UnuseRecycle())
            return;

        if (obj == null)
             return;              

		spawnList.Remove(obj);
		pool.Recycle(obj);

		obj.transform.parent = this.transform;
	}

	/// <summary>
	/// Destroys only pooled (inactive) objects; spawned objects stay alive but are no longer
	/// tracked.
	/// </summary>
	public void Clear()
	{
		pool.Clear();
		prefabCache.Clear();
		spawnList.Clear();
	}

	/// <summary>
	/// This works only when the object's name equals its resource name; pool instances carry the
	/// prefab name.
	/// </summary>
	public void RemoveCache(GameObject obj)
	{
		if (obj == null)
			return;

		prefabCache.Remove(obj.name);
	}

	public void CollectWithHeroList(List<int> heroIdList)
	{		
		spawnList.RemoveAll(d => d == null);

		List<string> heroPrefabNameList = new List<string>();
		for (int i = 0; i < heroIdList.Count; ++i)
		{
			string resName = Global.db.GetCharacterPrefabName(heroIdList[i], CHARACTER_TYPE.Player);
			heroPrefabNameList.Add(resName);

			// The name compare is exact and case-sensitive, and only the first match per hero is
			// recycled.
			GameObject obj = spawnList.Find(d => d.name == resName);
			if (obj != null)
				this.Recycle(obj);
		}

		// Any other spawned objects are dropped from tracking without being recycled.
		spawnList.Clear();

		// Keys are copied so the cache can be edited in the loop; only exact hero prefab names
		// survive.
		List<string> removeList = new List<string> (prefabCache.Keys);
		foreach (string key in removeList)
		{
			if (heroPrefabNameList.Exists(d => d == key) == true)
				continue;

			prefabCache.Remove(key);
		}
	}

	public bool UnuseRecycle()
	{
		if (!ServerInfo.UseModelRecycle)
			return true;

		return false;
	}

	/// <summary>
	/// Recycle removes each element, so the list shrinks to empty. Nulls are purged first because
	/// Recycle returns early on null, which would leave spawnList[0] in place forever.
	/// </summary>
	public void Collect()
	{
        if(this.UnuseRecycle())
            return;

		spawnList.RemoveAll(d => d == null);

		while (spawnList.Count > 0)
			this.Recycle(spawnList[0]);
	}

	/// <summary>
	/// Recycling off: everything is cleared and the method returns before preLevel is updated.
	/// </summary>
	public void OnPreLoadLevel(string level)
	{		
		if (this.UnuseRecycle())
		{
			this.Clear();
			return;
		}

		if (this.preLevel == level)
		{
			this.Collect();
		}
		else
		{
			// On a new level, pooled instances are destroyed before the hero list decides which
			// prefabs stay cached.
			this.pool.Clear();

			List<int> heroIdList = new List<int>();
			for (int i = 0; i < Global.me.deck.slotLength; ++i)
			{
				MyHeroInfo myHero = Global.me.GetCurrentDeckHero(i);
				if (myHero == null)
					continue;

				heroIdList.Add(myHero.HeroId);
			}

			// Levels are matched by substring of the name.
			if (level.Contains("skillpreview"))
			{
				heroIdList.Add(LobbyPreviewManager.PreviewHeroId);
			}
			else if (level.Contains("sceneLevel"))
			{
				switch( LevelPlayData.StageType )
				{
					case STAGE_TYPE.BattleWorld:
					case STAGE_TYPE.PVP3vs3:
					case STAGE_TYPE.RealtimePVP1vs1:
					case STAGE_TYPE.RealTimeBattleWorld:
					case STAGE_TYPE.TournamentPvp:
					case STAGE_TYPE.PVP1vs1:
						{
							// Enemy slots are counted with the local deck's slotLength.
							for (int i = 0; i < Global.me.deck.slotLength; ++i)
							{
								MyHeroInfo myHero = Global.userMgr.GetHeroInfoAt(CHARACTER_TYPE.Enemy, i);
								if (myHero == null)
									continue;

								heroIdList.Add(myHero.HeroId);
							}
						}
						break;
					case STAGE_TYPE.VillainSiege_Multi:
						{
							PvePlayer pve = MonsterNetwork.player.properties.GetValueProtoBuf<PvePlayer>(CustomProperty.MY_PLAYER_SS);
							// Reads exactly three slots from this player's PvePlayer deck.
							for (int i = 0; i < 3; ++i)
							{
								MyHeroInfo myHero = pve.GetCurrentDeckHero(i);
								if (myHero == null)
									continue;

								heroIdList.Add(myHero.HeroId);
							}
						}
						break;
				}
			}

			this.CollectWithHeroList(heroIdList);
		}

		this.preLevel = level;
	}
}
