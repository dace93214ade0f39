/*
 * Interface for a JSON codec used by Socket.IO that turns a JSON string into a list of objects and
 * back.
 */
using System.Collections.Generic;

namespace BestHTTP.SocketIO.JsonEncoders
{
    public interface IJsonEncoder
    {
        List<object> Decode(string json);
        string Encode(List<object> obj);
    }
}
