// Stand-in server, the traces: the API call log /LOG/Log.txt and its timing /LOG/TimingLog.txt (and the
// captured frame's pair /FC/capturelog.txt, /FC/timinglog.txt), the GPU trace /LOG/GPUTrace.txt, the linked and
// auto-captured traces /LOG/LinkedTrace.txt and /LOG/AutoTrace.txt, /LOG/NumSequentialPresents, the DX12 and Mantle
// object database /OD/Objects.xml and /OD/Object.xml, and the demo capture dialog's requests (frame info, frame-buffer
// image, session and project names, FrameCaptureWithSave). The calls are the made-up frame's, in the line format
// of the API the stand-in runs as (DX11 plain, DX12, Mantle or Vulkan with times and sample ids, OpenGL plain).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security;
using System.Text;

namespace StandIn
{
    /// <summary>One API call of the frame: who makes it, what, with which result, when (CPU microseconds) and its sample id.</summary>
    public class ApiCall
    {
        public string Object, Interface, Function, Arguments, Result;
        /// <summary>The draw call it makes, or null.</summary>
        public DrawCall Draw;
        public double Start, End;
        public int SampleId;

        /// <summary>"Interface_Function(arguments)[ = result]", the form every API's line carries.</summary>
        public string Text
        {
            get { return Interface + "_" + Function + "(" + Arguments + ")" + (Result == null ? string.Empty : " = " + Result); }
        }
    }

    public partial class StandInServer
    {
        private const int RenderThread = 4660;

        partial void RegisterTraceRoutes()
        {
            Route("/LOG/Log.txt", r => Reply.Text(ApiLog(Game.Calls(1))));
            Route("/LOG/TimingLog.txt", r => TimingLog());
            Route("/FC/capturelog.txt", r => Game.PausedWithFrameCapture ? Reply.Text(ApiLog(Game.Calls(1))) : Reply.Error("no frame is captured"));
            Route("/FC/timinglog.txt", r => Game.PausedWithFrameCapture ? TimingLog() : Reply.Error("no frame is captured"));
            Route("/LOG/GPUTrace.txt", r => Game.NextGeneration ? Reply.Text(GpuTrace(Game.Calls(1))) : Reply.Error("no GPU trace for " + Game.Api));
            Route("/LOG/LinkedTrace.txt", r => Reply.Text(LinkedTrace(Game.Calls(Game.SequentialPresents))));
            Route("/LOG/AutoTrace.txt", r => Reply.Text(Game.AutoTraced ? LinkedTrace(Game.Calls(1)) : string.Empty));
            Route("/LOG/NumSequentialPresents", r =>
            {
                int presents;
                if (!int.TryParse(r.Argument, out presents) || presents < 1)
                {
                    return Reply.Error("NumSequentialPresents needs a count of 1 or more");
                }
                Game.SequentialPresents = presents;
                return Reply.Text("OK");
            });
            Route("/OD/Objects.xml", r => Game.Objects() != null ? Reply.Xml("<Objects>" + string.Concat(Game.Objects().Select(o => "<Object Handle=\"" + o.Key + "\" Type=\"" + o.Value[0]
                + "\" Destroyed=\"False\"/>")) + "</Objects>") : Reply.Error("no object database for " + Game.Api));
            Route("/OD/Object.xml", r =>
            {
                string[] found;
                if (Game.Objects() == null || !Game.Objects().TryGetValue(r.QueryValue("Handle", string.Empty), out found))
                {
                    return Reply.Error("no object " + r.QueryValue("Handle", string.Empty));
                }
                return Reply.Xml("<Object Handle=\"" + r.QueryValue("Handle") + "\" Type=\"" + found[0] + "\"><CreateInfo>" + found[1] + "</CreateInfo></Object>");
            });
            Route("/FD/GetCurrentFrameInfo.xml", r => Reply.Xml("<FrameInfo>" + FrameInfo() + "</FrameInfo>"));
            Route("/FD/GetFrameBufferImage.png", FrameBufferImage);
            Route("/SetSessionName.txt", r => SetName(r, n => Game.SessionName = n));
            Route("/SetProjectName.txt", r => SetName(r, n => Game.ProjectName = n));
            Route("/FrameCaptureWithSave", CaptureWithSave);
            Route("/FrameCaptureWithSave.txt", CaptureWithSave);
        }

