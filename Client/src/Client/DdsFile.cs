/*
 * Parses a DDS texture held in a byte array and turns chosen mips into GDI+ bitmaps for display.
 * DDSHeader reads the fixed header fields and the optional DX10 extension through DDSHeaderDX10.
 * It then settles which DXGI format and bytes-per-pixel apply, and a DXGI or GL format name passed
 * by the caller can override them. DDS drives the whole load: Read clears earlier state, reads the
 * header, then picks a texture kind (array, cube, volume or 2D) that loads pixel data from the
 * offset the header computed. GetBitmap, GetValue and GetMip all go through that texture and
 * header, so Read must have succeeded first, and rendering runs on a BackgroundWorker that hands
 * the finished bitmap to a Picture.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Collections.Generic;

namespace Client
{
    /***************************************************************************************/
    // DDSHeader Class
    public class DDSHeader
    {
        /// <summary>
        /// Header fields in the order they appear in the file; Read fills each one from successive
        /// 4-byte values read with BitConverter.
        /// </summary>
        uint size;
        uint headerFlags;
        uint height;
        uint width;
        uint pitchOrLinearSize;
        /// <summary>
        /// A non-zero depth alone is enough for Read to treat the texture as a volume, even when
        /// the caps flag is clear.
        /// </summary>
        uint volumeDepth;
        uint mipMapCount;
        uint[] reserved1;   // 11 elements
        DDSPixelFormat ddsPixelFormat;

        uint surfaceFlags;
        uint cubemapFlags;
        uint[] reserved2;   // 3 elements

        /// <summary>
        /// Only created and filled when the pixel format's FourCC is DX10, so members that use it
        /// first check UseDX10Header.
        /// </summary>
        DDSHeaderDX10 headerDX10;

        // Extra information
        DDSPixelFormat.DXGI_FORMAT dxgiFormat;
        /// <summary>
        /// Bytes per pixel of the resolved DXGI format; zero until Read has settled the format.
        /// </summary>
        int bytesPerPixel;
        /// <summary>
        /// Offset in the raw array where pixel data begins; set only by a successful Read.
        /// </summary>
        int dataStartindex;
        /// <summary>
        /// Decoded from the cubemap caps word in Read; the six face flags record which faces the
        /// file says it holds.
        /// </summary>
        bool ddsCaps2CubeMap;
        bool ddsCaps2CubeMapPOSITIVEX;
        bool ddsCaps2CubeMapNEGATIVEX;
        bool ddsCaps2CubeMapPOSITIVEY;
        bool ddsCaps2CubeMapNEGATIVEY;
        bool ddsCaps2CubeMapPOSITIVEZ;
        bool ddsCaps2CubeMapNEGATIVEZ;
        bool ddsCaps2Volume; // DDSCAPS2_VOLUME
        /// <summary>
        /// When true, GLFormatName rather than the DXGI enum is what GetDXGIFormatName and the
        /// component lookup use.
        /// </summary>
        bool openGLImage = false;
        public string GLFormatName { get; set; }

        public bool GLImage { get { return openGLImage; } }
        public bool CUBEMAP_POSITIVEX { get { return this.ddsCaps2CubeMapPOSITIVEX; } }
        public bool CUBEMAP_NEGATIVEX { get { return this.ddsCaps2CubeMapNEGATIVEX; } }
        public bool CUBEMAP_POSITIVEY { get { return this.ddsCaps2CubeMapPOSITIVEY; } }
        public bool CUBEMAP_NEGATIVEY { get { return this.ddsCaps2CubeMapNEGATIVEY; } }
        public bool CUBEMAP_POSITIVEZ { get { return this.ddsCaps2CubeMapPOSITIVEZ; } }
        public bool CUBEMAP_NEGATIVEZ { get { return this.ddsCaps2CubeMapNEGATIVEZ; } }
        public int DataStartIndex { get { return dataStartindex; } }
        public uint MipCount { get { return this.mipMapCount; } }

        /// <summary>
        /// Allocates the reserved arrays and the pixel-format reader that Read fills in place; an
        /// allocation failure is only shown in a dialog, and construction then continues.
        /// </summary>
        public DDSHeader()
        {
            try
            {
                reserved1 = new uint[11];
                ddsPixelFormat = new DDSPixelFormat();
reserved2 = new uint[3];
            }
            catch (Exception ex)
            { MessageBox.Show("DDSHeader: Constructor " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error); }
            bytesPerPixel = 0;
        }
        
        public int GetWidth()
        {
            return (int)width;
        }
        public int GetHeight()
        {
            return (int)height;
        }

        /// <summary>
        /// MAKEFOUR packs the characters low byte first, so 'D','X','1','0' becomes 0x30315844, the
        /// value a DX10 FourCC holds when read as a uint.
        /// </summary>
        public bool UseDX10Header()
        { // Set when FourCC == DX10
            uint fourCC = this.ddsPixelFormat.GetFourCC();
            UInt32 FourCCDX10 = MAKEFOUR((byte)'D', (byte)'X', (byte)'1', (byte)'0');
            if (fourCC == FourCCDX10) return true;
            return false;
        }

        /// <summary>
        /// Marks the header as GL-described and stores the GL format name used later for display
        /// and component lists.
        /// </summary>
        public void SetGLImageAndFormatName(bool flag, string strGLFormat)
        {
            openGLImage = flag;
            GLFormatName = strGLFormat;
        }

        //************************************************
        //    Reads 128 byte header (or 148 bytes with DX10 header)
        //************************************************
        public bool Read(byte[] rawData, string strDXGI_Format, out string errString, bool isGL, out bool supported)
        {
            errString = string.Empty;
            // Anything shorter than 128 bytes cannot hold the 4-byte magic plus the 124-byte
            // header, so it is rejected before any field is read.
            if (rawData == null || rawData.Length < 128)
            {
                supported = false;
                return false;
            }

            // A GL override name marks the image as GL from the start; the branches below may set
            // the name again.
            if (strDXGI_Format != string.Empty)
            {
                if (isGL)
                    this.SetGLImageAndFormatName(true, strDXGI_Format);
            }

            // index always holds the offset of the field just read, because each read first adds
            // 4: size comes from offset 4, past the magic, and mipMapCount from offset 28.
            int index = 0;
            int stepSize = 4;		// UInt32 is 4 bytes
            size = BitConverter.ToUInt32(rawData, index = index + stepSize);
            headerFlags = BitConverter.ToUInt32(rawData, index = index + stepSize);
            height = BitConverter.ToUInt32(rawData, index = index + stepSize);
            width = BitConverter.ToUInt32(rawData, index = index + stepSize);
            pitchOrLinearSize = BitConverter.ToUInt32(rawData, index = index + stepSize);
            volumeDepth = BitConverter.ToUInt32(rawData, index = index + stepSize);
            mipMapCount = BitConverter.ToUInt32(rawData, index = index + stepSize);

            // The eleven reserved words come from offsets 32 to 72, leaving index at 72 when the
            // pixel-format reader takes over.
            for (uint i = 0; i < 11; i++)
                reserved1[i] = BitConverter.ToUInt32(rawData, index = index + stepSize);

            // The pixel-format reader continues the same advance-then-read pattern and returns the
            // offset of its last field, so the caps reads below carry on from there.
            index = ddsPixelFormat.Read(rawData, index, stepSize);

            surfaceFlags = BitConverter.ToUInt32(rawData, index = index + stepSize);
            cubemapFlags = BitConverter.ToUInt32(rawData, index = index + stepSize);
            // Each caps bit becomes its own flag: 0x200 marks a cubemap, 0x400 through 0x8000 mark
            // the six faces, and 0x200000 marks a volume.
            ddsCaps2CubeMap = (cubemapFlags & 0x00000200) != 0;
            ddsCaps2CubeMapPOSITIVEX = ((cubemapFlags & 0x00000400) != 0);
            ddsCaps2CubeMapNEGATIVEX = ((cubemapFlags & 0x00000800) != 0);
            ddsCaps2CubeMapPOSITIVEY = ((cubemapFlags & 0x00001000) != 0);
            ddsCaps2CubeMapNEGATIVEY = ((cubemapFlags & 0x00002000) != 0);
            ddsCaps2CubeMapPOSITIVEZ = ((cubemapFlags & 0x00004000) != 0);
            ddsCaps2CubeMapNEGATIVEZ = ((cubemapFlags & 0x00008000) != 0);
            ddsCaps2Volume = ((cubemapFlags & 0x00200000) != 0);
        
            // A file with depth 4 but no volume bit still loads as a volume texture.
            if (volumeDepth > 0)
                ddsCaps2Volume = true;

            for (uint i = 0; i < 3; i++)
                reserved2[i] = BitConverter.ToUInt32(rawData, index = index + stepSize);

            // A DX10 FourCC means 20 more bytes follow the standard header, so the file must reach
            // at least 148 bytes.
            if (UseDX10Header())
            {
                if (rawData.Length < 148)
                {
                    supported = false;
                    return false;
                }
                try
                {
headerDX10 = new DDSHeaderDX10();
                }
                catch (Exception ex)
                { MessageBox.Show("DDSHeader: new DDSHeaderDX10 " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error); }
                // The extension reader continues from the current index and returns the offset of
                // its last field, which the data start below builds on.
                index = headerDX10.Read(rawData, index, stepSize);
                dxgiFormat = headerDX10.GetDXGIFormat();

                // Already has the size set from the ImageProperties (64,32 bits per channel)
                if (strDXGI_Format != string.Empty)
                {
                    // A non-empty override replaces the file's format: a GL name is mapped to its
                    // DXGI equivalent, any other name is parsed as DXGI, and the DX10 header is
                    // updated so its own name reports the same format.
                    if (isGL)
                    {
                        this.dxgiFormat = DDSPixelFormat.GLFormatStringToDXGI(strDXGI_Format);
                        this.SetBytesPerPixel(DDSPixelFormat.GetBytesPerPixels(this.dxgiFormat));
                        headerDX10.SetDXGIFormat(this.dxgiFormat);
                    }
                    else
                    {
                        this.dxgiFormat = DDSPixelFormat.GetDXGIFormatFromString(strDXGI_Format);
                        this.SetBytesPerPixel(DDSPixelFormat.GetBytesPerPixels(this.dxgiFormat));
                        headerDX10.SetDXGIFormat(this.dxgiFormat);
                    }
                }
                else
                {
                    // With no override, the file's own DXGI format is kept and its pixel size is
                    // looked up from it.
                    SetDXGIFormat(headerDX10.GetDXGIFormat());
                    this.SetBytesPerPixel(DDSPixelFormat.GetBytesPerPixels(this.dxgiFormat));
                }

                // An unsupported format fails the read with supported false, so DDS.Read never
                // loads image data for it.
                if (!DDSPixelFormat.IsDXGIFormatSupported(this.dxgiFormat))
                {
                    errString = "DXGI Format image is not supported: " + this.dxgiFormat.ToString() + " " + DDSPixelFormat.GetDXGIFormatAsString(this.dxgiFormat);
                    supported = false;
                    return false;
                }

                supported = true;
                // index is the start of the last 4-byte field read, so adding 4 gives the first
                // byte after the headers; when the extension's last field sits at offset 144, data
                // begins at 148.
                dataStartindex = index + 4;		// jump over the DDS_MAGIC
                return true;
            }
            else
            {
                // Without a DX10 header, a GL image with an empty or DXGI_FORMAT_UNKNOWN name has
                // its format inferred from the pixel-format block and the equivalent GL name
                // recorded. Otherwise the GL name is mapped to DXGI; for non-GL images an empty
                // name means infer, and any other name is parsed as DXGI.
                DDSPixelFormat.DXGI_FORMAT format = DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_UNKNOWN;
                if (isGL == true)
                {
                    if (strDXGI_Format == string.Empty ||
                        strDXGI_Format == "DXGI_FORMAT_UNKNOWN")
                    {
                        format = this.ddsPixelFormat.InterpretDXGIFormat();
                        this.dxgiFormat = format;
                        SetGLImageAndFormatName(true, DDSPixelFormat.GetEquivalentGLFormatString(format));
                    }
                    else
                    {
                        SetGLImageAndFormatName(true, strDXGI_Format);
                        format = DDSPixelFormat.GLFormatStringToDXGI(strDXGI_Format);
                        this.dxgiFormat = format;
                    }
                }
                else if (strDXGI_Format.Equals(string.Empty))
                {
                    format = this.ddsPixelFormat.InterpretDXGIFormat();
                }
                else
                {
                    format = DDSPixelFormat.GetDXGIFormatFromString(strDXGI_Format);
                }

                // Format and pixel size are stored before the support check, so a rejected header
                // still reports which format it found.
                SetDXGIFormat(format);
                SetBytesPerPixel(DDSPixelFormat.GetBytesPerPixels(format));

                if (!DDSPixelFormat.IsDXGIFormatSupported(format))
                {
                    errString = "DXGI Format image is not supported: " + format.ToString() + " " + DDSPixelFormat.GetDXGIFormatAsString(format);
                    supported = false;
                    return false;
                }

                // Same arithmetic as the DX10 branch: a last field at offset 124 gives data
                // starting at 128.
                dataStartindex = index + 4;		// jump over the DDS_MAGIC
                supported = true;
                return true;
            }
        }

        public int GetBytesPerPixel()
        { 
            return bytesPerPixel; 
        }
        public void SetBytesPerPixel(int byteCount)
        {
            this.bytesPerPixel = byteCount;
        }

        /// <summary>
        /// GL images report their GL name in both branches; other images take the name from the
        /// DX10 header when present, else from the format settled in Read.
        /// </summary>
        public string GetDXGIFormatName()
        {
            if (UseDX10Header())
            {
                if (this.openGLImage)
                {
                    return this.GLFormatName;
                }
                else
                {
                    return headerDX10.GetDXGIFormatName();
                }
            }
            else
            {
                if (this.openGLImage)
                {
                    return GLFormatName;
                }
                else
                {
                    return DDSPixelFormat.GetDXGIFormatAsString(this.dxgiFormat);
                }
            }

        }

        public DDSPixelFormat.DXGI_FORMAT GetDXGIFormat()
        {
            return this.dxgiFormat;
        }

        public bool IsTextureCube()
        {
            return this.ddsCaps2CubeMap;
        }

        public bool IsVolume()
        {
            return this.ddsCaps2Volume;
        }

        /// <summary>
        /// Files without a DX10 header always count as one image; with one, the stored array size
        /// is returned exactly as read.
        /// </summary>
        public uint GetArraySize()
        {
            if (UseDX10Header())
            {
                return this.headerDX10.GetArraySize();
            }
            else
            {
                return 1;
            }
        }
        public uint GetVolumeDepth()
        {
            // For a volume texture, the dwDepth property should be non-zero and the dwCaps2 property should have DDSCAPS2_VOLUME set.
            return this.volumeDepth;
        }

        /// <summary>
        /// Packs four bytes into a uint with ch0 in the lowest byte and ch3 in the highest.
        /// </summary>
        private UInt32 MAKEFOUR(byte ch0, byte ch1, byte ch2, byte ch3)
        {
            return ((UInt32)ch0) | ((UInt32)ch1 << 8) | ((UInt32)ch2 << 16) | ((UInt32)ch3 << 24);
        }

        private void SetDXGIFormat(DDSPixelFormat.DXGI_FORMAT format)
        {
            dxgiFormat = format;
        }
    }
    //***********
    // DDSHeaderDX10 class:
    public class DDSHeaderDX10
    {
        /// <summary>
        /// Fields of the 20-byte DX10 extension, in file order.
        /// </summary>
        DDSPixelFormat.DXGI_FORMAT dxgiFormat;
        uint resourceDimension;
        uint miscFlag;		// see DDS_RESOURCE_MISC_FLAG
        uint arraySize;
        uint reserved;

        public DDSHeaderDX10()
        {
            dxgiFormat = DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_UNKNOWN;
            resourceDimension = 0;
            miscFlag = 0;
            arraySize = 0;
            reserved = 0;
        }

        public DDSPixelFormat.DXGI_FORMAT GetDXGIFormat()
        {
            return this.dxgiFormat;
        }
        public void SetDXGIFormat(DDSPixelFormat.DXGI_FORMAT format)
        {
            dxgiFormat = format;
        }

        public string GetDXGIFormatName()
        {
            return DDSPixelFormat.GetDXGIFormatAsString(this.dxgiFormat);
        }
        /// <summary>
        /// Reads the five extension fields with the same advance-then-read step as DDSHeader and
        /// returns the offset of the last one; given index 124 it reads offsets 128 through 144 and
        /// returns 144.
        /// </summary>
        public int Read(byte[] rawData, int index, int stepSize)
        {
            // The raw uint is cast through int into the DXGI enum, so a value with no named member
            // is kept as an unnamed enum value.
            this.dxgiFormat = (DDSPixelFormat.DXGI_FORMAT)(int)BitConverter.ToUInt32(rawData, index = index + stepSize);
            this.resourceDimension = BitConverter.ToUInt32(rawData, index = index + stepSize);
            this.miscFlag = BitConverter.ToUInt32(rawData, index = index + stepSize);
            this.arraySize = BitConverter.ToUInt32(rawData, index = index + stepSize);
            this.reserved = BitConverter.ToUInt32(rawData, index = index + stepSize);
            return index;
        }

        public uint GetArraySize()
        {
            return this.arraySize;
        }
    }
    /***************************************************************************************/
    // DDS Class
    public class DDS
    {
        /// <summary>
        /// Header and texture are replaced on every Read and dropped by Cleanup; the methods that
        /// use them need a successful Read first.
        /// </summary>
        DDSHeader ddsHeader;
        DDSTexture texture;
        /// <summary>
        /// Set through the header's out parameter during Read.
        /// </summary>
        bool supported = false;
        /// <summary>
        /// Worker for the latest RenderBitmap call; each render creates a new one.
        /// </summary>
        BackgroundWorker worker;

        public bool FormatIsSupported { get { return this.supported; } }

        public DDS() { }
        /// <summary>
        /// The finalizer runs the same Cleanup that Read calls on entry.
        /// </summary>
        ~DDS() { Cleanup(); }

        /// <summary>
        /// GL images look up components by GL name and others by DXGI enum; both need a header, so
        /// Read must have run.
        /// </summary>
        public List<string> GetFormatComponentStrings()
        {
            if (this.GetHeader().GLImage)
            {
                return DDSPixelFormat.GetFormatComponentStringsGL(this.GetHeader().GLFormatName);
            }
            else
            {
                return DDSPixelFormat.GetFormatComponentStringsDXGI(this.GetHeader().GetDXGIFormat());
            }

        }
        /// <summary>
        /// Releases texture resources and drops both references, then forces a collection so large
        /// pixel buffers are freed before the next load.
        /// </summary>
        public void Cleanup()
        {
            if (this.texture != null) this.texture.Cleanup();
            this.ddsHeader = null;
            this.texture = null;
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
        /// <summary>
        /// Only one render runs at a time: a busy worker is asked to cancel, and the UI thread
        /// pumps messages until it stops, which also lets its completion event be delivered. Only
        /// then does a fresh worker start the new render.
        /// </summary>
        public void RenderBitmap(int arrayIndex, int mipLevel, float scale, float bias, string strError, bool flipY, Picture picture,bool autoRange)
        {
            DDSRenderArgs args = null;
            try
            {
            args = new DDSRenderArgs(arrayIndex, mipLevel, scale, bias,
        strError, flipY, picture,autoRange);
            }
            catch(Exception ex)
            { MessageBox.Show("DDS: RenderBitmap " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error); }

            if (worker != null && worker.IsBusy)
            {
                worker.CancelAsync();
                while (worker.IsBusy)
                {
                    Application.DoEvents();
                }
            }

            try
            {
                worker = new System.ComponentModel.BackgroundWorker();
            }
            catch (Exception ex)
            { MessageBox.Show("DDS: Constructor " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error); }

            // RenderFunction runs on the worker thread, while RenderCompleted is raised back on
            // the starting thread, which is where the Picture gets updated.
            worker.DoWork += new DoWorkEventHandler(RenderFunction);
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(RenderCompleted);
            worker.WorkerSupportsCancellation = true;
            worker.RunWorkerAsync(args);
        }
        /// <summary>
        /// Runs GetBitmap off the UI thread and passes the same args object back as the result, now
        /// carrying the bitmap.
        /// </summary>
        public void RenderFunction(object sender, DoWorkEventArgs e)
        {
            DDSRenderArgs args = e.Argument as DDSRenderArgs;
            args.ResultBitmap = GetBitmap(args.ArrayIndex, args.MipLevel, args.Scale, args.Bias, args.StrError, args.FlipY,args.AutoRange);
            e.Result = args;
        }
        /// <summary>
        /// The worker parameter shadows the render worker field; it is only polled for
        /// cancellation, and a cancelled load returns false without adding error text.
        /// </summary>
        public bool Read(byte[] rawData, string strDXGI_Format, bool isGL, out string errString,BackgroundWorker worker = null)
        {
            Cleanup();
            try
            {
                ddsHeader = new DDSHeader();
            }
            catch (Exception ex)
            {
                MessageBox.Show("DDS:Read: new DDSHeader failed " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                errString = "DDS:Read: new DDSHeader failed " + ex.Message;
                return false;
            }

            // A header failure returns the header's own error text, and supported keeps the value
            // the header set.
            if (!ddsHeader.Read(rawData, strDXGI_Format, out errString, isGL, out supported)) return false;

            if (worker != null && worker.CancellationPending) return false;

            try
            {
                // Load errors get a prefix naming the stage; exceptions are shown in a dialog and
                // also returned as text.
                if (!LoadImageData(rawData, worker, out errString))
                {
                    errString = "DDS:Read:LoadImageData " + errString;
                    return false;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("DDS:Read:LoadImageData " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                errString = "DDS:Read:LoadImageData " + ex.Message;
                return false;
            }

            return true;
        }

        public int GetWidth()
        {
            return this.ddsHeader.GetWidth();
        }
        public int GetHeight()
        {
            return this.ddsHeader.GetHeight();
        }

        public bool IsTextureCube()
        {
            return ddsHeader.IsTextureCube();
        }

        public uint GetArraySize()
        {
            return this.ddsHeader.GetArraySize();
        }

        public int GetBytesPerPixel()
        {
            return this.ddsHeader.GetBytesPerPixel();
        }
        public string GetDXGIFormatName()
        {
            // Returns an empty string when no header has been read.
            if (ddsHeader != null)
            {
                return ddsHeader.GetDXGIFormatName();
            }
            return string.Empty;
        }

        public string GetValue(int imX, int imY, int mipLevel, int arrayIndex, bool flipY,ref List<string> vals)
        {
            string strVal = string.Empty;
            // Unsupported formats return the format name with a note instead of using the texture,
            // which is never loaded when the header rejected the format.
            if(supported == false)
            {
                if(ddsHeader != null)
                    strVal = ddsHeader.GetDXGIFormatName();

                strVal += "(Format not supported) ";
                return strVal;
            }
            string strColors = string.Empty;
            // strColors is passed empty; the texture formats the pixel value for the given mip,
            // array slice and orientation.
            strVal = this.texture.GetValue(imX, imY, strColors, this.ddsHeader, mipLevel, arrayIndex,flipY,ref vals);

            return strVal;
        }
        /// <summary>
        /// Takes the array index first but passes the mip level first to the texture; with no
        /// texture loaded it shows an error dialog and returns null.
        /// </summary>
        public DDSMip GetMip(int arrayIndex, int mipLevel)
        {
            if (this.texture != null)
            {
                return this.texture.GetMip(mipLevel, arrayIndex);
            }

            string strError = "DDS no texture.";
            MessageBox.Show(strError, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);

            return null;
        }
        public DDSHeader GetHeader() { return this.ddsHeader; }

        /// <summary>
        /// Checks the header's resolved format directly rather than the stored supported flag; it
        /// needs a header, so Read must have run.
        /// </summary>
        public bool IsSupported()
        {
            return DDSPixelFormat.IsDXGIFormatSupported(this.GetHeader().GetDXGIFormat());
        }
        /// <summary>
        /// Builds a bitmap from one mip of one slice. The texture fills a byte buffer sized by
        /// GetBitmapDataLength, given scale, bias, autoRange and flipY, and the bytes are copied
        /// into a locked bitmap of the texture's render size; null comes back when allocation,
        /// conversion or bitmap creation fails.
        /// </summary>
        public Bitmap GetBitmap(int arrayIndex, int mipLevel, float scale, float bias, string strError, bool flipY, bool autoRange)
        {
            Bitmap bitmap = null;

            long dataLength = this.texture.GetBitmapDataLength(mipLevel, arrayIndex);
            byte[] bitmapBytes = null;
            try
            {
            bitmapBytes = new byte[dataLength];
            }
            catch (Exception ex)
            { MessageBox.Show("DDS: GetBitmap " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error); return null;}
            if (!this.texture.GetBitmapBytes(this.ddsHeader, mipLevel, arrayIndex, scale, bias, out strError, bitmapBytes, autoRange,flipY))
            {
                strError = "GetBitmapBytes failed.";
                return bitmap;
            }

            int width = this.texture.GetRenderWidth(mipLevel, arrayIndex);
            int height = this.texture.GetRenderHeight(mipLevel, arrayIndex);

            PixelFormat format;
            // Every bitmap uses the single pixel format DDSPixelFormat supplies, so the texture's
            // bytes must already be laid out in that format.
            DDSPixelFormat.GetBitMapFormat(out format);
            try
            {
bitmap = new Bitmap(width, height, format);
            }
            catch (Exception ex)
            { MessageBox.Show("DDS: GetBitmap " + ex.Message + " Width: " + width.ToString() + " Height: " + height.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error); return null; }

            BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.WriteOnly, bitmap.PixelFormat);
            // The copy is one contiguous block from Scan0, so the buffer must match the locked
            // rows, stride included, and must be no longer than stride times height.
            Marshal.Copy(bitmapBytes, 0, bitmapData.Scan0, bitmapBytes.Length);
            bitmap.UnlockBits(bitmapData);
            // Invert the y-axis so that it is displayed correctly
            if (flipY)
            {
                // Rotating 180 degrees and then mirroring horizontally leaves a pure vertical
                // flip.
                bitmap.RotateFlip(RotateFlipType.Rotate180FlipX);
            }
            // Dropping the buffer and collecting at once frees the large temporary array before
            // the bitmap is handed back.
            bitmapBytes = null;
            GC.Collect();
            GC.WaitForPendingFinalizers();
            return bitmap;
        }
        /// <summary>
        /// Passes the texture's value range for one mip and slice back through min and max.
        /// </summary>
        public bool GetRange(int mipLevel, int arrayIndex, ref float min, ref float max)
        {
            return this.texture.GetRange(mipLevel, arrayIndex, ref min, ref max);
        }

        // Read the image data according to it's format type and set it in a byte PicBox 
        private bool LoadImageData(byte[] rawdData, BackgroundWorker worker, out string errString)
        {
            errString = string.Empty;
            // Stops early if the loading worker was cancelled, before any texture is created.
            if (worker != null && worker.CancellationPending) return false;
            int index = this.ddsHeader.DataStartIndex;

            // Order matters: cubemap arrays are rejected first, then any array loads as an array,
            // then cubes, then volumes, and everything else is a plain 2D texture. An array size
            // of 6 with no cube flag loads as an array even if the volume bit is set.
            if (this.ddsHeader.IsTextureCube() && this.ddsHeader.GetArraySize() > 1)
            {
                errString = "Cubemap arrays are not supported yet.";
                return false;
            }
            if (this.ddsHeader.GetArraySize() > 1)
            {
                texture = new DDSTextureArray();
                index = texture.LoadImageData(rawdData, index, this.ddsHeader);
                if (worker != null && worker.CancellationPending) return false;
                return true;
            }
            if (this.ddsHeader.IsTextureCube())
            {
                texture = new DDSTextureCube();
                index = texture.LoadImageData(rawdData, index, this.ddsHeader);
                if (worker != null && worker.CancellationPending) return false;
                return true;
            }
            if (this.ddsHeader.IsVolume())
            {
                texture = new DDSTextureVolume();
                texture.LoadImageData(rawdData, index, this.ddsHeader);
                if (worker != null && worker.CancellationPending) return false;
                return true;
            }
            else
            {
                if (worker != null && worker.CancellationPending) return false;
                texture = new DDSTexture2D();
                // Read the first image
                index = texture.LoadImageData(rawdData, index, this.ddsHeader);
                if (worker != null && worker.CancellationPending) return false;
                return true;
            }
        }
        void RenderCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // A cancelled render records "Cancelled." in its args and leaves the Picture
            // untouched.
            if (e.Cancelled)
            {
                (e.Result as DDSRenderArgs).StrError = "Cancelled.";
                return;
            }
            // On success the bitmap goes to the Picture and the args drop their reference, so the
            // Picture holds the only one; if the render threw, nothing changes.
            if (e.Error == null)
            {
                DDSRenderArgs args = (DDSRenderArgs)e.Result;
                args.ParentPicture.Image = args.ResultBitmap;
                args.ParentPicture.ImageEnabled = true;
                args.ResultBitmap = null;
            }
        }
    }
}
