/*
 * Shows the outcome of an ISO8 enchant by animating the experience bar from the item's old state
 * to its new one, level by level. Show records the start and end levels and exp, copies the old
 * item and its abilities, and starts ShowExpRoutine. That routine advances a time value each frame
 * and hands it to ShowExp until ShowExp reports the end. UpdateEnchantLabel reveals the level
 * change and ability comparison once curEnchantLv reaches destEnchantLv. Close stays disabled
 * until the animation ends, and cancel first skips the animation, then closes.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;


public class ISO8UpgradeResultPopup : PopupBase
{
	public ItemIcon itemIcon;
	public UILabel labelItemName;
	public GameObject objectResult;
	public UILabel labelItemEnchantLv;
	public UILabel labelItemDesc;
	public UISprite spriteChangeGrade;
	public UILabel labelResultEnchantLv;
	public AbilityListView viewAbility;
	public UIProgressBar progressExp;
	public UILabel labelBigSuccess;
	public UILabel labelPercent;
	public UIButton closeButton;
	public GameObject progressParticle;
	public GameObject increaseParticle;
	public AudioSource audioPopup;
	public AudioSource audioCountLoop;
	private string itemName = string.Empty;
	private int itemGrade;
	/// <summary>
	/// Set when the new level is at or above ISO8EnchantMax; OnClickOk then reloads the ISO8 scene.
	/// </summary>
	private bool isMaxEnchantLv;
	private int beginEnchantLv;
	private int curEnchantLv;
	private int destEnchantLv;
	/// <summary>
	/// Bar endpoints in exp points. expOrigin is where the current segment starts, expDest is the
	/// final exp at destEnchantLv, and expMax is the threshold of the level being filled.
	/// </summary>
	private float expOrigin;
	private float expDest;
	private float expMax;
	/// <summary>
	/// oldItem keeps the previous level and curItem the newly reached one as each level is gained
	/// during the animation.
	/// </summary>
	private MyItem oldItem;
	private MyItem curItem;
	private Coroutine coroutine;
	private List<Ability> initAbilities = new List<Ability>();

	public void Show(MyItem oldItemInfo, MyItem itemInfo, bool bigSuccess)
	{
		this.Show();
		if (this.audioPopup)
		{
			Global.audioMgr.PlaySFX(this.audioPopup, false);
		}
		this.closeButton.isEnabled = false;
		this.isMaxEnchantLv = (Global.constant.ISO8EnchantMax <= itemInfo.EnchantLv);
		this.itemGrade = itemInfo.Data.grade;
		this.beginEnchantLv = (this.curEnchantLv = oldItemInfo.EnchantLv);
		this.destEnchantLv = itemInfo.EnchantLv;
		this.expOrigin = oldItemInfo.enchantExp;
		this.expDest = itemInfo.enchantExp;
		this.itemName = oldItemInfo.Data.Name;
		this.oldItem = oldItemInfo.Copy(true);
		this.curItem = oldItemInfo.Copy(true);
		this.progressParticle.SetActive(false);
		this.increaseParticle.SetActive(false);
		this.labelResultEnchantLv.text = string.Empty;
		this.spriteChangeGrade.gameObject.SetActive(false);
		// Copies of the abilities before the enchant, used as the baseline for the comparison
		// shown at the final level.
		this.initAbilities.Clear();
		using (List<Ability>.Enumerator enumerator = oldItemInfo.Abilities.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				Ability item = enumerator.Current.Copy();
				this.initAbilities.Add(item);
			}
		}
		// With no level gained, ShowExp never calls UpdateEnchantLabel, so the abilities are set
		// here without a comparison.
		if (this.beginEnchantLv == this.destEnchantLv)
		{
			this.viewAbility.SetData(ref this.initAbilities, false);
		}
		this.labelItemName.text = oldItemInfo.Name;
		// Threshold for the level after the old one; for example, old level 3 looks up level 4's
		// requirement. If the table has no entry, expMax stays 0 and no animation is started.
		ISO8EnchantLevelData iso8EnchantLevelData = Global.db.GetISO8EnchantLevelData(itemInfo.Data.grade, oldItemInfo.EnchantLv + 1);
		this.expMax = (iso8EnchantLevelData != null) ? (float)iso8EnchantLevelData.exp : 0f;
		if (iso8EnchantLevelData != null)
		{
			float ratio = (float)itemInfo.enchantExp / (float)iso8EnchantLevelData.exp;
			int percent = (int)Mathf.Floor(ratio * 100f);
			this.labelPercent.text = $"{percent}%";
			this.coroutine = base.StartCoroutine(this.ShowExpRoutine());
		}
		if (this.itemIcon)
		{
			this.itemIcon.Init(oldItemInfo.Data.Icon, oldItemInfo.Data.Icon_Alpha, oldItemInfo.Data.grade, oldItemInfo.EnchantLv, 0, false, false, true);
		}
		if (this.labelItemName)
		{
			this.labelItemName.text = oldItemInfo.Name;
		}
		if (this.labelBigSuccess)
		{
			this.labelBigSuccess.gameObject.SetActive(bigSuccess);
			if (bigSuccess)
			{
				this.labelBigSuccess.text = string.Format(Localization.Get("LB_ENCHANT_BIG_SUCCESS"), Global.constant.ISO8_BIG_SUCCESS_FACTOR);
			}
		}
		if (this.labelItemEnchantLv)
		{
			this.labelItemEnchantLv.text = this.curEnchantLv.ToString();
		}
		if (this.objectResult && this.curEnchantLv != this.destEnchantLv)
		{
			this.objectResult.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Jumps straight to the end. It sets the final level, loads the threshold after it and
	/// refreshes the labels. It then calls ShowExp with t at 1 so the final branch draws the end
	/// state and re-enables close.
	/// </summary>
	public void StopShowExpRoutine()
	{
		if (this.coroutine != null)
		{
			base.StopCoroutine(this.coroutine);
			this.coroutine = null;
			this.curEnchantLv = this.destEnchantLv;
			this.curItem.EnchantLv = this.curEnchantLv;
			ISO8EnchantLevelData destLevelData = Global.db.GetISO8EnchantLevelData(this.itemGrade, this.destEnchantLv + 1);
			if (destLevelData != null)
			{
				this.expMax = (float)destLevelData.exp;
			}
			this.UpdateEnchantLabel();
			float next = 1f;
			this.ShowExp(ref next);
		}
	}

	/// <summary>
	/// Draws one frame of the bar and returns true when done. Example: old level 3 has 40 exp
	/// toward a 100 threshold, and new level 4 has 30 exp toward 200. The first segment lerps 40 to
	/// 100, then expOrigin becomes 0 and expMax 200. The second segment lerps 0 to 30 and stops at
	/// 15%.
	/// </summary>
	private bool ShowExp(ref float t)
	{
		if (this.curEnchantLv < this.destEnchantLv)
		{
			int exp = (int)Mathf.Lerp(this.expOrigin, this.expMax, t);
			float ratio = (float)exp / this.expMax;
			this.progressExp.value = ratio;
			int percent = (int)Mathf.Floor(ratio * 100f);
			this.labelPercent.text = $"{percent}%";
			// A full bar or t reaching 1 ends the segment; particles are toggled off and on to
			// restart their effects, and t is reset through the ref for the next segment.
			if (this.progressExp.value >= 1f || t >= 1f)
			{
				this.increaseParticle.SetActive(false);
				this.increaseParticle.SetActive(true);
				this.progressParticle.SetActive(false);
				this.progressParticle.SetActive(true);
				this.curEnchantLv++;
				Global.audioMgr.PlaySFX("level up", 0f, false);
				this.oldItem.EnchantLv = this.curItem.EnchantLv;
				this.curItem.EnchantLv = this.curEnchantLv;
				this.expOrigin = 0f;
				ISO8EnchantLevelData nextLevelData = Global.db.GetISO8EnchantLevelData(this.itemGrade, this.curEnchantLv + 1);
				this.expMax = (nextLevelData != null) ? (float)nextLevelData.exp : this.expMax;
				t = 0f;
				this.UpdateEnchantLabel();
				// Reaching ISO8EnchantMax ends the animation at once, enabling close and stopping
				// the loop sound.
				if (this.curEnchantLv >= Global.constant.ISO8EnchantMax)
				{
					this.closeButton.isEnabled = true;
					this.progressParticle.SetActive(false);
					if (this.audioCountLoop)
					{
						this.audioCountLoop.Stop();
						this.audioCountLoop.enabled = false;
					}
					return true;
				}
			}
		}
		else
		{
			int exp = (int)Mathf.Lerp(this.expOrigin, this.expDest, t);
			float ratio = (float)exp / this.expMax;
			this.progressExp.value = ratio;
			int percent = (int)Mathf.Floor(ratio * 100f);
			this.labelPercent.text = $"{percent}%";
			// The final segment ends when the lerped exp reaches expDest or t reaches 1. The bar
			// is then snapped to the exact expDest ratio, since the int cast in the lerp can fall
			// short.
			if ((float)exp >= this.expDest || t >= 1f)
			{
				float finalRatio = this.expDest / this.expMax;
				this.progressExp.value = finalRatio;
				percent = (int)Mathf.Floor(finalRatio * 100f);
				this.labelPercent.text = $"{percent}%";
				this.closeButton.isEnabled = true;
				this.progressParticle.SetActive(false);
				if (this.audioCountLoop)
				{
					this.audioCountLoop.Stop();
					this.audioCountLoop.enabled = false;
				}
				return true;
			}
		}
		return false;
	}

	private IEnumerator ShowExpRoutine()
	{
		if (this.audioCountLoop)
		{
			Global.audioMgr.PlaySFX(this.audioCountLoop, true);
		}
		this.progressParticle.SetActive(true);
		float t = 0f;
		for (;;)
		{
			// Adding half of deltaTime per frame makes each segment last about two seconds.
			t += Time.deltaTime * 0.5f;
			if (this.ShowExp(ref t))
			{
				break;
			}
			yield return 0;
		}
		this.coroutine = null;
		yield break;
	}

	private void UpdateEnchantLabel()
	{
		this.labelItemName.text = MyItem.GetName(this.itemName, this.curEnchantLv);
		if (this.itemIcon)
		{
			this.itemIcon.UpdateEnchantInfo(this.curEnchantLv);
		}
		// Only at the final level does the popup show the begin and end level pair, the grade
		// change sprite, and the comparison between the starting ability copies and curItem's
		// abilities.
		if (this.curEnchantLv == this.destEnchantLv)
		{
			this.labelItemEnchantLv.color = CommonColor.ColorAbilityBase;
			this.labelItemEnchantLv.text = this.beginEnchantLv.ToString();
			this.labelResultEnchantLv.color = CommonColor.ColorAbilityChange;
			this.labelResultEnchantLv.text = this.destEnchantLv.ToString();
			this.spriteChangeGrade.gameObject.SetActive(true);
			this.viewAbility.SetData(ref this.initAbilities, this.curItem.Abilities);
			if (this.objectResult)
			{
				this.objectResult.gameObject.SetActive(true);
			}
		}
	}

	public void OnClickOk()
	{
		this.Hide();
		if (this.isMaxEnchantLv)
		{
			Global.sceneMgr.SwitchScene(SCENE.ISO8, true);
		}
	}

	public override void Hide()
	{
		if (this.audioCountLoop)
		{
			this.audioCountLoop.Stop();
			this.audioCountLoop.enabled = false;
		}
		base.Hide();
	}

	public override void OnClickCancel()
	{
		if (this.coroutine != null)
		{
			this.StopShowExpRoutine();
		}
		else
		{
			this.OnClickOk();
		}
	}
}
