/*
 * Shows a shop category tab with its localized name, or hides it when the category is NONE, and
 * rebuilds it on Start, on each later enable and whenever the category changes.
 */
using UnityEngine;

public class ShopTabGroupItem : MonoBehaviour
{
	private bool mStarted;
	private SHOP_CATEGORY category_;
	public UIToggle        toggle;
	public UILabel[] labels;
	public UISprite alarm; // 공지 표시
	public SHOP_CATEGORY category 			{ get{ return category_; } set { category_ = value; InitLayout ();} }

	void Start ()
	{
		InitLayout ();
		mStarted = true;
	}

	void OnEnable()
	{
		// Skips the first OnEnable, which runs before Start.
		if(mStarted == true) {
			InitLayout();
		}
	}

	public void SetActive(bool value)
	{
		if(toggle != null) {
			toggle.gameObject.SetActive (value);
		}
	}

	private void InitLayout()
	{
		if(category == SHOP_CATEGORY.NONE) {
			SetActive (false);	
		}
		else {
			SetActive(true);
			// Category 3 gives the key SHOP_CATEGORY_3.
			string key = string.Format("SHOP_CATEGORY_{0}", (int)category);

			foreach(var item in labels) {
				item.text = Localization.Get(key);
			}
		}
	}
}
