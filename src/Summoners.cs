using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Heroes that join the battle for a while beside the slot heroes: the friend summoned with the
/// summon button, and in raids the assist heroes (Summoner1..8) that jump in as strikers. Each is
/// created once, hidden, and shown beside the active hero while it is summoned.
/// </summary>
public class Summoners : MonoBehaviour
{
	class Summoner
	{
		public AI ai;
		public bool isEnemy;
		public PartyIndex.TYPE type;
		public bool summoned;
	}

	readonly List<Summoner> summoners = new List<Summoner>();
	bool raidAssistsCreated;

	public bool isFriendSummonPlaying { get; private set; }
	public bool isFriendTransforming { get; set; }

	/// <summary>
	/// Summons the taken friend's hero for the friend summon time; the summon button counts it
	/// down and ends it.
	/// </summary>
	public void SummonMyFriend()
	{
		if (isFriendSummonPlaying || LevelManager.Instance == null)
			return;
		Summoner friend = Find(false, PartyIndex.TYPE.Friend, 0);
		if (friend == null)
		{
			UserData user = Global.userMgr.FindUserData(LevelPlayData.TakenUserId);
			if (user == null)
				return;
			friend = Create(CHARACTER_TYPE.Friend, user.HeroId, user.HeroLevel, PartyIndex.TYPE.Friend, false);
			if (friend == null)
				return;
		}

		Appear(friend, 1);
		LevelPlayData.summonFriend = true;
		isFriendSummonPlaying = true;
		LevelUIManager.Instance.SendSummonStart(Global.constant.FRIEND_HERO_SUMMON_TIME, () => EndSummon(false, PartyIndex.TYPE.Friend, 0, true));
	}

	/// <summary>
	/// A summoned hero of the side and type leaves (characterId 0 matches any).
	/// </summary>
	public void EndSummon(bool isEnemy, PartyIndex.TYPE type, int characterId, bool showEffect)
	{
		Summoner summoner = Find(isEnemy, type, characterId);
		if (summoner == null || !summoner.summoned)
			return;
		Leave(summoner, showEffect);
		if (type == PartyIndex.TYPE.Friend)
		{
			isFriendSummonPlaying = false;
			if (LevelUIManager.Instance != null)
				LevelUIManager.Instance.SendSummonEnd();
		}
	}

	/// <summary>
	/// Every raid assist on the field leaves.
	/// </summary>
	public void EndSummonSummonerGroup(bool isEnemy = false, bool showEffect = true)
	{
		for (int i = 0; i < summoners.Count; i++)
		{
			Summoner summoner = summoners[i];
			if (summoner.isEnemy == isEnemy && PartyIndex.IsSummoner(summoner.type) && summoner.summoned)
				Leave(summoner, showEffect);
		}
	}

	/// <summary>
	/// Puts a raid assist beside its owner and has it use its striker skill; it leaves afterDelay
	/// seconds after the skill.
	/// </summary>
	public bool SummonStriker(AI striker, int skillIndex, float afterDelay)
	{
		Summoner summoner = summoners.Find(s => s.ai == striker);
		if (summoner == null || summoner.summoned)
			return false;
		striker.IsStriker = true;
		Appear(summoner, summoners.IndexOf(summoner) % 2);
		StartCoroutine(Strike(striker, skillIndex, afterDelay));
		return true;
	}

	// A striker summoned for the first time starts (and enters its striker state) on the next frame.
	IEnumerator Strike(AI striker, int skillIndex, float afterDelay)
	{
		if (striker.CurState == null)
			yield return null;
		striker.SetTargetObject(LevelManager.Instance.GetActiveHeroAI().targetObject);
		striker.UseStrikerSkill(skillIndex, afterDelay);
	}

	/// <summary>
	/// Adds the side's summoned heroes (or all created ones when activeOnly is false) to list.
	/// </summary>
	public void GetAIList(bool isEnemy, ref List<AI> list, bool activeOnly)
	{
		for (int i = 0; i < summoners.Count; i++)
		{
			Summoner summoner = summoners[i];
			if (summoner.isEnemy == isEnemy && summoner.ai != null && (!activeOnly || summoner.summoned))
				list.Add(summoner.ai);
		}
	}

	public AI GetAI(bool isEnemy, int heroGroupId)
	{
		CreateRaidAssists();
		Summoner summoner = summoners.Find(s => s.isEnemy == isEnemy && s.ai != null && HeroData.ComputeHeroGroupId(s.ai.characterId) == heroGroupId);
		return summoner != null ? summoner.ai : null;
	}

