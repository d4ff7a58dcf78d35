// Stand-in server, the program's frame: the process list, the server log, shutdown, time control
// (/TC, /TC/Settings.xml, /StepFrame), frame capture (/FC..., the streamed FC/Capture?Stream=0) and the feature
// tree /CommandTree.xml, all answered from the made-up Game.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security;
using System.Text;
using System.Threading;

namespace StandIn
{
    public partial class StandInServer
    {
        partial void RegisterFrameRoutes()
        {
            rootRoutes["/Process.xml"] = r => Reply.Xml(ProcessListXml());
            rootRoutes["/Log.txt"] = r => Reply.Text(LogText());
            rootRoutes["/Shutdown"] = r =>
            {
                // Stop listening at once, so that a new session can't reach this server, and stop once this reply is on its way.
                listener.Stop();
                new Thread(() => { Thread.Sleep(200); Stop(); }) { IsBackground = true }.Start();
                return Reply.Text("OK");
            };

            Route("/TC", TimeControl);
            Route("/TC/Settings.xml", r => Reply.Xml("<TimeControlSettings><Speed>" + (Game.Paused ? 0 : Game.Speed).ToString(CultureInfo.InvariantCulture)
                + "</Speed><PausedWithFrameCapture>" + (Game.PausedWithFrameCapture ? "True" : "False") + "</PausedWithFrameCapture></TimeControlSettings>"));
            Route("/StepFrame", StepFrame);
            Route("/FC", FrameCapture);
            Route("/FC/Capture", Capture);
            Route("/FC/Release", r => FrameCapture(new Request { Query = { { "Release", null } } }));
            Route("/FC/SkipPoint", r => Reply.Text(Game.SkipPoint.ToString(CultureInfo.InvariantCulture)));
            Route("/FC/*", FrameCaptureOption);
            Route("/CommandTree.xml", r => Reply.Xml(CommandTreeXml()));
        }

        private string ProcessListXml()
        {
            return "<?xml version=\"1.0\"?><ProcessList><Process><Name>" + Game.Name + "</Name><PID>" + Game.Pid + "</PID><Path>" + SecurityElement.Escape(Game.Path)
                + "</Path><Platform>" + Game.Platform + "</Platform><API attached=\"true\">" + Game.Api + "</API>" + (Game.Api.StartsWith("DX") ? "<API attached=\"true\">DXGI</API>" : string.Empty)
                + "<Args></Args><WDir>" + SecurityElement.Escape(System.IO.Path.GetDirectoryName(Game.Path.Replace('\\', '/')).Replace('/', '\\')) + "</WDir></Process></ProcessList>";
        }

