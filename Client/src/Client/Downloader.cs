/*
 * Downloads one URL over a raw TCP connection by writing a hand-built HTTP GET and parsing the
 * reply byte by byte as it arrives. Download chains asynchronous steps: connect, write the
 * request, then a read callback that re-arms itself after each chunk. That callback is a small
 * state machine driven by the inherited status field: header lines are gathered into headerVars,
 * then body bytes go into BufferRead. Each change of state and each body chunk is reported through
 * progCB. For a multipart/x-mixed-replace reply, the machine loops between header and body state
 * for each part and keeps the connection open.
 */
using System;
using System.Net.Sockets;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Text;

namespace Client
{
    /// <summary>
    /// Downloader downloads... a file.  It can do so in multipart (fake video effect by repeatedly downloading
    /// a jpeg over a single http request).
    /// </summary>
    class Downloader : DownloadState
    {
        /// <summary>
        /// Creates a new downloader.
        /// </summary>
        public Downloader()
        {
            // The client is created only when Download starts, so Finish needs Download to have
            // run first.
            tcpClient = null;
        }

    	/// <summary>
    	/// Returns the value associated with a head given as a parameter.  I.e 
    	/// like "Content-Type" maps to "text/html".
    	/// </summary>
    	/// <param name="str">The header that should be looked up.</param>
    	/// <returns>The value associated with that header.</returns>
    	protected string GetHeaderVal( string str )
    	{
    		// Keys are the header names exactly as the server sent them, compared by the
    		// dictionary's default comparer, so the lookup is case-sensitive. A missing header
    		// gives null rather than an exception.
    		if( headerVars.ContainsKey( str ) )
    		{
    			return headerVars[str];
    		}
    		return null;
    		
    	}

        /// <summary>
        /// Returns the content type of the file that is being downloaded.
        /// </summary>
        /// <returns>The content type.</returns>
        public string GetContentType()
        {
            // The stored value still carries the space that followed the colon, e.g. "
            // image/jpeg".
            return GetHeaderVal("Content-Type");
        }

    	/// <summary>
    	/// Returns the length of the file being downloaded.
    	/// </summary>
    	/// <returns>The content length.</returns>
    	public int GetContentLength()
    	{
    		int res = -1;
    		// TryParse overwrites res with 0 when the header is missing or not a number, so
    		// callers see 0, not -1, in that case. Leading whitespace is accepted, so " 1234"
    		// parses to 1234.
    		int.TryParse(GetHeaderVal("Content-Length"), out res);
    		return res;
    	}

