/*
 * Connect moves the state from Disconnected to Connecting, and OnJoinServer moves it to Connected
 * and starts the hash login. OnLoginResult then sends the create, join or quick-join request that
 * mConnectMode asks for, and a successful answer or matching result goes through EnterRoom, which
 * sets mInRoom. Server commands need only the connection, while room, player, view and peer
 * traffic also need mInRoom, which Disconnect, LeaveRoom and the removal of the local player clear
 * again. The On* handlers update the Room, the NetworkPlayer records and the MonNetworkView
 * objects held by the NetworkingPeer, then report through Notify. RunFrameMove has to be called
 * regularly, or no handler runs and no statistics are taken.
 */
using System;
using System.Collections.Generic;
using Nettention.Proud;
using UnityEngine;

namespace Monster
{
	/// <summary>
	/// Client of the game room server, on the object of the NetworkingPeer it serves. It connects
	/// through the ProudNet client (PluginsPveClient), logs in by hash and enters a room as the
	/// connect mode asks; it forwards the room commands of NetworkingPeer, sends view frames and
	/// RPCs to the other members, and turns each answer and notification of the server into
	/// state of the peer and its room and into a NetworkingMessage for the listeners.
	/// Everything received is handled inside RunFrameMove.
	/// </summary>
	public class NetworkClient : MonoBehaviour
	{
		/// <summary>
		/// Connecting lasts from Connect until OnJoinServer reports how the attempt ended.
		/// </summary>
		enum State { Disconnected, Connecting, Connected }

		/// <summary>
		/// Milliseconds between statistics samples; the same value goes to UpdateAll as the length
		/// of the sampled period.
		/// </summary>
		const int statIntervalMs = 1000;
		const HostID server = HostID.HostID_Server;

		/// <summary>
		/// Used only for the unreliable half of a sync frame; every other message here goes
		/// reliably.
		/// </summary>
		static readonly RmiContext unreliableSend = new RmiContext { reliability = MessageReliability.Unreliable };

		PluginsPveClient mClient;
		NetworkingPeer mPeer;
		State mState = State.Disconnected;
		ConnectMode mConnectMode = ConnectMode.None;
		bool mInRoom;
		bool mDisconnectedUnexpectedly;
		readonly NetworkingStat mStat = new NetworkingStat();
		/// <summary>
		/// Real time in milliseconds of the next statistics sample; it starts at 0, so the first
		/// connection is sampled on its first connected frame.
		/// </summary>
		int mNextStatMs;

		public ConnectMode connectMode { get { return mConnectMode; } }
		public bool isConnected { get { return mState == State.Connected; } }
		public bool isDisconnected { get { return mState == State.Disconnected; } }
		public bool isDisconnectedUnexpectedly { get { return mDisconnectedUnexpectedly; } }
		public bool isInRoom { get { return mInRoom; } }
		public NetworkingStat networkingStat { get { return mStat; } }

		/// <summary>
		/// The peer is looked up on the same GameObject on first use and then kept.
		/// </summary>
		NetworkingPeer peer { get { return mPeer != null ? mPeer : (mPeer = GetComponent<NetworkingPeer>()); } }
		Room room { get { return peer.currentRoom; } }
		NetworkPlayer me { get { return peer.localPlayer; } }

		void Notify(NetworkingMessage message, params object[] parameters)
		{
			// The MonsterNetwork on this GameObject is preferred; without one, the shared instance
			// gets the message.
			MonsterNetwork network = GetComponent<MonsterNetwork>();
			(network != null ? network : MonsterNetwork.instance).SendNetworkingMessage(message, parameters);
		}

		#region Connection

		public void TryConnectAndQuickMatch() { Connect(ConnectMode.ConnectAndQuickMatch); }
		public void TryConnectAndQuickJoin() { Connect(ConnectMode.ConnectAndQuickJoin); }
		public void TryConnectAndCreateRoom() { Connect(ConnectMode.ConnectAndCreateRoom); }
		public void TryConnectAndJoinRoom() { Connect(ConnectMode.ConnectAndJoinRoom); }

		/// <summary>Connects to MonsterNetwork.serverAddr:serverPort; the room step follows the login.</summary>
		void Connect(ConnectMode mode)
		{
			// One client object is made on the first connect and reused by every later one.
			if (mClient == null)
			{
				mClient = new PluginsPveClient();
				mClient.Init(this);
			}

			// Mode and flags are reset before connecting, so the login answer of this attempt
			// reads the new mode.
			mConnectMode = mode;
			mInRoom = false;
			mDisconnectedUnexpectedly = false;
			mState = State.Connecting;

			var param = new NetConnectionParam();
			param.serverIP = MonsterNetwork.serverAddr;
			param.serverPort = MonsterNetwork.serverPort;
			// The "X" format of Guid.ParseExact is the braced hexadecimal form; a string in any
			// other form throws FormatException before the connect is tried.
			param.protocolVersion = Guid.ParseExact(MonsterNetwork.protocolVersionGuid, "X");

			// False means the attempt could not start; otherwise OnJoinServer reports whether it
			// succeeded.
			if (!mClient.Connect(param))
			{
				mState = State.Disconnected;
				Notify(NetworkingMessage.OnMonsterNet_ReconnectFailed);
			}
		}

		/// <summary>
		/// Closes the connection. unexpectedly marks it as not asked for by the player; notify sends
		/// DisconnectedFromServer (unexpected) or DisconnectedFromClient to the listeners.
		/// </summary>
		public void Disconnect(bool unexpectedly, bool notify)
		{
			if (mClient != null)
				mClient.Disconnect();

			mState = State.Disconnected;
			mInRoom = false;
			mDisconnectedUnexpectedly = unexpectedly;

			if (notify)
				Notify(unexpectedly ? NetworkingMessage.OnMonsterNet_DisconnectedFromServer : NetworkingMessage.OnMonsterNet_DisconnectedFromClient);
		}

