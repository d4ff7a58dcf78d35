/*
 * Reads the pixel-format block of a DDS header and translates between three ways of naming a
 * texture format: the DXGI_FORMAT enum, DXGI name strings and GL internal format names. Read fills
 * eight fields from the raw header bytes, and InterpretDXGIFormat then derives a DXGI format from
 * the FourCC code or from the channel masks. The static helpers need no instance and share
 * glFormats and channelRegex. GL names go through the table to DXGI names, GetDXGIFormatFromString
 * parses those into the enum, and the enum's member names are split by channelRegex to give pixel
 * sizes and channel lists.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Text.RegularExpressions;

namespace Client
{
    /// <summary>
    /// The 32-byte pixel format block of a DDS header, plus the DXGI and GL format helpers that
    /// DDSHeader and DDSMip use. DXGI_FORMAT is numbered as DXGI numbers it, because the DX10
    /// header's format value is cast straight to it.
    /// </summary>
    public class DDSPixelFormat
    {
        /// <summary>
        /// GetBytesPerPixels and GetFormatComponentStringsDXGI parse each member's name after the
        /// DXGI_FORMAT_ prefix for channel letters and bit widths. Renaming a member therefore
        /// changes their results. A value cast in that has no member here cannot go through
        /// FormatName.
        /// </summary>
        public enum DXGI_FORMAT
        {
            /// <summary>
            /// Every failed lookup in this class falls back to 0. IsDXGIFormatSupported and
            /// GetBytesPerPixels treat it as 8-bit RGBA, so an unrecognised format is still drawn
            /// as 4-byte pixels.
            /// </summary>
            DXGI_FORMAT_UNKNOWN = 0,
            DXGI_FORMAT_R32G32B32A32_TYPELESS = 1,
            DXGI_FORMAT_R32G32B32A32_FLOAT = 2,
            DXGI_FORMAT_R32G32B32A32_UINT = 3,
            DXGI_FORMAT_R32G32B32A32_SINT = 4,
            DXGI_FORMAT_R32G32B32_TYPELESS = 5,
            DXGI_FORMAT_R32G32B32_FLOAT = 6,
            DXGI_FORMAT_R32G32B32_UINT = 7,
            DXGI_FORMAT_R32G32B32_SINT = 8,
            DXGI_FORMAT_R16G16B16A16_TYPELESS = 9,
            DXGI_FORMAT_R16G16B16A16_FLOAT = 10,
            DXGI_FORMAT_R16G16B16A16_UNORM = 11,
            DXGI_FORMAT_R16G16B16A16_UINT = 12,
            DXGI_FORMAT_R16G16B16A16_SNORM = 13,
            DXGI_FORMAT_R16G16B16A16_SINT = 14,
            DXGI_FORMAT_R32G32_TYPELESS = 15,
            DXGI_FORMAT_R32G32_FLOAT = 16,
            DXGI_FORMAT_R32G32_UINT = 17,
            DXGI_FORMAT_R32G32_SINT = 18,
            DXGI_FORMAT_R32G8X24_TYPELESS = 19,
            DXGI_FORMAT_D32_FLOAT_S8X24_UINT = 20,
            DXGI_FORMAT_R32_FLOAT_X8X24_TYPELESS = 21,
            DXGI_FORMAT_X32_TYPELESS_G8X24_UINT = 22,
            DXGI_FORMAT_R10G10B10A2_TYPELESS = 23,
            DXGI_FORMAT_R10G10B10A2_UNORM = 24,
            DXGI_FORMAT_R10G10B10A2_UINT = 25,
            DXGI_FORMAT_R11G11B10_FLOAT = 26,
            DXGI_FORMAT_R8G8B8A8_TYPELESS = 27,
            DXGI_FORMAT_R8G8B8A8_UNORM = 28,
            DXGI_FORMAT_R8G8B8A8_UNORM_SRGB = 29,
            DXGI_FORMAT_R8G8B8A8_UINT = 30,
            DXGI_FORMAT_R8G8B8A8_SNORM = 31,
            DXGI_FORMAT_R8G8B8A8_SINT = 32,
            DXGI_FORMAT_R16G16_TYPELESS = 33,
            DXGI_FORMAT_R16G16_FLOAT = 34,
            DXGI_FORMAT_R16G16_UNORM = 35,
            DXGI_FORMAT_R16G16_UINT = 36,
            DXGI_FORMAT_R16G16_SNORM = 37,
            DXGI_FORMAT_R16G16_SINT = 38,
            DXGI_FORMAT_R32_TYPELESS = 39,
            DXGI_FORMAT_D32_FLOAT = 40,
            DXGI_FORMAT_R32_FLOAT = 41,
            DXGI_FORMAT_R32_UINT = 42,
            DXGI_FORMAT_R32_SINT = 43,
            DXGI_FORMAT_R24G8_TYPELESS = 44,
            DXGI_FORMAT_D24_UNORM_S8_UINT = 45,
            DXGI_FORMAT_R24_UNORM_X8_TYPELESS = 46,
            DXGI_FORMAT_X24_TYPELESS_G8_UINT = 47,
            DXGI_FORMAT_R8G8_TYPELESS = 48,
            DXGI_FORMAT_R8G8_UNORM = 49,
            DXGI_FORMAT_R8G8_UINT = 50,
            DXGI_FORMAT_R8G8_SNORM = 51,
            DXGI_FORMAT_R8G8_SINT = 52,
            DXGI_FORMAT_R16_TYPELESS = 53,
            DXGI_FORMAT_R16_FLOAT = 54,
            DXGI_FORMAT_D16_UNORM = 55,
            DXGI_FORMAT_R16_UNORM = 56,
            DXGI_FORMAT_R16_UINT = 57,
            DXGI_FORMAT_R16_SNORM = 58,
            DXGI_FORMAT_R16_SINT = 59,
            DXGI_FORMAT_R8_TYPELESS = 60,
            DXGI_FORMAT_R8_UNORM = 61,
            DXGI_FORMAT_R8_UINT = 62,
            DXGI_FORMAT_R8_SNORM = 63,
            DXGI_FORMAT_R8_SINT = 64,
            DXGI_FORMAT_A8_UNORM = 65,
            DXGI_FORMAT_R1_UNORM = 66,
            DXGI_FORMAT_R9G9B9E5_SHAREDEXP = 67,
            DXGI_FORMAT_R8G8_B8G8_UNORM = 68,
            DXGI_FORMAT_G8R8_G8B8_UNORM = 69,
            DXGI_FORMAT_BC1_TYPELESS = 70,
            DXGI_FORMAT_BC1_UNORM = 71,
            DXGI_FORMAT_BC1_UNORM_SRGB = 72,
            DXGI_FORMAT_BC2_TYPELESS = 73,
            DXGI_FORMAT_BC2_UNORM = 74,
            DXGI_FORMAT_BC2_UNORM_SRGB = 75,
            DXGI_FORMAT_BC3_TYPELESS = 76,
            DXGI_FORMAT_BC3_UNORM = 77,
            DXGI_FORMAT_BC3_UNORM_SRGB = 78,
            DXGI_FORMAT_BC4_TYPELESS = 79,
            DXGI_FORMAT_BC4_UNORM = 80,
            DXGI_FORMAT_BC4_SNORM = 81,
            DXGI_FORMAT_BC5_TYPELESS = 82,
            DXGI_FORMAT_BC5_UNORM = 83,
            DXGI_FORMAT_BC5_SNORM = 84,
            DXGI_FORMAT_B5G6R5_UNORM = 85,
            DXGI_FORMAT_B5G5R5A1_UNORM = 86,
            DXGI_FORMAT_B8G8R8A8_UNORM = 87,
            DXGI_FORMAT_B8G8R8X8_UNORM = 88,
            DXGI_FORMAT_R10G10B10_XR_BIAS_A2_UNORM = 89,
            DXGI_FORMAT_B8G8R8A8_TYPELESS = 90,
            DXGI_FORMAT_B8G8R8A8_UNORM_SRGB = 91,
            DXGI_FORMAT_B8G8R8X8_TYPELESS = 92,
            DXGI_FORMAT_B8G8R8X8_UNORM_SRGB = 93,
            DXGI_FORMAT_BC6H_TYPELESS = 94,
            DXGI_FORMAT_BC6H_UF16 = 95,
            DXGI_FORMAT_BC6H_SF16 = 96,
            DXGI_FORMAT_BC7_TYPELESS = 97,
            DXGI_FORMAT_BC7_UNORM = 98,
            DXGI_FORMAT_BC7_UNORM_SRGB = 99,
            DXGI_FORMAT_AYUV = 100,
            DXGI_FORMAT_Y410 = 101,
            DXGI_FORMAT_Y416 = 102,
            DXGI_FORMAT_NV12 = 103,
            DXGI_FORMAT_P010 = 104,
            DXGI_FORMAT_P016 = 105,
            DXGI_FORMAT_420_OPAQUE = 106,
            DXGI_FORMAT_YUY2 = 107,
            DXGI_FORMAT_Y210 = 108,
            DXGI_FORMAT_Y216 = 109,
            DXGI_FORMAT_NV11 = 110,
            DXGI_FORMAT_AI44 = 111,
            DXGI_FORMAT_IA44 = 112,
            DXGI_FORMAT_P8 = 113,
            DXGI_FORMAT_A8P8 = 114,
            DXGI_FORMAT_B4G4R4A4_UNORM = 115
        };

        // DDS_PIXELFORMAT flags
        private const uint DDPF_ALPHAPIXELS = 0x1;
        private const uint DDPF_ALPHA = 0x2;
        /// <summary>
        /// When this bit is set, InterpretDXGIFormat decides by fourCC alone and never looks at the
        /// masks.
        /// </summary>
        private const uint DDPF_FOURCC = 0x4;
        private const uint DDPF_RGB = 0x40;
        private const uint DDPF_LUMINANCE = 0x20000;

        /// <summary>
        /// The GL internal formats the server names, and the DXGI layout their bytes arrive in.
        /// The first entry for a DXGI format is the one GetEquivalentGLFormatString returns.
        /// </summary>
        private static readonly string[,] glFormats = new string[,]
        {
            { "GL_RGBA8", "R8G8B8A8_UNORM" },
            { "GL_SRGB8_ALPHA8", "R8G8B8A8_UNORM_SRGB" },
            { "GL_RGBA8UI", "R8G8B8A8_UINT" },
            { "GL_RGBA8_SNORM", "R8G8B8A8_SNORM" },
            { "GL_RGBA8I", "R8G8B8A8_SINT" },
            { "GL_RGBA16", "R16G16B16A16_UNORM" },
            { "GL_RGBA16F", "R16G16B16A16_FLOAT" },
            { "GL_RGBA32F", "R32G32B32A32_FLOAT" },
            { "GL_RGBA32UI", "R32G32B32A32_UINT" },
            { "GL_RGB32F", "R32G32B32_FLOAT" },
            { "GL_RGB10_A2", "R10G10B10A2_UNORM" },
            { "GL_R11F_G11F_B10F", "R11G11B10_FLOAT" },
            { "GL_RG32F", "R32G32_FLOAT" },
            { "GL_RG16", "R16G16_UNORM" },
            { "GL_RG16F", "R16G16_FLOAT" },
            { "GL_RG8", "R8G8_UNORM" },
            { "GL_LUMINANCE8_ALPHA8", "R8G8_UINT" },
            { "GL_COMPRESSED_RED_RGTC1", "R8G8_UINT" },
            { "GL_COMPRESSED_RG_RGTC2", "R8G8_UINT" },
            { "GL_COMPRESSED_SIGNED_RED_RGTC1", "R8G8_SINT" },
            { "GL_COMPRESSED_SIGNED_RG_RGTC2", "R8G8_SINT" },
            { "GL_R32F", "R32_FLOAT" },
            { "GL_R32UI", "R32_UINT" },
            { "GL_R16", "R16_UNORM" },
            { "GL_R16F", "R16_FLOAT" },
            { "GL_R8", "R8_UNORM" },
            { "GL_R8UI", "R8_UINT" },
            { "GL_ALPHA8", "A8_UNORM" },
            { "GL_DEPTH_COMPONENT32F", "D32_FLOAT" },
            { "GL_DEPTH32F_STENCIL8", "D32_FLOAT_S8X24_UINT" },
            { "GL_DEPTH24_STENCIL8", "D24_UNORM_S8_UINT" },
            { "GL_DEPTH_COMPONENT24", "D24_UNORM_S8_UINT" },
            { "GL_DEPTH_COMPONENT16", "D16_UNORM" },
        };

        /// <summary>
        /// One channel of a format name and its width in bits, e.g. R32, G8, X24 or E5.
        /// </summary>
        private static readonly Regex channelRegex = new Regex(@"([RGBADSXE])(\d+)");

        /// <summary>
        /// Declared in the order Read fills them, which is the order of the eight values in the
        /// block. flags holds the DDPF_ bits, and each mask selects one channel's bits within a
        /// pixel of rgbBitCount bits.
        /// </summary>
        uint size;
        uint flags;
        uint fourCC;
        uint rgbBitCount;
        uint rBitMask;
        uint gBitMask;
        uint bBitMask;
        uint aBitMask;

        /// <summary>
        /// Reads the eight UInt32 values of the block. Like DDSHeader.Read, the index is advanced
        /// before each read, so index is the position of the value before the block and the
        /// return value is the position of its last value.
        /// </summary>
        public int Read(byte[] rawData, int index, int stepSize)
        {
            // With index 72 and stepSize 4, the values are read at 76, 80, … 104, and 104 is
            // returned. BitConverter reads in the machine's byte order and throws if rawData ends
            // before the last four bytes.
            size = BitConverter.ToUInt32(rawData, index = index + stepSize);
            flags = BitConverter.ToUInt32(rawData, index = index + stepSize);
            fourCC = BitConverter.ToUInt32(rawData, index = index + stepSize);
            rgbBitCount = BitConverter.ToUInt32(rawData, index = index + stepSize);
            rBitMask = BitConverter.ToUInt32(rawData, index = index + stepSize);
            gBitMask = BitConverter.ToUInt32(rawData, index = index + stepSize);
            bBitMask = BitConverter.ToUInt32(rawData, index = index + stepSize);
            aBitMask = BitConverter.ToUInt32(rawData, index = index + stepSize);
            // The caller continues from this position, so it must advance by stepSize again before
            // reading the next header value.
            return index;
        }

        /// <summary>
        /// Returned as Read left it, whether or not DDPF_FOURCC is set in flags.
        /// </summary>
        public uint GetFourCC()
        {
            return fourCC;
        }

        /// <summary>
        /// Works out the DXGI format of a file without a DX10 header from its FourCC code or its
        /// channel masks. A layout that matches nothing gives DXGI_FORMAT_UNKNOWN.
        /// </summary>
        public DXGI_FORMAT InterpretDXGIFormat()
        {
            // FourCC takes precedence. A file with this flag set and a code not listed below gives
            // UNKNOWN, even if its masks would have matched a case further down.
            if ((flags & DDPF_FOURCC) != 0)
            {
                switch (fourCC)
                {
                    // D3DFORMAT values stored as FourCC codes
                    case 36: return DXGI_FORMAT.DXGI_FORMAT_R16G16B16A16_UNORM;
                    case 110: return DXGI_FORMAT.DXGI_FORMAT_R16G16B16A16_SNORM;
                    case 111: return DXGI_FORMAT.DXGI_FORMAT_R16_FLOAT;
                    case 112: return DXGI_FORMAT.DXGI_FORMAT_R16G16_FLOAT;
                    case 113: return DXGI_FORMAT.DXGI_FORMAT_R16G16B16A16_FLOAT;
                    case 114: return DXGI_FORMAT.DXGI_FORMAT_R32_FLOAT;
                    case 115: return DXGI_FORMAT.DXGI_FORMAT_R32G32_FLOAT;
                    case 116: return DXGI_FORMAT.DXGI_FORMAT_R32G32B32A32_FLOAT;
                    case 0x31545844: return DXGI_FORMAT.DXGI_FORMAT_BC1_UNORM;   // "DXT1"
                    case 0x33545844: return DXGI_FORMAT.DXGI_FORMAT_BC2_UNORM;   // "DXT3"
                    case 0x35545844: return DXGI_FORMAT.DXGI_FORMAT_BC3_UNORM;   // "DXT5"
                    default: return DXGI_FORMAT.DXGI_FORMAT_UNKNOWN;
                }
            }

            // Only picks between the alpha and padded B8G8R8 variants and, further down, between
            // the two 16-bit luminance layouts. The R8G8B8A8 case ignores it.
            bool hasAlpha = (flags & DDPF_ALPHAPIXELS) != 0;
            if ((flags & DDPF_RGB) != 0 && rgbBitCount == 32)
            {
                // Red in the lowest byte, green next, blue in the third byte. The alpha mask is
                // not checked, so a file with no alpha bits still maps to R8G8B8A8_UNORM.
                if (rBitMask == 0x000000ff && gBitMask == 0x0000ff00 && bBitMask == 0x00ff0000)
                {
                    return DXGI_FORMAT.DXGI_FORMAT_R8G8B8A8_UNORM;
                }
                // Red and blue swapped. For example, flags 0x41 (RGB plus ALPHAPIXELS) with these
                // masks gives B8G8R8A8_UNORM, and flags 0x40 gives B8G8R8X8_UNORM.
                if (rBitMask == 0x00ff0000 && gBitMask == 0x0000ff00 && bBitMask == 0x000000ff)
                {
                    return hasAlpha ? DXGI_FORMAT.DXGI_FORMAT_B8G8R8A8_UNORM : DXGI_FORMAT.DXGI_FORMAT_B8G8R8X8_UNORM;
                }
                if (rBitMask == 0x000003ff && gBitMask == 0x000ffc00 && bBitMask == 0x3ff00000)
                {
                    return DXGI_FORMAT.DXGI_FORMAT_R10G10B10A2_UNORM;
                }
                // Only the red and green masks are compared. Any 32-bit RGB pixel with red in the
                // low half and green in the high half maps here.
                if (rBitMask == 0x0000ffff && gBitMask == 0xffff0000)
                {
                    return DXGI_FORMAT.DXGI_FORMAT_R16G16_UNORM;
                }
            }
            else if ((flags & DDPF_RGB) != 0 && rgbBitCount == 16)
            {
                // The red mask alone decides among the 16-bit layouts: five, five or four top bits
                // of red. The green, blue and alpha masks are not compared.
                switch (rBitMask)
                {
                    case 0xf800: return DXGI_FORMAT.DXGI_FORMAT_B5G6R5_UNORM;
                    case 0x7c00: return DXGI_FORMAT.DXGI_FORMAT_B5G5R5A1_UNORM;
                    case 0x0f00: return DXGI_FORMAT.DXGI_FORMAT_B4G4R4A4_UNORM;
                }
            }
            else if ((flags & DDPF_LUMINANCE) != 0)
            {
                // Reached when RGB is clear, or when RGB is set with a bit count other than 16 or
                // 32.
                if (rgbBitCount == 8)
                {
                    return DXGI_FORMAT.DXGI_FORMAT_R8_UNORM;
                }
                if (rgbBitCount == 16)
                {
                    // A 16-bit luminance pixel with alpha is read as two 8-bit channels; without
                    // alpha, as one 16-bit channel.
                    return hasAlpha ? DXGI_FORMAT.DXGI_FORMAT_R8G8_UNORM : DXGI_FORMAT.DXGI_FORMAT_R16_UNORM;
                }
            }
            else if ((flags & DDPF_ALPHA) != 0 && rgbBitCount == 8)
            {
                return DXGI_FORMAT.DXGI_FORMAT_A8_UNORM;
            }

            // Any layout not matched above ends here, e.g. a 24-bit RGB pixel or a 32-bit RGB
            // pixel with other masks.
            return DXGI_FORMAT.DXGI_FORMAT_UNKNOWN;
        }

        /// <summary>
        /// Maps a GL internal format name to the DXGI layout of its bytes. A name that is not a
        /// known GL format is read as a DXGI format name.
        /// </summary>
        public static DXGI_FORMAT GLFormatStringToDXGI(string glFormat)
        {
            // Linear search with an exact, case-sensitive comparison. For example, "GL_RGBA16F"
            // finds the row "R16G16B16A16_FLOAT", which parses to value 10.
            for (int i = 0; i < glFormats.GetLength(0); ++i)
            {
                if (glFormats[i, 0] == glFormat)
                {
                    return GetDXGIFormatFromString(glFormats[i, 1]);
                }
            }
            // Lets DXGI names pass through unchanged, e.g. "B8G8R8A8_UNORM", which the table
            // lacks. A name that is neither a GL nor a DXGI name gives UNKNOWN.
            return GetDXGIFormatFromString(glFormat);
        }

        /// <summary>
        /// The GL internal format whose bytes have this layout, or the DXGI name when GL has none.
        /// </summary>
        public static string GetEquivalentGLFormatString(DXGI_FORMAT format)
        {
            // Reverse lookup where the first matching row wins. R8G8_UINT returns
            // "GL_LUMINANCE8_ALPHA8", not one of the RGTC names after it, and D24_UNORM_S8_UINT
            // returns "GL_DEPTH24_STENCIL8". Each call parses every row it passes.
            for (int i = 0; i < glFormats.GetLength(0); ++i)
            {
                if (GetDXGIFormatFromString(glFormats[i, 1]) == format)
                {
                    return glFormats[i, 0];
                }
            }
            // The full enum name, prefix included, e.g. "DXGI_FORMAT_BC1_UNORM", which
            // GetDXGIFormatFromString accepts back unchanged.
            return GetDXGIFormatAsString(format);
        }

        /// <summary>
        /// Accepts the name with or without its "DXGI_FORMAT_" prefix, e.g. "R8G8B8A8_UNORM".
        /// An unknown name gives DXGI_FORMAT_UNKNOWN.
        /// </summary>
        public static DXGI_FORMAT GetDXGIFormatFromString(string dxgiFormat)
        {
            DXGI_FORMAT format;
            // A null argument throws NullReferenceException here. Surrounding spaces are dropped
            // before the prefix test.
            string name = dxgiFormat.Trim();
            // The prefix test is case-sensitive, so a lower-case prefix gets a second prefix added
            // and then fails to parse.
            if (!name.StartsWith("DXGI_FORMAT_"))
            {
                name = "DXGI_FORMAT_" + name;
            }
            // TryParse is case-sensitive here. IsDefined keeps only values that are members of the
            // enum, so any other parse result also ends as UNKNOWN.
            if (Enum.TryParse(name, out format) && Enum.IsDefined(typeof(DXGI_FORMAT), format))
            {
                return format;
            }
            return DXGI_FORMAT.DXGI_FORMAT_UNKNOWN;
        }

        public static string GetDXGIFormatAsString(DXGI_FORMAT format)
        {
            return format.ToString();
        }

        /// <summary>
        /// True for the formats DDSMip can turn into a bitmap. UNKNOWN is read as 8-bit RGBA.
        /// </summary>
        public static bool IsDXGIFormatSupported(DXGI_FORMAT format)
        {
            // Block-compressed, video and palette formats are absent, so callers must check this
            // before DDSMip builds a bitmap from such data.
            switch (format)
            {
                case DXGI_FORMAT.DXGI_FORMAT_UNKNOWN:
                case DXGI_FORMAT.DXGI_FORMAT_R32G32B32A32_FLOAT:
                case DXGI_FORMAT.DXGI_FORMAT_R16G16B16A16_FLOAT:
                case DXGI_FORMAT.DXGI_FORMAT_R16G16B16A16_SNORM:
                case DXGI_FORMAT.DXGI_FORMAT_R32G32_FLOAT:
                case DXGI_FORMAT.DXGI_FORMAT_R32G32_SINT:
                case DXGI_FORMAT.DXGI_FORMAT_R32_FLOAT_X8X24_TYPELESS:
                case DXGI_FORMAT.DXGI_FORMAT_D32_FLOAT_S8X24_UINT:
                case DXGI_FORMAT.DXGI_FORMAT_R8G8B8A8_UNORM:
                case DXGI_FORMAT.DXGI_FORMAT_R8G8B8A8_UNORM_SRGB:
                case DXGI_FORMAT.DXGI_FORMAT_R8G8B8A8_UINT:
                case DXGI_FORMAT.DXGI_FORMAT_R8G8B8A8_SNORM:
                case DXGI_FORMAT.DXGI_FORMAT_R16G16_TYPELESS:
                case DXGI_FORMAT.DXGI_FORMAT_R16G16_FLOAT:
                case DXGI_FORMAT.DXGI_FORMAT_R16G16_UNORM:
                case DXGI_FORMAT.DXGI_FORMAT_R16G16_UINT:
                case DXGI_FORMAT.DXGI_FORMAT_R16G16_SNORM:
                case DXGI_FORMAT.DXGI_FORMAT_R16G16_SINT:
                case DXGI_FORMAT.DXGI_FORMAT_D32_FLOAT:
                case DXGI_FORMAT.DXGI_FORMAT_R32_FLOAT:
                case DXGI_FORMAT.DXGI_FORMAT_R32_UINT:
                case DXGI_FORMAT.DXGI_FORMAT_R32_SINT:
                case DXGI_FORMAT.DXGI_FORMAT_D24_UNORM_S8_UINT:
                case DXGI_FORMAT.DXGI_FORMAT_R24_UNORM_X8_TYPELESS:
                case DXGI_FORMAT.DXGI_FORMAT_R8G8_UNORM:
                case DXGI_FORMAT.DXGI_FORMAT_R8G8_UINT:
                case DXGI_FORMAT.DXGI_FORMAT_R8G8_SINT:
                case DXGI_FORMAT.DXGI_FORMAT_R16_FLOAT:
                case DXGI_FORMAT.DXGI_FORMAT_D16_UNORM:
                case DXGI_FORMAT.DXGI_FORMAT_R16_UNORM:
                case DXGI_FORMAT.DXGI_FORMAT_R8_UNORM:
                case DXGI_FORMAT.DXGI_FORMAT_R8_UINT:
                case DXGI_FORMAT.DXGI_FORMAT_A8_UNORM:
                case DXGI_FORMAT.DXGI_FORMAT_B8G8R8A8_UNORM:
                case DXGI_FORMAT.DXGI_FORMAT_B8G8R8X8_UNORM:
                case DXGI_FORMAT.DXGI_FORMAT_B8G8R8A8_UNORM_SRGB:
                case DXGI_FORMAT.DXGI_FORMAT_B8G8R8X8_UNORM_SRGB:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// The size of one pixel: the channel widths in the format name added up, so
        /// R32G8X24_TYPELESS gives 8 and D24_UNORM_S8_UINT gives 4. UNKNOWN is read as 8-bit RGBA.
        /// Block-compressed and video formats have no per-pixel size and give 0.
        /// </summary>
        public static int GetBytesPerPixels(DXGI_FORMAT format)
        {
            // Handled first because the name "UNKNOWN" has no channel widths and would otherwise
            // give 0.
            if (format == DXGI_FORMAT.DXGI_FORMAT_UNKNOWN)
            {
                return 4;
            }
            int bits = 0;
            // Sums every letter-and-digits run in the name. R16G16B16A16_FLOAT gives 16×4 = 64
            // bits, so 8 bytes; R9G9B9E5_SHAREDEXP gives 9+9+9+5 = 32 bits, so 4 bytes. Letters
            // such as U, C or P are outside the class, so UNORM, BC1 and P8 add nothing.
            foreach (Match match in channelRegex.Matches(FormatName(format)))
            {
                bits += int.Parse(match.Groups[2].Value);
            }
            // Integer division truncates, so R1_UNORM, with its single bit, gives 0 bytes.
            return bits / 8;
        }

        /// <summary>
        /// DDSMip writes every pixel as B, G, R, A bytes, the layout of a 32bpp ARGB bitmap.
        /// </summary>
        public static void GetBitMapFormat(out PixelFormat format)
        {
            // The conversion to this layout happens in DDSMip; here only the target bitmap format
            // is chosen.
            format = PixelFormat.Format32bppArgb;
        }

        /// <summary>
        /// The channel letters in the order the bytes hold them, e.g. R, G, B, A for
        /// R8G8B8A8_UNORM and D, S for D24_UNORM_S8_UINT. Padding (X) is left out.
        /// </summary>
        public static List<string> GetFormatComponentStringsDXGI(DXGI_FORMAT format)
        {
            List<string> components = new List<string>();
            // Uses the same channel runs as GetBytesPerPixels but keeps only the letters.
            // D32_FLOAT_S8X24_UINT gives D, S, and R9G9B9E5_SHAREDEXP gives R, G, B, E. UNKNOWN
            // and block-compressed formats give an empty list.
            foreach (Match match in channelRegex.Matches(FormatName(format)))
            {
                // Only X, the padding letter, is dropped; E for the shared exponent stays as a
                // channel.
                if (match.Groups[1].Value != "X")
                {
                    components.Add(match.Groups[1].Value);
                }
            }
            return components;
        }

        public static List<string> GetFormatComponentStringsGL(string glFormatName)
        {
            // Checked before the table, so GL_LUMINANCE8_ALPHA8 yields L, A, not the R, G of its
            // R8G8_UINT layout. The test is case-sensitive and matches the word anywhere in the
            // name.
            if (glFormatName.Contains("LUMINANCE"))
            {
                return new List<string> { "L", "A" };
            }
            // Goes through the table, so GL_DEPTH24_STENCIL8 gives D, S. An unknown name becomes
            // UNKNOWN and yields an empty list.
            return GetFormatComponentStringsDXGI(GLFormatStringToDXGI(glFormatName));
        }

        private static string FormatName(DXGI_FORMAT format)
        {
            // Requires a named member. For an undefined value, ToString returns the bare number,
            // which is shorter than the prefix, and Substring then throws
            // ArgumentOutOfRangeException.
            return format.ToString().Substring("DXGI_FORMAT_".Length);
        }
    }
}
