/*
 * Holds the progress of one HTTP download: the body buffer sized from the reply, the bytes
 * received so far, a STATUS value and any exception. A progress callback reads these as the
 * download moves along.
 */
using System;

namespace Client
{
    public class DownloadState
    {
        public enum STATUS
        {
        	ready,
        	connecting,
            heading, // getting HTTP headers
            bodying, // getting HTTP body
            exception,
            finished
        }
        public DownloadState()
        {
            bytesRead = 0;
            BufferRead = null;
            status = STATUS.ready;
            multiPartCounter = -1;
            multiPart = false;
            defaultTimeout = 1000;
        }
        public Exception GetException() { return exception; }
        public long ProgressPercentage()
        {
            if (BufferRead == null)
                return 0;
            // The cast makes the multiply 64-bit. Example: 250 of 1000 bytes gives 25.
            return (long)bytesRead * 100 / BufferRead.Length;
        }
        // number of bytes downloaded
        public int DataReadLength() { return bytesRead; }
        // -1 if no data length information
        public int DataLeft()
        {
            if (BufferRead == null)
                return -1;
            // Example: a 1000-byte body with 400 bytes read leaves 600.
            return BufferRead.Length - bytesRead;
        }

        public virtual void Finish()
        {
            
        }
        // A request that failed before any reply reads as an error reply.
        public string GetDownloadedString()
        {
            if (BufferRead == null && exception != null)
                return "Error: " + url + ": " + exception.Message;
            // ASCII decoding turns any byte above 127 into '?'.
            return System.Text.Encoding.ASCII.GetString(BufferRead);
        }
        // Buffer to store the response body.
        public byte[] BufferRead;
        protected Uri url;
        protected int bytesRead;
        protected bool multiPart;
        protected int multiPartCounter;
        // Exception variable to hold any exceptions that occur while downloading thread.
        protected Exception exception;
        public STATUS status;
        /// <summary>
        /// Download replaces this with its own timeout argument.
        /// </summary>
        public int defaultTimeout; // timeout before abort on no data, in ms
    }
}
