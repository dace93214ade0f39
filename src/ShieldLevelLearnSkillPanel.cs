/*
 * Popup for learning a shield skill. Show fills in the skill details and picks the currency. The
 * cost is paid in cash when the tree entry's shield level is above the player's, and in coins
 * otherwise. OnClickOk compares the stored price with the player's balance. When the player is
 * short, the popup hides and an OK/Cancel prompt opens.
 */
using UnityEngine;

public class ShieldLevelLearnSkillPanel : PopupBase {
	public SceneShieldLevel	scene;
	
	public UILabel lbTitle;
	public UITexture texSkillIcon;
	public UILabel	lbDesc;
	public UISprite spriteCost;
	public UILabel lbCost;
	public UILabel lbAbility;

	/// <summary>
	/// Set by Show; chooses which of priceCash or price OnClickOk compares against.
	/// </summary>
	private bool useCash;
	private int priceCash;
	private int price;

	// Use this for initialization
	new void Awake () {
		base.Awake ();
	}

	public void Show(ShieldSkillTreeData treeData, int skillId) {
		base.Show ();

		ShieldSkillData skillData = Global.db.GetShieldSkillData (skillId);

		if (skillData == null) {
			return;
		}

		lbTitle.text = skillData.Name;
		lbAbility.text = skillData.Desc;

		CommonUtil.SetExtendTexture (texSkillIcon, skillData.SkillIcon, skillData.AlphaIcon, false);

		// A tree entry that needs a higher shield level than the player has can only be paid for
		// with cash, using the cash sprite and priceCash; otherwise the coin price applies.
		if(treeData.shieldLevel > Global.me.ShieldLevel){
			lbDesc.text = Localization.Get("LB_SHIELD_LEARNSKILL2");
			spriteCost.spriteName = "lobby_s07";
			lbCost.text = treeData.priceCash.ToString();
			priceCash = treeData.priceCash;

			useCash = true;
		} else {
			lbDesc.text = Localization.Get("LB_SHIELD_LEARNSKILL1");
			spriteCost.spriteName = "lobby_s06";
			lbCost.text = treeData.price.ToString();
			price = treeData.price;

			useCash = false;
		}
	}


	/// <summary>
	/// On a shortfall, hides this panel and opens an OK/Cancel prompt that targets Global.Root with
	/// the handler name to call on confirm.
	/// </summary>
	public void OnClickOk() {
		if (useCash) {
			if(priceCash > Global.me.Cash)
			{
				Hide();
				Global.popup.ShowOkCancel(Localization.Get("SYS_NOTENOUGH_CASH"), Global.Root, "MoveToCashShop", string.Empty);
				return;
			}
		} else {
			if(price > Global.me.Coin)
			{
				Hide();
				Global.popup.ShowOkCancel(Localization.Get("SYS_NOTENOUGH_GOLD"), Global.Root, "MoveToGoldShop", string.Empty);
				return;
			}
		}
	}

	public void OnAddShieldSkillOk()
	{
		Hide ();
		// Unlike cancel, a successful add refreshes the scene with true.
		scene.UpdateSkillInfo (true);
	}

	public override void OnClickCancel() {
		base.OnClickCancel ();
		scene.UpdateSkillInfo (false);
	}
}
