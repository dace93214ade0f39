/*
 * Shows one hero card in the popularity ranking list. SetData looks up the hero group, fills the
 * card, names, optional use rate and rank, and keeps the hero id so a click can open the hero info
 * scene. Drag, press and scroll events are forwarded to a parent drag view, so the list still
 * scrolls when it is touched on a card.
 */
using UnityEngine;

public class HeroHotRankCard : MonoBehaviour {

	public UILabel lbRank;
	public HeroCard heroCard;
	public UILabel lbName;
	public UILabel lbCostumeName;

	public UILabel lbUseRate;
	public GameObject userRateRoot;

	int heroId;

	UIDragScrollView dragEventParent;
	public void SetDragScrollView(UIDragScrollView _dragEventParent){
		dragEventParent = _dragEventParent;
	}

	public void SetData(int heroGroupId, float useRate, int rank, bool showUseRate){
		var heroData = HeroHotRank.GetHeroData(heroGroupId);
		if(heroData == null) {
			// -1 marks a failed lookup, and OnClick acts only on ids above zero. The labels keep
			// their previous text.
			heroId = -1;
			return;
		}

		heroId = heroData.heroId;
		heroCard.SetData( heroData, 60, heroData.grade, false, HeroCard.Type.Default);
		lbName.text = heroData.Name;
		lbCostumeName.text = heroData.NameOfCostume;
		if(showUseRate) lbUseRate.text = CommonUtil.GetStaticDecimalPoint(useRate,1) + "%";

		userRateRoot.SetActive(showUseRate);

		if(lbRank) {
			lbRank.text =  rank.ToString("n0");
		}
	}

	public void OnClick(){
		if(heroId > 0) {
			LobbyPreviewManager.PreviewHeroId = heroId;
			Global.sceneMgr.SwitchScene(SCENE.BookHeroInfo, false); 
		}
	}

	void OnDrag(Vector2 delta)
	{
		if(dragEventParent){
			dragEventParent.SendMessage("OnDrag", delta);
		}
	}

	void OnPress(bool pressed)
	{
		if (dragEventParent){
			dragEventParent.SendMessage("OnPress", pressed);
		}
	}

	void OnScroll(float delta)
	{
		if(dragEventParent){
			dragEventParent.SendMessage("OnScroll", delta);
		}
	}
}
