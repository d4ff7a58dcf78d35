/*
 * Tracks the client's time-control state (Playing, Paused or Disabled) and playback speed, and
 * sends pause, play and speed changes to the server as TC and FC commands. Pause, Play,
 * IncrementSpeed and DecrementSpeed go through SendSpeedCommand, where a speed of 0 pauses,
 * optionally with a frame capture, and any other value resumes or changes speed.
 * GetSpeedFromServer reads the server's current settings instead of sending any. The state is
 * written only in OnTimeControlStateValueChanged, which raises TimeControlStateValueChanged when
 * the state differs or on its first raise. One shared instance is created on first access to
 * Instance.
 */
using System;
using System.Linq;

namespace Client
{
    public class TimeControlManager
    {
        /// <summary>
        /// Stays true until the event is first raised, so the first state reported to a subscriber
        /// is sent even if it equals the initial state.
        /// </summary>
        private bool defaultState = true;
        /// <summary>
        /// Pausing sends 0 through SendSpeedCommand's parameter without touching this field, so
        /// Play resumes at the speed held here.
        /// </summary>
        private float speed = 1.0f;
        private static TimeControlManager instance;
        /// <summary>
        /// Starts at the enum's default value; only OnTimeControlStateValueChanged writes it.
        /// </summary>
        private TimeControlStateValue timeControlState;
        /// <summary>
        /// True while a pause was taken with a frame capture; resuming then sends FC?Release
        /// instead of TC?Speed. Set from the server's settings or from CaptureOnPause when pausing,
        /// and cleared after a release.
        /// </summary>
        private bool pausedWithFrameCapture = false;

        public delegate void TimeControlStateValueChangedHandler(PauseEventArgs e);
        public event TimeControlStateValueChangedHandler TimeControlStateValueChanged;

