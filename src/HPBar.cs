using UnityEngine;

/// <summary>
/// HP bar over a character. Init builds the bar of a type from its prefab (an HPBarPrefab with
/// slider, class sprite, warning, nick and level-up parts); the battle code then sets HP, nick,
/// warning and visibility.
/// </summary>
public class HPBar : MonoBehaviour
{
	public enum Type
	{
		None,
		Self,
		BossHere,
		SummonByPlayer,
		SummonByEnemy,
		PvpEnemy,
		PvpPlayer,
		MonsterHPBar,
		IntrusionPlayerHPBar,
		IntrusionMonsterHPBar,
	}

	public HPBarPrefab prefab { get; private set; }
	public Type CurrentType { get; private set; }

	int hp;
	int maxHp = 1;

	/// <summary>The prefab of a bar type, ui/HPBar_{type}.prefab.</summary>
	public static GameObject LoadResourceWithType(Type type)
	{
		return AssetBundleLoader.Load<GameObject>(string.Format("ui/HPBar_{0}.prefab", type));
	}

	/// <summary>Replaces the bar with one made from resource, scaled, showing the class sprite.</summary>
	public bool Init(GameObject resource, float scale, HERO_CLASS heroClass, Type type)
	{
		GameObject go = Instantiate(resource, Vector3.zero, Quaternion.identity) as GameObject;
		HPBarPrefab bar = go != null ? go.GetComponent<HPBarPrefab>() : null;
		if (bar == null)
		{
			if (go != null)
				Destroy(go);
			return false;
		}

		if (prefab != null)
			Destroy(prefab.gameObject);

		go.transform.parent = transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one * scale;
		prefab = bar;
		CurrentType = type;

		prefab.SetSynastry(HeroData.GetSynastrySpriteName(heroClass));
		ShowWarning(false);
		NetworkDelay(false);
		UpdateSlider();
		return true;
	}

	public void Show(bool show)
	{
		gameObject.SetActive(show);
	}

	public void SetHp(int hp, int maxHp)
	{
		this.hp = hp;
		SetMaxHp(maxHp);
	}

	public void SetMaxHp(int maxHp)
	{
		this.maxHp = maxHp;
		UpdateSlider();
	}

	public void SetNick(string nick)
	{
		if (prefab != null)
			prefab.SetNick(nick);
	}

	public void ShowHpSliderBar(bool show)
	{
		if (prefab != null && prefab.slider != null)
			prefab.slider.gameObject.SetActive(show);
	}

	public void ShowWarning(bool show)
	{
		if (prefab != null && prefab.warn != null)
			prefab.warn.gameObject.SetActive(show);
	}

	/// <summary>Marks the bar while the character waits on a late network packet.</summary>
	public void NetworkDelay(bool delayed)
	{
		if (prefab != null && prefab.networkDelay != null)
			prefab.networkDelay.SetActive(delayed);
	}

	void UpdateSlider()
	{
		if (prefab != null && prefab.slider != null)
			prefab.slider.value = maxHp > 0 ? Mathf.Clamp01((float)hp / maxHp) : 0f;
	}
}
