using System.Collections.Generic;
using Monster;
using UnityEngine;

/// <summary>
/// Arena and tournament PvP: the player's heroes against an enemy party, each side fighting with
/// its active slots and tagging in its next living hero when one falls. A side loses when all its
/// heroes are down; when the round time runs out the side with more HP left wins, equal HP is a
/// draw.
/// In a realtime match each client creates its own heroes as room objects and the opponent's come
/// from the room server; play starts at the room's start time and the room server decides the
/// result. When the opponent is lost the match goes on here with its heroes on computer play.
/// </summary>
public class LevelManagerPvP2 : LevelManager
{
	protected override void Awake()
	{
		numHeroSlot = 3;
		numActiveSlot = LevelPlayData.IsPvp3vs3() ? 3 : 1;
		for (int i = 0; i < numHeroSlot; i++)
			enemySlotAIList.Add(null);
		if (LevelPlayData.MultiPlay)
			gameObject.AddComponent<LevelEventListener>();
		base.Awake();
		RemainTime = LevelPlayData.IsTournamentPvp() ? Global.constant.TournamentPvpRoundTime : Global.constant.MultiPVPPlayTime / 1000f;
	}

	public override void FadeIn()
	{
		base.FadeIn();
		SetUpdateEnabled(true);
		SetControlEnabled(true);
	}

	static bool IsMultiplay()
	{
		return LevelPlayData.pvpMode != null && LevelPlayData.pvpMode.IsMultiplay();
	}

	/// <summary>
	/// In a realtime match the player's heroes are made as room objects at the team's regen point;
	/// both sides' units then arrive through NetworkController, and the start waits for the room.
	/// </summary>
	protected override void OnLoadLevelComplete()
	{
		base.OnLoadLevelComplete();
		if (!IsMultiplay())
			return;
		mNetAiList.Clear();
		if (!MonsterNetwork.room.HasSceneObjectWithCreatorAndGroup(MonsterNetwork.player.userId, eObjectGroup.OG_MyPlayer))
		{
			GameObject spawnPoint = LevelRoundData.Instance.GetRegenPoint(LevelPlayData.pvpMode.GetRegenPoint(false));
			NetworkController.CreateMyPlayer(spawnPoint.transform.position, spawnPoint.transform.rotation);
		}
		MonsterNetwork.netPeer.isClientLoadLevelComplete = true;
		MonsterNetwork.netPeer.RestoreViewObjects();
	}

	/// <summary>
	/// Every member's heroes are loaded: play starts at the room's start time.
	/// </summary>
	public override void OnMultiLoadLevelComplete()
	{
		MonsterNetwork.netPeer.CleanupUnreadyNetPlayers();
		NetworkTimer startTimer = new NetworkTimer();
		float delay = startTimer.Setup(MonsterNetwork.room.startMs) && startTimer.isRemain ? startTimer.remainSecond : 0f;
		Invoke("StartMulti", delay);
	}

	void StartMulti()
	{
		SetCameraTargetActiveHero();
		FadeIn();
		if (MonsterNetwork.netPeer != null)
			MonsterNetwork.netPeer.isGameStart = true;
	}

	public override void OnMultiGameOver(bool isSuccess, bool isTimeOut)
	{
		if (isTimeOut)
			GameOverOnTime();
		else
			GameOver(isSuccess, !isSuccess);
	}

	/// <summary>
	/// The round time ran out: the side with more HP left wins, equal HP is a draw.
	/// </summary>
	void GameOverOnTime()
	{
		int heroHp = GetTotalHp(heroSlotAIList);
		int enemyHp = GetTotalHp(enemySlotAIList);
		GameOver(heroHp > enemyHp, heroHp < enemyHp);
	}

	public override void OnMultiLeaveUser(Monster.NetworkPlayer otherPlayer)
	{
		base.OnMultiLeaveUser(otherPlayer);
		SetAIPlay();
	}

	public override void OnMultiDisconnected(bool disconnectByUser)
	{
		SetAIPlay();
	}

	/// <summary>
	/// The opponent is gone: this client takes its heroes over, leaves the room and plays on alone,
	/// the opponent's heroes on computer play.
	/// </summary>
	void SetAIPlay()
	{
		if (!IsMultiplay())
			return;
		MonsterNetwork.netPeer.SetRoomOwnerMine();
		MonsterNetwork.netPeer.LeaveRoom();
		LevelPlayData.pvpMode.SetState(PVP_PLAYSTATE.MultiAIPlay);
		LevelPlayData.MultiPlay = false;
		foreach (AI ai in enemySlotAIList)
		{
			if (ai == null)
				continue;
			ai.SetAutoPlayStateUsed(true);
			ai.SetWarpOnNavMesh(true);
		}
	}

	public override void ExitGame(SCENE nextLobbyScene = SCENE.Lobby, float duration = 0.5f)
	{
		if (MonsterNetwork.isConnected)
		{
			MonsterNetwork.Disconnect();
			MonsterNetwork.ResetNetwork();
		}
		base.ExitGame(nextLobbyScene, duration);
	}

	/// <summary>
	/// Enemies take the enemy slots; the enemy side and the player's other active slots fight on
	/// auto play (a realtime opponent's heroes are played by its own client).
	/// </summary>
	public override void SetSlot(int slot, AI ai)
	{
		if (ai == null)
			return;
		if (!ai.IsEnemy())
		{
			base.SetSlot(slot, ai);
			ai.SetAutoPlayStateUsed(slot != 0 || LevelPlayData.AutoPlayOn);
			return;
		}
		if (!enemySlotAIList.Valid(slot))
			return;
		enemySlotAIList[slot] = ai;
		ai.SetAutoPlayStateUsed(!IsMultiplay());
	}

