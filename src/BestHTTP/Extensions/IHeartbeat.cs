/*
 * Interface for objects that are given a TimeSpan difference through OnHeartbeatUpdate.
 */
using System;

namespace BestHTTP.Extensions
{
    public interface IHeartbeat
    {
        void OnHeartbeatUpdate(TimeSpan dif);
    }
}
