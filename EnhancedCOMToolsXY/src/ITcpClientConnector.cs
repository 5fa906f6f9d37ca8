/*
 * COM interface with a fixed GUID for the two reachability checks in TcpClientConnector: a TCP
 * connect test to a host and port, and a parameterless connection-state query.
 */
using System;
using System.Net.Sockets;
using System.Runtime.InteropServices;

namespace EnhancedCOMToolsXY
{
    [Guid("5C864EA5-1E00-4E26-8BA5-E93E34ED2CA5")]
    public interface ITcpClientConnector
    {
        bool CheckedIsHostAlive(string hostName, int point);
        bool CheckedIsHostAlive1();
    }
}
