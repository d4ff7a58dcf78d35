using System.Collections.Generic;

namespace Client
{
    /// <summary>
    /// Runs the ASYNCH server commands: starts each one in the background and keeps a record of
    /// those still running so that they can be cancelled.
    /// </summary>
    public class CommandSystem
    {
        private List<CommandRecord> records = new List<CommandRecord>();

        /// <summary>
        /// Starts a command in the background; its CompletionCallback runs when it has finished.
        /// </summary>
        /// <returns>True if the request was started.</returns>
        public bool Start(ServerCommand cmd)
        {
            records.RemoveAll(record => record.complete || record.cmd.WWWClient == null || !record.cmd.WWWClient.IsBusy);

            CommandRecord rec = new CommandRecord();
            rec.cmd = cmd;
            rec.complete = false;
            cmd.CommandSystem = this;
            cmd.InternalAsyncRequest(ref rec);
            if (!rec.complete)
            {
                records.Add(rec);
            }
            return cmd.Result;
        }

        /// <summary>
        /// Cancels every command still running.
        /// </summary>
        public void CancelAsync()
        {
            foreach (CommandRecord record in records)
            {
                record.cmd.CancelAsync();
            }
            records.Clear();
        }
    }
}
