using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// Helpers shared by the whole game: UI textures and labels, number and time formatting, scene and
/// object utilities.
/// </summary>
public static class CommonUtil
{
	public static readonly char[] split_comma = { ',' };

	/// <summary>
	/// Added before truncating a float, so 0.29999 read for 0.3 does not lose a whole unit.
	/// </summary>
	public const float EPSILON = 0.0001f;

	/// <summary>
	/// Set when a handler has taken this frame's back key, so one press closes only one thing. A
	/// handler may clear it to let the next one react as well. It resets each frame.
	/// </summary>
	public static bool isBackKeyProcessed;
	static int backKeyFrame = -1;

	static readonly DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	#region Texture

	/// <summary>
	/// The "Extend" UI shaders take the colour from the main texture and the alpha from a second
	/// texture (_AlphaTex).
	/// </summary>
	public static void SetExtendTexture(UITexture dest, Texture texture, Texture alpha, bool greyscale = false)
	{
		if (dest == null)
			return;

		Shader shader = Shader.Find(greyscale ? "Extend/UI Greyscale" : "Extend/UI");
		// A material is made only when none is set or its shader differs.
		if (dest.material == null || dest.material.shader != shader)
			dest.material = new Material(shader);

		dest.mainTexture = texture;
		dest.material.SetTexture("_AlphaTex", alpha);
	}

	public static void SetGreyscaleTexture(UITexture dest, Texture texture, Texture alpha)
	{
		SetExtendTexture(dest, texture, alpha, true);
	}

	/// <summary>
	/// A texture that carries its own alpha, greyed when asked; it serves as its own alpha texture.
	/// </summary>
	public static void SetGreyscaleTexture(UITexture dest, Texture texture, bool greyscale)
	{
		if (greyscale)
			SetExtendTexture(dest, texture, texture, true);
		else
			SetNormalTexture(dest, texture);
	}

	/// <summary>
	/// A texture with its own alpha (a downloaded picture), drawn with NGUI's default shader.
	/// </summary>
	public static void SetNormalTexture(UITexture dest, Texture texture)
	{
		if (dest == null)
			return;
		dest.material = null;
		dest.mainTexture = texture;
	}

	/// <summary>
	/// The texture "path.png" with its alpha "path_alpha.png". False, leaving dest as it was, when
	/// there is no such texture.
	/// </summary>
	public static bool SetTexture(UITexture dest, string path)
	{
		Texture texture = AssetBundleLoader.Load<Texture>(path + ".png");
		if (texture == null)
			return false;
		SetExtendTexture(dest, texture, AssetBundleLoader.Load<Texture>(path + "_alpha.png"));
		return true;
	}

	/// <summary>
	/// The hero's portrait; a null hero clears the texture. Also called as texture.SetCharacterTexture(hero).
	/// </summary>
	public static void SetCharacterTexture(this UITexture dest, HeroData hero, bool greyscale = false)
	{
		if (hero == null)
		{
			if (dest != null)
				dest.mainTexture = null;
			return;
		}
		SetExtendTexture(dest, hero.Icon, hero.Alpha, greyscale);
	}

	/// <summary>
	/// The portrait "ui/character/prefabName", for characters known by model name only; with
	/// makePixelPerfect the widget takes the texture's own size.
	/// </summary>
	public static void SetCharacterTexture(UITexture dest, string prefabName, bool greyscale = false, bool makePixelPerfect = false)
	{
		SetExtendTexture(dest,
			AssetBundleLoader.Load<Texture>("ui/character/" + prefabName + ".png"),
			AssetBundleLoader.Load<Texture>("ui/character/" + prefabName + "_alpha.png"), greyscale);
		if (makePixelPerfect && dest != null)
			dest.MakePixelPerfect();
	}

	/// <summary>
	/// The item icon named like the reward's small sprite; reward types without one hide dest.
	/// </summary>
	public static void SetRewardTexture(UITexture dest, REWARD_TYPE type, bool greyscale = false)
	{
		if (dest == null)
			return;
		string name = RewardData.GetSmallSpriteName(type);
		if (string.IsNullOrEmpty(name))
		{
			dest.gameObject.SetActive(false);
			return;
		}
		SetExtendTexture(dest, ItemData.GetIcon(name), ItemData.GetIconAlpha(name), greyscale);
	}