		/// <summary>Runs the received events and handlers, and samples the traffic statistics once a second.</summary>
		public void RunFrameMove()
		{
			if (mClient == null)
				return;

			mClient.FrameMove();

			// Example: 12.5 s since start gives 12500; a sample there sets the next one at 13500,
			// so samples stay about a second apart whatever the frame rate.
			int now = (int)(Time.realtimeSinceStartup * 1000f);
			if (isConnected && now >= mNextStatMs)
			{
				NetClientStats stats = mClient.GetStats();
				// A missing stats object skips this sample but still moves the next sample time
				// on.
				if (stats != null)
					mStat.UpdateAll(stats, statIntervalMs);
				mNextStatMs = now + statIntervalMs;
			}
		}

		public int GetServerPingMs(bool reliable)
		{
			return mClient != null && isConnected ? mClient.GetServerPingMs(reliable) : -1;
		}

		/// <summary>A peer that answers no ping of its own is reached through the server, so the server's ping stands for it.</summary>
		public int GetClientPingMs(int netId, bool reliable)
		{
			if (mClient == null || !isConnected)
				return -1;

			int ping = mClient.GetClientPingMs(netId, reliable);
			// A negative value means no ping of its own; example: a peer reporting -1 gets the
			// server's ping, say 40 ms, instead.
			return ping >= 0 ? ping : mClient.GetServerPingMs(reliable);
		}

		public double GetServerTime() { return mClient != null ? mClient.GetServerTime() : 0.0; }
		public long GetServerTimeMs() { return mClient != null ? mClient.GetServerTimeMs() : 0; }

		/// <summary>Every peer message goes through the room server's relay.</summary>
		public bool IsRelayedP2P(int netId)
		{
			return true;
		}

		#endregion

		#region Room commands

		public void CloseMe()
		{
			if (isConnected)
				mClient.CloseMe(server, RmiContext.ReliableSend);
		}

		/// <summary>Asks the server to take this player out of the room; the player list stays as it was.</summary>
		public void LeaveRoom()
		{
			CloseMe();
			// mInRoom is cleared at once, without waiting for the server, so room, view and peer
			// sends stop now.
			mInRoom = false;
		}

		public void SetReady(bool isReady) { if (isConnected) mClient.SetReady(server, RmiContext.ReliableSend, isReady); }
		public void KickRoomMember(ulong uid) { if (isConnected) mClient.KickRoomMember(server, RmiContext.ReliableSend, uid); }
		public void StartGame() { if (isConnected) mClient.StartGame(server, RmiContext.ReliableSend); }
		public void SetStage(int stageId) { if (isConnected) mClient.SetStage(server, RmiContext.ReliableSend, stageId); }
		public void ChangeRoomOwner(ulong uid) { if (isConnected) mClient.ChangeRoomOwner(server, RmiContext.ReliableSend, uid); }
		public void SwitchToPublicRoom() { if (isConnected) mClient.SwitchToPublicRoom(server, RmiContext.ReliableSend); }
		public void PartyChat(string msg, int type) { if (isConnected) mClient.PartyChat(server, RmiContext.ReliableSend, msg, type); }
		public void GameAlive() { if (isConnected) mClient.GameAlive(server, RmiContext.ReliableSend); }
		public void RetryGame(List<PkHeroInfo> heroes) { if (isConnected) mClient.RetryGame(server, RmiContext.ReliableSend, heroes); }

		public void SetHero(List<PkHeroInfo> heroes)
		{
			if (isConnected)
				mClient.SetHero(server, RmiContext.ReliableSend, heroes);
		}

		public void LoadScene(int stageId, short stageLevel, eLoadSceneOption option)
		{
			if (isConnected)
				mClient.LoadScene(server, RmiContext.ReliableSend, stageId, stageLevel, option);
		}

		/// <summary>Sends the room properties when they changed since they were last sent or received.</summary>
		public void UpdateRoomProperties()
		{
			if (!isInRoom || !room.IsRoomDataModified())
				return;

			// UpdateRoomData runs first, so room_data holds the current properties when it is read
			// and sent.
			room.UpdateRoomData();
			ByteArray data = room.roomInfo.room_data;
			mClient.UpdateRoomData(server, RmiContext.ReliableSend, data);
			mStat.UpdateRoomDataSent(data.data.Length);
		}

		/// <summary>Sends each of the local player's two property sets that changed.</summary>
		public void UpdatePlayerProperties()
		{
			if (!isInRoom)
				return;

			for (ePlayerDataIndex idx = ePlayerDataIndex.PDI_0; idx < ePlayerDataIndex.PDI_Max; idx++)
			{
				PacketProperty props = me.GetProperties(idx);
				if (!props.IsModified())
					continue;

				// The bytes are taken before UpdateCachedHash, so the next IsModified compares
				// against exactly what was sent; the local record keeps the same bytes.
				ByteArray data = props.ToProudByteArray();
				props.UpdateCachedHash();
				me.info.player_data[(int)idx] = data;
				mClient.UpdatePlayerData(server, RmiContext.ReliableSend, idx, data);
				mStat.UpdatePlayerDataSent(data.data.Length);
			}
		}

