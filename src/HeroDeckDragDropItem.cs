/*
 * Supplies a drag-and-drop base with the hero to show, the card object to clone while dragging,
 * and the deck settings that SetData copies onto that clone.
 */
using UnityEngine;

public class HeroDeckDragDropItem : UIDragDropItem
{
    public float scale = 1.1f;
	
	public GameObject heroCardObj;

	private MyHeroInfo heroInfo = null;
	public MyHeroInfo HeroInfo{set{heroInfo = value;}}

	public bool isInDeck = true;
    public bool leaveDeckEnabled = true;
	
	void Start(){
		// Set in code so every instance drags a copy instead of moving the slot itself.
		cloneOnDrag = true;		
	}
	
	int GetHeroId(){
		if(heroInfo != null){
			return heroInfo.HeroId;
		}
		// -1 marks an empty slot; IsDraggable rejects any id of zero or below.
		return -1;
	}

	protected override bool IsDraggable()
	{
		int heroId = GetHeroId();
		if ( heroId <= 0 ) return false;
		if(heroCardObj != null){return true;}
		return false;
	}
	
	protected override GameObject GetPrefab()
	{	
		if(heroCardObj != null){
			return heroCardObj;
		}
		// Falls back to this object when no card is assigned, though IsDraggable already refuses
		// that case.
		return gameObject;
	}
	
	protected override void SetData( GameObject obj )
	{
		HeroManageHeroListItem heroManageItem = obj.GetComponent<HeroManageHeroListItem>();
		if(heroManageItem != null){
			heroManageItem.SetData(null,heroInfo,false,HeroCard.Type.Default, true);
		}
		
		HeroCardDragDropItem heroCard = obj.GetComponent<HeroCardDragDropItem>();
		if(heroCard != null){
			heroCard.isInDeck = isInDeck;
            heroCard.scale = scale;
            heroCard.leaveDeckEnabled = leaveDeckEnabled;
			heroCard.restriction = UIDragDropItem.Restriction.BothDirection;
		}
	}
}
