/*
 * Posts event records to an Azure Event Hub over HTTPS. Login, GamePlay, Mastery and Evolution
 * each check enabled, chain LogBuilder calls to collect fields, and pass the built string to Send.
 * Send posts it to the hub's messages URL with a Shared Access Signature header from
 * createSasKeyValue. An exception while building is caught and logged through Debug.LogError, and
 * that event is dropped.
 */
using UnityEngine;


using System;
using System.Text;
using System.Security.Cryptography;

public class Log
{
	string url;

	/// <summary>
	/// A three-state cache for enabled: -1 means not yet evaluated, 1 means on and 0 means off.
	/// Because the field is public, writing -1 makes the next read call IsEnable again.
	/// </summary>
	public int _enabled = -1;

	public class Azure
	{
		public string nameSpace;
		public string eventHub;
		public string policy;
		public string s;
		/// <summary>
		/// Seconds added to CommonUtil.GetCurrentTimestamp() to give the token's se expiry value.
		/// </summary>
		public long ttl = 300;
	}

	public bool enabled {
		get {
			// 초기화
			if (_enabled == -1)
			{
				_enabled = IsEnable() ? 1 : 0;
			}
			return _enabled == 1;
		}
		set {
			_enabled = value ? 1 : 0;
		}
	}

	// 로그인 (기본 정보)
	// The in-game user account
	public void Login()
	{
		if(!enabled) return;

		try
		{
			LogBuilder builder =
				new LogBuilder()
					.Type((int)LogType.LOGIN)
					.Now()
					.UserNo()
					.UserType()
					.CountryCode()
					.ChannelType()
					.AddDeviceId()
					.ShieldLevel()
					.Cash()
					.Coin()
					.VipGrade()
					.Energy()
					.FriendShipPoint()
					.ClearTicket();

			Send(builder.Build());
		}
		catch (Exception e)
		{
			Debug.LogError(e.ToString());
		}
	}

	bool IsEnable()
	{
		Azure azure = null;
		if (azure == null) return false;

		// All four fields must be non-empty because GetUrl and createSasKeyValue build the
		// endpoint and the signature from them.
		if (string.IsNullOrEmpty(azure.s) || string.IsNullOrEmpty(azure.policy) || string.IsNullOrEmpty(azure.nameSpace) || string.IsNullOrEmpty(azure.eventHub))
		{
			return false;
		}

		return true;
	}

	// 게임 플레이(퀘스트, 레이드, 보스전), 소탕
	public bool GamePlay()
	{
		if(!enabled) return false;

		try
		{
			LogBuilder builder =
				new LogBuilder()
					.Type((int)LogType.GAMEPLAY)
					.Now()
					.UserNo()
					.StageType()
					.StageId()
					.UseTicket(Global.me.autoStartStage.On)
					.Deck()
					.Result();

			Send(builder.Build());
		}
		catch (Exception e)
		{
			Debug.LogError(e.ToString());
        }

		// Returns false only when logging is off. An exception inside the try is swallowed, so
		// that case still returns true.
		return true;
	}

	// 각성
	public void Mastery(MyHeroInfo heroInfo)
	{
		if (!enabled) return;

		try
		{
			LogBuilder builder =
				new LogBuilder()
					.Type((int)LogType.MASTERY)
					.Now()
					.UserNo()
					.HeroId(heroInfo)
					.HeroGroupId(heroInfo)
					.Mastery(heroInfo);

			Send(builder.Build());
		}
		catch (Exception e)
		{
			Debug.LogError(e.ToString());
		}
	}

	// 진화
	public void Evolution(MyHeroInfo heroInfo)
	{
		if (!enabled) return;

		try
		{
			LogBuilder builder =
				new LogBuilder()
					.Type((int)LogType.EVOLUTION)
					.Now()
					.UserNo()
					.HeroId(heroInfo)
					.HeroGroupId(heroInfo)
					.Evolution(heroInfo);

			Send(builder.Build());
		}
		catch (Exception e)
		{
			Debug.LogError(e.ToString());
		}
	}

