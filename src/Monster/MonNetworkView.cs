using System;
using System.Collections.Generic;
using System.Reflection;
using Nettention.Proud;
using UnityEngine;

namespace Monster
{
	/// <summary>
	/// The network identity of an object the room shares: its scene-object record from the room
	/// server (view id, group, creator, owner, loading and dead state), the data it was created
	/// with, its view properties, and the frame sync and RPCs of the components on its object.
	/// </summary>
	public class MonNetworkView : MonoBehaviour
	{
		public ViewSynchronization synchronization = ViewSynchronization.UnreliableOnChange;

		protected internal int mViewId;
		protected internal ulong mOwnerId;
		protected internal bool mDidAwake;
		protected internal object[] mLastOnSerializeDataSent;
		protected internal PkSceneObjectInfo mInfo = new PkSceneObjectInfo();
		protected internal CoreObjectData mObjectData = new CoreObjectData();
		protected internal CoreViewData mViewData = new CoreViewData();

		public RpcEvent lastRpcEvent;

		static readonly Dictionary<Type, MethodInfo> mSerializeMethods = new Dictionary<Type, MethodInfo>();

		protected virtual void Awake()
		{
			mDidAwake = true;
		}

		/// <summary>Takes the room server's record of the object and the data it was created with.</summary>
		public void Setup(PkSceneObjectInfo info)
		{
			mInfo = info;
			mViewId = info.view_id;
			mOwnerId = info.owner_uid;
			mObjectData = CoreObjectData.FromProudByteArray(info.object_data) ?? new CoreObjectData();
			SetViewData(info.view_data);
		}

		public void SetViewData(ByteArray data)
		{
			mInfo.view_data = data;
			CoreViewData received = data == null || data.data.Length == 0 ? null : CoreViewData.FromProudByteArray(data);
			mViewData = received != null && received.properties != null ? received : new CoreViewData();
			mViewData.properties.UpdateCachedHash();
		}

		public int viewId { get { return mViewId; } }
		public eObjectGroup group { get { return mInfo.group; } }
		public ulong ownerUid { get { return mOwnerId; } }
		public ulong creatorUid { get { return mInfo.creater_uid; } }
		public eLoadingState loadingState { get { return mInfo.loading_state; } }
		public bool isLoadingComplete { get { return mInfo.loading_state == eLoadingState.LS_Complete; } }
		public bool isDead { get { return mInfo.is_dead; } }
		public bool isKeyMob { get { return mInfo.is_keymob; } }
		public bool isSceneObject { get { return mInfo.group == eObjectGroup.OG_SceneObject; } }
		public bool isMyPlayer { get { return mInfo.group == eObjectGroup.OG_MyPlayer; } }
		public bool isSummonObject { get { return mInfo.group == eObjectGroup.OG_SummonObject; } }
		public List<object> parameters { get { return mObjectData.parameters; } }
		public PacketProperty properties { get { return mViewData.properties; } }

		public bool usesReliable
		{
			get { return synchronization == ViewSynchronization.Reliable || synchronization == ViewSynchronization.ReliableOnChnage; }
		}

		public bool usesUnreliable
		{
			get { return synchronization == ViewSynchronization.Unreliable || synchronization == ViewSynchronization.UnreliableOnChange; }
		}

		public virtual NetworkPlayer owner
		{
			get { return MonsterNetwork.netPeer != null ? MonsterNetwork.netPeer.FindNetPlayerWithUserID(mOwnerId) : null; }
		}

		public virtual NetworkPlayer creator
		{
			get { return MonsterNetwork.netPeer != null ? MonsterNetwork.netPeer.FindNetPlayerWithUserID(creatorUid) : null; }
		}

		public int ownerNetId { get { NetworkPlayer p = owner; return p != null ? p.netId : 0; } }

		public virtual bool isMine { get { return MonsterNetwork.player != null && mOwnerId == MonsterNetwork.player.userId; } }
		public virtual bool isMyCreated { get { return MonsterNetwork.player != null && creatorUid == MonsterNetwork.player.userId; } }
		public virtual bool hasCreatorSignal { get { NetworkPlayer p = creator; return p != null && p.hasSignal; } }
		public virtual bool isConnected { get { return MonsterNetwork.isConnected; } }

		/// <summary>The AI this view drives, through the NetworkController on its object.</summary>
		public AI netAi
		{
			get
			{
				NetworkController ctrl = GetComponent<NetworkController>();
				return ctrl != null ? ctrl.ai : null;
			}
		}

		/// <summary>
		/// Seconds a dead hero waits to revive: the base time, plus the step for each earlier
		/// death, up to the limit.
		/// </summary>
		public float reviveTime
		{
			get
			{
				GlobalConstants c = Global.constant;
				return Mathf.Min(c.MultiReviveTime + c.MultiReviveTimeAdd * Mathf.Max(mInfo.dead_count - 1, 0), c.MultiReviveTimeMax);
			}
		}

		/// <summary>The components of this object whose class is marked [RpcContract]; RPCs are called on them.</summary>
		public List<MonoBehaviour> RpcContractMonoBehaviours
		{
			get
			{
				var list = new List<MonoBehaviour>();
				foreach (MonoBehaviour behaviour in GetComponents<MonoBehaviour>())
				{
					if (behaviour != null && behaviour.GetType().IsDefined(typeof(RpcContractAttribute), true))
						list.Add(behaviour);
				}
				return list;
			}
		}

		public virtual void RPC(string methodName, int targetNetId, Targets target, params object[] parameters)
		{
			MonsterNetwork.Rpc(this, methodName, targetNetId, target, false, parameters);
		}

		public void SerializeView(NetworkStream stream, NetworkMessageInfo info)
		{
			CallSerializeView(stream, info);
		}

		public void DeserializeView(NetworkStream stream, NetworkMessageInfo info)
		{
			CallSerializeView(stream, info);
		}

		/// <summary>Calls OnMonsterNet_SerializeView(stream, info) on each component of the object, in component order.</summary>
		void CallSerializeView(NetworkStream stream, NetworkMessageInfo info)
		{
			object[] args = { stream, info };
			foreach (MonoBehaviour behaviour in GetComponents<MonoBehaviour>())
			{
				if (behaviour == null)
					continue;

				MethodInfo method;
				Type type = behaviour.GetType();
				lock (mSerializeMethods)
				{
					if (!mSerializeMethods.TryGetValue(type, out method))
					{
						method = type.GetMethod(NetworkingMessage.OnMonsterNet_SerializeView.ToString(), BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance,
							null, new[] { typeof(NetworkStream), typeof(NetworkMessageInfo) }, null);
						mSerializeMethods[type] = method;
					}
				}

				if (method != null)
					method.Invoke(behaviour, args);
			}
		}

		public override string ToString()
		{
			return string.Format("[MonNetworkView viewId={0} group={1} owner={2} creator={3}]", mViewId, group, mOwnerId, creatorUid);
		}
	}
}
