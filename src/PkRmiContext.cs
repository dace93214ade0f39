using Nettention.Proud;

/// rmi context
public class PkRmiContext
{
	/// <summary>
	/// Plain copy of the RMI context, with enum fields stored as bytes so the record holds only
	/// primitive types.
	/// </summary>
	public bool relayed;								///< whether the received packet is relayed
	public HostID sentFrom;							///< telling the message sent from
	public int maxDirectP2PMulticastCount;						///< max u-cast count in P2P multicast
	/// <summary>
	/// Zero marks the ID as invalid, as the field's own note says.
	/// </summary>
	public long uniqueID;							///< unique message ID. 0 means it's invalid
	public byte priority;						///< the priority of messages
	public byte reliability;						///< the reliability of messages
	public bool enableLoopback;						///< whether or not to enable the message loopback
	public bool enableP2PJitTrigger;					///< whether or not to allow trigger actual connection when first packet comes in connectionless UDP state
	public bool allowRelaySend;						///< whether or not to allow relay by other peer
	public double forceRelayThresholdRatio;				///< packet(proval netcore msg) will be relayed rather than sent directly if packet count is greater than this value.
	public byte encryptMode;						///< encrypt capability mode
	public byte compressMode;						///< compress capability mode
	public PkRmiContext()
	{
		// Starts with HostID_None so that an unset sender is not taken for a real host.
		sentFrom=HostID.HostID_None;
	}
}
/// error info
public class PkErrorInfo
{
	public ushort errorType;						///< the error type
	public ushort detailType;						///< the error detail type
	public HostID remote;							///< the remote host id with error. the local host id if failed in connection
	public string comment;							///< the string description having further information about the error. It may be empty string.
	public PkErrorInfo()
	{
		// Starts with HostID_None until an error names a remote.
		remote=HostID.HostID_None;
	}
}
/// server connection state
public class PkServerConnectionState 
{
	public int connectionState;							///< the state of connection	
	public bool realUdpEnabled;							///< whether the UDP mode is enabled
	public PkServerConnectionState()
	{
	}
}
/// client net statistics info.
public class PkNetClientStats
{
	public ulong totalTcpReceiveBytes;					///< bytes of received TCP messages
	public ulong totalTcpSendBytes;					///< bytes of sent TCP messages
	public ulong totalUdpSendCount;					///< number of sent UDP messages. The channel to P2P peers aren't included.
	public ulong totalUdpSendBytes;					///< bytes of sent UDP messages. The channel to P2P peers aren't included.
	public ulong totalUdpReceiveCount;					///< number of received UDP messages. The channel from P2P peers aren't included.
	public ulong totalUdpReceiveBytes;					///< bytes of received UDP messages. The channel from P2P peers aren't included.
	public uint remotePeerCount;					///< number of remotely interconnected peers.	
	public bool serverUdpEnabled;					///< whether the UDP mode is enabled
	public uint directP2PEnabledPeerCount;			///< number of peers with which UDP messaging is currently available.
}

/// direct P2P info
public class PkDirectP2PInfo
{
	public NamedAddrPort localUdpSocketAddr;			///< local addr for UDP operation.
	public NamedAddrPort localToRemoteAddr;				///< local NAT-translated addr from the perspective of remote peer.
	public NamedAddrPort remoteToLocalAddr;				///< remote NAT-translated addr from the perspective of local peer.
	public bool hasBeenHolepunched;					///< whether or not the connection has successully punched-through from the NAT(i.e. no firewall)
	public PkDirectP2PInfo()
	{
		// The addresses are created up front so a new record never holds null address fields.
		localUdpSocketAddr=new NamedAddrPort();
		localToRemoteAddr=new NamedAddrPort();
		remoteToLocalAddr=new NamedAddrPort();
	}
}
public class PkHeroInfo
{
	public int hero_id;
	public int hero_grade;
	public int hero_level;
	public int hero_alevel;
	public PkHeroInfo()
	{
	}

	// The room calls take a hero list: one hero makes a list of one.
	public System.Collections.Generic.List<T> ToList<T>() where T : PkHeroInfo
	{
		return new System.Collections.Generic.List<T> { (T)this };
	}

	public System.Collections.Generic.List<PkHeroInfo> ToList()
	{
		return ToList<PkHeroInfo>();
	}
}
public class PktRoomInfo
{
	public uint room_number;
	public string password;
	public ulong owner_uid;
	public int stage_id;
	public short stage_lv;
	public ByteArray room_data;
	public ulong start_ms;
	public int room_type;
	public PktRoomInfo()
	{
		// Starts as an empty ByteArray, not null, so code can read its length without a null
		// check.
		room_data=new ByteArray();
	}
}
public class PktRoomUserInfo
{
	public int member_idx;
	public int net_id;
	public bool is_host;
	public string nick;
	public ulong uid;
	public PkHeroInfo[] user_heroes;
	public int user_elo;
	public bool is_ready;
	public bool has_signal;
	public ByteArray[] player_data;
	/// <summary>
	/// The _x1000 suffix suggests coordinates kept as integers times 1000. Under that reading,
	/// 37.566 would be stored as 37566. The code itself does not show this.
	/// </summary>
	public int lat_x1000;
	public int lon_x1000;
	public ulong internal_game_alive_ts;
	public int give_total_damage;
	public int arena_point;
	public int arena_rank;
	public PktRoomUserInfo()
	{
		// Always five hero slots, each filled with a default PkHeroInfo so no slot is null. Code
		// that reads them must not expect any other count.
		user_heroes=new PkHeroInfo[5];
		for(int i=0;i<5;i++)
		{
			user_heroes[i]=new PkHeroInfo();
		}

		// Always two payload slots, each starting as an empty ByteArray.
		player_data=new ByteArray[2];
		for(int i=0;i<2;i++)
		{
			player_data[i]=new ByteArray();
		}
	}
}
public class PkSceneObjectInfo
{
	public ulong creater_uid;
	public ulong owner_uid;
	public int view_id;
	public eObjectGroup group;
	public string prefab_name;
	public eLoadingState loading_state;
	public ByteArray object_data;
	public ByteArray view_data;
	public bool is_dead;
	public bool is_keymob;
	public ulong internal_dead_ts;
	public int dead_count;
	public int unique_key;
	public PkSceneObjectInfo()
	{
		// New objects start in the scene-object group with no loading state and empty data
		// buffers.
		group=eObjectGroup.OG_SceneObject;
		loading_state=eLoadingState.LS_None;
		object_data=new ByteArray();
		view_data=new ByteArray();
	}
}
