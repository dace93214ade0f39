/*
 * Converts the Proud RMI structs, collections and enums to and from a Nettention.Proud.Message,
 * with one Read/Write overload pair per type. Each Write appends fields in a fixed order, and the
 * matching Read pulls them back in that same order. Changing the order or adding a field on one
 * side only shifts every later field. Read always builds a new object and returns false only when
 * one of its checked fields fails, ignoring the results of the other reads. Collections go on the
 * wire as a ushort count followed by the elements, and enums as a single ushort.
 */
using Nettention.Proud;





/// <summary>
/// Derives from Marshaler so that unqualified Read and Write calls for library types such as
/// ByteArray resolve to the base overloads when no overload declared here matches.
/// </summary>
public class grmar : Nettention.Proud.Marshaler
{
///////////////////////////////////////////////////////////////////////
public grmar()
{
}

/// <summary>
/// Reads the twelve context fields in the order Write emits them. Only uniqueID, priority,
/// reliability, encryptMode and compressMode affect the returned flag, so a failed read of any
/// other field still leaves it true.
/// </summary>
public static bool Read( Nettention.Proud.Message msg, out PkRmiContext _out_ )
{
	bool _out_bool=true;
	_out_ = new PkRmiContext();
	msg.Read(out _out_.relayed);
	// sentFrom goes through the base marshaler instead of Message.Read, and its result is not
	// checked.
	Nettention.Proud.Marshaler.Read(msg, out _out_.sentFrom);
	msg.Read( out _out_.maxDirectP2PMulticastCount);
	if (!msg.Read( out _out_.uniqueID)) _out_bool=false;
	if (!msg.Read( out _out_.priority)) _out_bool=false;
	if (!msg.Read( out _out_.reliability)) _out_bool=false;
	msg.Read( out _out_.enableLoopback);
	msg.Read( out _out_.enableP2PJitTrigger);
	msg.Read( out _out_.allowRelaySend);
	msg.Read( out _out_.forceRelayThresholdRatio);
	if (!msg.Read( out _out_.encryptMode)) _out_bool=false;
	if (!msg.Read( out _out_.compressMode)) _out_bool=false;

	return _out_bool;
}

/// <summary>
/// The field order here is the wire format that the Read above depends on, so the two must change
/// together.
/// </summary>
public static void Write( Nettention.Proud.Message msg, PkRmiContext _in_)
{
	msg.Write(_in_.relayed);
	Nettention.Proud.Marshaler.Write(msg, _in_.sentFrom);
	msg.Write(_in_.maxDirectP2PMulticastCount);
	msg.Write(_in_.uniqueID);
	msg.Write(_in_.priority);
	msg.Write(_in_.reliability);
	msg.Write(_in_.enableLoopback);
	msg.Write(_in_.enableP2PJitTrigger);
	msg.Write(_in_.allowRelaySend);
	msg.Write(_in_.forceRelayThresholdRatio);
	msg.Write(_in_.encryptMode);
	msg.Write(_in_.compressMode);
}
///////////////////////////////////////////////////////////////////////
public static bool Read( Nettention.Proud.Message msg, out PkErrorInfo _out_ )
{
	bool _out_bool=true;
	_out_ = new PkErrorInfo();
	if (!msg.Read( out _out_.errorType)) _out_bool=false;
	if (!msg.Read( out _out_.detailType)) _out_bool=false;
	Nettention.Proud.Marshaler.Read(msg, out _out_.remote);
	msg.Read( out _out_.comment);

	return _out_bool;
}

public static void Write( Nettention.Proud.Message msg, PkErrorInfo _in_)
{
	msg.Write(_in_.errorType);
	msg.Write(_in_.detailType);
	Nettention.Proud.Marshaler.Write(msg, _in_.remote);
	msg.Write(_in_.comment);
}
///////////////////////////////////////////////////////////////////////
public static bool Read( Nettention.Proud.Message msg, out PkServerConnectionState _out_ )
{
	bool _out_bool=true;
	_out_ = new PkServerConnectionState();
	msg.Read( out _out_.connectionState);
	msg.Read( out _out_.realUdpEnabled);

	return _out_bool;
}

public static void Write( Nettention.Proud.Message msg, PkServerConnectionState _in_)
{
	msg.Write(_in_.connectionState);
	msg.Write(_in_.realUdpEnabled);
}
///////////////////////////////////////////////////////////////////////
public static bool Read( Nettention.Proud.Message msg, out PkNetClientStats _out_ )
{
	bool _out_bool=true;
	_out_ = new PkNetClientStats();
	if (!msg.Read( out _out_.totalTcpReceiveBytes)) _out_bool=false;
	if (!msg.Read( out _out_.totalTcpSendBytes)) _out_bool=false;
	if (!msg.Read( out _out_.totalUdpSendCount)) _out_bool=false;
	if (!msg.Read( out _out_.totalUdpSendBytes)) _out_bool=false;
	if (!msg.Read( out _out_.totalUdpReceiveCount)) _out_bool=false;
	if (!msg.Read( out _out_.totalUdpReceiveBytes)) _out_bool=false;
	if (!msg.Read( out _out_.remotePeerCount)) _out_bool=false;
	msg.Read( out _out_.serverUdpEnabled);
	if (!msg.Read( out _out_.directP2PEnabledPeerCount)) _out_bool=false;

	return _out_bool;
}

public static void Write( Nettention.Proud.Message msg, PkNetClientStats _in_)
{
	msg.Write(_in_.totalTcpReceiveBytes);
	msg.Write(_in_.totalTcpSendBytes);
	msg.Write(_in_.totalUdpSendCount);
	msg.Write(_in_.totalUdpSendBytes);
	msg.Write(_in_.totalUdpReceiveCount);
	msg.Write(_in_.totalUdpReceiveBytes);
	msg.Write(_in_.remotePeerCount);
	msg.Write(_in_.serverUdpEnabled);
	msg.Write(_in_.directP2PEnabledPeerCount);
}
///////////////////////////////////////////////////////////////////////
public static bool Read( Nettention.Proud.Message msg, out PkDirectP2PInfo _out_ )
{
	bool _out_bool=true;
	_out_ = new PkDirectP2PInfo();
	Nettention.Proud.Marshaler.Read(msg, out _out_.localUdpSocketAddr);
	Nettention.Proud.Marshaler.Read(msg, out _out_.localToRemoteAddr);
	Nettention.Proud.Marshaler.Read(msg, out _out_.remoteToLocalAddr);
	msg.Read( out _out_.hasBeenHolepunched);

	return _out_bool;
}

public static void Write( Nettention.Proud.Message msg, PkDirectP2PInfo _in_)
{
	Nettention.Proud.Marshaler.Write(msg, _in_.localUdpSocketAddr);
	Nettention.Proud.Marshaler.Write(msg, _in_.localToRemoteAddr);
	Nettention.Proud.Marshaler.Write(msg, _in_.remoteToLocalAddr);
	msg.Write(_in_.hasBeenHolepunched);
}
///////////////////////////////////////////////////////////////////////
public static bool Read( Nettention.Proud.Message msg, out PkHeroInfo _out_ )
{
	bool _out_bool=true;
	_out_ = new PkHeroInfo();
	msg.Read( out _out_.hero_id);
	msg.Read( out _out_.hero_grade);
	msg.Read( out _out_.hero_level);
	msg.Read( out _out_.hero_alevel);

	return _out_bool;
}

public static void Write( Nettention.Proud.Message msg, PkHeroInfo _in_)
{
	msg.Write(_in_.hero_id);
	msg.Write(_in_.hero_grade);
	msg.Write(_in_.hero_level);
	msg.Write(_in_.hero_alevel);
}
///////////////////////////////////////////////////////////////////////
public static bool Read( Nettention.Proud.Message msg, out PktRoomInfo _out_ )
{
	bool _out_bool=true;
	_out_ = new PktRoomInfo();
	if (!msg.Read( out _out_.room_number)) _out_bool=false;
	msg.Read( out _out_.password);
	if (!msg.Read( out _out_.owner_uid)) _out_bool=false;
	if (!msg.Read( out _out_.stage_id)) _out_bool=false;
	if (!msg.Read( out _out_.stage_lv)) _out_bool=false;
	Nettention.Proud.Marshaler.Read(msg, out _out_.room_data);
	if (!msg.Read( out _out_.start_ms)) _out_bool=false;
	msg.Read( out _out_.room_type);

	return _out_bool;
}

public static void Write( Nettention.Proud.Message msg, PktRoomInfo _in_)
{
	msg.Write(_in_.room_number);
	msg.Write(_in_.password);
	msg.Write(_in_.owner_uid);
	msg.Write(_in_.stage_id);
	msg.Write(_in_.stage_lv);
	Nettention.Proud.Marshaler.Write(msg, _in_.room_data);
	msg.Write(_in_.start_ms);
	msg.Write(_in_.room_type);
}
///////////////////////////////////////////////////////////////////////
public static bool Read( Nettention.Proud.Message msg, out PktRoomUserInfo _out_ )
{
	bool _out_bool=true;
	_out_ = new PktRoomUserInfo();
	msg.Read( out _out_.member_idx);
	msg.Read( out _out_.net_id);
	msg.Read( out _out_.is_host);
	msg.Read( out _out_.nick);
	if (!msg.Read( out _out_.uid)) _out_bool=false;
	// Each hero is decoded by the PkHeroInfo overload in this class, and its result is discarded.
	for(int i=0; i<5; i++)
	Read(msg, out _out_.user_heroes[i]);
	msg.Read( out _out_.user_elo);
	msg.Read( out _out_.is_ready);
	msg.Read( out _out_.has_signal);
	for(int i=0; i<2; i++)
	Nettention.Proud.Marshaler.Read(msg, out _out_.player_data[i]);
	msg.Read( out _out_.lat_x1000);
	msg.Read( out _out_.lon_x1000);
	if (!msg.Read( out _out_.internal_game_alive_ts)) _out_bool=false;
	msg.Read( out _out_.give_total_damage);
	msg.Read( out _out_.arena_point);
	msg.Read( out _out_.arena_rank);

	return _out_bool;
}

/// <summary>
/// The loop counts 5 and 2 must match the Read side exactly, and the arrays need at least that many
/// elements or the indexing throws.
/// </summary>
public static void Write( Nettention.Proud.Message msg, PktRoomUserInfo _in_)
{
	msg.Write(_in_.member_idx);
	msg.Write(_in_.net_id);
	msg.Write(_in_.is_host);
	msg.Write(_in_.nick);
	msg.Write(_in_.uid);
	for(int i=0; i<5; i++)
	Write(msg, _in_.user_heroes[i]);
	msg.Write(_in_.user_elo);
	msg.Write(_in_.is_ready);
	msg.Write(_in_.has_signal);
	for(int i=0; i<2; i++)
	Nettention.Proud.Marshaler.Write(msg, _in_.player_data[i]);
	msg.Write(_in_.lat_x1000);
	msg.Write(_in_.lon_x1000);
	msg.Write(_in_.internal_game_alive_ts);
	msg.Write(_in_.give_total_damage);
	msg.Write(_in_.arena_point);
	msg.Write(_in_.arena_rank);
}
///////////////////////////////////////////////////////////////////////
public static bool Read( Nettention.Proud.Message msg, out PkSceneObjectInfo _out_ )
{
	bool _out_bool=true;
	_out_ = new PkSceneObjectInfo();
	if (!msg.Read( out _out_.creater_uid)) _out_bool=false;
	if (!msg.Read( out _out_.owner_uid)) _out_bool=false;
	msg.Read( out _out_.view_id);
	Read(msg, out _out_.group);
	msg.Read( out _out_.prefab_name);
	Read(msg, out _out_.loading_state);
	Nettention.Proud.Marshaler.Read(msg, out _out_.object_data);
	Nettention.Proud.Marshaler.Read(msg, out _out_.view_data);
	msg.Read( out _out_.is_dead);
	msg.Read( out _out_.is_keymob);
	if (!msg.Read( out _out_.internal_dead_ts)) _out_bool=false;
	msg.Read( out _out_.dead_count);
	msg.Read( out _out_.unique_key);

	return _out_bool;
}

public static void Write( Nettention.Proud.Message msg, PkSceneObjectInfo _in_)
{
	msg.Write(_in_.creater_uid);
	msg.Write(_in_.owner_uid);
	msg.Write(_in_.view_id);
	Write(msg, _in_.group);
	msg.Write(_in_.prefab_name);
	Write(msg, _in_.loading_state);
	Nettention.Proud.Marshaler.Write(msg, _in_.object_data);
	Nettention.Proud.Marshaler.Write(msg, _in_.view_data);
	msg.Write(_in_.is_dead);
	msg.Write(_in_.is_keymob);
	msg.Write(_in_.internal_dead_ts);
	msg.Write(_in_.dead_count);
	msg.Write(_in_.unique_key);
}
///////////////////////////////////////////////////////////////////////
public static bool Read( Nettention.Proud.Message msg, out System.Collections.Generic.List<PkHeroInfo> _out_ )
{
	_out_ = new System.Collections.Generic.List<PkHeroInfo>();

	ushort l_size = 0;
	msg.Read( out l_size);
	for(int i=0; i<l_size; i++)
	{
		PkHeroInfo element = new PkHeroInfo();
		Read(msg, out element);
		_out_.Add(element);
	}
	return true;
}
public static void Write( Nettention.Proud.Message msg, System.Collections.Generic.List<PkHeroInfo> _in_ )
{
	// Lists must stay at or below 65535 elements. Count is cast to ushort, so 65537 elements would
	// be sent with a count of 1 while every element is still written.
	ushort l_size = (ushort)_in_.Count;
	msg.Write(l_size);
	foreach(var element in _in_)
	{
	Write(msg, element);
	}
}
///////////////////////////////////////////////////////////////////////
public static bool Read( Nettention.Proud.Message msg, out System.Collections.Generic.List<PkSceneObjectInfo> _out_ )
{
	_out_ = new System.Collections.Generic.List<PkSceneObjectInfo>();

	ushort l_size = 0;
	msg.Read( out l_size);
	for(int i=0; i<l_size; i++)
	{
		PkSceneObjectInfo element = new PkSceneObjectInfo();
		Read(msg, out element);
		_out_.Add(element);
	}
	return true;
}
public static void Write( Nettention.Proud.Message msg, System.Collections.Generic.List<PkSceneObjectInfo> _in_ )
{
	ushort l_size = (ushort)_in_.Count;
	msg.Write(l_size);
	foreach(var element in _in_)
	{
	Write(msg, element);
	}
}
///////////////////////////////////////////////////////////////////////
public static bool Read( Nettention.Proud.Message msg, out System.Collections.Generic.List<System.UInt64> _out_ )
{
	_out_ = new System.Collections.Generic.List<System.UInt64>();

	ushort l_size = 0;
	msg.Read( out l_size);
	for(int i=0; i<l_size; i++)
	{
		System.UInt64 element = 0;
		if (!msg.Read(out element) ) return false;
		_out_.Add(element);
	}
	return true;
}
public static void Write( Nettention.Proud.Message msg, System.Collections.Generic.List<System.UInt64> _in_ )
{
	ushort l_size = (ushort)_in_.Count;
	msg.Write(l_size);
	foreach(var element in _in_)
	{
		msg.Write(element);
	}
}
///////////////////////////////////////////////////////////////////////
public static bool Read( Nettention.Proud.Message msg, out System.Collections.Generic.List<System.Int32> _out_ )
{
	_out_ = new System.Collections.Generic.List<System.Int32>();

	ushort l_size = 0;
	msg.Read( out l_size);
	for(int i=0; i<l_size; i++)
	{
		System.Int32 element = 0;
		if (!msg.Read(out element) ) return false;
		_out_.Add(element);
	}
	return true;
}
public static void Write( Nettention.Proud.Message msg, System.Collections.Generic.List<System.Int32> _in_ )
{
	ushort l_size = (ushort)_in_.Count;
	msg.Write(l_size);
	foreach(var element in _in_)
	{
		msg.Write(element);
	}
}
///////////////////////////////////////////////////////////////////////
public static bool Read( Nettention.Proud.Message msg, out System.Collections.Generic.Dictionary<System.String, System.String> _out_ )
{
	_out_ = new System.Collections.Generic.Dictionary<System.String, System.String>();

	ushort l_size = 0;
	msg.Read( out l_size);
	for(int i=0; i<l_size; i++)
	{
		System.String key = "";
		if (!msg.Read(out key)) return false;
		System.String value = "";
		if (!msg.Read(out value)) return false;
		_out_.Add(key, value);
	}
	return true;
}
public static void Write( Nettention.Proud.Message msg, System.Collections.Generic.Dictionary<System.String, System.String> _in_ )
{
	ushort l_size = (ushort)_in_.Count;
	msg.Write(l_size);
	foreach(var pair in _in_)
	{
		msg.Write(pair.Key);
		msg.Write(pair.Value);
	}
}
///////////////////////////////////////////////////////////////////////
public static bool Read( Nettention.Proud.Message msg, out System.Collections.Generic.List<Nettention.Proud.ByteArray> _out_ )
{
	_out_ = new System.Collections.Generic.List<Nettention.Proud.ByteArray>();

	ushort l_size = 0;
	msg.Read( out l_size);
	for(int i=0; i<l_size; i++)
	{
		var element = new Nettention.Proud.ByteArray();
		Read(msg, out element);
		_out_.Add(element);
	}
	return true;
}
public static void Write( Nettention.Proud.Message msg, System.Collections.Generic.List<Nettention.Proud.ByteArray> _in_ )
{
	ushort l_size = (ushort)_in_.Count;
	msg.Write(l_size);
	foreach(var element in _in_)
	{
	Write(msg, element);
	}
}
///////////////////////////////////////////////////////////////////////
public static bool Read( Nettention.Proud.Message msg, out System.Collections.Generic.List<PktRoomUserInfo> _out_ )
{
	_out_ = new System.Collections.Generic.List<PktRoomUserInfo>();

	ushort l_size = 0;
	msg.Read( out l_size);
	for(int i=0; i<l_size; i++)
	{
		PktRoomUserInfo element = new PktRoomUserInfo();
		Read(msg, out element);
		_out_.Add(element);
	}
	return true;
}
public static void Write( Nettention.Proud.Message msg, System.Collections.Generic.List<PktRoomUserInfo> _in_ )
{
	ushort l_size = (ushort)_in_.Count;
	msg.Write(l_size);
	foreach(var element in _in_)
	{
	Write(msg, element);
	}
}
///////////////////////////////////////////////////////////////////////
public static bool Read( Nettention.Proud.Message msg, out System.Collections.Generic.List<System.Byte> _out_ )
{
	_out_ = new System.Collections.Generic.List<System.Byte>();

	ushort l_size = 0;
	msg.Read( out l_size);
	for(int i=0; i<l_size; i++)
	{
		System.Byte element = 0;
		if (!msg.Read(out element) ) return false;
		_out_.Add(element);
	}
	return true;
}
public static void Write( Nettention.Proud.Message msg, System.Collections.Generic.List<System.Byte> _in_ )
{
	ushort l_size = (ushort)_in_.Count;
	msg.Write(l_size);
	foreach(var element in _in_)
	{
		msg.Write(element);
	}
}
///////////////////////////////////////////////////////////////////////
public static bool Read( Nettention.Proud.Message msg, out System.Collections.Generic.Dictionary<System.Int32, Nettention.Proud.ByteArray> _out_ )
{
	_out_ = new System.Collections.Generic.Dictionary<System.Int32, Nettention.Proud.ByteArray>();

	ushort l_size = 0;
	msg.Read( out l_size);
	for(int i=0; i<l_size; i++)
	{
		System.Int32 key = 0;
		if (!msg.Read(out key)) return false;
		var value = new Nettention.Proud.ByteArray();
		Read(msg, out value);
		_out_.Add(key, value);
	}
	return true;
}
public static void Write( Nettention.Proud.Message msg, System.Collections.Generic.Dictionary<System.Int32, Nettention.Proud.ByteArray> _in_ )
{
	ushort l_size = (ushort)_in_.Count;
	msg.Write(l_size);
	foreach(var pair in _in_)
	{
		msg.Write(pair.Key);
		Write(msg, pair.Value);
	}
}
///////////////////////////////////////////////////////////////////////
public static bool Read( Nettention.Proud.Message msg, out System.Collections.Generic.List<PktRoomInfo> _out_ )
{
	_out_ = new System.Collections.Generic.List<PktRoomInfo>();

	ushort l_size = 0;
	msg.Read( out l_size);
	for(int i=0; i<l_size; i++)
	{
		PktRoomInfo element = new PktRoomInfo();
		Read(msg, out element);
		_out_.Add(element);
	}
	return true;
}
public static void Write( Nettention.Proud.Message msg, System.Collections.Generic.List<PktRoomInfo> _in_ )
{
	ushort l_size = (ushort)_in_.Count;
	msg.Write(l_size);
	foreach(var element in _in_)
	{
	Write(msg, element);
	}
}
///////////////////////////////////////////////////////////////////////
public static bool Read( Nettention.Proud.Message msg, out eObjectGroup _out_ )
{
	_out_ = eObjectGroup.OG_SceneObject;
	ushort sz = 0;
	if ( !msg.Read( out sz ) )
		return false;
	_out_ = (eObjectGroup)sz;
	return true;
}
public static void Write( Nettention.Proud.Message msg, eObjectGroup _in_ )
{
	// The enum is narrowed to ushort, so its underlying value must lie in 0 to 65535 to survive
	// the round trip.
	ushort sz = (ushort)_in_;
	msg.Write( sz );
}
///////////////////////////////////////////////////////////////////////
///////////////////////////////////////////////////////////////////////
///////////////////////////////////////////////////////////////////////
///////////////////////////////////////////////////////////////////////
public static bool Read( Nettention.Proud.Message msg, out eLoadingState _out_ )
{
	_out_ = eLoadingState.LS_None;
	ushort sz = 0;
	if ( !msg.Read( out sz ) )
		return false;
	_out_ = (eLoadingState)sz;
	return true;
}
public static void Write( Nettention.Proud.Message msg, eLoadingState _in_ )
{
	ushort sz = (ushort)_in_;
	msg.Write( sz );
}
///////////////////////////////////////////////////////////////////////
///////////////////////////////////////////////////////////////////////
///////////////////////////////////////////////////////////////////////
public static bool Read( Nettention.Proud.Message msg, out eLoadSceneOption _out_ )
{
	_out_ = eLoadSceneOption.LSO_None;
	ushort sz = 0;
	if ( !msg.Read( out sz ) )
		return false;
	_out_ = (eLoadSceneOption)sz;
	return true;
}
public static void Write( Nettention.Proud.Message msg, eLoadSceneOption _in_ )
{
	ushort sz = (ushort)_in_;
	msg.Write( sz );
}
///////////////////////////////////////////////////////////////////////
public static bool Read( Nettention.Proud.Message msg, out ePlayerDataIndex _out_ )
{
	_out_ = ePlayerDataIndex.PDI_0;
	ushort sz = 0;
	if ( !msg.Read( out sz ) )
		return false;
	_out_ = (ePlayerDataIndex)sz;
	return true;
}
public static void Write( Nettention.Proud.Message msg, ePlayerDataIndex _in_ )
{
	ushort sz = (ushort)_in_;
	msg.Write( sz );
}
///////////////////////////////////////////////////////////////////////
///////////////////////////////////////////////////////////////////////
public static bool Read( Nettention.Proud.Message msg, out eErrorCode _out_ )
{
	_out_ = eErrorCode.ErrorCode_Ok;
	ushort sz = 0;
	if ( !msg.Read( out sz ) )
		return false;
	_out_ = (eErrorCode)sz;
	return true;
}
public static void Write( Nettention.Proud.Message msg, eErrorCode _in_ )
{
	ushort sz = (ushort)_in_;
	msg.Write( sz );
}
///////////////////////////////////////////////////////////////////////
public static bool Read( Nettention.Proud.Message msg, out ePacketVersion _out_ )
{
	_out_ = (ePacketVersion)0;
	ushort sz = 0;
	if ( !msg.Read( out sz ) )
		return false;
	_out_ = (ePacketVersion)sz;
	return true;
}
public static void Write( Nettention.Proud.Message msg, ePacketVersion _in_ )
{
	ushort sz = (ushort)_in_;
	msg.Write( sz );
}
///////////////////////////////////////////////////////////////////////
///////////////////////////////////////////////////////////////////////
public static bool Read( Nettention.Proud.Message msg, out ePVPHeroNumber _out_ )
{
	_out_ = (ePVPHeroNumber)0;
	ushort sz = 0;
	if ( !msg.Read( out sz ) )
		return false;
	_out_ = (ePVPHeroNumber)sz;
	return true;
}
public static void Write( Nettention.Proud.Message msg, ePVPHeroNumber _in_ )
{
	ushort sz = (ushort)_in_;
	msg.Write( sz );
}
///////////////////////////////////////////////////////////////////////
public static bool Read( Nettention.Proud.Message msg, out eRoomMode _out_ )
{
	_out_ = eRoomMode.ROOM_MODE_NONE;
	ushort sz = 0;
	if ( !msg.Read( out sz ) )
		return false;
	_out_ = (eRoomMode)sz;
	return true;
}
public static void Write( Nettention.Proud.Message msg, eRoomMode _in_ )
{
	ushort sz = (ushort)_in_;
	msg.Write( sz );
}
///////////////////////////////////////////////////////////////////////
}

///////////////////////////////////////////////////////////////////////