		/// <summary>Sends the properties of the local player's views that changed; true when something was sent.</summary>
		public bool UpdateViewDataMap()
		{
			if (!isInRoom)
				return false;

			// All changed views of this player go to the server in one call, keyed by view id.
			var map = new Dictionary<int, ByteArray>();
			foreach (MonNetworkView view in peer.networkVieweList.Values)
			{
				// Destroyed views, views of other players and unchanged ones are left out.
				if (view == null || !view.isMine || !view.properties.IsModified())
					continue;

				map[view.viewId] = view.mViewData.GetProudByteArray();
				view.properties.UpdateCachedHash();
			}

			if (map.Count == 0)
				return false;

			mClient.UpdateViewData(server, RmiContext.ReliableSend, map);
			foreach (ByteArray data in map.Values)
				mStat.UpdateViewDataSent(data.data.Length);
			return true;
		}

		/// <summary>Asks the server for a shared object; it is made on every member when the server answers.</summary>
		public void CreateViewObject(eObjectGroup group, string prefabName, Vector3 position, Quaternion rotation, bool keyMob, int uniqueKey, params object[] parameters)
		{
			if (!isInRoom)
				return;

			// Position, rotation and the extra parameters travel as the object data; the view data
			// starts empty, from a new CoreViewData.
			var objectData = new CoreObjectData();
			objectData.position = position;
			objectData.rotation = rotation;
			if (parameters != null)
				objectData.parameters.AddRange(parameters);

			mClient.CreateObject(server, RmiContext.ReliableSend, group, prefabName, objectData.GetProudByteArray(), new CoreViewData().GetProudByteArray(), keyMob, uniqueKey);
		}

		public void DeleteViewObject(int viewId)
		{
			DeleteViewObjects(new List<int> { viewId });
		}

		public void DeleteViewObjects(List<int> viewIdList)
		{
			// A null or empty list sends nothing.
			if (isInRoom && viewIdList != null && viewIdList.Count > 0)
				mClient.DeleteObjects(server, RmiContext.ReliableSend, viewIdList);
		}

		public void SetObjectLoadingState(int viewId, eLoadingState state)
		{
			if (isInRoom)
				mClient.SetObjectLoadingState(server, RmiContext.ReliableSend, viewId, state);
		}

		public void SetObjectDead(int viewId, bool isDead)
		{
			if (isInRoom)
				mClient.SetObjectDead(server, RmiContext.ReliableSend, viewId, isDead);
		}

		/// <summary>Damage goes through the server, which hands the call to every member as an RPC of the attacking view.</summary>
		public void GiveDamage(string methodName, int origViewId, int targetViewId, int damage, params object[] parameters)
		{
			if (!isInRoom)
				return;

			// The RPC is built for Targets.All and stamped with the current server time; if Create
			// gives null, nothing is sent.
			RpcEvent rpc = RpcEvent.Create(origViewId, methodName, 0, Targets.All, GetServerTimeMs(), parameters);
			if (rpc != null)
				mClient.GiveDamage(server, RmiContext.ReliableSend, origViewId, targetViewId, damage, rpc.packetBuffer.GetProudByteArray());
		}

		/// <summary>Makes the views of the shared objects that arrived before the level was loaded.</summary>
		public void RestoreViewObjects()
		{
			// The loop runs over a copy, so the room's list may change while views are made.
			foreach (PkSceneObjectInfo info in room.sceneObjects.ToArray())
			{
				// Objects whose view already exists are skipped, so a second call makes no
				// duplicates.
				if (peer.FindNetView(info.view_id, false) == null)
					InstantiateView(info);
			}
		}

		#endregion

		#region Peer messages

		/// <summary>One frame of view data: the reliable and the unreliable part, each to every other member.</summary>
		public void SyncFrameData(PacketBuffer<int> reliableBuffer, PacketBuffer<int> unreliableBuffer)
		{
			// OtherHosts drops members without signal, so when nobody else can receive, nothing is
			// sent.
			HostID[] others = OtherHosts();
			if (!isInRoom || others.Length == 0)
				return;

			// Each half is sent only when its buffer holds something.
			SendFrame(others, RmiContext.ReliableSend, reliableBuffer);
			SendFrame(others, unreliableSend, unreliableBuffer);
		}

		void SendFrame(HostID[] remotes, RmiContext context, PacketBuffer<int> buffer)
		{
			if (buffer == null || buffer.Count == 0)
				return;

			ByteArray data = buffer.GetProudByteArray();
			mClient.SyncFrameData(remotes, context, data);
			mStat.UpdateSyncViewSent(data.data.Length);
		}

		/// <summary>An RPC to every member, this one included (the receivers apply the target).</summary>
		public void RpcP2P(PacketBuffer<sbyte> rpcData)
		{
			var all = new List<HostID>(OtherHosts());
			// Adding the local host id is what makes the RPC run here too; example: with two
			// reachable others the call goes to three hosts.
			all.Add((HostID)me.netId);
			SendRpc(all.ToArray(), rpcData);
		}

		public void RpcP2P(int netId, PacketBuffer<sbyte> rpcData)
		{
			SendRpc(new[] { (HostID)netId }, rpcData);
		}

		void SendRpc(HostID[] remotes, PacketBuffer<sbyte> rpcData)
		{
			if (!isInRoom || rpcData == null)
				return;

			ByteArray data = rpcData.GetProudByteArray();
			mClient.RpcP2P(remotes, RmiContext.ReliableSend, data);
			mStat.UpdateP2pRpcSent(data.data.Length);
		}

		HostID[] OtherHosts()
		{
			var hosts = new List<HostID>();
			foreach (NetworkPlayer p in peer.otherPlayerList)
			{
				// Members that lost their signal or have no net id yet (0) are not sent to.
				if (p.hasSignal && p.netId != 0)
					hosts.Add((HostID)p.netId);
			}
			return hosts.ToArray();
		}

