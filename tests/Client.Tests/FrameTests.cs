using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using StandIn;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;
using static Client.Tests.TestHelpers;

namespace Client.Tests
{
    /// <summary>
    /// The program's frame: the main window, connecting, time control, the server log and the
    /// plumbing under them, run against the stand-in server.
    /// </summary>
    public class FrameTests : IDisposable
    {
        private MainForm mainForm;
        /// <summary>
        /// Holds one entry per message box that WithDialogs closed, taken from the main form's
        /// status bar, plus a "still open" entry each time ConnectThroughDialog cancels a refused
        /// dialog.
        /// </summary>
        private readonly List<string> messages = new List<string>();
        /// <summary>
        /// Stays null until StartServer runs, so Dispose uses ?. for tests that only launch a local
        /// server or never connect.
        /// </summary>
        private StandInServer server;

        public FrameTests() => UiThread.Run(() =>
        {
            // Keep the tests' settings out of the user's folders.
            string folder = Path.Combine(Path.GetTempPath(), "FrameTests");
            // The XDG base-directory variables point settings and data files into the temp folder
            // before anything in the test writes them.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(folder, "config"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(folder, "data"));
            // ConnectionManager, GlobalSettings and ServerComms are singletons that outlive each
            // test instance, so the baseline is set again here. The baseline is Freeze mode, no
            // pause delay, no autocapture and no capture on pause; the time-control test then
            // changes these one at a time.
            GlobalSettings.Instance.SetIntData("TimeOverrideMode", (int)GlobalSettings.TimeSpoofingTechnique.Freeze);
            GlobalSettings.Instance.SetIntData("PauseDelay", 0);
            GlobalSettings.Instance.SetAnyData("AutocaptureEnabled", false);
            GlobalSettings.Instance.CaptureOnPause = false;
            mainForm = new MainForm();
            mainForm.Show();
        });

        /// <summary>
        /// Runs on the UI thread like the tests themselves. It disconnects before the form closes
        /// and before the in-process server stops, so the disconnect still finds a running server
        /// when there is one.
        /// </summary>
        public void Dispose() => UiThread.Run(() =>
        {
            ConnectionManager.Instance.Disconnect();
            mainForm.Close();
            server?.Stop();
        });

        [Fact]
        public void MainWindowStartsDisconnected() => UiThread.Run(() =>
        {
            Assert.True(mainForm.Visible);
            // The expected texts keep their & mnemonic markers, because those are part of
            // ToolStripItem.Text.
            Assert.Equal(new[] { "&File", "&Connection", "&Time", "&Viewers", "&Window" }, mainForm.MainMenuStrip.Items.Cast<ToolStripItem>().Select(i => i.Text));
            Assert.True(Button("Connect...").Enabled);
            Assert.False(Button("Play").Enabled || Button("Pause").Enabled || Button("Disconnect").Enabled);
            Assert.Contains("Disconnected", StatusText());
            // Each item of the tool strip is on it, clear of the others.
            ToolStripItem[] items = Button("Connect...").Owner.Items.Cast<ToolStripItem>().ToArray();
            // An item's bounds always intersect themselves, so a count of exactly 1 means no other
            // item overlaps it. Main placement rules out the overflow menu, and the
            // client-rectangle check rules out items cut off at the edge.
            Assert.All(items, i => Assert.True(i.Placement == ToolStripItemPlacement.Main && i.Owner.ClientRectangle.Contains(i.Bounds) && items.Count(o => o.Bounds.IntersectsWith(i.Bounds)) == 1, i.Text));
        });