        private static string Ms(double microseconds)
        {
            return (microseconds / 1000).ToString("0.000000", CultureInfo.InvariantCulture);
        }

        /// <summary>One call as its API's log line (after the thread tokens): DX12 with its object, the next-generation APIs with times and sample id.</summary>
        private string CallLine(ApiCall c)
        {
            if (!Game.NextGeneration)
            {
                return c.Text;
            }
            return (Game.Api == "DX12" ? c.Object + " " : string.Empty) + c.Text + " " + Ms(c.Start) + " " + Ms(c.End) + " " + c.SampleId;
        }

        /// <summary>
        /// The API section: DX11 and OpenGL as "MainContext=..." then "&lt;thread&gt; &lt;call&gt;" lines; the others with the
        /// "//==API Trace==" header (API, thread id, call count) and "&lt;index&gt; &lt;thread&gt; &lt;call&gt;" lines.
        /// </summary>
        private string ApiLog(List<ApiCall> calls)
        {
            if (!Game.NextGeneration)
            {
                return "MainContext=" + Game.MainContext + "\n" + string.Concat(calls.Select(c => "0 " + CallLine(c) + "\n"));
            }
            return ApiSection(calls);
        }

        private string ApiSection(List<ApiCall> calls)
        {
            return "//==API Trace==\n//API=" + Game.Api + "\n//ThreadID=" + RenderThread + "\n//CallCount=" + calls.Count + "\n"
                + string.Join("\n", calls.Select((c, i) => i + " " + RenderThread + " " + CallLine(c)));
        }

        /// <summary>TimingLog.txt: "&lt;thread&gt; &lt;start&gt; &lt;end&gt;" (nanoseconds, as the client keeps times) for each line of the log, for the APIs whose log has no times.</summary>
        private Reply TimingLog()
        {
            if (Game.NextGeneration)
            {
                return Reply.Error("the " + Game.Api + " log carries its own times");
            }
            return Reply.Text(string.Join("\n", Game.Calls(1).Select(c => "0 " + (c.Start * 1000).ToString("0", CultureInfo.InvariantCulture) + " " + (c.End * 1000).ToString("0", CultureInfo.InvariantCulture))));
        }

        /// <summary>
        /// The GPU section: each draw call's work on the GPU queue, sharing the sample id of the API call that
        /// recorded it, in the DX12, Mantle or Vulkan line format.
        /// </summary>
        private string GpuTrace(List<ApiCall> calls)
        {
            StringBuilder text = new StringBuilder("//==GPU Trace==\n//API=" + Game.Api + "\n//QueueCount=1");
            RenderedFrame frame = Game.Render(Game.DrawCalls.Count);
            string queue = Game.Handle("Queue"), list = Game.Handle("CommandList");
            double gpu = 0;
            foreach (ApiCall c in calls.Where(c => c.Draw != null))
            {
                ApiCall submit = calls.First(s => s.Start > c.Start && (s.Function == "ExecuteCommandLists" || s.Function == "grQueueSubmit" || s.Function == "vkQueueSubmit"));
                double begin = Math.Max(gpu, submit.End), end = begin + Game.GpuTime(c.Draw, frame) * 1000;
                gpu = end;
                text.Append("\n" + (Game.Api == "DX12" ? queue + " 0 " + list + " 0 0 " : (Game.Api == "Mantle" ? queue.Substring(2) + " 4096 " : "0 1 ") + list.Substring(2) + " ")
                    + c.Text + " " + (Game.Api == "DX12" ? string.Empty : Ms(submit.End) + " ") + Ms(begin) + " " + Ms(end) + " " + c.SampleId);
            }
            return text.ToString();
        }