	/// <summary>
	/// A user's picture is the portrait of the hero they show; newTier marks a new-tier hero.
	/// </summary>
	public static void SetProfileImage(UITexture dest, GameObject newTier, UserData user)
	{
		HeroData hero = user != null ? user.heroData : null;
		SetCharacterTexture(dest, hero);
		if (newTier != null)
			newTier.SetActive(hero != null && hero.IsNewTier);
	}

	#endregion

	#region Sprite and label

	/// <summary>
	/// An empty name hides the sprite. With pixelPerfect other than 0 the sprite takes the size of
	/// the new image; 0 keeps the laid-out size.
	/// </summary>
	public static void SetSprite(UISprite sprite, string spriteName, int pixelPerfect = 1)
	{
		if (sprite == null)
			return;
		if (string.IsNullOrEmpty(spriteName))
		{
			sprite.gameObject.SetActive(false);
			return;
		}
		sprite.gameObject.SetActive(true);
		sprite.spriteName = spriteName;
		if (pixelPerfect != 0)
			sprite.MakePixelPerfect();
	}

	public static void SetSynastrySprite(UISprite sprite, HeroData hero)
	{
		if (sprite != null && hero != null)
			sprite.spriteName = hero.SynastrySpriteName;
	}

	public static void SetSynastrySprite(UISprite sprite, MobData mob)
	{
		if (sprite != null && mob != null)
			sprite.spriteName = mob.SynastrySpriteName;
	}

	public static string GetPriceTypeSpriteName(REWARD_TYPE type)
	{
		return RewardData.GetSmallSpriteName(type);
	}

	/// <summary>
	/// IAP and NONE have no currency sprite.
	/// </summary>
	public static string GetPriceTypeSpriteName(PRICE_TYPE type)
	{
		return GetPriceTypeSpriteName(ToRewardType(type));
	}

	/// <summary>
	/// Mirrors the sprite vertically: flip true turns it upside down, false upright.
	/// </summary>
	public static void SpriteFlipY(Transform t, bool flip)
	{
		Vector3 scale = t.localScale;
		scale.y = flip ? -Mathf.Abs(scale.y) : Mathf.Abs(scale.y);
		t.localScale = scale;
	}

	public static Vector2 CalculatePrintedSize(UILabel label)
	{
		return label.printedSize;
	}

	/// <summary>
	/// Text shown without NGUI's colour and style codes.
	/// </summary>
	public static string RemoveEncodeChars(string text)
	{
		return NGUIText.StripSymbols(text);
	}

	/// <summary>
	/// Switches on the index-th toggle under root and all others off; -1 switches all off.
	/// </summary>
	public static void ResetToggles(GameObject root, int index = 0)
	{
		root.GetComponentsInChildren<UIToggle>(true).Select(index);
	}

	/// <summary>
	/// The size of the UI's virtual screen around go, in UI units: the root's height and the
	/// width of the same aspect.
	/// </summary>
	public static Vector2 GetScreenSize(GameObject go)
	{
		UIRoot root = NGUITools.FindInParents<UIRoot>(go);
		if (root == null)
			return new Vector2(Screen.width, Screen.height);
		float height = root.activeHeight;
		return new Vector2(height * Screen.width / Screen.height, height);
	}

	public static Color RGBToColor(int r, int g, int b)
	{
		return CommonColor.GetColor(r, g, b);
	}

	/// <summary>
	/// Ping bands: under 100 ms, under 300 ms, slower. An unknown ping (negative) has no sprite.
	/// </summary>
	public static string GetPingSpriteName(int pingMs)
	{
		if (pingMs < 0) return string.Empty;
		if (pingMs < 100) return "ping_01";
		if (pingMs < 300) return "ping_02";
		return "ping_03";
	}

	#endregion

	#region Number text

	/// <summary>
	/// The number with thousands separators, in the current language's notation.
	/// </summary>
	public static string GetNumFromLanguage(long value)
	{
		string text = value.ToString("#,0", CultureInfo.InvariantCulture);
		return LocalizationModule.ReplaceDemicalPointSymbol(ref text);
	}

	/// <summary>
	/// Always the given number of decimals, e.g. (12.3, 2) gives "12.30".
	/// </summary>
	public static string GetStaticDecimalPoint(float value, int digits)
	{
		string text = value.ToString("F" + digits, CultureInfo.InvariantCulture);
		return LocalizationModule.ReplaceDemicalPointSymbol(ref text);
	}

