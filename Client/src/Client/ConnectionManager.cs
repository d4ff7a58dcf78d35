using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace Client
{
    /// <summary>
    /// Connects the client to a server. A local session starts the server program that the
    /// ServerPath setting names, passing it the LocalServerPort setting and the server arguments,
    /// and connects to it on this machine; a remote session connects to the host and port typed
    /// in the connection dialog. The server's process list gives the process and API to debug.
    /// </summary>
    public class ConnectionManager
    {
        private static ConnectionManager instance;
        private Process serverProcess;

        /// <summary>
        /// The settings used by the next Connect.
        /// </summary>
        public ConnectionData connectionData;

        private ConnectionManager()
        {
            connectionData = GetRecentConnection();
        }

        public static ConnectionManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ConnectionManager();
                }
                return instance;
            }
        }

        /// <summary>
        /// The connected process and API; null before the first connection.
        /// </summary>
        public ProcessInfo ProcessInfo { get; private set; }

        public bool Connected { get; private set; }

        /// <summary>
        /// True while Connect runs.
        /// </summary>
        public bool Connecting { get; private set; }

        /// <summary>
        /// "host:port" of the server of the current or last session.
        /// </summary>
        public string ServerAddress { get; private set; }

        /// <summary>
        /// The path of the connected application.
        /// </summary>
        public string CurrentApplication
        {
            get { return ProcessInfo != null ? ProcessInfo.Path : connectionData.appName; }
        }

        /// <summary>
        /// The settings of the last connection, kept in the global settings.
        /// </summary>
        public ConnectionData GetRecentConnection()
        {
            object recent = null;
            string reason = string.Empty;
            GlobalSettings.Instance.GetAnyData("RecentConnection", ref recent, ref reason);
            return (ConnectionData)recent;
        }

        /// <summary>
        /// Connects with connectionData: on success the client is connected to the process and
        /// API that the server offers, its time control state is read and the windows are told;
        /// otherwise the error is reported.
        /// </summary>
        public void Connect()
        {
            Connecting = true;
            string errorMessage;
            ProcessInfo processInfo;
            if (ReadProcessList(out processInfo, out errorMessage))
            {
                ProcessInfo = processInfo;
                Connected = true;
                ServerStack.Instance.Clear();
                TimeControlManager.Instance.GetSpeedFromServer();
                MainForm.Instance.GPS2OnConnect(true);
            }
            else
            {
                MainForm.Instance.ReportError(errorMessage,
                    connectionData.sessionType == ConnectionData.SessionType.local ? "StartLocal.html" : "connection3.html");
            }
            Connecting = false;
        }

        /// <summary>
        /// Ends the session: the application is let play again and the server is shut down,
        /// unless the server has died.
        /// </summary>
        public void Disconnect(bool serverDied = false)
        {
            if (!Connected)
            {
                return;
            }

            ServerComms.Instance.CancelAsync();
            if (!serverDied)
            {
                if (TimeControlManager.Instance.Paused)
                {
                    TimeControlManager.Instance.Play(true);
                }
                Connected = false;
                StringCommand shutdown = new StringCommand(ServerComms.Instance.GetCommsPrefix() + "Shutdown", ServerCommand.CommType.SYNCH, "Connection");
                shutdown.AddCommsPrefix = false;
                ServerComms.Instance.ProcessCommand(shutdown);
            }
            Connected = false;
            serverProcess = null;
            TimeControlManager.Instance.Disable();
            MainForm.Instance.GPS2OnConnect(false);
        }

        /// <summary>
        /// Brings the connected application's window in front, when it runs on this machine.
        /// </summary>
        public void BringApplicationToForeground()
        {
            if (ProcessInfo == null || connectionData.sessionType != ConnectionData.SessionType.local)
            {
                return;
            }
            try
            {
                IntPtr window = Process.GetProcessById((int)ProcessInfo.PID).MainWindowHandle;
                if (window != IntPtr.Zero)
                {
                    SetForegroundWindow(window);
                }
            }
            catch (ArgumentException)
            {
                // the application has exited
            }
        }

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// Starts the local server if the session is local, reads the server's process list and
        /// selects the first API the server is attached to (else the first one offered).
        /// </summary>
        private bool ReadProcessList(out ProcessInfo processInfo, out string errorMessage)
        {
            processInfo = null;
            int timeout = GlobalSettings.Instance.GetIntData("ConnectionTimeout");
            if (connectionData.sessionType == ConnectionData.SessionType.local)
            {
                ServerAddress = "127.0.0.1:" + GlobalSettings.Instance.GetIntData("LocalServerPort").ToString();
                if (!StartServer(out errorMessage))
                {
                    return false;
                }
            }
            else
            {
                ServerAddress = connectionData.remoteAddress;
            }

            // A server that was just started may not listen yet: ask again until the timeout.
            DateTime deadline = DateTime.Now.AddMilliseconds(timeout);
            StringCommand processList;
            while (true)
            {
                processList = new StringCommand(ServerComms.Instance.GetCommsPrefix() + "Process.xml", ServerCommand.CommType.SYNCH, "Connection");
                processList.AddCommsPrefix = false;
                processList.TimeOut = timeout;
                if (ServerComms.Instance.ProcessCommand(processList))
                {
                    break;
                }
                if (serverProcess == null || serverProcess.HasExited || DateTime.Now > deadline)
                {
                    errorMessage = "Could not connect to the server at " + ServerAddress + ": " + processList.ErrorString;
                    return false;
                }
                Thread.Sleep(200);
            }

            processInfo = new ProcessInfo();
            if (!processInfo.FromXML(processList.ReturnString, out errorMessage))
            {
                return false;
            }
            if (processInfo.AvailableAPIs.Count == 0)
            {
                errorMessage = "The server offers no graphics API to connect to.";
                return false;
            }
            processInfo.SelectedAPI = processInfo.AvailableAPIs.Find(api => api.Attached) ?? processInfo.AvailableAPIs[0];
            return true;
        }

        private bool StartServer(out string errorMessage)
        {
            errorMessage = string.Empty;
            string serverPath = string.Empty;
            GlobalSettings.Instance.GetStringData("ServerPath", ref serverPath, ref errorMessage);
            try
            {
                ProcessStartInfo startInfo = new ProcessStartInfo(serverPath,
                    (GlobalSettings.Instance.GetIntData("LocalServerPort").ToString() + " " + connectionData.serverArgs).Trim());
                startInfo.UseShellExecute = false;
                startInfo.WorkingDirectory = Path.GetDirectoryName(serverPath);
                serverProcess = Process.Start(startInfo);
            }
            catch (Exception e)
            {
                errorMessage = "Could not start the server '" + serverPath + "': " + Util.ExtractMessage(e);
                return false;
            }
            return true;
        }
    }
}
