/*
 * Keeps a ring of arrows around the active hero that point toward monsters while none of them is
 * on screen. Each frame, Update moves the ring to the hero and passes the round's monster list to
 * SetMobList. SetMobList filters the list with IsShow, keeps the nearest MAX_ARROW_COUNT, and
 * reconciles mobArrowList against the result. Monsters that dropped out return their arrows to a
 * pool through Hide and Push, and the remaining ones get an arrow from Pop and are aimed by Set.
 * Boss and normal arrows use separate pools and prefabs, and the center marker shows only while at
 * least one arrow is active.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class MobNavigation : MonoBehaviour {
	/// <summary>
	/// These are range limits in world units. IsShow squares them and compares against the squared
	/// distance, and a value of 0 or less turns that limit off.
	/// </summary>
	public float MIN_RANGE;
	public float MAX_RANGE = 100;
	public int MAX_ARROW_COUNT = 1;
   	public float CENTER_RADIUS = 1.1f;

    public GameObject centerPrefab;		
	public GameObject mobArrowPrefab;
	public GameObject bossArrowPrefab;
	
	private GameObject center;
	/// <summary>
	/// Monsters that currently own an arrow. Each value is an active arrow parented to this object.
	/// </summary>
	private Dictionary<AI, GameObject> mobArrowList = new Dictionary<AI, GameObject>();
	private List<GameObject> mobArrowPool = new List<GameObject>();
	private List<GameObject> bossArrowPool = new List<GameObject>();
	private List<AI> activeMobList = new List<AI>();
	private List<AI> removeMobList = new List<AI>();
	
	[HideInInspector]
	public bool keepShow = false;
	
	private void Start() {
		if ( centerPrefab != null )
		{
			center = Instantiate(centerPrefab, Vector3.zero, Quaternion.identity) as GameObject;
			center.transform.parent = transform;
			center.transform.localPosition = new Vector3(0, 0, 0);		
		}
	}
	
	public void SetMobList(List<AI> _mobList) {
		bool	setcenter	= false;
		activeMobList.Clear();				
		
		int count = _mobList.Count;
		
        for (int i = 0; i < count; i++) {
			
            if (_mobList[i] != null && IsShow(_mobList[i])) {
				// A single visible monster suppresses every arrow: the loop stops here and the
				// list is cleared below.
				if ( !keepShow && _mobList[i].aniCtrl.IsVisible )
				{
					// 화면에 몬스터가 보일 때는 자동화살표 표시 꺼둬서 중앙 안 뜨게.
					setcenter	= true;
					break;
				}
                activeMobList.Add(_mobList[i]);
			}
        }
		
		if ( setcenter )
		{
			activeMobList.Clear();
		}else
		{
			// Squared distance sorts in the same order as true distance, so the nearest comes
			// first. For example, with MAX_ARROW_COUNT 1 and three candidates, only the closest
			// keeps an arrow.
			activeMobList.Sort(delegate(AI lhs, AI rhs) { return Dist(lhs).CompareTo(Dist(rhs)); });		
						
        	float exceed = activeMobList.Count - MAX_ARROW_COUNT;
        	if (exceed > 0) {
            	activeMobList.RemoveRange(MAX_ARROW_COUNT, (int)exceed);
        	}
		}

        removeMobList.Clear();
        // Removals are collected first and hidden afterwards, because Hide removes keys from
        // mobArrowList, which cannot be changed while it is being enumerated.
        foreach (var kv in mobArrowList) { // 기존에 표시 중인 화살표 중에서
            if (!activeMobList.Contains(kv.Key)) { // 목록에서 빠진 게 있으면
                removeMobList.Add(kv.Key); // 삭제 리스트에 추가
            }
        }
		
        for (int i = 0; i < removeMobList.Count; i++) { // 삭제 리스트에 있는 화살표 처리
            Hide(removeMobList[i]);
        }

        for (int i = 0; i < activeMobList.Count; i++) { // 화살표 표시
            Set(activeMobList[i]);
        }
		
		if ( center != null )
		{			
			// Hidden whenever no arrow is active, including when a visible monster suppressed them
			// all.
			center.SetActive ( activeMobList.Count > 0 );
		}
    }
	
	private bool IsShow(AI ai) {
        if (ai == null) { return false; }
        if (ai.aniCtrl == null) { return false; }
        if (ai.IsDead()) { return false; }
        if (ai.IsGimmick()) { return false; }

        if ( keepShow )
        {
            return true;
        }
    
		float dist = Dist(ai);
		if (MIN_RANGE > 0 && dist < MIN_RANGE * MIN_RANGE) { return false; }
		if (MAX_RANGE > 0 && dist > MAX_RANGE * MAX_RANGE) { return false; }
        return true;
    }

    /// <summary>
    /// Returns the squared distance to skip the square root. A null AI gets float.MaxValue and so
    /// sorts last.
    /// </summary>
    private float Dist(AI ai) {
		if (ai == null) { return float.MaxValue; }
        return (ai.transform.position - transform.position).sqrMagnitude;
    }

    private void Set(AI ai) {
        if (ai == null) {
            return;
        }

        GameObject arrow;
        if (!mobArrowList.ContainsKey(ai)) {
            arrow = Pop(ai);
            mobArrowList.Add(ai, arrow);
        } else {
            arrow = mobArrowList[ai];
        }

        Vector3 dir = ai.transform.position - transform.position;
        // Flattened onto the ground plane so the arrow stays level whatever the height difference.
        dir.y = 0.0f;
        dir.Normalize();

        Quaternion q = Quaternion.FromToRotation(new Vector3(0f, 0f, 1f), dir);
        // Rotating forward (0,0,1) onto dir places the arrow CENTER_RADIUS out toward the monster.
        // With the default 1.1, a monster due +x gives a local position of (1.1, 0, 0).
        arrow.transform.localPosition = q * new Vector3(0f, 0f, CENTER_RADIUS); // 중앙(0, 0)에서 arrowdist 만큼 떨어진 위치
        q = Quaternion.FromToRotation(new Vector3(0f, 0f, 1f), dir);
        arrow.transform.localRotation = q;
    }

    private void Hide(AI ai) {
        if (ai == null) { return; }
        if (mobArrowList.ContainsKey(ai)) {
            Push(ai, mobArrowList[ai]);
            mobArrowList.Remove(ai);
        }
    }

    private GameObject Pop(AI ai) {
        // The pool is chosen by IsBoss both here and in Push, so a recycled arrow keeps the prefab
        // that matches its monster type.
        List<GameObject> pool = ai.IsBoss() ? bossArrowPool : mobArrowPool;
        GameObject arrow;
        if (pool.Count > 0) {
            arrow = pool[0];
            arrow.SetActive(true);
            pool.RemoveAt(0);
        } else {
            arrow = Instantiate(ai.IsBoss() ? bossArrowPrefab : mobArrowPrefab, Vector3.zero, Quaternion.identity) as GameObject;
            arrow.transform.parent = transform;
        }
        return arrow;
    }

    private void Push(AI ai, GameObject arrow) {
        arrow.SetActive(false);
        List<GameObject> pool = ai.IsBoss() ? bossArrowPool : mobArrowPool;
        pool.Add(arrow);
    }
    
    private void Update()
    {
    	GameObject heroObj = LevelManager.Instance.GetActiveHeroObject();
		if (heroObj != null)
		{
			// Follows the hero, 0.2 above its position.
			transform.position = new Vector3(heroObj.transform.position.x, heroObj.transform.position.y + 0.2f, heroObj.transform.position.z);
		}
		
		List<AI> mobAIList = LevelRoundData.Instance.GetMobAIList();
		if(mobAIList != null)
		{
			SetMobList(mobAIList);
		}
    }
}