        [Fact]
        public void ConnectLocalStartsTheServerAndRemoteUsesTheTypedHost() => UiThread.Run(() =>
        {
            int port = FreePort();
            // ServerPath is the executable a local session launches, and LocalServerPort is the
            // port it is told to use. The local dialog's host and port fields are therefore left
            // empty.
            GlobalSettings.Instance.SetStringData("ServerPath", typeof(StandInServer).Assembly.Location);
            GlobalSettings.Instance.SetIntData("LocalServerPort", port);
            ConnectThroughDialog(local: true, host: string.Empty, port: string.Empty, app: "game.exe");
            Assert.True(ConnectionManager.Instance.Connected);
            Assert.Equal("http://127.0.0.1:" + port + "/", ServerComms.Instance.GetCommsPrefix());
            Assert.Equal("http://127.0.0.1:" + port + "/" + ConnectionManager.Instance.ProcessInfo.PID + "/DX11", ServerComms.Instance.GetCommsAPIPrefix());
            Assert.Contains("StandInGame.exe (DX11)", StatusText());

            Assert.True(Button("Disconnect").Enabled);
            // The pid of the first launched server is kept so the reconnect below can prove that a
            // different process answered.
            uint pid = ConnectionManager.Instance.ProcessInfo.PID;
            Button("Disconnect").PerformClick();
            Assert.False(ConnectionManager.Instance.Connected);
            // Connecting again at once reaches the new server, not the one that is stopping.
            ConnectionManager.Instance.Connect();
            Assert.NotEqual(pid, ConnectionManager.Instance.ProcessInfo.PID);
            Button("Disconnect").PerformClick();

            StartServer("DX12");
            ConnectThroughDialog(local: false, host: "LOCALHOST", port: server.Port.ToString(), app: string.Empty);
            Assert.Contains("StandInGame.exe (DX12)", StatusText());
        });

        [Fact]
        public void ConnectRefusesAnEmptyApplicationOrHost() => UiThread.Run(() =>
        {
            ConnectThroughDialog(local: true, host: string.Empty, port: "8080", app: string.Empty);
            ConnectThroughDialog(local: false, host: string.Empty, port: "8080", app: "game.exe");
            // After each refusal, the message box closes first and the connection dialog stays
            // open. On the next tick it is visited again with its Tag already set, so it is
            // recorded as "still open" and cancelled. The second dialog is new and has a null Tag,
            // so it is filled normally even though messages is no longer empty. This yields the
            // four entries in order.
            Assert.Equal(new[] { "\"Application to debug:\" name is not specified", "still open", "\"Server Host:\" is not specified", "still open" }, messages);
            Assert.False(ConnectionManager.Instance.Connected);
        });

        [Fact]
        public void TimeControlDrivesTheServerAndTheButtons() => UiThread.Run(() =>
        {
            Connect();
            // ServerSpeed makes a synchronous request, so the value is what the server holds now,
            // not the client's own state.
            Assert.Equal(1, ServerSpeed());
            Assert.False(Button("Play").Enabled);

            WithDialogs(() => Button("Pause").PerformClick());
            Assert.Equal(0, ServerSpeed());
            // While paused, only Play is offered; Faster stays disabled until time runs again.
            Assert.True(Button("Play").Enabled && !Button("Pause").Enabled && !Button("Faster").Enabled);

            Button("Play").PerformClick();
            // After Play and each speed change, the server is polled until the new speed arrives
            // rather than read once.
            WaitFor(() => ServerSpeed() == 1);
            Button("Faster").PerformClick();
            WaitFor(() => ServerSpeed() == 2);
            Button("Slower").PerformClick();
            WaitFor(() => ServerSpeed() == 1);
            Assert.True(Button("Pause").Enabled && !Button("Play").Enabled);

            // Capture on pause: Play releases the capture, then the speed goes to time control.
            GlobalSettings.Instance.CaptureOnPause = true;
            WithDialogs(() => Button("Pause").PerformClick());
            Assert.True(server.Game.PausedWithFrameCapture);
            Button("Play").PerformClick();
            WaitFor(() => !server.Game.Paused);
            Button("Faster").PerformClick();
            WaitFor(() => ServerSpeed() == 2);
            GlobalSettings.Instance.CaptureOnPause = false;

            // Autocapture: Play lets the frames pass, then the client pauses by itself.
            GlobalSettings.Instance.SetAnyData("AutocaptureEnabled", true);
            WithDialogs(() => Button("Pause").PerformClick());
            // The frame counter before Play sets the lower bound. After the client pauses by
            // itself, the game must have moved on by at least AutocaptureFramesToSkip frames.
            long frame = server.Game.Frame;
            WithDialogs(() =>
            {
                Button("Play").PerformClick();
                // While the autocapture frames run, Pause is disabled because the client will
                // pause on its own.
                Assert.False(Button("Pause").Enabled);
                WaitFor(() => TimeControlManager.Instance.Paused);
            });
            Assert.Equal(0, ServerSpeed());
            Assert.True(server.Game.Frame >= frame + GlobalSettings.Instance.GetIntData("AutocaptureFramesToSkip"));
            Assert.True(Button("Play").Enabled);
        });