        /// <summary>LinkedTrace.txt / AutoTrace.txt: "//Type:Linked", the API section, then the GPU section for the APIs that have one.</summary>
        private string LinkedTrace(List<ApiCall> calls)
        {
            return "//Type:Linked\n" + ApiSection(calls) + (Game.NextGeneration ? "\n" + GpuTrace(calls) : string.Empty);
        }

        private string FrameInfo()
        {
            double frameTime = Game.FrameTime / 1000;
            return "<ElapsedTime>" + Game.ElapsedTime.ToString("0.000", CultureInfo.InvariantCulture) + "</ElapsedTime><CPUFrameDuration>" + frameTime.ToString("0.000", CultureInfo.InvariantCulture)
                + "</CPUFrameDuration><FPS>" + (Game.Paused ? 0 : 1000 / frameTime).ToString("0.0", CultureInfo.InvariantCulture) + "</FPS><FrameNumber>" + Game.Frame + "</FrameNumber>";
        }

        /// <summary>
        /// GetFrameBufferImage.png?width=&amp;height=: the screen (the back buffer, or with "auto render target" the
        /// current draw call's target) with the shown HUD panels drawn over it, scaled to the size asked for.
        /// </summary>
        private Reply FrameBufferImage(Request r)
        {
            RenderedFrame frame = Game.Render();
            DrawCall d = Game.CurrentDraw;
            float[][] screen = (float[][])frame.Target(Game.HudSwitches["autorendertarget"] ? d.RenderTarget ?? d.DepthTarget : "BackBuffer").Clone();
            foreach (HudPanel panel in Game.HudPanels.Where(p => p.Show))
            {
                string name = panel.Path == "Textures" ? (panel.Index < d.Textures.Length ? d.Textures[panel.Index] : null) : panel.Path == "RenderTarget" ? d.RenderTarget : d.DepthTarget;
                if (name == null)
                {
                    continue;
                }
                Texture t = Game.GetTexture(name);
                int w, h, depth;
                float[][] image = Game.Image(t, 0, 0, out w, out h, out depth);
                for (int y = Math.Max(panel.Top, 0); y < Math.Min(panel.Top + panel.Height, Game.TargetSize); y++)
                {
                    for (int x = Math.Max(panel.Left, 0); x < Math.Min(panel.Left + panel.Width, Game.TargetSize); x++)
                    {
                        screen[y * Game.TargetSize + x] = image[(y - panel.Top) * h / panel.Height * w + (x - panel.Left) * w / panel.Width];
                    }
                }
            }
            int width, height;
            if (!int.TryParse(r.QueryValue("width", "64"), out width) || !int.TryParse(r.QueryValue("height", "64"), out height) || width < 1 || height < 1 || width > 4096 || height > 4096)
            {
                return Reply.Error("GetFrameBufferImage.png needs a width and height from 1 to 4096");
            }
            return Reply.Binary(Game.Png(screen, Game.TargetSize, Game.TargetSize, width, height), "image/png");
        }

        private static Reply SetName(Request r, Action<string> set)
        {
            if (string.IsNullOrEmpty(r.Argument))
            {
                return Reply.Error("the name is empty");
            }
            set(r.Argument);
            return Reply.Text("OK");
        }

        /// <summary>
        /// FrameCaptureWithSave?CaptureType=3&amp;CaptureCount=n (or .txt=3): captures n frames and tells where they are
        /// saved; a count below 1 captures no frame, and the reply has the same shape, with no calls.
        /// </summary>
        private Reply CaptureWithSave(Request r)
        {
            int count;
            int.TryParse(r.QueryValue("CaptureCount", "1"), out count);
            count = Math.Max(count, 0);
            Game.SequentialPresents = Math.Max(count, 1);
            Game.Capture();
            return Reply.Xml("<Capture><Location>" + SecurityElement.Escape(@"C:\StandIn\Captures\" + Game.ProjectName + @"\" + Game.SessionName + @"\Frame" + Game.Frame + ".cap")
                + "</Location>" + FrameInfo() + "<APICallCount>" + Game.Calls(count).Count + "</APICallCount><DrawCallCount>" + Game.DrawCalls.Count * count + "</DrawCallCount></Capture>");
        }
    }

