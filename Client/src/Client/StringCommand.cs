/*
 * Command whose reply is text. The synchronous path lets the base class get the response, then
 * reads the whole body into strData. The asynchronous path starts a WebClient string download
 * whose completion handler stores the text and runs HandleCallback. The same text is the cache
 * format: SaveData writes it to a file and LoadData reads it back.
 */
using System;
using System.Net;
using System.Windows.Forms;
using System.Threading;

namespace Client
{
    /// <summary>
    /// Encapsulates a command that is expected to return a string.
    /// </summary>
    public class StringCommand : ServerCommand
    {
        /// <summary>
        /// Creates a new StringCommand.
        /// </summary>
        /// <param name="strCommand">The URL to request.</param>
        /// <param name="commType">The communication type for this command.</param>
        /// <param name="strSourceWindowName">The source window name to attach to this command.</param>
        /// <param name="toBeCached">True if this command should be cached.</param>
        public StringCommand( string strCommand, CommType commType, string strSourceWindowName, bool toBeCached = false )
            : base( strCommand, commType, strSourceWindowName, toBeCached )
        {
            ReturnString = null;
        }

        #region Properties
        /// <summary>
        /// Gets or sets the returned string from the request to the web server.
        /// </summary>
        public String ReturnString
        {
            get
            {
                return strData;
            }
            set
            {
                strData = value;
            }
        }
        #endregion

