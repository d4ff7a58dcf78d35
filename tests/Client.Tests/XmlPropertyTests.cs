/*
 * Checks that inline XML snippets describing graphics API objects and render states parse into
 * typed property objects with the expected field values. Mantle and DX12 snippets go through each
 * dispatcher's CreateInstance, which receives an Object element wrapping a CreateInfo element that
 * holds the struct. GL and DX11 state objects are built directly from a loaded root element. Every
 * test builds its own XML, so the tests share no state and can run in any order.
 */
using System.Xml;
using Client.XMLPropertyObjects.DX12;
using Client.XMLPropertyObjects.Mantle;
using GPUPerfClient;
using Xunit;

namespace Client.Tests
{
    public class XmlPropertyTests
    {
        /// <summary>
        /// Returns the root element, not the document, so constructors receive the outermost
        /// element itself; malformed XML makes LoadXml throw and fails the test.
        /// </summary>
        private static XmlNode Load(string xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            return doc.DocumentElement;
        }

        /// <summary>
        /// Wraps the snippet the same way for every Mantle test, e.g. "&lt;X/&gt;" becomes
        /// "&lt;Object&gt;&lt;CreateInfo&gt;&lt;X/&gt;&lt;/CreateInfo&gt;&lt;/Object&gt;".
        /// </summary>
        private static XMLParse Mantle(string createInfo)
        {
            return MantlePropertyObjectFactory.CreateInstance(Load("<Object><CreateInfo>" + createInfo + "</CreateInfo></Object>"));
        }

        /// <summary>
        /// Identical wrapping, so the two helpers differ only in which dispatcher receives the
        /// node.
        /// </summary>
        private static XMLParse DX12(string createInfo)
        {
            return DX12PropertyObjectFactory.CreateInstance(Load("<Object><CreateInfo>" + createInfo + "</CreateInfo></Object>"));
        }

        [Fact]
        public void DX12FactoryBuildsResourceDescWithItsFields()
        {
            // Struct dialect: members found by their name attribute, whatever the element is called.
            var desc = Assert.IsType<D3D12_RESOURCE_DESC>(DX12(
                "<D3D12_RESOURCE_DESC><m name='Dimension'>D3D12_RESOURCE_DIMENSION_TEXTURE2D</m>" +
                "<v name='Width'>1024</v><m name='Height'>512</m><m name='Format'>DXGI_FORMAT_R8G8B8A8_UNORM</m>" +
                "<m name='SampleDesc'><m name='Count'>4</m><m name='Quality'>1</m></m></D3D12_RESOURCE_DESC>"));

            Assert.Equal("D3D12_RESOURCE_DIMENSION_TEXTURE2D", desc.Dimension);
            Assert.Equal(1024UL, desc.Width);
            Assert.Equal(512U, desc.Height);
            Assert.Equal("DXGI_FORMAT_R8G8B8A8_UNORM", desc.Format);
            // MipLevels does not appear in the XML, so it is expected to keep its default of 0.
            Assert.Equal(0, desc.MipLevels);
            // Count and Quality come from the m elements nested inside SampleDesc, giving 4 and 1.
            Assert.Equal(4U, desc.SampleDesc.Count);
            Assert.Equal(1U, desc.SampleDesc.Quality);
        }

        [Fact]
        public void DX12FactoryFallsBackToCustomAndCollectsArrayItemsByElementName()
        {
            // The parameters are D3D12_ROOT_PARAMETER elements rather than name-attributed
            // members, and the empty pParameters member sits between them; both elements must be
            // collected in document order.
            var sig = Assert.IsType<D3D12_ROOT_SIGNATURE>(DX12(
                "<D3D12_ROOT_SIGNATURE><m name='NumParameters'>2</m>" +
                "<D3D12_ROOT_PARAMETER><m name='ParameterType'>D3D12_ROOT_PARAMETER_TYPE_CBV</m></D3D12_ROOT_PARAMETER>" +
                "<m name='pParameters'/>" +
                "<D3D12_ROOT_PARAMETER><m name='ShaderVisibility'>D3D12_SHADER_VISIBILITY_PIXEL</m></D3D12_ROOT_PARAMETER>" +
                "</D3D12_ROOT_SIGNATURE>"));

            Assert.Equal(2U, sig.NumParameters);
            Assert.Equal(2, sig.pParameters.Length);
            Assert.Equal("D3D12_ROOT_PARAMETER_TYPE_CBV", sig.pParameters[0].ParameterType);
            Assert.Equal("D3D12_SHADER_VISIBILITY_PIXEL", sig.pParameters[1].ShaderVisibility);
            // With no sampler elements present, the array is expected to be empty rather than
            // null.
            Assert.Empty(sig.pStaticSamplers);
        }

        [Fact]
        public void UnknownElementGivesNullFromBothDispatchers()
        {
            // An element name that neither dispatcher recognises must give null, not an exception.
            Assert.Null(DX12("<D3D12_UNKNOWN_DESC/>"));
            Assert.Null(Mantle("<GR_UNKNOWN_CREATE_INFO/>"));
        }