    public partial class Game
    {
        /// <summary>The immediate context's interface pointer in the DX11 call log.</summary>
        public const string MainContext = "0x0000000012340000";

        public int SequentialPresents { get; set; } = 1;

        /// <summary>True once a frame was auto-captured (StepFrame), so /LOG/AutoTrace.txt has a trace.</summary>
        public bool AutoTraced { get; set; }

        public string SessionName { get; set; } = "Session1";
        public string ProjectName { get; set; } = "Project1";

        /// <summary>Seconds since the game started.</summary>
        public double ElapsedTime
        {
            get { return clock.Elapsed.TotalSeconds; }
        }

        /// <summary>The time of one frame in microseconds: its CPU or its GPU time, whichever is longer.</summary>
        public double FrameTime
        {
            get
            {
                RenderedFrame frame = Render(DrawCalls.Count);
                return 1000 * Math.Max(CpuBaseTime + DrawCalls.Count * CpuTimePerDraw, DrawCalls.Sum(d => GpuTime(d, frame)));
            }
        }

        /// <summary>True for the APIs whose logs carry times and sample ids and that have a GPU trace.</summary>
        public bool NextGeneration
        {
            get { return Api == "DX12" || Api == "Mantle" || Api == "Vulkan"; }
        }

        /// <summary>A stable made-up handle for a named object (shader, texture, render target): FNV-1a of its name.</summary>
        public static string Handle(string name)
        {
            ulong hash = 14695981039346656037;
            foreach (char c in name ?? string.Empty)
            {
                hash = (hash ^ c) * 1099511628211;
            }
            return name == null ? "0x0000000000000000" : "0x" + hash.ToString("X16");
        }

