using System;
using System.Drawing;
using System.IO;

namespace Client
{
    /// <summary>
    /// Encapsulates a command that is expected to return an image (thumbnails, the draw mask).
    /// </summary>
    public class BitmapCommand : BinaryCommand
    {
        /// <summary>
        /// Creates a new BitmapCommand.
        /// </summary>
        /// <param name="strCommand">The URL to request.</param>
        /// <param name="commType">The communication type for this command.</param>
        /// <param name="strSourceWindowName">The source window name to attach to this command.</param>
        /// <param name="toBeCached">True if this command should be cached.</param>
        public BitmapCommand( string strCommand, CommType commType, string strSourceWindowName, bool toBeCached = false )
            : base( strCommand, commType, strSourceWindowName, toBeCached )
        {
        }

        /// <summary>
        /// Gets the image returned by the server.
        /// </summary>
        public Bitmap ReturnBitmap { get; private set; }

        public override bool LoadData( string fileName )
        {
            return base.LoadData( fileName ) && DecodeBitmap();
        }

        public override bool MakeSyncWebRequest()
        {
            if( base.MakeSyncWebRequest() && !DecodeBitmap() )
            {
                Result = false;
            }
            return Result;
        }

        public override void Cleanup()
        {
            base.Cleanup();
            ReturnBitmap = null;
        }

        /// <summary>
        /// Copies the image out of the stream, because GDI+ needs the stream of an image loaded
        /// from it kept alive.
        /// </summary>
        private bool DecodeBitmap()
        {
            try
            {
                using( MemoryStream memory = new MemoryStream( DataBlob ) )
                using( Image image = Image.FromStream( memory ) )
                {
                    ReturnBitmap = new Bitmap( image );
                }
            }
            catch( Exception e )
            {
                ErrorString = "Invalid image received from server: " + e.Message;
                return false;
            }
            return true;
        }
    }
}
