// Stand-in for the game the server runs in: a made-up frame of a few draw calls and the game's state (paused or
// playing, speed, frame counter, frame capture, breakpoint). No game or renderer is rebuilt; the areas' partial
// files add what their replies need (shaders, textures, counters, traces).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace StandIn
{
    /// <summary>One draw call of the made-up frame: what it draws, where, and with which shaders and textures.</summary>
    public class DrawCall
    {
        public int Index;
        public string Call;
        public string Parameters;
        public string PerfMarker;
        /// <summary>The vertex and index data it draws: "Cube" (indexed), "Quad" or "Triangle".</summary>
        public string Mesh;
        public int Instances = 1;
        /// <summary>Screen rectangle it covers in its render target (x, y, width, height).</summary>
        public int X, Y, Width, Height;
        /// <summary>Colour it writes (0xAARRGGBB) and its depth (0..1).</summary>
        public uint Color;
        public float Depth;
        /// <summary>Colour and depth targets it writes (null when none is bound).</summary>
        public string RenderTarget;
        public string DepthTarget;
        public string VertexShader;
        public string PixelShader;
        /// <summary>The textures bound to the pixel shader, by slot.</summary>
        public string[] Textures = new string[0];
    }

    public partial class Game
    {
        private readonly Stopwatch clock = Stopwatch.StartNew();
        private long framesBefore;
        private double runningSince;

        public Game(string api)
        {
            Api = api;
            Pid = (uint)Process.GetCurrentProcess().Id;
            DrawCalls = new List<DrawCall>
            {
                new DrawCall { Call = "DrawIndexed", Parameters = "36, 0, 0", Mesh = "Cube", PerfMarker = "Shadow pass", DepthTarget = "ShadowMap", X = 8, Y = 8, Width = 40, Height = 40, Color = 0xFF202020, Depth = 0.3f, VertexShader = "vs_main" },
                new DrawCall { Call = "DrawIndexed", Parameters = "36, 0, 0", Mesh = "Cube", PerfMarker = "Shadow pass", DepthTarget = "ShadowMap", X = 28, Y = 20, Width = 32, Height = 36, Color = 0xFF404040, Depth = 0.5f, VertexShader = "vs_main" },
                new DrawCall { Call = "DrawIndexedInstanced", Parameters = "36, 4, 0, 0, 0", Mesh = "Cube", Instances = 4, PerfMarker = "Main pass", RenderTarget = "SceneColor", DepthTarget = "SceneDepth", X = 10, Y = 12, Width = 24, Height = 24, Color = 0xFFD04030, Depth = 0.4f, VertexShader = "vs_main", PixelShader = "ps_textured", Textures = new[] { "Checker", "NoiseArray" } },
                new DrawCall { Call = "DrawIndexed", Parameters = "36, 0, 0", Mesh = "Cube", PerfMarker = "Main pass", RenderTarget = "SceneColor", DepthTarget = "SceneDepth", X = 22, Y = 16, Width = 28, Height = 28, Color = 0xFF30A040, Depth = 0.6f, VertexShader = "vs_main", PixelShader = "ps_textured", Textures = new[] { "Gradient", "Volume" } },
                new DrawCall { Call = "Draw", Parameters = "6, 0", Mesh = "Quad", PerfMarker = "Main pass", RenderTarget = "SceneColor", DepthTarget = "SceneDepth", X = 0, Y = 0, Width = 64, Height = 64, Color = 0xFF3050C0, Depth = 0.9f, VertexShader = "vs_main", PixelShader = "ps_sky", Textures = new[] { "Sky" } },
                new DrawCall { Call = "Draw", Parameters = "3, 0", Mesh = "Triangle", PerfMarker = "Post", RenderTarget = "BackBuffer", X = 0, Y = 0, Width = 64, Height = 64, Color = 0xFFFFE0C0, Depth = 0f, VertexShader = "vs_fullscreen", PixelShader = "ps_post", Textures = new[] { "SceneColor" } },
            };
            for (int i = 0; i < DrawCalls.Count; i++)
            {
                DrawCalls[i].Index = i + 1;
            }
            FrameCaptureOptions = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase)
            {
                { "ReplayLoop", false }, { "CaptureBufferLocks", false }, { "ClearInRed", false }, { "CaptureAndPlay", false },
                { "FlattenCommandLists", false }, { "ReplayFrame", true }, { "EnableSkipPoint", false },
                { "LogCallsAsItCaptures", false }, { "LogCallsAsItReplays", false },
            };
        }

        public string Api { get; private set; }
        public uint Pid { get; private set; }
        public string Name { get { return "StandInGame.exe"; } }
        public string Path { get { return @"C:\StandIn\StandInGame.exe"; } }
        public string Platform { get { return "Win64"; } }

        /// <summary>The frame's draw calls, numbered from 1.</summary>
        public List<DrawCall> DrawCalls { get; private set; }

        /// <summary>True while the game is paused (speed 0, a step that ended, or a frame capture).</summary>
        public bool Paused { get; private set; }

        /// <summary>Game speed when it plays (1 = normal).</summary>
        public float Speed { get; private set; } = 1;

        /// <summary>Freeze: the game stops rendering while paused (realpause=True); otherwise it renders at time delta 0.</summary>
        public bool RealPause { get; set; }

        /// <summary>True while a captured frame holds the game (FC/Capture until FC?Release).</summary>
        public bool PausedWithFrameCapture { get; private set; }

        /// <summary>Settings the last capture or step was made with (TimeOverrideMode, HandleMapsOnCPU, ...).</summary>
        public Dictionary<string, string> CaptureSettings { get; private set; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The frame-capture switches that /FC/&lt;name&gt; reads and /FC?&lt;name&gt;=True|False sets.</summary>
        public Dictionary<string, bool> FrameCaptureOptions { get; private set; }

        public int SkipPoint { get; set; }

        /// <summary>The frame-debugger breakpoint (1-based draw call); -1 = none, the whole frame is drawn.</summary>
        public int BreakPoint { get; set; } = -1;

        /// <summary>The number of the current frame: it counts on at 60 frames a second while the game renders.</summary>
        public long Frame
        {
            get
            {
                lock (clock)
                {
                    return framesBefore + (Rendering ? (long)((clock.Elapsed.TotalSeconds - runningSince) * 60) : 0);
                }
            }
        }

        private bool Rendering
        {
            get { return !Paused || !RealPause && !PausedWithFrameCapture; }
        }

        /// <summary>Changes the play state, keeping the frame counter where it was.</summary>
        private void SetState(bool paused, bool captured)
        {
            lock (clock)
            {
                framesBefore = Frame;
                runningSince = clock.Elapsed.TotalSeconds;
                Paused = paused;
                PausedWithFrameCapture = captured;
            }
        }

        /// <summary>TC?Speed: 0 pauses, any other speed plays at that speed.</summary>
        public void SetSpeed(float speed)
        {
            if (speed > 0)
            {
                Speed = speed;
            }
            SetState(speed <= 0, PausedWithFrameCapture && speed <= 0);
        }

        /// <summary>StepFrame: renders the given number of frames and pauses.</summary>
        public void Step(int frames)
        {
            SetState(false, false);
            lock (clock)
            {
                framesBefore += frames;
            }
            SetState(true, false);
        }

        /// <summary>FC/Capture: captures the current frame and holds the game on it.</summary>
        public void Capture()
        {
            BreakPoint = -1;
            SetState(true, true);
        }

        /// <summary>FC?Release: lets go of the captured frame and plays at the given speed (or the last one).</summary>
        public void Release(float speed)
        {
            if (speed > 0)
            {
                Speed = speed;
            }
            SetState(false, false);
        }
    }
}
