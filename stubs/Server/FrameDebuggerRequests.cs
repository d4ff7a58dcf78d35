// Stand-in server, the frame debugger: breakpoint, stats, draw-call lists, the pipeline features of
// the feature tree (index and vertex buffers, shader text and constants, shader insert/restore, bytecode, render
// states, samplers, shader linkage, textures and render targets as DDS and PNG with their descriptions), the resource
// image list, the shader debugger (start, step, registers, state, buffers, stop), the HUD switches and the texture
// settings, all computed from the made-up Game at its current breakpoint.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security;
using System.Text;

namespace StandIn
{
    public partial class StandInServer
    {
        partial void RegisterFrameDebuggerRoutes()
        {
            Route("/FD/BreakPoint", WhenPaused(SetBreakPoint));
            Route("/FD/Stats.xml", WhenPaused(r => Reply.Xml("<XML><TotalDrawCallCount>" + Game.DrawCalls.Count + "</TotalDrawCallCount><BreakPoint>" + Math.Max(Game.BreakPoint, 0) + "</BreakPoint></XML>")));
            Route("/FD/DrawCallList.xml", WhenPaused(r => Reply.Xml("<?xml version=\"1.0\"?>" + DrawCallListXml())));
            Route("/FD/CurrentDrawCall.xml", WhenPaused(r => Reply.Xml("<XML>" + DrawCallXml(Game.CurrentDraw) + "</XML>")));
            foreach (string hud in Game.HudSwitches.Keys.ToList())
            {
                Route("/FD/" + hud, r => HudSwitch(hud, r));
            }
            Route("/FD/HUD/Layout.xml", r => Reply.Xml("<XML>" + string.Concat(Game.HudPanels.GroupBy(p => p.Stage).Select(g => "<" + g.Key + ">" + string.Concat(g.Select(p =>
                "<Panel index=\"" + p.Index + "\" name=\"" + p.Name + "\" path=\"" + p.Path + "\"><show>" + p.Show + "</show><top>" + p.Top + "</top><left>" + p.Left + "</left><width>"
                + p.Width + "</width><height>" + p.Height + "</height></Panel>")) + "</" + g.Key + ">")) + "</XML>"));
            Route("/FD/TextureSettings.xml", TextureSettings);
            Route("/FD/Pipeline/resourceimagelist.xml", WhenPaused(ResourceImageList));
            Route("/FD/Pipeline/*", WhenPaused(Pipeline));
        }

        private Func<Request, Reply> WhenPaused(Func<Request, Reply> handler)
        {
            return r => Game.Paused ? handler(r) : Reply.Error("the game is not paused");
        }

        /// <summary>/FD/BreakPoint=n: stop the frame after draw call n (1-based); -1 draws the whole frame.</summary>
        private Reply SetBreakPoint(Request r)
        {
            int drawCall;
            if (!int.TryParse(r.Argument, out drawCall) || drawCall == 0 || drawCall < -1 || drawCall > Game.DrawCalls.Count)
            {
                return Reply.Error("no draw call " + r.Argument + " in a frame of " + Game.DrawCalls.Count);
            }
            Game.BreakPoint = drawCall;
            return Reply.Text("OK");
        }

        /// <summary>/FD/Pipeline/&lt;stage&gt;/&lt;path&gt;[/&lt;index&gt;]/show=True|False&amp;top=&amp;left=&amp;width=&amp;height=: places a HUD panel.</summary>
        private Reply HudPanel(string[] parts, string argument)
        {
            int index = parts.Length == 4 ? int.Parse(parts[2]) : -1;
            HudPanel panel = Game.HudPanels.FirstOrDefault(p => p.Stage == parts[0] && p.Path == parts[1] && p.Index == index);
            if (panel == null || argument == null)
            {
                return Reply.Error("no HUD panel " + string.Join("/", parts));
            }
            string[] values = ("show=" + argument).Split('&').Select(v => v.Substring(v.IndexOf('=') + 1)).ToArray();
            panel.Show = bool.Parse(values[0]);
            panel.Top = int.Parse(values[1]);
            panel.Left = int.Parse(values[2]);
            panel.Width = int.Parse(values[3]);
            panel.Height = int.Parse(values[4]);
            return Reply.Text("OK");
        }

        private Reply HudSwitch(string name, Request r)
        {
            if (r.Argument == null)
            {
                return Reply.Text(Game.HudSwitches[name] ? "TRUE" : "FALSE");
            }
            Game.HudSwitches[name] = bool.Parse(r.Argument);
            return Reply.Text("OK");
        }

        /// <summary>/FD/TextureSettings.xml[?&lt;setting&gt;=True|False]: sets one texture setting; replies all of them.</summary>
        private Reply TextureSettings(Request r)
        {
            foreach (KeyValuePair<string, string> pair in r.Query)
            {
                bool value;
                if (!Game.TextureSettings.ContainsKey(pair.Key) || !bool.TryParse(pair.Value, out value))
                {
                    return Reply.Error("no texture setting " + pair.Key + "=" + pair.Value);
                }
                Game.TextureSettings[pair.Key] = value;
            }
            return Reply.Xml("<TextureSettings>" + string.Concat(Game.TextureSettings.Select(t => "<" + t.Key + ">" + t.Value + "</" + t.Key + ">")) + "</TextureSettings>");
        }

