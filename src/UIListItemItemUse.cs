/*
 * Lets the player choose how many experience items to use on one hero and previews the result with
 * an animated gauge. SetData stores the hero and a copy; each plus or minus tap changes UseCount,
 * tells the owner through onItemCountChanged, and animates the copy's Exp and Level by the item's
 * useValue, leaving the real hero untouched. AnimateExp runs as a coroutine and isAnimating blocks
 * further taps until it ends. OnResult reloads the real hero and animates the copy by any
 * difference between the two.
 */
using UnityEngine;
using System.Collections;

public class UIListItemItemUse : MonoBehaviour
{
	public UITexture texture;
	public UILabel lbLevel;
	public UILabel lbName;
	public UILabel lbExpPercent;
	public UISprite spriteExp;
	public UISprite spriteBase;
	public UILabel lbUseCount;
	public UILabel lbMaxLevel;
	public UIButton btnMinus;
	public UIButton btnPlus;
	public GameObject bestCondition;

	[HideInInspector]
	public MyHeroInfo heroInfo;
	/// <summary>
	/// Preview copy that all level and Exp changes go to; heroInfo stays as the baseline for
	/// coloring raised levels.
	/// </summary>
	MyHeroInfo heroInfoClone;
	MyItem itemInfo;
	public delegate bool OnItemCountChanged(bool increase);
	OnItemCountChanged onItemCountChanged;
	private int useCount;
	bool isAnimating;

	public int UseCount
	{
		get { return this.useCount; }
		set
		{
			this.useCount = value;
			// The count label is hidden at zero.
			lbUseCount.gameObject.SetActive(this.useCount > 0);
			if (this.useCount > 0)
			{
                lbUseCount.text = string.Format(Localization.Get("MULTIPLICATION_COUNT2"), this.useCount);
			}
		}
	}

	public float ExpGauge
	{
		set
		{
			// Takes a fraction; 0.456 shows "45%" and fills 45.6% of the sprite.
			lbExpPercent.text = string.Format("{0}%", Mathf.Floor(value * 100));
			spriteExp.fillAmount = value;
		}
	}

	public int HeroLevel
	{
		get { return heroInfoClone.Level; }
		set
		{
			// The old level is kept so plus can be re-enabled when stepping down from max.
			int oldLevel = heroInfoClone.Level;
			heroInfoClone.Level = value;
			// 증가시 [-]를 붙혀 준다
			if (heroInfoClone.Level > heroInfo.Level)
			{
				lbLevel.text = string.Format("{0}{1}[-] / {2}", CommonColor.Increase, heroInfoClone.Level, heroInfoClone.LevelMax);
			}
			else
			{
				lbLevel.text = string.Format("{0} / {1}", heroInfoClone.Level, heroInfoClone.LevelMax);
			}
			// At max level the gauge and percent are hidden and plus is disabled.
			if (heroInfoClone.Level == heroInfoClone.LevelMax)
			{
				spriteBase.gameObject.SetActive(false);
				lbMaxLevel.gameObject.SetActive(true);
				btnPlus.isEnabled = false;
				lbExpPercent.gameObject.SetActive(false);
			}
			else
			{
				// Plus is re-enabled only when leaving max; otherwise it keeps the state
				// UpdateButtonEnable gave it.
				if (oldLevel == heroInfoClone.LevelMax && heroInfoClone.Level < heroInfoClone.LevelMax)
				{
					btnPlus.isEnabled = true;
				}
				lbMaxLevel.gameObject.SetActive(false);
				spriteBase.gameObject.SetActive(true);
				lbExpPercent.gameObject.SetActive(true);
			}
		}
	}

	public void SetData(MyItem itemInfo, MyHeroInfo info, OnItemCountChanged onItemCountChanged)
	{
		heroInfo = info;
		// HeroLevel is assigned after the copy because its setter reads both heroInfo and
		// heroInfoClone.
		heroInfoClone = (MyHeroInfo)info.Copy(true, true, true);
		HeroLevel = heroInfo.Level;
		this.itemInfo = itemInfo;
		this.onItemCountChanged = onItemCountChanged;

		// Heroes already at max get no plus or minus buttons.
		bool isMaxLevel = heroInfo.LevelMax <= heroInfo.Level;
		CommonUtil.SetCharacterTexture(texture, info.Data, isMaxLevel);
		btnPlus.gameObject.SetActive(!isMaxLevel);
		btnMinus.gameObject.SetActive(!isMaxLevel);

		lbName.text = info.Name;
		// Float division; 30 / 120 gives 0.25, where integer division would give 0.
		ExpGauge = (float)info.Exp / (float)info.ExpMax;
		UseCount = 0;
		UpdateButtonEnable(true, true);
	}

	public void OnClickMinus()
	{
		if (isAnimating)
			return;

		if (UseCount <= 0)
		{
			UseCount = 0;
			return;
		}

		if (!btnMinus.isEnabled)
			return;

		UseCount--;
		// The owner is told of a decrease, but its return value is not used here.
		onItemCountChanged(false);
		StartCoroutine(AnimateExp(-itemInfo.Data.useValue));
	}

	public void OnClickPlus()
	{
		if (isAnimating)
			return;

		if (!btnPlus.isEnabled)
			return;

		UseCount++;
		// The owner is asked first; if it refuses, or the preview is already at LevelMax, the
		// increment is undone and no animation starts.
		bool result = onItemCountChanged(true) && HeroLevel < heroInfoClone.LevelMax;
		if (result)
		{
			StartCoroutine(AnimateExp(itemInfo.Data.useValue));
		}
		else
		{
			UseCount--;
		}
	}