        /// <summary>
        /// Starts a download of a file.
        /// </summary>
        /// <param name="url">The url that should be downloaded.</param>
        /// <param name="pd">The callback that should be called during and after the download.</param>
        /// <param name="timeOut">The timeout for the download.</param>
        /// <returns>The results of the download (STATUS).</returns>
        public STATUS Download( string url, ProgressDelegate pd, int timeOut )
        {
            // A download already in progress is not restarted; the caller just gets its current
            // state back.
            if( status == STATUS.connecting || status == STATUS.heading || status == STATUS.bodying )
            {
                return status;
            }
            Stream stm = null;
            // Every read goes to offset 0 of this buffer, since downloadedBytes is never changed.
            byte[] downloadBuffer = new byte[1000]; // download 1000 byte at a time.            
            int downloadedBytes = 0;
            string headerVarTmp="";
            // This flag is decided when each header block ends. When set, BufferRead grows as
            // bytes come in and the body ends only when a read returns zero bytes.
            bool untilClose = false; // no Content-Length: the body runs until the server closes the connection

            AsyncCallback rb = null;
            rb = delegate( IAsyncResult readBody )
                     {
                         try
                         {
                             // The count of bytes actually received in this chunk, from 0 up to
                             // the 1000-byte buffer size.
                             int position = stm.EndRead( readBody );
                             if( position > 0 )
                             {
                                 for( int i = 0; i < position; i++ )
                                 {
                                     // Each byte becomes one char, so headers are read as
                                     // single-byte text. Body bytes cast back to byte unchanged.
                                     char charValue = (char) downloadBuffer[i];
                                     if( status == STATUS.heading )
                                     {
                                         switch( charValue )
                                         {
                                             case '\r':
                                                 // Carriage returns are dropped, so both CRLF and
                                                 // bare LF end a header line.
                                                 continue;
                                             case '\n':
                                                 // An empty line ends the header block.
                                                 if( headerVarTmp == "" )
                                                 {
                                                     string tmp = GetContentType();
                                                     // The leading space matches how values are stored
                                                     // after the colon. If it matches, this outer block
                                                     // only announces multipart, so it is discarded and
                                                     // parsing stays in header state for the first part's
                                                     // own headers.
                                                     if( tmp != null && tmp.StartsWith( " multipart/x-mixed-replace;" ) )
                                                     {
                                                         multiPart = true; // Multipart
                                                         headerVars.Clear();
                                                         status = STATUS.heading;
                                                         continue;
                                                     }
                                                     int len = GetContentLength();
                                                     // A missing or non-numeric length gives 0 from
                                                     // GetContentLength, which switches to
                                                     // read-until-close mode.
                                                     untilClose = len <= 0;
                                                     if( len > 0 )
                                                     {
                                                         // With a known length, the buffer is sized exactly,
                                                         // so the body ends once bytesRead reaches len.
                                                         BufferRead = new byte[len];
                                                         bytesRead = 0;
                                                     }
                                                     if( multiPart )
                                                     {
                                                         // The counter starts at -1, so the first part's body
                                                         // makes it 0, the second 1, and so on.
                                                         multiPartCounter++;
                                                     }
                                                     status = STATUS.bodying;
                                                     continue;
                                                 }
                                                 if( headerVars.Count == 0 )
                                                 {
                                                     // The first line of each block is kept whole under
                                                     // this key: the status line for the reply, or the
                                                     // line before a part's headers.
                                                     headerVars.Add( "FirstToken", headerVarTmp );
                                                 }
                                                 else
                                                 {
                                                     string[] words = headerVarTmp.Split( new[] {':'} );
                                                     // The value kept is the text between the first colon
                                                     // and any next one. A repeated header name makes Add
                                                     // throw, which ends the download in exception state.
                                                     headerVars.Add( words[0], words[1] );
                                                 }
                                                 headerVarTmp = "";
                                                 continue;
                                         }
                                         headerVarTmp += charValue.ToString();
                                     }
                                     else
                                         if( status == STATUS.bodying )
                                         {

                                             if( untilClose && ( BufferRead == null || bytesRead == BufferRead.Length ) )
                                             {
                                                 // The buffer is grown to hold exactly the rest of
                                                 // this chunk. For example, if bytesRead is 0,
                                                 // position is 1000 and the body starts at i = 201,
                                                 // it is resized to 799 bytes, one per remaining byte
                                                 // 201..999.
                                                 Array.Resize( ref BufferRead, bytesRead + position - i );
                                             }
                                             BufferRead[bytesRead++] = (byte) charValue;
                                             if( bytesRead == BufferRead.Length && !untilClose )
                                             {
                                                 if( multiPart )
                                                 {
                                                     // In multipart mode, each completed part is reported
                                                     // here, and parsing goes back to header state for
                                                     // the next part on the same connection.
                                                     progCB( this );
                                                     headerVars.Clear();
                                                     status = STATUS.heading;
                                                     continue;
                                                 }
                                                 else
                                                 {
                                                     status = STATUS.finished;
                                                     progCB( this );
                                                     // A single-part body is complete, so no further read
                                                     // is started.
                                                     return;
                                                 }
                                             }
                                         }
                                 }
                                 if( status == STATUS.bodying )
                                 {
                                     // Body progress is reported once per chunk, not once per
                                     // byte.
                                     progCB( this );
                                 }
                                 IAsyncResult r = stm.BeginRead( downloadBuffer, downloadedBytes, downloadBuffer.Length, rb, this );
                                 // Each read gets a one-shot wait on its handle. If the read has
                                 // not completed within defaultTimeout milliseconds,
                                 // TimeoutCallback marks the download as failed.
                                 ThreadPool.RegisterWaitForSingleObject( r.AsyncWaitHandle, TimeoutCallback, this, defaultTimeout, true );

                             }
                             else
                             {
                                 // A zero-byte read means the server closed the connection. This
                                 // is how read-until-close bodies end.
                                 status = STATUS.finished;
                                 progCB( this );                                
                             }
                         }
                         catch( ObjectDisposedException )
                         {
                             // A disposed stream, such as after Finish has closed the connection
                             // during a pending read, counts as a normal end rather than an error.
                             status = DownloadState.STATUS.finished;
                             progCB( this );                             
                         }
                         catch( Exception ee )
                         {
                             exception = ee;
                             status = DownloadState.STATUS.exception;
                             progCB( this );                            
                         }
                     };

            try
            {
                tcpClient = new TcpClient();               
                // An invalid URL throws here, so the catch below reports it through the callback
                // and returns exception.
                this.url = new Uri( url );
                progCB = pd; // Set a callback Method
                defaultTimeout = timeOut; // timeout in ms
                BufferRead = null; // reset content
                bytesRead = 0; // total download bytes so far
                status = STATUS.heading;
                headerVars.Clear();
                multiPart = false;
                multiPartCounter = -1;
                // Callers are told about the connect phase before any network call is made.
                status = STATUS.connecting;
                progCB( this );

                tcpClient.BeginConnect( this.url.Host, this.url.Port,
                                    delegate( IAsyncResult cnt )
                                        {
                                            try
                                            {
                                                tcpClient.EndConnect( cnt );
                                                stm = tcpClient.GetStream();
                                                // The request has only a request line and a Host
                                                // header, ended by the blank line that HTTP
                                                // requires.
                                                byte[] bin = ASCIIEncoding.UTF8.GetBytes( "GET " + this.url.PathAndQuery + " HTTP/1.1\r\nHost: " + this.url.Authority + "\r\n\r\n" );
                                                stm.BeginWrite( bin, 0, bin.Length,
                                                                delegate( IAsyncResult res )
                                                                    {
                                                                        try
                                                                        {
                                                                            stm.EndWrite( res );
                                                                            // Reading starts only after the request is fully
                                                                            // written. Status is set to heading first, so the
                                                                            // read callback parses the reply's header lines.
                                                                            status = STATUS.heading;
                                                                            stm.BeginRead( downloadBuffer, downloadedBytes, downloadBuffer.Length, rb, this );
                                                                        }
                                                                        catch( Exception wrEx )
                                                                        {
                                                                            exception = wrEx;
                                                                            status = STATUS.exception;
                                                                            if( progCB != null )
                                                                            {
                                                                                progCB( this );
                                                                            }
                                                                        }
                                                                    }, this );
                                            }
                                            catch( Exception tcpC )
                                            {
                                                exception = tcpC;
                                                status = STATUS.exception;
                                                if( progCB != null )
                                                {
                                                    progCB( this );
                                                }
                                            }
                                        }, this );                
            }
            catch( Exception excep )
            {
                exception = excep;
                status = STATUS.exception;
                if( progCB != null )
                {
                    progCB( this );
                }                
            }
            // Connecting runs asynchronously, so this is usually still connecting (or exception on
            // a setup failure). Later results arrive only through progCB.
            return status;
        }
        