        [Fact]
        public void ServerLogOpensRefreshesSavesAndLoads() => UiThread.Run(() =>
        {
            Connect();
            // The last top-level menu is "&Window", according to the menu list checked in
            // MainWindowStartsDisconnected, and its first entry opens the server log.
            mainForm.MainMenuStrip.Items.Cast<ToolStripMenuItem>().Last().DropDownItems[0].PerformClick();
            ServerLogForm log = Documents().Single();
            Assert.Contains("Listening on", LogText(log));

            server.Log("Warning", "refreshed");
            log.RefreshButton.PerformClick();
            Assert.Contains("Warning: refreshed", LogText(log));

            string file = Path.Combine(Path.GetTempPath(), "FrameTests.txt");
            string error;
            // The saved text is loaded back as a second document. That copy is named after the
            // file, and its Refresh button is disabled because it has no server behind it.
            Assert.True(log.SaveData(file, out error));
            mainForm.LoadFile(file);
            ServerLogForm loaded = Documents().Single(f => f != log);
            Assert.Equal(LogText(log), LogText(loaded));
            Assert.Equal("Server Log (FrameTests.txt)", loaded.TabText);
            Assert.False(loaded.RefreshButton.Enabled);
        });

        [Fact]
        public void AFailedRequestDisconnectsOnceAndDisconnectShutsTheServerDown() => UiThread.Run(() =>
        {
            Connect();
            // With the server stopped, the next synchronous request fails and the client treats
            // the connection as lost.
            server.Stop();
            WithDialogs(() =>
            {
                Assert.False(ServerComms.Instance.ProcessCommand(new StringCommand("/TC/Settings.xml", ServerCommand.CommType.SYNCH, "Test")));
                // This second request is made after the disconnect. Assert.Single below shows that
                // it adds no further message box.
                ServerComms.Instance.ProcessCommand(new StringCommand("/TC/Settings.xml", ServerCommand.CommType.SYNCH, "Test"));
            });
            Assert.False(ConnectionManager.Instance.Connected);
            Assert.Single(messages);
            // "Test" is the third argument given to the StringCommand, which the message names as
            // the window.
            Assert.StartsWith("The connection to the server was lost.\nWindow: Test ", messages[0]);
            Assert.True(Button("Connect...").Enabled);

            // So does a request of a command list, whose callback reads it as an error: Pause with capture.
            Connect();
            server.Stop();
            GlobalSettings.Instance.CaptureOnPause = true;
            // Pause with capture sends a command list, and its callback sees the failed download
            // as an error. The message then quotes the failing URL rather than a window name.
            WithDialogs(() => Button("Pause").PerformClick());
            GlobalSettings.Instance.CaptureOnPause = false;
            Assert.False(ConnectionManager.Instance.Connected);
            Assert.StartsWith("The connection to the server was lost.\nError: http://", messages[1]);

            Connect();
            Button("Disconnect").PerformClick();
            Assert.False(ConnectionManager.Instance.Connected);
            WaitFor(() => !CanConnect(server.Port));
        });

