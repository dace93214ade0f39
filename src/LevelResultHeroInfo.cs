using System.Collections;
using UnityEngine;

/// <summary>
/// One hero card of a stage result: the hero, its level and an experience gauge that counts up
/// from the level and experience the hero had when the stage began (LevelPlayData's snapshot) to
/// what it has now, flagging each level gained. The callback passed to SetData runs when the count
/// ends.
/// </summary>
public class LevelResultHeroInfo : MonoBehaviour
{
	public GameObject info;
	public UITexture heroTexture;
	public UILabel levelLabel;
	public UISlider expSlider;
	public UILabel expRatio;
	public GameObject levelUp;
	public GameObject maxLevel;
	public GameObject newTier;
	/// <summary>
	/// The experience bonus of a hero in best condition.
	/// </summary>
	public UILabel bestConditionLabel;

	protected MyHeroInfo heroInfo;
	/// <summary>
	/// The level the count is at; it rises as the gauge fills.
	/// </summary>
	protected int levelOrigin;
	protected int levelDest;
	protected int expOrigin;
	protected int expDest;
	protected int expMax;
	protected CallbackEndExpCount callbackEndCount;
	protected Coroutine showExpCoroutine;
	int startLevel;

	/// <summary>
	/// A null hero leaves the card empty.
	/// </summary>
	public virtual void SetData(MyHeroInfo heroInfo, CallbackEndExpCount _callbackEndCount = null)
	{
		callbackEndCount = _callbackEndCount;
		this.heroInfo = heroInfo;
		info.SetActive(heroInfo != null);
		if (heroInfo == null)
			return;

		levelUp.SetActive(false);
		maxLevel.SetActive(false);
		if (bestConditionLabel != null)
			bestConditionLabel.gameObject.SetActive(false);

		LevelHero before = LevelPlayData.GetLevelHero(heroInfo.HeroId);
		levelOrigin = before != null ? before.Level : heroInfo.Level;
		expOrigin = before != null ? before.Exp : heroInfo.Exp;
		expMax = before != null ? before.expMax : heroInfo.ExpMax;
		startLevel = levelOrigin;
		levelDest = heroInfo.Level;
		expDest = heroInfo.Exp;

		expSlider.value = expMax > 0 ? (float)expOrigin / expMax : 0f;
		expRatio.text = string.Format("{0}%", (int)(expSlider.value * 100));
		levelLabel.text = string.Format(Localization.Get("COMMON_LV"), levelOrigin);
		if (newTier != null)
			newTier.SetActive(heroInfo.IsNewTier);
		CommonUtil.SetCharacterTexture(heroTexture, heroInfo.Data, false);
	}

	public void Hide()
	{
		info.SetActive(false);
		heroInfo = null;
	}

	public MyHeroInfo GetHeroInfo()
	{
		return heroInfo;
	}

	/// <summary>
	/// The level the count starts from.
	/// </summary>
	public virtual int GetOriginLevel()
	{
		return startLevel;
	}

	/// <summary>
	/// The card shows a hero.
	/// </summary>
	public bool IsOpen()
	{
		return heroInfo != null && info.activeSelf;
	}

	public bool IsLevelUp()
	{
		return heroInfo != null && levelDest > GetOriginLevel();
	}

	/// <summary>
	/// Marks the bonus of a hero in best condition, in the given colour, scaled up.
	/// </summary>
	public void PlayBestCondition(Color color, float scale)
	{
		LevelHero levelHero = heroInfo != null ? LevelPlayData.GetLevelHero(heroInfo.HeroId) : null;
		if (bestConditionLabel == null || levelHero == null || !levelHero.isBestConditionAppied)
			return;
		bestConditionLabel.gameObject.SetActive(true);
		bestConditionLabel.color = color;
		bestConditionLabel.transform.localScale = Vector3.one * scale;
	}

	public void ShowExp()
	{
		if (!IsOpen())
			return;
		if (showExpCoroutine != null)
			StopCoroutine(showExpCoroutine);
		showExpCoroutine = StartCoroutine(ShowExpRoutine());
	}

	/// <summary>
	/// Fills the gauge once for each level gained, then up to the experience the hero has now.
	/// </summary>
	IEnumerator ShowExpRoutine()
	{
		int level = levelOrigin;
		float exp = expOrigin;
		while (true)
		{
			bool levelGained = level < levelDest;
			float target = levelGained ? expMax : expDest;
			exp = Mathf.MoveTowards(exp, target, Mathf.Max(1f, expMax) * Time.deltaTime);
			expSlider.value = expMax > 0 ? exp / expMax : 0f;
			expRatio.text = string.Format("{0}%", (int)(expSlider.value * 100));

			if (exp >= target)
			{
				if (!levelGained)
					break;
				level++;
				exp = 0;
				expMax = heroInfo.Data != null ? heroInfo.Data.GetExpMax(level) : expMax;
				levelOrigin = level;
				ShowLevelUp(levelDest - level < 5);
				if (level >= Global.constant.MaxLevel)
				{
					ShowBeyondLevel();
					break;
				}
			}
			yield return null;
		}

		showExpCoroutine = null;
		if (callbackEndCount != null)
			callbackEndCount();
	}

	/// <summary>
	/// Shows the level reached; withSound plays the level-up sound too (left out when many levels
	/// come in a row).
	/// </summary>
	protected void ShowLevelUp(bool withSound)
	{
		levelLabel.text = string.Format(Localization.Get("COMMON_LV"), levelOrigin);
		levelUp.SetActive(true);
		if (withSound)
			Global.audioMgr.PlaySFX("level up");
	}

	/// <summary>
	/// The hero reached the highest level.
	/// </summary>
	protected void ShowBeyondLevel()
	{
		maxLevel.SetActive(true);
		expRatio.text = Localization.Get("LB_RESULT_MAXLEVEL");
	}
}
