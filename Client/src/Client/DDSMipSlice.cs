/*
 * Holds the 2D mips that make up one mip level of a volume texture, one DDSMip per depth slice,
 * and lays them out side by side for display. LoadImageData reads the slices in sequence from the
 * raw bytes. GetBitmapBytes renders each slice into a scratch buffer and copies it into a wide
 * composite bitmap. GetBitmapDataLength and GetRenderWidth give the composite's size so a caller
 * can allocate it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Client
{
    public class DDSMipSlice
    {
        /// <summary>
        /// Stored in depth order, and every entry has the width and height passed to LoadImageData.
        /// </summary>
        private List<DDSMip> mips;

        public DDSMipSlice()
        {
            mips = new List<DDSMip>();
        }

        ~DDSMipSlice()
        {
            Cleanup();
            mips = null;
        }

        public void Cleanup()
        {
            if (mips != null)
            {
                foreach (DDSMip mip in mips)
                {
                    mip.Cleanup();
                }
                mips.Clear();
            }
        }

        /// <summary>
        /// Each DDSMip.Set reads one width×height slice starting at dataStartIndex and returns
        /// where the next slice begins. The index after the last slice is returned, so the caller
        /// can read the next mip level from there. A depth of 0 adds nothing and returns the index
        /// unchanged.
        /// </summary>
        public int LoadImageData(byte[] rawData, int dataStartIndex, int width, int height, int depth, int bytesPerPixel)
        {
            for (int i = 0; i < depth; ++i)
            {
                DDSMip mip = new DDSMip();
                dataStartIndex = mip.Set(rawData, dataStartIndex, width, height, bytesPerPixel);
                mips.Add(mip);
            }
            return dataStartIndex;
        }

        public DDSMip GetMip(int index)
        {
            if (index >= mips.Count || index < 0)
            {
                return null;
            }
            return mips[index];
        }

        public bool GetBitmapBytes(DDSHeader ddsHeader, float scale, float bias, out string strError, byte[] bitMapBytes, bool autoRange)
        {
            strError = string.Empty;

            if (mips.Count == 0)
            {
                strError = "No mip data at this mip level";
                return false;
            }

            // The scratch buffer is sized from slice 0 and reused for every slice, which works
            // because all slices in one level have the same size.
            byte[] sliceBitmap = new byte[mips[0].GetBitmapDataLength()];
            int offset = 0;
            int copyOffset = 0;
            uint depth = 0;
            foreach (DDSMip mip in mips)
            {
                if (!mip.GetBitmapBytes(ddsHeader, scale, bias, out strError, sliceBitmap, autoRange))
                {
                    strError = "No bitmap source data.";
                    return false;
                }

                copyOffset = 0;
                // Output is 4 bytes per pixel. With width 4 and three slices, each source row is
                // 16 bytes and each composite row is 48 bytes. Slice 1 then starts at byte 16 of
                // every row and slice 2 at byte 32.
                int numBytesToCopy = mip.GetWidth() * 4;
                int newWidth = mip.GetWidth() * mips.Count * 4;
                offset = mip.GetWidth() * 4 * (int)depth;
                for (int height = 0; height < mip.GetHeight(); ++height)
                {
                    System.Buffer.BlockCopy(sliceBitmap, copyOffset, bitMapBytes, offset, numBytesToCopy);
                    copyOffset += numBytesToCopy;
                    offset += newWidth;
                }
                ++depth;
            }
            return true;
        }

        public long GetBitmapDataLength()
        {
            // This is the length of the side-by-side composite: one slice's length times the
            // number of slices. It needs at least one loaded slice.
            return mips[0].GetBitmapDataLength() * mips.Count;
        }

        public int GetRenderWidth(int index)
        {
            // -1 for slices means show the whole slice
            if (index == -1)
            {
                return mips[0].GetWidth() * mips.Count;
            }
            // For any index other than -1, this is the width of that single slice.
            return mips[index].GetWidth();
        }
    }
}