        [Fact]
        public void CheckForErrorFindsErrorRepliesOnly() => UiThread.Run(() =>
        {
            string error = string.Empty;
            // An ordinary XML reply is not an error. Text beginning "Error:" is returned whole,
            // and the content of a gdts_dbg_response element is returned on its own.
            Assert.False(ServerComms.Instance.CheckForError("<Stats><BreakPoint>3</BreakPoint></Stats>", ref error));
            Assert.True(ServerComms.Instance.CheckForError("Error: no frame", ref error));
            Assert.Equal("Error: no frame", error);
            Assert.True(ServerComms.Instance.CheckForError("<x><gdts_dbg_response>bad shader</gdts_dbg_response></x>", ref error));
            Assert.Equal("bad shader", error);
        });

        [Fact]
        public void CommandListSendsInOrderThenCallsDoneOnce() => UiThread.Run(() =>
        {
            Connect();
            List<string> replies = new List<string>();
            int done = 0;
            ProgressDelegate record = state =>
            {
                if (state.status == DownloadState.STATUS.finished)
                {
                    // The lock guards replies against callbacks adding to it while the test thread
                    // may be reading it.
                    lock (replies) replies.Add(state.GetDownloadedString());
                }
            };
            CommandList commands = new CommandList(5000);
            // The trailing slash is added here, so each request below is written without a leading
            // one.
            commands.SetPrefix(ServerComms.Instance.GetCommsAPIPrefix() + "/");
            commands.Add("TC?Speed=2", null);
            commands.Add("TC/Settings.xml", record);
            commands.Add("TC?Speed=3", null);
            commands.Add("TC/Settings.xml", record);
            // This request fails, has no callback and comes last. The assertions show it neither
            // reorders the earlier replies nor stops the done callback, which fires exactly once.
            commands.Add("NoSuchRequest", null);
            commands.Execute(state => done++);
            WaitFor(() => done > 0);
            // Each reply follows the speed sent just before it.
            Assert.Equal(2, replies.Count);
            Assert.Contains("<Speed>2</Speed>", replies[0]);
            Assert.Contains("<Speed>3</Speed>", replies[1]);
            Assert.Equal(1, done);

            // A reply without a Content-Length is read until the server closes the connection
            // (its first body byte threw).
            TcpListener plain = new TcpListener(IPAddress.Loopback, 0);
            plain.Start();
            System.Threading.Tasks.Task.Run(() =>
            {
                using (TcpClient client = plain.AcceptTcpClient())
                {
                    client.GetStream().Read(new byte[1000], 0, 1000);
                    byte[] reply = System.Text.Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nConnection: close\r\n\r\nno length");
                    client.GetStream().Write(reply, 0, reply.Length);
                }
            });
            replies.Clear();
            commands = new CommandList(5000);
            commands.SetPrefix("http://localhost:" + ((IPEndPoint)plain.LocalEndpoint).Port + "/");
            commands.Add("Log.txt", record);
            // Wrapped in WithDialogs in case the download shows a modal form; done is already 1
            // from the first list, so the wait is for 2.
            WithDialogs(() =>
            {
                commands.Execute(state => done++);
                WaitFor(() => done > 1);
            });
            plain.Stop();
            Assert.Equal(new[] { "no length" }, replies);
        });

        [Fact]
        public void GlobalSettingsPersist() => UiThread.Run(() =>
        {
            string reason = string.Empty;
            int value = 0;
            GlobalSettings.Instance.SetIntData("ConnectionDialogWidth", 640);
            ConnectionManager.Instance.GetRecentConnection().serverHost = "saved-host";
            GlobalSettings.Instance.SerializeSettings();
            // The true argument lets Activator call GlobalSettings' non-public constructor. The
            // result is a second instance that reads the serialized file rather than the
            // singleton's memory.
            GlobalSettings saved = (GlobalSettings)Activator.CreateInstance(typeof(GlobalSettings), true);
            Assert.True(saved.GetIntData("ConnectionDialogWidth", ref value, ref reason));
            Assert.Equal(640, value);
            object recent = null;
            Assert.True(saved.GetAnyData("RecentConnection", ref recent, ref reason));
            Assert.Equal("saved-host", ((ConnectionData)recent).serverHost);
        });

