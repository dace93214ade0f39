/*
 * Shows floating battle texts from a pool of labels, and each label is tied to the prefab it was
 * made from. Init or InitBuff must run first, because Show does nothing while the chosen prefab or
 * the root is null. After InitBuff, the damage and coin calls show nothing. Show reuses a label of
 * the same prefab whose hide time has passed, or makes a new one, then stamps its text, colour,
 * base height and show and hide times. Place turns those times into visibility and rise, once from
 * Show and every frame from Update.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Floating battle texts over a character: damage, heals, coins, state words and buff texts.
/// Each text is a label made from its kind's prefab under the character; it rises for a second
/// and hides, and hidden labels are used again.
/// </summary>
public class HUDTextController : MonoBehaviour
{
	class FloatText
	{
		public GameObject prefab;
		public UILabel label;
		public float baseY;
		public float showAt;
		public float hideAt;
	}

	const float LifeTime = 1f;
	const float RiseSpeed = 0.5f;

	static readonly Color PlayerColor = new Color(1f, 0.3f, 0.3f);
	static readonly Color EnemyColor = Color.white;
	static readonly Color CriticalColor = new Color(1f, 0.85f, 0f);
	static readonly Color HealColor = new Color(0.3f, 1f, 0.3f);
	static readonly Color BuffColor = new Color(0.4f, 0.8f, 1f);
	static readonly Color DebuffColor = new Color(1f, 0.5f, 0.2f);

	readonly List<FloatText> texts = new List<FloatText>();
	GameObject damagePrefab;
	GameObject buffPrefab;
	GameObject coinPrefab;
	Transform root;
	float scale = 1f;
	float damageY;
	float buffY;
	float coinY;

	public void Init(GameObject damagePrefab, GameObject buffPrefab, GameObject coinPrefab, Transform root)
	{
		this.damagePrefab = damagePrefab;
		this.buffPrefab = buffPrefab;
		this.coinPrefab = coinPrefab;
		this.root = root;
	}

	/// <summary>Buff texts only, at the given scale.</summary>
	public void InitBuff(GameObject buffPrefab, Transform root, float scale)
	{
		Init(null, buffPrefab, null, root);
		// Scale is applied only when a label is instantiated, so labels made before this call keep
		// their earlier scale.
		this.scale = scale;
	}

	/// <summary>Heights of the damage, buff and coin texts; a targeted mark would sit at targetedY.</summary>
	public void SetLocalPositionY(float damageY, float buffY, float coinY, float targetedY)
	{
		this.damageY = damageY;
		this.buffY = buffY;
		this.coinY = coinY;
	}

	public static Color GetColor(ABILITY ability)
	{
		// BuffColor goes to buff abilities and DebuffColor to every other ability.
		return AbilityCachedData.IsBuff(ability) ? BuffColor : DebuffColor;
	}

	public void Damage(bool isPlayer, bool isCritical, int damage, float synastryFactor)
	{
		// A class advantage (factor above 1) is marked with '!'.
		string text = synastryFactor > 1f ? damage + "!" : damage.ToString();
		// A critical hit takes CriticalColor on either side; otherwise the player's side takes
		// PlayerColor and the other side EnemyColor.
		Show(damagePrefab, damageY, text, isCritical ? CriticalColor : isPlayer ? PlayerColor : EnemyColor);
	}

	public void AddHp(int hp, bool isPlayer)
	{
		// isPlayer changes neither the heal text nor its colour.
		Show(damagePrefab, damageY, "+" + hp, HealColor);
	}

	public void AddCoin(int count)
	{
		Show(coinPrefab, coinY, "+" + count, CriticalColor);
	}

	public void Miss(bool isPlayer) { Word(isPlayer, "HUD_MISS"); }
	public void Dodge(bool isPlayer) { Word(isPlayer, "HUD_DODGE"); }
	public void DodgeCancel(bool isPlayer) { Word(isPlayer, "HUD_DODGE_CANCEL"); }
	public void Crush(bool isPlayer) { Word(isPlayer, "HUD_CRUSH"); }
	public void Barrier(bool isPlayer) { AbilityText(isPlayer, ABILITY.Barrier); }
	public void Shield(bool isPlayer) { AbilityText(isPlayer, ABILITY.Shield); }
	public void Immune(bool isPlayer, ABILITY ability) { AbilityText(isPlayer, ability); }
	public void Reflection(bool isPlayer, ABILITY ability) { AbilityText(isPlayer, ability); }

	public void IgnoreDamageByAttackType(bool isPlayer, ATTACKTYPE attackType)
	{
		// The localization key is HUD_IGNORE_ followed by the attack type's name in upper case.
		Word(isPlayer, "HUD_IGNORE_" + attackType.ToString().ToUpper());
	}

	/// <summary>The new value of a step effect, such as a growing stack.</summary>
	public void StepEffectValueText(int value)
	{
		Show(buffPrefab, buffY, value.ToString(), BuffColor);
	}

	public void ShowBuffText(string text, Color color, float delay)
	{
		Show(buffPrefab, buffY, text, color, delay);
	}

	void Word(bool isPlayer, string key)
	{
		Show(buffPrefab, buffY, Localization.Get(key), isPlayer ? PlayerColor : EnemyColor);
	}

	void AbilityText(bool isPlayer, ABILITY ability)
	{
		// The player's side always takes PlayerColor; the other side gets the buff or debuff
		// colour from GetColor.
		Show(buffPrefab, buffY, Ability.GetTypeName(ability), isPlayer ? PlayerColor : GetColor(ability));
	}

	void Show(GameObject prefab, float y, string text, Color color, float delay = 0f)
	{
		if (prefab == null || root == null)
			return;

		// A label is free once Time.time reaches its hideAt. A delayed text not yet shown still
		// counts as busy, so its label is never taken early. The pool only grows.
		FloatText ft = texts.Find(t => t.prefab == prefab && t.hideAt <= Time.time);
		if (ft == null)
		{
			GameObject go = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
			go.transform.parent = root;
			go.transform.localRotation = Quaternion.identity;
			go.transform.localScale = Vector3.one * scale;
			ft = new FloatText { prefab = prefab, label = go.GetComponentInChildren<UILabel>() };
			texts.Add(ft);
		}

		ft.label.text = text;
		ft.label.color = color;
		ft.baseY = y;
		ft.showAt = Time.time + delay;
		// For example, a text shown at time 10 with delay 0.5 appears at 10.5 and hides at 11.5.
		ft.hideAt = ft.showAt + LifeTime;
		Place(ft);
	}

	void Update()
	{
		foreach (FloatText ft in texts)
			Place(ft);
	}

	void Place(FloatText ft)
	{
		float now = Time.time;
		bool visible = now >= ft.showAt && now < ft.hideAt;
		GameObject go = ft.label.gameObject;
		// SetActive is called only on a change, since Update places every pooled label each frame.
		if (go.activeSelf != visible)
			go.SetActive(visible);
		// The label rises RiseSpeed per second from baseY, so it is 0.5 above baseY when LifeTime
		// ends.
		if (visible)
			go.transform.localPosition = new Vector3(0f, ft.baseY + (now - ft.showAt) * RiseSpeed, 0f);
	}
}
