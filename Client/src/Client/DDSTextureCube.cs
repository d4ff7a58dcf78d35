/*
 * Presents a cube-map texture as one flat image: up to six DDSTexture2D faces laid out as a cross
 * four faces wide and three high, with +Y above, -X, +Z, +X and -Z across the middle band, and -Y
 * below. LoadImageData builds the faces from the raw data and lists them in load order. The first
 * loaded face then answers every size and mip query, so all faces are taken to share its
 * dimensions. GetBitmapBytes copies each face into its cross cell, while GetValue and GetRange map
 * picks and value ranges back onto the faces.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Collections.Generic;

namespace Client
{
	public class DDSTextureCube : DDSTexture
	{
		public DDSTextureCube()
		{
			try
			{
				faces = new List<DDSTexture2D>();
			}
			catch ( Exception ex )
			{
				MessageBox.Show( "DDSTextureCube: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error );
			}
		}

		/// <summary>
		/// Releases each face's data through Cleanup before dropping the references to the list and
		/// the six faces.
		/// </summary>
		~DDSTextureCube()
		{
			Cleanup();
			faces = null;
			positiveX = null;
			negativeX = null;
			positiveY = null;
			negativeY = null;
			positiveZ = null;
			negativeZ = null;
		}

		/// <summary>
		/// Cleans up every loaded face and empties the list. The six face fields keep their
		/// references, but with the list empty GetAnyFace returns null, so GetMipWidth and
		/// GetMipHeight then give 0.
		/// </summary>
		public override void Cleanup()
		{
			if ( faces != null )
			{
				foreach ( DDSTexture2D face in faces )
				{
					face.Cleanup();
				}
				faces.Clear();
			}
		}

		public override int GetMipHeight( int mipLevel, int arrayIndex )
		{
			DDSTexture2D face = GetAnyFace();
			if ( face != null )
			{
				return face.GetMipHeight( mipLevel, arrayIndex );
			}
			return 0;
		}

		public override int GetMipWidth( int mipLevel, int arrayIndex )
		{
			DDSTexture2D face = GetAnyFace();
			if ( face != null )
			{
				return face.GetMipWidth( mipLevel, arrayIndex );
			}
			return 0;
		}

		/// <summary>
		/// Maps a point in the rendered cross to the face under it and asks that face for the value
		/// at its local coordinate. imWidth and imHeight are one face's size, so column c covers x
		/// from c*imWidth up to (c+1)*imWidth.
		/// </summary>
		public override string GetValue( int imX, int imY, string strFaceName, DDSHeader ddsHeader, int mipLevel, int arrayIndex, bool flipY, ref List<string> vals )
		{
			int imWidth = GetMipWidth( mipLevel, arrayIndex );
			int imHeight = GetMipHeight( mipLevel, arrayIndex );
			if ( flipY == true )
			{
				// The flip runs over the whole cross height: with 64-pixel faces, imY 0 becomes
				// 191 and imY 70 becomes 121, still in the middle band.
				imY = (imHeight * 3 - 1) - imY;
			}

			if ( imX >= 0 && imX < imWidth ) // column 0
			{
				// -x face, row 1
				if ( imY >= imHeight && imY < imHeight * 2 ) 
				{
					if ( negativeX != null )
					{
						// The face gets array index 0 and flipY false, since the flip was already
						// applied to the cross coordinate and the offsets make imX and imY local
						// to the face.
						return negativeX.GetValue( imX, imY - imHeight, "(Cubemap Face: -X)", ddsHeader, mipLevel, 0, false, ref vals );
					}
					return "Missing Negative X face data.";
				}
				// Column 0 only holds -X in the middle band, so the empty cells above and below
				// return an empty string.
				return string.Empty;
			}
			else if ( imX >= imWidth && imX < imWidth * 2 ) // column 1
			{
				// +y face
				if ( imY < imHeight ) 
				{
					if ( positiveY != null )
					{
						return positiveY.GetValue( imX - imWidth, imY, "(Cubemap Face: +Y)", ddsHeader, mipLevel, 0, false, ref vals );
					}
					return "Missing Positive Y face data.";
				}
					// +z face
				else if ( imY >= imHeight && imY < imHeight * 2 ) 
				{
					if ( positiveZ != null )
					{
						return positiveZ.GetValue( imX - imWidth, imY - imHeight, "(Cubemap Face: +Z)", ddsHeader, mipLevel, 0, false, ref vals );
					}
					return "Missing Positive Z face data.";
				}
					// -y face
				else
				{
					if ( negativeY != null )
					{
						return negativeY.GetValue( imX - imWidth, imY - imHeight * 2, "(Cubemap Face: -Y)", ddsHeader, mipLevel, 0, false, ref vals );
					}
					return "Missing Negative Y face data.";
				}
			}
			else if ( imX >= imWidth * 2 && imX < imWidth * 3 ) // column 2
			{
				// +x face, row 1
				if ( imY >= imHeight && imY < imHeight * 2 )
				{
					if ( positiveX != null )
					{
						return positiveX.GetValue( imX - imWidth * 2, imY - imHeight, "(Cubemap Face: +X)", ddsHeader, mipLevel, 0, false, ref vals );
					}
					return "Missing Positive X face data.";
				}
			}
			else if ( imX >= imWidth * 3 )
			{
				// -z face, row 1
				if ( imY >= imHeight && imY < imHeight * 2 )
				{
					if ( negativeZ != null )
					{
						return negativeZ.GetValue( imX - imWidth * 3, imY - imHeight, "(Cubemap Face: -Z)", ddsHeader, mipLevel, 0, false, ref vals );
					}
					return "Missing Negative Z face data.";
				}
			}

			// Reached for the blank cells of columns 2 and 3 and for negative x.
			return string.Empty;
		}

		/// <summary>
		/// Widens min and max to cover every loaded face's range for the given mip and array index.
		/// Starting from float.MaxValue and float.MinValue lets the first face set both.
		/// </summary>
		public override bool GetRange( int mipLevel, int arrayIndex, ref float min, ref float max )
		{
			min = float.MaxValue;
			max = float.MinValue;

			// are any handled?
			if ( negativeX == null && negativeY == null && negativeZ == null && positiveX == null && positiveY == null && positiveZ == null )
			{
				min = 0.0f;
				max = 1.0f;
				// false tells the caller that the 0 to 1 range is a default, not measured from
				// data.
				return false; // faked range
			}
			// Each face's GetRange call overwrites bmin and smax before they are folded into min
			// and max. A face's own return value isn't checked.
			float bmin = 0.0f;
			float smax = 0.0f;
			if ( negativeX != null )
			{
				negativeX.GetRange( mipLevel, arrayIndex, ref bmin, ref smax );
				if ( bmin < min ) min = bmin;
				if ( smax > max ) max = smax;
			}
			if ( negativeY != null )
			{
				negativeY.GetRange( mipLevel, arrayIndex, ref bmin, ref smax );
				if ( bmin < min ) min = bmin;
				if ( smax > max ) max = smax;
			}
			if ( negativeZ != null )
			{
				negativeZ.GetRange( mipLevel, arrayIndex, ref bmin, ref smax );
				if ( bmin < min ) min = bmin;
				if ( smax > max ) max = smax;
			}
			if ( positiveX != null )
			{
				positiveX.GetRange( mipLevel, arrayIndex, ref bmin, ref smax );
				if ( bmin < min ) min = bmin;
				if ( smax > max ) max = smax;
			}
			if ( positiveY != null )
			{
				positiveY.GetRange( mipLevel, arrayIndex, ref bmin, ref smax );
				if ( bmin < min ) min = bmin;
				if ( smax > max ) max = smax;
			}
			if ( positiveZ != null )
			{
				positiveZ.GetRange( mipLevel, arrayIndex, ref bmin, ref smax );
				if ( bmin < min ) min = bmin;
				if ( smax > max ) max = smax;
			}
			return true;
		}

		#region DDSTexture
		/// <summary>
		/// Reads the faces present in the header in the fixed order +X, -X, +Y, -Y, +Z, -Z, which
		/// is the order DDS cube maps store them. Each face returns the offset just past its data,
		/// and that becomes the next face's start, so reordering these blocks would read faces from
		/// the wrong bytes.
		/// </summary>
		public override int LoadImageData( byte[] rawdData, int dataStartIndex, DDSHeader ddsHeader )
		{		
			if ( ddsHeader.CUBEMAP_POSITIVEX == true )
			{
				try
				{
					positiveX = new DDSTexture2D();		
				}
				catch ( Exception ex )
				{
					System.Windows.Forms.MessageBox.Show( "DDSTextureCube: LoadImageData " + ex.Message, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error );
				}
				dataStartIndex = positiveX.LoadImageData( rawdData, dataStartIndex, ddsHeader );
				faces.Add( positiveX );
			}

			if ( ddsHeader.CUBEMAP_NEGATIVEX == true )
			{
				try
				{
					negativeX = new DDSTexture2D();
				}
				catch ( Exception ex )
				{
					System.Windows.Forms.MessageBox.Show( "DDSTextureCube: LoadImageData " + ex.Message, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error );
				}
				dataStartIndex = negativeX.LoadImageData( rawdData, dataStartIndex, ddsHeader );
				faces.Add( negativeX );
			}

			if ( ddsHeader.CUBEMAP_POSITIVEY == true )
			{
				try
				{
					positiveY = new DDSTexture2D();
				}
				catch ( Exception ex )
				{
					System.Windows.Forms.MessageBox.Show( "DDSTextureCube: LoadImageData " + ex.Message, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error );
				}
				dataStartIndex = positiveY.LoadImageData( rawdData, dataStartIndex, ddsHeader );
				faces.Add( positiveY );
			}

			if ( ddsHeader.CUBEMAP_NEGATIVEY == true )
			{
				try
				{
					negativeY = new DDSTexture2D();
				}
				catch ( Exception ex )
				{
					System.Windows.Forms.MessageBox.Show( "DDSTextureCube: LoadImageData " + ex.Message, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error );
				}
				dataStartIndex = negativeY.LoadImageData( rawdData, dataStartIndex, ddsHeader );
				faces.Add( negativeY );
			}

			if ( ddsHeader.CUBEMAP_POSITIVEZ == true )
			{
				try
				{
					positiveZ = new DDSTexture2D();
				}
				catch ( Exception ex )
				{
					System.Windows.Forms.MessageBox.Show( "DDSTextureCube: LoadImageData " + ex.Message, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error );
				}
				dataStartIndex = positiveZ.LoadImageData( rawdData, dataStartIndex, ddsHeader );
				faces.Add( positiveZ );
			}

			if ( ddsHeader.CUBEMAP_NEGATIVEZ == true )
			{
				try
				{
					negativeZ = new DDSTexture2D();
				}
				catch ( Exception ex )
				{
					System.Windows.Forms.MessageBox.Show( "DDSTextureCube: LoadImageData " + ex.Message, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error );
				}
				dataStartIndex = negativeZ.LoadImageData( rawdData, dataStartIndex, ddsHeader );
				faces.Add( negativeZ );
			}

			return dataStartIndex;
		}

		public override long GetBitmapDataLength( int mipLevel, int arrayIndex )
		{
			// The cross has twelve cells, each one face mip in size: a 64x64 face at 4 bytes per
			// pixel gives 16384 * 12 = 196608 bytes, matching 256x192 pixels.
			return GetAnyFace().GetMip( mipLevel, arrayIndex ).GetBitmapDataLength() * 12;
		}

		public override bool GetBitmapBytes( DDSHeader ddsHeader, int mipLevel, int arrayIndex, float scale, float bias, out string strError, byte[] bitMapBytes, bool autoRange, bool flipY )
		{
			strError = string.Empty;
			long faceInPitch = GetBitmapDataLength( mipLevel, arrayIndex ) / 12;
			DDSTexture2D face;
			DDSMip mip = GetAnyFace().GetMip( mipLevel, arrayIndex );
			long faceBitMapSize = mip.GetBitmapDataLength();

			// One face-sized scratch buffer is shared by all six faces; each face's GetBitmapBytes
			// overwrites it before its rows are copied out.
			byte[] image = null;
			try
			{
				image = new byte[faceBitMapSize];
			}
			catch ( Exception ex )
			{
				System.Windows.Forms.MessageBox.Show( "DDSTextureCube: GetBitmapBytes " + ex.Message, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error );
			}
			int inoffset = 0;
			int faceImageLen = mip.GetWidth() * 4;// every texture is 4 bytes per pixel
			// Byte pitch of a full cross row: the render width is four face widths, so with
			// 64-pixel faces faceImageLen is 256 and outPitch is 1024.
			int outPitch = GetRenderWidth( mipLevel, arrayIndex ) * 4;// every texture is 4 bytes per pixel

			// row 0
			// ------
			// pos y
			face = positiveY;
			if ( face != null )
			{
				inoffset = 0;
				mip = face.GetMip( mipLevel, arrayIndex );
				// Each face's call replaces strError, so afterwards it holds only the message from
				// the last face drawn.
				mip.GetBitmapBytes( ddsHeader, scale, bias, out strError, image, autoRange );
				// +Y sits in row 0, column 1, so it starts one face width in bytes along the first
				// output row.
				long outOffset = mip.GetWidth() * 4;
				for ( int j = 0; j < mip.GetHeight(); j++ )
				{
					// Each pass copies one face row of faceImageLen bytes, then steps the source
					// by that row and the destination by a full cross row.
					Buffer.BlockCopy( image, inoffset, bitMapBytes, (int)outOffset, faceImageLen );
					inoffset += faceImageLen;
					outOffset += outPitch;
				}
			}

			// row 1
			// ------
			// neg x
			face = negativeX;
			if ( face != null )
			{
				inoffset = 0;
				mip = face.GetMip( mipLevel, arrayIndex );
				mip.GetBitmapBytes( ddsHeader, scale, bias, out strError, image, autoRange );
				// Start of the middle band. At 4 bytes per pixel, four face byte lengths equal a
				// face height's worth of outPitch rows: 16384 * 4 = 65536 = 64 * 1024 for 64-pixel
				// faces.
				long outOffset = (faceInPitch * 4);
				for ( int j = 0; j < mip.GetHeight(); j++ )
				{
					Buffer.BlockCopy( image, inoffset, bitMapBytes, (int)outOffset, faceImageLen );
					inoffset += faceImageLen;
					outOffset += outPitch;
				}
			}

			// pos z
			face = positiveZ;
			if ( face != null )
			{
				inoffset = 0;
				mip = face.GetMip( mipLevel, arrayIndex );
				mip.GetBitmapBytes( ddsHeader, scale, bias, out strError, image, autoRange );
				// Columns step by one face row in bytes, so +Z, +X and -Z start one, two and three
				// face widths into the middle band.
				long outOffset = (faceInPitch * 4) + (mip.GetWidth() * 4);
				for ( int j = 0; j < mip.GetHeight(); j++ )
				{
					Buffer.BlockCopy( image, inoffset, bitMapBytes, (int)outOffset, faceImageLen );
					inoffset += faceImageLen;
					outOffset += outPitch;
				}
			}

			// pos x
			face = positiveX;
			if ( face != null )
			{
				inoffset = 0;
				mip = face.GetMip( mipLevel, arrayIndex );
				mip.GetBitmapBytes( ddsHeader, scale, bias, out strError, image, autoRange );
				long outOffset = (faceInPitch * 4) + ((mip.GetWidth() * 4) * 2);
				for ( int j = 0; j < mip.GetHeight(); j++ )
				{
					Buffer.BlockCopy( image, inoffset, bitMapBytes, (int)outOffset, faceImageLen );
					inoffset += faceImageLen;
					outOffset += outPitch;
				}
			}

			// neg z
			face = negativeZ;
			if ( face != null )
			{
				inoffset = 0;
				mip = face.GetMip( mipLevel, arrayIndex );
				mip.GetBitmapBytes( ddsHeader, scale, bias, out strError, image, autoRange );
				long outOffset = (faceInPitch * 4) + ((mip.GetWidth() * 4) * 3);
				for ( int j = 0; j < mip.GetHeight(); j++ )
				{
					Buffer.BlockCopy( image, inoffset, bitMapBytes, (int)outOffset, faceImageLen );
					inoffset += faceImageLen;
					outOffset += outPitch;
				}
			}

			// neg y
			face = negativeY;
			if ( face != null )
			{
				inoffset = 0;
				mip = face.GetMip( mipLevel, arrayIndex );
				mip.GetBitmapBytes( ddsHeader, scale, bias, out strError, image, autoRange );
				// -Y starts the bottom band, two face heights down (faceInPitch * 8), in column 1.
				long outOffset = (faceInPitch * 8) + (mip.GetWidth() * 4);
				for ( int j = 0; j < mip.GetHeight(); j++ )
				{
					Buffer.BlockCopy( image, inoffset, bitMapBytes, (int)outOffset, faceImageLen );
					inoffset += faceImageLen;
					outOffset += outPitch;
				}
			}

			image = null;
			// Returns true whatever the faces report. The six blank cells, and the cells of absent
			// faces, keep whatever bitMapBytes already held.
			return true;
		}

		/// <summary>
		/// The mip, render width and render height all come from the first loaded face, so at least
		/// one face must be loaded.
		/// </summary>
		public override DDSMip GetMip( int mipLevel, int arrayIndex )
		{
			return GetAnyFace().GetMip( mipLevel, arrayIndex );
		}

		public override int GetRenderWidth( int mipLevel, int arrayIndex )
		{
			return GetAnyFace().GetMip( mipLevel, arrayIndex ).GetWidth() * 4;
		}

		public override int GetRenderHeight( int mipLevel, int arrayIndex )
		{
			return GetAnyFace().GetMip( mipLevel, arrayIndex ).GetHeight() * 3;
		}

		/// <summary>
		/// Returns the first face in load order, or null before any face is loaded or after
		/// Cleanup.
		/// </summary>
		DDSTexture2D GetAnyFace()
		{
			if ( faces.Count > 0 )
			{
				return faces[0];
			}
			return null;
		}
		#endregion
		/// <summary>
		/// Each field is set only when the header flags that face; an absent face leaves its field
		/// null, which GetValue, GetRange and GetBitmapBytes check for.
		/// </summary>
		private DDSTexture2D positiveX;
		private DDSTexture2D negativeX;
		private DDSTexture2D positiveY;
		private DDSTexture2D negativeY;
		private DDSTexture2D positiveZ;
		private DDSTexture2D negativeZ;

		private List<DDSTexture2D> faces; // for convenience
	}
}
