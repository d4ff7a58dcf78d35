using System;
using System.IO;

namespace Client
{
    /// <summary>
    /// Encapsulates a command that is expected to return raw bytes (a .dds, .cso or .png file).
    /// </summary>
    public class BinaryCommand : ServerCommand
    {
        /// <summary>
        /// Creates a new BinaryCommand.
        /// </summary>
        /// <param name="strCommand">The URL to request.</param>
        /// <param name="commType">The communication type for this command.</param>
        /// <param name="strSourceWindowName">The source window name to attach to this command.</param>
        /// <param name="toBeCached">True if this command should be cached.</param>
        public BinaryCommand( string strCommand, CommType commType, string strSourceWindowName, bool toBeCached = false )
            : base( strCommand, commType, strSourceWindowName, toBeCached )
        {
        }

        /// <summary>
        /// Gets the bytes returned by the server.
        /// </summary>
        public byte[] DataBlob { get; protected set; }

        public override bool LoadData( string fileName )
        {
            try
            {
                DataBlob = File.ReadAllBytes( fileName );
            }
            catch( Exception )
            {
                return false;
            }
            return true;
        }

        public override bool SaveData( string filename )
        {
            try
            {
                File.WriteAllBytes( filename, DataBlob );
            }
            catch( Exception )
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Makes a synchronous web request to the server and reads the whole body as bytes.
        /// </summary>
        /// <returns>True if the command was successful.</returns>
        public override bool MakeSyncWebRequest()
        {
            if( !base.MakeSyncWebRequest() )
            {
                return false;
            }

            try
            {
                using( MemoryStream memory = new MemoryStream() )
                {
                    StreamData = WebResponse.GetResponseStream();
                    StreamData.CopyTo( memory );
                    DataBlob = memory.ToArray();
                }
                WebResponse.Close();
                SetReturnedFromServerTime();
                SetInternalMessageWorkStart();
                SetInternalMessageWorkEnd();
            }
            catch( Exception e )
            {
                ErrorString = e.Message + "\n";
                Result = false;
                WebServerException = true;
            }
            return Result;
        }

        public override void Cleanup()
        {
            DataBlob = null;
        }
    }
}