        /// <summary>
        /// The calls of the given number of frames, one after the other: per pass a perf marker and the target,
        /// per draw call its shaders, textures and the draw, then the submit and present; each call with its CPU
        /// time and a sample id.
        /// </summary>
        public List<ApiCall> Calls(int frames)
        {
            List<ApiCall> calls = new List<ApiCall>();
            double time = CpuBaseTime * 1000;
            string list = Handle("CommandList"), queue = Handle("Queue");
            bool dx11 = !NextGeneration && !Api.StartsWith("OpenGL");
            Action<string, string, string, string, string, DrawCall, double> add = (obj, iface, func, args, result, draw, length) =>
            {
                calls.Add(new ApiCall { Object = obj, Interface = iface, Function = func, Arguments = args, Result = result, Draw = draw, Start = time, End = time + length, SampleId = calls.Count + 1 });
                time += length + 1;
            };
            string commands = dx11 ? "ID3D11DeviceContext" : Api == "DX12" ? "ID3D12GraphicsCommandList" : Api.StartsWith("OpenGL") ? "GL" : Api;
            string self = dx11 ? MainContext + ", " : Api == "Mantle" || Api == "Vulkan" ? "+" + list + ", " : string.Empty;
            string none = Api == "DX12" ? "void" : Api == "Mantle" ? "GR_SUCCESS" : Api == "Vulkan" ? "void" : null;
            for (int f = 0; f < frames; f++)
            {
                string marker = null;
                foreach (DrawCall d in DrawCalls)
                {
                    if (d.PerfMarker != marker)
                    {
                        if (marker != null)
                        {
                            add(list, dx11 ? "D3DPERF" : commands, Api == "Vulkan" ? "vkCmdDebugMarkerEndEXT" : Api.StartsWith("OpenGL") ? "glPopDebugGroup" : "EndEvent", string.Empty, dx11 ? "0" : none, null, 1);
                        }
                        marker = d.PerfMarker;
                        // The OpenGL and Vulkan marker lines carry a colour and a name, unlike the
                        // real calls. glPushDebugGroup takes a source, an id, a length and a
                        // message. vkCmdDebugMarkerBeginEXT takes the command buffer and a pointer
                        // to a marker info struct.
                        add(list, dx11 ? "D3DPERF" : commands, Api == "Vulkan" ? "vkCmdDebugMarkerBeginEXT" : Api.StartsWith("OpenGL") ? "glPushDebugGroup" : "BeginEvent",
                            "0x" + d.Color.ToString("X8") + ", " + marker, dx11 ? "0" : none, null, 1);
                        string targets = "+" + Handle(d.RenderTarget) + ", +" + Handle(d.DepthTarget);
                        // For DX12, Vulkan and OpenGL these arguments keep the
                        // count-and-two-targets shape of the DX11 call, unlike the real functions.
                        // DX12's OMSetRenderTargets takes four parameters: the descriptor count,
                        // the render target descriptors, the single-range flag and the
                        // depth-stencil descriptor. vkCmdBeginRenderPass takes the command buffer,
                        // a render pass begin info and the subpass contents. glBindFramebuffer
                        // takes a target and one framebuffer name, not two target handles.
                        add(list, commands, dx11 || Api == "DX12" ? "OMSetRenderTargets" : Api == "Mantle" ? "grCmdBindTargets" : Api == "Vulkan" ? "vkCmdBeginRenderPass" : "glBindFramebuffer",
                            self + (Api.StartsWith("OpenGL") ? "GL_FRAMEBUFFER, " + targets : "1, " + targets), none, null, 3);
                    }
                    if (dx11)
                    {
                        add(list, commands, "VSSetShader", self + "+" + ShaderHandle(d.VertexShader) + ", 0x0000000000000000, 0", null, null, 2);
                        add(list, commands, "PSSetShader", self + "+" + ShaderHandle(d.PixelShader) + ", 0x0000000000000000, 0", null, null, 2);
                    }
                    else
                    {
                        // The Vulkan line has only the command buffer and the pipeline handle,
                        // unlike vkCmdBindPipeline, which also takes a pipeline bind point between
                        // them. DX12's SetPipelineState and OpenGL's glUseProgram take just the
                        // one object, as here.
                        add(list, commands, Api == "DX12" ? "SetPipelineState" : Api == "Mantle" ? "grCmdBindPipeline" : Api == "Vulkan" ? "vkCmdBindPipeline" : "glUseProgram",
                            self + "+" + Handle(d.VertexShader + "+" + d.PixelShader), none, null, 2);
                    }
                    if (d.Textures.Length > 0)
                    {
                        // Every API gets "start, count, handles" here, unlike the real signatures.
                        // DX12's SetGraphicsRootDescriptorTable takes a root parameter index and
                        // one base descriptor handle. vkCmdBindDescriptorSets takes a bind point,
                        // a pipeline layout, the first set, a set count, the sets and the dynamic
                        // offsets.
                        add(list, commands, dx11 ? "PSSetShaderResources" : Api == "DX12" ? "SetGraphicsRootDescriptorTable" : Api == "Mantle" ? "grCmdBindDescriptorSet" : Api == "Vulkan" ? "vkCmdBindDescriptorSets" : "glBindTextures",
                            self + "0, " + d.Textures.Length + ", +" + string.Join(", +", d.Textures.Select(Handle)), none, null, 2);
                    }
                    bool indexed = MeshIndices(d.Mesh) != null;
                    int count = indexed ? MeshIndices(d.Mesh).Length : MeshVertices(d.Mesh).Length;
                    string draw = dx11 ? d.Call : Api == "DX12" ? (indexed ? "DrawIndexedInstanced" : "DrawInstanced") : Api == "Mantle" ? (indexed ? "grCmdDrawIndexed" : "grCmdDraw")
                        : Api == "Vulkan" ? (indexed ? "vkCmdDrawIndexed" : "vkCmdDraw") : (indexed ? "glDrawElementsInstanced" : "glDrawArrays");
                    string args = dx11 ? d.Parameters : Api == "DX12" ? count + ", " + d.Instances + ", 0, 0" + (indexed ? ", 0" : string.Empty)
                        : Api.StartsWith("OpenGL") ? (indexed ? "GL_TRIANGLES, " + count + ", GL_UNSIGNED_SHORT, 0x0, " + d.Instances : "GL_TRIANGLES, 0, " + count) : count + ", " + d.Instances + ", 0, 0" + (indexed ? ", 0" : string.Empty);
                    add(list, commands, draw, self + args, none, d, CpuTimePerDraw * 50);
                }
                add(list, dx11 ? "D3DPERF" : commands, Api == "Vulkan" ? "vkCmdDebugMarkerEndEXT" : Api.StartsWith("OpenGL") ? "glPopDebugGroup" : "EndEvent", string.Empty, dx11 ? "0" : none, null, 1);
                if (Api == "DX12")
                {
                    add(list, commands, "Close", string.Empty, "S_OK", null, 5);
                    add(queue, "ID3D12CommandQueue", "ExecuteCommandLists", "1, +" + list, "void", null, 20);
                }
                else if (Api == "Mantle" || Api == "Vulkan")
                {
                    add(queue, Api, Api == "Mantle" ? "grQueueSubmit" : "vkQueueSubmit", "+" + queue + ", 1, +" + list + ", 0x0000000000000000", Api == "Mantle" ? "GR_SUCCESS" : "VK_SUCCESS", null, 20);
                }
                string swapChain = Handle("SwapChain");
                add(swapChain, Api.StartsWith("OpenGL") ? "GL" : Api == "Mantle" || Api == "Vulkan" ? Api : "IDXGISwapChain", Api == "Mantle" ? "grWsiWinQueuePresent" : Api == "Vulkan" ? "vkQueuePresentKHR" : Api.StartsWith("OpenGL") ? "SwapBuffers" : "Present",
                    Api == "Mantle" || Api == "Vulkan" ? "+" + queue + ", +" + swapChain : swapChain + ", 0, 0", Api == "Mantle" ? "GR_SUCCESS" : Api == "Vulkan" ? "VK_SUCCESS" : Api.StartsWith("OpenGL") ? null : "S_OK", null, 30);
                time = (f + 1) * FrameTime + CpuBaseTime * 1000;
            }
            return calls;
        }

