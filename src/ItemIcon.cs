/*
 * Item slot widget that draws an item's texture, grade stars, slot frame, enchant level, count and
 * upgrade rate. The Init overloads each turn one kind of source into those parts: raw textures, a
 * reward, shop data, uniform equipment or an arena rank reward. Most of them funnel into the
 * texture-based Init. The init and initCount flags let Awake reset the widget to an empty state
 * only when no Init or UpdateCount has already run. The base and awakened star sprite names are
 * cached from the first star sprite the widget meets and are reused afterwards.
 */
using UnityEngine;
using System.Text;

public class ItemIcon : MonoBehaviour
{
	public SlotSize		size = SlotSize.SMALL;
	public UITexture	icon;
	public UILabel		labelEnchant;
	public GameObject	gradeObj;
	public UILabel		labelCount;

	public UISprite		slotSprite;
	/// <summary>
	/// Falls back to a UISprite on this object when no slot sprite is assigned, and caches the one
	/// it finds.
	/// </summary>
	public UISprite	SlotSprite {
		get {
			if(null == slotSprite && null != base.gameObject) {
				slotSprite = base.gameObject.GetComponent<UISprite>();
			}
			return slotSprite;
		}
	}
	public UISprite		vipSprite;

	public UILabel		vipLabel;
	public UILabel		labelUpgradeRate;

	public int			showMinCount	= 2;

	private bool		init			= false;
	private bool		initCount		= false;
	/// <summary>
	/// Zero-sized until first read, when it is cached from the icon's local size.
	/// </summary>
	private Vector2		iconSize		= Vector2.zero;

	Vector2 IconSize
	{
		get {
			if(iconSize.x == 0)
				iconSize = this.icon.localSize;
			return iconSize;
		}
	}

	private string gradeSpriteName;
	private string awakenSpriteName;

	void Awake() {
		// If Init ran before Awake, for example on an object created inactive, Awake skips the
		// reset so that the data shown is not cleared.
		if(this.init) {
			return;
		}
		UpdateGradeInfo(0);
		UpdateEnchantInfo(0);
		if(!this.initCount) {
			UpdateCount(0);
		}
	}

	void UpdateGradeInfo(int grade) {
		// Splits a combined grade into at most 6 stars plus awakened stars; for example, grade 8
		// gives 6 stars with the first 2 awakened, and grade 4 gives 4 plain stars.
		UpdateGradeInfo(Mathf.Min(6, grade), Mathf.Max(0, grade - 6));
	}

	void UpdateGradeInfo(int grade, int awaken) {
		if(null == this.gradeObj)
			return;

		this.gradeObj.SetActive(grade > 0);
		if(!this.gradeObj.activeSelf) {
			return;
		}
		int n = this.gradeObj.transform.childCount;
		for(int i = 0; i < n; ++i) {
			Transform child = this.gradeObj.transform.GetChild(i);
			if(child == null)
				continue;
			// Child i shows when grade > i, so grade 3 shows the first three children.
			child.gameObject.SetActive(grade > i);

			// 성급 심사 부분
			// 6각형 안에 있는 6개 까지의 별만 심사하면 된다.
			UISprite gradeSprite = child.GetComponent<UISprite>();
			if(gradeSprite != null) {
				// The base name is read only once, before any star is swapped to the awakened
				// sprite, so a later read cannot pick up an awakened name as the base.
				if(string.IsNullOrEmpty(gradeSpriteName)) {
					gradeSpriteName = gradeSprite.spriteName;

					// NOTE: 각성 색상이 별 Alpha + Frame으로 구성되어 있을 경우 처리
					string awakenSpriteName = gradeSprite.spriteName + "_red";
					// The awakened look uses the base name with "_red" only when the atlas
					// contains that sprite. Otherwise awakened stars keep the base sprite.
					if(gradeSprite.atlas.GetSprite(awakenSpriteName) != null) {
						this.awakenSpriteName = awakenSpriteName;
					} else {
						this.awakenSpriteName = gradeSpriteName;
					}
				}

				// The first awaken stars get the awakened sprite, and the rest are reset to the
				// base sprite, so reused icons don't keep old colors.
				if(i < awaken) {
					gradeSprite.spriteName = awakenSpriteName;
				} else {
					gradeSprite.spriteName = gradeSpriteName;
				}
			}

		}
	}

