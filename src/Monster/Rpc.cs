/*
 * Wraps one remote procedure call in a PacketBuffer keyed by sbyte slots: 0 is the view id, 1 the
 * target, 2 the time in ms, 3 the method key and 4 the parameters. An event is built from local
 * arguments, from a buffer received with its sender's net id, or from replay bytes. Execute reads
 * every slot back, resolves the method name and the view, applies the target filter, and then
 * invokes by reflection the matching methods on the view's behaviours. RpcEventQueue keeps events
 * in push order and runs them as network calls.
 */
using UnityEngine;
using System;
using System.Reflection;
using Nettention.Proud;
using System.Collections;
using System.Collections.Generic;

namespace Monster
{
	public class RpcEvent
	{
		public int targetNetId { get; set; }

		public int senderNetId { get; set; }

		/// <summary>
		/// Each slot getter returns a default (0, None, null) when its slot is missing rather than
		/// throwing.
		/// </summary>
		public int viewId
		{
			get
			{
				int value;
				return mPacketBuffer.TryGetValue(0, out value) ? value : 0;
			}
		}

		public Targets target
		{
			get
			{
				sbyte value;
				return mPacketBuffer.TryGetValue(1, out value) ? (Targets)value : Targets.None;
			}
		}

		public long serverTimeMs
		{
			get
			{
				long value;
				return mPacketBuffer.TryGetValue(2, out value) ? value : 0;
			}
		}

		/// <summary>
		/// Null means either that slot 3 is absent or that its key has no registered name; only the
		/// second case is logged.
		/// </summary>
		public string methodName
		{
			get
			{
				ushort key;

				if (!mPacketBuffer.TryGetValue(3, out key))
					return null;

				const bool logUnknownKey = true;
				var methodName = PacketRpcDefinition.GetRpcNameForKey(key);

				if (string.IsNullOrEmpty(methodName))
				{
					if (logUnknownKey)
						MonsterNetwork.LogError("Invalid method key: " + key);

					return null;
				}

				return methodName;
			}
		}

		public object[] parameters
		{
			get
			{
				object[] value;
				return mPacketBuffer.TryGetObjects(4, out value) ? value : null;
			}
		}

		public PacketBuffer<sbyte> packetBuffer
		{
			get
			{
				return mPacketBuffer;
			}
		}

		/// <summary>
		/// Static, so every event shares one list of Rpc-marked methods per behaviour type; nothing
		/// in this class removes entries.
		/// </summary>
		private static Dictionary<System.Type, List<MethodInfo>> mMonoRPCMethodsCache = new Dictionary<System.Type, List<MethodInfo>>();

		PacketBuffer<sbyte> mPacketBuffer;

		/// <summary>
		/// Returns null when viewId is 0 or less, or when the name maps to a key of 0 or less. The
		/// slot numbers written here must match the ones the getters and Execute read back.
		/// </summary>
		public static RpcEvent Create( int viewId, string methodName, int targetNetId, Targets target, long timeMs, params object[] parameters )
		{
			if( viewId <= 0)
				return null;

			var methodKey = PacketRpcDefinition.GetKeyForRpcName(methodName);

			if (methodKey <= 0)
				return null;

			var rpcEvent   = new RpcEvent();
			rpcEvent.targetNetId = targetNetId;
			rpcEvent.mPacketBuffer = new PacketBuffer<sbyte>();
			rpcEvent.mPacketBuffer.AddValue((sbyte)0, viewId);
			rpcEvent.mPacketBuffer.AddValue((sbyte)1, (sbyte)target);
			rpcEvent.mPacketBuffer.AddValue((sbyte)2, timeMs);
			rpcEvent.mPacketBuffer.AddValue((sbyte)3, methodKey);
			rpcEvent.mPacketBuffer.AddValue((sbyte)4, parameters);

			return rpcEvent;
		}

		// 네트워크에서 받는 Rpc.
		public static RpcEvent Create(int senderNetId, PacketBuffer<sbyte> packetBuffer)
		{
			// The sender id is stored so that Execute can look up the sending player and apply the
			// Others filter against it.
			if (packetBuffer == null || packetBuffer.Count == 0)
			{
				MonsterNetwork.LogError("Malformed RPC; this should never occur. ");
				return null;
			}

			var rpcEvent				= new RpcEvent();
			rpcEvent.senderNetId	= senderNetId;
			rpcEvent.mPacketBuffer	= packetBuffer;

			return rpcEvent;
		}