        /// <summary>
        /// The DX12 or Mantle objects of the frame by handle: their type and create info (D3D12_* or GR_* in the
        /// struct dialect); null for the APIs that have no object database.
        /// </summary>
        public Dictionary<string, string[]> Objects()
        {
            Func<string, string, string> m = (name, value) => "<m name='" + name + "'>" + value + "</m>";
            if (Api == "Mantle")
            {
                return MantleObjects(m);
            }
            if (Api != "DX12")
            {
                return null;
            }
            Dictionary<string, string[]> objects = new Dictionary<string, string[]>
            {
                { Handle("Queue"), new[] { "ID3D12CommandQueue", "<D3D12_COMMAND_QUEUE_DESC>" + m("Type", "D3D12_COMMAND_LIST_TYPE_DIRECT") + m("Priority", "0") + m("Flags", "D3D12_COMMAND_QUEUE_FLAG_NONE") + m("NodeMask", "0") + "</D3D12_COMMAND_QUEUE_DESC>" } },
            };
            foreach (Texture t in DrawCalls.SelectMany(d => d.Textures.Concat(new[] { d.RenderTarget, d.DepthTarget })).Where(n => n != null).Distinct().Select(GetTexture))
            {
                objects[Handle(t.Name)] = new[] { "ID3D12Resource", "<D3D12_RESOURCE_DESC>" + m("Dimension", t.Type == "3D" ? "D3D12_RESOURCE_DIMENSION_TEXTURE3D" : "D3D12_RESOURCE_DIMENSION_TEXTURE2D")
                    + m("Alignment", "0") + m("Width", t.Width.ToString()) + m("Height", t.Height.ToString()) + m("DepthOrArraySize", (t.Type == "3D" ? t.Depth : t.Layers).ToString())
                    + m("MipLevels", t.MipLevels.ToString()) + m("Format", t.FormatName) + "<m name='SampleDesc'>" + m("Count", "1") + m("Quality", "0") + "</m>" + m("Layout", "D3D12_TEXTURE_LAYOUT_UNKNOWN")
                    + m("Flags", !t.IsTarget ? "D3D12_RESOURCE_FLAG_NONE" : t.Format == 40 ? "D3D12_RESOURCE_FLAG_ALLOW_DEPTH_STENCIL" : "D3D12_RESOURCE_FLAG_ALLOW_RENDER_TARGET") + "</D3D12_RESOURCE_DESC>" };
            }
            foreach (DrawCall d in DrawCalls)
            {
                // BytecodeLength here is the character count of the shader's assembly text joined
                // by newlines. In D3D12 it is the byte size of the compiled bytecode blob.
                Func<string, string> bytecode = s => "<m name='" + s + "'>" + m("BytecodeLength", s == "VS" ? string.Join("\n", GetShader(d.VertexShader).Asm).Length.ToString()
                    : s == "PS" && d.PixelShader != null ? string.Join("\n", GetShader(d.PixelShader).Asm).Length.ToString() : "0") + "</m>";
                string face = m("StencilFailOp", "D3D12_STENCIL_OP_KEEP") + m("StencilDepthFailOp", "D3D12_STENCIL_OP_KEEP") + m("StencilPassOp", "D3D12_STENCIL_OP_KEEP") + m("StencilFunc", "D3D12_COMPARISON_FUNC_ALWAYS");
                objects[Handle(d.VertexShader + "+" + d.PixelShader)] = new[] { "ID3D12PipelineState", "<D3D12_GRAPHICS_PIPELINE_STATE_DESC>" + m("pRootSignature", Handle("RootSignature"))
                    + bytecode("VS") + bytecode("PS") + bytecode("DS") + bytecode("HS") + bytecode("GS") + "<m name='StreamOutput'/><m name='BlendState'>" + m("AlphaToCoverageEnable", "False")
                    + m("IndependentBlendEnable", "False") + "</m>" + m("SampleMask", "4294967295") + "<m name='RasterizerState'>" + m("FillMode", "D3D12_FILL_MODE_SOLID") + m("CullMode", "D3D12_CULL_MODE_BACK")
                    + "</m><m name='DepthStencilState'>" + m("DepthEnable", (d.DepthTarget != null).ToString()) + m("DepthWriteMask", "D3D12_DEPTH_WRITE_MASK_ALL") + m("DepthFunc", "D3D12_COMPARISON_FUNC_LESS")
                    + m("StencilEnable", "False") + "<m name='FrontFace'>" + face + "</m><m name='BackFace'>" + face + "</m></m><m name='InputLayout'>" + m("NumElements", "2") + "</m>"
                    + m("IBStripCutValue", "D3D12_INDEX_BUFFER_STRIP_CUT_VALUE_DISABLED") + m("PrimitiveTopologyType", "D3D12_PRIMITIVE_TOPOLOGY_TYPE_TRIANGLE") + m("NumRenderTargets", d.RenderTarget == null ? "0" : "1")
                    + m("RTVFormats", d.RenderTarget == null ? "DXGI_FORMAT_UNKNOWN" : GetTexture(d.RenderTarget).FormatName) + m("DSVFormat", d.DepthTarget == null ? "DXGI_FORMAT_UNKNOWN" : GetTexture(d.DepthTarget).FormatName)
                    + "<m name='SampleDesc'>" + m("Count", "1") + m("Quality", "0") + "</m>" + m("NodeMask", "0") + "<m name='CachedPSO'/>" + m("Flags", "D3D12_PIPELINE_STATE_FLAG_NONE")
                    + "</D3D12_GRAPHICS_PIPELINE_STATE_DESC>" };
            }
            return objects;
        }