        private string DrawCallXml(DrawCall d)
        {
            return "<drawcall><index>" + d.Index + "</index><call>" + d.Call + "</call><parameters>" + d.Parameters + "</parameters><hash><PerfMarker>"
                + SecurityElement.Escape(d.PerfMarker) + "</PerfMarker><RT>" + Game.Handle(d.RenderTarget) + "</RT><Depth>" + Game.Handle(d.DepthTarget) + "</Depth>"
                + "<" + Game.Stages[1] + ">" + Game.ShaderHandle(d.VertexShader) + "</" + Game.Stages[1] + "><" + Game.PixelStage + ">" + Game.ShaderHandle(d.PixelShader)
                + "</" + Game.PixelStage + "></hash></drawcall>";
        }

        private string DrawCallListXml()
        {
            return "<drawcalllist>" + string.Concat(Game.DrawCalls.Select(DrawCallXml)) + "</drawcalllist>";
        }

        /// <summary>The features the feature tree lists under each pipeline stage; their urls are served by Pipeline.</summary>
        private string StageFeatures(string stage)
        {
            string url = "/FD/Pipeline/" + stage + "/";
            int role = Array.IndexOf(Game.Stages, stage);
            StringBuilder xml = new StringBuilder();
            Action<string, string, string, string> feature = (element, name, display, path) =>
                xml.Append("<" + element + " name=\"" + name + "\" prefix=\"" + stage + "\" display=\"" + display + "\" url=\"" + url + path + "\"/>");
            if (role == 0)
            {
                feature("IndexAndVertexBufferInfo", "Index and Vertex Buffers", "TRUE", "IndexAndVertexBufferInfo.xml");
                feature("InputLayout", "Input Layout", "TRUE", "InputLayout.xml");
                feature("Topology", "Topology", "TRUE", "Topology.xml");
                feature("IndexBufferInfo", "Index Buffer", "TRUE", "IndexBuffer.xml");
                feature("VertexBufferInfo", "Vertex Buffer", "TRUE", "VertexBuffer.xml");
            }
            else if (role == 3)
            {
                feature("RenderStates", "Render States", "TRUE", "RenderStates.xml");
                feature("RenderTarget", "Render Targets", "TRUE", "RenderTarget");
                feature("DepthBuffer", "Depth Buffer", "TRUE", "DepthBuffer");
            }
            else
            {
                feature("CodeViewer", "Shader Code", "TRUE", "shader.xml");
                feature("Shader", "Shader Debugger", "TRUE", "ShaderDebug.xml");
                feature("Constants", "Constants", "TRUE", "Constants.xml");
                feature("StartShaderDebugger", "Start Debugger", "FALSE", "SD/Start.xml");
                feature("StopShaderDebugger", "Stop Debugger", "FALSE", "SD/Stop.txt");
                if (!Game.Api.StartsWith("OpenGL"))
                {
                    feature("ShaderLinkage", "Shader Linkage", "TRUE", "shaderlinkage.xml");
                }
                if (role == 2)
                {
                    feature("Samplers", "Samplers", "TRUE", "samplers.xml");
                    feature("ActiveTextures", "Active Textures", "TRUE", "ActiveTextures.xml");
                    xml.Append("<Textures name=\"Textures\" display=\"FALSE\" url=\"" + url + "Textures\">");
                    for (int slot = 0; slot < Game.DrawCalls.Max(d => d.Textures.Length); slot++)
                    {
                        xml.Append("<Texture name=\"Slot " + slot + "\" id=\"" + slot + "\" display=\"FALSE\" url=\"" + url + "Textures/" + slot + "\"/>");
                    }
                    xml.Append("</Textures>");
                }
            }
            return xml.ToString();
        }

        /// <summary>
        /// /FD/Pipeline/resourceimagelist.xml=&lt;mask&gt;: one Slot per resource of the current draw call whose kind
        /// (ResourceImageType bit) is in the mask: PS_Active 1024 (the bound textures), OM_RT 2048, OM_DB 8192.
        /// </summary>
        private Reply ResourceImageList(Request r)
        {
            long mask;
            if (!long.TryParse(r.Argument, out mask))
            {
                return Reply.Error("resourceimagelist.xml needs a mask");
            }
            DrawCall d = Game.CurrentDraw;
            StringBuilder xml = new StringBuilder("<XML>");
            if ((mask & 1024) != 0)
            {
                for (int slot = 0; slot < d.Textures.Length; slot++)
                {
                    xml.Append(SlotXml(slot.ToString(), Game.PixelStage, "Textures", Game.GetTexture(d.Textures[slot]), 1024));
                }
            }
            if ((mask & 2048) != 0 && d.RenderTarget != null)
            {
                xml.Append(SlotXml("999", "RT", "RenderTarget", Game.GetTexture(d.RenderTarget), 2048));
            }
            if ((mask & 8192) != 0 && d.DepthTarget != null)
            {
                xml.Append(SlotXml("999", "Depth Buffer", "DepthBuffer", Game.GetTexture(d.DepthTarget), 8192));
            }
            return Reply.Xml(xml.Append("</XML>").ToString());
        }