		public bool OnSyncFrameData(HostID remote, RmiContext rmiContext, ByteArray frame_data)
		{
			// Frames go straight to the peer, which reads the view data from them.
			peer.OnSerializeRead(PacketBuffer<int>.FromProudByteArray(frame_data));
			return true;
		}

		public bool OnRpcP2P(HostID remote, RmiContext rmiContext, ByteArray rpc_data)
		{
			// The sender's host id, as int, becomes the RPC's sender; an RPC that cannot be built
			// is dropped.
			RpcEvent rpc = RpcEvent.Create((int)remote, PacketBuffer<sbyte>.FromProudByteArray(rpc_data));
			if (rpc != null)
				rpc.Execute();
			return true;
		}

		#endregion

		#region Connection events

		public void OnJoinServer(ErrorInfo info, ByteArray replyFromServer)
		{
			// A failed join leaves the client disconnected and is reported like a failed
			// reconnect.
			if (info.errorType != ErrorType.Ok)
			{
				mState = State.Disconnected;
				Notify(NetworkingMessage.OnMonsterNet_ReconnectFailed);
				return;
			}

			mState = State.Connected;
			// The host id the server assigned becomes the local player's net id before the login.
			me.mInfo.net_id = mClient.GetLocalHostId();
			// Statistics start over with each connection.
			mStat.Reset();
			// The login goes with SecureReliableSend, unlike every other request here.
			mClient.LoginByHash(server, RmiContext.SecureReliableSend, MonsterNetwork.loginHash, me.userId, me.nick, MonsterNetwork.loginTimestamp);
		}

		/// <summary>Only a connection lost without Disconnect being called arrives here.</summary>
		public void OnLeaveServer(ErrorInfo info)
		{
			// The loss counts as unexpected and reaches listeners as DisconnectedFromServer.
			Disconnect(true, true);
		}

		public void OnError(ErrorInfo info) { MonsterNetwork.LogError("[NET] " + info.GetString()); }
		public void OnWarning(ErrorInfo info) { MonsterNetwork.LogWarning("[NET] " + info.GetString()); }
		public void OnException(HostID remote, Exception e) { MonsterNetwork.LogException(e); }
		public void OnNoRMI(RmiID rmiID) { MonsterNetwork.LogWarning("[NET] no handler for RMI " + (int)rmiID); }
		public void OnChangeP2PRelayStateHandler(HostID remote, ErrorType reason) { }
		public void OnChangeServerUdpStateHandler(ErrorType reason) { }
		public void OnP2PMemberJoin(HostID memberHostID, HostID groupHostID, int memberCount, ByteArray customField) { }
		public void OnP2PMemberLeave(HostID memberHostID, HostID groupHostID, int memberCount) { }

		#endregion

		#region Server answers

		public bool OnSendFail(HostID remote, RmiContext rmiContext, int rmi_code, eErrorCode error_code)
		{
			// Listeners receive the failed request's code and the error code, both as int.
			Notify(NetworkingMessage.OnMonsterNet_SendFail, new object[] { rmi_code, (int)error_code });
			return true;
		}

		/// <summary>After the login the room step of the connect mode follows.</summary>
		public bool OnLoginResult(HostID remote, RmiContext rmiContext, eErrorCode result)
		{
			if (result != eErrorCode.ErrorCode_Ok)
			{
				// A refused login is reported as a failed LoginByHash; the connection itself stays
				// open.
				Notify(NetworkingMessage.OnMonsterNet_SendFail, new object[] { (int)GameRoomServerC2S.Common.LoginByHash, (int)result });
				return true;
			}

			Notify(NetworkingMessage.OnMonsterNet_ConnectedToServer);

			// The data for whichever request follows is gathered first: GPS position, room
			// properties and both player property sets.
			Vector2 gps = MonsterNetwork.gpsCoord;
			ByteArray roomData = room.GetPropertiesAsProudByteArray();
			List<ByteArray> playerData = new List<ByteArray> { me.properties_0.ToProudByteArray(), me.properties_1.ToProudByteArray() };
			List<PkHeroInfo> heroes = me.userHeroList;

			switch (mConnectMode)
			{
				case ConnectMode.ConnectAndCreateRoom:
					// A missing password goes as an empty string.
					mClient.CreateRoom(server, RmiContext.ReliableSend, MonsterNetwork.roomPassword ?? string.Empty, room.stageId, heroes, me.userElo,
						gps.x, gps.y, roomData, playerData, MonsterNetwork.roomMode);
					break;
				case ConnectMode.ConnectAndJoinRoom:
					mClient.JoinRoom(server, RmiContext.ReliableSend, MonsterNetwork.roomIndex, MonsterNetwork.roomPassword ?? string.Empty, heroes, me.userElo,
						gps.x, gps.y, playerData);
					break;
				case ConnectMode.ConnectAndQuickJoin:
				// Both quick modes use the same request; its last argument is 1 only for
				// QuickMatch.
				case ConnectMode.ConnectAndQuickMatch:
					mClient.QuickJoinRoom(server, RmiContext.ReliableSend, room.stageId, heroes, me.userElo, gps.x, gps.y, roomData, playerData,
						MonsterNetwork.minElo, MonsterNetwork.maxElo, 0, MonsterNetwork.roomMode, me.info.arena_point, me.info.arena_rank, Global.me.myPVP.topPoint,
						Global.me.eventArena.enterEventId, mConnectMode == ConnectMode.ConnectAndQuickMatch ? 1 : 0);
					break;
			}
			return true;
		}