        /// <summary>The Mantle objects that the calls name: the command buffer, the images and the pipelines.</summary>
        private Dictionary<string, string[]> MantleObjects(Func<string, string, string> m)
        {
            Func<int, string> format = f => "<m name='format'>" + m("channelFormat", f == 40 ? "GR_CH_FMT_R32" : f == 2 ? "GR_CH_FMT_R32G32B32A32" : "GR_CH_FMT_R8G8B8A8")
                + m("numericFormat", f == 40 ? "GR_NUM_FMT_DS" : f == 2 ? "GR_NUM_FMT_FLOAT" : "GR_NUM_FMT_UNORM") + "</m>";
            Dictionary<string, string[]> objects = new Dictionary<string, string[]>
            {
                { Handle("CommandList"), new[] { "GR_CMD_BUFFER", "<GR_CMD_BUFFER_CREATE_INFO>" + m("queueType", "GR_QUEUE_UNIVERSAL") + m("flags", "0") + "</GR_CMD_BUFFER_CREATE_INFO>" } },
            };
            foreach (Texture t in DrawCalls.SelectMany(d => d.Textures.Concat(new[] { d.RenderTarget, d.DepthTarget })).Where(n => n != null).Distinct().Select(GetTexture))
            {
                objects[Handle(t.Name)] = new[] { "GR_IMAGE", "<GR_IMAGE_CREATE_INFO>" + m("imageType", t.Type == "3D" ? "GR_IMAGE_3D" : "GR_IMAGE_2D") + format(t.Format)
                    + "<m name='extent'>" + m("width", t.Width.ToString()) + m("height", t.Height.ToString()) + m("depth", t.Depth.ToString()) + "</m>" + m("mipLevels", t.MipLevels.ToString())
                    + m("arraySize", t.Layers.ToString()) + m("samples", "1") + m("tiling", "GR_OPTIMAL_TILING")
                    + m("usage", !t.IsTarget ? "GR_IMAGE_USAGE_SHADER_ACCESS_READ" : t.Format == 40 ? "GR_IMAGE_USAGE_DEPTH_STENCIL" : "GR_IMAGE_USAGE_COLOR_TARGET") + m("flags", "0") + "</GR_IMAGE_CREATE_INFO>" };
            }
            foreach (DrawCall d in DrawCalls)
            {
                Func<string, string, string> shader = (stage, name) => "<m name='" + stage + "'>" + m("shader", ShaderHandle(name)) + m("linkConstBufferCount", "0")
                    + "<m name='dynamicMemoryViewMapping'>" + m("slotObjectType", "GR_SLOT_UNUSED") + m("shaderEntityIndex", "0") + "</m></m>";
                objects[Handle(d.VertexShader + "+" + d.PixelShader)] = new[] { "GR_PIPELINE", "<GR_GRAPHICS_PIPELINE_CREATE_INFO>" + shader("vs", d.VertexShader)
                    + shader("hs", null) + shader("ds", null) + shader("gs", null) + shader("ps", d.PixelShader) + "<m name='iaState'>" + m("topology", "GR_TOPOLOGY_TRIANGLE_LIST")
                    + m("disableVertexReuse", "False") + "</m><m name='tessState'>" + m("patchControlPoints", "0") + m("optimalTessFactor", "0") + "</m><m name='rsState'>"
                    + m("depthClipEnable", "True") + "</m><m name='cbState'>" + m("alphaToCoverageEnable", "False") + m("dualSourceBlendEnable", "False") + m("logicOp", "GR_LOGIC_OP_COPY")
                    + (d.RenderTarget == null ? string.Empty : "<GR_PIPELINE_CB_TARGET_STATE>" + m("blendEnable", "False") + format(GetTexture(d.RenderTarget).Format)
                    + m("channelWriteMask", "15") + "</GR_PIPELINE_CB_TARGET_STATE>")
                    + "</m><m name='dbState'>" + (d.DepthTarget == null ? "<m name='format'/>" : format(GetTexture(d.DepthTarget).Format)) + "</m>" + m("flags", "0") + "</GR_GRAPHICS_PIPELINE_CREATE_INFO>" };
            }
            return objects;
        }
    }
}
