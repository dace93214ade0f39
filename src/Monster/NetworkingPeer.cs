/*
 * Sits between game code and a NetworkClient component: it forwards room, match and object
 * commands to the client, keeps the local registry of players and networked views, and paces
 * outgoing traffic from LateUpdate. Awake attaches the client and turns the configured rates into
 * millisecond intervals. While in a room, each LateUpdate pushes room and player properties,
 * serializes locally owned views into reliable and unreliable buffers at a limited rate, and sends
 * keep-alives once the server has loaded the level. It then runs the client's frame pump. Incoming
 * frame data comes back through OnSerializeRead, and ownership transfers update both the room and
 * each view's owner id.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Monster
{
	public class NetworkingPeer : MonoBehaviour
	{
		// network private vars
		NetworkClient			mNetClient;
		/// <summary>
		/// Millisecond intervals set by ReloadNetworkOptions, e.g. a rate of 20 gives 1000 / 20 =
		/// 50 ms. ResetAll sets them to 0, so every LateUpdate passes its gate until the next
		/// reload.
		/// </summary>
		int						updateIntervalOnProud;
		int 					updateIntervalOnSerialize;
		int						updateIntervalOnGameAlive;
		/// <summary>
		/// Realtime millisecond after which each action may run again. Setting
		/// nextSendTickCountOnProud to 0 makes RunFrameMove run in the same LateUpdate.
		/// </summary>
		int						nextSendTickCountOnProud = 0;
		int						nextSendTickCountOnSerialize = 0;
		int						nextSendTickCountOnGameAlive = 0;
		
		// monster network private vars
		bool					mClientLoadLevelComplete;
		/// <summary>
		/// Read by LateUpdate: GameAlive is sent only while connected, the server load is complete
		/// and the game is not over.
		/// </summary>
		bool					mServerLoadLevelComplete;
		bool					mGameStart;
		/// <summary>
		/// Once set, SetObjectDead requests are ignored, and the previous-owner transfer changes
		/// owners without sending messages.
		/// </summary>
		bool					mGameOver;
		bool					mRetryGame;

		// networking members
		List<NetworkPlayer>					            mOtherPlayers = new List<NetworkPlayer>();
		/// <summary>
		/// A persistent instance that ResetAll resets in place, so existing references to it stay
		/// valid.
		/// </summary>
		NetworkPlayer								    mLocalPlayer = new NetworkPlayer();
		Room										    mCurrentRoom = new Room();
		
		// leader player, can be nil(use masterPlayer).
		NetworkPlayer									leaderPlayer;
		
		// network view lists
		protected internal Dictionary<int, MonNetworkView> mNetworkViewList = new Dictionary<int, MonNetworkView>();
		// block sending groups
		HashSet<eObjectGroup> mBlockSendingGroups = new HashSet<eObjectGroup>();
		
		public NetworkPlayer localPlayer{ get { return mLocalPlayer; } }
		public Room currentRoom{ get { return mCurrentRoom; } }

		public bool isClientLoadLevelComplete{ get { return mClientLoadLevelComplete; } set { mClientLoadLevelComplete = value; } }
		public bool isServerLoadLevelComplete{ get { return mServerLoadLevelComplete; } set { mServerLoadLevelComplete = value; } }
		public bool isGameStart{ get { return mGameStart; } set { mGameStart = value; } }
		public bool isGameOver{ get { return mGameOver; } set { mGameOver = value; } }
		public bool isRetryGame{ get { return mRetryGame; } set { mRetryGame = value; } }

		public Dictionary<int, MonNetworkView> networkVieweList{ get { return mNetworkViewList; } }
		public HashSet<eObjectGroup> blockSendingGroups{ get { return mBlockSendingGroups; } }
		public NetworkClient netClient{ get { return mNetClient; } }

		/// <summary>
		/// Read straight from the local player, so they show whatever values it currently holds,
		/// including the values left after a reset.
		/// </summary>
		public int myNetId{ get { return mLocalPlayer.netId; } }
		public ulong myUserID{ get { return mLocalPlayer.userId; } }
		public int myMemberIdx{ get { return mLocalPlayer.memberIdx; } }

		/// <summary>
		/// Without a client every state reads as disconnected: not in a room, not connected, and
		/// isDisconnected true.
		/// </summary>
		public ConnectMode connectMode{ get { return netClient != null ? netClient.connectMode : ConnectMode.None; } }
		public bool isInRoom{ get { return netClient != null ? netClient.isInRoom : false; } }
		public bool isConnected{ get { return netClient != null ? netClient.isConnected : false; } }
		public bool isDisconnected{ get { return netClient != null ? netClient.isDisconnected : true; } }
		public bool isDisconnectedUnexpectedly{ get { return netClient != null ? netClient.isDisconnectedUnexpectedly : false; } }

		/// <summary>
		/// Counts the local player plus the others, e.g. 3 remote players gives 4.
		/// </summary>
		public int playerCount{ get { return mOtherPlayers.Count + 1; } }
		public List<NetworkPlayer> playerList
		{
			get
			{ 
				// A new list is built on each get with the local player first, so changing it
				// leaves the registry untouched, unlike otherPlayerList, which returns the live
				// list.
				List<NetworkPlayer> list = new List<NetworkPlayer>();
				list.Add(mLocalPlayer);
				list.AddRange (mOtherPlayers);
				return list;
			}
		}

		public List<NetworkPlayer> otherPlayerList{ get { return mOtherPlayers; } }
		
		public NetworkPlayer masterPlayer
		{ 
			get 
			{
				// The local player is checked first, then the others in list order, and the first
				// flagged as master wins. If none is flagged, an error is logged and null is
				// returned.
				if (mLocalPlayer.isMasterClient)
					return mLocalPlayer;
				
				for (int i = 0; i < mOtherPlayers.Count; ++i)
				{
					if (mOtherPlayers[i].isMasterClient)
						return mOtherPlayers[i];
				}
				
				MonsterNetwork.LogError("There is no master player.");
				return null;
			}
		}
		
		/// <summary>
		/// Falls back to 0 when no master is found.
		/// </summary>
		public int masterNetId{ get { return masterPlayer != null ? masterPlayer.netId : 0; } }

		public NetworkingStat networkingStat{ get { return mNetClient != null ? mNetClient.networkingStat : null; } }

		
		public NetworkPlayer LeaderPlayer
		{ 
			// An explicit leader takes priority; assigning null restores the fallback to the
			// master player.
			get { return leaderPlayer != null ? leaderPlayer : masterPlayer; } 
			set { leaderPlayer = value; }
		}
		
		void Awake()
		{
			// Adds the client to this same GameObject when none is assigned, and computes
			// intervals so LateUpdate starts with the configured pacing.
			if (mNetClient == null)
			{
				mNetClient = gameObject.AddComponent<NetworkClient> ();
			}

			ReloadNetworkOptions();
		}
		
		public void ResetAll()
		{
			// A full reset: it also zeroes the intervals and timers, resets the room and local
			// player, and drops the remote players. The TryConnect methods reload the intervals
			// before connecting.
			updateIntervalOnProud = 0;
			updateIntervalOnSerialize = 0;
			updateIntervalOnGameAlive = 0;
			nextSendTickCountOnProud = 0;
			nextSendTickCountOnSerialize = 0;
			nextSendTickCountOnGameAlive = 0;
			
			mCurrentRoom.Reset();
			mLocalPlayer.Reset ();
			mOtherPlayers.Clear ();

			isClientLoadLevelComplete = false;
			isServerLoadLevelComplete = false;
			isGameStart = false;
			isGameOver = false;
			isRetryGame = false;
			mNetworkViewList.Clear();
			mBlockSendingGroups.Clear();
			LeaderPlayer = null;
		}
		
		/// <summary>
		/// Clears only per-game state and keeps players, room and pacing. Clearing the view
		/// registry drops entries without destroying their GameObjects, unlike RemoveNetView.
		/// </summary>
		public void ResetGame()
		{
			isClientLoadLevelComplete = false;
			isServerLoadLevelComplete = false;
			isGameStart = false;
			isGameOver = false;
			isRetryGame = false;
			mNetworkViewList.Clear();
			mBlockSendingGroups.Clear();
			LeaderPlayer = null;
		}
		
		void LateUpdate()
		{
			if (mNetClient != null)
			{
				int currentMilliSecond = 0;
				
				// Property pushes run on every frame while in a room. Only view serialization is
				// rate-limited.
				if(mNetClient.isInRoom == true)
				{
					UpdateRoomPropertiesImmediately ();
					UpdatePlayerPropertiesImmediately ();

					// Serialize
					currentMilliSecond = (int)(Time.realtimeSinceStartup * 1000.0f);
					
					// limit hi rate sync-frame
					if(currentMilliSecond > nextSendTickCountOnSerialize)
					{
						// A true result means frame data was handed to the client, so the pump
						// timer is zeroed to send it this frame instead of waiting up to a full
						// pump interval.
						if(RunViewUpdate() == true)
						{
							nextSendTickCountOnProud = 0;
						}
						// The comparison above is strict, e.g. at 1000 ms with a 50 ms interval
						// the next serialize happens once the clock exceeds 1050 ms.
						nextSendTickCountOnSerialize = currentMilliSecond + updateIntervalOnSerialize;
					}
					
					if (MonsterNetwork.allowsSynchronizeOnMyViewSsData)
					{
						// send my server data state
						if (mNetClient.UpdateViewDataMap())
						{
							// Pending view-data changes also force an immediate pump.
							nextSendTickCountOnProud = 0;
						}
					}
				}

				// GameAlive
				if (isConnected && isServerLoadLevelComplete && !isGameOver)
				{
					currentMilliSecond = (int)(Time.realtimeSinceStartup * 1000.0f);
					
					if(currentMilliSecond > nextSendTickCountOnGameAlive)
					{
						// Keep-alive sent at most once per updateIntervalOnGameAlive while the
						// level is loaded and the game is running.
						mNetClient.GameAlive();
						nextSendTickCountOnGameAlive = currentMilliSecond + updateIntervalOnGameAlive;
					}
				}
				
				// The clock is read again because the branches above may not have set it.
				currentMilliSecond = (int)(Time.realtimeSinceStartup * 1000.0f);
				
				// send and dispatch EventReceived (when needed)
				if (currentMilliSecond > nextSendTickCountOnProud)
				{
					// The pump runs before listener cleanup, so listeners queued for removal are
					// still in place while this frame's events are dispatched.
					mNetClient.RunFrameMove();
					MonsterNetwork.instance.UpdateRemoveEventListener();
					nextSendTickCountOnProud = currentMilliSecond + updateIntervalOnProud;
				}
			}
		}

		public int GetServerPingMs(bool reliable = true)
		{
			// Returns -1 as a ping when there is no client.
			return this.netClient != null ? this.netClient.GetServerPingMs(reliable) : -1;
		}

		public int GetClientPingMs(int netId, bool reliable = true)
		{
			return this.netClient != null ? this.netClient.GetClientPingMs(netId, reliable) : -1;
		}

		public double GetServerTime()
		{
			return this.netClient != null ? this.netClient.GetServerTime() : 0.0;
		}

		public long GetServerTimeMs()
		{
			// Returns 0 server time when there is no client.
			return this.netClient != null ? this.netClient.GetServerTimeMs() : 0;
		}

		public void LeaveRoom()
		{
			if (this.netClient != null)
			{
				this.netClient.LeaveRoom();
			}
		}

		public bool IsRelayedP2P(int netId)
		{
			// Reports relayed when there is no client.
			return this.netClient != null ? this.netClient.IsRelayedP2P(netId) : true;
		}

		public void ReloadNetworkOptions()
		{
			// Float division, then truncation, e.g. a rate of 30 gives 1000 / 30 = 33.3, stored as
			// 33 ms.
			updateIntervalOnProud = (int)(1000.0f / MonsterNetwork.updateRateOnProud);
			updateIntervalOnSerialize = (int)(1000.0f / MonsterNetwork.sendRateOnSerialize);
			updateIntervalOnGameAlive = (int)(1000.0f / MonsterNetwork.sendRateOnGameAlive);
		}

		public void TryConnectAndQuickMatch()
		{
			// Reloaded before every connect attempt, so rate changes made after Awake take effect
			// for the new session.
			ReloadNetworkOptions();

			if (mNetClient != null)
			{
				mNetClient.TryConnectAndQuickMatch();
			}
		}

		public void TryConnectAndQuickJoin()
		{
			ReloadNetworkOptions();

			if (mNetClient != null)
			{
				mNetClient.TryConnectAndQuickJoin();
			}
		}

		public void TryConnectAndCreateRoom()
		{
			ReloadNetworkOptions();

			if (mNetClient != null)
			{
				mNetClient.TryConnectAndCreateRoom();
			}
		}

		public void TryConnectAndJoinRoom()
		{
			ReloadNetworkOptions();

			if (mNetClient != null)
			{
				mNetClient.TryConnectAndJoinRoom();
			}
		}

		public void Disconnect()
		{
			if (mNetClient != null)
			{
				mNetClient.Disconnect(false, false);
			}
		}

		public void CloseMe()
		{
			if (mNetClient != null)
			{
				mNetClient.CloseMe();
			}
		}

		public void SetReady(bool isReady)
		{
			if (mNetClient != null)
			{
				mNetClient.SetReady(isReady);
			}
		}

		public void Kick(ulong kickUsn)
		{
			if (mNetClient != null)
			{
				mNetClient.KickRoomMember(kickUsn);
			}
		}

		public void StartGame()
		{
			if (mNetClient != null)
			{
				mNetClient.StartGame();
			}
		}

		public void SetStage(int stageId)
		{
			if (mNetClient != null)
			{
				mNetClient.SetStage(stageId);
			}
		}

		public void SetHero(List<PkHeroInfo> heroId)
		{
			if (mNetClient != null)
			{
				mNetClient.SetHero(heroId);
			}
		}

		public void ChangeRoomOwner(ulong newOwnerId)
		{	
			if (mNetClient != null)
			{
				mNetClient.ChangeRoomOwner(newOwnerId);
			}
		}

		public void SwitchToPublicRoom()
		{
			if (mNetClient != null)
			{
				mNetClient.SwitchToPublicRoom();
			}
		}

		public void PartyChat(string msg, int type)
		{
			if (mNetClient != null)
			{
				mNetClient.PartyChat(msg, type);
			}
		}

		public void LoadScene(int stageId, int stageLevel, eLoadSceneOption option)
		{
			if (mNetClient != null)
			{
				// stageLevel is narrowed to short; values outside the short range wrap under the
				// default unchecked cast.
				mNetClient.LoadScene(stageId, (short)stageLevel, option);
			}
		}

		public void UpdateRoomPropertiesImmediately()
		{
			if (mNetClient != null)
			{
				mNetClient.UpdateRoomProperties();
			}
		}

		public void UpdatePlayerPropertiesImmediately()
		{
			if (mNetClient != null)
			{
				mNetClient.UpdatePlayerProperties();
			}
		}

		public void CreateViewObject(eObjectGroup group, string prefabName, Vector3 position, Quaternion rotation, bool keyMob, int uniqueKey, params object[] parameters)
		{
			if (mNetClient != null)
			{
				mNetClient.CreateViewObject(group, prefabName, position, rotation, keyMob, uniqueKey, parameters);
			}
		}

		public void DeleteViewObject(int viewId)
		{
			if (mNetClient != null)
			{
				mNetClient.DeleteViewObject(viewId);
			}
		}	

		public void DeleteViewObjects(List<int> viewIdList)
		{
			if (mNetClient != null)
			{
				mNetClient.DeleteViewObjects(viewIdList);
			}
		}

		public void DeleteViewObjectsWithGroup(eObjectGroup group)
		{
			if (mNetClient != null)
			{
				// Collects the id of every registered view in the group, whoever owns it, and
				// sends them as one batch. The local registry is not changed here.
				List<MonNetworkView> netViewList = FindNetViewListWithGroup(group);
				List<int> viewIdList = new List<int>();
				
				foreach (MonNetworkView view in netViewList)
				{
					viewIdList.Add(view.viewId);
				}
				
				mNetClient.DeleteViewObjects(viewIdList);
			}
		}

		public void RestoreViewObjects()
		{
			if (mNetClient != null)
			{
				mNetClient.RestoreViewObjects();
			}
		}

		public void SetLoadingState(int viewId, eLoadingState state)
		{
			if (mNetClient != null)
			{
				mNetClient.SetObjectLoadingState(viewId, state);
			}
		}
		
		public void SetLoadingStateForAllMyViews(eObjectGroup group, eLoadingState state)
		{
			// Only locally owned views in the group are included, and each one sends its own
			// request.
			List<MonNetworkView> netViewList = FindNetViewListWithGroupAndMine(group, true);
			
			foreach (MonNetworkView view in netViewList)
			{
				SetLoadingState (view.viewId, state);
			}
		}

		public void SetObjectDead(int viewId, bool isDead)
		{
			// Ignored once the game is over, even with a client present.
			if (!isGameOver && mNetClient != null)
			{
				mNetClient.SetObjectDead(viewId, isDead);
			}
		}

		public void GiveDamage(string methodName, int origViewId, int targetViewId, int damage, params object[] parameters)
		{
			if (mNetClient != null)
			{
				mNetClient.GiveDamage(methodName, origViewId, targetViewId, damage, parameters);
			}
		}
		
		public void RetryGame (List<PkHeroInfo> heroId)
		{
			if (mNetClient != null)
			{
				mNetClient.RetryGame(heroId);
			}
		}

		
		/// <summary>
		/// Returns false only when MonsterNetwork reports no connection. Otherwise both buffers are
		/// sent, even when empty. Views are skipped when destroyed, not synchronized, not owned
		/// locally, inactive in the hierarchy, or in a blocked group.
		/// </summary>
		public bool RunViewUpdate()
		{
			if (!MonsterNetwork.isConnected)
			{
				return false;
			}
			
			PacketBuffer<int> reliableBuffer = new PacketBuffer<int> ();
			PacketBuffer<int> unreliableBuffer = new PacketBuffer<int> ();
			
			foreach (var pair in mNetworkViewList)
			{
				MonNetworkView view = pair.Value;
				
				if (view == null || view.gameObject == null)
					continue;
				
				if (view.synchronization != ViewSynchronization.Off && view.isMine)
				{
					if (!view.gameObject.activeInHierarchy)
						continue;
					
					// check group permission
					if (mBlockSendingGroups.Contains (view.group))
						continue;
					
					OnSerializeWrite (view, ref reliableBuffer, ref unreliableBuffer);
				}
			}
			
			mNetClient.SyncFrameData (reliableBuffer, unreliableBuffer);
			return true;
		}
		
		void OnSerializeWrite(MonNetworkView view, ref PacketBuffer<int> reliableBuffer, ref PacketBuffer<int> unreliableBuffer)
		{
			if (view == null)
			{
				MonsterNetwork.LogWarning("OnSerializeWrite for view ID ");
				return;
			}
			
			// myNetId is read from the local player, so the message info names the local player as
			// sender.
			NetworkPlayer netPlayer = FindNetPlayerWithNetId(myNetId);
			if (netPlayer == null)
			{
				MonsterNetwork.LogWarning("OnSerializeWrite for host ID " + myNetId + ". We have no such NetPlayer!");
				return;
			}
			
			NetworkStream stream = new NetworkStream (true, null);
			NetworkMessageInfo info = new NetworkMessageInfo (GetServerTimeMs (), view, netPlayer);
			
			// invoke OnMonsterNetSerializeView
			view.SerializeView(stream, info);
			
			// A view that wrote nothing adds nothing to either buffer.
			if (stream.Count == 0)
				return;
		
			object[] data = stream.ToArray ();
			
			// check on change
			if (view.synchronization == ViewSynchronization.UnreliableOnChange || view.synchronization == ViewSynchronization.ReliableOnChnage)
			{
				// For the on-change modes, data that is almost equal to the last payload is
				// skipped. The new payload is stored before the buffer add, so it counts as
				// last-sent even if AddValue rejects it.
				if (data.AlmostEquals (view.mLastOnSerializeDataSent))
					return;
				
				view.mLastOnSerializeDataSent = data;
			}
			
			// Reliable wins when either the view or the info asks for it. A view using neither
			// mode is serialized but dropped.
			if (view.usesReliable || info.forcilyUseReliable)
			{
				// reliable packet
				if (!reliableBuffer.AddValue(view.viewId, data))
					return;
			}
			else if (view.usesUnreliable)
			{
				// unreliable packet
				if (!unreliableBuffer.AddValue(view.viewId, data))
					return;
			}
		}
		
		void OnSerializeRead(int viewId, object[] dataArray)
		{
			if (dataArray == null)
			{
				MonsterNetwork.LogWarning("We have no data for view ID " + viewId);
				return;
			}
			
			// A scene search may add a view that was found but not registered into the registry.
			MonNetworkView netView = FindNetView (viewId, true);
			if (netView == null)
			{
				MonsterNetwork.LogWarning("OnSerializeRead for view ID " + viewId + ". We have no such NetView! Ignored this if you're leaving a room. ");
				return;
			}
			
			// Data for a view that is still loading is discarded, not queued.
			if (!netView.isLoadingComplete)
			{
				MonsterNetwork.LogWarning("OnSerializeRead for view ID " + viewId + ". Packet dropped because loadingState=" + netView.loadingState);
				return;
			}
			
			NetworkPlayer netPlayer = FindNetPlayerWithNetId(myNetId);
			if (netPlayer == null)
			{
				MonsterNetwork.LogWarning("OnSerializeRead for host ID " + myNetId + ". We have no such NetPlayer! Ignored this if you're leaving a room. ");
				return;
			}
			
			// A read-mode stream over the received payload; the info carries the local player,
			// resolved the same way as on the write side.
			NetworkStream stream = new NetworkStream (false, dataArray);
			NetworkMessageInfo info = new NetworkMessageInfo (GetServerTimeMs (), netView, netPlayer);
			
			// invoke OnMonsterNetDeserializeView
			netView.DeserializeView(stream, info);
		}
		
		public void OnSerializeRead(PacketBuffer<int> packetBuffer)
		{
			if (packetBuffer != null)
			{
				// Each view id key carries one payload, which is passed to the per-view reader.
				List<int> keyList = packetBuffer.GetKeys ();
				foreach (int viewID in keyList)
				{
					object[] result = null;
					if (packetBuffer.TryGetObjects(viewID, out result))
					{
						OnSerializeRead (viewID, result);
					}
				}
			}
		}
		
		//==========================================================================================
		// Operations for NetworkView
		//==========================================================================================
		
		public void AddNetView(int viewId, MonNetworkView view)
		{
			// The first registration wins; a duplicate id is ignored rather than replaced.
			if (!mNetworkViewList.ContainsKey (viewId))
			{
				mNetworkViewList.Add (viewId, view);
			}
		}
		
		public void RemoveNetView(int viewId)
		{
			if (mNetworkViewList.ContainsKey (viewId))
			{
				// Destroys the view's GameObject, then drops the entry. An unknown id does
				// nothing.
				Destroy (mNetworkViewList[viewId].gameObject);
				mNetworkViewList.Remove (viewId);
			}
		}
		
		public void RemoveNetViews(List<int> viewIdList)
		{
			if (viewIdList != null)
			{
				foreach (int viewId in viewIdList)
				{
					RemoveNetView (viewId);
				}
			}
		}
		
		public void RemoveNetViewsWithNetId(int netId)
		{
			// The list is collected first because RemoveNetView changes the dictionary, which
			// cannot happen while enumerating it.
			List<MonNetworkView> viewList = FindNetViewListWithNetId(netId);
			
			foreach (MonNetworkView view in viewList)
			{
				RemoveNetView(view.viewId);
			}
		}
	
		public void RemoveAllNetViews()
		{
			// Unlike RemoveNetView, this clears entries without destroying any GameObjects.
			mNetworkViewList.Clear();
		}
		
		public MonNetworkView FindNetView(int viewId, bool sceneSerch = true)
		{
			MonNetworkView netView = null;
			// A registry hit returns immediately. On a miss with scene search on, loaded
			// MonNetworkView objects are scanned, and the first matching id is cached and
			// returned. If nothing matches, null is returned.
			mNetworkViewList.TryGetValue (viewId, out netView);

			if (netView == null && sceneSerch)
			{
				MonNetworkView[] viewList = GameObject.FindObjectsOfType (typeof(MonNetworkView)) as MonNetworkView[];

				foreach (MonNetworkView view in viewList)
				{
					if (view.viewId == viewId)
					{
						// A view that already ran Awake but was missing from the registry is worth
						// a warning.
						if (view.mDidAwake)
							MonsterNetwork.LogWarning ("Had to lookup view that wasn't in viewList: " + view);
						
						mNetworkViewList[viewId] = view;
						return view;
					}
				}
			}
			
			return netView;
		}
		
		public List<MonNetworkView> FindNetViewListWithGroup(eObjectGroup group)
		{
			// Each Find method scans the whole registry and returns a new list, which may be
			// empty.
			List<MonNetworkView> list = new List<MonNetworkView>();
			
			var it = mNetworkViewList.GetEnumerator();
			while(it.MoveNext())
			{
				if(it.Current.Value.group == group)
				{
					list.Add (it.Current.Value);
				}
			}
			
			return list;
		}
		
		public List<MonNetworkView> FindNetViewListWithGroupAndMine(eObjectGroup group, bool isMine)
		{
			List<MonNetworkView> list = new List<MonNetworkView>();
			
			var it = mNetworkViewList.GetEnumerator();
			while(it.MoveNext())
			{
				if (it.Current.Value.group == group)
				{
					if (it.Current.Value.isMine == isMine)
					{
						list.Add (it.Current.Value);
					}
				}
			}
			
			return list;
		}
		
		public List<MonNetworkView> FindNetViewListWithNetId(int netId)
		{
			List<MonNetworkView> list = new List<MonNetworkView>();
			
			var it = mNetworkViewList.GetEnumerator();
			while(it.MoveNext())
			{
				if(it.Current.Value.ownerNetId == netId)
				{
					list.Add (it.Current.Value);
				}
			}
			
			return list;
		}
		
		public List<MonNetworkView> FindNetViewListWithCreatorUid(ulong creatorUid)
		{
			List<MonNetworkView> list = new List<MonNetworkView>();
			
			var it = mNetworkViewList.GetEnumerator();
			while(it.MoveNext())
			{
				if(it.Current.Value.creatorUid == creatorUid)
				{
					list.Add (it.Current.Value);
				}
			}
			
			return list;
		}
		
		public List<MonNetworkView> FindNetViewListWithOwnerUid(ulong userId)
		{
			List<MonNetworkView> list = new List<MonNetworkView>();
			
			var it = mNetworkViewList.GetEnumerator();
			while(it.MoveNext())
			{	
				if(it.Current.Value.ownerUid == userId)
				{
					list.Add (it.Current.Value);
				}
			}
			
			return list;
		}
		
		public List<MonNetworkView> FindNetViewListWithOwnerUid(ulong userId, eObjectGroup group)
		{
			List<MonNetworkView> list = new List<MonNetworkView>();
			
			var it = mNetworkViewList.GetEnumerator();
			while(it.MoveNext())
			{
				if(it.Current.Value.ownerUid == userId)
				{
					if(it.Current.Value.group == group)
					{
						list.Add (it.Current.Value);
					}
				}
			}
			
			return list;
		}
	
		public List<MonNetworkView> GetMyNetViewList()
		{
			// Views whose ownerNetId equals the local player's netId.
			return FindNetViewListWithNetId(myNetId);
		}
		
		public void SetRoomOwner(ulong newOwnerId, ulong preOwnerId, bool sceneObjectOnly)
		{
			// Does nothing but log when the new owner is not a known player. Otherwise every host
			// flag is cleared, the new owner's flag is set, the room owner is updated and the
			// master-changed message is sent.
			NetworkPlayer newOwnerPlayer = MonsterNetwork.netPeer.FindNetPlayerWithUserID(newOwnerId);
			if( newOwnerPlayer != null )
			{	
				// change master client for all
				mLocalPlayer.mInfo.is_host = false;
				foreach (NetworkPlayer otherPlayer in mOtherPlayers)
					otherPlayer.mInfo.is_host = false;
				newOwnerPlayer.mInfo.is_host = true;

				// move ownership
				MonsterNetwork.room.ownerId = newOwnerId;
				// Every scene object is reassigned to the new owner, whatever its previous owner.
				MonsterNetwork.netPeer.TransferOwnershipWithGroup(eObjectGroup.OG_SceneObject, newOwnerId);
				
				if( !sceneObjectOnly )
				{
					NetworkPlayer preOwnerPlayer = MonsterNetwork.netPeer.FindNetPlayerWithUserID(preOwnerId);
					if( preOwnerPlayer != null )
					{
						// Only player and summon views still owned by the previous owner move, and
						// only when that player is still listed.
						MonsterNetwork.netPeer.TransferOwnershipWithGroup(eObjectGroup.OG_MyPlayer, preOwnerId, newOwnerId);
						MonsterNetwork.netPeer.TransferOwnershipWithGroup(eObjectGroup.OG_SummonObject, preOwnerId, newOwnerId);
					}
				}
				
				// dispath new master changed message
				MonsterNetwork.instance.SendNetworkingMessage(NetworkingMessage.OnMonsterNet_MasterChanged, new object[] { newOwnerPlayer });
			}
			else
			{
				MonsterNetwork.LogError(string.Format("new master is null: old={0}, new={1}", preOwnerId, newOwnerId));
			}
		}
		
		public void SetRoomOwnerMine()
		{
			// Takes over for the local user: all three groups are overwritten wholesale, with
			// removed = true, so listeners receive ViewOwnerRemoved messages.
			NetworkPlayer newOwnerPlayer = MonsterNetwork.netPeer.FindNetPlayerWithUserID(MonsterNetwork.player.userId);
			if( newOwnerPlayer != null )
			{	
				// change master client for all
				mLocalPlayer.mInfo.is_host = false;
				foreach (NetworkPlayer otherPlayer in mOtherPlayers)
					otherPlayer.mInfo.is_host = false;
				newOwnerPlayer.mInfo.is_host = true;
				
				// move ownership
				MonsterNetwork.room.ownerId = newOwnerPlayer.userId;
				MonsterNetwork.netPeer.TransferOwnershipWithGroup(eObjectGroup.OG_SceneObject, newOwnerPlayer.userId, true);
				MonsterNetwork.netPeer.TransferOwnershipWithGroup(eObjectGroup.OG_MyPlayer, newOwnerPlayer.userId, true);
				MonsterNetwork.netPeer.TransferOwnershipWithGroup(eObjectGroup.OG_SummonObject, newOwnerPlayer.userId, true);
				
				// dispath new master changed message
				MonsterNetwork.instance.SendNetworkingMessage(NetworkingMessage.OnMonsterNet_MasterChanged, new object[] { newOwnerPlayer });
			}
		}

		public void TransferOwnershipWithGroup(eObjectGroup group, ulong ownerUid, bool removed = false)
		{
			// Overwrites the owner of every view in the group and sends one message per view, even
			// after game over.
			NetworkingMessage message = removed ? NetworkingMessage.OnMonsterNet_ViewOwnerRemoved : NetworkingMessage.OnMonsterNet_ViewOwnerChanged;

			MonsterNetwork.room.TransferOwnershipWithGroup(group, ownerUid);
			
			List<MonNetworkView> netViewList = FindNetViewListWithGroup(group);
			
			foreach (MonNetworkView netView in netViewList)
			{
				netView.mOwnerId = ownerUid;
				MonsterNetwork.instance.SendNetworkingMessage(message, new object[] { netView });
			}
		}
		
		public void TransferOwnershipWithGroup(eObjectGroup group, ulong preOwnerUid, ulong ownerUid, bool removed = false)
		{
			// Moves only views owned by preOwnerUid, e.g. A to B leaves views owned by C
			// untouched.
			NetworkingMessage message = removed ? NetworkingMessage.OnMonsterNet_ViewOwnerRemoved : NetworkingMessage.OnMonsterNet_ViewOwnerChanged;

			MonsterNetwork.room.TransferOwnershipWithGroup(group, preOwnerUid, ownerUid);

			List<MonNetworkView> netViewList = FindNetViewListWithGroup(group);
			
			foreach (MonNetworkView netView in netViewList)
			{
				if (netView.mOwnerId == preOwnerUid)
				{
					netView.mOwnerId = ownerUid;
                    // Ownership still changes after game over; only the message is suppressed.
                    if (!isGameOver)
                    {
					    MonsterNetwork.instance.SendNetworkingMessage(message, new object[] { netView });
                    }
				}
			}
		}
		
		public bool HasLoadingStateForAllMyNetViews(eLoadingState state)
		{
			// Returns true for an empty list, so a player with no views counts as fully in that
			// state.
			List<MonNetworkView> viewList = GetMyNetViewList();
			foreach (MonNetworkView view in viewList)
			{
				if (view.loadingState != state)
					return false;
			}
			
			return true;
		}
		
		//==========================================================================================
		// Operations for NetworkPlayer
		//==========================================================================================
		
		public int GetNumOfOtherNetPlayers()
		{
			return mOtherPlayers.Count;
		}
		
		public NetworkPlayer GetOtherNetPlayerAtIndex(int idx)
		{
			// Out-of-range indices return null instead of throwing.
			if (idx >= 0 && idx < mOtherPlayers.Count)
			{
				return mOtherPlayers [idx];
			}
			
			return null;
		}
		
		/// Adds a new NetworkPlayer to otherPlayers lists.
		public void AddOtherNetPlayer(NetworkPlayer player)
		{
			// Skips null and any netId already known, including the local player's own netId.
			if (player == null || FindNetPlayerWithNetId(player.netId) != null)
				return;
			
			mOtherPlayers.Add(player);
		}

		public void RemoveOtherNetPlayerWithUserId(ulong userId)
		{
			// Removes every entry with that user id, not just the first.
			mOtherPlayers.RemoveAll (delegate(NetworkPlayer p) {
				return p.userId == userId;
			});
		}

		public void RemoveAllOtherNetPlayers()
		{
			mOtherPlayers.Clear ();
		}

		public void CleanupUnreadyNetPlayers()
		{
			// Two passes, so the list is not changed while the foreach runs. A player is dropped
			// only when it has no signal and its main view is missing or still loading. Their
			// views stay registered.
			List<int> delNetIdList = new List<int>();
			foreach (NetworkPlayer p in mOtherPlayers)
			{
				bool removed = false;
				if (p.hasSignal == false)
				{
					MonNetworkView view = p.mainNetworkView;
					if (view == null)
					{
						removed = true;
					}
					else if (view.isLoadingComplete == false)
					{
						removed = true;
					}
				}
				
				if (removed)
					delNetIdList.Add(p.netId);
			};
			
			foreach (int netId in delNetIdList)
			{
				mOtherPlayers.RemoveAll(delegate(NetworkPlayer p) {
					return p.netId == netId;
				});
			};
		}

		public NetworkPlayer FindNetPlayerWithNetId(int netId)
		{
			// The local player is matched first, then the first matching remote player.
			if (netId == myNetId)
			{
				return mLocalPlayer;
			}
			else
			{
				foreach (NetworkPlayer p in mOtherPlayers)
				{
					if (p.netId == netId)
						return p;
				}
			}
			
			return null;
		}

		public NetworkPlayer FindNetPlayerWithUserID(ulong userID)
		{
			if (userID == myUserID)
			{
				return mLocalPlayer;
			}
			else
			{
				foreach (NetworkPlayer p in mOtherPlayers)
				{
					if (p.userId == userID)
						return p;
				}
			}
			
			return null;
		}
		
		public NetworkPlayer FindNetPlayerWithMemberIdx(int memberIdx)
		{
			if (memberIdx == myMemberIdx)
				return mLocalPlayer;
			
			// Find returns null when no remote player matches.
			return mOtherPlayers.Find(delegate(NetworkPlayer p) {
				return p.memberIdx == memberIdx;
			});
		}

		public NetworkPlayer FindNetPlayerWithNickName(string nickName)
		{
			// Uses string equality, so a null nickName matches a player whose nick is null.
			if (mLocalPlayer.nick == nickName)
				return mLocalPlayer;

			return mOtherPlayers.Find (delegate(NetworkPlayer p) {
				return p.nick == nickName;
			});
		}


		protected internal void RpcP2P(MonNetworkView view, string methodName, int targetNetId, Targets target, bool encrypt, params object[] parameters)
		{
			// The event is stamped with the current server time.
			RpcEvent eventData = RpcEvent.Create(view.viewId, methodName, targetNetId, target, MonsterNetwork.netPeer.GetServerTimeMs(), parameters);

			if (mNetClient != null && eventData != null && view != null)
			{
				// check group permission
				if (mBlockSendingGroups.Contains (view.group))
					return;
				
				if (target == Targets.All || target == Targets.Others)
				{
					// All and Others share the broadcast overload. The others are sent to one net
					// id: the master (0 when none), the given target, or the view's owner. Any
					// other target value sends nothing.
					mNetClient.RpcP2P(eventData.packetBuffer);
				}
				else if (target == Targets.MasterClient)
				{
					mNetClient.RpcP2P(MonsterNetwork.netPeer.masterNetId, eventData.packetBuffer);
				}
				else if (target == Targets.One)
				{
					mNetClient.RpcP2P(targetNetId, eventData.packetBuffer);
				}
				else if (target == Targets.Owner)
				{
					mNetClient.RpcP2P(view.ownerNetId, eventData.packetBuffer);
				}
			}
		}
	}
}