		public bool OnCreateRoomResult(HostID remote, RmiContext rmiContext, eErrorCode result, PktRoomInfo room_info, List<PktRoomUserInfo> room_user_list)
		{
			return OnEnterRoomResult(GameRoomServerC2S.Common.CreateRoom, result, room_info, room_user_list);
		}

		public bool OnJoinRoomResult(HostID remote, RmiContext rmiContext, eErrorCode result, PktRoomInfo room_info, List<PktRoomUserInfo> room_user_list)
		{
			// One answer covers join and quick join, so the request reported on failure is chosen
			// by mode; QuickMatch counts as QuickJoinRoom.
			return OnEnterRoomResult(mConnectMode == ConnectMode.ConnectAndJoinRoom ? GameRoomServerC2S.Common.JoinRoom : GameRoomServerC2S.Common.QuickJoinRoom,
				result, room_info, room_user_list);
		}

		bool OnEnterRoomResult(RmiID request, eErrorCode result, PktRoomInfo roomInfo, List<PktRoomUserInfo> users)
		{
			if (result != eErrorCode.ErrorCode_Ok)
			{
				Notify(NetworkingMessage.OnMonsterNet_SendFail, new object[] { (int)request, (int)result });
				return true;
			}

			EnterRoom(roomInfo, users);
			Notify(NetworkingMessage.OnMonsterNet_JoinedRoom, me);
			return true;
		}

		/// <summary>Takes the room and its members as the server sent them; the local player is the entry with its user id.</summary>
		void EnterRoom(PktRoomInfo roomInfo, List<PktRoomUserInfo> users)
		{
			// The other members are rebuilt from the list; the local NetworkPlayer object is kept,
			// and only its record is updated.
			mInRoom = true;
			room.roomInfo = roomInfo;
			peer.RemoveAllOtherNetPlayers();
			foreach (PktRoomUserInfo user in users)
			{
				if (user.uid == me.userId)
					me.SetInfo(user);
				else
					peer.AddOtherNetPlayer(new NetworkPlayer(user));
			}
		}

		public bool OnNewPlayerNotify(HostID remote, RmiContext rmiContext, PktRoomUserInfo new_player_info)
		{
			var player = new NetworkPlayer(new_player_info);
			peer.AddOtherNetPlayer(player);
			Notify(NetworkingMessage.OnMonsterNet_JoinedRoom, player);
			return true;
		}

		public bool OnExitRoomNotify(HostID remote, RmiContext rmiContext, ulong exi_uid, ulong changed_host_uid, List<int> del_view_id_list)
		{
			// The player is looked up before removal, so listeners still get its object after it
			// has left the list.
			NetworkPlayer player = peer.FindNetPlayerWithUserID(exi_uid);
			RemovePlayer(player, exi_uid, changed_host_uid, del_view_id_list);
			if (player != null)
				Notify(NetworkingMessage.OnMonsterNet_ExitRoom, player);
			return true;
		}

		public bool OnKickRoomMemberNotify(HostID remote, RmiContext rmiContext, ulong kick_uid, List<int> del_view_id_list)
		{
			NetworkPlayer player = peer.FindNetPlayerWithUserID(kick_uid);
			if (player == null)
				return true;

			// When this player is the one kicked, the connection closes as asked-for without the
			// usual disconnect message, and listeners get the kick instead.
			if (player == me)
			{
				Disconnect(false, false);
				Notify(NetworkingMessage.OnMonsterNet_KickRoomMember, player);
				return true;
			}

			// Passing the current owner means RemovePlayer makes no owner change for a kick.
			RemovePlayer(player, kick_uid, room.ownerId, del_view_id_list);
			Notify(NetworkingMessage.OnMonsterNet_KickRoomMember, player);
			return true;
		}

		/// <summary>Hands the leaver's objects on (the room owner may change), deletes the listed ones and forgets the player.</summary>
		void RemovePlayer(NetworkPlayer player, ulong uid, ulong newOwnerUid, List<int> delViewIds)
		{
			// When the local player is the one leaving, only mInRoom is cleared; views and the
			// player list stay.
			if (player == me)
			{
				mInRoom = false;
				return;
			}

			// 0 or the current owner leaves ownership as it is; otherwise the new owner is set,
			// with the leaver given as the previous one.
			if (newOwnerUid != 0 && newOwnerUid != room.ownerId)
				peer.SetRoomOwner(newOwnerUid, uid, false);

			DeleteViews(delViewIds);
			peer.RemoveOtherNetPlayerWithUserId(uid);
		}

		public bool OnChangeRoomOwnerNotify(HostID remote, RmiContext rmiContext, ulong changed_host_uid)
		{
			// The current owner is passed as the one being replaced.
			peer.SetRoomOwner(changed_host_uid, room.ownerId, true);
			return true;
		}

		public bool OnPartyChatNotify(HostID remote, RmiContext rmiContext, ulong uid, string msg, int type)
		{
			NetworkPlayer player = peer.FindNetPlayerWithUserID(uid);
			if (player != null)
				Notify(NetworkingMessage.OnMonsterNet_PartyChat, new object[] { player, msg, type });
			return true;
		}

		public bool OnSetStageNotify(HostID remote, RmiContext rmiContext, int stage_id)
		{
			room.stageId = stage_id;
			Notify(NetworkingMessage.OnMonsterNet_StageUpdated);
			return true;
		}

		public bool OnSetHeroNotify(HostID remote, RmiContext rmiContext, ulong uid, List<PkHeroInfo> herolist)
		{
			NetworkPlayer player = peer.FindNetPlayerWithUserID(uid);
			if (player != null)
			{
				player.userHeroList = herolist;
				Notify(NetworkingMessage.OnMonsterNet_PlayerHeroUpdated, player);
			}
			return true;
		}