		// Replay에서 사용하는 Rpc.
		public static RpcEvent Create(byte[] bytes, bool compress = true)
		{
			var rpcEvent = new RpcEvent();
			// Replay events carry no sender id, so they must be run with Execute(false), which
			// skips the player lookup and takes the view from Global.replay.
			rpcEvent.mPacketBuffer = PacketBuffer<sbyte>.FromByteArray(bytes, compress);
			return rpcEvent;
		}

		// Rpc를 해당 컴포넌트에서 호출한다.
		public void Execute(bool isNetwork = true)
		{
			NetworkPlayer sender = null;

			if (isNetwork)
			{
				// A network call whose sender cannot be found is dropped after a warning.
				sender = MonsterNetwork.netPeer.FindNetPlayerWithNetId(senderNetId);

				if (sender == null)
				{
					if (isNetwork)
						MonsterNetwork.LogWarning("[NET] sender is null: senderNetId=" + senderNetId);

					return;
				}
			}

			if (mPacketBuffer == null)
			{
				MonsterNetwork.LogError("Malformed RPC; this should never occur. ");
				return;
			}

			int viewId;
			sbyte target;
			long timeMs;
			ushort key;
			object[] parameters;

			// All five slots must be present; if any one is missing, the whole call is dropped
			// with a single error.
			bool malformed = false;

			if (!mPacketBuffer.TryGetValue(0, out viewId))
				malformed = true;

			if (!mPacketBuffer.TryGetValue(1, out target))
				malformed = true;

			if (!mPacketBuffer.TryGetValue(2, out timeMs))
				malformed = true;

			if (!mPacketBuffer.TryGetValue(3, out key))
				malformed = true;

			if (!mPacketBuffer.TryGetObjects(4, out parameters))
				malformed = true;

			if (malformed)
			{
				MonsterNetwork.LogError("Malformed RPC; this should never occur. ");
				return;
			}

			const bool logUnknownKey = true;

			var methodName = PacketRpcDefinition.GetRpcNameForKey(key);

			if (string.IsNullOrEmpty(methodName))
			{
				if (logUnknownKey)
					MonsterNetwork.LogError("Invalid method key: " + key);

				return;
			}

			// The second argument to FindNetView and the replay lookup are the only places where
			// network and replay paths take different views.
			var view = isNetwork ? MonsterNetwork.netPeer.FindNetView(viewId, true) : Global.replay.GetView(viewId);

			if (view == null)
			{
				MonsterNetwork.LogWarning("Received RPC \"" + methodName + "\" for viewID " + viewId);
				return;
			}

			// Set before the target filter, so the view records even calls that the filter then
			// skips.
			view.lastRpcEvent = this;
			{
				// rpc 타겟 방식.
				// 뷰에 연결된 오브젝트에 rpc를 보낼지 말지를 결정한다.
				if (isNetwork)
				{
					// MasterClient runs only on the master player and Others skips the sender
					// itself. Any other target value falls through and runs on every peer.
					switch ((Targets)target)
					{
						case Targets.MasterClient:
							if (MonsterNetwork.player != MonsterNetwork.netPeer.masterPlayer)
								return;

							break;

						case Targets.Others:
							if (MonsterNetwork.player == sender)
								return;

							break;
					}
				}

				if( parameters == null )
				{
					// A null parameter slot is treated as a call with no arguments.
					parameters = new object[0];
				}

				// [NET] We now look for the method with the signature that matches the one we received
				// Analyze the Method, it's Parameters and then Cache the result

				if ( methodName == string.Empty )
				{
					MonsterNetwork.LogError("Malformed RPC; this should never occur. ");
					return;
				}

				// A null argument gives a null type, which CheckTypeMatch treats as matching any
				// parameter. For example, arguments (3, null) give [Int32, null], which matches a
				// method taking (int, string).
				Type[] types = new Type[0];

				if (parameters.Length > 0)
				{
					types = new Type[parameters.Length];

					int j = 0;
					for (int i = 0; i < parameters.Length; i++)
					{
						var objType = parameters[i];
						//[PROUD] NG 파리미터 null지원
						if( objType == null )
						{
							types[j] = null;
						}
						else
						{
							types[j] = objType.GetType();
						}
						j++;
					}
				}

				int entryCount = 0;
				int rpcCount = 0;


				List<MonoBehaviour> behaviours		= view.RpcContractMonoBehaviours;
				for (int j = 0; j < behaviours.Count; j++)
				{
					MonoBehaviour behaviour		= behaviours[j];
					if (behaviour == null)
					{
						// Additional error checking for lost MonoBehaviours
						MonsterNetwork.LogError("ERROR You have missing MonoBehaviours on your gameobjects!");
						continue;
					}

					Type type						= behaviour.GetType();
					List<MethodInfo> methodStorage	= null;
					if (mMonoRPCMethodsCache.ContainsKey(type))
					{
						methodStorage		= mMonoRPCMethodsCache[type];
					}

					if (methodStorage == null)
					{
						// The method list is fetched the first time a type is seen. A null result
						// is stored, then fetched again on the next call, and the behaviour is
						// skipped.
						methodStorage			= type.GetMethods(typeof(RpcAttribute));
						mMonoRPCMethodsCache[type]	= methodStorage;
					}

					if (methodStorage == null)
					{
						continue;
					}

					for (int i = 0; i < methodStorage.Count; i++)
					{
						var info			= methodStorage[i];
						// rpcCount counts methods whose name matches; entryCount counts the ones
						// actually invoked. Every matching method on every behaviour runs, not
						// just the first.
						if (info.Name == methodName)
						{
							rpcCount++;

							var methodParameters		= info.GetParameters();
							if (methodParameters.Length == types.Length)
							{
								if (CheckTypeMatch(methodParameters, types))
								{
									entryCount++;

									object returnedInfo = info.Invoke(behaviour, parameters);


				#region ENABLE_COROUTINE_SUPPORT
									// RPC가 IEnumerator를 반환하는 경우에는 코루틴으로 실행한다.
									if (info.ReturnType == typeof(IEnumerator))
									{
										behaviour.StartCoroutine((IEnumerator)returnedInfo);
									}
				#endregion
								}
							}
						}
					}
				}

				// Runs after the invocations, so when two or more methods match, all of them have
				// already executed and only the log reports it.
				if (entryCount != 1)
				{
					string msgParameters = string.Empty;
					for (int i = 0; i < types.Length; i++)
					{
						var type = types[i];
						if( msgParameters != string.Empty )
						{
							msgParameters += ", ";
						}
						if( type == null )
						{
							msgParameters += "null";
						}
						else
						{
							msgParameters += type.Name;
						}

					}

					//Safety check if early return didn't happen
					if (entryCount == 0)
					{
						if (rpcCount == 0)
						{
							MonsterNetwork.LogError("NetworkView with ID " + viewId + " has no method \"" + methodName + "\" marked with the [RpcAttribute](C#) or @RPC(JS) property! Args: " + msgParameters);
						}
						else
						{
							MonsterNetwork.LogError("NetworkView with ID " + viewId + " has no method \"" + methodName + "\" that takes " + types.Length + " argument(s): " + msgParameters);
						}
					}
					else
					{
						MonsterNetwork.LogError("NetworkView with ID " + viewId + " has " + entryCount + " methods \"" + methodName + "\" that takes " + types.Length + " argument(s): " + msgParameters + ". Should be just one?");
					}
				}
			}
		}

