/*
 * Callback signatures for Socket.IO events and acknowledgements; both take the socket, the packet
 * and a params array of arguments.
 */
namespace BestHTTP.SocketIO.Events
{
    public delegate void SocketIOAckCallback(Socket socket, Packet packet, params object[] args);
    public delegate void SocketIOCallback(Socket socket, Packet packet, params object[] args);
}
