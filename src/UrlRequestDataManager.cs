/*
 * Keeps URL requests in one static dictionary keyed by request name, where adding under an
 * existing name replaces the old entry, and hands out an unread one on request.
 */
using System.Collections.Generic;

public class UrlRequestDataManager
{
	public static Dictionary<string, UrlRequestData> urlRequests = new Dictionary<string, UrlRequestData>();

	public static void AddUrlRequest(string requestName, string base64)
	{
		UrlRequestData urlRequestData = UrlRequestData.Load(requestName, base64);
		// Requests that Load turns into null, such as shop jumps or the user's own invites, are
		// not stored.
		if (urlRequestData != null)
		{
			// Removing first avoids the exception Dictionary.Add raises for a duplicate key.
			if (UrlRequestDataManager.urlRequests.ContainsKey(requestName))
			{
				UrlRequestDataManager.urlRequests.Remove(requestName);
			}
			UrlRequestDataManager.urlRequests.Add(requestName, urlRequestData);
		}
	}

	public static void AddUrlRequestData(string requestName, object requestData, bool read)
	{
		UrlRequestData urlRequestData = new UrlRequestData();
		urlRequestData.requestName = requestName;
		urlRequestData.dataObject = requestData;
		urlRequestData.read = read;
		urlRequestData.ShowInviteErrorPopup = true;
		if (UrlRequestDataManager.urlRequests.ContainsKey(requestName))
		{
			UrlRequestDataManager.urlRequests.Remove(requestName);
		}
		UrlRequestDataManager.urlRequests.Add(requestName, urlRequestData);
	}

	public static void RemoveUrlRequest(string requestName)
	{
		UrlRequestDataManager.urlRequests.Remove(requestName);
	}

	public static UrlRequestData GetUrlRequest(string requestName)
	{
		if (UrlRequestDataManager.urlRequests.ContainsKey(requestName))
		{
			return UrlRequestDataManager.urlRequests[requestName];
		}
		return null;
	}

	/// <summary>
	/// Returns the first unread entry the enumeration reaches; Dictionary has no defined order, so
	/// with several unread entries, which one comes back is not fixed by insertion order.
	/// </summary>
	public static UrlRequestData GetUnReadRequest()
	{
		Dictionary<string, UrlRequestData>.Enumerator enumerator = UrlRequestDataManager.urlRequests.GetEnumerator();
		while (enumerator.MoveNext())
		{
			if (!enumerator.Current.Value.read)
			{
				return enumerator.Current.Value;
			}
		}
		return null;
	}
}
