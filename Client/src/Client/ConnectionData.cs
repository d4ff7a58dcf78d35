using System;
using System.Net;
using System.Net.Sockets;

namespace Client
{
    /// <summary>
    /// The settings of a connection as the connection dialog takes them; the last ones used are
    /// kept in the global settings.
    /// </summary>
    [Serializable]
    public class ConnectionData
    {
        public enum SessionType
        {
            local,
            remote
        }

        public enum Bitness
        {
            Win32,
            Win64
        }

        public string serverHost = string.Empty;
        public string port = "8080";
        public string appName = string.Empty;
        public string appArgs = string.Empty;
        public string workingDir = string.Empty;
        public string serverArgs = string.Empty;
        public SessionType sessionType = SessionType.local;
        public Bitness bitness = Bitness.Win64;

        /// <summary>
        /// "address:port" of a remote server, set by Resolve.
        /// </summary>
        public string remoteAddress = string.Empty;

        public void SetData(string serverHost, string port, string appName, string appArgs, string workingDir,
                            Bitness bitness, string serverArgs, SessionType sessionType)
        {
            this.serverHost = serverHost;
            this.port = port;
            this.appName = appName;
            this.appArgs = appArgs;
            this.workingDir = workingDir;
            this.bitness = bitness;
            this.serverArgs = serverArgs;
            this.sessionType = sessionType;
        }

        /// <summary>
        /// Looks up the remote server's host name, and keeps its IPv4 address with the port to
        /// connect to.
        /// </summary>
        /// <returns>False if the host name was not found; the name is then used as typed.</returns>
        public bool Resolve(int port)
        {
            string address = serverHost;
            bool found = true;
            try
            {
                IPAddress ipv4 = Array.Find(Dns.GetHostAddresses(serverHost), a => a.AddressFamily == AddressFamily.InterNetwork);
                if (ipv4 != null)
                {
                    address = ipv4.ToString();
                }
            }
            catch (Exception)
            {
                found = false;
            }
            remoteAddress = address + ":" + port.ToString();
            return found;
        }
    }
}
