using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Reflection;
using System.Text;
using LitJson;
using UnityEngine;

/// <summary>
/// Sends the game's HTTP requests, one at a time in the order asked, through WWW, and hands each
/// reply as a WWWResult to the handler named okMethod, or failMethod when the transfer fails or
/// the reply carries an error code.
/// - A url without "://" is a path on the game server (ServerInfo.URL); with addSession the
///   player's uID and sessID are added to its query.
/// - A reply that is a JSON object may carry, at its top level, "now" (the server time in seconds,
///   kept as recentNow) and "err" (an error code such as "E0050036", or "0" for none).
/// - The handler is PacketTransfer's method of that name when it has one; otherwise it is the
///   asking object's (scene) method, which gets the WWWResult if it takes one, else the text.
/// </summary>
public class WWWUtil : MonoBehaviour
{
	/// <summary>The server time of the last reply that carried one, in seconds.</summary>
	public static long recentNow;
	static float recentNowAt;

	/// <summary>The server time now: the last one received plus the time since.</summary>
	public static long now
	{
		get { return recentNow + (long)(Time.realtimeSinceStartup - recentNowAt); }
	}

	class CachedReply
	{
		public string text;
		public float expire;
	}

	readonly Queue<WWWData> queue = new Queue<WWWData>();
	readonly Dictionary<string, CachedReply> cache = new Dictionary<string, CachedReply>();
	bool sending;

	/// <summary>
	/// forInBattle requests are sent at once beside the queue, so they never wait behind others.
	/// </summary>
	public WWWData Get(string url, GameObject scene, string okMethod, string failMethod = "", bool showProgressBar = true,
		int retryCount = 0, bool forInBattle = false, float timeout = 20f, bool useUserVerify = true, bool additivePath = true)
	{
		WWWData data = NewData(url, scene, okMethod, failMethod, showProgressBar);
		data.retryCount = retryCount;
		data.timeout = timeout;
		data.useUserVerify = useUserVerify;
		data.addSession = additivePath;
		if (forInBattle)
			StartCoroutine(Send(data));
		else
			Enqueue(data);
		return data;
	}

	/// <summary>
	/// A successful reply is kept for lifetime seconds under this url, and asking again meanwhile
	/// is answered from it.
	/// </summary>
	public WWWData CachedGet(string url, GameObject scene, string okMethod, string failMethod = "", float lifetime = 60f)
	{
		WWWData data = NewData(url, scene, okMethod, failMethod, true);
		data.addSession = true;
		data.cacheLifetime = lifetime;
		Enqueue(data);
		return data;
	}

	public WWWData PostSSL(string url, WWWForm form, GameObject scene, string okMethod, string failMethod)
	{
		WWWData data = NewData(url, scene, okMethod, failMethod, true);
		data.form = form;
		Enqueue(data);
		return data;
	}

	public WWWData PostWithJson(string url, string json, GameObject scene, string okMethod, string failMethod, bool showProgressBar = false)
	{
		WWWData data = NewData(url, scene, okMethod, failMethod, showProgressBar);
		data.json = json;
		Enqueue(data);
		return data;
	}

	public void RemoveCache(string url)
	{
		cache.Remove(url);
	}

	public void ClearCache()
	{
		cache.Clear();
	}