        private static string SlotXml(string index, string stage, string path, Texture t, int kind)
        {
            return "<Slot Index=\"" + index + "\" Stage=\"" + stage + "\" Path=\"" + path + "\"><Type>" + (t.Type == "3D" ? "3D" : "2D") + "</Type><Width>" + t.Width
                + "</Width><Height>" + t.Height + "</Height><Depth>" + t.Depth + "</Depth><MipLevels>" + t.MipLevels + "</MipLevels><Usage>DEFAULT</Usage><Format>"
                + t.FormatName + "</Format><Samples>1</Samples><Offset>0</Offset><GPUIndex>0</GPUIndex><ResourceImageType>" + kind + "</ResourceImageType></Slot>";
        }

        /// <summary>/FD/Pipeline/&lt;stage&gt;/&lt;feature&gt;: the per-stage features of the current draw call.</summary>
        private Reply Pipeline(Request r)
        {
            string[] parts = r.Name.Substring("/FD/Pipeline/".Length).Split('/');
            if (parts.Length > 2 && parts[parts.Length - 2] == "thumnail")
            {
                // A thumbnail card asks for <resource>/thumnail/<w>x<h>.png.
                r.Argument = parts.Last().Replace(".png", string.Empty);
                parts = parts.Take(parts.Length - 1).ToArray();
            }
            int role = Array.IndexOf(Game.Stages, parts[0]);
            string feature = string.Join("/", parts.Skip(1));
            DrawCall d = Game.CurrentDraw;
            if (role < 0 || parts.Length < 2)
            {
                return Reply.Error("unknown pipeline feature " + r.Name);
            }
            if (parts.Last() == "show")
            {
                return HudPanel(parts, r.Argument);
            }
            if (role == 0)
            {
                return InputAssembly(feature, d);
            }
            if (role == 3)
            {
                string target = parts[1] == "RenderTarget" ? d.RenderTarget : parts[1] == "DepthBuffer" ? d.DepthTarget : null;
                if (feature == "RenderStates.xml")
                {
                    return Reply.Xml(RenderStatesXml(d));
                }
                if (parts.Length == 3 && (parts[1] == "RenderTarget" || parts[1] == "DepthBuffer"))
                {
                    return target == null ? Reply.Error("draw call " + d.Index + " binds no " + parts[1]) : ResourceFile(Game.GetTexture(target), parts[2], r);
                }
                return Reply.Error("unknown pipeline feature " + r.Name);
            }

            if (parts[1] == "Textures" && parts.Length == 4)
            {
                int slot;
                if (!int.TryParse(parts[2], out slot) || slot < 0 || slot >= d.Textures.Length)
                {
                    return Reply.Error("texture slot " + parts[2] + " is empty at draw call " + d.Index);
                }
                return ResourceFile(Game.GetTexture(d.Textures[slot]), parts[3], r);
            }
            if (feature == "ActiveTextures.xml")
            {
                return Reply.Xml("<XML>" + string.Concat(d.Textures.Select((t, slot) => SlotXml(slot.ToString(), parts[0], "Textures", Game.GetTexture(t), 1024))) + "</XML>");
            }
            if (feature.StartsWith("SD/"))
            {
                return ShaderDebugger(parts[0], feature.Substring(3), r);
            }

            string name = Game.ShaderOf(d, parts[0]);
            if (name == null)
            {
                // A stage with no shader has no constants.
                return feature.ToLowerInvariant() == "constants.xml" ? Reply.Xml("<XML/>") : Reply.Error("no " + parts[0] + " shader is bound at draw call " + d.Index);
            }
            Shader shader = Game.GetShader(name);
            switch (feature.ToLowerInvariant())
            {
                case "shader.xml":
                    return Reply.Xml(ShaderXml(shader, true));
                case "shaderdebug.xml":
                    return Reply.Xml(ShaderXml(shader, false));
                case "constants.xml":
                    return Reply.Xml("<XML>" + string.Concat(Game.Constants(d, shader).Select((c, i) => "<Constant Name=\"cb0[" + i + "]\">" + VectorXml(c, "X", "Y", "Z", "W") + "</Constant>")) + "</XML>");
                case "samplers.xml":
                    return Reply.Xml("<Samplers>" + string.Concat(d.Textures.Select((t, i) => "<Slot Index=\"" + i + "\"><Filter>D3D11_FILTER_" + (shader.Name == "ps_post" ? "MIN_MAG_MIP_POINT" : "MIN_MAG_MIP_LINEAR")
                        + "</Filter><AddressU>D3D11_TEXTURE_ADDRESS_WRAP</AddressU><AddressV>D3D11_TEXTURE_ADDRESS_WRAP</AddressV><AddressW>D3D11_TEXTURE_ADDRESS_WRAP</AddressW><MipLODBias>0</MipLODBias>"
                        + "<MaxAnisotropy>1</MaxAnisotropy><ComparisonFunc>D3D11_COMPARISON_NEVER</ComparisonFunc><BorderColor>0, 0, 0, 0</BorderColor><MinLOD>0</MinLOD><MaxLOD>"
                        + (Game.GetTexture(t).MipLevels - 1) + "</MaxLOD></Slot>")) + "</Samplers>");
                case "shaderlinkage.xml":
                    // The made-up shaders use no class linkage.
                    return Reply.Xml("<ShaderLinkage><ActiveInterfaces Count=\"0\"/><AvailableInterfaces Count=\"0\"/></ShaderLinkage>");
                case "insertshader.txt":
                    return InsertShader(shader, r.Form("postdata"));
                case "restoreshader.txt":
                    shader.Hlsl = shader.OriginalHlsl;
                    return Reply.Text("OK");
                case "bytecode.cso":
                    byte[] text = Encoding.ASCII.GetBytes(string.Join("\n", shader.Asm));
                    // Here the four-byte DXBC magic is followed by a plain MD5 hash of the ASCII
                    // assembly text, and then by that text. A real compiled shader object (.cso)
                    // is a DXBC container: after the magic come a 16-byte checksum over the rest
                    // of the container, then a version, the total size and a table of binary
                    // chunks. Only the magic matches that format, so tools that parse real shader
                    // bytecode cannot read these bytes.
                    return Reply.Binary(Encoding.ASCII.GetBytes("DXBC").Concat(System.Security.Cryptography.MD5.Create().ComputeHash(text)).Concat(text).ToArray(), "application/octet-stream");
            }
            return Reply.Error("unknown pipeline feature " + r.Name);
        }

