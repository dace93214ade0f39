using UnityEngine;

/// <summary>
/// Battle HUD: the portrait of the hero in play (player) with its HP, level and buff icons, the
/// chat macro and network notices. Subclasses add the hero slots of their battle modes. The HUD
/// of the running level is reachable through Instance from its Awake on.
/// </summary>
public class HUDManager : MonoBehaviour
{
	public static HUDManager instance;

	public static HUDManager Instance
	{
		get { return instance; }
	}

	public PlayerImage player;
	public GameObject chatMacro;
	public UILabel networkNotice;

	protected virtual void Awake()
	{
		instance = this;
	}

	protected virtual void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	public virtual void InitHeroSlots()
	{
		RefreshPlayerImages();
	}

	public void RefreshPlayerImages()
	{
		AI ai = LevelManager.Instance.GetActiveHeroAI();
		if (ai != null)
			SetupPlayer(ai);
	}

	/// <summary>Shows ai as the hero in play, with its current buffs.</summary>
	public void SetupPlayer(AI ai)
	{
		player.SetPlayerImage(ai.GetHeroInfo(), ai);
		player.SetLevel(ai.status.level);
		player.UpdateHP(ai.GetHP(), ai.status.MaxHp);
		InitBuffIcons(player.buffIcon, ai);
	}

	public void InitSkillButtons(AI ai)
	{
		ai.ChangeSkillIcon();
	}

	/// <summary>Links the icons to ai and shows the buffs it already has.</summary>
	protected void InitBuffIcons(HUDBuffIcon buffIcon, AI ai)
	{
		if (buffIcon == null || ai == null)
			return;

		buffIcon.LinkedAI = ai;
		buffIcon.RemoveAllIcons();
		var buffs = ai.buffManager.GetBuffList(ABILITY.None, false, false);
		if (buffs == null)
			return;
		foreach (HitBuffInfo buff in buffs)
			buffIcon.Show(buff, ai);
	}

	/// <summary>A tag that brings in a player hero puts it on the portrait.</summary>
	public virtual void TagPlayer(HERO_SWITCH heroTag, int targetSlot, AI targetAI, int tagSlot, AI tagAI)
	{
		if (!tagAI.IsEnemy())
			SetupPlayer(tagAI);
	}

	public virtual void UpdateHP(int characterId, int hp, int maxHP, bool isEnemy)
	{
		if (!isEnemy && player.characterId == characterId)
			player.UpdateHP(hp, maxHP);
	}

	/// <summary>Team damage, shown by the team HP bars of multi-AI battles only.</summary>
	public virtual void UpdateHP(int damage, bool isEnemy)
	{
	}

	public virtual void UpdateLevel(int characterId, int level, bool isEnemy = false)
	{
		if (!isEnemy && player.characterId == characterId)
			player.SetLevel(level);
	}

	/// <summary>The portrait shows the buffs of the hero in play.</summary>
	public virtual HUDBuffIcon GetBuffIcon(HitBuffInfo buff, AI target, bool update)
	{
		if (target != null && !target.IsEnemy() && player.characterId == target.characterId)
			return player.buffIcon;
		return null;
	}

	/// <summary>In a network game the portrait shows the local player's ping.</summary>
	public virtual void SetMultiPlayerImages()
	{
		if (!Monster.MonsterNetwork.isConnected)
			return;

		var me = Monster.MonsterNetwork.player;
		if (me != null && me.mainNetworkView != null)
		{
			player.SetNetworkMemberIdx(me.memberIdx, me.mainNetworkView.viewId);
			player.ShowPing(true, me.pingMs);
		}
	}

	/// <summary>The small roster slots of multi-AI battles.</summary>
	public virtual void SetSmallSlot(int slot, bool isEnemy, float showTime = 0.0f, bool isShowDelay = false)
	{
	}

	public void ReviveMulti(AI ai)
	{
		if (player.characterId == ai.characterId)
			player.ReviveMulti(ai);
		else
			LevelUIManager.Instance.SetMultiRevival(ai.characterId, ai.netView.reviveTime);
	}

	public void PlayerRemoveBuffAllIcons()
	{
		player.RemoveBuffAllIcons();
	}

	/// <summary>Gives the hero's tag buttons on this HUD their normal colour again.</summary>
	public void SetClickTagAbleColor(int characterId, bool isEnemy)
	{
		foreach (ClickTag tag in GetComponentsInChildren<ClickTag>(true))
		{
			if (tag.heroId == characterId && tag.isEnemy == isEnemy)
				tag.btnTexture.color = Color.white;
		}
	}

	/// <summary>Whether the touch now down is over a HUD control.</summary>
	public bool IsOnGUI()
	{
		return IsOnGUI(Input.mousePosition);
	}

	public bool IsOnGUI(Vector3 screenPosition)
	{
		return UICamera.Raycast(screenPosition);
	}

	public void ShowChatMacro(bool on)
	{
		chatMacro.SetActive(on);
	}

	public void ShowNetworkNotice(string msg, float duration)
	{
		networkNotice.text = msg;
		networkNotice.gameObject.SetActive(true);
		CancelInvoke("HideNetworkNotice");
		Invoke("HideNetworkNotice", duration);
	}

	void HideNetworkNotice()
	{
		networkNotice.gameObject.SetActive(false);
	}
}