	void UpdateSlotBG(int grade, bool isHeroMap) {
		//itemsheeet에서 고대의 문서 인경우 HeroMap Image
		if(isHeroMap)
		{
			if(SlotSprite)
				SlotSprite.spriteName = "BioMetrics_frame";
		}
		else
		{
			// MANUAL size leaves the frame sprite untouched. SMALL uses one base name, and any
			// other size uses the other.
			if(size != SlotSize.MANUAL)
			{
				StringBuilder sb = new StringBuilder();
				sb.Append(size == SlotSize.SMALL ? "common_slot02" : "common_slot04");
				// Grades above 1 append min(grade - 1, 6); for example, grade 3 on SMALL yields
				// "common_slot022", and grade 9 caps the suffix at 6.
				if(grade > 1)
					sb.Append(Mathf.Min(grade - 1, 6));
				
				if(SlotSprite)
					SlotSprite.spriteName = sb.ToString();
			}
		}
	}

	public void UpdateEnchantInfo(int enchant) {
		if(null == this.labelEnchant)
			return;
		// The assignment enables the label only for a positive enchant, and the "+N" text is
		// written only then; for example, 5 shows "+5".
		if(this.labelEnchant.enabled = enchant > 0)
		{
			this.labelEnchant.text = string.Format("+{0}", enchant);	
		}
	}

	/// <summary>
	/// Marks the count as set, so a later Awake won't reset it. Counts below showMinCount (default
	/// 2) are hidden, except -1, which shows "0".
	/// </summary>
	public void UpdateCount(int count) {
		this.initCount = true;
		if(count >= showMinCount)
		{
			if(this.labelCount)
			{
				this.labelCount.enabled = true;
				this.labelCount.text = count.ToString();
			}
		}
		else
		{
			if(this.labelCount)
			{
				if(count == -1)
				{
					this.labelCount.enabled = true;
					this.labelCount.text = "0";
				}
				else
				{
					this.labelCount.enabled = false;
				}
			}
		}
	}

	public void Init()
	{
		this.Init(null, null, 0, 0, 0);
	}

	public void Init(Texture texture, Texture alpha, int grade, int enchant = 0, int count = 0, bool isHeroMap = false, bool grayscale = false, bool displayGradeStar = true)
	{
		this.init = true;

		if(this.icon != null)
		{
			// The texture is applied only when both the main and alpha textures exist. Otherwise
			// the icon is cleared.
			if(texture != null && alpha != null)
			{
				if(grayscale) {
					CommonUtil.SetGreyscaleTexture(icon, texture, alpha);
				} else {
					CommonUtil.SetExtendTexture(icon, texture, alpha, false);
				}
			}
			else
			{
				this.icon.mainTexture = null;
			}
		}

		// With displayGradeStar false, no stars are shown, but the grade still picks the slot
		// frame.
		UpdateGradeInfo(displayGradeStar ? grade : 0);
		UpdateSlotBG(grade, isHeroMap);
		UpdateEnchantInfo(enchant);
		UpdateCount(count);
		SetUpgradeRate(0);
	}

	public void Init(RewardData reward, bool grayscale = false) {
		bool		isHeroMap	= false;
		int			grade		= 0;

		if(reward != null) {
			bool displayGradeStar = true;
			if(RewardData.IsItemTable(reward.type)) {
				ItemData data = Global.db.GetItemData(reward.value);
				if(data != null) {
					if(data.HasGrade()) {
						grade = data.grade;
					} else if(data.IsHeroMap()) {
						isHeroMap = true;
					}
					displayGradeStar = data.DisplayGradeStar();
				} else if(reward.type == REWARD_TYPE.HERO_MAP) {
					isHeroMap = true;
				}
			} else if(reward.type == REWARD_TYPE.HERO) {
				HeroData data = Global.db.GetHeroData(reward.value);
				if(data != null) {
					grade = data.grade;
				}
			}

			// Passing null textures first clears the icon, and reward.SetTexture then draws it.
			// The call order matters, because calling Init afterwards would wipe the texture.
			Init(null, null, grade, 0, reward.qty, isHeroMap, false, displayGradeStar);
			reward.SetTexture(icon, grayscale);
		} else {
			Init();
		}
	}

