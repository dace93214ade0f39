using System.Collections.Generic;
using Nettention.Proud;

namespace Monster
{
	/// <summary>
	/// One member of the room: the room server's record of the user (mInfo) and the two property
	/// sets the user publishes as player data 0 and 1.
	/// </summary>
	public class NetworkPlayer
	{
		protected internal PktRoomUserInfo mInfo = new PktRoomUserInfo();
		PacketProperty mProperties0 = new PacketProperty();
		PacketProperty mProperties1 = new PacketProperty();
		List<PkHeroInfo> mHeroList = new List<PkHeroInfo>();

		public global::PVPTeam myPVPTeam;
		public string allianceName = string.Empty;

		public NetworkPlayer()
		{
		}

		public NetworkPlayer(PktRoomUserInfo info)
		{
			SetInfo(info);
		}

		public PktRoomUserInfo info { get { return mInfo; } }

		public ulong userId { get { return mInfo.uid; } set { mInfo.uid = value; } }
		public string nick { get { return mInfo.nick; } set { mInfo.nick = value; } }
		public int netId { get { return mInfo.net_id; } }
		public int memberIdx { get { return mInfo.member_idx; } }
		public bool isMasterClient { get { return mInfo.is_host; } }
		public bool isReady { get { return mInfo.is_ready; } }
		public bool hasSignal { get { return mInfo.has_signal; } }
		public int userElo { get { return mInfo.user_elo; } set { mInfo.user_elo = value; } }

		public bool isMine
		{
			get { return MonsterNetwork.netPeer != null && MonsterNetwork.netPeer.localPlayer == this; }
		}

		public List<PkHeroInfo> userHeroList
		{
			get { return mHeroList; }
			set
			{
				mHeroList = value ?? new List<PkHeroInfo>();
				for (int i = 0; i < mInfo.user_heroes.Length; i++)
					mInfo.user_heroes[i] = i < mHeroList.Count ? mHeroList[i] : new PkHeroInfo();
			}
		}

		/// <summary>The hero group of the first hero in the user's list (PkHeroInfo.hero_id holds the group id).</summary>
		public int userHeroGroupId { get { return mHeroList.Count > 0 ? mHeroList[0].hero_id : 0; } }
		public int userHeroId { get { return userHeroGroupId; } }

		public PacketProperty properties_0 { get { return mProperties0; } }
		public PacketProperty properties_1 { get { return mProperties1; } }

		/// <summary>A read-only view of both property sets together.</summary>
		public PacketProperty properties
		{
			get
			{
				var all = new PacketProperty();
				all.SetRange(mProperties0.DataMap);
				all.SetRange(mProperties1.DataMap);
				return all;
			}
		}

		public PacketProperty GetProperties(ePlayerDataIndex idx)
		{
			return idx == ePlayerDataIndex.PDI_0 ? mProperties0 : mProperties1;
		}

		/// <summary>Round trip in ms: to the server for the local player, to the peer otherwise.</summary>
		public int pingMs
		{
			get
			{
				NetworkingPeer peer = MonsterNetwork.netPeer;
				if (peer == null)
					return -1;
				return isMine ? peer.GetServerPingMs(true) : peer.GetClientPingMs(netId, true);
			}
		}

		public bool isRelayedP2P
		{
			get { return MonsterNetwork.netPeer == null || MonsterNetwork.netPeer.IsRelayedP2P(netId); }
		}

		/// <summary>The player's own hero view with the lowest view id.</summary>
		public MonNetworkView mainNetworkView
		{
			get
			{
				if (MonsterNetwork.netPeer == null)
					return null;

				MonNetworkView main = null;
				foreach (MonNetworkView view in MonsterNetwork.netPeer.FindNetViewListWithCreatorUid(userId))
				{
					if (view != null && view.group == eObjectGroup.OG_MyPlayer && (main == null || view.viewId < main.viewId))
						main = view;
				}
				return main;
			}
		}

		/// <summary>Takes the server's record of the user, with the player data it carries.</summary>
		public void SetInfo(PktRoomUserInfo info)
		{
			mInfo = info;
			var heroes = new List<PkHeroInfo>();
			foreach (PkHeroInfo hero in info.user_heroes)
			{
				if (hero != null && hero.hero_id != 0)
					heroes.Add(hero);
			}
			mHeroList = heroes;
			SetPlayerData(ePlayerDataIndex.PDI_0, info.player_data[0]);
			SetPlayerData(ePlayerDataIndex.PDI_1, info.player_data[1]);
		}

		public void SetPlayerData(ePlayerDataIndex idx, ByteArray data)
		{
			mInfo.player_data[(int)idx] = data;
			PacketProperty props = GetProperties(idx);
			PacketProperty received = data == null ? null : PacketProperty.FromProudByteArray(data);
			props.Clear();
			if (received != null)
				props.SetRange(received.DataMap);
			props.UpdateCachedHash();
		}

		/// <summary>Forgets the room: membership, flags and properties. Identity, heroes and elo stay.</summary>
		public void Reset()
		{
			var info = new PktRoomUserInfo();
			info.uid = mInfo.uid;
			info.nick = mInfo.nick;
			info.user_elo = mInfo.user_elo;
			info.user_heroes = mInfo.user_heroes;
			info.arena_point = mInfo.arena_point;
			info.arena_rank = mInfo.arena_rank;
			info.has_signal = true;
			mInfo = info;
			mProperties0.Clear();
			mProperties0.UpdateCachedHash(true);
			mProperties1.Clear();
			mProperties1.UpdateCachedHash(true);
			myPVPTeam = PVPTeam.PVPTeamMaster;
		}

		public override string ToString()
		{
			return string.Format("[NetworkPlayer uid={0} nick={1} netId={2} member={3}{4}]", userId, nick, netId, memberIdx, isMasterClient ? " master" : string.Empty);
		}
	}
}
