// Stand-in for the BestHTTP plug-in: the Socket.IO types its callbacks name; the game opens no Socket.IO connection.
namespace BestHTTP.SocketIO
{
	/// <summary>One namespace of a Socket.IO connection.</summary>
	public class Socket
	{
	}

	/// <summary>One Socket.IO message.</summary>
	public class Packet
	{
	}
}
