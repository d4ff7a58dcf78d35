/*
 * Represents a volume texture as one DDSMipSlice per mip level, each holding that level's depth
 * slices as 2D mips. Loading reads the levels in order from the raw data, halving width, height
 * and depth after each level. Queries take a mip level and a slice index; -1 selects all slices of
 * that level side by side, handled either here or by DDSMipSlice. Other indices go to the selected
 * slice, whose GetMip returns null when the index is out of range.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Client
{
    public class DDSTextureVolume : DDSTexture
    {
        /// <summary>
        /// Indexed by mip level, with level 0 first.
        /// </summary>
        List<DDSMipSlice> mipSlices;

        public DDSTextureVolume()
            : base()
        {
            try
            {
                mipSlices = new List<DDSMipSlice>();
            }
            catch (Exception e)
            {
                MessageBox.Show("DDSTextureVolume: DDSTextureVolume " + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            
        }

        ~DDSTextureVolume()
        {
            Cleanup();
            mipSlices = null;
        }

        /////////////////////////////////////////////////////////////
        /// <summary>
        /// Clean up the mips
        /// </summary>
        public override void Cleanup()
        {
            if (mipSlices != null)
            {
                foreach (DDSMipSlice mipSlice in mipSlices)
                {
                    mipSlice.Cleanup();
                }
                mipSlices.Clear();
            }
        }

        /// <summary>
        /// dataStartIndex runs through every slice of every level. For example, 16×16×8 with three
        /// levels reads 8 slices of 16×16, then 4 of 8×8, then 2 of 4×4. Each dimension stops
        /// shrinking at 1.
        /// </summary>
        public override int LoadImageData(byte[] rawData, int dataStartIndex, DDSHeader ddsHeader)
        {
            int bytesPerPixel = ddsHeader.GetBytesPerPixel();

            // Mip levels
            int width = ddsHeader.GetWidth();
            int height = ddsHeader.GetHeight();
            int depth = (int)ddsHeader.GetVolumeDepth();
            int mipCount = (int)ddsHeader.MipCount;
            for (int level = 0; level < mipCount; ++level)
            {
                DDSMipSlice mipSlice = new DDSMipSlice();
                mipSlices.Add(mipSlice);
                dataStartIndex = mipSlice.LoadImageData(rawData, dataStartIndex, width, height, depth, bytesPerPixel);
                width = Max(width / 2, 1);
                height = Max(height / 2, 1);
                depth = Max(depth / 2, 1);
            }

            return dataStartIndex;
        }

        public override string GetValue(int imX, int imY, string outString, DDSHeader ddsHeader, int mipLevel, int arrayIndex, bool flipY, ref List<String> vals)
        {
            DDSMip mip = null;
            // handle slices with width of -1, this signifies that the user wants to see the contiguous slices all at once
            // so we must multiplex the x values and show the right pixel from the slice
            if (arrayIndex == -1) 
            {
                // Slice 0's width maps a composite column to a slice and a local column; for
                // example, width 16 and imX 40 give slice 2, column 8. If the level has no slices,
                // arrayIndex stays -1, GetMip returns null, and the call ends with the
                // out-of-range text.
                mip = mipSlices[mipLevel].GetMip(0);
                if (mip != null)
                {
                    int width = mip.GetWidth();
                    arrayIndex = imX / width;
                    imX -= arrayIndex * width;
                    outString = "(Volume Slice: " + arrayIndex.ToString() + ")";
                }                
            }

            mip = mipSlices[mipLevel].GetMip(arrayIndex);
            if (mip == null)
            {
                return "Mip out of range.";
            }

            // The label is rebuilt after the remap, so it names the slice actually read.
            outString = "(Volume Slice: " + arrayIndex.ToString() + ")";
            return mip.GetValue(imX, imY, outString, ddsHeader.GetDXGIFormat(), ddsHeader.GetDXGIFormatName(), flipY, ddsHeader.GLImage, ref vals);
        }

        public override bool GetRange(int mipLevel, int arrayIndex, ref float min, ref float max)
        {
            DDSMip mip = null;
            if (arrayIndex == -1)
            {
                // The whole-level view reports slice 0's range only.
                mip = mipSlices[mipLevel].GetMip(0);
                return mip.GetRange(ref min, ref max);
            }
            mip = mipSlices[mipLevel].GetMip(arrayIndex);
            if (mip == null)
            {
                return false;
            }
            return mip.GetRange(ref min, ref max);
        }

        public override int GetMipWidth(int mipLevel, int arrayIndex)
        {
            DDSMip mip = mipSlices[mipLevel].GetMip(arrayIndex);
            if (mip == null)
            {
                return 0;
            }
            return mip.GetWidth();
        }

        public override int GetMipHeight(int mipLevel, int arrayIndex)
        {
            DDSMip mip = mipSlices[mipLevel].GetMip(arrayIndex);
            if (mip == null)
            {
                return 0;
            }
            return mip.GetHeight();
        }

        public override DDSMip GetMip(int mipLevel, int arrayIndex)
        {
            return mipSlices[mipLevel].GetMip(arrayIndex);
        }

        public override bool GetBitmapBytes(DDSHeader ddsHeader, int mipLevel, int arrayIndex, float scale, float bias, out string strError, byte[] bitMapBytes, bool autoRange, bool flipY)
        {
            strError = string.Empty;
            // For -1, DDSMipSlice builds the side-by-side composite, and the buffer must be sized
            // by GetBitmapDataLength(mipLevel, -1). flipY is not used on either path.
            if (arrayIndex == -1)
            {
                mipSlices[mipLevel].GetBitmapBytes(ddsHeader, scale, bias, out strError, bitMapBytes, autoRange);
                return true;
            }
            DDSMip mip = mipSlices[mipLevel].GetMip(arrayIndex);
            if (mip == null)
            {
                strError = "Mip is NULL.";
                return false;
            }
            return mip.GetBitmapBytes(ddsHeader, scale, bias, out strError, bitMapBytes, autoRange);
        }

        public override long GetBitmapDataLength(int mipLevel, int arrayIndex)
        {
            if (arrayIndex == -1)
            {
                return mipSlices[mipLevel].GetBitmapDataLength();
            }
            return mipSlices[mipLevel].GetMip(arrayIndex).GetBitmapDataLength();
        }

        public override int GetRenderWidth(int mipLevel, int arrayIndex)
        {
            // DDSMipSlice treats -1 as the full composite width and any other index as that
            // slice's width.
            return mipSlices[mipLevel].GetRenderWidth(arrayIndex);
        }

        public override int GetRenderHeight(int mipLevel, int arrayIndex)
        {
            // All slices at one level share a height, and the composite is one slice tall. Slice
            // 0's height therefore serves both -1 and any other index.
            DDSMip mip = mipSlices[mipLevel].GetMip(0);
            if (mip == null)
            {
                return 0;
            }
            return mip.GetHeight();
        }

        /// <summary>
        /// Gives the larger of two ints; used to keep halved dimensions at 1 or more.
        /// </summary>
        private int Max(int a, int b)
        {
            return a > b ? a : b;
        }
    }
}