        [Fact]
        public void ServerStackFollowsTheLayersOfTheUrls() => UiThread.Run(() =>
        {
            ServerStack stack = ServerStack.Instance;
            string error = string.Empty;
            stack.Clear();
            // Each URL pushes its layer on top of the previous ones: /TC, then /FC, then /FP/ give
            // three layers with FrameProfiler on top.
            Assert.True(stack.SetStackFromUrl("/TC", ref error));
            Assert.True(stack.SetStackFromUrl("/FC", ref error));
            Assert.True(stack.SetStackFromUrl("/FP/", ref error));
            Assert.Equal(LayerEnum.FrameProfiler, stack.Peek());
            Assert.Equal(3, stack.Count);

            // Popping FrameCapture also drops the FrameProfiler above it, which leaves TimeControl
            // alone.
            stack.PopLayerIfFound(LayerEnum.FrameCapture);
            Assert.Equal(1, stack.Count);
            stack.PushLayerIfNotFound(LayerEnum.Logger, ref error);
            // The second push finds Logger already there and adds nothing, so the count is 2, not
            // 3.
            stack.PushLayerIfNotFound(LayerEnum.Logger, ref error);
            Assert.Equal(2, stack.Count);
            // Setting a URL whose layer is already on the stack drops the layers above it:
            // [TimeControl, Logger] becomes [TimeControl].
            Assert.True(stack.SetStackFromUrl("/TC", ref error));
            Assert.Equal(LayerEnum.TimeControl, stack.Peek());
            Assert.Equal(1, stack.Count);

            Assert.False(stack.SetStackFromUrl("/XYZ", ref error));
            Assert.Contains("/XYZ", error);
        });

        // Helpers

        private void StartServer(string api = "DX11")
        {
            // Any previous in-process server is stopped first, so server refers to only one
            // running instance. Port 0 lets the system choose a free one.
            server?.Stop();
            server = new StandInServer(0, api);
            server.Start();
        }

        /// <summary>
        /// Connects to a new stand-in server as a remote session.
        /// </summary>
        private void Connect()
        {
            StartServer();
            // RemoteSession, from TestHelpers, sets up the connection data for this server before
            // Connect uses it.
            RemoteSession(server);
            ConnectionManager.Instance.Connect();
            Assert.True(ConnectionManager.Instance.Connected);
        }

        /// <summary>
        /// Clicks Connect, fills in the connection dialog, clicks Next and then OK in the
        /// settings window. A dialog that refuses is cancelled after its message.
        /// </summary>
        private void ConnectThroughDialog(bool local, string host, string port, string app)
        {
            WithDialogs(() => Button("Connect...").PerformClick(), dialog =>
            {
                // A Tag on a revisited dialog means it was filled once and refused with a message.
                // Filling it again would repeat the refusal, so it is cancelled instead.
                if (messages.Count > 0 && dialog.Tag != null)
                {
                    messages.Add("still open");
                    Click(dialog, "m_cancelButton");
                    return;
                }
                dialog.Tag = "filled";
                ((RadioButton)Find(dialog, local ? "m_localSessionRadio" : "m_remoteSessionRadio")).Checked = true;
                Find(dialog, "m_serverHostName").Text = host;
                Find(dialog, "m_portNumber").Text = port;
                Find(dialog, "m_appName").Text = app;
                Click(dialog, "m_nextButton");
            });
        }