        private static string VectorXml(float[] v, params string[] names)
        {
            return string.Concat(names.Select((n, i) => "<" + n + ">" + v[i].ToString("0.######", CultureInfo.InvariantCulture) + "</" + n + ">"));
        }

        /// <summary>A texture or target's rawdata.dds, image.png, thumbnail (…=WxH or ?width=&amp;height=) or description.xml.</summary>
        private Reply ResourceFile(Texture t, string file, Request r)
        {
            if (file == "rawdata.dds")
            {
                return Reply.Binary(Game.Dds(t), "image/x-dds");
            }
            if (file == "description.xml")
            {
                return Reply.Xml("<XML><Texture><Name>" + t.Name + "</Name><Handle>" + Game.Handle(t.Name) + "</Handle><Type>" + t.Type + "</Type><Width>" + t.Width + "</Width><Height>"
                    + t.Height + "</Height><Depth>" + t.Depth + "</Depth><ArraySize>" + t.Layers + "</ArraySize><MipLevels>" + t.MipLevels + "</MipLevels><Format>" + t.FormatName
                    + "</Format></Texture></XML>");
            }
            int w, h, depth;
            float[][] texels = Game.Image(t, 0, 0, out w, out h, out depth);
            if (file == "image.png")
            {
                return Reply.Binary(Game.Png(texels, w, h, w, h), "image/png");
            }
            if (file.StartsWith("thumbnail") || file.StartsWith("thumnail"))
            {
                string[] size = (r.Argument ?? string.Empty).Split('x');
                int outW, outH;
                if (size.Length != 2 || !int.TryParse(size[0], out outW) || !int.TryParse(size[1], out outH))
                {
                    outW = int.Parse(r.QueryValue("width", w.ToString()));
                    outH = int.Parse(r.QueryValue("height", h.ToString()));
                }
                return Reply.Binary(Game.Png(texels, w, h, Math.Min(outW, 256), Math.Min(outH, 256)), "image/png");
            }
            return Reply.Error("unknown resource file " + file);
        }

        private Reply InputAssembly(string feature, DrawCall d)
        {
            float[][] vertices = Game.MeshVertices(d.Mesh);
            int[] indices = Game.MeshIndices(d.Mesh);
            string topology = "<InputTopology>D3D11_PRIMITIVE_TOPOLOGY_TRIANGLELIST</InputTopology>";
            string indexBuffer = indices == null ? string.Empty : "<IndexBuffer Offset=\"0\">" + string.Concat(indices.Select(i => "<Index>" + i + "</Index>")) + "</IndexBuffer>";
            string vertexBuffer = "<VertexBuffer Offset=\"0\">" + string.Concat(vertices.Select(v => "<Vertex><POSITION>" + VectorXml(v, "X", "Y", "Z", "W")
                + "</POSITION><TEXCOORD>" + VectorXml(v.Skip(4).ToArray(), "X", "Y") + "</TEXCOORD></Vertex>")) + "</VertexBuffer>";
            string layout = "<InputLayout><Element Name=\"POSITION\" Components=\"4\"><Format>DXGI_FORMAT_R32G32B32A32_FLOAT</Format></Element>"
                + "<Element Name=\"TEXCOORD\" Components=\"2\"><Format>DXGI_FORMAT_R32G32_FLOAT</Format></Element></InputLayout>";
            switch (feature.ToLowerInvariant())
            {
                case "indexandvertexbufferinfo.xml":
                    string warning = d.Instances > 1 ? "Draw call " + d.Index + " draws " + d.Instances + " instances; the vertices of the first are shown." : string.Empty;
                    return Reply.Xml("<XML>" + topology + indexBuffer + vertexBuffer + layout + "<Warnings>" + warning + "</Warnings></XML>");
                case "inputlayout.xml":
                    return Reply.Xml("<XML>" + layout + "</XML>");
                case "topology.xml":
                    return Reply.Xml("<XML>" + topology + "</XML>");
                case "indexbuffer.xml":
                    return Reply.Xml("<XML><IndexBufferInfo><Handle>" + Game.Handle(indices == null ? null : d.Mesh + "Indices") + "</Handle><Format>DXGI_FORMAT_R16_UINT</Format><Count>"
                        + (indices == null ? 0 : indices.Length) + "</Count></IndexBufferInfo></XML>");
                case "vertexbuffer.xml":
                    return Reply.Xml("<XML><VertexBufferInfo><Handle>" + Game.Handle(d.Mesh + "Vertices") + "</Handle><Stride>24</Stride><Count>" + vertices.Length + "</Count></VertexBufferInfo></XML>");
            }
            return Reply.Error("unknown pipeline feature " + feature);
        }

