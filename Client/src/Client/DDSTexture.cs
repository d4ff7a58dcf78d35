/*
 * Defines the texture interface the viewer uses to query decoded DDS data, plus a 2D texture that
 * keeps one DDSMip per mip level. Each base virtual only shows a message box and returns a neutral
 * value. Loading walks the raw byte array in sequence: each mip's Set reads its bytes and returns
 * where the next begins, and LoadImageData hands that index back so textures can be read one after
 * another. Queries take a mip level and an array index; the 2D type ignores the array index.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Client
{
    public class DDSTexture
    {
        public DDSTexture()
        {

        }

        /// <summary>
        /// Each base virtual shows a message box and returns a neutral value: the unchanged index,
        /// zero, null or false. Calling one on a type that does not override it is therefore
        /// visible to the user but does not throw.
        /// </summary>
        public virtual int LoadImageData(byte[] rawdData, int dataStartIndex, DDSHeader ddsHeader)
        {
            System.Windows.Forms.MessageBox.Show("LoadImageData is not overridden.");
             return dataStartIndex;
        }

        public virtual void Cleanup()
        {
            System.Windows.Forms.MessageBox.Show("Cleanup is not overridden.");
        }

        public virtual string GetValue(int imX, int imY, string str, DDSHeader ddsHeader, int mipLevel, int currentArrayIndex, bool flipY, ref List<String> vals)
        {
            System.Windows.Forms.MessageBox.Show("GetValue is not overridden.");
            return "GetValue is not overridden.";
        }

        public virtual bool GetRange(int mipLevel, int arrayIndex, ref float min, ref float max)
        {
            System.Windows.Forms.MessageBox.Show("GetRange is not overridden.");
            min = 0;
            max = 0; 
            return false;
        }

        public virtual int GetMipWidth(int mipLevel, int arrayIndex)
        {
            System.Windows.Forms.MessageBox.Show("GetMipWidth is not overridden.");
            return 0;
        }

        public virtual int GetMipHeight(int mipLevel, int arrayIndex)
        {
            System.Windows.Forms.MessageBox.Show("GetMipHeight is not overridden.");
            return 0;
        }

        public virtual DDSMip GetMip(int mipLevel, int arrayIndex)
        {
            System.Windows.Forms.MessageBox.Show("GetMip is not overridden.");
            return null;
        }

        public virtual bool GetBitmapBytes(DDSHeader ddsHeader, int mipLevel, int arrayIndex, float scale, float bias, out string strError, byte[] bitMapBytes, bool autoRange, bool flipY)
        {
            strError = "GetBitmapBytes is not overridden.";
            System.Windows.Forms.MessageBox.Show("GetBitmapBytes is not overridden.");
            return false;
        }

        public virtual long GetBitmapDataLength(int mipLevel, int arrayIndex)
        {
            System.Windows.Forms.MessageBox.Show("GetBitmapDataLength is not overridden");
            return 0;
        }

        public virtual int GetRenderWidth(int mipLevel, int arrayIndex)
        {
            System.Windows.Forms.MessageBox.Show("GetRenderWidth is not overridden");
            return 0;
        }

        public virtual int GetRenderHeight(int mipLevel, int arrayIndex)
        {
            System.Windows.Forms.MessageBox.Show("GetRenderHeight is not overridden");
            return 0;
        }
    }

    public class DDSTexture2D : DDSTexture
    {
        /// <summary>
        /// Holds one DDSMip per mip level, with level 0, the full-size image, first.
        /// </summary>
        List<DDSMip> mips;

        public DDSTexture2D()
            : base()
        {
            try
            {
                mips = new List<DDSMip>();
            }
            catch (Exception e)
            {
                MessageBox.Show("DDSTexture2D: DDSTexture2D " + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            
        }

        ~DDSTexture2D()
        {
            Cleanup();
            mips = null;
        }

        public override void Cleanup()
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


        /////////////////////////////////////////////////////////////
        /// <summary>
        /// Load our mip data and read all mip levels
        /// returns the data index following the last mip level read
        /// </summary>
        public override int LoadImageData(byte[] rawData, int dataStartIndex, DDSHeader ddsHeader)
        {
            return LoadMips(rawData, dataStartIndex, ddsHeader);
        }

        /// <summary>
        /// Reads MipCount levels in order, all with the header's bytes per pixel. For example, an
        /// 8×4 image with four levels yields mips of 8×4, 4×2, 2×1 and 1×1. The index returned is
        /// the byte just after the smallest level.
        /// </summary>
        public int LoadMips(byte[] rawData, int dataStartIndex, DDSHeader ddsHeader)
        {
            int bytesPerPixel = ddsHeader.GetBytesPerPixel();

            // Mip levels
            int width = ddsHeader.GetWidth();
            int height = ddsHeader.GetHeight();

            uint mipCount = ddsHeader.MipCount;
            uint alllevels = mipCount;
            for (int level = 0; level < alllevels; ++level)
            {
                DDSMip mip = null;
                try
                {
                    mip = new DDSMip();
                }
                catch (Exception e)
                {
                    MessageBox.Show("DDSTexture2D: LoadMips " + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                dataStartIndex = mip.Set(rawData, dataStartIndex, width, height, bytesPerPixel);
                mips.Add(mip);

                // As in the volume path, sizes are clamped to 1, so a non-square image never
                // reaches a size of 0 in a long mip chain.
                width = Math.Max(1, width / 2);
                height = Math.Max(1, height / 2);
            }

            return dataStartIndex;
        }

        public override string GetValue(int imX, int imY, string strFaceName, DDSHeader ddsHeader, int mipLevel, int currentArrayIndex, bool flipY, ref List<String> vals)
        {
            // An out-of-range level is reported twice: in a message box and in the returned text.
            if (mipLevel >= mips.Count)
            {
                MessageBox.Show("Mip level is out of range.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return "Mip Level out of range.";
            }
            // The DXGI format, its name and the GL flag come from the header and are passed to the
            // mip, which decodes the pixel.
            return mips[mipLevel].GetValue(imX, imY, strFaceName, ddsHeader.GetDXGIFormat(), ddsHeader.GetDXGIFormatName(), flipY, ddsHeader.GLImage, ref vals);
        }

        public override bool GetRange(int mipLevel, int arrayIndex, ref float min, ref float max)
        {
            if (mipLevel >= mips.Count)
            {
                MessageBox.Show("Mip level is out of range", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return mips[mipLevel].GetRange(ref min, ref max);
        }

        /// <summary>
        /// Every 2D query ignores arrayIndex. A 2D texture has a single element, so mipLevel alone
        /// selects the data.
        /// </summary>
        public override int GetMipWidth(int mipLevel, int arrayIndex)
        {
            return mips[mipLevel].GetWidth();
        }

        public override int GetMipHeight(int mipLevel, int arrayIndex)
        {
            return mips[mipLevel].GetHeight();
        }

        public override DDSMip GetMip(int mipLevel, int arrayIndex)
        {
            return mips[mipLevel];
        }

        public override bool GetBitmapBytes(DDSHeader ddsHeader, int mipLevel, int arrayIndex, float scale, float bias, out string strError, byte[] bitMapBytes, bool autoRange, bool flipY)
        {
            // flipY is not passed on here. The mip renders into bitMapBytes, which the caller
            // sizes with GetBitmapDataLength for the same level.
            return mips[mipLevel].GetBitmapBytes(ddsHeader, scale, bias, out strError, bitMapBytes, autoRange);
        }

        public override long GetBitmapDataLength(int mipLevel, int arrayIndex)
        {
            return mips[mipLevel].GetBitmapDataLength();
        }

        public override int GetRenderWidth(int mipLevel, int arrayIndex)
        {
            // A 2D texture shows one image, so its render size is the selected mip's size.
            return mips[mipLevel].GetWidth();
        }

        public override int GetRenderHeight(int mipLevel, int arrayIndex)
        {
            return mips[mipLevel].GetHeight();
        }

    }
}
