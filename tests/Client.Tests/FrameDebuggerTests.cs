/*
 * Tests the DDS texture reader, the pixel format tables, half-float conversion and API call
 * colouring, then drives the frame debugger window end to end against a StandInServer.
 * FrameDebuggerTests builds DDS files byte by byte with MakeDds, whose texel colours encode image,
 * mip and layer, so each assertion can tell which part of the file a value came from.
 * FrameDebuggerSessionTests opens a connected, paused session in its constructor and shuts it in
 * Dispose, so each test starts from the paused frame with no saved layouts. Modal forms are
 * answered by the WithDialogs timer, and the messages it collects must stay empty for a test to
 * pass. Private fields and handlers are reached by reflection through Get and Call.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static Client.Tests.TestHelpers;
using System.Data;
using System.IO;
using System.Reflection;
using Client.Controls;
using LANLETRA.GDTControls.TreeDataGridView;
using StandIn;
using WeifenLuo.WinFormsUI.Docking;

namespace Client.Tests
{
    public class FrameDebuggerTests
    {
        /// <summary>
        /// DXGI format number for R8G8B8A8_UINT; the tests pass other DXGI numbers, such as 71, in
        /// the same argument.
        /// </summary>
        private const uint R8G8B8A8_UINT = 30;

        /// <summary>
        /// A DDS with a DX10 header. Every image (face, slice or depth layer) of every mip is one
        /// colour: R = image number, G = mip level, B = 7, A = 255. Faces and array slices each
        /// hold all their mips; a volume holds, per mip, its (halving) depth layers.
        /// </summary>
        private static byte[] MakeDds(int width, int height, int depth, int mips, int arraySize, bool cube, uint format = R8G8B8A8_UINT)
        {
            // 148 bytes: the 4-byte magic, the 124-byte header and the 20-byte DX10 extension,
            // whose format sits at offset 128 and array size at 140.
            byte[] header = new byte[148];
            // Writes a uint in little-endian order at a byte offset of the header.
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
            // Pixel data follows the header directly, image by image, each image holding all its
            // mips in turn.
            List<byte> data = new List<byte>(header);
            // A cube always writes six faces, whatever arraySize is.
            int images = cube ? 6 : arraySize;
            for (int image = 0; image < images; ++image)
            {
                // Depth 0, a 2D texture, still writes one layer per mip.
                int w = width, h = height, d = Math.Max(depth, 1);
                for (int mip = 0; mip < mips; ++mip)
                {
                    for (int layer = 0; layer < d; ++layer)
                    {
                        // Example: a 4x4 image with 3 mips writes 16, 4 and 1 texels, 21 in all,
                        // so 84 bytes follow the header.
                        for (int i = 0; i < w * h; ++i)
                        {
                            // Red adds image and layer, so for a volume (one image) it is the
                            // depth layer and for an array or cube it is the slice or face.
                            data.AddRange(new byte[] { (byte)(image + layer), (byte)mip, 7, 255 });
                        }
                    }
                    // Each mip halves width, height and depth but never below 1; a 2x2x2 volume
                    // has 8 texels at mip 0 and 1 at mip 1.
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
            // Fails the test with the reader's own error text if the bytes are refused.
            Assert.True(dds.Read(bytes, string.Empty, false, out error), error);
            return dds;
        }

        private static List<string> Value(DDS dds, int x, int y, int mip, int slice)
        {
            List<string> values = new List<string>();
            // Collects the component strings of one texel, in R, G, B, A order for the formats
            // used here.
            dds.GetValue(x, y, mip, slice, false, ref values);
            return values;
        }

        [Fact]
        public void Dds_DecodesTexture2DCubeArrayAndVolumeWithTheirMips() => UiThread.Run(() =>
        {
            // 2D, 4x4 with mips 4x4, 2x2, 1x1: the last mip is one pixel of its own colour.
            DDS texture = Read(MakeDds(4, 4, 0, 3, 1, false));
            // Mip 2 of a 4x4 texture is 1x1, so texel (0,0) reads green 2 from image 0.
            Assert.Equal(new[] { "0", "2", "7", "255" }, Value(texture, 0, 0, 2, 0));
            // The second argument selects the mip, as the 1x1 size of the result confirms.
            Bitmap lastMip = texture.GetBitmap(0, 2, 1, 0, string.Empty, false, false);
            Assert.Equal(new Size(1, 1), lastMip.Size);
            Assert.Equal(Color.FromArgb(255, 0, 2, 7), lastMip.GetPixel(0, 0));

            // Cube, 2x2 faces +X -X +Y -Y +Z -Z: drawn as a 4x3 cross, +X in column 2 of row 1.
            DDS cube = Read(MakeDds(2, 2, 0, 2, 1, true));
            Assert.True(cube.IsTextureCube());
            // At mip 1 each face is 1x1 and the cross 4x3, so (2,1) is column 2 of row 1, face 0
            // (+X) at mip 1.
            Assert.Equal(new[] { "0", "1", "7", "255" }, Value(cube, 2, 1, 1, 0));
            // At mip 0 each face is 2x2 and the cross 8x6; (6,2) lies in column 3 of row 1, which
            // holds face 5 (-Z).
            Assert.Equal(new[] { "5", "0", "7", "255" }, Value(cube, 6, 2, 0, 0));
            Bitmap cross = cube.GetBitmap(0, 0, 1, 0, string.Empty, false, false);
            // Four faces across and three down: 8x6 pixels for 2x2 faces.
            Assert.Equal(new Size(8, 6), cross.Size);
            // Pixel (3,0) falls in column 1 of row 0, the +Y face, whose red is 2.
            Assert.Equal(Color.FromArgb(255, 2, 0, 7), cross.GetPixel(3, 0));

            // Array of three 2x2 slices, each with two mips.
            DDS array = Read(MakeDds(2, 2, 0, 2, 3, false));
            // Slice 2 at mip 1 reads red 2 and green 1, so slices are found past the earlier
            // slices' full mip chains.
            Assert.Equal(new[] { "2", "1", "7", "255" }, Value(array, 0, 0, 1, 2));
            // Here the first argument picks slice 1 and the second mip 0, giving red 1 and green
            // 0.
            Assert.Equal(Color.FromArgb(255, 1, 0, 7), array.GetBitmap(1, 0, 1, 0, string.Empty, false, false).GetPixel(1, 1));
            // Slices of 4x1 with mips 4x1, 2x1 and 1x1: no mip is empty, so each slice starts after the last.
            Assert.Equal(new[] { "2", "2", "7", "255" }, Value(Read(MakeDds(4, 1, 0, 3, 3, false)), 0, 0, 2, 2));

            // Signed bytes are drawn shifted up by 127: blue 7 becomes 134, alpha -1 becomes 126.
            Assert.Equal(Color.FromArgb(126, 127, 127, 134), Read(MakeDds(1, 1, 0, 1, 1, false, 31)).GetBitmap(0, 0, 1, 0, string.Empty, false, false).GetPixel(0, 0));

            // A 32-bit float depth 0.5 with stencil 3 and a zero 24-bit field: the upper bytes of the
            // depth float were read into the stencil and the field.
            byte[] depthStencil = BitConverter.GetBytes(0.5f).Concat(new byte[] { 3, 0, 0, 0 }).ToArray();
            // Take(148) drops MakeDds's 4-byte texel and appends an 8-byte one: the float 0.5,
            // stencil 3 and three zero bytes. The expected red 127 is 0.5 scaled to 255, that is
            // 127.5, not rounded up.
            Assert.Equal(Color.FromArgb(255, 127, 3, 0), Read(MakeDds(1, 1, 0, 1, 1, false, 21).Take(148).Concat(depthStencil).ToArray()).GetBitmap(0, 0, 1, 0, string.Empty, false, false).GetPixel(0, 0));
            // Skip(1) drops the depth string, leaving the stencil and the 24-bit field.
            Assert.Equal(new[] { "3", "0" }, Value(Read(MakeDds(1, 1, 0, 1, 1, false, 20).Take(148).Concat(depthStencil).ToArray()), 0, 0, 0, 0).Skip(1));

            // Volume 2x2x2: mip 0 has two depth layers, mip 1 one.
            DDS volume = Read(MakeDds(2, 2, 2, 2, 1, false));
            // Mip 0, layer 1: red is the layer number, 1.
            Assert.Equal(new[] { "1", "0", "7", "255" }, Value(volume, 1, 1, 0, 1));
            // Mip 1 of the volume has a single layer, so red is 0 and green is the mip, 1.
            Assert.Equal(new[] { "0", "1", "7", "255" }, Value(volume, 0, 0, 1, 0));
        });

        [Fact]
        public void Dds_RefusesUnsupportedFormatsAndShortHeaders_ReadsLegacyMasks() => UiThread.Run(() =>
        {
            string error;
            DDS dds = new DDS();
            // Format 71 is refused, and the refusal also clears FormatIsSupported.
            Assert.False(dds.Read(MakeDds(4, 4, 0, 1, 1, false, 71), string.Empty, false, out error));   // BC1_UNORM
            Assert.Contains("not supported", error);
            Assert.False(dds.FormatIsSupported);
            // 100 bytes is shorter than the 148-byte header.
            Assert.False(dds.Read(new byte[100], string.Empty, false, out error));
            // Cut at 140 bytes, inside the DX10 extension, so the read must fail.
            Assert.False(dds.Read(MakeDds(4, 4, 0, 1, 1, false).Take(140).ToArray(), string.Empty, false, out error));

            // The caller's format name overrides the header's.
            DDS named = Read(MakeDds(1, 1, 0, 1, 1, false));
            // A second Read on the same object succeeds with the format name passed in.
            Assert.True(named.Read(MakeDds(1, 1, 0, 1, 1, false), "DXGI_FORMAT_R8G8B8A8_UNORM", false, out error));
            Assert.Equal("DXGI_FORMAT_R8G8B8A8_UNORM", named.GetDXGIFormatName());

            // No DX10 header: a 32-bit RGB file with red in the third byte is BGRA.
            byte[] legacy = MakeDds(1, 1, 0, 1, 1, false).Take(128).Concat(new byte[] { 1, 2, 3, 255 }).ToArray();
            // 128 bytes keep the magic and the 124-byte header with no DX10 extension; offsets 80
            // to 100 are the legacy flags, four-character code, bit count and red, green and blue
            // masks.
            Array.Copy(BitConverter.GetBytes(0x41u), 0, legacy, 80, 4);          // DDPF_RGB | DDPF_ALPHAPIXELS
            // Clears the "DX10" code so the masks decide the format.
            Array.Copy(BitConverter.GetBytes(0u), 0, legacy, 84, 4);
            Array.Copy(BitConverter.GetBytes(32u), 0, legacy, 88, 4);
            // Read little-endian, the red mask 0x00FF0000 takes the third byte (3), green the
            // second (2) and blue the first (1), hence Color(255, 3, 2, 1) below.
            Array.Copy(BitConverter.GetBytes(0x00FF0000u), 0, legacy, 92, 4);
            Array.Copy(BitConverter.GetBytes(0x0000FF00u), 0, legacy, 96, 4);
            Array.Copy(BitConverter.GetBytes(0x000000FFu), 0, legacy, 100, 4);
            DDS bgra = Read(legacy);
            Assert.Equal(DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_B8G8R8A8_UNORM, bgra.GetHeader().GetDXGIFormat());
            Assert.Equal(Color.FromArgb(255, 3, 2, 1), bgra.GetBitmap(0, 0, 1, 0, string.Empty, false, false).GetPixel(0, 0));
        });

        [Fact]
        public void PixelFormat_SizesNamesAndGLEquivalents() => UiThread.Run(() =>
        {
            // Bytes per pixel follow the bit widths: four 32-bit floats give 16.
            Assert.Equal(16, DDSPixelFormat.GetBytesPerPixels(DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R32G32B32A32_FLOAT));
            // A 32-bit depth, 8-bit stencil and 24 unused bits make 8 bytes.
            Assert.Equal(8, DDSPixelFormat.GetBytesPerPixels(DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_D32_FLOAT_S8X24_UINT));
            Assert.Equal(4, DDSPixelFormat.GetBytesPerPixels(DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_D24_UNORM_S8_UINT));
            Assert.Equal(2, DDSPixelFormat.GetBytesPerPixels(DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R16_FLOAT));
            // Block-compressed formats have no per-pixel size and report 0.
            Assert.Equal(0, DDSPixelFormat.GetBytesPerPixels(DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_BC3_UNORM));
            Assert.Equal(115, (int)DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_B4G4R4A4_UNORM);

            // The lookup accepts a name without its DXGI_FORMAT_ prefix; an unknown name gives
            // UNKNOWN rather than throwing.
            Assert.Equal(DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_D32_FLOAT, DDSPixelFormat.GetDXGIFormatFromString("D32_FLOAT"));
            Assert.Equal(DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_UNKNOWN, DDSPixelFormat.GetDXGIFormatFromString("NOT_A_FORMAT"));
            // Depth-stencil formats name their channels D and S instead of R and G.
            Assert.Equal(new[] { "D", "S" }, DDSPixelFormat.GetFormatComponentStringsDXGI(DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_D24_UNORM_S8_UINT));

            // The GL luminance-alpha format maps to a two-channel UINT format and names its
            // channels L and A.
            Assert.Equal(DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R8G8_UINT, DDSPixelFormat.GLFormatStringToDXGI("GL_LUMINANCE8_ALPHA8"));
            Assert.Equal(new[] { "L", "A" }, DDSPixelFormat.GetFormatComponentStringsGL("GL_LUMINANCE8_ALPHA8"));
            Assert.Equal("GL_RGBA16F", DDSPixelFormat.GetEquivalentGLFormatString(DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R16G16B16A16_FLOAT));
        });

        [Fact]
        public void Half_ConvertsNormalSubnormalAndSpecialValues() => UiThread.Run(() =>
        {
            // Reads two bytes as an IEEE half: 1 sign bit, 5 exponent bits with bias 15, 10
            // mantissa bits.
            Func<ushort, float> half = bits => (float)Half.ToHalf(BitConverter.GetBytes(bits), 0);
            // 0x3C00 has exponent 15 and mantissa 0, so 2^0 = 1.
            Assert.Equal(1.0f, half(0x3C00));
            Assert.Equal(-2.0f, half(0xC000));
            // 0x3555 has exponent 13 and mantissa 341: 2^-2 × (1 + 341/1024) = 0.333251953125.
            Assert.Equal(0.333251953125f, half(0x3555));
            // Largest finite half: exponent 30, mantissa 1023, 2^15 × 2047/1024 = 65504.
            Assert.Equal(65504.0f, half(0x7BFF));
            // Exponent 0 gives subnormals: mantissa 1 is 2^-14 × 1/1024 = 2^-24.
            Assert.Equal((float)Math.Pow(2, -24), half(0x0001));
            Assert.Equal((float)Math.Pow(2, -14) * 1023 / 1024, half(0x03FF));
            Assert.Equal(0.0f, half(0x0000));
            // Exponent 31 with mantissa 0 is infinity; with a nonzero mantissa, as in 0x7E00, it
            // is NaN.
            Assert.Equal(float.NegativeInfinity, half(0xFC00));
            Assert.True(float.IsNaN(half(0x7E00)));
            // The returned half's own ToString must print as the float does, here 1.5.
            Assert.Equal(1.5f.ToString(), Half.ToHalf(BitConverter.GetBytes((ushort)0x3E00), 0).ToString());
        });

        [Fact]
        public void APIHighlight_DX11AndDX12DrawCallsAndColours() => UiThread.Run(() =>
        {
            APIHighlight dx11 = new APIHighlightFactory().APIHighlight(APIType.DX11);
            // GetDrawCalls lists bare method names; state setters such as IASetIndexBuffer are not
            // draw calls.
            Assert.Contains("DrawIndexed", dx11.GetDrawCalls());
            Assert.Contains("Dispatch", dx11.GetDrawCalls());
            Assert.DoesNotContain("IASetIndexBuffer", dx11.GetDrawCalls());
            // GetColor expects Interface_Method names: DrawIndexed is red and IASetIndexBuffer
            // blue, while a bare name falls back to black.
            Assert.Equal(Color.FromArgb(255, 0xD8, 0x18, 0x1F), dx11.GetColor("ID3D11DeviceContext_DrawIndexed"));
            Assert.Equal(Color.FromArgb(255, 0x00, 0x80, 0xFF), dx11.GetColor("ID3D11DeviceContext_IASetIndexBuffer"));
            Assert.Equal(Color.Black, dx11.GetColor("DrawIndexed"));
            // An API name with no highlighter gives null instead of throwing.
            Assert.Null(new APIHighlightFactory().APIHighlight("DX9"));

            // DX12 draw calls by their bare names, coloured by their Interface_Method names.
            APIHighlight dx12 = new APIHighlightFactory().APIHighlight(APIType.DX12);
            Assert.Contains("DrawInstanced", dx12.GetDrawCalls());
            Assert.Equal(Color.FromArgb(255, 0xD8, 0x18, 0x1F), dx12.GetColor("ID3D12GraphicsCommandList_DrawInstanced"));
        });
    }
    /// <summary>
    /// The frame debugger's jobs, each run from the program's start against the stand-in server:
    /// connect, pause, open the frame debugger on the paused frame.
    /// </summary>
    public class FrameDebuggerSessionTests : IDisposable
    {
        /// <summary>
        /// Instance and Static together let one set of flags read both static fields and instance
        /// members.
        /// </summary>
        private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        /// <summary>Mono's record of an X window, which the tests read for what is on screen.</summary>
        private static readonly Type Hwnd = typeof(Form).Assembly.GetType("System.Windows.Forms.Hwnd");
        /// <summary>
        /// Text of each message box or unanswered modal form seen by WithDialogs; every test ends
        /// by asserting it is empty.
        /// </summary>
        private readonly List<string> messages = new List<string>();
        private StandInServer server;
        private MainForm mainForm;
        private FrameDebuggerForm fd;
        private string layoutDir;

        /// <summary>
        /// xUnit builds a new instance for each test, so each test opens its own DX11 session and
        /// Dispose ends it.
        /// </summary>
        public FrameDebuggerSessionTests() => UiThread.Run(() => Open("DX11"));

        public void Dispose() => UiThread.Run(Shut);

        private void Open(string api)
        {
            // Keep the tests' settings and layouts out of the user's folders.
            string folder = Path.Combine(Path.GetTempPath(), "FrameDebuggerTests");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(folder, "config"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(folder, "data"));
            // The layout folder comes from a static field and is deleted, so no layout saved by an
            // earlier test is loaded.
            layoutDir = (string)typeof(FrameDebuggerForm).GetField("layoutDir", Any).GetValue(null);
            if (Directory.Exists(layoutDir))
            {
                Directory.Delete(layoutDir, true);
            }
            // Cached data and the layout name settings live in singletons that persist across
            // tests, so they are cleared as well.
            CacheManager.Instance.Clear();
            ((Dictionary<string, string>)Setting("DefaultLayoutNames")).Clear();
            ((Dictionary<string, List<string>>)Setting("UserLayoutNames")).Clear();

            // The server starts before MainForm so the session can connect to it.
            server = new StandInServer(0, api);
            server.Start();
            mainForm = new MainForm();
            mainForm.Show();
            RemoteSession(server);
            FrameDebuggerForm opened = null;
            // Connecting, pausing and opening the viewer may raise modal forms, which WithDialogs
            // answers.
            WithDialogs(() =>
            {
                ConnectionManager.Instance.Connect();
                TimeControlManager.Instance.Pause();
                opened = (FrameDebuggerForm)mainForm.GetFeatureViewer(typeof(FrameDebuggerForm), false);
                // The debugger is ready only once it has loaded a stage layout; until then the
                // field stays empty.
                WaitFor(() => Get<string>(opened, "lastLoadedStageLayout") != string.Empty);
            });
            fd = opened;
        }

        private void Shut()
        {
            WithDialogs(() =>
            {
                // The client disconnects before its main form closes.
                ConnectionManager.Instance.Disconnect();
                mainForm.Close();
                // Replies still on their way land before the server goes.
                DateTime end = DateTime.Now.AddSeconds(1);
                // Pumping messages for a second lets replies still in flight be handled while the
                // server is up.
                while (DateTime.Now < end)
                {
                    Application.DoEvents();
                }
            });
            // The server stops last, after the client has let go of it.
            server.Stop();
        }

        [Fact]
        public void OpensOnThePausedFrameWithItsDrawCallsMarkersStagesAndDefaultLayout() => UiThread.Run(() =>
        {
            // The debugger's draw call count, the slider maximum and the server's breakpoint must
            // agree on the paused frame.
            Assert.Equal(server.Game.DrawCalls.Count, fd.DrawCallCount());
            SliderBarGraph slider = Get<SliderBarGraph>(fd, "drawCallSlider");
            Assert.Equal(fd.DrawCallCount(), slider.Maximum);
            Assert.Equal(server.Game.BreakPoint, slider.Value);
            Assert.True(slider.SelectedBarValue > 0);
            Assert.Contains("Drawcall " + slider.Value + " / 6", Get<Label>(fd, "drawCallLabel").Text);

            TreeDataGridView markers = Get<TreeDataGridView>(fd, "perfMarkerTree");
            // Column 0 of each marker row holds its PerfMarkerData.
            List<string> rows = Enumerable.Range(0, markers.RowCount).Select(i => ((PerfMarkerData)markers[0, i].Value).Text).ToList();
            // Only rows named after some draw call's marker are compared, once each, in tree
            // order.
            Assert.Equal(new[] { "Shadow pass", "Main pass", "Post" }, rows.Where(r => server.Game.DrawCalls.Any(d => d.PerfMarker == r)).Distinct());

            GraphicalStageControl stages = Get<GraphicalStageControl>(fd, "graphicalStageControl");
            // Assert.Subset checks that every server stage has a stage button; extra buttons such
            // as user layouts are allowed.
            Assert.Subset(new HashSet<string>(stages.EntityList.OfType<ButtonEntity>().Select(b => b.Text)), new HashSet<string>(server.Game.Stages));
            Assert.Equal("PS", stages.SelectedButton.Text);
            // The default PS layout docks a CodeViewer first and a ResourceViewer second.
            Assert.Equal(new[] { typeof(CodeViewer), typeof(ResourceViewer) }, Dock().Contents.Select(c => c.GetType()).Take(2));
            // The layout shows the resources with their descriptions: the wide cards.
            Assert.Equal(250, Get<ListView>(Dock().Contents.OfType<ResourceViewer>().Single(), "thumbnailView").TileSize.Width);
            // No dialog or message box appeared while opening.
            Assert.Empty(messages);
        });

        // A marker's region outlived data with fewer draw calls: an error box on every paint. Markers
        // were drawn left of their bars, and one on a narrow bar merged into the next hid itself and
        // all later ones. A right click threw where nothing handled it.
        [Fact]
        public void SliderRegionOnFewerDrawCallsMarkersAtTheirBarsAndAnUnhandledRightClick() => UiThread.Run(() =>
        {
            SliderBarGraph slider = Get<SliderBarGraph>(fd, "drawCallSlider");
            // none(n) builds n unset flags for both bar lists.
            Func<int, List<bool>> none = count => Enumerable.Repeat(false, count).ToList();
            Bitmap drawn = new Bitmap(slider.Width, slider.Height);
            WithDialogs(() =>
            {
                // A region ending at 6 while only 2 bars are set next lies past the data.
                slider.SelectedRegionEndValue = 6;
                slider.ShowSelectedRegion = true;
                slider.SetBarGraphDataAndRefresh(none(2), none(2), 2, new List<double> { 1, 2 });
                // Painting to a bitmap runs the full paint path; a failure would show up as a
                // message.
                slider.DrawToBitmap(drawn, slider.ClientRectangle);

                // With 2000 bars, markers 100 to 102 sit near 5% of the width and 1500 at 75%.
                slider.BarGraphMarkers = new List<int> { 100, 101, 102, 1500 };
                slider.SetBarGraphDataAndRefresh(none(2000), none(2000), 2000, Enumerable.Repeat(1.0, 2000).ToList());
                slider.DrawToBitmap(drawn, slider.ClientRectangle);
                // A right click on a new slider, never shown or given data, through its protected
                // handler.
                Call(new SliderBarGraph(), "OnMouseClick", new MouseEventArgs(MouseButtons.Right, 1, 0, 0, 0));
            });
            Assert.Empty(messages);
            // Columns holding any pure red pixel, the colour markers are drawn in.
            List<int> red = Enumerable.Range(0, drawn.Width).Where(x => Enumerable.Range(0, drawn.Height).Any(y => drawn.GetPixel(x, y).ToArgb() == Color.Red.ToArgb())).ToList();
            // Bars 100 to 102 lie left of half the width; bar 1500 lies past 60%, so red there
            // shows the later marker is still drawn after the close ones.
            Assert.Contains(red, x => x < drawn.Width / 2);
            Assert.Contains(red, x => x > drawn.Width * 6 / 10);
        });

        [Fact]
        public void SliderArrowKeysAndJogWheelStepTheDrawCallsAndTheViewersFollow() => UiThread.Run(() =>
        {
            // The code viewer takes the arrow keys while the mouse is over it.
            Cursor.Position = Get<SliderBarGraph>(fd, "drawCallSlider").PointToScreen(Point.Empty);
            // Waits until the debugger takes the arrow keys for the slider.
            WaitFor(() => fd.CaptureArrowKeys);
            WithDialogs(() =>
            {
                // The draw call set on the main window must reach server and debugger before any
                // key is sent.
                mainForm.SelectedDrawCall = 2;
                At(2);
                // A plain arrow steps one draw call.
                Key(Keys.Right);
                At(3);
                Key(Keys.Left);
                At(2);
                Key(Keys.Right | Keys.Control);                     // next PerfMarker: Main pass
                At(3);
                Key(Keys.Left | Keys.Control);
                At(2);
                Key(Keys.Right | Keys.Shift);                       // next render target: SceneColor
                At(3);
                // A jog value of 1 advances one draw call, from 3 to 4.
                Call(fd, "SliderJogControl_ValueChanged", null, new JogControlValueEventArgs(1));
                At(4);
            });
            CodeViewer code = Dock().Contents.OfType<CodeViewer>().Single();
            // The code viewer follows asynchronously, so its own current draw call is awaited.
            WaitFor(() => Get<DataManager>(code, "m_DataManager").CurrentDrawCall == 4);
            Assert.Equal(4, fd.GetActiveDrawCall());

            // A click on a PerfMarker tree row, then an arrow key, moves to that row's first draw call.
            TreeDataGridView markers = Get<TreeDataGridView>(fd, "perfMarkerTree");
            Rectangle post = markers.GetCellDisplayRectangle(1, Enumerable.Range(0, markers.RowCount).Single(i => ((PerfMarkerData)markers[0, i].Value).Text == "Post"), false);
            // Mouse messages carry y in the high 16 bits and x in the low; a cell at (40, 60)
            // gives (62 << 16) | 42, two pixels inside it.
            int point = (post.Y + 2) << 16 | (post.X + 2);
            WithDialogs(() =>
            {
                // WM_LBUTTONDOWN with wParam 1 (left button held), then WM_LBUTTONUP with 0.
                Send(markers, 0x201, point, 1);
                Send(markers, 0x202, point, 0);
                // Clicking the Post row moves to draw call 6, and Up then lands on 5.
                At(6);
                Send(markers, 0x100, 0, (int)Keys.Up);
                At(5);
            });
            Assert.Empty(messages);
        });

        [Fact]
        public void PerfMarkerGPUTimesAndNamedProfilesOfADrawCallAndAMarker() => UiThread.Run(() =>
        {
            // The GPU times leave the profiler's counter selection as it was.
            string error;
            int passes;
            // Counters 1 and 2 are selected first so the GPU time request can be checked not to
            // change them.
            Assert.True(FrameProfiler.Instance.SelectCounters(out error, "1,2", out passes));
            TreeDataGridView markers = Get<TreeDataGridView>(fd, "perfMarkerTree");
            WithDialogs(() => Get<Button>(fd, "getGPUTimeButton").PerformClick());
            PerfMarkerData shadowPass = Enumerable.Range(0, markers.RowCount).Select(i => (PerfMarkerData)markers[0, i].Value).First(m => m.Text == "Shadow pass");
            Assert.True(shadowPass.GPUTime > 0);
            // The server still holds the selection made before the GPU times.
            Assert.Equal(new[] { 1, 2 }, server.Game.SelectedCounters);
            // The GPU times add a column to the marker tree, making three.
            Assert.Equal(3, markers.ColumnCount);

            // The slider's menu profiles the draw call the slider is on; its time goes to its own
            // tree entry while the markers before it are collapsed.
            WithDialogs(() =>
            {
                mainForm.SelectedDrawCall = 4;
                At(4);
            });
            // Collapsing puts the markers before the draw call out of view before profiling.
            Call(fd, "CollapseAllPerfMarkersToolStripMenuItem_Click", null, EventArgs.Empty);
            int drawCall = fd.GetActiveDrawCall();
            // NameTheProfile answers the name prompt with "Mine" and closes the results form once
            // it lists that name.
            WithDialogs(() => Call(fd, "ProfileDrawCall", drawCall, true), NameTheProfile("Mine"));
            // Profiles are indexed from 0 while draw calls count from 1, hence drawCall - 1.
            Assert.Equal("Mine", DrawCallList.Instance.ProfileDataList[drawCall - 1].Current.ProfileName);
            List<PerfMarkerData> entries = Get<List<PerfMarkerData>>(fd, "perfMarkerDataList");
            // The draw call's GPU time is copied to its own DrawIndexed entry in the marker list.
            Assert.Equal(DrawCallList.Instance.ProfileDataList[drawCall - 1].Current.GpuTimeValue, entries.Single(d => d.Text == "DrawIndexed" && d.DrawCallStartIndex == drawCall).GPUTime);
            // Profiling a marker's draw calls stores the named result in that marker's
            // ProfileList.
            WithDialogs(() => Call(fd, "ProfileDrawCalls", shadowPass.ProfileList, "Shadow pass", true, shadowPass), NameTheProfile("Marker"));
            Assert.Equal("Marker", shadowPass.ProfileList.Current.ProfileName);
            Assert.Empty(messages);
        });

        [Fact]
        public void StageLayoutsSaveRevertDefaultCloneRenameExportImport() => UiThread.Run(() =>
        {
            // Edit gives the panes the theme's tab strips and captions, with close buttons; Cancel locks them again.
            WithDialogs(() => Call(fd, "EditMenuItem_Click", null, EventArgs.Empty));
            // After Edit no pane keeps the locked strip and every content can be closed.
            Assert.All(Dock().Panes, p => Assert.NotEqual("FDLockedDockPaneStrip", p.TabStripControl.GetType().Name));
            Assert.All(Dock().Contents, c => Assert.True(c.DockHandler.CloseButton));
            WithDialogs(() => Call(fd, "CancelButton_Click", null, EventArgs.Empty));
            // Cancel puts the locked strip back on every pane.
            Assert.All(Dock().Panes, p => Assert.Equal("FDLockedDockPaneStrip", p.TabStripControl.GetType().Name));

            ClickStage("VS");
            // Leaving PS saves its layout as <API>_<stage>_layout.lay.
            Assert.True(File.Exists(Path.Combine(layoutDir, "DX11_PS_layout.lay")), "PS layout saved");
            // The code viewer now shows the VS shader.
            Assert.Contains("VS", Dock().Contents.OfType<CodeViewer>().Single().GetServerFeatureURL());

            Call(fd, "DefaultMenuItem_Click", null, EventArgs.Empty);
            // Default records the current stage as the default for the API.
            Assert.Equal("VS", ((Dictionary<string, string>)Setting("DefaultLayoutNames"))["DX11"]);

            string exported = Path.Combine(Path.GetTempPath(), "FrameDebuggerTests.lay");
            // SaveLayout returns true once the file is written; it is reloaded at the end of the
            // test.
            Assert.True((bool)Call(fd, "SaveLayout", exported), "exported");
            Call(fd, "RevertMenuItem_Click", null, EventArgs.Empty);
            // Revert rewrites the VS layout file with the built-in resource of the same name.
            Assert.Equal(Properties(("DX11_VS_layout")), File.ReadAllBytes(Path.Combine(layoutDir, "DX11_VS_layout.lay")));

            ClickStage("User Layout 1");
            // A new user layout starts with no docked content.
            Assert.Empty(Dock().Contents);
            // Cloning takes the stage to copy from the menu item's text, here PS.
            Call(fd, "CloneStageItem_Click", new ToolStripMenuItem("PS"), EventArgs.Empty);
            Assert.IsType<CodeViewer>(Dock().Contents.First());
            List<string> errors = new List<string>();
            // The handler runs on every tick while the rename dialog stays open, so each branch
            // acts on the name it finds and moves on to the next; OK is clicked each time.
            WithDialogs(() => Call(fd, "RenameMenuItem_Click", null, EventArgs.Empty), dialog =>
            {
                TextBox name = (TextBox)dialog.Controls["nameTextBox"];
                if (name.Text == "User Layout 1")
                {
                    name.Text = string.Empty;
                }
                else if (name.Text == string.Empty)
                {
                    // An empty name is refused and the dialog stays open showing its error.
                    errors.Add(dialog.Controls["errorLabel"].Text);
                    name.Text = "PS";
                }
                else if (name.Text == "PS" && errors.Count == 1)
                {
                    // errors.Count == 1 makes the PS error be read only after the empty-name
                    // error.
                    errors.Add(dialog.Controls["errorLabel"].Text);
                    name.Text = "Shadows";
                }
                ((Button)dialog.Controls["okButton"]).PerformClick();
            });
            Assert.Equal(new[] { "A layout name cannot be empty.", "Cannot name a layout an existing pipeline stage name." }, errors);
            // The renamed layout becomes the selected stage button and is saved among the API's
            // user layouts.
            Assert.Equal("Shadows", Get<GraphicalStageControl>(fd, "graphicalStageControl").SelectedButton.Text);
            Assert.Contains("Shadows", ((Dictionary<string, List<string>>)Setting("UserLayoutNames"))["DX11"]);

            // Loading the exported file in the locked schema brings back the VS code viewer.
            Call(fd, "LoadLayout", exported, FDDockPanelExtender.FDSchemaType.Locked);
            Assert.Contains("VS", Dock().Contents.OfType<CodeViewer>().Single().GetServerFeatureURL());
            Assert.Empty(messages);
        });

        [Fact]
        public void ViewersFromThePipelineTreeResourceThumbnailsAndADdsTexture() => UiThread.Run(() =>
        {
            List<ServerFeature> features = new List<ServerFeature>();
            Action<TreeNodeCollection> walk = null;
            // Collects every feature of the pipeline tree depth first; walk is declared before its
            // lambda so the lambda can call itself.
            walk = nodes => { foreach (TreeNode node in nodes) { features.Add((ServerFeature)node.Tag); walk(node.Nodes); } };
            walk(Get<TreeView>(fd, "tree").Nodes);
            SortedList<string, string> viewers = Get<SortedList<string, string>>(fd, "registeredViewers");
            WithDialogs(() =>
            {
                // The viewer table is keyed by lower-case name; Shader is left out.
                foreach (ServerFeature feature in features.Where(f => viewers.ContainsKey(f.Name.ToLower()) && f.Name != "Shader"))
                {
                    // Each selection must dock a viewer of the registered type name.
                    fd.ServerFeatureSelected(feature);
                    Assert.Contains(Dock().Contents, c => c.GetType().Name == viewers[feature.Name.ToLower()]);
                }
            });

            ResourceViewer resources = Dock().Contents.OfType<ResourceViewer>().First();
            // The thumbnails arrive asynchronously.
            WaitFor(() => Get<ListView>(resources, "thumbnailView").Items.Count > 0);

            // Draw call 3 samples a texture in slot 0 of the pixel shader.
            WithDialogs(() =>
            {
                mainForm.SelectedDrawCall = 3;
                At(3);
            });
            ServerFeature texture = fd.GetServerFeatureFromPath("/Pipeline/PS/Textures/0");
            Size? size = null;
            string status = null;
            // The handler runs on each tick until both the picture and the decoded DDS exist, then
            // records the size and closes; the status text explains a failure.
            WithDialogs(() => fd.OpenModalAPV("AdvancedPictureViewerModal", texture, null, "0"), dialog =>
            {
                Picture picture = Get<Picture>(dialog, "picture");
                status = Get<Label>(dialog, "statusLabel").Text;
                if (picture.Image != null && Get<DDS>(dialog, "dds") != null)
                {
                    size = picture.Image.Size;
                    dialog.Close();
                }
            });
            Assert.True(size != null, status);
            Assert.Empty(messages);
        });

        [Fact]
        public void ShaderCodeEditRecompileAndTheShaderDebugger() => UiThread.Run(() =>
        {
            // Draw call 3 runs a pixel shader.
            WithDialogs(() =>
            {
                mainForm.SelectedDrawCall = 3;
                At(3);
            });
            CodeViewer code = Dock().Contents.OfType<CodeViewer>().Single();
            ScintillaNet.Scintilla editor = Get<ScintillaNet.Scintilla>(code, "codeBrowser");
            // Waits for the shader source to arrive in the editor.
            WaitFor(() => editor.Text.Contains("main"));
            Get<ToolStripButton>(code, "editShaderButton").PerformClick();
            // Edit makes the editor writable.
            Assert.False(editor.IsReadOnly);
            // Keys on lines that wrapped while the shader was read-only.
            RichTextBox box = Get<RichTextBox>(editor, "textBox");
            string shown = editor.Text;
            // Caret just after the first "{\n".
            box.Select(shown.IndexOf("{\n") + 1, 0);
            // Arrow keys, characters and Delete go through WndProc as WM_KEYDOWN and WM_CHAR; the
            // text is restored afterwards, so these keys only need to raise no message.
            Send(box, 0x100, 0, (int)Keys.Up, (int)Keys.Up);
            Send(box, 0x102, 0, '4', ';', ';');
            Send(box, 0x100, 0, (int)Keys.Delete, (int)Keys.Right, (int)Keys.Down);
            Send(box, 0x102, 0, '\r');
            editor.Text = shown;
            editor.Text += "\n// edited";
            // Typed: a space at the start, then Enter over the last line's "// " leaves an empty line.
            int lastLine = editor.Text.Length - "// edited".Length;
            // A space at offset 0 shifts the appended text by one, so lastLine + 1 is the start of
            // "// edited" and a length of 3 selects "// ".
            Type(box, 0, 0, " ");
            // Replacing "// " with Enter and "//" leaves an empty line and then "//edited".
            Type(box, lastLine + 1, 3, "\r//");
            Assert.EndsWith("\n\n//edited", editor.Text);
            // On a new line, key by key; then a double-click on a word and a letter typed over it.
            Type(box, editor.Text.IndexOf("{\n") + 1, 0, "\rfloat4 k = 1;\r\rx\b\b");
            // Home then "//" comments out the line the caret is on.
            Send(box, 0x100, 0, (int)Keys.Home);
            Type(box, box.SelectionStart, 0, "//");
            // One character into "k = 1", two pixels below the line's top, lands on the k.
            Point k = box.GetPositionFromCharIndex(editor.Text.IndexOf("k = 1") + 1);
            Call(box, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, k.X, k.Y + 2, 0));
            // The second press with click count 2 is a double-click, which selects the word.
            Call(box, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 2, k.X, k.Y + 2, 0));
            Type(box, box.SelectionStart, box.SelectionLength, "q");
            Assert.Contains("{\nfloat4 q = 1;\n//\n", editor.Text);
            // Accepting the confirmation sends the edited source to the server, which must store
            // it.
            WithDialogs(() => code.InsertShader_Click(null, EventArgs.Empty), dialog => ((Button)dialog.AcceptButton).PerformClick());
            Assert.Empty(messages);

            Assert.Contains("//edited", server.Game.GetShader("ps_textured").Hlsl);

            // The debugger opens modally and starts at once; the steps run once its registers are
            // shown, then closing it stops the session.
            ServerFeature shader = fd.GetServerFeatureByIDandName("PS", "Shader");
            bool stepped = false;
            int registers = 0;
            bool drawMask = false;
            int breakpoints = 0;
            WithDialogs(() => fd.OpenShaderDebugger("ShaderDebuggerDialog", shader, code), dialog =>
            {
                ShaderDebuggerDialog debugger = (ShaderDebuggerDialog)dialog;
                // The handler runs on every tick; it acts once, after debugging has started and
                // registers are shown.
                if (stepped || !debugger.IsDebugging || Get<DataGridView>(debugger, "RegisterTable").RowCount == 0)
                {
                    return;
                }
                stepped = true;
                // BeginInvoke runs the steps after the timer tick returns, so the waits inside
                // them do not run within the tick.
                debugger.BeginInvoke(new MethodInvoker(() =>
                {
                    Call(debugger, "SDStep");
                    Call(debugger, "SDSetBreakpoint", 2);
                    breakpoints = server.Game.Debugging.Breakpoints.Count;
                    Call(debugger, "SDRun");
                    // Counts are read once the debugger and the mask images are both idle.
                    WaitFor(() => !debugger.IsBusy() && !Get<DataManager>(debugger, "maskImages").IsBusy());
                    registers = Get<DataGridView>(debugger, "RegisterTable").RowCount;
                    drawMask = Get<PictureData>(debugger, "drawMaskPicture").picture.Image != null;
                    // Closed while it holds the input focus, as a window manager's close button leaves it.
                    Type x11 = typeof(Form).Assembly.GetType("System.Windows.Forms.XplatUIX11");
                    // Finds the debugger's X window through Mono's Hwnd record of its handle.
                    object window = Hwnd.GetField("whole_window", Any).GetValue(Hwnd.GetMethod("ObjectFromHandle").Invoke(null, new object[] { debugger.Handle }));
                    // RevertTo 2 is X11's RevertToParent; the dialog's window takes the input
                    // focus before it closes.
                    x11.GetMethod("XSetInputFocus", Any).Invoke(null, new[] { x11.GetField("DisplayHandle", Any).GetValue(null), window, Enum.ToObject(x11.Assembly.GetType("System.Windows.Forms.RevertTo"), 2), IntPtr.Zero });
                    debugger.Close();
                }));
            });
            Assert.True(stepped, "started");
            Assert.Equal(1, breakpoints);
            Assert.True(registers > 0, "registers");
            Assert.True(drawMask, "draw mask");
            // Closing the dialog ended the server's debugging session.
            Assert.Null(server.Game.Debugging);
            Assert.Empty(messages);
        });

        [Fact]
        public void IndexAndVertexBuffersApiHighlightingAndHudSwitches() => UiThread.Run(() =>
        {
            ClickStage("IA");
            IndexAndVertexBufferWindow buffers = Dock().Contents.OfType<IndexAndVertexBufferWindow>().Single();
            WaitFor(() => Get<DataGridView>(buffers, "IndexBufferDataTable").RowCount > 0 && Get<DataGridView>(buffers, "VertexBufferDataTable").RowCount > 0);
            // A DX11 session uses the DX11 highlighter.
            Assert.IsType<APIHighlightDX11>(Get<APIHighlight>(fd, "apiHighlight"));
            // The layout's viewer has its windows once: none inside it is left over, of no control.
            Func<object, Control> control = h => h == null ? null : Control.FromHandle((IntPtr)Hwnd.GetField("handle", Any).GetValue(h));
            // Hwnd.windows holds every window record; none may lack a control of its own while its
            // parent is the buffer window or inside it.
            Assert.DoesNotContain(((System.Collections.Hashtable)Hwnd.GetField("windows", Any).GetValue(null)).Values.Cast<object>(),
                h => control(h) == null && control(Hwnd.GetField("parent", Any).GetValue(h)) is Control parent && (parent == buffers || buffers.Contains(parent)));

            ServerFeature hud = Get<ServerFeature>(fd, "hudControlsServerFeature");
            WithDialogs(() => fd.ServerFeatureSelected(hud));
            HUDControls hudControls = Dock().Contents.OfType<HUDControls>().Single();
            // The first switch of the panel is the one tied to forceclear in both settings and
            // server.
            CheckBox forceClear = Get<FlowLayoutPanel>(hudControls, "switchPanel").Controls.OfType<CheckBox>().First();
            // A toggle must update the client setting and the server switch before the next line
            // runs.
            forceClear.Checked = !forceClear.Checked;
            Assert.Equal(forceClear.Checked, GlobalSettings.Instance.GetBoolData("HUDForceClear"));
            Assert.Equal(forceClear.Checked, server.Game.HudSwitches["forceclear"]);
            Assert.Empty(messages);
        });

        [Fact]
        public void FrameCaptureOptionsCaptureReleaseAndTheCommsPerformanceList() => UiThread.Run(() =>
        {
            // The index and vertex buffer window times its request; the comms window lists it, and
            // once each the other requests, such as the shader viewer's background fetch.
            ClickStage("IA");
            IndexAndVertexBufferWindow buffers = Dock().Contents.OfType<IndexAndVertexBufferWindow>().Single();
            WaitFor(() => Get<DataGridView>(buffers, "IndexBufferDataTable").RowCount > 0);
            CommsPerformanceViewer comms = (CommsPerformanceViewer)mainForm.GetFeatureViewer(typeof(CommsPerformanceViewer), false);
            List<string> urls = Get<ListView>(comms, "timingList").Items.Cast<ListViewItem>().Select(item => item.Text).ToList();
            // The IA request and the shader fetch are both timed.
            Assert.Contains(urls, url => url.EndsWith("/FD/Pipeline/IA/IndexAndVertexBufferInfo.xml"));
            Assert.Contains(urls, url => url.EndsWith("/FD/Pipeline/PS/shader.xml"));
            // No URL is listed twice.
            Assert.Equal(urls.Distinct(), urls);

            // Release lets the game play again, so the frame debugger's viewers are closed first.
            WithDialogs(() => fd.Close());
            // The debugger is closed before capture is opened, as the release comment above
            // requires.
            FrameCapture capture = null;
            WithDialogs(() => capture = (FrameCapture)mainForm.GetFeatureViewer(typeof(FrameCapture), false));
            // ToList copies the options, since toggling a box writes to the server's dictionary
            // during the loop.
            foreach (KeyValuePair<string, bool> option in server.Game.FrameCaptureOptions.ToList())
            {
                // Options with no checkbox on this form are skipped.
                CheckBox box = capture.Controls.Find(OptionBox(option.Key), true).OfType<CheckBox>().SingleOrDefault();
                if (box == null)
                {
                    continue;
                }
                // Each box starts at the server's value, and a toggle reaches the server.
                Assert.Equal(option.Value, box.Checked);
                box.Checked = !box.Checked;
                Assert.Equal(box.Checked, server.Game.FrameCaptureOptions[option.Key]);
            }
            CheckBox captureBox = (CheckBox)capture.Controls.Find("capture", true).Single();
            captureBox.Checked = true;
            Assert.True(server.Game.PausedWithFrameCapture);
            captureBox.Checked = false;
            Assert.False(server.Game.PausedWithFrameCapture);
            Assert.Empty(messages);
        });

        [Fact]
        public void DX12DrawCallRowsWithGPUTimesAndTheResourcesOfANewLayout() => UiThread.Run(() =>
        {
            // Replaces the DX11 session from the constructor; Dispose then shuts the DX12 one.
            Shut();
            Open("DX12");
            // The marker tree has a row and a GPU time for each draw call of the command list.
            WithDialogs(() => Get<Button>(fd, "getGPUTimeButton").PerformClick());
            // Only rows of draw call type, one per draw call numbered from 1.
            List<PerfMarkerData> draws = Get<List<PerfMarkerData>>(fd, "perfMarkerDataList").Where(m => m.PerfMarkerType == PerfMarkerData.PerfMarkerDataType.DrawCall).ToList();
            Assert.Equal(Enumerable.Range(1, server.Game.DrawCalls.Count), draws.Select(d => d.DrawCallStartIndex));
            Assert.All(draws, d => Assert.True(d.GPUTime > 0));

            // A new layout's resources panel asks which resources to show; its (empty) list comes in meanwhile.
            // As in a client just started, no picture viewer is left from an earlier session.
            typeof(AdvancedPictureViewerResourceClient).GetProperty("Instance").SetValue(null, null);
            ClickStage("User Layout 1");
            // listed turns true once the resource viewer's data manager is no longer active.
            Func<bool> listed = () => !Get<DataManager>(Dock().Contents.OfType<ResourceViewer>().Single(), "m_DataManager").IsActive;
            bool asked = false;
            WithDialogs(() =>
            {
                Call(fd, "EditMenuItem_Click", null, EventArgs.Empty);
                fd.ServerFeatureSelected(Get<ServerFeature>(fd, "resourcesFeature"));
                // The action waits until the dialog has been answered after the list arrived.
                WaitFor(() => asked && listed());
            }, dialog => { if (listed()) { asked = true; ((Button)dialog.AcceptButton).PerformClick(); } });
            Assert.DoesNotContain("DataManagerCallback", mainForm.StatusBarText);
            Assert.Empty(messages);
        });

        [Fact]
        public void DefaultLayoutsLoadAndNameViewersOfTheClient() => UiThread.Run(() =>
        {
            foreach (string stage in new[] { "IA", "VS", "PS", "OM" })
            {
                ClickStage(stage);
                // Each default stage layout docks at least one viewer, and all are FeatureViewers.
                Assert.NotEmpty(Dock().Contents);
                Assert.All(Dock().Contents, c => Assert.IsAssignableFrom<FeatureViewer>(c));
            }
            Assert.Empty(messages);
        });

        // Helpers

        private static string OptionBox(string option)
        {
            // Maps the server's option keys to the capture form's checkbox names; a key missing
            // here throws KeyNotFoundException.
            Dictionary<string, string> names = new Dictionary<string, string>
            {
                { "ReplayLoop", "play" }, { "CaptureBufferLocks", "captureLocks" }, { "ClearInRed", "clearInRed" }, { "CaptureAndPlay", "captureAndPlay" },
                { "FlattenCommandLists", "FlattenCommandLists" }, { "ReplayFrame", "replayFrame" }, { "EnableSkipPoint", "enableSkipPoint" },
                { "LogCallsAsItCaptures", "logCallsAsItCaptures" }, { "LogCallsAsItReplays", "logCallsAsItReplays" },
            };
            return names[option];
        }

        private Action<Form> NameTheProfile(string name)
        {
            return dialog =>
            {
                ProfileNameForm nameForm = dialog as ProfileNameForm;
                // Answers the name prompt only while it shows another name, so later ticks do not
                // submit again.
                if (nameForm != null && nameForm.GetProfileName() != name)
                {
                    nameForm.SetTextBoxText(name);
                    ((Button)nameForm.AcceptButton).PerformClick();
                }
                else if (dialog is ProfileDeltaSingleForm && ((ProfileDeltaSingleForm)dialog).ProfileTable.Rows.Cast<DataRow>().Any(r => (string)r[0] == name))
                {
                    // Closes the results form once it lists a profile with that name.
                    dialog.Close();
                }
            };
        }

        /// <summary>
        /// Waits until the server, the main window and the frame debugger are all at the draw call
        /// and the open viewers have their data for it.
        /// </summary>
        private void At(int drawCall)
        {
            // Server breakpoint, main window and debugger must agree with no window busy; the
            // second delegate describes the state on timeout.
            WaitFor(() => server.Game.BreakPoint == drawCall && mainForm.SelectedDrawCall == drawCall && fd.GetActiveDrawCall() == drawCall && fd.GetBusyWindowCount() == 0,
                () => string.Format("server {0}, main {1}, debugger {2}, busy {3}", server.Game.BreakPoint, mainForm.SelectedDrawCall, fd.GetActiveDrawCall(), fd.GetBusyWindowCount()));
        }

        private DockPanel Dock()
        {
            return Get<DockPanel>(fd, "fdDockPanel");
        }

        private void ClickStage(string text)
        {
            GraphicalStageControl stages = Get<GraphicalStageControl>(fd, "graphicalStageControl");
            ButtonEntity button = stages.EntityList.OfType<ButtonEntity>().Single(b => b.Text == text);
            // The button is selected first, then the click handler is called directly with a left
            // click.
            stages.SelectedButton = button;
            WithDialogs(() => Call(fd, "GraphicalStageControl_StageButtonClicked", stages, new ButtonEntityClickedEventArgs(button, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0))));
        }

        /// <summary>
        /// Types the keys into the text box from the given selection, as WM_CHAR messages.
        /// </summary>
        private static void Type(RichTextBox box, int start, int length, string keys)
        {
            box.Select(start, length);
            // Each character is sent as one WM_CHAR after the selection is set.
            Send(box, 0x102, 0, keys.Select(key => (int)key).ToArray());
        }

        /// <summary>
        /// Sends each key to the control as a message (WM_CHAR 0x102, WM_KEYDOWN 0x100, or a mouse
        /// message with its point in lParam), as the system does.
        /// </summary>
        private static void Send(Control control, int message, int lParam, params int[] keys)
        {
            foreach (int key in keys)
            {
                // WndProc is protected, so it is invoked by reflection with the key as wParam;
                // DoEvents after each lets follow-up messages be handled.
                typeof(Control).GetMethod("WndProc", Any).Invoke(control, new object[] { Message.Create(control.Handle, message, (IntPtr)key, (IntPtr)lParam) });
                Application.DoEvents();
            }
        }

        private void Key(Keys keys)
        {
            // 256 is WM_KEYDOWN; ProcessCmdKey receives the keys separately, so the message
            // carries none.
            Message message = Message.Create(fd.Handle, 256, IntPtr.Zero, IntPtr.Zero);
            Call(fd, "ProcessCmdKey", message, keys);
        }

        private static object Setting(string key)
        {
            object value = null;
            string reason = string.Empty;
            // Gives null for a missing key; the reason text is ignored.
            GlobalSettings.Instance.GetAnyData(key, ref value, ref reason);
            return value;
        }

        private static byte[] Properties(string name)
        {
            // Reads a built-in layout from the client's resources as raw bytes.
            return (byte[])new System.Resources.ResourceManager("Client.Properties.Resources", typeof(MainForm).Assembly).GetObject(name);
        }

        private static T Get<T>(object target, string name)
        {
            // GetField does not return private fields declared in a base type, so each type up the
            // chain is asked.
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, Any);
                if (field != null)
                {
                    return (T)field.GetValue(target);
                }
            }
            throw new MissingFieldException(target.GetType().Name, name);
        }

        private static object Call(object target, string name, params object[] args)
        {
            // Single throws when no method, or more than one, has that name and parameter count.
            return target.GetType().GetMethods(Any).Single(m => m.Name == name && m.GetParameters().Length == args.Length).Invoke(target, args);
        }

        /// <summary>
        /// Runs the action while a timer answers the modal forms it opens: a form the test acts
        /// on goes to act (called again on every tick until it closes), a message box is noted
        /// and closed.
        /// </summary>
        private void WithDialogs(Action action, Action<Form> act = null)
        {
            Dictionary<Form, DateTime> seen = new Dictionary<Form, DateTime>();
            // A WinForms timer ticks only while a message loop runs, such as a modal form's loop
            // or DoEvents inside action.
            using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                timer.Tick += delegate
                {
                    // The last visible modal form in OpenForms is the one on top.
                    Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f.Modal);
                    if (top == null)
                    {
                        return;
                    }
                    if (!seen.ContainsKey(top))
                    {
                        seen[top] = DateTime.Now;
                    }
                    // A form open 20 seconds is treated as stuck: it is noted and cancelled even
                    // if act would handle it.
                    bool late = DateTime.Now >= seen[top].AddSeconds(20);
                    // Progress dialogs are left to finish until then.
                    if (top is ProgressDialog && !late)
                    {
                        return;
                    }
                    // Framework forms such as message boxes never go to act.
                    if (act != null && !(top is ProgressDialog) && !(top.GetType().FullName.StartsWith("System.Windows.Forms")) && !late)
                    {
                        act(top);
                        return;
                    }
                    // Mono's message box keeps its text in msgbox_text; for other forms the status
                    // bar text is recorded.
                    messages.Add(top.Text + ": " + (top.GetType().GetField("msgbox_text", Any)?.GetValue(top) ?? mainForm.StatusBarText));
                    // A progress dialog that stays is ended as Close may not (Mono refuses it while another modal form is active).
                    top.BeginInvoke(new MethodInvoker(() => top.DialogResult = DialogResult.Cancel));
                };
                timer.Start();
                // The action runs on this thread; the timer is disposed once it returns.
                action();
            }
        }

    }
}
