using UnityEngine;

public partial class PacketTransfer : MonoBehaviour
{
	/// <summary>
	/// Hands a reply on to the object that asked for it: the named method on scene gets arg (text,
	/// a parsed result or null). A scene that is gone, or has no such method, gets nothing.
	/// </summary>
	public void NotifyResult(GameObject scene, string method, object arg)
	{
		if (scene == null || string.IsNullOrEmpty(method))
			return;

		scene.SendMessage(method, arg, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// True for both commands that send the request, whether or not the cache is cleared first.
	/// </summary>
	public static bool CacheCmd_IsSend(PacketTransfer.CacheCmd cmd)
	{
		return cmd == PacketTransfer.CacheCmd.Send || cmd == PacketTransfer.CacheCmd.RemoveCache_And_Send;
	}
}
