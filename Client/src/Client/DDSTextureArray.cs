/*
 * Represents a texture array as a list of 2D textures, one per array element, each with its own
 * full mip chain. LoadImageData reads the elements back to back from the raw data using the same
 * header, so each element's mips follow the previous element's last mip. An array index of -1
 * selects a view with all elements of one mip level side by side. Width, length, pixel lookup and
 * bitmap building all account for that layout. Other indices are checked with CheckIndex and
 * passed to the selected element.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Client
{
    public class DDSTextureArray : DDSTexture
    {
        /// <summary>
        /// Elements are kept in the order they appear in the raw data; after loading, the count
        /// equals the header's array size.
        /// </summary>
        List<DDSTexture2D> textures;

        public DDSTextureArray()
            : base()
        {
            try
            {
                textures = new List<DDSTexture2D>();
            }
            catch (Exception e)
            {
                MessageBox.Show("DDSTexture2D: DDSTexture2D " + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            
        }

        ~DDSTextureArray()
        {
            Cleanup();
            textures = null;
        }
        
        /////////////////////////////////////////////////////////////
        /// <summary>
        /// Clean up the textures
        /// </summary>
        public override void  Cleanup()
        {
            if (textures != null)
            {
                foreach (DDSTexture2D texture in textures)
                {
                    texture.Cleanup();
                }
                textures.Clear();
            }
        }

        /// <summary>
        /// Each DDSTexture2D reads MipCount levels and returns the index after its last level,
        /// which becomes the start of the next element. An array size of 0 reads nothing.
        /// </summary>
        public override int LoadImageData(byte[] rawData, int dataStartIndex, DDSHeader ddsHeader)
        {
            uint arraySize = ddsHeader.GetArraySize();
            for (int i = 0; i < arraySize; i++)
            {
                DDSTexture2D texture = new DDSTexture2D();
                dataStartIndex = texture.LoadImageData(rawData, dataStartIndex, ddsHeader);
                textures.Add(texture);
            }
            return dataStartIndex;
        }

        public override string GetValue(int imX, int imY, string outString, DDSHeader ddsHeader, int mipLevel, int arrayIndex, bool flipY, ref List<String> vals)
        {
            DDSMip mip = null;
            // handle arrays with width of -1, this signifies that the user wants to see the contiguous slices all at once
            // so we must multiplex the x values and show the right pixel from the slice
            if (arrayIndex == -1)
            {
                // Element 0 gives the per-element width at this level, used to turn a composite
                // column into an element and a local column. For example, width 64 and imX 150
                // give arrayIndex 2 and imX 22.
                mip = textures[0].GetMip(mipLevel, 0);
                if (mip != null)
                {
                    int width = mip.GetWidth();
                    arrayIndex = imX / width;
                    imX -= arrayIndex * width;
                }
            }
            // The element is chosen by indexing textures, since DDSTexture2D ignores the array
            // index passed to GetMip. The incoming outString is replaced by the element label.
            mip = textures[arrayIndex].GetMip(mipLevel, arrayIndex);
            outString = "(Array Element: " + arrayIndex.ToString() + ")";
            return mip.GetValue(imX, imY, outString, ddsHeader.GetDXGIFormat(), ddsHeader.GetDXGIFormatName(), flipY, ddsHeader.GLImage, ref vals);
        }

        /// <summary>
        /// Folds the range of every element at mipLevel into min and max, only ever widening them,
        /// so the result depends on the values the caller passes in. For example, passing 0 and 0
        /// with element ranges 0.2–1.5 and -0.5–0.8 yields -0.5 and 1.5. The per-element results
        /// are not checked, and the method returns true.
        /// </summary>
        public override bool GetRange(int mipLevel, int arrayIndex, ref float min, ref float max)
        {
            // Get the range from all textures in this array
            float currentMin = 0; float currentMax = 0;
            foreach (DDSTexture2D texture in textures)
            {
                texture.GetMip(mipLevel, arrayIndex).GetRange(ref currentMin, ref currentMax);
                if (currentMin < min)
                {
                    min = currentMin;
                }
                if (currentMax > max)
                {
                    max = currentMax;
                }
            }
            return true;
        }

        public override int GetMipWidth(int mipLevel, int arrayIndex)
        {
            // An invalid index, including -1, gives 0; the side-by-side size comes from
            // GetRenderWidth and GetRenderHeight instead.
            if (!CheckIndex(arrayIndex))
            {
                return 0;
            }

            return textures[arrayIndex].GetMip(mipLevel, arrayIndex).GetWidth();
        }

        public override int GetMipHeight(int mipLevel, int arrayIndex)
        {
            if (!CheckIndex(arrayIndex))
            {
                return 0;
            }

            return textures[arrayIndex].GetMip(mipLevel, arrayIndex).GetHeight();
        }

        /// <summary>
        /// -1 is rejected here, so callers with side-by-side branches let -1 through before
        /// calling CheckIndex.
        /// </summary>
        public bool CheckIndex(int arrayIndex)
        {
            if (arrayIndex >= textures.Count || arrayIndex == -1)
            {
                return false;
            }
            return true;
        }

        public override DDSMip GetMip(int mipLevel, int arrayIndex)
        {
            if (!CheckIndex(arrayIndex))
            {
                return null;
            }

            return textures[arrayIndex].GetMip(mipLevel, arrayIndex);
        }

        public override bool GetBitmapBytes(DDSHeader ddsHeader, int mipLevel, int arrayIndex, float scale, float bias, out string strError, byte[] bitMapBytes, bool autoRange, bool flipY)
        {
            if (arrayIndex != -1 && !CheckIndex(arrayIndex))
            {
                strError = "Index out of range.";
                return false;
            }

            if (arrayIndex == -1)
            {
                // The caller's buffer holds one element per array slot, so dividing its length by
                // the array size gives one element's bitmap. This scratch buffer is reused for
                // every element, since all elements have the same size at one level.
                byte[] sliceBitmap = new byte[bitMapBytes.Length / (int)ddsHeader.GetArraySize()];
                int offset = 0;
                int copyOffset = 0;
                int arrayCount = 0;
                foreach (DDSTexture2D texture in textures)
                {
                    DDSMip mip = texture.GetMip(mipLevel, arrayIndex);
                    if (mip == null)
                    {
                        strError = "No mip found.";
                        return false;
                    }

                    if (!mip.GetBitmapBytes(ddsHeader, scale, bias, out strError, sliceBitmap, autoRange))
                    {
                        strError = "No bitmap source data.";
                        return false;
                    }

                    copyOffset = 0;
                    // Output is 4 bytes per pixel. With width 32 and array size 3, each element
                    // row is 128 bytes and each composite row is 384 bytes; element 2 starts at
                    // byte 256 of every row.
                    int numBytesToCopy = mip.GetWidth() * 4;
                    int newWidth = mip.GetWidth() * (int)ddsHeader.GetArraySize() * 4;
                    offset = mip.GetWidth() * 4 * arrayCount;
                    for (int height = 0; height < mip.GetHeight(); ++height)
                    {
                        System.Buffer.BlockCopy(sliceBitmap, copyOffset, bitMapBytes, offset, numBytesToCopy);
                        copyOffset += numBytesToCopy;
                        offset += newWidth;
                    }
                    ++arrayCount;
                }
            }
            else
            {
                // A single element renders straight into the caller's buffer, which is then sized
                // for one element.
                textures[arrayIndex].GetMip(mipLevel, arrayIndex).GetBitmapBytes(ddsHeader, scale, bias, out strError, bitMapBytes, autoRange);
            }
            strError = string.Empty;

            return true;
        }

        public override long GetBitmapDataLength(int mipLevel, int arrayIndex)
        {
            if (arrayIndex != -1 && !CheckIndex(arrayIndex))
            {
                return 0;
            }

            if (arrayIndex == -1)
            {
                // The composite length is element 0's length times the element count, which
                // matches the buffer that GetBitmapBytes expects for -1.
                return textures[0].GetMip(mipLevel, arrayIndex).GetBitmapDataLength() * textures.Count;
            }
            return textures[arrayIndex].GetMip(mipLevel, arrayIndex).GetBitmapDataLength();
        }

        public override int GetRenderWidth(int mipLevel, int arrayIndex)
        {
            if (arrayIndex != -1 && !CheckIndex(arrayIndex))
            {
                return 0;
            }

            if (arrayIndex == -1)
            {
                // The composite is as wide as all elements placed next to each other.
                return textures[0].GetMip(mipLevel, arrayIndex).GetWidth() * textures.Count;
            }
            return textures[arrayIndex].GetMip(mipLevel, arrayIndex).GetWidth();
        }

        public override int GetRenderHeight(int mipLevel, int arrayIndex)
        {
            if (arrayIndex != -1 && !CheckIndex(arrayIndex))
            {
                return 0;
            }

            if (arrayIndex == -1)
            {
                // The composite is one element tall, so its height is element 0's height.
                return textures[0].GetMip(mipLevel, arrayIndex).GetHeight();
            }
            return textures[arrayIndex].GetMip(mipLevel, arrayIndex).GetHeight();
        }

    }
}