        /// <summary>The output-merger and rasterizer states of a draw call, as DX11RenderStates reads them.</summary>
        private string RenderStatesXml(DrawCall d)
        {
            string depth = d.DepthTarget != null ? "True" : "False";
            string stencilOp = "<StencilFailOp>D3D11_STENCIL_OP_KEEP</StencilFailOp><StencilDepthFailOp>D3D11_STENCIL_OP_KEEP</StencilDepthFailOp><StencilPassOp>D3D11_STENCIL_OP_KEEP</StencilPassOp>"
                + "<StencilFunc>D3D11_COMPARISON_ALWAYS</StencilFunc>";
            return "<RenderStates><RenderTargetView>" + Game.Handle(d.RenderTarget) + "</RenderTargetView><DepthStencilView>" + Game.Handle(d.DepthTarget) + "</DepthStencilView>"
                + "<ID3D11RasterizerState><Pointer>" + Game.Handle(d.Call + "Rasterizer") + "</Pointer><D3D11_RASTERIZER_DESC><FillMode>"
                + (Game.HudSwitches["wireframeoverlay"] ? "D3D11_FILL_WIREFRAME" : "D3D11_FILL_SOLID") + "</FillMode><CullMode>D3D11_CULL_BACK</CullMode>"
                + "<FrontCounterClockwise>False</FrontCounterClockwise><DepthBias>0</DepthBias><DepthBiasClamp>0</DepthBiasClamp><SlopeScaledDepthBias>0</SlopeScaledDepthBias>"
                + "<DepthClipEnable>" + depth + "</DepthClipEnable><ScissorEnable>False</ScissorEnable><MultisampleEnable>False</MultisampleEnable>"
                + "<AntialiasedLineEnable>False</AntialiasedLineEnable></D3D11_RASTERIZER_DESC></ID3D11RasterizerState>"
                + "<ID3D11DepthStencilState><DepthStencilState>" + Game.Handle(d.DepthTarget == null ? null : d.DepthTarget + "State") + "</DepthStencilState><StencilRef>0</StencilRef>"
                + "<D3D11_DEPTH_STENCIL_DESC><DepthEnable>" + depth + "</DepthEnable><DepthWriteMask>D3D11_DEPTH_WRITE_MASK_ALL</DepthWriteMask><DepthFunc>D3D11_COMPARISON_LESS</DepthFunc>"
                + "<StencilEnable>False</StencilEnable><StencilReadMask>0xFF</StencilReadMask><StencilWriteMask>0xFF</StencilWriteMask><FrontFace>" + stencilOp + "</FrontFace><BackFace>"
                + stencilOp + "</BackFace></D3D11_DEPTH_STENCIL_DESC></ID3D11DepthStencilState>"
                + "<ID3D11BlendState><Pointer>" + Game.Handle(d.Call + "Blend") + "</Pointer><D3D11_BLEND_DESC><AlphaToCoverageEnable>False</AlphaToCoverageEnable>"
                + "<IndependentBlendEnable>False</IndependentBlendEnable><RenderTarget0><BlendEnable>False</BlendEnable><SrcBlend>D3D11_BLEND_ONE</SrcBlend><DestBlend>D3D11_BLEND_ZERO</DestBlend>"
                + "<BlendOp>D3D11_BLEND_OP_ADD</BlendOp><SrcBlendAlpha>D3D11_BLEND_ONE</SrcBlendAlpha><DestBlendAlpha>D3D11_BLEND_ZERO</DestBlendAlpha><BlendOpAlpha>D3D11_BLEND_OP_ADD</BlendOpAlpha>"
                + "<RenderTargetWriteMask>" + (d.RenderTarget != null ? "0xF" : "0x0") + "</RenderTargetWriteMask></RenderTarget0></D3D11_BLEND_DESC></ID3D11BlendState>"
                + "<ViewPortsList><Count>1</Count><Index0><D3D11_VIEWPORT><TopLeftX>0</TopLeftX><TopLeftY>0</TopLeftY><Width>" + Game.TargetSize + "</Width><Height>" + Game.TargetSize
                + "</Height><MinDepth>0</MinDepth><MaxDepth>1</MaxDepth></D3D11_VIEWPORT></Index0></ViewPortsList></RenderStates>";
        }

