/*
 * Popup comparing the current comics card with a candidate side by side. Show stores both items
 * and the equip delegate on the singleton before showing it. On a first open Start fills the
 * cards; on later opens Show_ refills them because Start has already run. Equip asks for
 * confirmation, closes the popup, then calls the delegate.
 */
using UnityEngine;

public class ComicsCardComparePopup : AbstractPopupUI<ComicsCardComparePopup>
{
	[System.Serializable]
	public class CardInfo
	{
		public GameObject cardParent;
		public OptionViewer optionViewer;
		public UILabel labelCardName;
		public UILabel labelCardGrade;
		public GameObject[] gradeStars;

		ComicsCard card;

		public void Init(MyItem myItem)
		{
			// The card view is created once per CardInfo and reused by later Init calls.
			if(card == null)
			{
				card = Global.me.myComicsCard.CreateAndAttachCard(cardParent);
			}

			if(null == myItem || null == myItem.Data || null == card)
				return;

			int grade = myItem.Data.grade;

			card.SetData(0, myItem);
			optionViewer.SetRandomOption(myItem, null);
			
			labelCardName.text = myItem.Name;
			labelCardGrade.text = CommonColor.GradeColorText(grade-1);


			// Each star is on when its 1-based position is within the grade, e.g. grade 3 with 5
			// stars lights the first three.
			for(int i = gradeStars.Length, cnt = 0; cnt < i; cnt++)
			{
				if(gradeStars.Valid(cnt) && gradeStars[cnt] != null)
				{
					gradeStars[cnt].SetActive((cnt+1)<=grade);
				}
			}
		}
	}

	public CardInfo currentCardInfo;
	public CardInfo nextCardInfo;

	bool started = false;
	MyItem currentMyItem;
	MyItem nextMyItem;

	PopupUI.PopupDelegate equipDelegate;

	public static void Show(MyItem currentMyItem, MyItem nextMyItem, PopupUI.PopupDelegate equipDelegate)
	{
		instance.currentMyItem = currentMyItem;
		instance.nextMyItem = nextMyItem;
		instance.equipDelegate = equipDelegate;
		instance.Show_();

	}
	
	private void Show_()
	{		
		base.OnShow();

		// A freshly loaded popup has not run Start yet, so the first fill is left to Start.
		if(started)
			Init();
	}

	void Start()
	{	
		started = true;

		Init();
	}

	void Init()
	{
		if(currentMyItem == null || nextMyItem == null)
			return;

		currentCardInfo.Init(currentMyItem);
		nextCardInfo.Init(nextMyItem);
	}

	public void OnClickEquip()
	{
		Global.popup.ShowOkCancel(Localization.Get("POPUP_EQUIP_ERROR"), delegate() {
			OnClose();
			equipDelegate();
		}, null, null);
	}
}
