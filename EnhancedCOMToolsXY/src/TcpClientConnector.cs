/*
 * Checks reachability in two ways: CheckedIsHostAlive opens a TCP connection to a named host and
 * port, and CheckedIsHostAlive1 asks wininet whether the machine has any connection.
 */
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;

namespace EnhancedCOMToolsXY
{
    public class TcpClientConnector: ITcpClientConnector
    {
        /// <summary>
        /// Resolves the host through DNS and uses only its first IPv4 address. It returns true if a
        /// TCP connect succeeds, closing the connection at once. A host with no IPv4 address or a
        /// failed connect returns false, but a DNS lookup failure is not caught and reaches the
        /// caller.
        /// </summary>
        public bool CheckedIsHostAlive(string hostName, int port)
        {
            var isOK = false;
            var ipHost = Dns.GetHostAddresses(hostName).FirstOrDefault(k => k.AddressFamily == AddressFamily.InterNetwork);
            if (ipHost != null)
            {
                try
                {
                    using (var tcp = new TcpClient())
                    {
                        tcp.Connect(ipHost, port);
                        isOK = true;
                    }
                }
                catch
                {
                    isOK = false;
                }
            }
            else
            {
                isOK = false;
            }
            return isOK;
        }
        /// <summary>
        /// Native wininet call that reports whether the machine has a connection; the connection
        /// flags returned through the out parameter are ignored here.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("wininet.dll")]
        private extern static bool InternetGetConnectedState(out int connectionDescription, int reservedValue);

        public bool CheckedIsHostAlive1()
        {
            return IsConnected();
        }

        private bool IsConnected()
        {
            int connectionDescription = 0;
            //判断网络是否连接
            bool isConnected = InternetGetConnectedState(out connectionDescription, 0);
            return isConnected;
        }
    }
}