		public bool OnSetReadyNotify(HostID remote, RmiContext rmiContext, ulong uid, bool is_ready)
		{
			NetworkPlayer player = peer.FindNetPlayerWithUserID(uid);
			if (player != null)
			{
				player.mInfo.is_ready = is_ready;
				Notify(NetworkingMessage.OnMonsterNet_PlayerReady, player);
			}
			return true;
		}

		public bool OnSwitchToPublicRoom(HostID remote, RmiContext rmiContext)
		{
			// A public room has no password, so the local copy of the room info is cleared to
			// match.
			room.roomInfo.password = string.Empty;
			Notify(NetworkingMessage.OnMonsterNet_SwitchToPublicRoom);
			return true;
		}

		public bool OnStartGameNotify(HostID remote, RmiContext rmiContext, eErrorCode result, ulong play_time_ms)
		{
			// A refused start reaches the listeners as a failed StartGame.
			if (result != eErrorCode.ErrorCode_Ok)
				return OnSendFail(remote, rmiContext, (int)GameRoomServerC2S.Common.StartGame, result);

			Notify(NetworkingMessage.OnMonsterNet_StartGame);
			return true;
		}

		public bool OnLoadSceneResult(HostID remote, RmiContext rmiContext, eErrorCode result, int stage_id, short stage_lv)
		{
			if (result != eErrorCode.ErrorCode_Ok)
				return OnSendFail(remote, rmiContext, (int)GameRoomServerC2S.Common.LoadScene, result);

			return OnLoadSceneNotify(remote, rmiContext, stage_id, stage_lv);
		}

		/// <summary>A new scene (or the next level) starts: both load flags go back until the level reports again.</summary>
		public bool OnLoadSceneNotify(HostID remote, RmiContext rmiContext, int stage_id, short stage_lv)
		{
			room.stageId = stage_id;
			room.stageLevel = stage_lv;
			// While isClientLoadLevelComplete is false, OnCreateObjectNotify only lists new
			// objects and leaves their views to RestoreViewObjects.
			peer.isClientLoadLevelComplete = false;
			peer.isServerLoadLevelComplete = false;
			Notify(NetworkingMessage.OnMonsterNet_LoadScene);
			return true;
		}

		/// <summary>Every member has loaded the level; startMs is the server time at which play starts.</summary>
		public bool OnLoadLevelCompleteNotify(HostID remote, RmiContext rmiContext, eErrorCode result, ulong startMs)
		{
			room.startMs = startMs;
			peer.isServerLoadLevelComplete = true;
			Notify(NetworkingMessage.OnMonsterNet_LoadLevelCompleteNotify);
			return true;
		}

		public bool OnLoseSignalOnGameNotify(HostID remote, RmiContext rmiContext, PktRoomUserInfo player_info, ulong changed_host_uid)
		{
			NetworkPlayer player = peer.FindNetPlayerWithUserID(player_info.uid);
			// Unknown players and this player itself are ignored.
			if (player == null || player == me)
				return true;

			// With has_signal false, the player drops out of OtherHosts, so frames and RPCs stop
			// going to it.
			player.mInfo.has_signal = false;
			if (changed_host_uid != 0 && changed_host_uid != room.ownerId)
				peer.SetRoomOwner(changed_host_uid, player.userId, false);

			Notify(NetworkingMessage.OnMonsterNet_LoseSignalOnGame, player);
			return true;
		}

		public bool OnGameOverNotify(HostID remote, RmiContext rmiContext, eErrorCode result, bool is_success, ulong retry_wait_ms, List<PktRoomUserInfo> room_user_list)
		{
			// The wait before a retry is kept on the room.
			room.retryWaitMs = retry_wait_ms;
			return GameOver(is_success, room_user_list);
		}

		public bool OnGameOverNotifyPVP(HostID remote, RmiContext rmiContext, eErrorCode result, ulong lose_uid, List<PktRoomUserInfo> user_list, bool isTimeOut)
		{
			// A win is any result where someone else lost; example: lose_uid equal to this
			// player's user id gives false.
			return GameOver(lose_uid != me.userId, user_list);
		}

		public bool GameOverNotifyBattleWorld(HostID remote, RmiContext rmiContext, eErrorCode result, ulong lose_uid, List<PktRoomUserInfo> user_list, bool isTimeOut)
		{
			return GameOver(lose_uid != me.userId, user_list);
		}

		bool GameOver(bool isWin, List<PktRoomUserInfo> users)
		{
			// Records are updated before isGameOver is set and listeners are told, so handlers see
			// the final data.
			UpdatePlayers(users);
			peer.isGameOver = true;
			Notify(NetworkingMessage.OnMonsterNet_GameOver, new object[] { isWin, false });
			return true;
		}

		/// <summary>Refreshes the records of the listed members that are known here.</summary>
		void UpdatePlayers(List<PktRoomUserInfo> users)
		{
			foreach (PktRoomUserInfo user in users)
			{
				NetworkPlayer player = peer.FindNetPlayerWithUserID(user.uid);
				if (player != null)
					player.SetInfo(user);
			}
		}

		public bool OnRetryGameNotify(HostID remote, RmiContext rmiContext, eErrorCode result, ulong retry_uid, bool isRetry)
		{
			if (result != eErrorCode.ErrorCode_Ok)
				return OnSendFail(remote, rmiContext, (int)GameRoomServerC2S.Common.IsRetryGame, result);

			Notify(NetworkingMessage.OnMonsterNet_RetryGame, new object[] { retry_uid, isRetry });
			return true;
		}