        /// <summary>
        /// A shader's modes: HLSL (editable; the code viewer shows it with its debug-name line first and a new
        /// line after each ';', which FunctionLine counts) and ASM, with keywords, entry point and compiler flags.
        /// </summary>
        private string ShaderXml(Shader shader, bool forCodeViewer)
        {
            string[] hlslShown = forCodeViewer ? ("x\n" + shader.Hlsl.Replace(";", ";\n")).Split('\n') : shader.Hlsl.Split('\n');
            int hlslEntry = Array.FindIndex(hlslShown, l => l.Contains(" main("));
            int asmEntry = shader.Instructions.First() + (forCodeViewer ? 1 : 0);
            string keywords = string.Concat("float float2 float3 float4 float4x4 return struct cbuffer register Texture2D TextureCube SamplerState".Split(' ').Select(k => "<K index=\"0\">" + k + "</K>"));
            string opcodes = string.Concat(shader.Asm.Select(l => l.Split(' ')[0]).Distinct().Select(k => "<K index=\"0\">" + k + "</K>"));
            string common = "<DebugName>" + shader.Name + "</DebugName><VersionMajor>5</VersionMajor><VersionMinor>0</VersionMinor>";
            return "<XML><Modes><Mode name=\"HLSL\" default=\"TRUE\" debuggable=\"" + (shader.Edited ? "FALSE" : "TRUE") + "\" editable=\"TRUE\">" + common
                + "<Code>" + SecurityElement.Escape(shader.Hlsl) + "</Code><KeyWords>" + keywords + "</KeyWords><FunctionName>main</FunctionName><FunctionLine>" + hlslEntry + "</FunctionLine>"
                + (shader.Edited ? "<DebugError>An edited shader can be debugged in ASM mode only.</DebugError>" : string.Empty)
                + "<CompilerFlags>" + CompilerFlag("D3DCOMPILE_DEBUG", "Insert debug information", false) + CompilerFlag("D3DCOMPILE_SKIP_OPTIMIZATION", "Skip optimization", false) + "</CompilerFlags>"
                + "</Mode><Mode name=\"ASM\" debuggable=\"TRUE\" editable=\"FALSE\">" + common + "<Code>" + SecurityElement.Escape(string.Join("\n", shader.Asm)) + "</Code><KeyWords>" + opcodes
                + "</KeyWords><FunctionLine>" + asmEntry + "</FunctionLine></Mode></Modes></XML>";
        }

        private static string CompilerFlag(string name, string tip, bool state)
        {
            return "<CompilerFlag><CompilerFlagName>" + name + "</CompilerFlagName><CompilerFlagToolTip>" + tip + "</CompilerFlagToolTip><CompilerFlagState>" + state + "</CompilerFlagState></CompilerFlag>";
        }

        /// <summary>
        /// insertshader.txt: takes the code viewer's text (its debug-name line dropped, the new line it put after each
        /// ';' taken out again) as the shader's HLSL, once it has an entry point and balanced braces.
        /// </summary>
        private static Reply InsertShader(Shader shader, string code)
        {
            if (code == null)
            {
                return Reply.Error("insertshader.txt needs the shader text as postdata");
            }
            if (code.StartsWith("// Debug Name:"))
            {
                code = code.Substring(code.IndexOf('\n') + 1);
            }
            code = code.Replace(";\n", ";");
            if (!code.Contains(" main("))
            {
                return Reply.Error(shader.Name + ": error X3501: 'main': entrypoint not found");
            }
            if (code.Count(c => c == '{') != code.Count(c => c == '}'))
            {
                return Reply.Error(shader.Name + ": error X3000: syntax error: unbalanced braces");
            }
            shader.Hlsl = code;
            return Reply.Text("OK");
        }

