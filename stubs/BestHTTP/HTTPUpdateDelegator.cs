// Stand-in for the BestHTTP plug-in: the hidden engine object that delivers the requests' results and callbacks on the engine's frames.
using System;
using System.Collections.Concurrent;
using UnityEngine;

namespace BestHTTP
{
	internal class HTTPUpdateDelegator : MonoBehaviour
	{
		static readonly ConcurrentQueue<Action> pending = new ConcurrentQueue<Action>();
		static HTTPUpdateDelegator instance;

		internal static void CheckInstance()
		{
			if (instance != null) return;
			var go = new GameObject("HTTP Update Delegator");
			DontDestroyOnLoad(go);
			instance = go.AddComponent<HTTPUpdateDelegator>();
		}

		/// <summary>Queues work from the network threads; it runs in the next Update.</summary>
		internal static void Post(Action action)
		{
			pending.Enqueue(action);
		}

		void Update()
		{
			for (int n = pending.Count; n > 0 && pending.TryDequeue(out Action action); n--)
			{
				try { action(); }
				catch (Exception e) { UnityEngine.Debug.LogException(e); }
			}
		}
	}
}