		/// <summary>Everyone agreed to play again: the room is taken as sent and the game state starts over.</summary>
		public bool OnRetryGamePrepareNotify(HostID remote, RmiContext rmiContext, PktRoomInfo roomInfo, List<PktRoomUserInfo> room_user_list)
		{
			// The scene object list starts empty, so objects of the last round are not restored.
			room.sceneObjects = new List<PkSceneObjectInfo>();
			room.roomInfo = roomInfo;
			UpdatePlayers(room_user_list);
			Notify(NetworkingMessage.OnMonsterNet_RetryPrepareGame);
			return true;
		}

		public bool OnUpdateRoomDataResult(HostID remote, RmiContext rmiContext, eErrorCode result)
		{
			if (result == eErrorCode.ErrorCode_Ok)
				Notify(NetworkingMessage.OnMonsterNet_RoomDataPropertyUpdated);
			return true;
		}

		public bool OnUpdateRoomDataNotify(HostID remote, RmiContext rmiContext, ByteArray room_data)
		{
			// The raw bytes are stored in the room info and also applied as properties, so both
			// agree.
			room.roomInfo.room_data = room_data;
			room.SetProperties(room_data);
			Notify(NetworkingMessage.OnMonsterNet_RoomDataPropertyUpdated);
			return true;
		}

		public bool OnUpdatePlayerDataResult(HostID remote, RmiContext rmiContext, eErrorCode result)
		{
			if (result == eErrorCode.ErrorCode_Ok)
				Notify(NetworkingMessage.OnMonsterNet_PlayerDataPropertyUpdated, me);
			return true;
		}

		public bool OnUpdatePlayerDataNotify(HostID remote, RmiContext rmiContext, ulong uid, ePlayerDataIndex idx, ByteArray player_data)
		{
			NetworkPlayer player = peer.FindNetPlayerWithUserID(uid);
			if (player != null)
			{
				player.SetPlayerData(idx, player_data);
				Notify(NetworkingMessage.OnMonsterNet_PlayerDataPropertyUpdated, player);
			}
			return true;
		}

		public bool OnUpdateViewDataResult(HostID remote, RmiContext rmiContext, eErrorCode result, List<int> view_id_list)
		{
			if (result == eErrorCode.ErrorCode_Ok)
				Notify(NetworkingMessage.OnMonsterNet_ViewDataPropertyUpdated, view_id_list);
			return true;
		}

		public bool OnUpdateViewDataNotify(HostID remote, RmiContext rmiContext, Dictionary<int, ByteArray> view_data_map)
		{
			foreach (KeyValuePair<int, ByteArray> pair in view_data_map)
			{
				PkSceneObjectInfo info = null;
				// Both the stored object record and any live view take the new data; the
				// notification lists every id received, whether it was found or not.
				if (room.GetSceneObject(pair.Key, ref info))
					info.view_data = pair.Value;

				MonNetworkView view = peer.FindNetView(pair.Key, false);
				if (view != null)
					view.SetViewData(pair.Value);
			}
			Notify(NetworkingMessage.OnMonsterNet_ViewDataPropertyUpdated, new List<int>(view_data_map.Keys));
			return true;
		}

		public bool OnCreateObjectResult(HostID remote, RmiContext rmiContext, eErrorCode result, PkSceneObjectInfo object_info)
		{
			if (result != eErrorCode.ErrorCode_Ok)
				return OnSendFail(remote, rmiContext, (int)GameRoomServerC2S.Common.CreateObject, result);

			return OnCreateObjectNotify(remote, rmiContext, object_info);
		}

		/// <summary>The object joins the room's list; its view is made now if the level is loaded, else by RestoreViewObjects.</summary>
		public bool OnCreateObjectNotify(HostID remote, RmiContext rmiContext, PkSceneObjectInfo object_info)
		{
			// An object already listed is ignored, so reaching this twice for one object, as
			// OnCreateObjectResult also leads here, makes only one view.
			if (room.HasSceneObject(object_info))
				return true;

			room.AddSceneObject(object_info);
			if (peer.isClientLoadLevelComplete)
				InstantiateView(object_info);
			return true;
		}

		void InstantiateView(PkSceneObjectInfo info)
		{
			// When FromProudByteArray gives null, a new CoreObjectData supplies the position and
			// rotation.
			CoreObjectData data = CoreObjectData.FromProudByteArray(info.object_data) ?? new CoreObjectData();
			var prefab = Resources.Load(info.prefab_name, typeof(GameObject)) as GameObject;
			// Without a prefab of that name under Resources, an empty GameObject with that name is
			// made, and it gets a MonNetworkView added below.
			var go = prefab != null ? (GameObject)Instantiate(prefab, data.position, data.rotation) : new GameObject(info.prefab_name);
			MonNetworkView view = go.GetComponent<MonNetworkView>();
			if (view == null)
				view = go.AddComponent<MonNetworkView>();

			// Setup with the record comes before the view is registered with the peer and
			// announced, so listeners get a ready view.
			view.Setup(info);
			peer.AddNetView(info.view_id, view);
			Notify(NetworkingMessage.OnMonsterNet_CreateObject, view);
		}

		public bool OnDeleteObjectsResult(HostID remote, RmiContext rmiContext, eErrorCode result, List<int> del_view_id_list)
		{
			if (result == eErrorCode.ErrorCode_Ok)
				DeleteViews(del_view_id_list);
			return true;
		}

		public bool OnDeleteObjectsNotify(HostID remote, RmiContext rmiContext, List<int> del_view_id_list)
		{
			DeleteViews(del_view_id_list);
			return true;
		}