        private static float ParseSpeed(string text)
        {
            float speed;
            if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out speed)
                || float.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out speed))
            {
                return speed;
            }
            throw new FormatException("'" + text + "' is not a speed");
        }

        /// <summary>/TC?realpause=True|False, /TC?Speed=&lt;float&gt;, /TC?PausedWithFrameCapture=False.</summary>
        private Reply TimeControl(Request r)
        {
            if (r.Query.Count == 0)
            {
                return Reply.Error("time control needs realpause, Speed or PausedWithFrameCapture");
            }
            foreach (KeyValuePair<string, string> pair in r.Query)
            {
                switch (pair.Key.ToLowerInvariant())
                {
                    case "realpause":
                        Game.RealPause = bool.Parse(pair.Value);
                        break;
                    case "speed":
                        Game.SetSpeed(ParseSpeed(pair.Value));
                        break;
                    case "pausedwithframecapture":
                        if (!bool.Parse(pair.Value) && Game.PausedWithFrameCapture)
                        {
                            Game.Release(0);
                            Game.SetSpeed(0);
                        }
                        break;
                    default:
                        return Reply.Error("unknown time control " + pair.Key);
                }
            }
            return Reply.Text("OK");
        }

        /// <summary>/StepFrame?FrameCount=n&amp;TimeOverrideMode=..: renders n frames, then pauses.</summary>
        private Reply StepFrame(Request r)
        {
            int frames;
            if (!int.TryParse(r.QueryValue("FrameCount"), out frames) || frames < 0)
            {
                return Reply.Error("StepFrame needs a FrameCount of 0 or more");
            }
            KeepCaptureSettings(r);
            Game.RealPause = r.QueryValue("TimeOverrideMode") == "1";
            Game.Step(frames);
            Game.AutoTraced = true;
            return Reply.Text("OK");
        }

        private void KeepCaptureSettings(Request r)
        {
            foreach (KeyValuePair<string, string> pair in r.Query.Where(p => p.Key != "Stream"))
            {
                Game.CaptureSettings[pair.Key] = pair.Value;
            }
        }

        /// <summary>FC/Capture?Stream=0&amp;...: captures the frame, streaming one progress part per draw call, then "Ok".</summary>
        private Reply Capture(Request r)
        {
            KeepCaptureSettings(r);
            Game.RealPause = r.QueryValue("TimeOverrideMode") == "1";
            Game.Capture();
            LogCapturedCalls();
            if (r.QueryValue("Stream") == null)
            {
                return Reply.Text("OK");
            }
            return Reply.Stream(CaptureProgress());
        }

        private IEnumerable<string> CaptureProgress()
        {
            int count = Game.DrawCalls.Count;
            for (int i = 1; i <= count; i++)
            {
                Thread.Sleep(20);
                yield return "Capturing frame " + Game.Frame + ": draw call " + i + " of " + count;
            }
            yield return "Ok";
        }

        private void LogCapturedCalls()
        {
            if (Game.FrameCaptureOptions["LogCallsAsItCaptures"])
            {
                foreach (string call in Game.Calls(1).Select(c => c.Text))
                {
                    Log("Info", "Captured " + call);
                }
            }
        }

        /// <summary>
        /// /FC?&lt;name&gt;=True|False, /FC?SkipPoint=n, /FC?Capture, /FC?CaptureLog.txt, /FC?Resources.txt,
        /// /FC?Release[=speed].
        /// </summary>
        private Reply FrameCapture(Request r)
        {
            string reply = "OK";
            foreach (KeyValuePair<string, string> pair in r.Query)
            {
                if (Game.FrameCaptureOptions.ContainsKey(pair.Key))
                {
                    Game.FrameCaptureOptions[pair.Key] = bool.Parse(pair.Value);
                }
                else if (pair.Key.Equals("SkipPoint", StringComparison.OrdinalIgnoreCase))
                {
                    Game.SkipPoint = int.Parse(pair.Value, CultureInfo.InvariantCulture);
                }
                else if (pair.Key.Equals("Capture", StringComparison.OrdinalIgnoreCase))
                {
                    Game.Capture();
                    LogCapturedCalls();
                }
                else if (pair.Key.Equals("Release", StringComparison.OrdinalIgnoreCase))
                {
                    if (!Game.PausedWithFrameCapture)
                    {
                        return Reply.Error("no frame is captured");
                    }
                    Game.Release(pair.Value == null ? 0 : ParseSpeed(pair.Value));
                }
                else if (pair.Key.Equals("CaptureLog.txt", StringComparison.OrdinalIgnoreCase) || pair.Key.Equals("Resources.txt", StringComparison.OrdinalIgnoreCase))
                {
                    if (!Game.PausedWithFrameCapture)
                    {
                        return Reply.Error("no frame is captured");
                    }
                    reply = pair.Key.StartsWith("Resources", StringComparison.OrdinalIgnoreCase) ? CapturedResources() : ApiLog(Game.Calls(1));
                }
                else
                {
                    return Reply.Error("unknown frame capture command " + pair.Key);
                }
            }
            return Reply.Text(reply);
        }

        /// <summary>The objects the captured frame uses, one a line.</summary>
        private string CapturedResources()
        {
            List<string> lines = new List<string>();
            foreach (DrawCall d in Game.DrawCalls)
            {
                if (d.RenderTarget != null)
                {
                    lines.Add("RenderTarget " + d.RenderTarget + " " + Game.Handle(d.RenderTarget));
                }
                if (d.DepthTarget != null)
                {
                    lines.Add("DepthStencil " + d.DepthTarget + " " + Game.Handle(d.DepthTarget));
                }
                lines.Add("VertexShader " + d.VertexShader + " " + Game.Handle(d.VertexShader));
                if (d.PixelShader != null)
                {
                    lines.Add("PixelShader " + d.PixelShader + " " + Game.Handle(d.PixelShader));
                }
                foreach (string texture in d.Textures)
                {
                    lines.Add("Texture " + texture + " " + Game.Handle(texture));
                }
            }
            return string.Join("\n", lines.Distinct());
        }

        /// <summary>/FC/&lt;name&gt;: a frame-capture switch as TRUE or FALSE.</summary>
        private Reply FrameCaptureOption(Request r)
        {
            bool value;
            if (!Game.FrameCaptureOptions.TryGetValue(r.Name.Substring("/FC/".Length), out value))
            {
                return Reply.Error("unknown frame capture option " + r.Name);
            }
            return Reply.Text(value ? "TRUE" : "FALSE");
        }

        /// <summary>
        /// The feature tree: the frame debugger with its pipeline stages. Element names, ids and urls are the ones
        /// the client's viewers look up.
        /// </summary>
        private string CommandTreeXml()
        {
            StringBuilder xml = new StringBuilder("<?xml version=\"1.0\"?><CommandTree>");
            xml.Append("<FrameDebugger name=\"Frame Debugger\" display=\"TRUE\" url=\"/FD\">");
            xml.Append("<Pipeline name=\"Pipeline\" display=\"FALSE\" url=\"/FD/Pipeline\">");
            foreach (string stage in Game.Stages)
            {
                xml.Append("<" + stage + " name=\"" + Game.StageName(stage) + "\" id=\"" + stage + "\" display=\"TRUE\" stageinclude=\"STAGE_CONNECTED\" url=\"/FD/Pipeline/" + stage + "\">");
                xml.Append(StageFeatures(stage));
                xml.Append("</" + stage + ">");
            }
            xml.Append("</Pipeline><HUDLayouts name=\"HUD Controls\" display=\"TRUE\" url=\"/FD/HUD/Layout.xml\"/>");
            xml.Append("<TextureSettings name=\"Texture Settings\" display=\"TRUE\" url=\"/FD/TextureSettings.xml\"/>");
            xml.Append("<TimeControl name=\"Time Control\" display=\"TRUE\" url=\"/TC/Settings.xml\"/></FrameDebugger></CommandTree>");
            return xml.ToString();
        }
    }

    public partial class Game
    {
        public string StageName(string stage)
        {
            string[] names = { "Input Assembler", "Vertex Shader", Api.StartsWith("OpenGL") ? "Fragment Shader" : "Pixel Shader", Api.StartsWith("OpenGL") ? "Frame Buffer" : "Output Merger" };
            return names[Array.IndexOf(Stages, stage)];
        }

        /// <summary>The pipeline stage ids, in pipeline order, as the client names its layouts (&lt;API&gt;_&lt;stage&gt;_layout).</summary>
        public string[] Stages
        {
            get { return Api.StartsWith("OpenGL") ? new[] { "VAO", "VS", "FS", "FB" } : new[] { "IA", "VS", "PS", "OM" }; }
        }
    }
}