        /// <summary>
        /// Loads this command from a given filename.
        /// </summary>
        /// <param name="fileName">The filename to load the data from.</param>
        /// <returns>True if the data loaded ok.</returns>
        public override bool LoadData( string fileName )
        {
            try
            {
                System.IO.StreamReader ioReader = new System.IO.StreamReader( fileName );
                
                // The whole file becomes the string. An open or read failure returns false and
                // leaves strData unchanged.
                string readData = ioReader.ReadToEnd();
                if( readData == null )
                {
                    ioReader.Close();
                    return false;
                }
                strData = readData;
                ioReader.Close();
            }
            catch (Exception except)
            {
                string s = except.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Saves this command to a given filename.
        /// </summary>
        /// <param name="filename">The file to save this command to.</param>
        /// <returns>True if the data saved ok.</returns>
        public override bool SaveData(string filename)
        {
            try
            {
                using (System.IO.StreamWriter writer = new System.IO.StreamWriter(filename))
                {
                    // A null strData writes an empty file.
                    writer.Write(strData);
                    writer.Close();
                }
            }
            catch (Exception except)
            {
                string s = except.Message;
            }
            return true;
        }

        /// <summary>
        /// Makes a synchronous web request to the server.
        /// </summary>
        /// <returns>True if the command was successful.</returns>
        public override bool MakeSyncWebRequest()
        {
            if( base.MakeSyncWebRequest() )
            {
		        if( WebResponse != null )
		        { 
                    try
                    {
				        // The body is read in full with StreamReader's default UTF-8 decoding, and
				        // the response is closed afterwards.
				        StreamData = WebResponse.GetResponseStream();
				        System.IO.StreamReader readStream = new System.IO.StreamReader(StreamData);
				        strData = readStream.ReadToEnd();
				        WebResponse.Close();
                        SetReturnedFromServerTime();
                        // There is no parsing step, so the work start and end are stamped back to
                        // back.
                        Result = true;
                        //We are not doing any parsing, so ignore this
                        SetInternalMessageWorkStart();
                        SetInternalMessageWorkEnd();
			        }			    
			        catch(System.Net.WebException we)
			        {
			
			            // Only a WebException from reading is caught here; other exceptions
			            // propagate to the caller.
			            MessageBox.Show( null, we.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand );
			            Result = false;
			            return Result;
			        }
                    return true;
                }
                else
                {
                    try
                    {
				        WebResponse.Close();
				    }
			        catch(Exception ex)
			        {
			            MessageBox.Show( null, ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand );
			        }
			        Result = false;
				    return Result; 
                }
            }
            else
            {
                // On failure, any response that was obtained is still closed to free the
                // connection.
                if (WebResponse != null)
                {
                    try
                    {
                        WebResponse.Close();
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show( null, ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand );
                    }
                }
                Result = false;
                return Result;
            }
        }

        /// <summary>
        /// Cancels the given command via the WebClient used to make the command.
        /// </summary>
        public override void CancelAsync()
        {
            try
            {
                // Only a WebClient with a download still running is cancelled. A command that
                // never started an async request has no WWWClient, so nothing happens.
                if( WWWClient != null && WWWClient.IsBusy )
                {
                    try
                    {
                        WWWClient.CancelAsync();
                    }
                    catch( WebException webExcept )
                    {
                        MessageBox.Show( null, webExcept.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand );
                    }
                }
            }
            catch (Exception e)
            {
                MessageBox.Show( null, e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand );
            }
        }

        /// <summary>
        /// Begins an asynchronous call on behalf of this command.
        /// </summary>
        /// <param name="rec">The command record to associate with this command.</param>
        public override void InternalAsyncRequest( ref CommandRecord rec )
        {
            
            // Set connection/get times
            SetSentToServerTime( GetFullCommandString(), SourceWindowName );
            // Each request gets a new WebClient. DownloadCompleted is attached before the download
            // starts so that the completion cannot be missed.
            WWWClient = new WebClient();
            WWWClient.DownloadStringCompleted += new DownloadStringCompletedEventHandler( DownloadCompleted );
            try
            {
                WWWClient.DownloadStringAsync( new Uri( GetFullCommandString() ) ); 
            }
            catch( Exception e )
            {
                // The server-died report is raised only when this code runs on MainForm's thread.
                if( MainForm.Instance.GetThreadHashCode() == Thread.CurrentThread.GetHashCode() )
                {
                    MainForm.Instance.OnServerDied( "Window: " + SourceWindowName + " " + Util.ExtractMessage( e ) );
                }
                Result = false;
                strData = string.Empty;
                // rec.complete is set only when the download could not be started.
                rec.complete = true;
                return;
            }
            strData = string.Empty;
            // Result becomes true as soon as the download starts; the text arrives later in
            // DownloadCompleted.
            Result = true;
        }

        private void DownloadCompleted( object sender, DownloadStringCompletedEventArgs e )
        {
            SetReturnedFromServerTime();
            // A cancelled download returns without calling back, and ReturnString keeps the empty
            // string set at start.
            if( e.Cancelled )
            {
                return;
            }

            try
            {
                // e.Result throws when the download failed, which sends the error to the catch
                // below instead of to the callback.
                ReturnString = e.Result;
                SetReturnedFromServerTime();
            }
            catch( Exception except )
            {
                if( MainForm.Instance.GetThreadHashCode() == Thread.CurrentThread.GetHashCode() )
                {
                    MainForm.Instance.OnServerDied( "Window: " + SourceWindowName + " " + Util.ExtractMessage( except ) );
                }
                return;
            }

            // Only a successful download reaches HandleCallback, and its Result is already true
            // from InternalAsyncRequest.
            HandleCallback();
        }

        public override void Cleanup()
        {
            // Drops the text so it can be collected; ReturnString reads null afterwards.
            strData = null;
            return;
        }

        private string strData;
    }

    /// <summary>
    /// Encapsulates a POST type command that is expected to return a string.
    /// </summary>
    public class StringCommandPOST : StringCommand
    {
        /// <summary>
        /// Creates a new POST StringCommand.
        /// </summary>
        /// <param name="strCommand">The URL to request.</param>
        /// <param name="commType">The communication type for this command.</param>
        /// <param name="strSourceWindowName">The source window name to attach to this command.</param>
        /// <param name="fieldName">The field name to associate with this command.</param>
        /// <param name="postData">The data to POST with this command.</param>
        /// <param name="toBeCached">True if this command should be cached.</param>
        public StringCommandPOST( string strCommand, CommType commType, string strSourceWindowName, string fieldName, string postData, bool toBeCached )
            : base( strCommand, commType, strSourceWindowName, toBeCached )
        {
            ReturnString = null;
            // Post mode changes only MakeSyncWebRequest, which then sends fieldName=postData.
            // InternalAsyncRequest still downloads with a plain GET.
            SetPostMode = true;
            SetPostData = postData;
            SetFieldName = fieldName;
        }        
    }
}
