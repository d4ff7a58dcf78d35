using System;
using System.Collections.Generic;
using System.Threading;

namespace Client
{
    /// <summary>
    /// Sends the client's commands to the connected server. The server's root is
    /// http://&lt;host&gt;:&lt;port&gt;/ and the commands of the connected process and API go under
    /// http://&lt;host&gt;:&lt;port&gt;/&lt;PID&gt;/&lt;API&gt;. A failure the server reports is a plain
    /// text reply that starts with "Error".
    /// </summary>
    public class ServerComms
    {
        private static ServerComms instance;
        private CommandSystem commandSystem = new CommandSystem();

        public static ServerComms Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ServerComms();
                }
                return instance;
            }
        }

        /// <summary>
        /// The message shown when the server reports a frame without draw calls.
        /// </summary>
        public string AppBackgroundedErrorMessage
        {
            get
            {
                return "The captured frame has no draw calls. The application may be minimized or in the background:"
                    + " bring it to the foreground and pause again.";
            }
        }

        /// <summary>
        /// Gets the server's root URL, ending with "/".
        /// </summary>
        public string GetCommsPrefix()
        {
            return "http://" + ConnectionManager.Instance.ServerAddress + "/";
        }

        /// <summary>
        /// Gets the URL of the connected process and API, with no "/" at the end.
        /// </summary>
        public string GetCommsAPIPrefix()
        {
            ProcessInfo processInfo = ConnectionManager.Instance.ProcessInfo;
            return GetCommsPrefix() + processInfo.PID.ToString() + "/" + processInfo.API;
        }

        /// <summary>
        /// Sends a command: a SYNCH command is answered when this returns, an ASYNCH one calls its
        /// CompletionCallback later. A command to be cached is answered from the cache when it can.
        /// A failure to reach the server marks the client disconnected, unless the command comes
        /// from a DataManager, which does that itself. Each request sent is listed, with the times it
        /// gets, in CommsPerformanceSystem.
        /// </summary>
        /// <returns>True if the command succeeded (or was started); else cmd.ErrorString says why.</returns>
        public bool ProcessCommand(ServerCommand cmd, bool isFromDataManager = false)
        {
            if (ConnectionManager.Instance.ServerAddress == null || (cmd.AddCommsPrefix && ConnectionManager.Instance.ProcessInfo == null))
            {
                cmd.ErrorString = "Not connected to a server.\n";
                cmd.Result = false;
                return false;
            }

            cmd.ServerName = GetCommsPrefix();
            cmd.CommsAPIPrefix = cmd.AddCommsPrefix ? GetCommsAPIPrefix() : null;

            if (CacheManager.Instance.IsCached(cmd))
            {
                cmd.Result = true;
                return true;
            }

            CommsPerformanceSystem.Instance.ExtractTimingInformation(cmd);
            if (cmd.CommandType == ServerCommand.CommType.ASYNCH)
            {
                return commandSystem.Start(cmd);
            }

            if (!cmd.MakeSyncWebRequest() && string.IsNullOrEmpty(cmd.ErrorString))
            {
                cmd.ErrorString = "The request " + cmd.GetFullCommandString() + " failed.\n";
            }

            if (cmd.WebServerException && !isFromDataManager
                && MainForm.Instance.GetThreadHashCode() == Thread.CurrentThread.GetHashCode())
            {
                MainForm.Instance.OnServerDied(cmd.FullErrorString);
            }
            return cmd.Result;
        }

        /// <summary>
        /// Cancels the ASYNCH commands still running.
        /// </summary>
        public void CancelAsync()
        {
            commandSystem.CancelAsync();
        }

        /// <summary>
        /// Checks a reply for an error: a text starting with "Error", or a gdts_dbg_response
        /// element.
        /// </summary>
        /// <returns>True if the reply is an error; errorMessage then holds it.</returns>
        public bool CheckForError(string reply, ref string errorMessage)
        {
            if (reply == null)
            {
                errorMessage = "Error: no reply from the server.";
                return true;
            }

            if (reply.StartsWith("Error", StringComparison.OrdinalIgnoreCase))
            {
                errorMessage = reply;
                return true;
            }

            int start = reply.IndexOf("<gdts_dbg_response>", StringComparison.Ordinal);
            if (start >= 0)
            {
                start += "<gdts_dbg_response>".Length;
                int end = reply.IndexOf("</gdts_dbg_response>", start, StringComparison.Ordinal);
                errorMessage = end >= 0 ? reply.Substring(start, end - start) : reply.Substring(start);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sets the server's breakpoint: the frame is drawn up to that draw call.
        /// </summary>
        /// <param name="result">The error, if this returns false.</param>
        public bool SendBreakpoint(out string result, int drawCall, ServerCommand.CommType commType)
        {
            result = string.Empty;
            StringCommand cmd = new StringCommand("/FD/BreakPoint=" + drawCall.ToString(), commType, "Frame Debugger");
            if (!ProcessCommand(cmd))
            {
                result = cmd.ErrorString;
                return false;
            }
            return commType == ServerCommand.CommType.ASYNCH || !CheckForError(cmd.ReturnString, ref result);
        }

        public bool SendSliderBreakpoint(out string result, int drawCall, ServerCommand.CommType commType)
        {
            return SendBreakpoint(out result, drawCall, commType);
        }

        /// <summary>
        /// Removes the breakpoint, so the whole frame is drawn.
        /// </summary>
        public void RemoveBPs()
        {
            string result;
            SendBreakpoint(out result, -1, ServerCommand.CommType.SYNCH);
        }

        /// <summary>
        /// Forgets everything read from the previous frame.
        /// </summary>
        public void FrameChangeReset()
        {
            DrawCallList.Instance.FrameChangeReset();
            DrawCallCacheReset();
        }

        public bool Stats(out string errorMessage, ref Stats stats)
        {
            StringCommand cmd = new StringCommand("/FD/Stats.xml", ServerCommand.CommType.SYNCH, "Frame Debugger");
            if (!ProcessCommand(cmd))
            {
                errorMessage = cmd.ErrorString;
                return false;
            }
            return XMLConverter.ConvertStats(cmd.ReturnString, out errorMessage, ref stats);
        }

        public bool GetFrameDebuggerFeatures(out string errorMessage, out List<ServerFeature> features)
        {
            features = new List<ServerFeature>();
            StringCommand cmd = new StringCommand("/CommandTree.xml", ServerCommand.CommType.SYNCH, "Frame Debugger");
            if (!ProcessCommand(cmd))
            {
                errorMessage = cmd.ErrorString;
                return false;
            }
            return XMLConverter.ConvertCommandTreeToServerFeaures(cmd.ReturnString, out errorMessage, ref features);
        }

        /// <summary>
        /// Forgets the cached replies of the draw calls.
        /// </summary>
        public void DrawCallCacheReset()
        {
            CacheManager.Instance.Clear();
        }

        /// <summary>
        /// Sends a command to the server's frame profiler and gets its reply, which may be an
        /// "Error" text for the caller to check.
        /// </summary>
        public bool SendProfilerCommand(string command, out string result, out string errorMessage)
        {
            StringCommand cmd = new StringCommand("/FP/" + command, ServerCommand.CommType.SYNCH, "Frame Profiler");
            cmd.TimeOut = GlobalSettings.Instance.GetIntData("ProfileTimeout");
            bool success = ProcessCommand(cmd);
            result = success ? cmd.ReturnString : string.Empty;
            errorMessage = success ? string.Empty : cmd.ErrorString;
            return success;
        }

        public bool SendProfilerCommand(string command, out byte[] result, out string errorMessage)
        {
            BinaryCommand cmd = new BinaryCommand("/FP/" + command, ServerCommand.CommType.SYNCH, "Frame Profiler");
            cmd.TimeOut = GlobalSettings.Instance.GetIntData("ProfileTimeout");
            bool success = ProcessCommand(cmd);
            result = success ? cmd.DataBlob : new byte[0];
            errorMessage = success ? string.Empty : cmd.ErrorString;
            return success;
        }
    }
}
