using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;

namespace Client
{
    /// <summary>
    /// A list of server requests sharing one URL prefix, sent one after the other on a background
    /// thread. Each request is read by a Downloader, so streamed (multipart) replies reach their
    /// callback part by part; a request is done when its download has finished or failed, or when
    /// its callback calls Finish.
    /// </summary>
    public class CommandList
    {
        private int timeout;
        private string prefix = string.Empty;
        private List<KeyValuePair<string, ProgressDelegate>> commands = new List<KeyValuePair<string, ProgressDelegate>>();

        /// <param name="timeout">The time in ms that a request may wait for more data.</param>
        public CommandList(int timeout)
        {
            this.timeout = timeout;
        }

        public void SetPrefix(string prefix)
        {
            this.prefix = prefix;
        }

        /// <param name="command">The URL relative to the prefix.</param>
        /// <param name="callback">Called with the download state of this request; may be null.</param>
        public void Add(string command, ProgressDelegate callback)
        {
            commands.Add(new KeyValuePair<string, ProgressDelegate>(command, callback));
        }

        /// <summary>
        /// Starts sending the requests and returns at once.
        /// </summary>
        /// <param name="onDone">Called with the last request's state when all are done; may be null.</param>
        public void Execute(ProgressDelegate onDone)
        {
            Thread thread = new Thread(delegate ()
            {
                DownloadState last = null;
                foreach (KeyValuePair<string, ProgressDelegate> command in commands)
                {
                    last = Send(prefix + command.Key, command.Value);
                }
                onDone?.Invoke(last);
            });
            thread.IsBackground = true;
            thread.Start();
        }

        private DownloadState Send(string url, ProgressDelegate callback)
        {
            Downloader downloader = new Downloader();
            ManualResetEvent done = new ManualResetEvent(false);
            downloader.Download(url, delegate (DownloadState state)
            {
                // The client drops the lost server and says so, on the UI thread, before the
                // callback reads the failed request.
                if (state.status == DownloadState.STATUS.exception && ConnectionManager.Instance.Connected)
                {
                    MainForm.Instance.Invoke(new MethodInvoker(() => MainForm.Instance.OnServerDied(state.GetDownloadedString())));
                }
                callback?.Invoke(state);
                if (state.status == DownloadState.STATUS.finished || state.status == DownloadState.STATUS.exception)
                {
                    done.Set();
                }
            }, timeout);
            done.WaitOne();
            downloader.Finish();
            return downloader;
        }
    }
}