	public AI GetAIWithHeroId(bool isEnemy, int heroId)
	{
		CreateRaidAssists();
		Summoner summoner = summoners.Find(s => s.isEnemy == isEnemy && s.ai != null && s.ai.characterId == heroId);
		return summoner != null ? summoner.ai : null;
	}

	public AI GetSummoner(bool isEnemy, PartyIndex.TYPE type)
	{
		CreateRaidAssists();
		Summoner summoner = Find(isEnemy, type, 0);
		return summoner != null ? summoner.ai : null;
	}

	public void StopMove()
	{
		for (int i = 0; i < summoners.Count; i++)
		{
			if (summoners[i].summoned && summoners[i].ai != null)
			{
				summoners[i].ai.StopNavMeshAgent();
				summoners[i].ai.PlayDefaultAni(true);
			}
		}
	}

	Summoner Find(bool isEnemy, PartyIndex.TYPE type, int characterId)
	{
		return summoners.Find(s => s.isEnemy == isEnemy && s.type == type && s.ai != null && (characterId == 0 || s.ai.characterId == characterId));
	}

	/// <summary>
	/// The raid's assist heroes are created (hidden) the first time a raid asks for them.
	/// </summary>
	void CreateRaidAssists()
	{
		if (raidAssistsCreated || !LevelPlayData.IsRaid())
			return;
		raidAssistsCreated = true;
		List<int> assists = Global.me.deck.RaidAssist.HeroIdList;
		for (int i = 0; i < assists.Count && PartyIndex.TYPE.Summoner1 + i < PartyIndex.TYPE.SummonerMax; i++)
		{
			MyHeroInfo hero = Global.me.GetHero(assists[i]);
			if (hero != null)
				Create(CHARACTER_TYPE.Player, hero.HeroId, hero.Level, PartyIndex.TYPE.Summoner1 + i, false);
		}
	}

	Summoner Create(CHARACTER_TYPE characterType, int heroId, int level, PartyIndex.TYPE type, bool isEnemy)
	{
		if (LevelLoader.Instance == null || !LevelLoader.Instance.LoadBundleWithCharacterId(heroId))
			return null;
		GameObject obj = LevelLoader.Instance.CreatePlayer(characterType, heroId, level, LevelManager.Instance.StartPoint, type, null, null);
		AI ai = obj != null ? obj.GetComponentInChildren<AI>() : null;
		if (ai == null)
			return null;
		obj.SetActive(false);
		Summoner summoner = new Summoner();
		summoner.ai = ai;
		summoner.isEnemy = isEnemy;
		summoner.type = type;
		summoners.Add(summoner);
		return summoner;
	}

	/// <summary>
	/// Shows the hero beside the active hero: side 1 to its right, side 0 to its left.
	/// </summary>
	void Appear(Summoner summoner, int side)
	{
		AI hero = LevelManager.Instance.GetActiveHeroAI();
		GameObject root = summoner.ai.GetRootGameObject();
		root.SetActive(true);
		if (hero != null)
		{
			Transform heroTm = hero.GetRootGameObjectTransform();
			Vector3 pos = heroTm.position + heroTm.right * (side == 1 ? 1.5f : -1.5f) - heroTm.forward * 0.5f;
			if (summoner.ai.navAgent != null)
				summoner.ai.navAgent.Warp(pos);
			root.transform.position = pos;
			root.transform.rotation = heroTm.rotation;
			if (LevelUIManager.Instance != null)
				LevelUIManager.Instance.ShowDustEffect(pos);
		}
		summoner.summoned = true;
		if (summoner.ai.IsStriker)
			summoner.ai.GotoStrikerState();
		else   // the friend fights beside the active hero as its companion (its Start goes by IsParty too)
		{
			summoner.ai.IsParty = true;
			summoner.ai.GotoPartyState();
		}
	}

	void Leave(Summoner summoner, bool showEffect)
	{
		summoner.summoned = false;
		AI ai = summoner.ai;
		if (ai == null)
			return;
		ai.IsStriker = false;
		ai.IsUnion = false;
		if (ai.skillManager != null)
			ai.skillManager.ResetSkill();
		if (showEffect && LevelUIManager.Instance != null)
			LevelUIManager.Instance.ShowSummonEndEffect(ai.GetPosition());
		ai.StopNavMeshAgent();
		ai.GetRootGameObject().SetActive(false);
	}
}
