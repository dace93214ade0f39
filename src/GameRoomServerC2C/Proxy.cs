// include Nettention Proud NetClient library
using Nettention.Proud;

namespace GameRoomServerC2C
{
internal class Proxy : Nettention.Proud.RmiProxy
{
	private const string RmiName_Test1 = "Test1";
	private const string RmiName_SyncFrameData = "SyncFrameData";
	private const string RmiName_RpcP2P = "RpcP2P";
	private const string RmiName_First = "Test1";

	public Proxy()
	{
	}
	/// <summary>
	/// Builds the call message by writing RmiID 5001 first and then the marshaled string, so the
	/// receiver must read them in that order; the bool from RmiSend is returned unchanged.
	/// </summary>
	public bool Test1(HostID remote, RmiContext rmiContext, string msg)
	{
		Message __msg = new Message();
		// The packet mode is copied from core on every call, so each message follows the mode the
		// core reports at send time.
		__msg.SimplePacketMode = this.core.IsSimplePacketMode();
		RmiID __msgid = (RmiID)5001;
		__msg.Write(__msgid);
		Nettention.Proud.Marshaler.Write( __msg, msg );

		// Wrapping the single host in a one-element array lets this overload share the multi-host
		// RmiSend path.
		HostID[] __remotes = new HostID[1];
		__remotes[0] = remote;
		return this.RmiSend(__remotes, rmiContext, __msg, RmiName_Test1, __msgid);
	}

	/// <summary>
	/// Sends the same message layout to every host in remotes in one RmiSend call.
	/// </summary>
	public bool Test1(HostID[] remotes, RmiContext rmiContext, string msg)
	{
		Message __msg = new Message();
		__msg.SimplePacketMode = this.core.IsSimplePacketMode();
		RmiID __msgid = (RmiID)5001;
		__msg.Write(__msgid);
		Nettention.Proud.Marshaler.Write( __msg, msg );

		return this.RmiSend(remotes, rmiContext, __msg, RmiName_Test1, __msgid);
	}
	/// <summary>
	/// Same layout as Test1, but with id 5002 and a ByteArray payload.
	/// </summary>
	public bool SyncFrameData(HostID remote, RmiContext rmiContext, ByteArray frame_data)
	{
		Message __msg = new Message();
		__msg.SimplePacketMode = this.core.IsSimplePacketMode();
		RmiID __msgid = (RmiID)5002;
		__msg.Write(__msgid);
		Nettention.Proud.Marshaler.Write( __msg, frame_data );

		HostID[] __remotes = new HostID[1];
		__remotes[0] = remote;
		return this.RmiSend(__remotes, rmiContext, __msg, RmiName_SyncFrameData, __msgid);
	}

	public bool SyncFrameData(HostID[] remotes, RmiContext rmiContext, ByteArray frame_data)
	{
		Message __msg = new Message();
		__msg.SimplePacketMode = this.core.IsSimplePacketMode();
		RmiID __msgid = (RmiID)5002;
		__msg.Write(__msgid);
		Nettention.Proud.Marshaler.Write( __msg, frame_data );

		return this.RmiSend(remotes, rmiContext, __msg, RmiName_SyncFrameData, __msgid);
	}
	/// <summary>
	/// Same layout again with id 5003, so the leading id is all that tells the three calls apart.
	/// </summary>
	public bool RpcP2P(HostID remote, RmiContext rmiContext, ByteArray rpc_data)
	{
		Message __msg = new Message();
		__msg.SimplePacketMode = this.core.IsSimplePacketMode();
		RmiID __msgid = (RmiID)5003;
		__msg.Write(__msgid);
		Nettention.Proud.Marshaler.Write( __msg, rpc_data );

		HostID[] __remotes = new HostID[1];
		__remotes[0] = remote;
		return this.RmiSend(__remotes, rmiContext, __msg, RmiName_RpcP2P, __msgid);
	}

	public bool RpcP2P(HostID[] remotes, RmiContext rmiContext, ByteArray rpc_data)
	{
		Message __msg = new Message();
		__msg.SimplePacketMode = this.core.IsSimplePacketMode();
		RmiID __msgid = (RmiID)5003;
		__msg.Write(__msgid);
		Nettention.Proud.Marshaler.Write( __msg, rpc_data );

		return this.RmiSend(remotes, rmiContext, __msg, RmiName_RpcP2P, __msgid);
	}

	/// <summary>
	/// Hands back the shared Common.RmiIDList instead of building a list from the ids used here.
	/// </summary>
	public override RmiID[] GetRmiIDList()
	{
		return Common.RmiIDList;
	}
}
}