	public void Send(string log)
	{
		if(!enabled) return;

		Azure azure = null;
		if (azure == null) return;
		// The URL is built once and cached in the url field, and later calls reuse it.
		if (url == null)
		{
			url = GetUrl(azure);
		}
		if (string.IsNullOrEmpty(url))
			return;

		string error;
		string responseText;

		// createSasKeyValue runs on every post, so each request carries an expiry counted from its
		// own send time.
		WWWUtil.PostJsonUrl(url.ToString(), createSasKeyValue(), log, out error, out responseText, 0);
	}

	string GetUrl(Azure azure)
	{
		var sb = new StringBuilder();

		sb.Append("https://");
		sb.Append(azure.nameSpace);
		sb.Append(".servicebus.windows.net/");
		sb.Append(azure.eventHub);
		sb.Append("/messages");
		return sb.ToString();
	}

    /// <summary>
    /// Create Shared Access Signature Token
    /// </summary>
    /// <returns> SAS Token of HTTP requeset header </returns>
    private string createSasKeyValue()
    {
        try
        {
			Azure azure = null;
            StringBuilder url = new StringBuilder();
            StringBuilder strThumbprint = new StringBuilder();
            StringBuilder strExpire = new StringBuilder();
            StringBuilder strPolicy = new StringBuilder();
            StringBuilder strSasValue = new StringBuilder();

            // url
            url.Append("https://");
            url.Append(azure.nameSpace);
            url.Append(".servicebus.windows.net/");
            url.Append(azure.eventHub);
            url.Append("/");

            // thumbprint
			long expireSeconds = CommonUtil.GetCurrentTimestamp() + azure.ttl;
            // The string to sign is the URL-encoded resource URI, a newline, then the expiry. For
            // example, with a timestamp of 1000 and a ttl of 300, the second line is 1300.
            strThumbprint.Append(WWW.EscapeURL(url.ToString(), System.Text.Encoding.UTF8));
            strThumbprint.Append('\n');
            strThumbprint.Append(expireSeconds);

            //expire
            strExpire.Append(expireSeconds);

            // policy
			strPolicy.Append(azure.policy);

            // sas
			strSasValue.Append("SharedAccessSignature ");
            strSasValue.Append("sr=");
            strSasValue.Append(WWW.EscapeURL(url.ToString(), System.Text.Encoding.UTF8));
            strSasValue.Append("&sig=");
            // The Base64 signature is URL-encoded because Base64 can contain +, / and =, which
            // would otherwise corrupt the token's query-style fields.
            strSasValue.Append(WWW.EscapeURL(createHmacSha256(strThumbprint.ToString(), azure.s), System.Text.Encoding.UTF8));

            strSasValue.Append("&se=");
            strSasValue.Append(strExpire.ToString());

            strSasValue.Append("&skn=");
            strSasValue.Append(strPolicy.ToString());

            return strSasValue.ToString();

        }
        catch (Exception e)
        {
			Debug.LogError(e.ToString());
            return string.Empty;
        }

    }

	/// <summary>
	/// Create HmacSha256
	/// </summary>
	/// <param name="msg"></param>
	/// <param name="secret"></param>
	/// <returns></returns>
	private string createHmacSha256(string msg, string secret)
	{
		try
		{
			// The secret's UTF-8 bytes key the HMAC. The 32-byte hash of the UTF-8 message comes
			// back as a 44-character Base64 string, and any exception yields an empty string
			// instead.
			using (HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes(secret))) 
			{
				var bytes = hmac.ComputeHash(Encoding.UTF8.GetBytes(msg));
				var result = Convert.ToBase64String(bytes);
				return result;
			}
		}
		catch (Exception e)
		{
			Debug.LogError(e.ToString());
			return string.Empty;
		}
	}
}