        /// <summary>
        /// The shader debugger of a stage: SD/Start.xml[?Mode=] lists its commands; State.xml, Registers.xml?X=&amp;Y=,
        /// TempRegRawBuffer.dds=&lt;register&gt; (and TempRegBuffer.dds), DrawMask.png, Step/Back/Run/RunBack.txt,
        /// Breakpoint.txt=&lt;line&gt; and Stop.txt work on the session it started.
        /// </summary>
        private Reply ShaderDebugger(string stage, string command, Request r)
        {
            ShaderDebugSession s = Game.Debugging;
            if (command == "Start.xml")
            {
                string name = Game.ShaderOf(Game.CurrentDraw, stage);
                if (name == null)
                {
                    return Reply.Error("no " + stage + " shader is bound at draw call " + Game.CurrentDraw.Index);
                }
                Game.Debugging = new ShaderDebugSession(Game, stage, Game.GetShader(name), Game.CurrentDraw, r.QueryValue("Mode", "HLSL"));
                string url = "/FD/Pipeline/" + stage + "/SD/";
                return Reply.Xml("<XML>" + string.Concat(new[] { "State.xml", "Register:Registers.xml", "DrawMask.png", "TempRegBuffer.dds", "TempRegRawBuffer.dds", "Step.txt", "Back.txt", "Run.txt", "RunBack.txt", "Breakpoint.txt" }
                    .Select(c => c.Split(':')).Select(c => "<SD" + c[0].Split('.')[0] + " name=\"" + c.Last().Split('.')[0] + "\" url=\"" + url + c.Last() + "\"/>")) + "</XML>");
            }
            if (s == null || s.Stage != stage)
            {
                return Reply.Error("the " + stage + " shader debugger is not running");
            }
            switch (command)
            {
                case "Stop.txt":
                    Game.Debugging = null;
                    return Reply.Text("OK");
                case "State.xml":
                    return Reply.Xml("<XML><line>" + s.Line + "</line>" + string.Concat(s.Breakpoints.OrderBy(b => b).Select(b => "<breakpoint>" + b + "</breakpoint>")) + "</XML>");
                case "Registers.xml":
                    int x = int.Parse(r.QueryValue("X", "-1")), y = int.Parse(r.QueryValue("Y", "-1"));
                    if (x >= 0 && (x >= s.Width || y >= s.Height))
                    {
                        return Reply.Error("thread " + x + ", " + y + " is outside " + s.Width + " x " + s.Height);
                    }
                    if (x >= 0)
                    {
                        s.X = x;
                        s.Y = Math.Max(y, 0);
                    }
                    string changed;
                    Dictionary<string, float[]> regs = s.Registers(s.X, s.Y, out changed);
                    string[] written = (changed ?? string.Empty).Split('.');
                    return Reply.Xml("<XML><thread><position><x>" + s.X + "</x><y>" + s.Y + "</y></position><size><w>" + s.Width + "</w><h>" + s.Height + "</h></size></thread>"
                        + string.Concat(regs.Select(reg => "<slot><name>" + reg.Key + "</name><changedMask>" + (reg.Key == written[0] ? (written.Length > 1 ? written[1] : "xyzw").Sum(c => 1 << "xyzw".IndexOf(c)) : 0)
                        + "</changedMask>" + string.Concat(reg.Value.Select((v, i) => "<" + "xyzw"[i] + "><value>" + v.ToString("0.######", CultureInfo.InvariantCulture) + "</value></" + "xyzw"[i] + ">")) + "</slot>")) + "</XML>");
                case "TempRegBuffer.dds":
                case "TempRegRawBuffer.dds":
                    float[][] values = s.Buffer(r.Argument ?? "o0").ToArray();
                    return Reply.Binary(Game.Dds(new Texture { Width = s.Width, Height = s.Height, Format = 2, Texel = (u, v, w, l) => values[(int)(v * s.Height) * s.Width + (int)(u * s.Width)] }), "image/x-dds");
                case "DrawMask.png":
                    return Reply.Binary(Game.Png(s.DrawMask(), s.Width, s.Height, s.Width, s.Height), "image/png");
                case "Step.txt":
                case "Back.txt":
                case "Run.txt":
                case "RunBack.txt":
                    s.Move(command.StartsWith("Run"), command.EndsWith("Back.txt"));
                    return Reply.Text("OK");
                case "Breakpoint.txt":
                    int line;
                    if (!int.TryParse(r.Argument, out line) || line < 0 || line >= s.LineCount)
                    {
                        return Reply.Error("no line " + r.Argument + " in the " + s.Mode + " code");
                    }
                    if (!s.Breakpoints.Remove(line))
                    {
                        s.Breakpoints.Add(line);
                    }
                    return Reply.Text("OK");
            }
            return Reply.Error("unknown shader debugger command " + command);
        }
    }

    /// <summary>
    /// A shader-debugger session: one draw call's shader on one stage, its threads (the draw call's pixels, or its
    /// vertices), the chosen thread, the program counter (instructions run so far) and the breakpoints, as lines of
    /// the mode (HLSL or ASM) it was started in.
    /// </summary>
    public class ShaderDebugSession
    {
        private readonly Game game;
        private readonly List<int> instructions;
        private int executed;

        public string Stage, Mode;
        public Shader Shader;
        public DrawCall Draw;
        public int X, Y, Width, Height;
        /// <summary>True for the vertex stage: a thread is a vertex, not a pixel.</summary>
        public bool Vertices;
        public HashSet<int> Breakpoints = new HashSet<int>();

        public ShaderDebugSession(Game game, string stage, Shader shader, DrawCall draw, string mode)
        {
            this.game = game;
            Stage = stage;
            Shader = shader;
            Draw = draw;
            Mode = mode == "ASM" ? "ASM" : "HLSL";
            instructions = shader.Instructions.ToList();
            Vertices = stage == game.Stages[1];
            Width = Vertices ? Game.MeshVertices(draw.Mesh).Length : draw.Width;
            Height = Vertices ? 1 : draw.Height;
            X = Width / 2;
            Y = Height / 2;
        }

        public int LineCount
        {
            get { return Mode == "ASM" ? Shader.Asm.Count : Shader.Hlsl.Split('\n').Length; }
        }

        /// <summary>The line of the next instruction, in the session's mode.</summary>
        public int Line
        {
            get { return LineOf(executed); }
        }

        private int LineOf(int instruction)
        {
            int asm = instructions[Math.Min(instruction, instructions.Count - 1)];
            return Mode == "ASM" ? asm : Math.Min(Shader.HlslLine[asm], LineCount - 1);
        }

        /// <summary>Steps one line forward or back; Run goes on until a breakpoint line or the end.</summary>
        public void Move(bool run, bool back)
        {
            do
            {
                int line = Line;
                while (back ? executed > 0 : executed < instructions.Count - 1)
                {
                    executed += back ? -1 : 1;
                    if (Line != line)
                    {
                        break;
                    }
                }
            }
            while (run && !Breakpoints.Contains(Line) && (back ? executed > 0 : executed < instructions.Count - 1));
        }

        private float[][] Inputs(int x, int y)
        {
            if (!Vertices)
            {
                return Game.PixelInputs(Draw, x, y);
            }
            float[] v = Game.MeshVertices(Draw.Mesh)[x];
            return new[] { v.Take(4).ToArray(), new[] { v[4], v[5], 0f, 0f } };
        }