        /// <summary>
        /// This is called by the thread pool either when a read completes or when its wait times
        /// out. Only the timeout case changes state.
        /// </summary>
        private static void TimeoutCallback( object state, bool timedOut )
        {
            if( timedOut )
            {
                Downloader dl = state as Downloader;
                if( dl != null )
                {
                    dl.status = DownloadState.STATUS.exception;
                    dl.exception = new TimeoutException( "TimeOut Exception" );
                    dl.progCB( dl );
                }
            }
        }

        /// <summary>
        /// Finish performs cleanup, i.e. closes the TCP connection.
        /// </summary>
        public override void Finish()
        {
            // Closing the client makes any pending read end with ObjectDisposedException, which
            // the read callback treats as finished.
            tcpClient.Close();
        }

        /// <summary>
        /// Gets whether this is a multipart download.
        /// </summary>
        /// <returns></returns>
        public bool GetMultipart()
        {
            return multiPart;
        }

        /// <summary>
        /// This is null until the first Download call.
        /// </summary>
        private TcpClient tcpClient;
        /// <summary>
        /// This holds the headers of the current block only. It is cleared at each new download and
        /// before each multipart part's headers.
        /// </summary>
        private Dictionary<string, string> headerVars = new Dictionary<string, string>();
        /// <summary>
        /// This is called from thread-pool threads for every state change and body chunk. The
        /// Downloader itself is passed so the callback can read status, buffer and headers.
        /// </summary>
        public ProgressDelegate progCB;

    }
}
