// Stand-in for the server that runs inside the game (the game and its renderer are not rebuilt): it answers the
// client's HTTP requests on 127.0.0.1 from a small made-up frame and its state (StandInServer, Game).
//   Usage: Server.exe [port] [API]   (defaults 8080 and DX11); runs until GET /Shutdown or Ctrl+C.
// Routes at the root:  /Process.xml  /Log.txt  /Shutdown
// Routes under the API prefix /<PID>/<API> (arguments as "name=value" in the last segment or as a query):
//   Frame (FrameRequests.cs):  /TC?realpause=|Speed=|PausedWithFrameCapture=  /TC/Settings.xml  /StepFrame?FrameCount=..
//     /FC?<option>=True|False|SkipPoint=|Capture|CaptureLog.txt|Resources.txt|Release[=speed]  /FC/Capture?Stream=0&..
//     /FC/<option>  /FC/SkipPoint  /FC/Release  /CommandTree.xml
//   Frame debugger (FrameDebuggerRequests.cs):  /FD/BreakPoint=n  /FD/Stats.xml  /FD/DrawCallList.xml  /FD/CurrentDrawCall.xml
//     /FD/forceclear|wireframeoverlay|autorendertarget[=True|False]  /FD/TextureSettings.xml[?<setting>=True|False]  /FD/HUD/Layout.xml
//     /FD/Pipeline/resourceimagelist.xml=<mask>
//     /FD/Pipeline/<stage>/<path>[/<index>]/show=True|False&top=&left=&width=&height=  (HUD panels)
//     /FD/Pipeline/<IA>/IndexAndVertexBufferInfo.xml|InputLayout.xml|Topology.xml|IndexBuffer.xml|VertexBuffer.xml
//     /FD/Pipeline/<VS|PS>/shader.xml|ShaderDebug.xml|Constants.xml|samplers.xml|shaderlinkage.xml|ActiveTextures.xml|insertshader.txt (POST postdata=)
//       |restoreshader.txt|bytecode.cso  .../Textures/<slot>/<file>  .../SD/Start.xml[?Mode=]|State.xml|Registers.xml?X=&Y=
//       |TempRegRawBuffer.dds=<register>|TempRegBuffer.dds|DrawMask.png|Step.txt|Back.txt|Run.txt|RunBack.txt|Breakpoint.txt=<line>|Stop.txt
//     /FD/Pipeline/<OM>/RenderStates.xml  .../RenderTarget/<file>  .../DepthBuffer/<file>
//     where <file> is rawdata.dds, image.png, description.xml or thumnail/<w>x<h>.png
//   Profiler (ProfilerRequests.cs):  /FP/CounterInfo.xml  /FP/CounterSelect.txt=i,j,..  /FP/Profiler.xml[?Stream=0]
//     /FP/DrawcallProfiler.xml=n  /FP/ProfileRange.xml=s,e[,s,e..]  /FP/Incremental.xml=n  /FP/Monitor.xml=ms,timing|counter
//     /FP/DrawFilter.xml=t|f  /FP/TT/ThreadTrace.pef
//   Traces (TraceRequests.cs):  /LOG/Log.txt  /LOG/TimingLog.txt  /FC/capturelog.txt  /FC/timinglog.txt  /LOG/GPUTrace.txt
//     /LOG/LinkedTrace.txt  /LOG/AutoTrace.txt  /LOG/NumSequentialPresents=n  /OD/Objects.xml  /OD/Object.xml?Handle=
//     /FD/GetCurrentFrameInfo.xml  /FD/GetFrameBufferImage.png?width=&height=  /SetSessionName.txt=  /SetProjectName.txt=
//     /FrameCaptureWithSave?CaptureType=&CaptureCount=  /FrameCaptureWithSave.txt=
using System;

namespace StandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 8080;
            if (args.Length > 0 && !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("Usage: Server.exe [port] [API]");
                return 1;
            }
            StandInServer server = new StandInServer(port, args.Length > 1 ? args[1] : "DX11");
            server.Start();
            Console.WriteLine("Listening on http://127.0.0.1:" + server.Port + "/");
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                server.Stop();
            };
            server.WaitUntilStopped();
            return 0;
        }
    }
}
