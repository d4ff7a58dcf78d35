/*
 * Queues ServerCommands for one ClientWindow tab and runs them on a BackgroundWorker, sending each
 * one through the window's SendServerCommand in list order. When the worker finishes, the
 * completion handler caches each result with CacheManager under CurrentDrawCall and then calls the
 * window's DataManagerCallback, or reports a server failure through MainForm and stops. If
 * UpdateData is called while an earlier run is still going, MeetRequirements refuses it and
 * restarts a one-second timer whose tick calls UpdateData again, up to maxRetries times. The
 * busyState and cancelled fields let callers block new runs and suppress completion callbacks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Client
{
    /// <summary>
    /// DataManager keeps track of all the commands that come from a given tab in the
    /// GPU Profiler.  A DataManager manages how often and in which order the commands
    /// are made.
    /// </summary>
    public class DataManager
    {
        /// <summary>
        /// Creates a new DataManager associated with the given tab.
        /// </summary>
        /// <param name="creator">The tab containing the DataManager.</param>
        public DataManager( ClientWindow creator )
        {
            AutoDisable = false;
            IsActive = false;
            dataCommands = new List<ServerCommand>();
            childDataManagers = new List<DataManager>();
            this.creator = creator;
            // The timer is created stopped. Only MeetRequirements starts it, and each tick retries
            // UpdateData until a run actually begins.
            localTimer = new System.Windows.Forms.Timer();
            localTimer.Interval = 1000;
            localTimer.Tick += new EventHandler( this.TimerPing );
            backgroundWorker = new BackgroundWorker();
            backgroundWorker.DoWork += new DoWorkEventHandler( Update );
            backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler( UpdateCompleted );
            // Cancel relies on this, because CancelAsync on a worker without cancellation support
            // throws InvalidOperationException.
            backgroundWorker.WorkerSupportsCancellation = true;
            // IDs come from a static counter that starts at zero, so every manager, children
            // included, gets a distinct value. Commands record that value through
            // SetDataManagerID.
            ID = currentID++;
        }

        /// <summary>
        /// Gets or sets the draw call number this data manager is associated with.
        /// </summary>
        public int CurrentDrawCall { get; set; }

        /// <summary>
        /// Gets or sets whether this data manager should disable its associated
        /// tab when it is processing commands.
        /// </summary>
        public bool AutoDisable { get; set; }

        /// <summary>
        /// Gets a unique ID for this DataManager instance.
        /// </summary>
        public int ID { get; private set; }

        /// <summary>
        /// Gets whether this DataManager is in the process of churning through commands.
        /// </summary>
        public bool IsActive { get; private set; }

        /// <summary>
        /// Cancels the current update of this DataManager.  If the DataManager is currently
        /// processing commands (i.e. it is in the middle of an UpdateData() call), it will
        /// stop processing commands after its current command completes.
        /// </summary>
        public void Cancel()
        {
            // The worker checks CancellationPending only before each command, so the command being
            // sent still finishes. IsActive is cleared at once, but IsBusy can stay true until
            // that command is done.
            backgroundWorker.CancelAsync();
            IsActive = false;
        }

        /// <summary>
        /// Determines if this DataManager contains a certain ServerCommand.
        /// </summary>
        /// <param name="command">The command to look for.</param>
        /// <returns>True if this DataManager contains the given command.</returns>
        public bool Contains( ServerCommand command )
        {
            return dataCommands.Contains( command );
        }

        /// <summary>
        /// Adds a child DataManager.
        /// </summary>
        /// <returns>The new child DataManager.</returns>
        public DataManager AddDataManager()
        {
            // The child shares this manager's creator window but has its own command list, timer,
            // worker and ID.
            DataManager tempDM = new DataManager( creator );
            childDataManagers.Add( tempDM );
            return tempDM;
        }

        /// <summary>
        /// Returns the count of server commands associated with this DataManager.
        /// </summary>
        /// <returns>The number of server commands stored in this data manager.</returns>
        public int CommandCount()
        {
            return dataCommands.Count;
        }

        /// <summary>
        /// Gets the ServerCommand at a specified index.  The ServerCommand will only
        /// be valid if the DataManager is not currently processing commands.  Trying
        /// to retrieve a ServerCommand during processing will return put of a known state.
        /// </summary>
        /// <param name="index">The index of the ServerCommand to retrieve.</param>
        /// <returns>The ServerCommand at the given index.</returns>
        public ServerCommand GetCommand( int index )
        {
            // Only the upper bound is checked. An index at or past Count gives null, but a
            // negative index reaches the list indexer, which throws ArgumentOutOfRangeException.
            if( index < dataCommands.Count )
            {
                return dataCommands[ index ];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Removes a child DataManager.
        /// </summary>
        /// <param name="dm">The child DataManager to remove.</param>
        public void RemoveDataManager( DataManager dm )
        {
            if( childDataManagers.Contains( dm ) )
            {
                childDataManagers.Remove( dm );
            }
        }

        /// <summary>
        /// Removes all child DataManagers of this DataManager.
        /// </summary>
        public void RemoveChildDataManagers()
        {
            childDataManagers.Clear();
        }

        /// <summary>
        /// Adds a new Bitmap command.
        /// </summary>
        /// <param name="strCommand">The URL of the file to download for this bitmap.</param>
        /// <param name="addPrefix">True if this command should get the CommsAPI prefix.</param>
        /// <param name="strSourceName">A source string attached to this command.</param>
        /// <param name="toBeCached">True if this command should be cached.</param>
        /// <returns>The new BitmapCommand.</returns>
        public BitmapCommand AddBitmapCommand( string strCommand, bool addPrefix, string strSourceName, bool toBeCached )
        {
            // Every command built by the Add methods is SYNCH. The manager's ID is stamped into
            // the command's timing record after the command joins the list.
            BitmapCommand newCommand = new BitmapCommand( strCommand, ServerCommand.CommType.SYNCH, strSourceName, toBeCached );
            newCommand.AddCommsPrefix = addPrefix;
            dataCommands.Add( newCommand );
            newCommand.SetDataManagerID( ID );
            return newCommand;
        }

        /// <summary>
        /// Adds a new DDS command.
        /// </summary>
        /// <param name="strCommand">The URL of the file to download for this DDS file.</param>
        /// <param name="addPrefix">True if this command should get the CommsAPI prefix.</param>
        /// <param name="strSourceName">A source string attached to this command.</param>
        /// <param name="toBeCached">True if this command should be cached.</param>
        /// <returns>The new BinaryCommand.</returns>
        public BinaryCommand AddDDSCommand( string strCommand, bool addPrefix, string strSourceName, bool toBeCached )
        {
            BinaryCommand newCommand = new BinaryCommand( strCommand, ServerCommand.CommType.SYNCH, strSourceName, toBeCached );
            newCommand.AddCommsPrefix = addPrefix;
            dataCommands.Add( newCommand );
            newCommand.SetDataManagerID( ID );
            return newCommand;
        }

        /// <summary>
        /// Adds a new String command.
        /// </summary>
        /// <param name="strCommand">The URL request to make.</param>
        /// <param name="addPrefix">True if this command should get the CommsAPI prefix.</param>
        /// <param name="strSourceName">A source string attached to this command.</param>
        /// <param name="toBeCached">True if this command should be cached.</param>
        /// <returns>The new StringCommand.</returns>
        public StringCommand AddStringCommand( string strCommand, bool addPrefix, string strSourceName, bool toBeCached )
        {
            StringCommand newCommand = new StringCommand( strCommand, ServerCommand.CommType.SYNCH, strSourceName, toBeCached );
            newCommand.AddCommsPrefix = addPrefix;
            dataCommands.Add( newCommand );
            newCommand.SetDataManagerID( ID );
            return newCommand;
        }

        /// <summary>
        /// Adds an existing ServerCommand to this DataManager.
        /// </summary>
        /// <param name="srvCmd">The command to add.</param>
        public void AddCommand( ServerCommand srvCmd )
        {
            // There is no duplicate check, so a command added twice is sent twice per run and
            // cached twice.
            dataCommands.Add( srvCmd );
            srvCmd.SetDataManagerID( ID );
        }
        /// <summary>
        /// Initiates processing of the commands in this DataManager, in a background thread.
        /// </summary>
        public void UpdateData()
        {
            // Before refusing, MeetRequirements may disable the creator tab, restart the retry
            // timer or count a retry.
            if( !MeetRequirements() )
            {
                IsActive = false;
                return;
            }
            IsActive = true;

            // Stopping the timer here ends any retry cycle once a run has really been started.
            localTimer.Stop();
            try
            {
                // The worker gets the live dataCommands list, not a copy. Adding or removing
                // commands during a run makes the worker's foreach throw, and the run then ends
                // with no Result.
                backgroundWorker.RunWorkerAsync( dataCommands );
            }
            catch
            {
                // RunWorkerAsync throws InvalidOperationException if the worker is already busy.
                // In that case the run is simply not started.
                IsActive = false;
            }
            
        }

        /// <summary>
        /// Initiates processing of a single ServerCommand, in a background thread.
        /// </summary>
        /// <param name="srvCmd">The command to process.</param>
        public void UpdateData(ServerCommand srvCmd)
        {
            if( !MeetRequirements() )
            {
                IsActive = false;
                return;
            }
            IsActive = true;

            localTimer.Stop();
            try
            {
                // Passing a single ServerCommand makes Update take its single-command branch, no
                // matter what dataCommands holds.
                backgroundWorker.RunWorkerAsync( srvCmd );
            }
            catch
            {
                IsActive = false;
            }
        }

        /// <summary>
        /// Method called by BackgroundWorker - updates the data in this DataManager.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void Update(object sender, DoWorkEventArgs e)
        {
            // See if we are updating a list of commands or a single command
            List<ServerCommand> cmdAsList = e.Argument as List<ServerCommand>;
            // The argument type picks the branch: UpdateData() passes the list and
            // UpdateData(ServerCommand) passes one command.
            if( cmdAsList != null )
            {
                // List of commands
                List<ServerCommand> listOfCommands = cmdAsList;
                try
                {
                    foreach( ServerCommand cmd in listOfCommands )
                    {
                        // Figure out if the user clicked cancel
                        if( backgroundWorker.CancellationPending )
                        {
                            // Only the first unsent command is marked as cancelled. Later commands
                            // keep whatever Result and ErrorString they already had.
                            cmd.ErrorString = "DataManager update cancelled.";
                            cmd.Result = false;
                            // UpdateCompleted learns about the cancel from this field, not from
                            // e.Cancel, so e.Cancelled stays false.
                            cancelled = true;
                            break;
                        }
                        // Process this command
                        try
                        {
                            // Each command is tagged with this manager's draw call before it is
                            // sent. CacheManager later caches it under the same draw call.
                            cmd.CurrentDrawCall = CurrentDrawCall;
                            creator.SendServerCommand( cmd, true );

                            // If this is a Web server exception we want to stop
                            // this thread and bring up the dialog to reconnect
                            if( cmd.WebServerException )
                            {
                                // The remaining commands stay unsent, so UpdateCompleted finds
                                // this command and reports the dead server instead of caching.
                                break;
                            }
                        }
                        catch( Exception commandExcept )
                        {
                            // A command that throws is marked failed, and the loop moves on to the
                            // next command.
                            cmd.ErrorString = "SendServerCommand failed: " + commandExcept.Message;
                            cmd.Result = false;
                        }
                    }
                }
                catch
                {
                    // An exception outside any single command, such as the list changing during
                    // enumeration, ends the run with e.Result still null. UpdateCompleted then
                    // neither caches nor calls back.
                    return;
                }
                e.Result = listOfCommands;
            }
            else
            {
                // Single command
                ServerCommand cmdAsSingle = e.Argument as ServerCommand;
                if( cmdAsSingle != null )
                {
                    ServerCommand commandToProcess = cmdAsSingle;
                    // Figure out if the user clicked cancel
                    if( backgroundWorker.CancellationPending )
                    {
                        commandToProcess.ErrorString = "DataManager update cancelled.";
                        commandToProcess.Result = false;
                        cancelled = true;
                        // e.Result stays null, and the cancelled flag makes UpdateCompleted return
                        // early.
                        return;
                    }
                    // Process this command
                    try
                    {
                        commandToProcess.CurrentDrawCall = CurrentDrawCall;
                        creator.SendServerCommand( commandToProcess, true );
                    }
                    catch
                    {
                        // The failure is only reported. The command is still returned as the
                        // Result, so it is cached and called back like a success.
                        MessageBox.Show( null, "SendServerCommand failed", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand );
                    }
                    e.Result = commandToProcess;
                }
            }
        }

        /// <summary>
        /// Empty the cached list of messages in this DataManager, freeing
        /// up all the GPS memory they use.
        /// </summary>
        public void RemoveCommandData()
        {
            //Empty the cached list of messages
            foreach( ServerCommand cmd in dataCommands )
            {
                // Commands stay in the list after Cleanup. RemoveCommands is what drops them, and
                // it does not call Cleanup.
                cmd.Cleanup();
            }
        }

        /// <summary>
        /// Empties the list of commands in this DataManager.
        /// </summary>
        public void RemoveCommands()
        {
            //Empty the cached list of messages
            dataCommands.Clear();
        }

        /// <summary>
        /// Removes a specific server command from this DataManager.
        /// </summary>
        /// <param name="srvCmd">The command to remove.</param>
        public void RemoveCommand(ServerCommand srvCmd)
        {
            dataCommands.Remove( srvCmd );
        }

        /// <summary>
        /// This is used ONLY when we are trying to cancel out again, it prevents us from
        /// trying to cancel out more than once on multiple server died
        /// </summary>
        /// <param name="flag"></param>
        public void SetCommandState(bool flag)
        {
            // While this is true, MeetRequirements refuses every update and stops the retry timer.
            // UpdateCompleted also returns before re-enabling the tab or calling back.
            busyState = flag;
        }

        public bool IsBusy()
        {
            // This reports the worker's own state, which can still be running after Cancel has
            // cleared IsActive.
            return backgroundWorker.IsBusy;
        }
        
        //What to do when timer hits above tick value
        private void TimerPing(object sender, System.EventArgs eventArgs)
        {
            // Only ticks from this manager's own timer start an update. Any exception from
            // UpdateData is discarded.
            if( sender == localTimer )
            {
                //async call and then stop, it will automatically be turned back on when the async call completes
                try
                {
                    UpdateData();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// The BackgroundWorker raises this after Update returns. It runs on the thread that
        /// started the run when that thread has a synchronization context, such as the UI thread.
        /// </summary>
        private void UpdateCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            IsActive = false;

            // We don't callback if the user hit cancel. We just leave whatever's displayed in the UI,
            // since it will no longer be updating data anyway.
            if( cancelled )
            {
                // The flag is cleared so that the next completed run calls back normally.
                cancelled = false;
                return;
            }
           
            if(busyState) 
            {
            	return;
            }
            // This pairs with MeetRequirements, which disables the tab before a run when
            // AutoDisable is set.
            if( AutoDisable )
            {
                creator.Enabled = true;
            }
            // Update never sets e.Cancel, so this check mainly screens out exceptions thrown
            // inside Update, which arrive in e.Error.
            if (!e.Cancelled && e.Error == null)
            {
                List<ServerCommand> cmdAsList = e.Result as List<ServerCommand>;
                if( cmdAsList != null )
                {
                    //Handle each command
                    foreach( ServerCommand cmd in cmdAsList )
                    {
                        //check for Web server exception
                        if( cmd.WebServerException )
                        {   
                            //Only callback on the main thread and only once
                            if( System.Threading.Thread.CurrentThread.GetHashCode() == MainForm.Instance.GetThreadHashCode() )
                            {
                                // OnServerDied runs only when this handler is on MainForm's
                                // thread, compared by thread hash code. Clearing the flag stops
                                // the same command from reporting twice.
                                MainForm.Instance.OnServerDied( cmd.FullErrorString );
                                cmd.WebServerException = false;
                            }
                            // The first failed command ends all handling: neither it nor any later
                            // command is cached, and DataManagerCallback is not called.
                            return;
                        }

                        //Cache this command out for the current draw call
                        CacheManager.Instance.Cache( cmd, CurrentDrawCall );
                    }
                }
                
                //Callback to that window to tell them to update
                if( cmdAsList != null )
                {
                    try
                    {
                        // For list runs the whole manager is passed, not a single command. A
                        // failure here goes only to the status bar.
                        creator.DataManagerCallback( this );
                    }
                    catch(Exception ex)
                    {
                        string strStuff = creator.TabText + ": DataManagerCallback: Callback failed handling multiple commands:  Reason : " + ex.Message;
                        MainForm.Instance.StatusBarText = strStuff;
                    }
                }
                else
                {
                    try
                    {
                        ServerCommand cmdAsSingle = e.Result as ServerCommand;
                        if( cmdAsSingle != null )
                        {
                            // A single command is cached and handed back on its own. A failure
                            // here shows a message box instead of using the status bar.
                            Client.CacheManager.Instance.Cache( cmdAsSingle, CurrentDrawCall );
                            creator.DataManagerCallback( cmdAsSingle );
                        }
                    }
                    catch(Exception ex)
                    {
                        string strStuff = creator.TabText + ": DataManagerCallback: Callback failed handling single command:  Reason : " + ex.Message;
                        MessageBox.Show( null, strStuff, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand );
                    }
                }
            }
        }

        //returns true if a command is allowed
        private bool MeetRequirements()
        {
            //We are already asking for data so return
        	if(busyState) 
            {
                // While busyState is set, each call also resets the retry count and stops the
                // timer, so no retry cycle survives SetCommandState(true).
                localTimer.Stop();
                retryCount = 0;
                return false;
            }
        		
                if( AutoDisable)
                {
                    // The tab is disabled before the retry and busy checks run. UpdateCompleted
                    // re-enables it.
                    creator.Enabled = false;
                }
                if( retryCount >= maxRetries)
                {
                    // After maxRetries refusals the count restarts at zero. The timer is not
                    // stopped here, so a running timer starts a new round of retries on its next
                    // tick.
                    retryCount = 0;
                    return false;
                }
                else if(backgroundWorker.IsBusy)
                {
                    // stop the local co-routine, it is controlled by the asych callback
                    // in this case we shoud be returning very shortly
                    try
                    {
                        localTimer.Stop();
                    }
                    catch
                    {
                    }
                    // start it up again for a short period
                    try
                    {
                        // Calling Stop then Start restarts the one-second interval, so the next
                        // TimerPing comes a full second after this refusal. Example: if the worker
                        // stays busy for 3.5 s, ticks at 1, 2 and 3 s are refused and the run
                        // starts at 4 s, with retryCount then at 4.
                        localTimer.Start();
                    }
                    catch
                    {
                    }
                    retryCount++;
                    return false;
                }
            return true;
        }

        /// <summary>
        /// The max number of retries while the background worker is busy.
        /// </summary>
        private uint maxRetries = 10;
        
        /// <summary>
        /// This counter is shared by all instances and is used only to hand out IDs.
        /// </summary>
        private static int currentID;

        /// <summary>
        /// Commands run in insertion order, and the worker enumerates this same list.
        /// </summary>
        private List<ServerCommand> dataCommands;
        private List<DataManager> childDataManagers;
        private ClientWindow creator;
        private BackgroundWorker backgroundWorker;
        /// <summary>
        /// Counts refusals caused by a busy worker; it is compared against maxRetries.
        /// </summary>
        private uint retryCount;
        private Timer localTimer;

        /// <summary>
        /// Set through SetCommandState; it blocks new runs and completion callbacks.
        /// </summary>
        private bool busyState;
        /// <summary>
        /// Set by the worker when it stops for a cancel, and cleared by the next UpdateCompleted.
        /// </summary>
        private bool cancelled;
    }
}