	public override AI GetActiveEnemyAI()
	{
		for (int i = 0; i < numActiveSlot && i < enemySlotAIList.Count; i++)
		{
			if (enemySlotAIList[i] != null && !enemySlotAIList[i].IsDead())
				return enemySlotAIList[i];
		}
		return enemySlotAIList.Count > 0 ? enemySlotAIList[0] : null;
	}

	public override GameObject GetActiveEnemyObject()
	{
		AI ai = GetActiveEnemyAI();
		return ai != null ? ai.GetRootGameObject() : null;
	}

	public override AI GetInactiveEnemyAI(int slot)
	{
		return enemySlotAIList.Valid(slot + 1) ? enemySlotAIList[slot + 1] : null;
	}

	public override AI GetInactiveEnemyAI(PartyIndex.TYPE partyIndex)
	{
		for (int i = numActiveSlot; i < enemySlotAIList.Count; i++)
		{
			if (enemySlotAIList[i] != null && enemySlotAIList[i].partyIndex == partyIndex)
				return enemySlotAIList[i];
		}
		return null;
	}

	public override bool IsTagHero(AI ai)
	{
		return ai != null && (ai.IsEnemy() ? enemySlotAIList.Contains(ai) : heroSlotAIList.Contains(ai));
	}

	public override int GetSummoningPoint(bool isEnemy)
	{
		return -1;
	}

	public override List<AI> GetActiveTeamAIList(AI ai)
	{
		List<AI> list = new List<AI>();
		List<AI> slots = ai.IsEnemy() ? enemySlotAIList : heroSlotAIList;
		for (int i = 0; i < numActiveSlot && i < slots.Count; i++)
		{
			if (slots[i] != null && slots[i] != ai)
				list.Add(slots[i]);
		}
		return list;
	}

	/// <summary>
	/// A fallen enemy is replaced by its next living bench hero; the player's side is handled by
	/// the base tag-in routine.
	/// </summary>
	public override void OnAIDead(AI deadAI)
	{
		if (deadAI == null || isStageGameOver)
			return;
		if (!deadAI.IsEnemy())
		{
			base.OnAIDead(deadAI);
			return;
		}
		int slot = enemySlotAIList.IndexOf(deadAI);
		if (slot < 0 || slot >= numActiveSlot)
			return;
		for (int i = numActiveSlot; i < enemySlotAIList.Count; i++)
		{
			AI next = enemySlotAIList[i];
			if (next != null && !next.IsDead() && TagPlayer(HERO_SWITCH.ByDead, i, true, -1, deadAI, next))
				return;
		}
	}

	protected override void Update()
	{
		if (!IsUpdateEnabled() || isStageGameOver || LevelUIManager.IsFading())
			return;

		if (controlEnabled)
		{
			RemainTime -= Time.deltaTime;
			LevelUIManager.Instance.SetTimer(RemainTime);
		}

		// In a realtime match the room server decides the result.
		if (isHeroSwitching || IsMultiplay())
			return;
		bool heroAlive = IsAnyAlive(heroSlotAIList);
		bool enemyAlive = IsAnyAlive(enemySlotAIList);
		if (!heroAlive || !enemyAlive)
			GameOver(!enemyAlive, !heroAlive);
		else if (RemainTime <= 0f)
			GameOverOnTime();
		else
		{
			// The AI reports only the player's deaths in PvP: a fallen active enemy is replaced here.
			for (int i = 0; i < numActiveSlot && i < enemySlotAIList.Count; i++)
			{
				if (enemySlotAIList[i] != null && enemySlotAIList[i].IsDead())
					OnAIDead(enemySlotAIList[i]);
			}
			UpdateTeamBuffTime();
		}
	}

	protected override void GameFail(LEVEL_FAIL_REASON reason)
	{
		LevelPlayData.LevelFailReason = reason;
		GameOver(false, true);
	}

	public override void OnGameOver(bool win)
	{
		GameOver(win, !win);
	}

	public override bool IsMultipleAIBattleEnd()
	{
		return !IsAnyAlive(heroSlotAIList) || !IsAnyAlive(enemySlotAIList);
	}

	/// <summary>
	/// Both or neither side winning is a draw.
	/// </summary>
	void GameOver(bool isWin, bool isDefeat)
	{
		if (isStageGameOver)
			return;
		isStageGameOver = true;
		SetUpdateEnabled(false);
		for (int i = 0; i < numHeroSlot; i++)
		{
			if (heroSlotAIList.Valid(i) && heroSlotAIList[i] != null)
				heroSlotAIList[i].OnClearLevel();
			if (enemySlotAIList.Valid(i) && enemySlotAIList[i] != null)
				enemySlotAIList[i].OnClearLevel();
		}

		if (isWin == isDefeat)
		{
			LevelPlayData.levelResult = LEVEL_RESULT.Draw;
			LevelUIManager.Instance.SendMessage("OnPVPDraw");
		}
		else if (isDefeat)
		{
			LevelPlayData.levelResult = LEVEL_RESULT.Loss;
			LevelUIManager.Instance.SendMessage("OnPVPDefeated");
		}
		else
		{
			LevelPlayData.levelResult = LEVEL_RESULT.Win;
			LevelUIManager.Instance.SendMessage("OnPVPWin");
		}
		SetControlEnabled(false);
	}

	static bool IsAnyAlive(List<AI> slots)
	{
		for (int i = 0; i < slots.Count; i++)
		{
			if (slots[i] != null && !slots[i].IsDead())
				return true;
		}
		return false;
	}

	static int GetTotalHp(List<AI> slots)
	{
		int hp = 0;
		for (int i = 0; i < slots.Count; i++)
		{
			if (slots[i] != null)
				hp += Mathf.Max(slots[i].GetHP(), 0);
		}
		return hp;
	}
}