	/// <summary>
	/// At most the given number of decimals, none for a whole number, e.g. (12.0, 1) gives "12".
	/// </summary>
	public static string GetDecimalPoint(float value, int digits)
	{
		string text = value.ToString(digits > 0 ? "0." + new string('#', digits) : "0", CultureInfo.InvariantCulture);
		return LocalizationModule.ReplaceDemicalPointSymbol(ref text);
	}

	/// <summary>
	/// value is already a percentage, e.g. (25, 1) gives "25.0%".
	/// </summary>
	public static string GetPercentString(float percent, int digits = 0)
	{
		return GetStaticDecimalPoint(percent, digits) + "%";
	}

	/// <summary>
	/// Cuts the value down to the given number of decimals, e.g. (12.39, 1) gives 12.3. Rounding
	/// to 4 decimals first keeps 12.3 stored as 12.2999 at 12.3.
	/// </summary>
	public static float FloorToFloat(float value, int digits)
	{
		double scale = Math.Pow(10, digits);
		return (float)(Math.Floor(Math.Round(value * scale, 4)) / scale);
	}

	/// <summary>
	/// Halves round away from zero (2.5 gives 3), not to even as Mathf.RoundToInt does.
	/// </summary>
	public static int RoundToInt(float value)
	{
		return (int)Math.Round(value, MidpointRounding.AwayFromZero);
	}

	public static string ToStringWithPlusMinusSign(int value)
	{
		return value > 0 ? "+" + value : value.ToString();
	}

	/// <summary>
	/// "old ▶ new" with the new value highlighted.
	/// </summary>
	public static string FormatValueChanged(int oldValue, int newValue)
	{
		return string.Format("{0} {1} {2}{3}[-]", oldValue, CommonColor.ChangeValue, CommonColor.Increase, newValue);
	}

	/// <summary>
	/// The stat, coloured as a rise or fall against the base it is compared with.
	/// </summary>
	public static string GetStatTextFormat(int value, int baseValue)
	{
		if (value > baseValue) return string.Format("{0}{1}[-]", CommonColor.Increase, value);
		if (value < baseValue) return string.Format("{0}{1}[-]", CommonColor.Decrease, value);
		return value.ToString();
	}

	/// <summary>
	/// The stat followed by the costume's bonus in percent, e.g. "1200 (+10%)".
	/// </summary>
	public static string GetStatTextFormatForCostumeRoom(int value, int percent)
	{
		if (percent == 0)
			return value.ToString();
		return string.Format("{0} {1}({2}%)[-]", value, CommonColor.Increase, ToStringWithPlusMinusSign(percent));
	}

	/// <summary>
	/// Permille to a ratio: 250 gives 0.25.
	/// </summary>
	public static float GetNormalizedPermillage(float permillage)
	{
		return permillage / 1000f;
	}

	/// <summary>
	/// Permille to percent: 250 gives 25.
	/// </summary>
	public static float GetPermillage(float permillage)
	{
		return permillage / 10f;
	}

	public static float GetNormalizedToPercent(float ratio)
	{
		return ratio * 100f;
	}

	public static int GetNormalizedToPermillage(float ratio)
	{
		return RoundToInt(ratio * 1000f);
	}