        /// <summary>
        /// Runs the action while a timer answers the modal forms it opens: the connection
        /// dialog through fill, the settings window with OK, a message box by noting its
        /// message (the status bar shows it) and closing it. A progress dialog closes itself.
        /// </summary>
        private void WithDialogs(Action action, Action<Form> fill = null)
        {
            // Each modal form is answered once. The connection dialog is removed again after fill
            // so a later tick can revisit it if it stays open.
            HashSet<Form> answered = new HashSet<Form>();
            // A Windows Forms timer ticks on the UI thread's message loop. The loop of any modal
            // form that the action opens keeps pumping those ticks, which is how forms opened from
            // inside the action get answered.
            using (Timer timer = new Timer { Interval = 50 })
            {
                timer.Tick += delegate
                {
                    // The last visible modal form in OpenForms is taken as the one on top.
                    Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f.Modal);
                    // ProgressDialog is skipped because it closes itself.
                    if (top == null || answered.Contains(top) || top is ProgressDialog)
                    {
                        return;
                    }
                    answered.Add(top);
                    if (top is ConnectionDialog)
                    {
                        fill(top);
                        answered.Remove(top);
                    }
                    else if (top is GlobalSettingsWindow)
                    {
                        // BeginInvoke defers the click until after the tick handler returns. Any
                        // form that the click opens then runs its modal loop outside the handler.
                        top.BeginInvoke(new MethodInvoker(((Button)top.AcceptButton).PerformClick));
                    }
                    else
                    {
                        // The message box's own text is not read; the status bar shows the same
                        // message.
                        messages.Add(mainForm.StatusBarText);
                        top.BeginInvoke(new MethodInvoker(top.Close));
                    }
                };
                timer.Start();
                action();
            }
        }

        private static Control Find(Form form, string name)
        {
            // Controls.Find searches nested containers. Single fails the test if the name matches
            // no control or more than one.
            return form.Controls.Find(name, true).Single();
        }

        private static void Click(Form form, string name)
        {
            form.BeginInvoke(new MethodInvoker(((Button)Find(form, name)).PerformClick));
        }

        private ToolStripItem Button(string text)
        {
            // Menu items are excluded so a menu entry with the same text as a tool strip button is
            // never returned.
            return mainForm.Controls.OfType<ToolStrip>().SelectMany(s => s.Items.Cast<ToolStripItem>()).Single(i => i.Text == text && !(i is ToolStripMenuItem));
        }

        private string StatusText()
        {
            return string.Join(" ", mainForm.Controls.OfType<StatusStrip>().Single().Items.Cast<ToolStripItem>().Select(i => i.Text));
        }

        private IEnumerable<ServerLogForm> Documents()
        {
            return mainForm.Controls.OfType<DockPanel>().Single().Contents.OfType<ServerLogForm>();
        }

        private static string LogText(ServerLogForm log)
        {
            return log.Controls.Find("m_logText", true).Single().Text;
        }

        /// <summary>
        /// The speed in the server's /TC/Settings.xml reply, read through the client.
        /// </summary>
        private static float ServerSpeed()
        {
            StringCommand settings = new StringCommand("/TC/Settings.xml", ServerCommand.CommType.SYNCH, "Test");
            Assert.True(ServerComms.Instance.ProcessCommand(settings));
            TimeControlSettings timeControl = new TimeControlSettings();
            string error;
            // FromXML parses the reply into TimeControlSettings; a parse failure fails the test
            // instead of returning a default speed.
            Assert.True(timeControl.FromXML(settings.ReturnString, out error));
            return timeControl.Speed;
        }

        private static bool CanConnect(int port)
        {
            // A TCP connection that succeeds means something is still listening on the port; a
            // SocketException means nothing is.
            try
            {
                using (TcpClient client = new TcpClient("127.0.0.1", port))
                {
                    return true;
                }
            }
            catch (SocketException)
            {
                return false;
            }
        }
    }
}
