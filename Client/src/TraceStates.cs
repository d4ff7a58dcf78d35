/*
 * Turns XML elements that describe captured Direct3D 11 pipeline state into read-only objects that
 * can be browsed property by property. Each class takes an XmlNode in its constructor and fills
 * its properties there, mostly through the Extract helpers inherited from XMLParse, and nothing is
 * assigned after construction. DX11RenderStates is the entry point for rasterizer, depth-stencil,
 * blend and viewport state. It walks the children of one node and hands each recognised element to
 * the matching descriptor class, which in turn builds nested per-render-target, per-face or
 * per-viewport objects. DX11Samplers and DX11ShaderLinkage are separate entry points for sampler
 * slots and shader class instances.
 */
using System;
using System.Xml;
using System.ComponentModel;

    /// <summary>
    /// ExpandableObjectConverter lets a PropertyGrid show this object as an expandable node listing
    /// its properties instead of a single type-name string. Every class here carries the same
    /// attribute, so nested descriptors can be drilled into.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class D3D11_BLEND_DESC1 : XMLParse
    {
        /// <summary>
        /// Expects the state element itself: Pointer is read from it directly, while the descriptor
        /// fields come from its D3D11_BLEND_DESC1 child. If that child is missing, only Pointer is
        /// set and RenderTargets stays an array of eight nulls.
        /// </summary>
        public D3D11_BLEND_DESC1(XmlNode parentNode)
        {
            // The array is allocated before any lookup, so RenderTargets is never null even when
            // the descriptor child is absent. Its size of eight matches the number of slots the
            // loop below probes.
            renderTargets = new D3D11_RENDER_TARGET_BLEND_DESC1[8];
            Pointer = ExtractString(parentNode, "Pointer");
            XmlNode blend = parentNode.SelectSingleNode("D3D11_BLEND_DESC1");
            if (blend != null)
            {
                AlphaToCoverageEnable = ExtractBool(blend, "AlphaToCoverageEnable");
                IndependentBlendEnable = ExtractBool(blend, "IndependentBlendEnable");

                for (int i = 0; i < 8; i++)
                {
                    // Builds the child names RenderTarget0 through RenderTarget7; for i = 3 the
                    // lookup is for an element named RenderTarget3. A missing slot leaves a null
                    // at that index instead of shifting later targets down, so the array index
                    // always equals the slot number.
                    string renderTarget = "RenderTarget" + i.ToString();
                    XmlNode targetNode = blend.SelectSingleNode(renderTarget);
                    if (targetNode != null)
                    {
                        D3D11_RENDER_TARGET_BLEND_DESC1 renderTargetBlend = new D3D11_RENDER_TARGET_BLEND_DESC1(targetNode);
                        renderTargets[i] = renderTargetBlend;
                    }
                }
            }
        }
        /// <summary>
        /// Copied as text from the state element, not from the descriptor child.
        /// </summary>
        public string Pointer { get; private set; }
        public bool AlphaToCoverageEnable { get; private set; }
        public bool IndependentBlendEnable { get; private set; }
        
        public string BlendSampleMask { get; private set; }
        
        public BlendFactor BlendFactor { get; private set; }

        /// <summary>
        /// Backing field for RenderTargets; the getter returns this same array, indexed by slot 0
        /// to 7.
        /// </summary>
        private D3D11_RENDER_TARGET_BLEND_DESC1[] renderTargets;
        public D3D11_RENDER_TARGET_BLEND_DESC1[] RenderTargets
        {
            get { return renderTargets; }
            private set { }
        }
    }

    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class D3D11_RASTERIZER_DESC1 : XMLParse
    {
        /// <summary>
        /// Same shape as D3D11_RASTERIZER_DESC, but it looks for a D3D11_RASTERIZER_DESC1 child and
        /// also reads ForcedSampleCount. Without that child, every property other than Pointer
        /// keeps its default: null strings, false and 0.
        /// </summary>
        public D3D11_RASTERIZER_DESC1(XmlNode parentNode)
        {
            Pointer = ExtractString(parentNode, "Pointer");
            XmlNode rasterizer = parentNode.SelectSingleNode("D3D11_RASTERIZER_DESC1");
            if (rasterizer != null)
            {
                // FillMode and CullMode are kept as strings, not mapped to an enum, so whatever
                // text the XML holds is shown unchanged.
                FillMode = ExtractString(rasterizer, "FillMode");
                CullMode = ExtractString(rasterizer, "CullMode");
                FrontCounterClockwise = ExtractBool(rasterizer, "FrontCounterClockwise");
                DepthBias = ExtractDouble(rasterizer, "DepthBias");
                DepthBiasClamp = ExtractDouble(rasterizer, "DepthBiasClamp");
                SlopeScaledDepthBias = ExtractDouble(rasterizer, "SlopeScaledDepthBias");
                DepthClipEnable = ExtractBool(rasterizer, "DepthClipEnable");
                ScissorEnable = ExtractBool(rasterizer, "ScissorEnable");
                MultisampleEnable = ExtractBool(rasterizer, "MultisampleEnable");
                AntialiasedLineEnable = ExtractBool(rasterizer, "AntialiasedLineEnable");
                ForcedSampleCount = ExtractInt32(rasterizer, "ForcedSampleCount");
            }
        }

        public string Pointer { get; private set; }
        public string FillMode { get; private set; }
        public string CullMode { get; private set; }
        public bool FrontCounterClockwise { get; private set; }
        public double DepthBias { get; private set; }
        public double DepthBiasClamp { get; private set; }
        public double SlopeScaledDepthBias { get; private set; }
        public bool DepthClipEnable { get; private set; }
        public bool ScissorEnable { get; private set; }
        public bool MultisampleEnable { get; private set; }
        public bool AntialiasedLineEnable { get; private set; }
        public int ForcedSampleCount { get; private set; }
    }

    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class BlendFactor : XMLParse
    {
        /// <summary>
        /// Reads the four components X, Y, Z and W as doubles directly from the given node; no
        /// descriptor child is looked up.
        /// </summary>
        public BlendFactor(XmlNode parentNode)
        {
            X = ExtractDouble(parentNode, "X");
            Y = ExtractDouble(parentNode, "Y");
            Z = ExtractDouble(parentNode, "Z");
            W = ExtractDouble(parentNode, "W");
        }
        public double X { get; private set; }
        public double Y { get; private set; }
        public double Z { get; private set; }
        public double W { get; private set; }
    }
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class ActiveInterfaces : XMLParse
    {
        /// <summary>
        /// Count comes from an attribute, not a child element, and drives both the array size and
        /// the loop. Without the attribute, Count stays 0 and ClassInstances stays null.
        /// </summary>
        public ActiveInterfaces(XmlNode parentNode)
        {
            XmlNode count = parentNode.Attributes.GetNamedItem("Count");
            if (count != null)
            {
                // Convert.ToInt32 throws FormatException if the attribute text is not an integer;
                // for example "3" gives 3.
                Count = Convert.ToInt32(count.InnerText);
                // With Count 0 the array is not allocated, so ClassInstances is null rather than
                // empty, and the loop below runs zero times.
                if (Count > 0)
                {
                    instances = new ClassInstance[Count];
                }
                // Pairs the i-th ClassInstance child with slot i, so the element is expected to
                // hold at least Count such children. Any children beyond Count are not read.
                XmlNodeList nodes = parentNode.SelectNodes("ClassInstance");
                for (int i = 0; i < Count; i++)
                {
                    ClassInstance instance = new ClassInstance(nodes[i]);
                    instances[i] = instance;
                }
            }
        }
        public int Count { get; private set; }
        private ClassInstance[] instances;
        public ClassInstance[] ClassInstances
        {
            get { return instances; }
            private set { }
        }
    }

    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class AvailableInterfaces : XMLParse
    {
        /// <summary>
        /// Unlike ActiveInterfaces, this keeps only each ClassInstance child's text rather than a
        /// parsed ClassInstance. It also allocates the array even when Count is 0, so Interfaces is
        /// empty rather than null whenever the attribute is present.
        /// </summary>
        public AvailableInterfaces(XmlNode parentNode)
        {
            Count = 0;
            XmlNode count = parentNode.Attributes.GetNamedItem("Count");
            if (count != null)
            {
                Count = Convert.ToInt32(count.InnerText);
                interfaces = new string[Count];
                XmlNodeList nodes = parentNode.SelectNodes("ClassInstance");
                int i = 0;
                // Iterates over the children actually found, not over Count, and stores them in
                // document order. The number of ClassInstance children must not exceed Count, or
                // the write at index i runs past the end of the array.
                foreach(var instance in nodes)
                {
                    // The foreach variable is typed as object, hence the cast. InnerText joins all
                    // text under the element.
                    string value = ((XmlNode)instance).InnerText;
                    interfaces[i] = value;
                    i++;
                }
            }
        }
        public int Count { get; private set; }
        private string[] interfaces;
        public string[] Interfaces
        {
            get { return interfaces; }
            private set { }
        }
    }

    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class ClassInstance : XMLParse
    {
        /// <summary>
        /// Name is an attribute and falls back to an empty string when absent, so it is never null.
        /// The numeric fields come from a D3D11_CLASS_INSTANCE_DESC child and stay 0 or false if
        /// that child is missing.
        /// </summary>
        public ClassInstance(XmlNode parentNode)
        {
            XmlNode nameNode = parentNode.Attributes.GetNamedItem("Name");
            if (nameNode != null)
            {
                Name = nameNode.InnerText;
            }
            else
            {
                Name = string.Empty;
            }
            XmlNode description = parentNode.SelectSingleNode("D3D11_CLASS_INSTANCE_DESC");
            if (description != null)
            {
                InstanceId = ExtractInt32(description, "InstanceId");
                InstanceIndex = ExtractInt32(description, "InstanceIndex");
                TypeId = ExtractInt32(description, "TypeId");
                ConstantBuffer = ExtractInt32(description, "ConstantBuffer");
                BaseConstantBufferOffset = ExtractInt32(description, "BaseConstantBufferOffset");
                BaseTexture = ExtractInt32(description, "BaseTexture");
                BaseSampler = ExtractInt32(description, "BaseSampler");
                Created = ExtractBool(description, "Created");
            }
        }

        public string Name { get; private set; }
        public int InstanceId { get; private set; }
        public int InstanceIndex { get; private set; }
        public int TypeId { get; private set; }
        public int ConstantBuffer { get; private set; }
        public int BaseConstantBufferOffset { get; private set; }
        public int BaseTexture { get; private set; }
        public int BaseSampler { get; private set; }
        public bool Created { get; private set; }
    }

    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class D3D11_BLEND_DESC : XMLParse
    {
        /// <summary>
        /// Mirrors D3D11_BLEND_DESC1 for the base state: it looks for a D3D11_BLEND_DESC child and
        /// builds D3D11_RENDER_TARGET_BLEND_DESC entries, which lack the logic-op fields.
        /// </summary>
        public D3D11_BLEND_DESC(XmlNode parentNode)
        {
            renderTargets = new D3D11_RENDER_TARGET_BLEND_DESC[8];
            Pointer = ExtractString(parentNode, "Pointer");
            XmlNode blend = parentNode.SelectSingleNode("D3D11_BLEND_DESC");
            if (blend != null)
            {
                AlphaToCoverageEnable = ExtractBool(blend, "AlphaToCoverageEnable");
                IndependentBlendEnable = ExtractBool(blend, "IndependentBlendEnable");

                // Uses the same RenderTarget0 to RenderTarget7 probe as the DESC1 variant; gaps
                // stay null at their slot index.
                for (int i = 0; i < 8; i++)
                {
                    string renderTarget = "RenderTarget" + i.ToString();
                    XmlNode targetNode = blend.SelectSingleNode(renderTarget);
                    if (targetNode != null)
                    {
                        D3D11_RENDER_TARGET_BLEND_DESC renderTargetBlend = new D3D11_RENDER_TARGET_BLEND_DESC(targetNode);
                        renderTargets[i] = renderTargetBlend;
                    }
                }
            }
        }
        public string Pointer { get; private set; }
        public bool AlphaToCoverageEnable { get; private set; }
        public bool IndependentBlendEnable { get; private set; }
        
        public string BlendSampleMask { get; private set; }
        
        public BlendFactor BlendFactor { get; private set; }

        private D3D11_RENDER_TARGET_BLEND_DESC[] renderTargets;
        public D3D11_RENDER_TARGET_BLEND_DESC[] RenderTargets
        {
            get { return renderTargets; }
            private set { }
        }
    }

    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class D3D11_DEPTH_STENCILOP_DESC : XMLParse
    {
        /// <summary>
        /// Tolerates a null node by leaving all four operations null. This lets
        /// D3D11_DEPTH_STENCIL_DESC construct FrontFace and BackFace without first checking that
        /// those elements exist.
        /// </summary>
        public D3D11_DEPTH_STENCILOP_DESC(XmlNode parentNode)
        {
            if (parentNode != null)
            {
                StencilFailOp = ExtractString(parentNode, "StencilFailOp");
                StencilDepthFailOp = ExtractString(parentNode, "StencilDepthFailOp");
                StencilPassOp = ExtractString(parentNode, "StencilPassOp");
                StencilFunc = ExtractString(parentNode, "StencilFunc");
            }
        }
        public string StencilFailOp { get; private set; }
        public string StencilDepthFailOp { get; private set; }
        public string StencilPassOp { get; private set; }
        public string StencilFunc { get; private set; }
    }
  
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class D3D11_DEPTH_STENCIL_DESC : XMLParse
    {
        /// <summary>
        /// DepthStencilState and StencilRef are read from the state element itself, while the
        /// remaining fields come from its D3D11_DEPTH_STENCIL_DESC child. The read and write masks
        /// are kept as strings rather than numbers.
        /// </summary>
        public D3D11_DEPTH_STENCIL_DESC(XmlNode parentNode)
        {
            DepthStencilState = ExtractString(parentNode, "DepthStencilState");
            StencilRef = ExtractString(parentNode, "StencilRef");
            XmlNode desc = parentNode.SelectSingleNode("D3D11_DEPTH_STENCIL_DESC");
            if (desc != null)
            {
                DepthEnable = ExtractBool(desc, "DepthEnable");
                DepthWriteMask = ExtractString(desc, "DepthWriteMask");
                DepthFunc = ExtractString(desc, "DepthFunc");
                StencilEnable = ExtractBool(desc, "StencilEnable");
                StencilReadMask = ExtractString(desc, "StencilReadMask");
                StencilWriteMask = ExtractString(desc, "StencilWriteMask");
                XmlNode frontFace = desc.SelectSingleNode("FrontFace");
                // SelectSingleNode returns null when FrontFace is absent, and the op-desc
                // constructor accepts that. FrontFace and BackFace are therefore non-null objects
                // whenever the descriptor child exists, possibly with all-null fields.
                FrontFace = new D3D11_DEPTH_STENCILOP_DESC(frontFace);
                XmlNode backFace = desc.SelectSingleNode("BackFace");
                BackFace = new D3D11_DEPTH_STENCILOP_DESC(backFace);
            }
        }
          
        public string DepthStencilState { get; private set; }
        public string StencilRef { get; private set; }

        public bool DepthEnable { get; private set; }
        public string DepthWriteMask { get; private set; }
        public string DepthFunc { get; private set; }
        public bool StencilEnable { get; private set; }
        public string StencilReadMask { get; private set; }
        public string StencilWriteMask { get; private set; }
        public D3D11_DEPTH_STENCILOP_DESC FrontFace { get; private set; }
        public D3D11_DEPTH_STENCILOP_DESC BackFace { get; private set; }
    } 

    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class D3D11_RASTERIZER_DESC : XMLParse
    {
        /// <summary>
        /// Reads the base rasterizer descriptor from a D3D11_RASTERIZER_DESC child: the three bias
        /// values as doubles, the flags as booleans and the modes as text. Unlike the DESC1
        /// variant, it has no ForcedSampleCount.
        /// </summary>
        public D3D11_RASTERIZER_DESC(XmlNode parentNode)
        {
            Pointer = ExtractString(parentNode, "Pointer");
            XmlNode rasterizer = parentNode.SelectSingleNode("D3D11_RASTERIZER_DESC");
            if (rasterizer != null)
            {
                FillMode = ExtractString(rasterizer, "FillMode");
                CullMode = ExtractString(rasterizer, "CullMode");
                FrontCounterClockwise = ExtractBool(rasterizer, "FrontCounterClockwise");
                DepthBias = ExtractDouble(rasterizer, "DepthBias");
                DepthBiasClamp = ExtractDouble(rasterizer, "DepthBiasClamp");
                SlopeScaledDepthBias = ExtractDouble(rasterizer, "SlopeScaledDepthBias");
                DepthClipEnable = ExtractBool(rasterizer, "DepthClipEnable");
                ScissorEnable = ExtractBool(rasterizer, "ScissorEnable");
                MultisampleEnable = ExtractBool(rasterizer, "MultisampleEnable");
                AntialiasedLineEnable = ExtractBool(rasterizer, "AntialiasedLineEnable");
            }
        }

        public string Pointer { get; private set; }
        public string FillMode { get; private set; }
        public string CullMode { get; private set; }
        public bool FrontCounterClockwise { get; private set; }
        public double DepthBias { get; private set; }
        public double DepthBiasClamp { get; private set; }
        public double SlopeScaledDepthBias { get; private set; }
        public bool DepthClipEnable { get; private set; }
        public bool ScissorEnable { get; private set; }
        public bool MultisampleEnable { get; private set; }
        public bool AntialiasedLineEnable { get; private set; }
    }

    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class D3D11_RENDER_TARGET_BLEND_DESC : XMLParse
    {
        public D3D11_RENDER_TARGET_BLEND_DESC(XmlNode parentNode)
        {
            // Takes a RenderTargetN element directly, with all fields on that node. Only
            // BlendEnable is converted to bool; the blend factors, operations and write mask are
            // kept as text.
            BlendEnable = ExtractBool(parentNode, "BlendEnable");
            SrcBlend = ExtractString(parentNode, "SrcBlend");
            DestBlend = ExtractString(parentNode, "DestBlend");
            BlendOp = ExtractString(parentNode, "BlendOp");
            SrcBlendAlpha = ExtractString(parentNode, "SrcBlendAlpha");
            DestBlendAlpha = ExtractString(parentNode, "DestBlendAlpha");
            BlendOpAlpha = ExtractString(parentNode, "BlendOpAlpha");
            RenderTargetWriteMask = ExtractString(parentNode, "RenderTargetWriteMask");
        }

        public bool BlendEnable { get; private set; }
        public string SrcBlend { get; private set; }
        public string DestBlend { get; private set; }
        public string BlendOp { get; private set; }
        public string SrcBlendAlpha { get; private set; }
        public string DestBlendAlpha { get; private set; }
        public string BlendOpAlpha { get; private set; }
        public string RenderTargetWriteMask { get; private set; }
    }

    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class D3D11_RENDER_TARGET_BLEND_DESC1 : XMLParse
    {
        public D3D11_RENDER_TARGET_BLEND_DESC1(XmlNode parentNode)
        {
            // Same as D3D11_RENDER_TARGET_BLEND_DESC plus LogicOpEnable and LogicOp, read from the
            // same node.
            BlendEnable = ExtractBool(parentNode, "BlendEnable");
            LogicOpEnable = ExtractBool(parentNode, "LogicOpEnable");
            SrcBlend = ExtractString(parentNode, "SrcBlend");
            DestBlend = ExtractString(parentNode, "DestBlend");
            BlendOp = ExtractString(parentNode, "BlendOp");
            SrcBlendAlpha = ExtractString(parentNode, "SrcBlendAlpha");
            DestBlendAlpha = ExtractString(parentNode, "DestBlendAlpha");
            BlendOpAlpha = ExtractString(parentNode, "BlendOpAlpha");
            LogicOp = ExtractString(parentNode, "LogicOp");
            RenderTargetWriteMask = ExtractString(parentNode, "RenderTargetWriteMask");
        }

        public bool BlendEnable { get; private set; }
        public bool LogicOpEnable { get; private set; }
        public string SrcBlend { get; private set; }
        public string DestBlend { get; private set; }
        public string BlendOp { get; private set; }
        public string SrcBlendAlpha { get; private set; }
        public string DestBlendAlpha { get; private set; }
        public string BlendOpAlpha { get; private set; }
        public string LogicOp { get; private set; }
        public string RenderTargetWriteMask { get; private set; }
    }

    /// <summary>
    /// One viewport entry; every field is read as a double.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class D3D11_VIEWPORT : XMLParse
    {
        /// <summary>
        /// All six values are read straight from the node passed in. DX11ViewPorts passes the
        /// D3D11_VIEWPORT child of an IndexN element, not the IndexN element itself.
        /// </summary>
        public D3D11_VIEWPORT(XmlNode parentNode)
        {
            Height = ExtractDouble(parentNode, "Height");
            Width = ExtractDouble(parentNode, "Width");
            TopLeftX = ExtractDouble(parentNode, "TopLeftX");
            TopLeftY = ExtractDouble(parentNode, "TopLeftY");
            MaxDepth = ExtractDouble(parentNode, "MaxDepth");
            MinDepth = ExtractDouble(parentNode, "MinDepth");
        }

        public double Height { get; private set; }
        public double Width { get; private set; }
        public double TopLeftX { get; private set; }
        public double TopLeftY { get; private set; }
        public double MaxDepth { get; private set; }
        public double MinDepth { get; private set; }
    }
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class DX11RenderStates
    {
        /// <summary>
        /// Scans only the direct children and matches each by exact, case-sensitive element name.
        /// Names that match none of the six cases are ignored, and a property whose element is
        /// absent stays null. The checks are independent ifs, so if the same element name appears
        /// twice, the later one replaces the earlier.
        /// </summary>
        public DX11RenderStates(XmlNode node)
        {
            foreach (XmlNode child in node.ChildNodes)
            {

                if (child.Name == "ID3D11RasterizerState")
                {
                    RasterizerDesc = new D3D11_RASTERIZER_DESC(child);
                }
                // The 1-suffixed states are matched separately from the base states, so a node
                // holding both ID3D11RasterizerState and ID3D11RasterizerState1 fills both
                // properties.
                if (child.Name == "ID3D11RasterizerState1")
                {
                    RasterizerDesc1 = new D3D11_RASTERIZER_DESC1(child);
                }
                if (child.Name == "ID3D11DepthStencilState")
                {
                    DepthStencilDesc = new D3D11_DEPTH_STENCIL_DESC(child);
                }
                if (child.Name == "ID3D11BlendState")
                {
                    BlendDesc = new D3D11_BLEND_DESC(child);
                }
                if (child.Name == "ID3D11BlendState1")
                {
                    BlendDesc1 = new D3D11_BLEND_DESC1(child);
                }
                if (child.Name == "ViewPortsList")
                {
                    ViewPorts = new DX11ViewPorts(child);
                }
            }
        }

        public D3D11_RASTERIZER_DESC RasterizerDesc { get; private set; }
        public D3D11_RASTERIZER_DESC1 RasterizerDesc1 { get; private set; }
        public D3D11_DEPTH_STENCIL_DESC DepthStencilDesc { get; private set; }
        public D3D11_BLEND_DESC BlendDesc { get; private set; }
        public D3D11_BLEND_DESC1 BlendDesc1 { get; private set; }

        public DX11ViewPorts ViewPorts { get; private set; }

 
    }

    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class D3D11_SAMPLER_DESC : XMLParse
    {
        /// <summary>
        /// Reads one sampler slot's fields directly from the Slot element. MaxAnisotropy is the
        /// only integer, the LOD values are doubles, and BorderColor is kept as a single string.
        /// </summary>
        public D3D11_SAMPLER_DESC(XmlNode node)
        {
            Filter = ExtractString(node, "Filter");
            AddressU = ExtractString(node, "AddressU");
            AddressV = ExtractString(node, "AddressV");
            AddressW = ExtractString(node, "AddressW");

            MipLODBias = ExtractDouble(node, "MipLODBias");
            MaxAnisotropy = ExtractInt32(node, "MaxAnisotropy");
            ComparisonFunc = ExtractString(node, "ComparisonFunc");
            BorderColor  = ExtractString(node, "BorderColor");
            MinLOD = ExtractDouble(node, "MinLOD");
            MaxLOD = ExtractDouble(node, "MaxLOD");
        }
        public string Filter { get; private set; }
        public string AddressU { get; private set; }
        public string AddressV { get; private set; }
        public string AddressW { get; private set; }
        public double MipLODBias { get; private set; }
        public int MaxAnisotropy { get; private set; }
        public string ComparisonFunc { get; private set; }
        public string BorderColor { get; private set; }
        public double MinLOD { get; private set; }
        public double MaxLOD { get; private set; }
    }

    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class DX11Samplers
    {
        /// <summary>
        /// Collects every direct Slot child into Samplers in document order. The array index is
        /// therefore the position among Slot elements, not any slot number stored in the XML.
        /// </summary>
        public DX11Samplers(XmlNode node)
        {
            int i = 0;
            XmlNodeList children = node.SelectNodes("Slot");
            // With no Slot children the array is not allocated and Samplers stays null; the
            // foreach then does nothing, so the null array is never indexed.
            if (children.Count > 0)
            {
                samplers = new D3D11_SAMPLER_DESC[children.Count];
            }

            foreach (XmlNode child in children)
            {
                // SelectNodes("Slot") returns only Slot elements, so every child passes this check
                // and i counts up to children.Count, staying within the array.
                if (child.Name == "Slot")
                {
                    D3D11_SAMPLER_DESC sampler = new D3D11_SAMPLER_DESC(child);
                    samplers[i] = sampler;
                    i++;
                }
            }
        }
        private D3D11_SAMPLER_DESC[] samplers;
        public D3D11_SAMPLER_DESC[] Samplers {
            get { return samplers; }
            private set { }
        }
    }

    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class DX11ViewPorts : XMLParse
    {
        public DX11ViewPorts(XmlNode parentNode)
        {
            // Count is read through the inherited ExtractInt32 helper rather than directly from an
            // attribute as in ActiveInterfaces. With Count 0 or less, ViewPorts stays null and the
            // loop is skipped.
            Count = ExtractInt32(parentNode, "Count");
            if (Count > 0)
            {
                viewports = new D3D11_VIEWPORT[Count];
            }
            for (int i = 0; i < Count; i++)
            {
                // Viewports are looked up by the names Index0 to Index{Count-1}; with Count 2, the
                // children Index0 and Index1 fill slots 0 and 1.
                string index = "Index" + i.ToString();
                XmlNode indexNode = parentNode.SelectSingleNode(index);
                // A missing IndexN element leaves a null gap at position N rather than compacting
                // the array.
                if (indexNode != null)
                {
                    D3D11_VIEWPORT viewport = new D3D11_VIEWPORT(indexNode.SelectSingleNode("D3D11_VIEWPORT"));
                    viewports[i] = viewport;
                }
            }
        }

        public int Count { get; private set; }
        private D3D11_VIEWPORT[] viewports;
        public D3D11_VIEWPORT[] ViewPorts
        {
            get { return viewports; }
            private set { }
        }
    }

    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class DX11ShaderLinkage : XMLParse
    {
        /// <summary>
        /// Both parts are optional: each is built only if its child element exists, otherwise the
        /// property stays null. ActiveInterfaces yields parsed ClassInstance objects, while
        /// AvailableInterfaces yields only their text.
        /// </summary>
        public DX11ShaderLinkage(XmlNode parentNode)
        {
            XmlNode active = parentNode.SelectSingleNode("ActiveInterfaces");
            if (active != null)
            {
                
                this.ActiveInterfaces = new ActiveInterfaces(active);
            }
            XmlNode available = parentNode.SelectSingleNode("AvailableInterfaces");
            if (available != null)
            {
                this.AvailableInterfaces = new AvailableInterfaces(available);
            }
        }
        public ActiveInterfaces ActiveInterfaces { get; private set; }
        public AvailableInterfaces AvailableInterfaces { get; private set; }
    }
