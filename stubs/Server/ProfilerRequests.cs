// Stand-in server, the profiler: /FP/CounterInfo.xml, CounterSelect.txt, Profiler.xml (also streamed),
// DrawcallProfiler.xml, ProfileRange.xml, Incremental.xml, Monitor.xml, DrawFilter.xml and TT/ThreadTrace.pef.
// The counters are computed from the made-up frame's draw calls (vertices, pixels covered and drawn, shader
// instructions, texture samples) with a little run-to-run noise; counter 0 is GPUTime.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace StandIn
{
    /// <summary>A hardware counter the profiler can select: its name, category, description and unit.</summary>
    public class Counter
    {
        public string Name, Category, Description, DataType, Usage;
        /// <summary>The counter's value for one draw call of a rendered frame.</summary>
        public Func<DrawCall, RenderedFrame, double> Value;
    }

    public partial class StandInServer
    {
        private const string XmlHead = "<?xml version='1.0' encoding='ISO-8859-1'?><XML src='";

        partial void RegisterProfilerRoutes()
        {
            Route("/FP/CounterInfo.xml", r => Reply.Xml(XmlHead + "CounterInfo.xml'><hwinfo><description>Stand-in GPU</description><vendor>StandIn</vendor><deviceid>0x0001</deviceid>"
                + "<revision>1</revision><driver>1.0</driver></hwinfo>" + string.Concat(Game.Counters.Select(c => "<counter><name>" + c.Name + "</name><description>#" + c.Category + "#"
                + c.Description + "</description><datatype>" + c.DataType + "</datatype><usage>" + c.Usage + "</usage></counter>")) + "</XML>"));
            Route("/FP/CounterSelect.txt", SelectCounters);
            Route("/FP/Profiler.xml", Profile);
            Route("/FP/DrawcallProfiler.xml", ProfileDrawCall);
            Route("/FP/ProfileRange.xml", ProfileRanges);
            Route("/FP/Incremental.xml", r => Reply.Xml(XmlHead + "Incremental.xml'>" + IncrementalTimes() + "</XML>"));
            Route("/FP/Monitor.xml", Monitor);
            Route("/FP/DrawFilter.xml", r =>
            {
                if (r.Argument != "t" && r.Argument != "f")
                {
                    return Reply.Error("DrawFilter.xml takes t or f");
                }
                Game.DrawFilter = r.Argument == "t";
                return Reply.Text("OK");
            });
            Route("/FP/TT/ThreadTrace.pef", r => Reply.Binary(ThreadTrace(), "application/octet-stream"));
        }

        /// <summary>CounterSelect.txt=i,j,...: selects counters by index; the reply gives the passes they need (four a pass).</summary>
        private Reply SelectCounters(Request r)
        {
            List<int> selection = new List<int>();
            foreach (string item in (r.Argument ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int index;
                if (!int.TryParse(item, out index) || index < 0 || index >= Game.Counters.Count)
                {
                    return Reply.Error("no counter " + item);
                }
                selection.Add(index);
            }
            Game.SelectedCounters = selection.Distinct().ToList();
            return Reply.Text("OK," + (Game.SelectedCounters.Count + 3) / 4);
        }

        private static string Number(double value)
        {
            return value.ToString("0.######", CultureInfo.InvariantCulture);
        }

        /// <summary>One DrawCall row: an identifier, then the selected counters in selection order.</summary>
        private string CounterRow(string idName, string id, IEnumerable<DrawCall> draws, RenderedFrame frame)
        {
            return "<DrawCall><" + idName + ">" + id + "</" + idName + ">" + string.Concat(Game.SelectedCounters.Select(i => Game.Counters[i]).Select(c =>
                "<" + c.Name + ">" + Number(c.Usage == "percentage" ? draws.Average(d => c.Value(d, frame)) : draws.Sum(d => c.Value(d, frame))) + "</" + c.Name + ">")) + "</DrawCall>";
        }

        /// <summary>Profiler.xml: the draw-call list and one row of counters per draw call; ?Stream=0 streams it with progress.</summary>
        private Reply Profile(Request r)
        {
            if (Game.SelectedCounters.Count == 0)
            {
                // A streamed request reads its failure from a part that starts with Error.
                return r.QueryValue("Stream") == null ? Reply.Error("no counters are selected") : Reply.Stream(new[] { "Error: no counters are selected" });
            }
            RenderedFrame frame = Game.Render(Game.DrawCalls.Count);
            string xml = XmlHead + "Profiler.xml'>" + DrawCallListXml() + string.Concat(Game.DrawCalls.Select(d => CounterRow("ID", d.Index.ToString(), new[] { d }, frame))) + "</XML>";
            if (r.QueryValue("Stream") == null)
            {
                return Reply.Xml(xml);
            }
            int passes = (Game.SelectedCounters.Count + 3) / 4;
            return Reply.Stream(Enumerable.Range(1, passes).Select(p =>
            {
                Thread.Sleep(20);
                return "Profiling pass " + p + " of " + passes;
            }).Concat(new[] { xml, "Ok" }));
        }

        /// <summary>DrawcallProfiler.xml=n: the counters of draw call n alone.</summary>
        private Reply ProfileDrawCall(Request r)
        {
            int index;
            if (!int.TryParse(r.Argument, out index) || index < 1 || index > Game.DrawCalls.Count)
            {
                return Reply.Error("no draw call " + r.Argument);
            }
            if (Game.SelectedCounters.Count == 0)
            {
                return Reply.Error("no counters are selected");
            }
            DrawCall d = Game.DrawCalls[index - 1];
            return Reply.Xml(XmlHead + "DrawcallProfiler.xml'><drawcalllist>" + DrawCallXml(d) + "</drawcalllist>" + CounterRow("ID", d.Index.ToString(), new[] { d }, Game.Render(Game.DrawCalls.Count)) + "</XML>");
        }

        /// <summary>ProfileRange.xml=s1,e1[,s2,e2...]: one row per range of draw calls, the counters summed (percentages averaged).</summary>
        private Reply ProfileRanges(Request r)
        {
            int[] bounds;
            try
            {
                bounds = (r.Argument ?? string.Empty).Split(',').Select(int.Parse).ToArray();
            }
            catch (FormatException)
            {
                return Reply.Error("ProfileRange.xml needs start,end pairs");
            }
            if (bounds.Length % 2 != 0 || Game.SelectedCounters.Count == 0)
            {
                return Reply.Error(Game.SelectedCounters.Count == 0 ? "no counters are selected" : "ProfileRange.xml needs start,end pairs");
            }
            RenderedFrame frame = Game.Render(Game.DrawCalls.Count);
            StringBuilder xml = new StringBuilder(XmlHead + "ProfileRange.xml'>");
            for (int i = 0; i < bounds.Length; i += 2)
            {
                if (bounds[i] < 1 || bounds[i] > bounds[i + 1] || bounds[i + 1] > Game.DrawCalls.Count)
                {
                    return Reply.Error("no draw calls " + bounds[i] + " to " + bounds[i + 1]);
                }
                xml.Append(CounterRow("Range", bounds[i] + "-" + bounds[i + 1], Game.DrawCalls.Skip(bounds[i] - 1).Take(bounds[i + 1] - bounds[i] + 1), frame));
            }
            return Reply.Xml(xml.Append("</XML>").ToString());
        }

        /// <summary>Incremental.xml: the running CPU and GPU time (microseconds) after each draw call of the frame.</summary>
        private string IncrementalTimes()
        {
            RenderedFrame frame = Game.Render(Game.DrawCalls.Count);
            double cpu = Game.CpuBaseTime * 1000, gpu = 0;
            StringBuilder xml = new StringBuilder();
            foreach (DrawCall d in Game.DrawCalls)
            {
                cpu += Game.CpuTimePerDraw * 1000;
                gpu += Game.GpuTime(d, frame) * 1000;
                xml.Append("<Step><CPUTime>" + (ulong)cpu + "</CPUTime><GPUTime>" + (ulong)gpu + "</GPUTime></Step>");
            }
            return xml.ToString();
        }

        /// <summary>Monitor.xml=ms,timing|counter: frame rate, CPU and GPU time, draws and GPU busy, with draw calls filtered out or not.</summary>
        private Reply Monitor(Request r)
        {
            string[] args = (r.Argument ?? string.Empty).Split(',');
            int ms;
            if (args.Length != 2 || !int.TryParse(args[0], out ms) || ms <= 0 || (args[1] != "timing" && args[1] != "counter"))
            {
                return Reply.Error("Monitor.xml takes <milliseconds>,timing|counter");
            }
            RenderedFrame frame = Game.Render(Game.DrawCalls.Count);
            int draws = Game.DrawFilter ? 0 : Game.DrawCalls.Count;
            double cpu = Game.CpuBaseTime + Game.DrawCalls.Count * (Game.DrawFilter ? Game.CpuTimePerDraw / 10 : Game.CpuTimePerDraw);
            double gpu = Game.DrawFilter ? 0.1 : Game.DrawCalls.Sum(d => Game.GpuTime(d, frame));
            double frameTime = Math.Max(cpu, gpu);
            return Reply.Xml(XmlHead + "Monitor.xml'><Fps>" + Number(1000 / frameTime) + "</Fps><AvgCPUTime>" + Number(cpu) + "</AvgCPUTime><AvgGPUTime>" + (ulong)Math.Round(gpu)
                + "</AvgGPUTime><AvgDraws>" + draws + "</AvgDraws><MinDraws>" + draws + "</MinDraws><MaxDraws>" + draws + "</MaxDraws><AveGPUBusy>" + Number(100 * gpu / frameTime)
                + "</AveGPUBusy><Frames>" + (long)(ms / frameTime) + "</Frames></XML>");
        }

        /// <summary>
        /// TT/ThreadTrace.pef: the waves of the current draw call's pixel shader (its vertex shader when it has
        /// none), 64 threads a wave, spread over the shader engines, each running the shader's instructions, in the
        /// layout the thread-trace visualizer stand-in reads (stubs/Libraries/ThreadTraceVisualizer/TTVBuilder.cs).
        /// </summary>
        private byte[] ThreadTrace()
        {
            DrawCall d = Game.CurrentDraw;
            Shader shader = Game.GetShader(d.PixelShader ?? d.VertexShader);
            int threads = d.PixelShader != null ? Game.Render().PixelsDrawn[d.Index] : Game.MeshVertices(d.Mesh).Length * d.Instances;
            int waves = Math.Min(Math.Max((threads + 63) / 64, 1), 64);
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(Encoding.ASCII.GetBytes("TTV1"));
            writer.Write(0);
            writer.Write(waves);
            for (int w = 0; w < waves; w++)
            {
                ulong start = (ulong)(w / 16 * 400 + w % 4 * 20), time = start;
                List<ulong[]> instructions = new List<ulong[]>();
                foreach (int line in shader.Instructions)
                {
                    string op = shader.Asm[line].Split(' ')[0];
                    int kind = op == "sample" ? 2 : op == "ret" ? 3 : 0;
                    ulong length = kind == 2 ? 120UL : kind == 3 ? 8UL : 16UL;
                    instructions.Add(new[] { time, time + length, (ulong)kind });
                    time += length + 4;
                }
                writer.Write(w);
                writer.Write(w % 2);
                writer.Write(w / 2 % 2);
                writer.Write(w / 4 % 4);
                writer.Write(w / 16 % 4);
                writer.Write(w % 10);
                writer.Write(start);
                writer.Write(time);
                writer.Write(instructions.Count);
                foreach (ulong[] i in instructions)
                {
                    writer.Write(i[0]);
                    writer.Write(i[1]);
                    writer.Write((int)i[2]);
                }
            }
            return stream.ToArray();
        }
    }

    public partial class Game
    {
        /// <summary>CPU time of a frame without its draw calls, and what each draw call adds (milliseconds).</summary>
        public const double CpuBaseTime = 6, CpuTimePerDraw = 0.4;

        private readonly Random noise = new Random(1);

        private List<Counter> counters;

        /// <summary>The counters CounterInfo.xml lists; CounterSelect.txt picks them by index.</summary>
        public List<Counter> Counters
        {
            get { return counters ?? (counters = MakeCounters()); }
        }

        public List<int> SelectedCounters { get; set; } = new List<int>();

        /// <summary>True while DrawFilter.xml=t keeps the draw calls from being drawn.</summary>
        public bool DrawFilter { get; set; }

        /// <summary>
        /// A draw call's GPU time in milliseconds: a fixed cost, its vertices, the pixels it covers and the shader
        /// instructions of the pixels it draws (the 64x64 targets stand for a screen 200 times larger), with noise.
        /// </summary>
        public double GpuTime(DrawCall d, RenderedFrame frame)
        {
            double jitter;
            lock (noise)
            {
                jitter = 1 + (noise.NextDouble() - 0.5) * 0.02;
            }
            return (0.01 + Vertices(d) * 0.0004 + d.Width * d.Height * 0.0002 + ShaderWork(d, frame) * 0.0001) * jitter;
        }

        /// <summary>Share of a draw call's time the GPU is busy: all of it but a fixed 2 microseconds of set-up.</summary>
        private static double Busy(double gpuTime)
        {
            return 100 * gpuTime / (gpuTime + 0.002);
        }

        private int Vertices(DrawCall d)
        {
            return (MeshIndices(d.Mesh) ?? new int[0]).Length == 0 ? MeshVertices(d.Mesh).Length * d.Instances : MeshIndices(d.Mesh).Length * d.Instances;
        }

        private int ShaderWork(DrawCall d, RenderedFrame frame)
        {
            return d.PixelShader == null ? 0 : frame.PixelsDrawn[d.Index] * GetShader(d.PixelShader).Instructions.Count();
        }

        private int Samples(DrawCall d, RenderedFrame frame)
        {
            return d.PixelShader == null ? 0 : frame.PixelsDrawn[d.Index] * GetShader(d.PixelShader).Instructions.Count(i => GetShader(d.PixelShader).Asm[i].StartsWith("sample"));
        }

        private List<Counter> MakeCounters()
        {
            return new List<Counter>
            {
                new Counter { Name = "GPUTime", Category = "Timing", Description = "Time the draw call took on the GPU", DataType = "double", Usage = "milliseconds", Value = GpuTime },
                new Counter { Name = "GPUBusy", Category = "Timing", Description = "Share of the draw call's time the GPU was busy", DataType = "double", Usage = "percentage", Value = (d, f) => Busy(GpuTime(d, f)) },
                new Counter { Name = "VertexCount", Category = "VertexShader", Description = "Vertices the vertex shader processed", DataType = "uint64", Usage = "items", Value = (d, f) => Vertices(d) },
                new Counter { Name = "PrimitivesIn", Category = "PrimitiveAssembly", Description = "Primitives sent to the rasterizer", DataType = "uint64", Usage = "items", Value = (d, f) => Vertices(d) / 3 },
                new Counter { Name = "PixelsCovered", Category = "PixelShader", Description = "Pixels the draw call covers", DataType = "uint64", Usage = "items", Value = (d, f) => d.Width * d.Height },
                new Counter { Name = "PSPixelsOut", Category = "PixelShader", Description = "Pixels that passed the depth test and were shaded", DataType = "uint64", Usage = "items", Value = (d, f) => d.PixelShader == null ? 0 : f.PixelsDrawn[d.Index] },
                new Counter { Name = "DepthPassed", Category = "DepthAndStencil", Description = "Share of covered pixels that passed the depth test", DataType = "double", Usage = "percentage", Value = (d, f) => 100.0 * f.PixelsDrawn[d.Index] / (d.Width * d.Height) },
                new Counter { Name = "ALUInstructions", Category = "PixelShader", Description = "Pixel shader instructions executed", DataType = "uint64", Usage = "items", Value = (d, f) => ShaderWork(d, f) },
                new Counter { Name = "TexelFetches", Category = "TextureUnit", Description = "Texels fetched by the pixel shader", DataType = "uint64", Usage = "items", Value = (d, f) => Samples(d, f) },
            };
        }
    }
}
