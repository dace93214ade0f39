/*
 * Carries a multiplayer room invite. Create fills it from the current room and user. GetStringData
 * serializes, compresses, encrypts and URL-safe Base64-encodes it, and Load undoes those steps in
 * reverse order. GetRequestUrl embeds the encoded data in the invite URL, which
 * UrlRequestData.Load decodes on the receiving side.
 */
using System;
using System.Text;
using UnityEngine;

[CustomBuffContract]
public class VillainSiegeInviteUrlRequest
{
	[CustomBuffMember(1)]
	public string serverAddr;

	[CustomBuffMember(2)]
	public int serverPort;

	[CustomBuffMember(3)]
	public int roomNumber;

	[CustomBuffMember(4)]
	public string password;

	[CustomBuffMember(5)]
	public string nick;

	[CustomBuffMember(6)]
	public long userid;

	/// <summary>
	/// Has no CustomBuffMember number, unlike the fields above.
	/// </summary>
	public bool accept;

	public static string RequestName
	{
		get
		{
			// Sent as the r parameter and parsed back as an integer by UrlRequestData.Load.
			return 1.ToString();
		}
	}

	public static VillainSiegeInviteUrlRequest Create()
	{
		// Returns null outside a room.
		if (!Monster.MonsterNetwork.isInRoom)
		{
			return null;
		}
		return new VillainSiegeInviteUrlRequest
		{
			serverAddr = Monster.MonsterNetwork.serverAddr,
			serverPort = Monster.MonsterNetwork.serverPort,
			roomNumber = (int)Monster.MonsterNetwork.room.roomInfo.room_number,
			password = Monster.MonsterNetwork.room.roomInfo.password,
			nick = Global.me.nick,
			userid = Global.me.userId
		};
	}

	public static VillainSiegeInviteUrlRequest Load(string base64)
	{
		// Any failure while decoding, decrypting, uncompressing or deserializing is logged and
		// gives a null result.
		try
		{
			byte[] chunk = CryptUtil.DecodeUrlSafeBase64(base64);
			byte[] chunk2 = CryptUtil.AESDecrypt(chunk);
			byte[] chunk3 = CommonUtil.EasyUncompress(chunk2);
			return CustomBuff.Deserialize<VillainSiegeInviteUrlRequest>(chunk3);
		}
		catch (Exception ex)
		{
			Debug.LogException(ex);
		}
		return null;
	}

	public string GetMd5Hash()
	{
		// Hashes the plain serialized bytes, before compression and encryption.
		return CommonUtil.MD5Sum(CustomBuff.Serialize<VillainSiegeInviteUrlRequest>(this));
	}

	public string GetStringData()
	{
		byte[] chunk = CustomBuff.Serialize<VillainSiegeInviteUrlRequest>(this);
		byte[] chunk2 = CommonUtil.EasyCompress(chunk);
		byte[] chunk3 = CryptUtil.AESEncrypt(chunk2);
		return CryptUtil.EncodeUrlSafeBase64(chunk3);
	}

	public string GetRequestUrl()
	{
		StringBuilder stringBuilder = new StringBuilder(ServerInfo.pveInviteUrl);
		stringBuilder.Append("?r=").Append(VillainSiegeInviteUrlRequest.RequestName);
		stringBuilder.Append("&d=").Append(this.GetStringData());
		// Only the CN_COSDK service adds a c parameter, and only when its channel id is non-empty.
		if (Global.service.GetType() == Service.TYPE.CN_COSDK)
		{
			string cOSDKChannelId = Plugins.FenretoS.GetCOSDKChannelId();
			if (!string.IsNullOrEmpty(cOSDKChannelId))
			{
				stringBuilder.Append("&c=").Append(cOSDKChannelId);
			}
		}
		return stringBuilder.ToString();
	}

	public static void TestWrite()
	{
		VillainSiegeInviteUrlRequest villainSiegeInviteUrlRequest = VillainSiegeInviteUrlRequest.Create();
		System.IO.File.WriteAllText("invite.txt", villainSiegeInviteUrlRequest.GetStringData());
	}

	public static string TestRead()
	{
		if (!System.IO.File.Exists("invite.txt"))
		{
			return string.Empty;
		}
		return System.IO.File.ReadAllText("invite.txt");
	}
}