	public void Init(ShopItemData shopData, bool grayscale = false, int iconIndex = 0) {
		int			grade = 0;
		if(shopData != null) {
			bool		isHeroMap	= shopData.IsHeroMap();
			Texture		tex			= null;
			Texture		texAlpha	= null;
			// Hero-map shop items take their textures from the shop icon table entry for this shop
			// id at iconIndex, or from the shop's icon name when the table has no such id.
			if(isHeroMap == true) {

                if (Global.db.shopIconTable.ContainsKey(shopData.id))
                {
                    var shopIconData = Global.db.shopIconTable[shopData.id];

                    tex = shopIconData.GetTexture(iconIndex);
                    texAlpha = shopIconData.GetAlphaTexture(iconIndex);
                }
                else
                {
                    tex = ShopIconData.GetTexture(shopData.icon);
				    texAlpha = ShopIconData.GetAlphaTexture(shopData.icon);
                }

				Init(tex, texAlpha, grade, 0, 0, isHeroMap, false, true);

			} else {
				// Other shop items hide the icon and reset every part, then load the textures
				// asynchronously from the asset bundle named by shopData.icon and re-run Init in
				// the load callback.
				icon.gameObject.SetActive(false);
				UpdateGradeInfo  (0);
				UpdateSlotBG     (0, false );
				UpdateEnchantInfo(0);
				UpdateCount      (0);
				SetUpgradeRate	 (0);
				Global.assetBundleMgr.LoadFromCacheOrDownload(shopData.icon, gameObject, delegate(IAssetLoader loader) {
					tex			= loader.Load(shopData.texPath, typeof(Texture)) as Texture;
					texAlpha	= loader.Load(shopData.alphaTexPath, typeof(Texture)) as Texture;
					icon.gameObject.SetActive(true);
					Init(tex, texAlpha, grade, 0, 0, isHeroMap, false, true);
				});
			}
		} else {
			Init();
		}
	}

	public void Init(UniformEquipmentData uniformEquipmentData, int enchant)
	{
		this.init = true;

		if(this.icon != null)
		{
			Texture t = ItemData.GetIcon(uniformEquipmentData.icon);
			Texture a = ItemData.GetIconAlpha(uniformEquipmentData.icon);
			if(t != null && a != null)
			{
				CommonUtil.SetExtendTexture(this.icon, t, a, false);
			}
			else
			{
				this.icon.mainTexture = null;
			}
		}

		UpdateGradeInfo(0);
		UpdateSlotBG(0, false);
		UpdateEnchantInfo(enchant);
		UpdateCount(0);
		SetUpgradeRate(0);

	}

	public void Init(ArenaRankRewardData reward)
	{
		this.init = true;
		// The arena reward's type is cast to REWARD_TYPE, and only ITEM rewards look up a grade
		// and the hero-map frame.
		REWARD_TYPE	type	= (REWARD_TYPE)reward.type;
		int			grade	= 0;
		bool		isHeroMap = false;
		if(this.icon != null)
		{
			RewardData.SetTexture(this.icon, type, reward.value, false);
		}

		if(type == REWARD_TYPE.ITEM)
		{
			ItemData itemData = Global.db.GetItemData(reward.value);
			if(itemData != null)
			{                     
				if(itemData.HasGrade()) {
					grade = itemData.grade;
				}
				isHeroMap = itemData.IsHeroMap();
			}
		}

		UpdateGradeInfo(grade);
		UpdateSlotBG(grade, isHeroMap);
		UpdateEnchantInfo(0);
		UpdateCount(reward.qty);
		SetUpgradeRate(0);
	}

	public void InitWithItemID(int itemID, int qty = 0)
	{
		// Wraps the id as an ITEM reward so it takes the same path as any other item reward.
		RewardData reward = new RewardData();
		reward.type	= REWARD_TYPE.ITEM;
		reward.value	= itemID;
		reward.qty	= qty;
		this.Init(reward);
	}

	public void SetUpgradeRate(int rate) {
		if(labelUpgradeRate == null)
			return;
		// 0 and 100 clear the label; any other rate is shown with a percent sign, for example, 37
		// shows "37%".
		if(rate == 0 || rate == 100) {
			labelUpgradeRate.SetText(null);
		} else {
			labelUpgradeRate.SetText(rate + "%");
		}
	}
}
