/*
 * States of a Socket.IO transport: connecting, opening, open, closed and paused.
 */
namespace BestHTTP.SocketIO.Transports
{
    public enum TransportStates
    {
        Connecting = 0,
        Opening = 1,
        Open = 2,
        Closed = 3,
        Paused = 4,
    }
}