	/// <summary>
	/// Posts JSON at once and waits for the answer, with an Authorization header when one is
	/// given; timeoutMs 0 keeps the default limit. False when it failed (error says why).
	/// </summary>
	public static bool PostJsonUrl(string url, string authorization, string json, out string error, out string responseText, int timeoutMs)
	{
		error = string.Empty;
		responseText = string.Empty;
		try
		{
			using (HttpClient client = new HttpClient())
			using (HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, url))
			{
				if (timeoutMs > 0)
					client.Timeout = TimeSpan.FromMilliseconds(timeoutMs);
				request.Content = new StringContent(json, Encoding.UTF8, "application/json");
				if (!string.IsNullOrEmpty(authorization))
					request.Headers.TryAddWithoutValidation("Authorization", authorization);
				using (HttpResponseMessage response = client.Send(request))
				{
					responseText = response.Content.ReadAsStringAsync().Result;
					if (!response.IsSuccessStatusCode)
						error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
		}
		catch (Exception e)
		{
			error = e.Message;
		}
		return error.Length == 0;
	}

	static WWWData NewData(string url, GameObject scene, string okMethod, string failMethod, bool showProgressBar)
	{
		WWWData data = new WWWData();
		data.url = url;
		data.scene = scene;
		data.successMethod = okMethod;
		data.failMethod = failMethod;
		data.showProgressBar = showProgressBar;
		return data;
	}

	void Enqueue(WWWData data)
	{
		queue.Enqueue(data);
		if (!sending)
			StartCoroutine(SendQueue());
	}

	IEnumerator SendQueue()
	{
		sending = true;
		while (queue.Count > 0)
			yield return Send(queue.Dequeue());
		sending = false;
	}

	IEnumerator Send(WWWData data)
	{
		WWWResult result = new WWWResult();
		result.scene = data.scene;
		result.data = data;

		yield return null;	// the caller may still add to data (AddHash) after asking

		CachedReply cached;
		if (data.cacheLifetime > 0 && cache.TryGetValue(data.url, out cached) && cached.expire > Time.realtimeSinceStartup)
		{
			result.text = cached.text;
			Deliver(result, data.successMethod);
			yield break;
		}

		if (data.showProgressBar)
			Global.progress.Show();

		for (int attempt = 0; ; attempt++)
		{
			WWW www = Open(data);
			float start = Time.realtimeSinceStartup;
			while (!www.isDone && Time.realtimeSinceStartup - start < data.timeout)
				yield return null;

			if (www.isDone && string.IsNullOrEmpty(www.error))
			{
				result.text = www.text;
				www.Dispose();
				break;
			}

			string error = www.isDone ? www.error : "timeout";
			www.Dispose();
			if (attempt >= data.retryCount)
			{
				Debug.LogWarning("[WWW] " + data.url + " failed: " + error, LogFilter.NETWORK);
				data.failed = true;
				result.text = result.extra = error;
				break;
			}
		}

		if (data.showProgressBar)
			Global.progress.Hide();

		if (data.failed)
		{
			Deliver(result, data.failMethod);
			yield break;
		}

		string errorCode = ReadReplyHead(result.text);
		if (data.useUserVerify && IsErrorCode(errorCode))
		{
			data.failed = true;
			result.extra = result.text;
			result.text = errorCode;
			Deliver(result, data.failMethod);
			yield break;
		}

		// Every game-server reply may carry the shared blocks ("ugi": gold, cash, energy; missions;
		// guide quests): they update Global.me before the handler runs, so its gains are this reply's.
		if (!data.url.Contains("://") && result.text.TrimStart().StartsWith("{"))
		{
			Global.me.RestoreAllPrevData();
			Global.packetTransfer.ParseDefault(new JsonReader(result.text));
		}

		if (data.cacheLifetime > 0)
		{
			cached = new CachedReply();
			cached.text = result.text;
			cached.expire = Time.realtimeSinceStartup + data.cacheLifetime;
			cache[data.url] = cached;
		}
		Deliver(result, data.successMethod);
	}

	WWW Open(WWWData data)
	{
		string url = data.url;
		if (!url.Contains("://"))
		{
			if (data.addSession && !string.IsNullOrEmpty(Global.me.sessionId))
				url += (url.Contains("?") ? "&" : "?") + "uID=" + Global.me.userId + "&sessID=" + Uri.EscapeDataString(Global.me.sessionId);
			url = ServerInfo.URL + url;
		}

		if (data.form != null)
			return new WWW(url, data.form);
		if (data.json != null)
		{
			Dictionary<string, string> headers = new Dictionary<string, string>();
			headers["Content-Type"] = "application/json";
			return new WWW(url, Encoding.UTF8.GetBytes(data.json), headers);
		}
		return new WWW(url);
	}

	/// <summary>
	/// Takes "now" from the top level of a JSON object reply, and returns its "err" (null when
	/// none). Any other reply (a text file, a bare value) is left alone.
	/// </summary>
	static string ReadReplyHead(string text)
	{
		if (string.IsNullOrEmpty(text) || text.TrimStart().StartsWith("{") == false)
			return null;

		string errorCode = null;
		try
		{
			JsonReader reader = new JsonReader(text);
			int depth = 0;
			while (reader.Read())
			{
				switch (reader.Token)
				{
					case JsonToken.ObjectStart:
					case JsonToken.ArrayStart:
						depth++;
						break;
					case JsonToken.ObjectEnd:
					case JsonToken.ArrayEnd:
						depth--;
						break;
					case JsonToken.PropertyName:
						if (depth != 1)
							break;
						if (JsonUtil.IsPropertyName(reader, "err"))
						{
							errorCode = JsonUtil.GetValue(reader);
						}
						else if (JsonUtil.IsPropertyName(reader, "now"))
						{
							recentNow = JsonUtil.GetValueLong(reader);
							recentNowAt = Time.realtimeSinceStartup;
							Global.timerManager.UpdateNowTime();
						}
						break;
				}
			}
		}
		catch (JsonException)
		{
			// Not JSON after all: handed over as text.
		}
		return errorCode;
	}

	/// <summary>An error code is a letter followed by digits, and not all zeros.</summary>
	static bool IsErrorCode(string code)
	{
		if (string.IsNullOrEmpty(code) || code.Length < 2 || !char.IsLetter(code[0]))
			return false;
		for (int i = 1; i < code.Length; i++)
		{
			if (!char.IsDigit(code[i]))
				return false;
		}
		return WWWResult.GetErrorCode(code) != 0;
	}

	static void Deliver(WWWResult result, string method)
	{
		if (string.IsNullOrEmpty(method))
			return;

		if (HasMethod(typeof(PacketTransfer), method, false))
		{
			Global.packetTransfer.SendMessage(method, result, SendMessageOptions.DontRequireReceiver);
			return;
		}

		if (result.scene == null)
			return;

		object arg = result.text;
		foreach (MonoBehaviour behaviour in result.scene.GetComponents<MonoBehaviour>())
		{
			if (HasMethod(behaviour.GetType(), method, true))
				arg = result;
		}
		result.scene.SendMessage(method, arg, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>Whether type (or a base) has a method of that name; takingResult: with one WWWResult parameter.</summary>
	static bool HasMethod(Type type, string method, bool takingResult)
	{
		for (; type != null; type = type.BaseType)
		{
			foreach (MethodInfo info in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (info.Name != method)
					continue;
				ParameterInfo[] parameters = info.GetParameters();
				if (!takingResult || (parameters.Length == 1 && parameters[0].ParameterType == typeof(WWWResult)))
					return true;
			}
		}
		return false;
	}
}