        [Fact]
        public void StateDialectReadsElementNamedFieldsAndLeavesMissingSectionsNull()
        {
            // In this dialect the fields are elements named after the field, with no name
            // attribute, and the FS root is passed straight to the constructor.
            var state = new GL_FS_RenderState(Load(
                "<FS><Polygon><GL_POLYGON_MODE><GL_FRONT>GL_FILL</GL_FRONT></GL_POLYGON_MODE>" +
                "<GL_POINT_SMOOTH>True</GL_POINT_SMOOTH><GL_LINE_STIPPLE_REPEAT>3</GL_LINE_STIPPLE_REPEAT></Polygon></FS>"));

            Assert.Equal("GL_FILL", state.Polygon.GL_POLYGON_MODE.GL_FRONT);
            // The text "True" must become a bool and "3" an int.
            Assert.True(state.Polygon.GL_POINT_SMOOTH);
            Assert.Equal(3, state.Polygon.GL_LINE_STIPPLE_REPEAT);
            // Sections absent from the XML stay null instead of being built empty.
            Assert.Null(state.Lighting);
            Assert.Null(state.Multisample);
        }

        [Fact]
        public void SamplePatternCornersHoldOnlyTheirOwnOffsets()
        {
            // Each GR_OFFSET2D element is assigned to a corner by its name attribute, and the two
            // topRight entries must both be kept.
            var pattern = Assert.IsType<GR_MSAA_QUAD_SAMPLE_PATTERN>(Mantle(
                "<GR_MSAA_QUAD_SAMPLE_PATTERN>" +
                "<GR_OFFSET2D name='topLeft'><m name='x'>-1</m></GR_OFFSET2D>" +
                "<GR_OFFSET2D name='topRight'><m name='x'>2</m></GR_OFFSET2D>" +
                "<GR_OFFSET2D name='topRight'><m name='x'>3</m></GR_OFFSET2D></GR_MSAA_QUAD_SAMPLE_PATTERN>"));

            Assert.Equal(-1, Assert.Single(pattern.topLeft).x);
            // Document order is preserved, so the x values read 2 then 3.
            Assert.Equal(new[] { 2, 3 }, System.Array.ConvertAll(pattern.topRight, o => o.x));
            // Corners with no entries are expected to be empty arrays, not null.
            Assert.Empty(pattern.bottomLeft);
            Assert.Empty(pattern.bottomRight);
        }

        [Fact]
        public void NamesAreReadWhole()
        {
            // Names containing spaces, such as "Test GPU" and "Shadow pass", must come back whole.
            var gpu = Assert.IsType<GR_PHYSICAL_GPU_PROPERTIES>(Mantle(
                "<GR_PHYSICAL_GPU_PROPERTIES><m name='gpuName'>Test GPU</m></GR_PHYSICAL_GPU_PROPERTIES>"));
            // desktopCoordinates with empty offset and extent members must still parse without
            // failing.
            var display = Assert.IsType<GR_WSI_WIN_DISPLAY_PROPERTIES>(Mantle(
                "<GR_WSI_WIN_DISPLAY_PROPERTIES><m name='displayName'>DISPLAY1</m>" +
                "<m name='desktopCoordinates'><m name='offset'/><m name='extent'/></m></GR_WSI_WIN_DISPLAY_PROPERTIES>"));
            var marker = Assert.IsType<GR_DBG_OP_DATA_CMD_DBG_MARKER_BEGIN>(Mantle(
                "<GR_DBG_OP_DATA_CMD_DBG_MARKER_BEGIN><m name='marker'>Shadow pass</m></GR_DBG_OP_DATA_CMD_DBG_MARKER_BEGIN>"));

            Assert.Equal("Test GPU", gpu.gpuName);
            Assert.Equal("DISPLAY1", display.displayName);
            Assert.Equal("Shadow pass", marker.marker);
        }

        [Fact]
        public void DX11ViewportCornersKeepFractions()
        {
            // Viewports sit under numbered Index elements, with Count giving how many there are,
            // here one.
            var states = new DX11RenderStates(Load(
                "<RenderStates><ViewPortsList><Count>1</Count><Index0><D3D11_VIEWPORT>" +
                "<TopLeftX>0.5</TopLeftX><TopLeftY>16</TopLeftY><Width>640</Width></D3D11_VIEWPORT></Index0></ViewPortsList></RenderStates>"));

            D3D11_VIEWPORT viewport = Assert.Single(states.ViewPorts.ViewPorts);
            // 0.5 must survive as 0.5, so corner values keep their fractions instead of being
            // truncated to whole numbers.
            Assert.Equal(0.5, viewport.TopLeftX);
            Assert.Equal(16.0, viewport.TopLeftY);
            Assert.Equal(640.0, viewport.Width);
            // No blend description appears in the XML, so BlendDesc stays null.
            Assert.Null(states.BlendDesc);
        }
    }
}