		void DeleteViews(List<int> viewIds)
		{
			if (viewIds == null)
				return;

			// Order matters: the room records go first, then listeners hear of each view while it
			// is still registered, and only then are the views removed from the peer.
			room.RemoveSceneObjects(viewIds);
			foreach (int viewId in viewIds)
			{
				MonNetworkView view = peer.FindNetView(viewId, false);
				if (view != null)
					Notify(NetworkingMessage.OnMonsterNet_DeleteObject, view);
			}
			peer.RemoveNetViews(viewIds);
		}

		/// <summary>The new state itself comes to every member, this one included, as a notification.</summary>
		public bool OnSetObjectLoadingStateResult(HostID remote, RmiContext rmiContext, eErrorCode result, int view_id)
		{
			if (result != eErrorCode.ErrorCode_Ok)
				return OnSendFail(remote, rmiContext, (int)GameRoomServerC2S.Common.SetObjectLoadingState, result);
			return true;
		}

		public bool OnSetObjectLoadingStateNotify(HostID remote, RmiContext rmiContext, int view_id, eLoadingState state)
		{
			room.SetSceneObjectLoadingState(view_id, state);
			MonNetworkView view = peer.FindNetView(view_id, false);
			if (view != null)
			{
				view.mInfo.loading_state = state;
				Notify(NetworkingMessage.OnMonsterNet_ViewLoadingStateUpdated, view);
			}
			return true;
		}

		/// <summary>The new state itself comes to every member, this one included, as a notification.</summary>
		public bool OnSetObjectDeadResult(HostID remote, RmiContext rmiContext, eErrorCode result, int view_id)
		{
			if (result != eErrorCode.ErrorCode_Ok)
				return OnSendFail(remote, rmiContext, (int)GameRoomServerC2S.Common.SetObjectDead, result);
			return true;
		}

		public bool OnSetObjectDeadNotify(HostID remote, RmiContext rmiContext, int view_id, bool isDead)
		{
			return SetDead(view_id, isDead, NetworkingMessage.OnMonsterNet_SetObjectDeadNotify);
		}

		public bool OnRevivePlayerObjectNotify(HostID remote, RmiContext rmiContext, int view_id)
		{
			return SetDead(view_id, false, NetworkingMessage.OnMonsterNet_RevivePlayerObjectNotify);
		}

		bool SetDead(int viewId, bool isDead, NetworkingMessage message)
		{
			PkSceneObjectInfo info = null;
			// A view id that is not in the room's list is ignored.
			if (!room.GetSceneObject(viewId, ref info))
				return true;

			// dead_count grows only on a change from alive to dead: false then true adds 1, true
			// again adds nothing, and a revive leaves it unchanged.
			if (isDead && !info.is_dead)
				info.dead_count++;
			info.is_dead = isDead;

			MonNetworkView view = peer.FindNetView(viewId, false);
			if (view != null)
			{
				// The view is pointed at the room's record object, so both see the new state.
				view.mInfo = info;
				Notify(message, view);
			}
			return true;
		}

		public bool OnGiveDamageNotify(HostID remote, RmiContext rmiContext, HostID sender_host, eErrorCode errorcode, ByteArray data)
		{
			if (errorcode != eErrorCode.ErrorCode_Ok)
				return OnSendFail(remote, rmiContext, (int)GameRoomServerC2S.Common.GiveDamage, errorcode);

			// The RPC runs as if sent by the attacker's host, whose id the server passes along.
			RpcEvent rpc = RpcEvent.Create((int)sender_host, PacketBuffer<sbyte>.FromProudByteArray(data));
			if (rpc != null)
				rpc.Execute();
			return true;
		}

		#endregion

		#region Matching

		public bool OnWaitMatching(HostID remote, RmiContext rmiContext, int maching_time, eErrorCode errorCode)
		{
			Notify(NetworkingMessage.OnMonsterNet_WaitMatching, maching_time);
			return true;
		}

		public bool OnFailMatching(HostID remote, RmiContext rmiContext, eErrorCode errorCode)
		{
			Notify(NetworkingMessage.OnMonsterNet_FailMatching, errorCode);
			return true;
		}

		public bool OnSuccessMatching(HostID remote, RmiContext rmiContext, eErrorCode errorCode, PktRoomInfo room_info, List<PktRoomUserInfo> room_user_list)
		{
			// The room is entered only on success, but listeners hear the error code either way.
			if (errorCode == eErrorCode.ErrorCode_Ok)
				EnterRoom(room_info, room_user_list);
			Notify(NetworkingMessage.OnMonsterNet_SuccessMatching, errorCode);
			return true;
		}

		public bool OnSinglePlayPVP(HostID remote, RmiContext rmiContext, eErrorCode errorCode, List<PktRoomUserInfo> room_user_list)
		{
			Notify(NetworkingMessage.OnMonsterNet_SinglePlayPVP, errorCode);
			return true;
		}

		public bool OnNotifyAutoMatchResult(HostID remote, RmiContext rmiContext, eErrorCode errorcode)
		{
			Notify(NetworkingMessage.OnMonsterNet_AutoMatchResult, errorcode);
			return true;
		}

		public bool OnNotifyAutoMatchSuccess(HostID remote, RmiContext rmiContext, eErrorCode errorcode, PktRoomInfo room_info, List<PktRoomUserInfo> room_user_list)
		{
			if (errorcode == eErrorCode.ErrorCode_Ok)
				EnterRoom(room_info, room_user_list);
			Notify(NetworkingMessage.OnMonsterNet_AutoMatchSuccess, errorcode);
			return true;
		}

		#endregion
	}
}