	/// <summary>
	/// The digits of the text (and a leading minus) as a number, e.g. " 12 " gives 12. Throws
	/// FormatException when there is none.
	/// </summary>
	public static int GetNumberFromString(string text)
	{
		StringBuilder sb = new StringBuilder();
		foreach (char c in text)
		{
			if (char.IsDigit(c) || (c == '-' && sb.Length == 0))
				sb.Append(c);
		}
		return int.Parse(sb.ToString(), CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// "1,2,3" split by the delimiter into numbers; empty parts are skipped, and null or empty
	/// text gives none.
	/// </summary>
	public static int[] ParseStrToIntArray(string delimiter, string text)
	{
		if (string.IsNullOrEmpty(text))
			return new int[0];
		string[] parts = text.Split(new string[] { delimiter }, StringSplitOptions.RemoveEmptyEntries);
		List<int> values = new List<int>(parts.Length);
		for (int i = 0; i < parts.Length; ++i)
		{
			int value;
			if (int.TryParse(parts[i].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
				values.Add(value);
		}
		return values.ToArray();
	}

	/// <summary>
	/// The amount in a store's price text, e.g. "$1.99" gives 1.99 and "1.100 ₩" or "₩1,100"
	/// give 1100: a last separator followed by one or two digits is the decimal point.
	/// </summary>
	public static float priceToFloat(string price)
	{
		if (string.IsNullOrEmpty(price))
			return 0f;
		StringBuilder digits = new StringBuilder();
		int decimalAt = -1;
		for (int i = 0; i < price.Length; ++i)
		{
			char c = price[i];
			if (char.IsDigit(c))
				digits.Append(c);
			else if ((c == '.' || c == ',') && digits.Length > 0)
				decimalAt = digits.Length;
		}
		if (digits.Length == 0)
			return 0f;
		int decimals = decimalAt < 0 ? 0 : digits.Length - decimalAt;
		if (decimals > 2)
			decimals = 0;
		return (float)(double.Parse(digits.ToString(), CultureInfo.InvariantCulture) / Math.Pow(10, decimals));
	}

	public static Vector3 ConvertToVector3(string text)
	{
		string[] parts = text.Trim('(', ')', ' ').Split(split_comma);
		float[] xyz = new float[3];
		for (int i = 0; i < parts.Length && i < 3; ++i)
			xyz[i] = float.Parse(parts[i].Trim(), CultureInfo.InvariantCulture);
		return new Vector3(xyz[0], xyz[1], xyz[2]);
	}

	public static string Join<T>(string separator, IEnumerable<T> values)
	{
		return string.Join(separator, values);
	}

	#endregion

	#region Costs

	/// <summary>
	/// A cost, red when the player has less; with colorEnough an affordable cost is green,
	/// otherwise plain.
	/// </summary>
	public static string GetRequiredCoin(long price, bool colorEnough = true)
	{
		return FormatRequired(Global.me.Coin, price, colorEnough);
	}

	public static string GetRequiredCash(long price, bool colorEnough = true)
	{
		return FormatRequired(Global.me.Cash, price, colorEnough);
	}

	public static string GetRequiredAntimatter(long price, bool colorEnough = true)
	{
		return FormatRequired(Global.me.shieldLabInfo.Antimatter, price, colorEnough);
	}

	/// <summary>
	/// The cost in the given currency; for ITEM, itemId is the item paid with.
	/// </summary>
	public static string GetRequiredPrice(PRICE_TYPE type, long price, int itemId, bool colorEnough = true)
	{
		long owned;
		switch (type)
		{
			case PRICE_TYPE.GOLD: owned = Global.me.Coin; break;
			case PRICE_TYPE.CASH: owned = Global.me.Cash; break;
			case PRICE_TYPE.FRIENDSHIPPOINT: owned = Global.me.FriendshipPoint; break;
			case PRICE_TYPE.TROPHY: owned = Global.me.myPVP.trophy; break;
			// Both are paid from the chaotic stones.
			case PRICE_TYPE.CHAOTIC:
			case PRICE_TYPE.ANTIMATTER: owned = Global.me.ChaoticStone; break;
			case PRICE_TYPE.ITEM: owned = Global.me.GetItemCount(itemId); break;
			default: return GetNumFromLanguage(price);
		}
		return FormatRequired(owned, price, colorEnough);
	}

	/// <summary>
	/// "owned/required", the owned count red while short and green once enough.
	/// </summary>
	public static string GetRequiredItemCount(int itemId, int count)
	{
		int owned = Global.me.GetItemCount(itemId);
		return string.Format("{0}{1}[-]/{2}", owned < count ? CommonColor.NotEnough : CommonColor.Enough, GetNumFromLanguage(owned), GetNumFromLanguage(count));
	}

	public static string GetRequiredShieldLv(int level)
	{
		string color = Global.me.ShieldLevel < level ? CommonColor.NotEnough : CommonColor.Enough;
		return color + string.Format(Localization.Get("COMMON_LV"), level) + "[-]";
	}

	static string FormatRequired(long owned, long required, bool colorEnough)
	{
		string text = GetNumFromLanguage(required);
		if (owned < required)
			return CommonColor.NotEnough + text + "[-]";
		return colorEnough ? CommonColor.Enough + text + "[-]" : text;
	}

	static REWARD_TYPE ToRewardType(PRICE_TYPE type)
	{
		switch (type)
		{
			case PRICE_TYPE.GOLD: return REWARD_TYPE.GOLD;
			case PRICE_TYPE.CASH: return REWARD_TYPE.CASH;
			case PRICE_TYPE.FRIENDSHIPPOINT: return REWARD_TYPE.FRIENDSHIPPOINT;
			case PRICE_TYPE.TROPHY: return REWARD_TYPE.TROPHY;
			case PRICE_TYPE.CHAOTIC: return REWARD_TYPE.CHAOTIC;
			case PRICE_TYPE.ANTIMATTER: return REWARD_TYPE.ANTIMATTER;
			case PRICE_TYPE.ITEM: return REWARD_TYPE.ITEM;
		}
		return REWARD_TYPE.NONE;
	}

	#endregion

	#region Rewards and items

	/// <summary>
	/// Items whose count went down in a changed-items list (counts there are changes), with the
	/// amount used as a positive count.
	/// </summary>
	public static List<MyItem> ExtractUsedItemList(List<MyItem> changedItems)
	{
		List<MyItem> used = new List<MyItem>();
		if (changedItems == null)
			return used;
		for (int i = 0; i < changedItems.Count; ++i)
		{
			if (changedItems[i] == null || changedItems[i].itemCount >= 0)
				continue;
			MyItem item = changedItems[i].Copy(false);
			item.itemCount = -item.itemCount;
			used.Add(item);
		}
		return used;
	}

	public static List<MyItem> ConvertRewardListToMyItemList(List<RewardData> rewards)
	{
		List<MyItem> items = new List<MyItem>();
		if (rewards == null)
			return items;
		for (int i = 0; i < rewards.Count; ++i)
		{
			MyItem item = new MyItem();
			item.itemId = rewards[i].value;
			item.itemCount = rewards[i].qty;
			ItemData data = Global.db.GetItemData(rewards[i].value);
			if (data != null)
				item.itemType = data.itemType;
			items.Add(item);
		}
		return items;
	}

	/// <summary>
	/// What all holds beyond minus: quantities of the same type and value are taken off, and what
	/// is left over is returned.
	/// </summary>
	public static List<RewardData> SubtractRewardList(List<RewardData> all, List<RewardData> minus)
	{
		List<RewardData> rest = new List<RewardData>();
		if (all == null)
			return rest;
		for (int i = 0; i < all.Count; ++i)
		{
			RewardData copy = new RewardData();
			copy.type = all[i].type;
			copy.value = all[i].value;
			copy.qty = all[i].qty;
			rest.Add(copy);
		}
		if (minus != null)
		{
			for (int i = 0; i < minus.Count; ++i)
			{
				int qty = minus[i].qty;
				for (int j = 0; j < rest.Count && qty > 0; ++j)
				{
					if (rest[j].type != minus[i].type || rest[j].value != minus[i].value)
						continue;
					int taken = Math.Min(qty, rest[j].qty);
					rest[j].qty -= taken;
					qty -= taken;
				}
			}
		}
		rest.RemoveAll(r => r.qty <= 0);
		return rest;
	}

	/// <summary>
	/// The mob types (foe and gimmick mobs). Enemy is the opponent's hero in PvP and Friend the taken friend's hero: heroes, like Player.
	/// </summary>
	public static bool IsMonsterType(CHARACTER_TYPE type)
	{
		return type == CHARACTER_TYPE.Monster || type == CHARACTER_TYPE.Gimmick;
	}

	/// <summary>
	/// The ordinary enemy monsters.
	/// </summary>
	public static bool IsMobType(CHARACTER_TYPE type)
	{
		return type == CHARACTER_TYPE.Monster;
	}

	#endregion

	#region Game state

	public static bool IsInLobby()
	{
		return Application.loadedLevelName == "lobby";
	}

	/// <summary>
	/// In a battle level (sceneLevel, sceneLevel_event, sceneLevel_pvp2...).
	/// </summary>
	public static bool IsInGame()
	{
		return Application.loadedLevelName.StartsWith("sceneLevel");
	}

	/// <summary>
	/// The back key (Escape) went down this frame and go may take it: go is active, no other
	/// handler took the key this frame, and with onlyTopmost go belongs to the topmost UI (the
	/// popup whose cameras were pushed last, or any when none is open).
	/// </summary>
	public static bool IsBackKeyPressed(GameObject go, bool onlyTopmost = true)
	{
		if (backKeyFrame != Time.frameCount)
		{
			backKeyFrame = Time.frameCount;
			isBackKeyProcessed = false;
		}
		if (isBackKeyProcessed || !Input.GetKeyDown(KeyCode.Escape) || go == null || !go.activeInHierarchy)
			return false;

		if (onlyTopmost)
		{
			CameraCollisionManager.UICameraGroup group = Global.UiCollisionManager.ActiveGroup;
			GameObject top = group != null ? group.LinkedObject : null;
			if (top != null && !IsSelfOrChild(go.transform, top.transform))
				return false;
		}
		isBackKeyProcessed = true;
		return true;
	}

	static bool IsSelfOrChild(Transform t, Transform root)
	{
		for (; t != null; t = t.parent)
		{
			if (t == root)
				return true;
		}
		return false;
	}

	/// <summary>
	/// Quits through the platform once the game is marked as quitting.
	/// </summary>
	public static void CheckQuit()
	{
		if (Global.isQuit)
			Plugins.common.Quit();
	}

	/// <summary>
	/// Makes sure the objects kept across scene loads exist, for a level started without the
	/// title and lobby before it.
	/// </summary>
	public static void CheckDontDestroyOnLoad()
	{
		// Reading Global.Root makes the ROOT object when it is missing.
		Global.Root.SetActive(true);
	}

	public static void UnloadUnused(bool collectGarbage = false)
	{
		Resources.UnloadUnusedAssets();
		if (collectGarbage)
			GC.Collect();
	}

	/// <summary>
	/// Files the game keeps between runs (bundles, logs, replays).
	/// </summary>
	public static string GetCachePath()
	{
		return Application.persistentDataPath;
	}

	public static long GetFileSize(string path)
	{
		FileInfo info = new FileInfo(path);
		return info.Exists ? info.Length : 0;
	}

	#endregion

	#region Time

	/// <summary>
	/// Seconds since 1970-01-01 UTC.
	/// </summary>
	public static int GetUnixTime()
	{
		return (int)GetCurrentTimestamp();
	}

	public static long GetCurrentTimestamp()
	{
		return (long)(DateTime.UtcNow - epoch).TotalSeconds;
	}

	public static long GetCurrentTimestampMilliseconds()
	{
		return (long)(DateTime.UtcNow - epoch).TotalMilliseconds;
	}

	/// <summary>
	/// The server's time (seconds since 1970) as a UTC DateTime.
	/// </summary>
	public static DateTime GetTimeFromServerTime(long serverTime)
	{
		return epoch.AddSeconds(serverTime);
	}

	/// <summary>
	/// A time in milliseconds as seconds.
	/// </summary>
	public static float GetMillisecond(long milliseconds)
	{
		return milliseconds / 1000f;
	}

	public static bool IsDaylightSavingTime()
	{
		return TimeZoneInfo.Local.IsDaylightSavingTime(DateTime.Now);
	}

	#endregion

	#region Objects

	public static void SetActive<T>(IEnumerable<T> objects, bool active) where T : UnityEngine.Object
	{
		if (objects == null)
			return;
		foreach (T obj in objects)
		{
			GameObject go = obj as GameObject;
			if (go == null)
			{
				Component component = obj as Component;
				if (component != null)
					go = component.gameObject;
			}
			if (go != null)
				go.SetActive(active);
		}
	}

	public static void SetRenderable(GameObject go, bool renderable)
	{
		Renderer[] renderers = go.GetComponentsInChildren<Renderer>(true);
		for (int i = 0; i < renderers.Length; ++i)
			renderers[i].enabled = renderable;
	}

	/// <summary>
	/// Plays the clip on every Animation under go that has it.
	/// </summary>
	public static void PlayAnimationInChildrenWithName(GameObject go, string clipName, bool includeInactive = false)
	{
		Animation[] animations = go.GetComponentsInChildren<Animation>(includeInactive);
		for (int i = 0; i < animations.Length; ++i)
		{
			if (animations[i].GetClip(clipName) == null)
				continue;
			animations[i].Stop();
			animations[i].Play(clipName);
		}
	}

	/// <summary>
	/// Restarts the plain Unity effects under go (particle systems and animations).
	/// </summary>
	public static void PlayLegacyParticle(GameObject go)
	{
		ParticleSystem[] particles = go.GetComponentsInChildren<ParticleSystem>(true);
		for (int i = 0; i < particles.Length; ++i)
		{
			particles[i].Clear();
			particles[i].Play();
		}
		Animation[] animations = go.GetComponentsInChildren<Animation>(true);
		for (int i = 0; i < animations.Length; ++i)
		{
			animations[i].Stop();
			animations[i].Play();
		}
	}

	/// <summary>
	/// No renderer under go, switched off ones included, casts or receives shadows.
	/// </summary>
	public static void DisableAllShadows(GameObject go)
	{
		Renderer[] renderers = go.GetComponentsInChildren<Renderer>(true);
		for (int i = 0; i < renderers.Length; ++i)
		{
			renderers[i].castShadows = false;
			renderers[i].receiveShadows = false;
		}
	}

	/// <summary>
	/// The renderers under go stop casting shadows.
	/// </summary>
	public static void DisableShadow(GameObject go, bool includeInactive = false)
	{
		Renderer[] renderers = go.GetComponentsInChildren<Renderer>(includeInactive);
		for (int i = 0; i < renderers.Length; ++i)
			renderers[i].castShadows = false;
	}

	/// <summary>
	/// Switches off the parts tagged RemoveInLobby under t; ModelPool.RebuildActive brings them
	/// back.
	/// </summary>
	public static void HideRemoveInLobbyObj(Transform t)
	{
		if (t == null)
			return;
		if (t.CompareTag(Tag.RemoveInLobby))
			t.gameObject.SetActive(false);
		for (int i = 0; i < t.childCount; ++i)
			HideRemoveInLobbyObj(t.GetChild(i));
	}

	/// <summary>
	/// Destroys the switched-off children of root, the leftovers no one uses any more.
	/// </summary>
	public static void ClearUnusedChildObject(GameObject root)
	{
		if (root == null)
			return;
		for (int i = root.transform.childCount - 1; i >= 0; --i)
		{
			GameObject child = root.transform.GetChild(i).gameObject;
			if (!child.activeSelf)
				UnityEngine.Object.Destroy(child);
		}
	}

	public static void ChangeLayer(GameObject go, int layer)
	{
		NGUITools.SetLayer(go, layer);
	}

	public static void ChangeLayersRecursively(Transform t, string layerName)
	{
		ChangeLayer(t.gameObject, LayerMask.NameToLayer(layerName));
	}

	public static void ChangeLocalPosition(GameObject go, Vector3 localPosition)
	{
		go.transform.localPosition = localPosition;
	}

	/// <summary>
	/// Non-player characters shown in a dialog get the enemy-coloured rim on their character
	/// materials (those with a fall-off colour).
	/// </summary>
	public static void SetupFalloffColor(GameObject go)
	{
		Renderer[] renderers = go.GetComponentsInChildren<Renderer>(true);
		for (int i = 0; i < renderers.Length; ++i)
		{
			Material[] materials = renderers[i].materials;
			for (int j = 0; j < materials.Length; ++j)
			{
				if (materials[j] != null && materials[j].HasProperty(ShaderPropertyIds.FallOff_color))
					materials[j].SetColor(ShaderPropertyIds.FallOff_color, Color.red);
			}
		}
	}

	/// <summary>
	/// The point at offset (x to the pivot's right, y ahead) from the pivot, moved onto the nav
	/// mesh within maxDistance (0: the offset's length plus one). False, leaving the pivot's own
	/// position, when there is no nav mesh there.
	/// </summary>
	public static bool GetValidNavPosition(ref Vector3 position, Transform pivot, Vector2 offset, float maxDistance = 0f)
	{
		Vector3 target = pivot.position + pivot.right * offset.x + pivot.forward * offset.y;
		if (maxDistance <= 0f)
			maxDistance = offset.magnitude + 1f;
		NavMeshHit hit;
		if (NavMesh.SamplePosition(target, out hit, maxDistance, 1))
		{
			position = hit.position;
			return true;
		}
		position = pivot.position;
		return false;
	}

	/// <summary>
	/// Copies the value-typed and string fields of src to dst (made when null), except those named
	/// in exceptNames. References to other objects are left to the caller.
	/// </summary>
	public static void CopyPrimitiveMemberTo<T>(T src, ref T dst, List<string> exceptNames) where T : class
	{
		if (dst == null)
			dst = (T)Activator.CreateInstance(typeof(T), true);

		FieldInfo[] fields = typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		for (int i = 0; i < fields.Length; ++i)
		{
			FieldInfo field = fields[i];
			if (field.IsInitOnly || (exceptNames != null && exceptNames.Contains(field.Name)))
				continue;
			if (field.FieldType.IsValueType || field.FieldType == typeof(string))
				field.SetValue(dst, field.GetValue(src));
		}
	}

	#endregion

	#region Maths

	public static bool Approximately(float a, float b, float tolerance)
	{
		return Mathf.Abs(a - b) <= tolerance;
	}

	/// <summary>
	/// The angle from one direction to the other seen from above (heights ignored), in degrees
	/// from -180 to 180: positive turning clockwise (to the right), negative the other way.
	/// </summary>
	public static float SignedAngle(Vector3 from, Vector3 to)
	{
		double angle = (Math.Atan2(to.x, to.z) - Math.Atan2(from.x, from.z)) * Mathf.Rad2Deg;
		if (angle > 180.0) angle -= 360.0;
		else if (angle < -180.0) angle += 360.0;
		return (float)angle;
	}

	public static bool Compare(COMPARE_FUNC func, int a, int b)
	{
		switch (func)
		{
			case COMPARE_FUNC.Less: return a < b;
			case COMPARE_FUNC.Greater: return a > b;
			case COMPARE_FUNC.GreaterOrEqual: return a >= b;
			case COMPARE_FUNC.LessOrEqaul: return a <= b;
			case COMPARE_FUNC.Equal: return a == b;
		}
		return false;
	}

	public static void Swap<T>(ref T a, ref T b)
	{
		T temp = a;
		a = b;
		b = temp;
	}

	public static void AscendingOrder(ref int a, ref int b, ref int c)
	{
		if (a > b) Swap(ref a, ref b);
		if (b > c) Swap(ref b, ref c);
		if (a > b) Swap(ref a, ref b);
	}

	/// <summary>
	/// Zero or more.
	/// </summary>
	public static int GetRandomInt()
	{
		return UnityEngine.Random.Range(0, int.MaxValue);
	}

	public static List<T> ToList<T>(T item)
	{
		List<T> list = new List<T>();
		list.Add(item);
		return list;
	}

	#endregion

	#region Strings and bytes

	public static string EscapeUriString(string text)
	{
		return Uri.EscapeDataString(text ?? string.Empty);
	}

	public static string UnEscapeUriString(string text)
	{
		return Uri.UnescapeDataString(text ?? string.Empty);
	}

	/// <summary>
	/// A nick from the server as shown in labels: without NGUI codes, so a name cannot colour the
	/// text around it.
	/// </summary>
	public static string ServerNickToClientNick(string nick)
	{
		return string.IsNullOrEmpty(nick) ? nick : NGUIText.StripSymbols(nick);
	}

	/// <summary>
	/// A nick taken from a label back to the plain nick the server knows.
	/// </summary>
	public static string ClientNickToServerNick(string nick)
	{
		return string.IsNullOrEmpty(nick) ? nick : NGUIText.StripSymbols(nick).Trim();
	}

	/// <summary>
	/// The MD5 of the text's UTF-8 bytes (or of the bytes) as 32 lower-case hex digits.
	/// </summary>
	public static string MD5Sum(string text)
	{
		return MD5Sum(Encoding.UTF8.GetBytes(text ?? string.Empty));
	}

	public static string MD5Sum(byte[] data)
	{
		using (MD5 md5 = MD5.Create())
		{
			byte[] hash = md5.ComputeHash(data);
			StringBuilder sb = new StringBuilder(hash.Length * 2);
			for (int i = 0; i < hash.Length; ++i)
				sb.Append(hash[i].ToString("x2"));
			return sb.ToString();
		}
	}

	/// <summary>
	/// GZip; EasyUncompress undoes it.
	/// </summary>
	public static byte[] EasyCompress(byte[] data)
	{
		using (MemoryStream output = new MemoryStream())
		{
			using (GZipStream gzip = new GZipStream(output, CompressionMode.Compress))
				gzip.Write(data, 0, data.Length);
			return output.ToArray();
		}
	}

	public static byte[] EasyUncompress(byte[] data)
	{
		using (GZipStream gzip = new GZipStream(new MemoryStream(data), CompressionMode.Decompress))
		using (MemoryStream output = new MemoryStream())
		{
			gzip.CopyTo(output);
			return output.ToArray();
		}
	}

	#endregion
}