		/// <summary>
		/// Matching uses exact Type equality, not assignability. An int argument therefore does not
		/// match a parameter declared as object or long.
		/// </summary>
		private bool CheckTypeMatch(ParameterInfo[] methodParameters, Type[] callParameterTypes)
		{
			if (methodParameters.Length < callParameterTypes.Length)
			{
				return false;
			}

			for (int parameterIndex = 0; parameterIndex < callParameterTypes.Length; parameterIndex++)
			{
				var type = methodParameters[parameterIndex].ParameterType;

				//[PROUD] NG: null은 체크를 우회한다.
				if( callParameterTypes[parameterIndex] != null)
				{
					if (type.Equals(callParameterTypes[parameterIndex]) == false)
					{
						return false;
					}
				}
			}

			return true;
		}
	}

	// (작성됨 v0.8) 목록을 이용하여 RPC를 리스트로 관리할 수 있다.
	class RpcEventQueue
	{
		/// <summary>
		/// Events stay in the list after ExecuteAll; PopAll or the Pop methods remove them.
		/// </summary>
		List<RpcEvent> mQueue = new List<RpcEvent>();

		public void Push(RpcEvent rpcEvent)
		{
			mQueue.Add(rpcEvent);
		}

		public void PopFront()
		{
			if (mQueue.Count > 0)
			{
				mQueue.RemoveAt(0);
			}
		}

		public void PopBack()
		{
			if (mQueue.Count > 0)
			{
				mQueue.RemoveAt(mQueue.Count - 1);
			}
		}

		public void PopAll()
		{
			mQueue.Clear();
		}

		/// <summary>
		/// Each event runs with isNetwork true. The foreach throws if an Execute pushes onto this
		/// queue while it is running.
		/// </summary>
		public void ExecuteAll()
		{
			foreach (var rpcEvent in mQueue)
				rpcEvent.Execute();
		}
	}
}
