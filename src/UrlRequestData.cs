/// <summary>
/// Wraps a request that arrived by URL together with its read state and error-popup flag. Load
/// parses the numeric request name: the invite type yields an entry holding a decoded
/// VillainSiegeInviteUrlRequest, while the shop type opens or reserves the shop scene and returns
/// null.
/// </summary>
public class UrlRequestData
{
	public string requestName;

	public object dataObject;

	public bool read;

	public bool showInviteErrorPopup = true;

	public bool ShowInviteErrorPopup
	{
		get
		{
			return this.showInviteErrorPopup;
		}
		set
		{
			this.showInviteErrorPopup = value;
		}
	}

	public VillainSiegeInviteUrlRequest villainSiegeInvite
	{
		get
		{
			if (this.dataObject is VillainSiegeInviteUrlRequest)
			{
				return (VillainSiegeInviteUrlRequest)this.dataObject;
			}
			return null;
		}
	}

	public static UrlRequestData Load(string requestName_, string dataBase64_)
	{
		int typeNumber = 1;
		// A name that is not an integer is logged and rejected.
		if (!int.TryParse(requestName_, out typeNumber))
		{
			Debug.LogError(LogFilter.MULTI, "URL Request Name's invalid ({0})", new object[]
			{
				requestName_
			});
			return null;
		}
		URL_REQUEST_TYPE requestType = (URL_REQUEST_TYPE)typeNumber;
		if (requestType == URL_REQUEST_TYPE.VILLAIN_SIEGE_MULTI_INVITE)
		{
			VillainSiegeInviteUrlRequest villainSiegeInviteUrlRequest = VillainSiegeInviteUrlRequest.Load(dataBase64_);
			if (villainSiegeInviteUrlRequest == null)
			{
				Debug.LogError("UrlRequestData parsing error!", LogFilter.SYSTEM);
				return null;
			}
			// An invite sent by the current user is dropped.
			if (villainSiegeInviteUrlRequest.userid == Global.me.userId)
			{
				return null;
			}
			return new UrlRequestData
			{
				requestName = requestName_,
				dataObject = villainSiegeInviteUrlRequest
			};
		}
		else if (requestType != URL_REQUEST_TYPE.GOTO_SHOP)
		{
			Debug.LogError(LogFilter.MULTI, "URL Request Name's Unknown ({0})", new object[]
			{
				requestName_
			});
		}
		else if (Global.me.isConnected)
		{
			// When connected, the shop opens at once only from the lobby with no tutorial running;
			// otherwise the request is dropped.
			if (CommonUtil.IsInLobby() && !Global.Tutorial.IsPlaying())
			{
				Global.sceneMgr.SwitchScene(SCENE.Shop, false);
			}
		}
		else
		{
			// Without a connection, the shop scene is reserved on the scene manager instead.
			Global.sceneMgr.reserveSceneByCustomURL = SCENE.Shop;
		}
		// Shop and unknown requests always end here, so only invites produce an entry.
		return null;
	}
}