        /// <summary>The registers of one thread after the instructions run so far.</summary>
        public Dictionary<string, float[]> Registers(int x, int y, out string changed)
        {
            float[][] inputs = Inputs(x, y);
            return game.Run(Shader, Draw, inputs[0], inputs[1], instructions[executed], game.Render(), out changed);
        }

        /// <summary>One register for every thread (0 where the draw call's pixel fails the depth test).</summary>
        public IEnumerable<float[]> Buffer(string register)
        {
            RenderedFrame frame = game.Render();
            float[][] mask = DrawMask();
            for (int i = 0; i < Width * Height; i++)
            {
                float[][] inputs = Inputs(i % Width, i / Width);
                string changed;
                float[] value;
                yield return mask[i][0] > 0 && game.Run(Shader, Draw, inputs[0], inputs[1], instructions[executed], frame, out changed).TryGetValue(register, out value) ? value : new float[4];
            }
        }

        /// <summary>White where a thread runs: a vertex, or a pixel of the draw call that passes the depth test.</summary>
        public float[][] DrawMask()
        {
            float[][] depth = !Vertices && Draw.DepthTarget != null ? game.Render(Draw.Index - 1).Target(Draw.DepthTarget) : null;
            return Enumerable.Range(0, Width * Height).Select(i => depth == null || Draw.Depth < depth[(Draw.Y + i / Width) * Game.TargetSize + Draw.X + i % Width][0]
                ? new[] { 1f, 1f, 1f, 1f } : new[] { 0f, 0f, 0f, 1f }).ToArray();
        }
    }

    /// <summary>A HUD panel: a resource of a stage that the game can overlay on its screen, and where.</summary>
    public class HudPanel
    {
        public string Stage, Name, Path;
        public int Index, Top, Left, Width = 16, Height = 16;
        public bool Show;
    }

    public partial class Game
    {
        private List<HudPanel> hudPanels;

        /// <summary>The HUD panels /FD/HUD/Layout.xml lists: the pixel stage's texture slots and the output targets.</summary>
        public List<HudPanel> HudPanels
        {
            get
            {
                return hudPanels ?? (hudPanels = new List<HudPanel>
                {
                    new HudPanel { Stage = PixelStage, Name = "Texture", Path = "Textures", Index = 0, Top = 2, Left = 2 },
                    new HudPanel { Stage = PixelStage, Name = "Texture", Path = "Textures", Index = 1, Top = 2, Left = 20 },
                    new HudPanel { Stage = Stages[3], Name = "Render Target", Path = "RenderTarget", Index = -1, Top = 46, Left = 2 },
                    new HudPanel { Stage = Stages[3], Name = "Depth Buffer", Path = "DepthBuffer", Index = -1, Top = 46, Left = 20 },
                });
            }
        }

        /// <summary>The HUD switches the frame debugger sets with /FD/&lt;name&gt;=True|False.</summary>
        public Dictionary<string, bool> HudSwitches { get; } = new Dictionary<string, bool> { { "forceclear", false }, { "wireframeoverlay", false }, { "autorendertarget", false } };

        /// <summary>The texture settings /FD/TextureSettings.xml sets; Sample reads them.</summary>
        public Dictionary<string, bool> TextureSettings { get; } = new Dictionary<string, bool> { { "Force2x2Textures", false }, { "DisableTextures", false } };

        /// <summary>The running shader-debugger session, or null.</summary>
        public ShaderDebugSession Debugging { get; set; }

        /// <summary>The draw call at the breakpoint (the last one without a breakpoint).</summary>
        public DrawCall CurrentDraw
        {
            get { return BreakPoint >= 1 ? DrawCalls[BreakPoint - 1] : DrawCalls.Last(); }
        }

        /// <summary>A mesh's vertices: x, y, z, w, u, v.</summary>
        public static float[][] MeshVertices(string mesh)
        {
            if (mesh == "Cube")
            {
                return Enumerable.Range(0, 8).Select(i => new[] { (i & 1) - 0.5f, (i >> 1 & 1) - 0.5f, (i >> 2 & 1) - 0.5f, 1f, i & 1, 1 - (i >> 1 & 1) }).ToArray();
            }
            if (mesh == "Quad")
            {
                return new[] { 0, 1, 2, 2, 1, 3 }.Select(i => new[] { (i & 1) - 0.5f, (i >> 1) - 0.5f, 0f, 1f, i & 1, 1 - (i >> 1) }).ToArray();
            }
            return new[] { new[] { -1f, -1f, 0f, 1f, 0f, 1f }, new[] { -1f, 3f, 0f, 1f, 0f, -1f }, new[] { 3f, -1f, 0f, 1f, 2f, 1f } };
        }

        /// <summary>A mesh's index buffer (null for a mesh drawn without one).</summary>
        public static int[] MeshIndices(string mesh)
        {
            return mesh == "Cube" ? new[] { 0, 2, 1, 1, 2, 3, 4, 5, 6, 5, 7, 6, 0, 1, 4, 1, 5, 4, 2, 6, 3, 3, 6, 7, 0, 4, 2, 2, 4, 6, 1, 3, 5, 3, 7, 5 } : null;
        }
    }
}
