using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using StandIn;
using Xunit;

// WinForms controls are created on the test threads: run the test classes one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Client.Tests
{
    /// <summary>
    /// Runs the tests' WinForms code on one thread for the whole run, as the program runs on its UI
    /// thread. Under Mono the WinForms synchronization context posts every completion (of a
    /// BackgroundWorker, say) to the thread that made the first control, while xunit may move a test
    /// to another pool thread, where those completions never arrive and xunit's own continuations wait.
    /// </summary>
    internal static class UiThread
    {
        private static readonly BlockingCollection<Action> work = new BlockingCollection<Action>();

        static UiThread()
        {
            Thread thread = new Thread(() => { foreach (Action action in work.GetConsumingEnumerable()) action(); }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        public static void Run(Action action)
        {
            Exception error = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                work.Add(() =>
                {
                    try { action(); }
                    catch (Exception e) { error = e; }
                    finally { done.Set(); }
                });
                done.Wait();
            }
            if (error != null)
            {
                ExceptionDispatchInfo.Capture(error).Throw();
            }
        }
    }

    internal static class TestHelpers
    {
        /// <summary>
        /// Points the connection at the stand-in server as a remote session.
        /// </summary>
        public static void RemoteSession(StandInServer server)
        {
            ConnectionManager.Instance.connectionData.sessionType = ConnectionData.SessionType.remote;
            ConnectionManager.Instance.connectionData.serverHost = "LOCALHOST";
            ConnectionManager.Instance.connectionData.Resolve(server.Port);
        }

        /// <summary>
        /// Pumps the UI until the condition holds; after 20 s fails with the state, if given.
        /// </summary>
        public static void WaitFor(Func<bool> condition, Func<string> state = null)
        {
            DateTime end = DateTime.Now.AddSeconds(20);
            while (!condition())
            {
                if (DateTime.Now >= end)
                {
                    Assert.Fail("timed out" + (state == null ? "" : ": " + state()));
                }
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        public static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
