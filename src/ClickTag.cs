using System.Collections;
using UnityEngine;

/// <summary>
/// Hero tag button of the battle HUD: a hero portrait (PlayerImage) that switches its hero in
/// when clicked. After a tag it cools down for coolTime seconds, shown by the cool sprite's fill.
/// A click goes to the delegate set, or else asks the level to tag in the hero of this slot.
/// </summary>
public class ClickTag : PlayerImage
{
	public delegate void OnClickDelegate(ClickTag clickTag);

	public UITexture btnTexture;
	public UISprite coolSprite;
	public GameObject tagGuideArrow;
	public TweenPosition tweenposition;
	public GameObject strikerFx;
	public int index;
	public bool isEnemy;
	public float coolTime = 5f;

	OnClickDelegate onClick;
	float coolRemain;
	bool isDead;
	int hp;
	int maxHp = 1;

	public MyHeroInfo heroInfo { get; private set; }

	public int heroId
	{
		get { return heroInfo != null ? heroInfo.HeroId : 0; }
	}

	/// <summary>Shows the hero (grey when dead); no hero empties the button.</summary>
	public void Init(MyHeroInfo info, AI ai, bool isDead = false)
	{
		heroInfo = info;
		this.isDead = isDead;
		if (info == null)
		{
			playerImage.mainTexture = null;
			return;
		}

		SetPlayerImage(info, ai, isDead);
		SetLevel(ai != null ? ai.status.level : info.Level);
		if (ai != null)
			SetHP(ai.GetHP(), ai.status.MaxHp);
	}

	public void SetTagIndex(int tagIndex)
	{
		index = tagIndex;
	}

	public void SetOnClickDelegate(OnClickDelegate onClick)
	{
		this.onClick = onClick;
	}

	public void SetHP(int hp, int maxHp)
	{
		this.hp = hp;
		this.maxHp = maxHp;
		isDead = hp <= 0;
		UpdateHP(hp, maxHp);
	}

	public float GetHPRate()
	{
		return maxHp > 0 ? (float)hp / maxHp : 0f;
	}

	public void LevelUp(int level, int maxHp)
	{
		SetLevel(level);
		SetHP(hp, maxHp);
	}

	/// <summary>Starts the cool-down after the hero was tagged out; a heal shows its effect.</summary>
	public void StartCool(int hp, int maxHp, int recoveredHP = 0)
	{
		SetHP(hp, maxHp);
		coolRemain = coolTime;
		UpdateCool();
		if (recoveredHP > 0)
			ShowRecoveryEffect();
	}

	public void ResetCooltime()
	{
		coolRemain = 0f;
		UpdateCool();
	}

	/// <summary>Whether the button holds a hero.</summary>
	public bool IsEnable()
	{
		return heroInfo != null;
	}

	/// <summary>Whether a click would tag its hero in now.</summary>
	public bool IsEnabled()
	{
		return heroInfo != null && !isDead && coolRemain <= 0f && gameObject.activeInHierarchy;
	}

	/// <summary>Blinks the button to draw the eye, as the tutorial does.</summary>
	public void Flicker(bool on)
	{
		TweenAlpha tween = TweenAlpha.Begin(btnTexture.gameObject, 0.5f, on ? 0.3f : 1f);
		tween.style = on ? UITweener.Style.PingPong : UITweener.Style.Once;
		if (!on)
		{
			tween.enabled = false;
			btnTexture.alpha = 1f;
		}
	}

	public void PlayStrikerFx()
	{
		strikerFx.SetActive(true);
		Animation ani = strikerFx.GetComponent<Animation>();
		if (ani != null)
			ani.Play();
	}

	/// <summary>Counts down a multiplayer revival on the revive slider.</summary>
	public void SetMultiRevival(float time)
	{
		StopCoroutine("ReviveRoutine");
		StartCoroutine("ReviveRoutine", time);
	}

	IEnumerator ReviveRoutine(float time)
	{
		reviveSlider.gameObject.SetActive(true);
		for (float passed = 0f; passed < time; passed += Time.deltaTime)
		{
			reviveSlider.value = 1f - passed / time;
			yield return null;
		}
		reviveSlider.gameObject.SetActive(false);
	}

	void OnClick()
	{
		if (!IsEnabled())
			return;

		if (onClick != null)
			onClick(this);
		else if (LevelManager.Instance != null)
			LevelManager.Instance.TagPlayer(HERO_SWITCH.ByClick, index, isEnemy);
	}

	void Update()
	{
		if (coolRemain <= 0f)
			return;

		coolRemain -= Time.deltaTime;
		UpdateCool();
	}

	void UpdateCool()
	{
		coolRemain = Mathf.Max(0f, coolRemain);
		coolSprite.fillAmount = coolTime > 0f ? coolRemain / coolTime : 0f;
		coolSprite.gameObject.SetActive(coolRemain > 0f);
	}
}
