using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Client.Tests
{
    public class FrameDebuggerTests
    {
        private const uint R8G8B8A8_UINT = 30;

        /// <summary>
        /// A DDS with a DX10 header. Every image (face, slice or depth layer) of every mip is one
        /// colour: R = image number, G = mip level, B = 7, A = 255. Faces and array slices each
        /// hold all their mips; a volume holds, per mip, its (halving) depth layers.
        /// </summary>
        private static byte[] MakeDds(int width, int height, int depth, int mips, int arraySize, bool cube, uint format = R8G8B8A8_UINT)
        {
            byte[] header = new byte[148];
            Action<int, uint> set = (offset, value) => Array.Copy(BitConverter.GetBytes(value), 0, header, offset, 4);
            set(0, 0x20534444);                   // "DDS "
            set(4, 124);
            set(12, (uint)height);
            set(16, (uint)width);
            set(24, (uint)depth);
            set(28, (uint)mips);
            set(76, 32);
            set(80, 0x4);                         // DDPF_FOURCC
            set(84, 0x30315844);                  // "DX10"
            set(112, cube ? 0xFE00u : 0u);        // cube map with all six faces
            set(128, format);
            set(140, (uint)arraySize);
            List<byte> data = new List<byte>(header);
            int images = cube ? 6 : arraySize;
            for (int image = 0; image < images; ++image)
            {
                int w = width, h = height, d = Math.Max(depth, 1);
                for (int mip = 0; mip < mips; ++mip)
                {
                    for (int layer = 0; layer < d; ++layer)
                    {
                        for (int i = 0; i < w * h; ++i)
                        {
                            data.AddRange(new byte[] { (byte)(image + layer), (byte)mip, 7, 255 });
                        }
                    }
                    w = Math.Max(w / 2, 1);
                    h = Math.Max(h / 2, 1);
                    d = Math.Max(d / 2, 1);
                }
            }
            return data.ToArray();
        }

        private static DDS Read(byte[] bytes)
        {
            DDS dds = new DDS();
            string error;
            Assert.True(dds.Read(bytes, string.Empty, false, out error), error);
            return dds;
        }

        private static List<string> Value(DDS dds, int x, int y, int mip, int slice)
        {
            List<string> values = new List<string>();
            dds.GetValue(x, y, mip, slice, false, ref values);
            return values;
        }

        [Fact]
        public void Dds_DecodesTexture2DCubeArrayAndVolumeWithTheirMips()
        {
            // 2D, 4x4 with mips 4x4, 2x2, 1x1: the last mip is one pixel of its own colour.
            DDS texture = Read(MakeDds(4, 4, 0, 3, 1, false));
            Assert.Equal(new[] { "0", "2", "7", "255" }, Value(texture, 0, 0, 2, 0));
            Bitmap lastMip = texture.GetBitmap(0, 2, 1, 0, string.Empty, false, false);
            Assert.Equal(new Size(1, 1), lastMip.Size);
            Assert.Equal(Color.FromArgb(255, 0, 2, 7), lastMip.GetPixel(0, 0));

            // Cube, 2x2 faces +X -X +Y -Y +Z -Z: drawn as a 4x3 cross, +X in column 2 of row 1.
            DDS cube = Read(MakeDds(2, 2, 0, 2, 1, true));
            Assert.True(cube.IsTextureCube());
            Assert.Equal(new[] { "0", "1", "7", "255" }, Value(cube, 2, 1, 1, 0));
            Assert.Equal(new[] { "5", "0", "7", "255" }, Value(cube, 6, 2, 0, 0));
            Bitmap cross = cube.GetBitmap(0, 0, 1, 0, string.Empty, false, false);
            Assert.Equal(new Size(8, 6), cross.Size);
            Assert.Equal(Color.FromArgb(255, 2, 0, 7), cross.GetPixel(3, 0));

            // Array of three 2x2 slices, each with two mips.
            DDS array = Read(MakeDds(2, 2, 0, 2, 3, false));
            Assert.Equal(new[] { "2", "1", "7", "255" }, Value(array, 0, 0, 1, 2));
            Assert.Equal(Color.FromArgb(255, 1, 0, 7), array.GetBitmap(1, 0, 1, 0, string.Empty, false, false).GetPixel(1, 1));

            // Volume 2x2x2: mip 0 has two depth layers, mip 1 one.
            DDS volume = Read(MakeDds(2, 2, 2, 2, 1, false));
            Assert.Equal(new[] { "1", "0", "7", "255" }, Value(volume, 1, 1, 0, 1));
            Assert.Equal(new[] { "0", "1", "7", "255" }, Value(volume, 0, 0, 1, 0));
        }

        [Fact]
        public void Dds_RefusesUnsupportedFormatsAndShortHeaders_ReadsLegacyMasks()
        {
            string error;
            DDS dds = new DDS();
            Assert.False(dds.Read(MakeDds(4, 4, 0, 1, 1, false, 71), string.Empty, false, out error));   // BC1_UNORM
            Assert.Contains("not supported", error);
            Assert.False(dds.FormatIsSupported);
            Assert.False(dds.Read(new byte[100], string.Empty, false, out error));
            Assert.False(dds.Read(MakeDds(4, 4, 0, 1, 1, false).Take(140).ToArray(), string.Empty, false, out error));

            // The caller's format name overrides the header's.
            DDS named = Read(MakeDds(1, 1, 0, 1, 1, false));
            Assert.True(named.Read(MakeDds(1, 1, 0, 1, 1, false), "DXGI_FORMAT_R8G8B8A8_UNORM", false, out error));
            Assert.Equal("DXGI_FORMAT_R8G8B8A8_UNORM", named.GetDXGIFormatName());

            // No DX10 header: a 32-bit RGB file with red in the third byte is BGRA.
            byte[] legacy = MakeDds(1, 1, 0, 1, 1, false).Take(128).Concat(new byte[] { 1, 2, 3, 255 }).ToArray();
            Array.Copy(BitConverter.GetBytes(0x41u), 0, legacy, 80, 4);          // DDPF_RGB | DDPF_ALPHAPIXELS
            Array.Copy(BitConverter.GetBytes(0u), 0, legacy, 84, 4);
            Array.Copy(BitConverter.GetBytes(32u), 0, legacy, 88, 4);
            Array.Copy(BitConverter.GetBytes(0x00FF0000u), 0, legacy, 92, 4);
            Array.Copy(BitConverter.GetBytes(0x0000FF00u), 0, legacy, 96, 4);
            Array.Copy(BitConverter.GetBytes(0x000000FFu), 0, legacy, 100, 4);
            DDS bgra = Read(legacy);
            Assert.Equal(DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_B8G8R8A8_UNORM, bgra.GetHeader().GetDXGIFormat());
            Assert.Equal(Color.FromArgb(255, 3, 2, 1), bgra.GetBitmap(0, 0, 1, 0, string.Empty, false, false).GetPixel(0, 0));
        }

        [Fact]
        public void PixelFormat_SizesNamesAndGLEquivalents()
        {
            Assert.Equal(16, DDSPixelFormat.GetBytesPerPixels(DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R32G32B32A32_FLOAT));
            Assert.Equal(8, DDSPixelFormat.GetBytesPerPixels(DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_D32_FLOAT_S8X24_UINT));
            Assert.Equal(4, DDSPixelFormat.GetBytesPerPixels(DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_D24_UNORM_S8_UINT));
            Assert.Equal(2, DDSPixelFormat.GetBytesPerPixels(DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R16_FLOAT));
            Assert.Equal(0, DDSPixelFormat.GetBytesPerPixels(DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_BC3_UNORM));
            Assert.Equal(115, (int)DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_B4G4R4A4_UNORM);

            Assert.Equal(DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_D32_FLOAT, DDSPixelFormat.GetDXGIFormatFromString("D32_FLOAT"));
            Assert.Equal(DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_UNKNOWN, DDSPixelFormat.GetDXGIFormatFromString("NOT_A_FORMAT"));
            Assert.Equal(new[] { "D", "S" }, DDSPixelFormat.GetFormatComponentStringsDXGI(DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_D24_UNORM_S8_UINT));

            Assert.Equal(DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R8G8_UINT, DDSPixelFormat.GLFormatStringToDXGI("GL_LUMINANCE8_ALPHA8"));
            Assert.Equal(new[] { "L", "A" }, DDSPixelFormat.GetFormatComponentStringsGL("GL_LUMINANCE8_ALPHA8"));
            Assert.Equal("GL_RGBA16F", DDSPixelFormat.GetEquivalentGLFormatString(DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R16G16B16A16_FLOAT));
        }

        [Fact]
        public void Half_ConvertsNormalSubnormalAndSpecialValues()
        {
            Func<ushort, float> half = bits => (float)Half.ToHalf(BitConverter.GetBytes(bits), 0);
            Assert.Equal(1.0f, half(0x3C00));
            Assert.Equal(-2.0f, half(0xC000));
            Assert.Equal(0.333251953125f, half(0x3555));
            Assert.Equal(65504.0f, half(0x7BFF));
            Assert.Equal((float)Math.Pow(2, -24), half(0x0001));
            Assert.Equal((float)Math.Pow(2, -14) * 1023 / 1024, half(0x03FF));
            Assert.Equal(0.0f, half(0x0000));
            Assert.Equal(float.NegativeInfinity, half(0xFC00));
            Assert.True(float.IsNaN(half(0x7E00)));
            Assert.Equal(1.5f.ToString(), Half.ToHalf(BitConverter.GetBytes((ushort)0x3E00), 0).ToString());
        }

        [Fact]
        public void RenameLayoutDialog_RefusesEmptyAndRejectedNames()
        {
            RenameLayoutDialog.ValidateNameDelegate validate = (string name, out string error) =>
            {
                error = (name == "PS") ? "Cannot name a layout an existing pipeline stage name." : string.Empty;
                return error.Length == 0;
            };
            using (RenameLayoutDialog dialog = new RenameLayoutDialog("User Layout 1", validate))
            {
                dialog.Show();
                TextBox nameTextBox = (TextBox)dialog.Controls["nameTextBox"];
                Button okButton = (Button)dialog.Controls["okButton"];

                nameTextBox.Text = "   ";
                okButton.PerformClick();
                Assert.True(dialog.Visible);
                Assert.Equal("A layout name cannot be empty.", dialog.Controls["errorLabel"].Text);

                nameTextBox.Text = "PS";
                okButton.PerformClick();
                Assert.True(dialog.Visible);
                Assert.Equal("Cannot name a layout an existing pipeline stage name.", dialog.Controls["errorLabel"].Text);

                nameTextBox.Text = "Shadows";
                okButton.PerformClick();
                Assert.Equal(DialogResult.OK, dialog.DialogResult);
            }
        }

        [Fact]
        public void APIHighlight_DX11DrawCallsAndColours()
        {
            APIHighlight dx11 = new APIHighlightFactory().APIHighlight(APIType.DX11);
            Assert.Contains("DrawIndexed", dx11.GetDrawCalls());
            Assert.Contains("Dispatch", dx11.GetDrawCalls());
            Assert.DoesNotContain("IASetIndexBuffer", dx11.GetDrawCalls());
            Assert.Equal(Color.FromArgb(255, 0xD8, 0x18, 0x1F), dx11.GetColor("ID3D11DeviceContext_DrawIndexed"));
            Assert.Equal(Color.FromArgb(255, 0x00, 0x80, 0xFF), dx11.GetColor("ID3D11DeviceContext_IASetIndexBuffer"));
            Assert.Equal(Color.Black, dx11.GetColor("DrawIndexed"));
            Assert.Null(new APIHighlightFactory().APIHighlight("DX9"));
        }
    }
}
