/*
 * Base class for one request to the profiling server. It holds the URL, POST settings, result and
 * error state, timing stamps and a completion callback. MakeSyncWebRequest makes a blocking
 * HttpWebRequest and leaves the HttpWebResponse in WebResponse for a subclass override to read,
 * setting WebServerException when the server cannot be reached. The caching methods map a cache
 * root plus the URL to a file path through PrepareFileName and leave the file format to the
 * subclass's LoadData and SaveData. HandleCallback runs the completion callback only when Result
 * is true, and records its timing with CommsPerformanceSystem.
 */
using System;
using System.Net;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace Client
{
    /// <summary>
    /// Base class for server commands.  A Server command represents a command
    /// sent to and answered by the server.  Subclasses will create specific flavors
    /// of command that do more specialized caching and control the way the data is
    /// downloaded out of the file.
    /// </summary>
    public abstract class ServerCommand
    {
        /// <summary>
        /// Communication type used for a server command.
        /// </summary>
        public enum CommType 
        {
            SYNCH,  //!< Must finish reading data from server before continuing.
            ASYNCH  //!< Can run without blocking, notify other parts of program when finished                   
        }

        /// <summary>
        /// Creates a new server command.
        /// </summary>
        /// <param name="strUrl">The URL to request.</param>
        /// <param name="commType">The communication type for this command.</param>
        /// <param name="strSourceWindowName">A source string to associate with this command.</param>
        /// <param name="toBeCached">True if this command should be cached.</param>
        public ServerCommand( string strUrl, CommType commType, string strSourceWindowName, bool toBeCached )
        {
            UrlString = strUrl;
            Result = false;
            this.commType = commType;
            // The timeout comes from the MessageTimeout setting and is later used as
            // HttpWebRequest.Timeout, which is in milliseconds.
            TimeOut = GlobalSettings.Instance.GetIntData( "MessageTimeout" );
            SourceWindowName = strSourceWindowName;
            CmdTiming = new CommandTiming();
            StreamData = null;
            WebResponse = null;
            // Commands get the CommsAPI prefix by default. DataManager's Add methods overwrite
            // this with their addPrefix argument.
            AddCommsPrefix = true;
            postMode = false;
            postData = string.Empty;
            ToBeCached = toBeCached;
        }

        /// <summary>
        /// Gets or sets whether this command should be cached.
        /// </summary>
        public bool ToBeCached { get; set; }
                
        /// <summary>
        /// Gets or sets whether this command has encountered an error with communicating with
        /// the web server.
        /// </summary>
        public bool WebServerException { get; set; }

        /// <summary>
        /// Gets the timing information associated with this command.
        /// </summary>
        public CommandTiming CmdTiming { get; private set; }

        /// <summary>
        /// Gets or sets the callback of this command, i.e. the method that should be
        /// called when this command has been downloaded from the server.
        /// </summary>
        public CommandCallback CompletionCallback { get; set; }
      
        /// <summary>
        /// Gets or sets the source window name associated with this command.
        /// </summary>
        public String SourceWindowName { get; set; }

        /// <summary>
        /// Gets or sets which command system owns this command.
        /// </summary>
        public CommandSystem CommandSystem { get; set; }

        /// <summary>
        /// Gets the communication type associated with this command.
        /// </summary>
        public CommType CommandType
        {
            get { return commType; }            
        }

        /// <summary>
        /// Gets or sets whether the command has a result.
        /// </summary>
        public bool Result { get; set; }

        /// <summary>
        /// Gets or sets whether a command should be posted instead of requested normally.
        /// </summary>
        public bool SetPostMode
        {
            get
            {
                return postMode;
            }
            set
            {
                postMode = value;
            }
        }

        /// <summary>
        /// Gets or sets the data that should be attached to a posted command.
        /// </summary>
        public string SetPostData
        {
            get
            {
                return postData;
            }
            set
            {
                postData = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the field that should be attached to a posted command.
        /// </summary>
        public string SetFieldName
        {
            get
            {
                return fieldName;
            }
            set
            {
                fieldName = value;
            }
        }
        /// <summary>
        /// Gets or sets the server name associated with this command.
        /// </summary>
        public string ServerName { get; set; }
        /// <summary>
        /// Gets or sets the commsAPI prefix associated with this command.
        /// </summary>
        public string CommsAPIPrefix { get; set; }

        /// <summary>
        /// Gets or sets the error string associated with this command.
        /// </summary>
        public string ErrorString { get; set; }

        /// <summary>
        /// Gets the full error string associated with this command, including
        /// the source window associated with this command.
        /// </summary>
        public string FullErrorString
        {
            get
            {
                // Example: SourceWindowName "Shaders" and ErrorString "timeout" give "Window:
                // Shaders timeout".
                return "Window: " + SourceWindowName + " " + ErrorString;
            }
            
        }
        
        /// <summary>
        /// Gets or sets whether this command should have the comms prefix added.
        /// </summary>
        public bool AddCommsPrefix { get; set; }

        /// <summary>
        /// Gets or sets user data associated with this command.
        /// </summary>
        public object UserData { get; set; }

        /// <summary>
        /// Gets or sets the Stream of data this command downloaded.
        /// </summary>
        public Stream StreamData { get; set; }

        /// <summary>
        /// Gets the WebResponse of this command, i.e. the response that 
        /// came from the web server.
        /// </summary>
        protected HttpWebResponse WebResponse { get; set; }

        /// <summary>
        /// Gets or sets the url string to use when making the request of the sever for this command.
        /// </summary>
        protected string UrlString { get; set; }

        /// <summary>
        /// Gets or sets the timeout for this command.
        /// </summary>
        public int TimeOut { get; set; }

        /// <summary>
        /// Gets or sets the draw call this command is associated with.
        /// </summary>
        public int CurrentDrawCall { get; set; }

        /// <summary>
        /// Gets or sets the WebClient used to make this command.
        /// </summary>
        public WebClient WWWClient { get; set; }

        /// <summary>
        /// Checks to see if a directory exists and creates it if not.
        /// </summary>
        /// <param name="dirName">The directory name to check.</param>
        public void CheckCreateDir(string dirName)
        {
            // Paths containing "thumnail" return here without being created.
            if (dirName.Contains("thumnail"))
            {
                return; //hack to ignore thumbnail directories
            }
            if (!Directory.Exists(dirName))
            {
                try
                {
                    Directory.CreateDirectory(dirName);
                }
                catch (Exception except)
                {
                    // A failed create is dropped without being reported.
                    string s = except.Message;
                }
            }
        }

        /// <summary>
        /// Caches this command under a filename.
        /// </summary>
        /// <param name="cmdString">The filename to save the results of this command to.</param>
        /// <returns>True if cached.</returns>
        public bool Cache(string cmdString)
        {
            // The argument is the cache root; PrepareFileName appends the URL path to it.
            cmdString = PrepareFileName( cmdString );

            string strDirName = string.Empty;
            // Every segment except the last is a directory, created from the root down. Example:
            // C:\c\tex\get-id-3 creates C:\, C:\c\ and C:\c\tex\.
            string[] strTmp = cmdString.Split('\\');
        		
            for (int i = 0; i < strTmp.Length - 1; i++)
            {
                strDirName += strTmp[i] + "\\";
                CheckCreateDir(strDirName);
            }

            bool isCached = false;
            // An existing file is never overwritten, except rawdata.dds, which is saved on every
            // call.
            if( cmdString.Contains( "rawdata.dds" ) )
            {
                isCached = false;   // always re-cache rawdata.dds
                SaveData(cmdString);
            }
            else
            {
                if (File.Exists(cmdString))
                {
                    isCached = true;
                }
                else
                {
                    isCached = false;
                    SaveData(cmdString);
                }
            }

            // True means the file was already there and nothing was written. False means SaveData
            // was called, whatever it returned.
            return isCached;
        }

        /// <summary>
        /// Determines if this command is cached.
        /// </summary>
        /// <param name="filename">The filename of the cached command to load.</param>
        /// <returns>True if this command exists in the cache.</returns>
        public bool IsCached(string filename)
        {
            // Unlike Cache, this method honours ToBeCached.
            if( !ToBeCached )
            {
                return false;
            }

            filename = PrepareFileName( filename );

            // Load the cached file if exists
            if (File.Exists(filename))
            {
                // A hit loads the file into this command, so true also means the command's data is
                // now filled from disk.
                return LoadData(filename);
            }
            else
            {
                return false;  // if not exists, return false
            }
        }

        /// <summary>
        /// Invalidates a cache entry, i.e. removes it from the cache.
        /// </summary>
        /// <param name="filename">The filename to remove from the cache.</param>
        public void InvalidateCacheEntry(string filename)
        {
            filename = PrepareFileName( filename );
            if (File.Exists(filename))
            {
                try
                {
                    File.Delete(filename);
                }
                catch (Exception except)
                {
                    // A failed delete is shown on the status bar and not rethrown.
                    MainForm.Instance.StatusBarText = except.Message;
                }
            }
        }

        /// <summary>
        /// Virtual function for cleanup.  Subclasses that allocate extra memory
        /// should override this method to free their memory.
        /// </summary>
        public virtual void Cleanup()
        {
        }

        /// <summary>
        /// Loads this command instance from a given file.
        /// </summary>
        /// <param name="fileName">The file to load this command from.</param>
        /// <returns>True if loading the command succeeds.</returns>
        public abstract bool LoadData( string fileName );

        /// <summary>
        /// Saves this command instance to a given file.
        /// </summary>
        /// <param name="filename">The filename to save this command to.</param>
        /// <returns>True if saving the command succeeds.</returns>
        public abstract bool SaveData(string filename);

        /// <summary>
        /// Sets this command's sent time to the current time.
        /// </summary>
        /// <param name="strCommand">The command string this command encapsulates.</param>
        /// <param name="strSourceWindowName">The source window associated with this command.</param>
        public void SetSentToServerTime( string strCommand, string strSourceWindowName )
        {
            // Stamps are local DateTime.Now values kept in CmdTiming, which HandleCallback passes
            // to CommsPerformanceSystem.
            CmdTiming.m_SentToServer = DateTime.Now;
            CmdTiming.m_strCommand = strCommand;
            CmdTiming.m_strSourceWindowName = strSourceWindowName;
        }

        /// <summary>
        /// Sets this command's received time to the current time.
        /// </summary>
        public void SetReturnedFromServerTime()
        {
            CmdTiming.m_ReturnedFromServer = DateTime.Now;
        }

        /// <summary>
        /// Sets this command's processing timer to go.
        /// </summary>
        public void SetInternalMessageWorkStart()
        {
            CmdTiming.m_InternalMessageWorkStart = DateTime.Now;
        }

        /// <summary>
        /// Sets this command's processing timer to end.
        /// </summary>
        public void SetInternalMessageWorkEnd()
        {
            CmdTiming.m_InternalMessageWorkEnd = DateTime.Now;
        }

        /// <summary>
        /// Sets this command's callback timer to start.
        /// </summary>
        public void SetCallbackStartTime()
        {
            CmdTiming.m_CallbackStartTime = DateTime.Now;
        }


        /// <summary>
        /// Sets this command's callback timer to end.
        /// </summary>
        public void SetCallbackEndTime()
        {
            CmdTiming.m_CallbackEndTime = DateTime.Now;
        }

        /// <summary>
        /// Sets the data manager associated with this command.
        /// </summary>
        /// <param name="dID">The data manager ID to associate with this command.</param>
        public void SetDataManagerID( int dID)
        {
            CmdTiming.m_nDataManagerID = dID;
        }

        /// <summary>
        /// Gets the full string representation of this command, with the API
        /// prefix added if necessary.
        /// </summary>
        /// <returns>The full request string for this command.</returns>
        public string GetFullCommandString()
        {
            if (AddCommsPrefix && CommsAPIPrefix != null)
            {
                return CommsAPIPrefix + UrlString;
            }
            else
            {
                return UrlString;
            }
        }

        /// <summary>
        /// Cancels this command and any background operations.  Subclasses that
        /// use any background threads should override this method.
        /// </summary>
        public virtual void CancelAsync()
        {
            // The base versions of CancelAsync, InternalAsyncRequest and MakeServerRequest only
            // show an error box.
            MessageBox.Show( null, "CancelAsync is not overridden", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand );
        }

        /// <summary>
        /// Starts an async request of the server.  Subclasses that use any background
        /// threads should override this method.
        /// </summary>
        /// <param name="rec">The command record this command should be associated with.</param>
        public virtual void InternalAsyncRequest( ref CommandRecord rec )
        {
            MessageBox.Show( null, "InternalAsyncRequest is not overridden", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand );
        }

        /// <summary>
        /// Makes a request of the server.  Subclasses should override this method
        /// to do their downloading.
        /// </summary>
        /// <returns>True if the command was successful.</returns>
        public virtual bool MakeServerRequest()
        {
            MessageBox.Show( null, "MakeServerRequest is not overridden", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand );
            // Returning false means a command without an override counts as failed.
            return false;
        }

        /// <summary>
        /// Makes a synchronous web request to the server.
        /// </summary>
        /// <returns>True if the command was successful.</returns>
        public virtual bool MakeSyncWebRequest()
        {
            // Set connection/get times
            SetSentToServerTime( GetFullCommandString(), SourceWindowName );

            // Attempt to connect to server
            HttpWebRequest request = null;
            try
            {
                // An invalid URI, or any failure while building the request, lands in the outer
                // catch and returns false without setting ErrorString or WebServerException.
                request = HttpWebRequest.Create(new Uri(GetFullCommandString())) as HttpWebRequest;
                if (postMode == true)
                {
                    request.Method = "POST";
                    ASCIIEncoding encoding = new ASCIIEncoding();
                    // The body is fieldName=postData, sent as ASCII; neither part is URL-encoded
                    // here.
                    string postDataString = fieldName + "=" + postData;
                    byte[] data = encoding.GetBytes(postDataString);
                    request.ContentType = "application/x-www-form-urlencoded";
                    // ContentLength must be set before GetRequestStream opens the body stream.
                    request.ContentLength = data.Length;
                    try
                    {
                        using (Stream st = request.GetRequestStream())
                        {
                            st.Write(data, 0, data.Length);
                        }
                    }
                    catch (WebException ex)
                    {
                        
                            // A failed body write is shown but does not stop the request;
                            // GetResponse still runs.
                            MessageBox.Show(ex.Message, "HttpPost: Request error",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                    } 
                }
            }
            catch
            {
                Result = false;
                return Result;
            }
		
            // TimeOut limits the GetResponse call that follows.
            request.Timeout = TimeOut;
            request.KeepAlive = true;

            try
            {
                // The open response is kept in WebResponse for the subclass override to read and
                // close.
                WebResponse = (HttpWebResponse)request.GetResponse();
                Result = true;
                return Result;
            }
            catch (System.Net.WebException webExcept)
            {
                StreamData = null;
                ErrorString = (webExcept.Message + "\n");
                Result = false;
                // This flag is what makes DataManager stop its command loop and report the server
                // as dead. Exceptions other than WebException propagate to the caller.
                WebServerException = true;
                return Result;
            }
        }

        /// <summary>
        /// Calls the callback of this command, i.e. the method that should be
        /// called when the command has finished processing.
        /// </summary>
        public void HandleCallback()
        {
            if (CompletionCallback != null)
            {
                try
                {
                    if( Result )
                    {
                        // Timing is stamped around the callback and sent to CommsPerformanceSystem
                        // only for a successful command.
                        SetCallbackStartTime();
                        //Call into command        
                        CompletionCallback( this );
                        SetCallbackEndTime();
                        //Add timing to the timing system
                        CommsPerformanceSystem.Instance.ExtractTimingInformation( this );
                    }
                    else
                    {
                        //Failed Command
                        MessageBox.Show( null, "DataManager failed - do not update UI", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand );
                    }
                }
                catch (Exception callBackExcept)
                {
                    // Exceptions from the callback or from the timing report are shown, not
                    // rethrown.
                    MessageBox.Show( null, callBackExcept.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand ); 
                }
            }
            else
            {
                // With no callback, both stamps are set back to back, so the timing record still
                // holds a zero-length callback span.
                SetCallbackStartTime();
                SetCallbackEndTime();
            }
        }

        /// <summary>
        /// Considers a filename and makes sure it's cache friendly - i.e. no
        /// characters used by the filesystem, etc.
        /// </summary>
        /// <param name="filename">The filename to make cache friendly.</param>
        /// <returns>The cache friendly name.</returns>
        protected string PrepareFileName( string filename )
        {
            string tempURL;

            // Clean up any stuff related to UTIL URLSTRINGS!
            filename = filename + @"\" + UrlString.Replace( "/", @"\" );
            // Example: root C:\c and UrlString tex/get?id=3 become C:\c\tex\get?id=3 here and
            // C:\c\tex\get-id-3 after the replacements.
            tempURL = filename;

            // '=' is replaced only when a '?' appears after the first character. A URL with no
            // query keeps its name unchanged.
            if (tempURL.IndexOf("?") > 0) //Clean this up so there are no ?'s
            {
                filename = tempURL.Replace('?', '-');
                tempURL = filename.Replace('=', '-');
                return tempURL;
            }
            else
            {
                return filename;
            }
        }

        /// <summary>
        /// Gets or sets whether this command is a POST type command.
        /// </summary>
        private bool postMode;
        /// <summary>
        /// Gets or sets the data to attach for a POST type command.
        /// </summary>
        private string postData = string.Empty;
        /// <summary>
        /// Gets or sets the field name to attach for a POST type command.
        /// </summary>
        private string fieldName = string.Empty;
        /// <summary>
        /// Gets or sets the comm type for this command.
        /// </summary>
        private CommType commType;

    }
}