	public void UpdateButtonEnable(bool enablePlus, bool itemExist = true)
	{
		// Minus needs at least one counted item; plus also needs the preview below LevelMax.
		btnMinus.isEnabled = itemExist && UseCount > 0;
		btnPlus.isEnabled = itemExist && enablePlus && HeroLevel < heroInfoClone.LevelMax;
	}

	/// <summary>
	/// Gains fill to ExpMax and level up while destExp reaches ExpMax; losses drain to 0 and level
	/// down while destExp is negative; both then ease to the rest. With ExpMax 100, Exp 80 and exp
	/// 50, destExp 130 becomes 30 after one level-up, then the gauge eases from 0 to 30.
	/// </summary>
	IEnumerator AnimateExp(int exp)
	{
		isAnimating = true;
		int destExp = heroInfoClone.Exp + exp;
		float t = 0;
		float velocity = 1.3f;
		if (exp > 0)
		{
			while (destExp >= heroInfoClone.ExpMax)
			{
				if (t == 0)
				{
					velocity = ComputeVelocity(heroInfoClone.Exp - heroInfoClone.ExpMax);
				}
				t += Time.deltaTime * velocity;
				if (t >= 1)
				{
					t = 1;
				}
				float curExp = Mathf.Lerp(heroInfoClone.Exp, heroInfoClone.ExpMax, t);
				ExpGauge = curExp / heroInfoClone.ExpMax;
				// 게이지값 도달시 혹은 값이 더크게 넘었을 경우 레벨업
				if (t == 1 || curExp >= heroInfoClone.ExpMax)
				{
					// 남은 값 계산
					destExp -= heroInfoClone.ExpMax;
					// 경험치 0으로 초기화
					heroInfoClone.Exp = 0;
					// 레벨 증가
					HeroLevel++;
					t = 0;
					// Reaching max level stops the animation with an empty gauge; the remaining
					// destExp is still written back.
					if (heroInfoClone.Level == heroInfoClone.LevelMax)
					{
						ExpGauge = 0;
						heroInfoClone.Exp = destExp;
						isAnimating = false;
						yield break;
					}
				}
				yield return 0;
			}
		}
		else
		{
			// Each pass drains to 0, drops a level, and refills Exp to ExpMax while adding that
			// ExpMax back to destExp.
			while (destExp < 0)
			{
				if (t == 0)
				{
					velocity = ComputeVelocity(heroInfoClone.Exp);
				}
				t += Time.deltaTime * velocity;
				if (t >= 1)
				{
					t = 1;
				}
				float curExp = Mathf.Lerp(heroInfoClone.Exp, 0, t);
				ExpGauge = curExp / heroInfoClone.ExpMax;
				if (t == 1 || curExp == 0)
				{
					HeroLevel--;
					destExp += heroInfoClone.ExpMax;
					heroInfoClone.Exp = heroInfoClone.ExpMax;
					t = 0;
				}
				yield return 0;
			}
		}

		// If destExp already equals Exp the loop is skipped.
		velocity = ComputeVelocity(heroInfoClone.Exp - destExp);
		while (destExp != heroInfoClone.Exp)
		{
			t += Time.deltaTime * velocity;
			if (t >= 1)
			{
				t = 1;
			}
			float curExp = Mathf.Lerp(heroInfoClone.Exp, destExp, t);
			ExpGauge = curExp / heroInfoClone.ExpMax;
			if (t == 1)
				break;
			yield return 0;
		}
		// Exp is set exactly to destExp so float values from Lerp never reach the stored Exp.
		heroInfoClone.Exp = destExp;
		isAnimating = false;
	}
	/// <summary>
	/// Gives one full gauge per 0.2 s: a change of 20 with ExpMax 100 yields 25, so t reaches 1 in
	/// 0.04 s. Zero falls back to 1.3 to avoid dividing by zero.
	/// </summary>
	float ComputeVelocity(float changedExp)
	{
		if (changedExp == 0)
			return 1.3f;

		return ((float)heroInfoClone.ExpMax / Mathf.Abs(changedExp)) * 5;
	}

	public void OnResult(bool isBestConditionBonus, bool expPotionExist)
	{
		// Reloads the real hero so the comparison below uses the applied result.
		heroInfo = Global.me.GetHero(heroInfo.HeroId);
		// When nothing was used, only the buttons are refreshed.
		if(this.UseCount == 0)
		{
			UpdateButtonEnable(true, expPotionExist);
			return;
		}

		UseCount = 0;
		UpdateButtonEnable(true, expPotionExist);

		if (isBestConditionBonus)
		{
			bestCondition.SetActive(true);
			bestCondition.PlayAnimationAll();
		}

		// 실제 경험치가 다른 경우(베스트 컨디션에 의한 루틴 실행)
		int gap = heroInfo.Exp - heroInfoClone.Exp;
		// For each level the real hero gained beyond the preview, that level's ExpMax is added.
		// Preview level 5 with Exp 90, real level 6 with Exp 10, and GetExpMax(5) of 100 give 10 −
		// 90 + 100 = 20.
		if (heroInfo.Level > heroInfoClone.Level)
		{
			HeroData heroData = heroInfo.Data;
			for (int i = heroInfoClone.Level; i < heroInfo.Level; i++)
			{
				gap += heroData.GetExpMax(i);
			}
		}
		if (gap != 0)
		{
			StartCoroutine(AnimateExp(gap));
		}
	}
}