        #region Properties
        public static TimeControlManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new TimeControlManager();
                }
                return instance;
            }
        }

        public bool Paused
        {
            get { return timeControlState == TimeControlStateValue.Paused; }
        }

        public float Speed
        {
            get { return speed; }
        }
        #endregion

        public void Disable()
        {
            OnTimeControlStateValueChanged(TimeControlStateValue.Disabled);
        }

        public void GetSpeedFromServer()
        {
            TimeControlSettings tcs;
            string errorMsg;

            if (GetTimeControlSettings(out tcs, out errorMsg))
            {
                pausedWithFrameCapture = tcs.PausedWithFrameCapture;

                // A server speed of 0 or a capture pause is shown as Paused with the local speed
                // reset to 1; any other reply is Playing at the reported speed.
                if (tcs.Speed == 0 || tcs.PausedWithFrameCapture)
                {
                    speed = 1;
                    OnTimeControlStateValueChanged(TimeControlStateValue.Paused);
                }
                else
                {
                    speed = tcs.Speed;
                    OnTimeControlStateValueChanged(TimeControlStateValue.Playing);
                }
            }
            else
            {
                // Without readable settings the controls are disabled and the error is shown
                // through the main form.
                OnTimeControlStateValueChanged(TimeControlStateValue.Disabled);
                MainForm.Instance.ReportError(errorMsg, string.Empty);
            }
        }

        public void Pause()
        {
            bool success = true;
            string errorMessage = string.Empty;

            // An already paused state sends nothing; the call still reports Paused below, which
            // raises no event unless none has been raised yet.
            if (timeControlState != TimeControlStateValue.Paused)
            {
                // While a connection is being made no command is sent, yet the state still becomes
                // Paused.
                if (ConnectionManager.Instance.Connecting)
                {
                    success = true;
                }
                else if (GlobalSettings.Instance.GetIntData("TimeOverrideMode") == (int)GlobalSettings.TimeSpoofingTechnique.None
                    && !GlobalSettings.Instance.CaptureOnPause)
                {
                    // With no time override and no capture on pause there is nothing to pause on
                    // the server, so only the local state changes.
                    success = true;
                }
                else
                {
                    // Otherwise the server is paused with a speed of 0; on failure the error is
                    // shown and the state is left as it was.
                    success = SendSpeedCommand(0, out errorMessage);
                    if(!success)
                    {
                        PS2MessageBox.ShowError(MainForm.Instance, errorMessage);
                        return;
                    }
                }

                if (success)
                {
                    // Reset frame change detection in order to have deterministic selection of the next frame to capture.
                    ServerComms.Instance.FrameChangeReset();
                }
            }
            if (success) OnTimeControlStateValueChanged(TimeControlStateValue.Paused);
        }

        public void Play(bool disconnected = false)
        {
            bool success = true;

            // While connecting, Play sends nothing and leaves the state untouched.
            if (ConnectionManager.Instance.Connecting == false)
            {
                // The state becomes Playing before any command is sent; a failed speed command
                // later turns it to Paused.
                OnTimeControlStateValueChanged(TimeControlStateValue.Playing);

                if (GlobalSettings.Instance.GetIntData("TimeOverrideMode") == (int)GlobalSettings.TimeSpoofingTechnique.None
                    && !GlobalSettings.Instance.CaptureOnPause)
                {
                    success = true;
                }
                else
                {
                    string errorMessage;
                    // With autocapture on, and unless the call comes from a disconnect, the pause
                    // button is disabled and a StepFrame command is sent; an "OK" reply pauses
                    // again through MainForm.SetPause.
                    if (GlobalSettings.Instance.GetBoolData("AutocaptureEnabled") && !disconnected)
                    {
                        MainForm.Instance.DisablePauseButton();

                        CommandList autocaptureCommands = new CommandList(GlobalSettings.Instance.GetIntData("MessageTimeout"));
                        autocaptureCommands.SetPrefix(ServerComms.Instance.GetCommsAPIPrefix() + "/");

                        int timeOverrideMode = GlobalSettings.Instance.GetIntData("TimeOverrideMode");
                        int drawCallFilter = GlobalSettings.Instance.GetIntData("FilterDrawCalls");
                        int skipCount = GlobalSettings.Instance.GetIntData("AutocaptureFramesToSkip");
                        bool handleMapsOnCPU = GlobalSettings.Instance.GetBoolData("CopyMappedBuffersUsingCPU");
                        bool flattenCommandLists = GlobalSettings.Instance.GetBoolData("FlattenCommandLists");

                        // Example: skipCount 5, mode value 1, both flags false and filter 0 give
                        // StepFrame?FrameCount=5&TimeOverrideMode=1&HandleMapsOnCPU=False&FlattenCommandLists=False&FilterDrawCalls=0,
                        // since bool.ToString yields True or False.
                        autocaptureCommands.Add($"StepFrame?FrameCount={skipCount.ToString()}&TimeOverrideMode={timeOverrideMode.ToString()}&HandleMapsOnCPU={handleMapsOnCPU.ToString()}&FlattenCommandLists={flattenCommandLists.ToString()}&FilterDrawCalls={drawCallFilter.ToString()}",
                            delegate (DownloadState downloadState)
                            {
                                // Only a finished download is checked, and any reply other than
                                // exactly "OK" neither finishes the state nor pauses.
                                if (downloadState.status == DownloadState.STATUS.finished)
                                {
                                    string returnString = downloadState.GetDownloadedString();

                                    downloadState.status = DownloadState.STATUS.finished;
                                    if (returnString == "OK")
                                    {
                                        downloadState.Finish(); // to stop execute from waiting for more messages, i.e. to unblock it.
                                        MainForm.Instance.SetPause();
                                    }
                                }
                            }
                        );
                        // Executed with no end callback, as a list separate from the speed command
                        // sent next.
                        autocaptureCommands.Execute(null);
                    }

                    // Resumes at the stored speed; the error text is dropped and only the success
                    // result is used.
                    success = SendSpeedCommand(speed, out errorMessage);

                }

            }
            else
            {
                success = true;
            }

            // A failed speed command turns the state back to Paused.
            if (success == false)
            {
                OnTimeControlStateValueChanged(TimeControlStateValue.Paused);
            }
        }

        public float IncrementSpeed()
        {
            string errorMessage = string.Empty;
            float backupSpeed = speed;

            // Example: speed 2 becomes 3 and is sent; if the send reports an error, 2 is restored
            // and returned.
            speed++;
            if (SendSpeedCommand(speed, out errorMessage))
            {
                return speed;
            }
            else
            {
                speed = backupSpeed;
                return speed;
            }
        }

        public float DecrementSpeed()
        {
            string errorMessage = string.Empty;
            float backupSpeed = speed;

            // Speed never goes below 1: 3 becomes 2, 1 stays 1 and is still sent, and 1.5 becomes
            // 0.5 and is then raised to 1.
            if (speed > 1)
            {
                speed--;
            }
            if (speed < 1)
            {
                speed = 1;
            }
            if (SendSpeedCommand(speed, out errorMessage))
            {
                return speed;
            }
            else
            {
                // On a failed send the speed from before the call is restored, as in
                // IncrementSpeed.
                speed = backupSpeed;
                return speed;
            }
        }

        public void OnTimeControlStateValueChanged(TimeControlStateValue newStateValue)
        {
            TimeControlStateValue oldStateValue = timeControlState;
            // The new state is stored even when no handler is attached or no event is raised.
            timeControlState = newStateValue;

            if (TimeControlStateValueChanged != null)
            {
                // Raised on an actual change or once for the first report; defaultState clears
                // only after a handler ran, so without subscribers the first report still counts
                // as first later.
                if ((newStateValue != oldStateValue) || defaultState)
                {
                    TimeControlStateValueChanged(new PauseEventArgs(newStateValue, oldStateValue));
                    defaultState = false;
                }
            }
        }

        /// <summary>
        /// Builds and runs one CommandList for a speed value. The parameter hides the speed field,
        /// which is not changed here. The result is true when no error text was collected.
        /// </summary>
        private bool SendSpeedCommand(float speed, out string errorMessage)
        {
            string error = string.Empty;

            CommandList commands = new CommandList(GlobalSettings.Instance.GetIntData("MessageTimeout"));
            ProgressDialog progressDialog = new ProgressDialog();

            //set up the default state:
            ServerStack.Instance.SetStackFromUrl("/TC", ref error);

            // The server stack is set from /TC, and also from /FC when CaptureOnPause is on;
            // either call may write error, which decides the result.
            if (GlobalSettings.Instance.CaptureOnPause)
                ServerStack.Instance.SetStackFromUrl("/FC", ref error);

            ProgressDelegate nullFunction = null;

            commands.SetPrefix(ServerComms.Instance.GetCommsAPIPrefix() + "/");

            if (speed == 0)
            {
                // Whether this pause is a capture pause follows CaptureOnPause at the moment of
                // pausing and is kept for the next resume.
                pausedWithFrameCapture = GlobalSettings.Instance.CaptureOnPause;
                int timeOverrideMode = GlobalSettings.Instance.GetIntData("TimeOverrideMode");
                int drawCallFilter = GlobalSettings.Instance.GetIntData("FilterDrawCalls");
                if (pausedWithFrameCapture)
                {
                    bool handleMapsOnCPU = GlobalSettings.Instance.GetBoolData("CopyMappedBuffersUsingCPU");
                    bool flattenCommandLists = GlobalSettings.Instance.GetBoolData("FlattenCommandLists");

                    // Example: mode 0, filter 2 and both flags true give
                    // FC/Capture?Stream=0&TimeOverrideMode=0&HandleMapsOnCPU=True&FlattenCommandLists=True&FilterDrawCalls=2.
                    commands.Add($"FC/Capture?Stream=0&TimeOverrideMode={timeOverrideMode.ToString()}&HandleMapsOnCPU={handleMapsOnCPU.ToString()}&FlattenCommandLists={flattenCommandLists.ToString()}&FilterDrawCalls={drawCallFilter.ToString()}",
                        delegate (DownloadState downloadState)
                        {
                            if (downloadState.status != DownloadState.STATUS.finished)
                            {
                                // Progress is shown once the download reaches 100% or has failed;
                                // only the reply "Ok" finishes it.
                                if (downloadState.ProgressPercentage() == 100 || downloadState.GetException() != null)
                                {
                                    progressDialog.SetProgress(downloadState);
                                    if (downloadState.GetDownloadedString() == "Ok")
                                    {
                                        downloadState.Finish();
                                    }
                                }
                            }
                        }
                    );
                }
                else
                {
                    // Freeze sends realpause=True then Speed=0, SloMo sends realpause=False then
                    // Speed=0, and None sends only realpause=False; other values add neither.
                    switch ((GlobalSettings.TimeSpoofingTechnique)timeOverrideMode)
                    {
                        case GlobalSettings.TimeSpoofingTechnique.Freeze:
                            commands.Add("TC?realpause=True", nullFunction);
                            commands.Add("TC?Speed=0", nullFunction);
                            break;
                        case GlobalSettings.TimeSpoofingTechnique.SloMo:
                            commands.Add("TC?realpause=False", nullFunction);
                            commands.Add("TC?Speed=0", nullFunction);
                            break;
                        case GlobalSettings.TimeSpoofingTechnique.None:
                            commands.Add("TC?realpause=False", nullFunction);
                            break;
                    }
                    // In this branch the flag is False; once that request finishes, the handler
                    // waits PauseDelay milliseconds.
                    commands.Add($"TC?PausedWithFrameCapture={pausedWithFrameCapture.ToString()}",
                        delegate (DownloadState downloadState)
                        {
                            if (downloadState.status == DownloadState.STATUS.finished)
                            {
                                System.Threading.Thread.Sleep(GlobalSettings.Instance.GetIntData("PauseDelay"));
                            }
                        }
                    );
                }

                // Requested last; if it fails with an exception, the server is treated as
                // unresponsive, the error is shown with a help page, the state becomes Disabled
                // and the method returns false.
                commands.Add("CommandTree.xml", delegate (DownloadState downloadState)
                {
                    if (downloadState.GetException() != null)
                    {
                        error = "The server or application is not responding to commands." +
                            "\nOne reason could be that your application does not handle 'Freeze' correctly." +
                            "\nMake sure your app is time-based and able to handle a time delta of 0. If not, then change the 'Time Override Mode' setting to 'Slow motion'.";
                        PS2MessageBox.ShowError(MainForm.Instance, error, "RealPausePage.html");

                        OnTimeControlStateValueChanged(TimeControlStateValue.Disabled);
                    }
                });

                // The end callback hides the progress dialog, which ShowDialog shows modally while
                // the commands run.
                commands.Execute(delegate (DownloadState end)
                {
                    progressDialog.Hide();
                });
                progressDialog.ShowDialog();
            }
            else
            {
                // Resuming first removes the FrameProfiler, FrameDebugger and Logger layers from
                // the server stack where present.
                ServerStack.Instance.PopLayerIfFound(LayerEnum.FrameProfiler);
                ServerStack.Instance.PopLayerIfFound(LayerEnum.FrameDebugger);
                ServerStack.Instance.PopLayerIfFound(LayerEnum.Logger);

                // A capture pause is ended with FC?Release only while the FrameCapture layer is on
                // the stack; otherwise the speed goes to TC. Example: speed 2 gives FC?Release=2
                // or TC?Speed=2.
                if (pausedWithFrameCapture && ServerStack.Instance.Contains(LayerEnum.FrameCapture))
                {
                    commands.Add($"FC?Release={speed}", nullFunction);
                    // Released: the next speed change goes to time control.
                    pausedWithFrameCapture = false;
                }
                else
                {
                    commands.Add($"TC?Speed={speed}", nullFunction);
                }
                // No callbacks run here, so in this branch error is written only by the stack
                // calls above.
                commands.Execute(null);

            }

            errorMessage = error;
            return (errorMessage == string.Empty);

        }

        /// <summary>
        /// Fetches /TC/Settings.xml as a SYNCH command with the ConnectionTimeout setting and
        /// parses it into tcs; if the request or the parse fails, tcs is null and errorMessage
        /// holds the reason.
        /// </summary>
        private bool GetTimeControlSettings(out TimeControlSettings tcs, out string errorMessage)
        {
            errorMessage = string.Empty;

            StringCommand timeControlCommand = new StringCommand("/TC/Settings.xml",
                                                                 ServerCommand.CommType.SYNCH, "Time Controls");
            timeControlCommand.TimeOut = GlobalSettings.Instance.GetIntData("ConnectionTimeout");
            if (ServerComms.Instance.ProcessCommand(timeControlCommand) == false)
            {
                tcs = null;
                errorMessage = timeControlCommand.ErrorString;
                return false;
            }

            tcs = new TimeControlSettings();
            if (tcs.FromXML(timeControlCommand.ReturnString, out errorMessage) == false)
            {
                tcs = null;
                return false;
            }

            return true;
        }
    }
}
