/*
 * Declares the serializable data exchanged during network play: load and sync structs whose
 * ToString renders them as JSON through JsonParser, a buff record that converts to and from the
 * local HitBuffInfo, and custom property keys. RemoteHitBuffInfo swaps the caster object for its
 * AI view id on the way out and resolves it back through LevelManager on the way in.
 */
using System;
using UnityEngine;
using Monster;

namespace Monster
{
	[Serializable]
	public struct HeroLoadData
	{
		public int gid;
		public int lv;
		public int gr;
		public int aw;

		public int exp;
		public int ct;

		public TIER tier;

		public override string ToString()
		{
			return JsonParser.ToJsonString(this);
		}
	}

	[Serializable]
	public struct MobLoadData
	{
		public int lv;
		public int rd;

		public int ix;		// Use This

		public override string ToString()
		{
			return JsonParser.ToJsonString(this);
		}
	}

	[Serializable]
	public struct SummonSkillLoadData
	{
		public int groupId;
		public int mobId;

		public float offsetX;
		public float offsetZ;

		public string appearSpeech;
		public string disappearSpeech;

		public float statusRate;
		public float statusHpRate;

		public int callViewId;

		public override string ToString()
		{
			return JsonParser.ToJsonString(this);
		}
	}

	[Serializable]
	public struct SummonInstructionLoadData
	{
		public int mobId;
		public string aiPrefab;
		public string appearAni;
		public int callViewId;
		public int mobGroup;

		public Vector3 destPos;
		public Quaternion destRot;

		public override string ToString()
		{
			return JsonParser.ToJsonString(this);
		}
	}

	[Serializable]
	public struct AiSyncData
	{
		public int seq;
		public string ani;
		public int target;

		/// <summary>
		/// When the increment reaches int.MaxValue the sequence restarts at 1, so returned values
		/// stay between 1 and int.MaxValue - 1.
		/// </summary>
		public int NextSeq()
		{
			if((++seq) >= int.MaxValue)
				seq = 1;
			return seq;
		}

		/// <summary>
		/// A sequence is past when it is neither the current one nor a future one.
		/// </summary>
		public bool isPastSeq(int s)
		{
			return s != seq && !isFutureSeq(s);
		}
		
		/// <summary>
		/// Differences above 65535 are treated as a wrap-around and reverse the comparison.
		/// Example: with seq 2147483600, s = 5 gives a huge difference and counts as future; with
		/// seq 100, s = 150 is future and s = 50 is past.
		/// </summary>
		public bool isFutureSeq(int s)
		{
			int diff = Mathf.Abs(seq - s);
			if(diff > 65535)
				return s < seq;
			return s > seq;
		}

		/// <summary>
		/// Equality compares hash codes only, so seq plays no part and values with the same ani and
		/// target match.
		/// </summary>
		public override bool Equals(object obj)
		{
			if(obj == null)
				return false;

			AiSyncData a = (AiSyncData)obj;

			return GetHashCode() == a.GetHashCode();
		}

		public override int GetHashCode()
		{
			// A null ani is replaced by an empty string on this value so a default instance can be
			// hashed.
			if(ani == null)
				ani = string.Empty;

			return ani.GetHashCode() * 17 + target.GetHashCode();
		}

		public override string ToString()
		{
			return JsonParser.ToJsonString(this);
		}
	}

	[Serializable]
	public struct MyViewSsData
	{
		public int stag_lv;
		public Vector3 pos;
		public Quaternion rot;
		public int hp;

		public override string ToString()
		{
			return JsonParser.ToJsonString(this);
		}
	}

	[Serializable]
	public struct MyViewCcData
	{
		public Vector3 pos;
		public Quaternion rot;
		public int hp;

		public override string ToString()
		{
			return JsonParser.ToJsonString(this);
		}
	}

	[Serializable]
	public class RemoteHitBuffInfo
	{
		public int caster;

		public ABILITY type;
		public float time;
		public float p1;
		public float p2;
		public float p3;
		public float p4;
		public bool tag;

		public int t1;
		public float t2;
		public bool persist;

		public int skill;

		public bool stage;

		public bool isTeamBuff;

		public SKILL_KIND skillKind;

		public bool effect = true;

		public float tick = 1f;

		public static RemoteHitBuffInfo Create(HitBuffInfo buff)
		{
			if (buff == null) return null;

			RemoteHitBuffInfo remoteBuff = new RemoteHitBuffInfo();

			// A caster without an AI leaves caster at 0, which the reverse Create reads as no
			// caster.
			if (buff.caster.HasAI())
			{
				remoteBuff.caster = buff.caster.ai.viewId;
			}

			remoteBuff.effect = buff.IsEffectVisible;
			remoteBuff.type = buff.Type;
			remoteBuff.time = buff.Time;
			remoteBuff.p1 = buff.Param1;
			remoteBuff.p2 = buff.Param2;
			remoteBuff.p3 = buff.Param3;
			remoteBuff.p4 = buff.Param4;
			remoteBuff.tag = buff.KeepWhenTagging;
			remoteBuff.t1 = (int)buff.TempParam1;
			remoteBuff.t2 = buff.TempParam2;
			remoteBuff.persist = buff.isPersist;
			remoteBuff.skill = buff.skillId;
			remoteBuff.stage = buff.isStageAbility;
			remoteBuff.isTeamBuff = buff.IsTeamBuff;
			remoteBuff.skillKind = buff.skillKind;

			return remoteBuff;
		}

		/// <summary>
		/// Builds from HitBuffInfo.Alloc; a caster view id that no network AI matches leaves the
		/// caster unset.
		/// </summary>
		public static HitBuffInfo Create(RemoteHitBuffInfo remoteBuff)
		{
			if (remoteBuff == null) return null;

			HitBuffInfo buff = HitBuffInfo.Alloc();

			if (remoteBuff.caster != 0)
			{
				AI caster = LevelManager.Instance.FindNetAIWithViewId(remoteBuff.caster);
				if (caster != null)
				{
					buff.caster = new TargetObject(caster);
				}
			}

			buff.IsEffectVisible = remoteBuff.effect;
			buff.Type = remoteBuff.type;
			buff.Time = remoteBuff.time;
			buff.Param1 = remoteBuff.p1;
			buff.Param2 = remoteBuff.p2;
			buff.Param3 = remoteBuff.p3;
			buff.Param4 = remoteBuff.p4;
			buff.KeepWhenTagging = remoteBuff.tag;
			buff.TempParam1 = remoteBuff.t1;
			buff.TempParam2 = remoteBuff.t2;
			buff.isPersist = remoteBuff.persist;
			buff.skillId = remoteBuff.skill;
			buff.isStageAbility = remoteBuff.stage;
			buff.IsTeamBuff = remoteBuff.isTeamBuff;
			buff.skillKind = remoteBuff.skillKind;

			return buff;
		}
	}

	public static class CustomProperty
	{
		public static readonly string MY_VIEW_SS = "my_view";
		public static readonly string MY_PLAYER_SS = "my_player";
		public static readonly string LEVEL_PLAYER_SS = "lv_player";
		public static readonly string GAME_KEY = "game_key";
	}
}
