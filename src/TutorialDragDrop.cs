/*
 * UIDragDropItem subclass that supplies the assigned prefab through GetPrefab and looks up its own
 * BoxCollider2D once, on first access.
 */
using UnityEngine;

public class TutorialDragDrop : UIDragDropItem {
	
	public GameObject prefab;

	private BoxCollider2D m_cachedBoxCollider2D;
	
	public BoxCollider2D cachedBoxCollider2D
	{
		get
		{
			if(m_cachedBoxCollider2D == null)
				m_cachedBoxCollider2D = GetComponent<BoxCollider2D>();
			
			return m_cachedBoxCollider2D;
		}
	}
	
	protected override GameObject GetPrefab() {
		return prefab;
	}
}
