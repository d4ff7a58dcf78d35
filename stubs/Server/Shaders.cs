// Stand-in for the game's shaders and renderer: a vertex and a pixel stage whose shaders are given as HLSL text
// and as a few assembly instructions, a tiny interpreter that runs those instructions for one vertex or pixel
// (the shader debugger steps through it), and a renderer that runs the frame's draw calls up to the breakpoint
// into 64x64 targets with a depth test. No real compiler or GPU is involved.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace StandIn
{
    /// <summary>A shader: its HLSL text (which an edit replaces) and its instructions, each tied to an HLSL line.</summary>
    public class Shader
    {
        public string Name;
        public string Target;
        public string OriginalHlsl;
        public string Hlsl;
        /// <summary>Assembly text, one instruction or declaration a line.</summary>
        public List<string> Asm = new List<string>();
        /// <summary>For each assembly line, the HLSL line it comes from (the line holding the text after " @").</summary>
        public List<int> HlslLine = new List<int>();

        public bool Edited
        {
            get { return Hlsl != OriginalHlsl; }
        }

        /// <summary>The assembly lines that execute (not the target line and not declarations).</summary>
        public IEnumerable<int> Instructions
        {
            get { return Enumerable.Range(0, Asm.Count).Where(i => i > 0 && !Asm[i].StartsWith("dcl_")); }
        }

        public Shader(string name, string target, string hlsl, params string[] asm)
        {
            Name = name;
            Target = target;
            OriginalHlsl = Hlsl = hlsl;
            Asm.Add(target);
            HlslLine.Add(0);
            foreach (string line in asm)
            {
                int at = line.LastIndexOf(" @");
                Asm.Add(at < 0 ? line : line.Substring(0, at));
                HlslLine.Add(at < 0 ? 0 : Array.FindLastIndex(hlsl.Split('\n'), l => l.Contains(line.Substring(at + 2))));
            }
        }
    }

    /// <summary>The targets of one rendering of the frame: rgba per texel (depth targets keep the depth in rgb).</summary>
    public class RenderedFrame
    {
        public Dictionary<string, float[][]> Targets = new Dictionary<string, float[][]>();
        /// <summary>Per draw call, the pixels that passed the depth test.</summary>
        public Dictionary<int, int> PixelsDrawn = new Dictionary<int, int>();

        public float[][] Target(string name)
        {
            float[][] texels;
            if (!Targets.TryGetValue(name, out texels))
            {
                texels = Enumerable.Range(0, Game.TargetSize * Game.TargetSize).Select(i => new float[] { 0, 0, 0, 1 }).ToArray();
                Targets[name] = texels;
            }
            return texels;
        }
    }

    public partial class Game
    {
        private readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>
        {
            { "vs_main", new Shader("vs_main", "vs_5_0",
                "cbuffer Transform : register(b0)\n{\n    float4x4 worldViewProj;\n};\n\nstruct VSOut\n{\n    float4 pos : SV_Position;\n    float2 uv : TEXCOORD0;\n};\n\n"
                + "VSOut main(float4 pos : POSITION, float2 uv : TEXCOORD0)\n{\n    VSOut o;\n    o.pos = mul(worldViewProj, pos);\n    o.uv = uv;\n    return o;\n}\n",
                "dcl_input v0.xyzw", "dcl_input v1.xy", "dcl_output_siv o0.xyzw, position", "dcl_output o1.xy",
                "dp4 o0.x, cb0[0].xyzw, v0.xyzw @o.pos", "dp4 o0.y, cb0[1].xyzw, v0.xyzw @o.pos", "dp4 o0.z, cb0[2].xyzw, v0.xyzw @o.pos",
                "dp4 o0.w, cb0[3].xyzw, v0.xyzw @o.pos", "mov o1.xy, v1.xyxx @o.uv", "ret @}") },
            { "vs_fullscreen", new Shader("vs_fullscreen", "vs_5_0",
                "struct VSOut\n{\n    float4 pos : SV_Position;\n    float2 uv : TEXCOORD0;\n};\n\nVSOut main(float4 pos : POSITION, float2 uv : TEXCOORD0)\n{\n    VSOut o;\n    o.pos = pos;\n    o.uv = uv;\n    return o;\n}\n",
                "dcl_input v0.xyzw", "dcl_input v1.xy", "dcl_output_siv o0.xyzw, position", "dcl_output o1.xy",
                "mov o0.xyzw, v0.xyzw @o.pos", "mov o1.xy, v1.xyxx @o.uv", "ret @}") },
            { "ps_textured", new Shader("ps_textured", "ps_5_0",
                "Texture2D baseMap : register(t0);\nTexture2D detailMap : register(t1);\nSamplerState linearSampler : register(s0);\n"
                + "cbuffer Material : register(b0)\n{\n    float4 tint;\n};\n\nfloat4 main(float4 pos : SV_Position, float2 uv : TEXCOORD0) : SV_Target\n{\n"
                + "    float4 base = baseMap.Sample(linearSampler, uv) * tint;\n    float4 detail = detailMap.Sample(linearSampler, uv);\n    return detail * 0.25 + base;\n}\n",
                "dcl_constantbuffer cb0[1]", "dcl_sampler s0", "dcl_resource_texture2d t0", "dcl_resource_texture2d t1", "dcl_input_ps linear v1.xy", "dcl_output o0.xyzw",
                "sample r0.xyzw, v1.xyxx, t0.xyzw, s0 @float4 base", "mul r0.xyzw, r0.xyzw, cb0[0].xyzw @float4 base", "sample r1.xyzw, v1.xyxx, t1.xyzw, s0 @float4 detail",
                "mad o0.xyzw, r1.xyzw, l(0.25, 0.25, 0.25, 0.25), r0.xyzw @return detail", "ret @}") },
            { "ps_sky", new Shader("ps_sky", "ps_5_0",
                "TextureCube skyMap : register(t0);\nSamplerState linearSampler : register(s0);\n\nfloat4 main(float4 pos : SV_Position, float2 uv : TEXCOORD0) : SV_Target\n{\n"
                + "    return skyMap.Sample(linearSampler, float3(uv.x * 2 - 1, 1, 1 - uv.y * 2));\n}\n",
                "dcl_sampler s0", "dcl_resource_texturecube t0", "dcl_input_ps linear v1.xy", "dcl_output o0.xyzw",
                "sample o0.xyzw, v1.xyxx, t0.xyzw, s0 @return", "ret @}") },
            { "ps_post", new Shader("ps_post", "ps_5_0",
                "Texture2D scene : register(t0);\nSamplerState pointSampler : register(s0);\ncbuffer Grade : register(b0)\n{\n    float4 grade;\n};\n\n"
                + "float4 main(float4 pos : SV_Position, float2 uv : TEXCOORD0) : SV_Target\n{\n    float4 color = scene.Sample(pointSampler, uv);\n    return color * grade;\n}\n",
                "dcl_constantbuffer cb0[1]", "dcl_sampler s0", "dcl_resource_texture2d t0", "dcl_input_ps linear v1.xy", "dcl_output o0.xyzw",
                "sample r0.xyzw, v1.xyxx, t0.xyzw, s0 @float4 color", "mul o0.xyzw, r0.xyzw, cb0[0].xyzw @return", "ret @}") },
        };

        public Shader GetShader(string name)
        {
            Shader shader;
            if (name == null || !shaders.TryGetValue(name, out shader))
            {
                throw new ArgumentException("no shader bound");
            }
            return shader;
        }

        /// <summary>The shader a draw call binds to a stage (the vertex stage or the pixel/fragment stage), or null.</summary>
        public string ShaderOf(DrawCall d, string stage)
        {
            return stage == "VS" ? d.VertexShader : stage == PixelStage ? d.PixelShader : null;
        }

        public string PixelStage
        {
            get { return Stages[2]; }
        }

        /// <summary>The handle a draw call's hash shows for a shader: an edited shader is a new object.</summary>
        public string ShaderHandle(string name)
        {
            return name == null ? Handle(null) : Handle(name + (GetShader(name).Edited ? GetShader(name).Hlsl : string.Empty));
        }

        /// <summary>The shader constants a draw call sets (cb0 registers): the transform, the tint or the grade.</summary>
        public List<float[]> Constants(DrawCall d, Shader shader)
        {
            if (shader.Name == "vs_main")
            {
                float sx = d.Width / (float)TargetSize, tx = (d.X + d.Width / 2f) / (TargetSize / 2f) - 1;
                float sy = -d.Height / (float)TargetSize, ty = 1 - (d.Y + d.Height / 2f) / (TargetSize / 2f);
                return new List<float[]> { new[] { sx, 0, 0, tx }, new[] { 0, sy, 0, ty }, new[] { 0, 0, 0.1f, d.Depth }, new[] { 0f, 0, 0, 1 } };
            }
            if (shader.Name == "vs_fullscreen" || shader.Name == "ps_sky")
            {
                return new List<float[]>();
            }
            return new List<float[]> { new[] { (d.Color >> 16 & 255) / 255f, (d.Color >> 8 & 255) / 255f, (d.Color & 255) / 255f, 1f } };
        }

        /// <summary>
        /// Runs a shader's instructions before the given assembly line (all of them for -1) with the inputs v0, v1
        /// and returns its registers; "changed" names the register the last executed instruction wrote.
        /// </summary>
        public Dictionary<string, float[]> Run(Shader shader, DrawCall d, float[] v0, float[] v1, int beforeLine, RenderedFrame frame, out string changed)
        {
            Dictionary<string, float[]> regs = new Dictionary<string, float[]> { { "v0", v0 }, { "v1", v1 } };
            List<float[]> constants = Constants(d, shader);
            changed = null;
            foreach (int line in shader.Instructions.Where(i => beforeLine < 0 || i < beforeLine))
            {
                string text = shader.Asm[line];
                int space = text.IndexOf(' ');
                string op = space < 0 ? text : text.Substring(0, space);
                if (op == "ret")
                {
                    break;
                }
                string[] args = SplitOperands(text.Substring(space + 1));
                Func<int, float[]> src = i => Operand(args[i], regs, constants);
                float[] result;
                switch (op)
                {
                    case "mov": result = src(1); break;
                    case "add": result = Zip(src(1), src(2), (a, b) => a + b); break;
                    case "mul": result = Zip(src(1), src(2), (a, b) => a * b); break;
                    case "mad": result = Zip(Zip(src(1), src(2), (a, b) => a * b), src(3), (a, b) => a + b); break;
                    case "dp4": float dot = Zip(src(1), src(2), (a, b) => a * b).Sum(); result = new[] { dot, dot, dot, dot }; break;
                    case "sample":
                        float[] uv = src(1);
                        string name = d.Textures[int.Parse(args[2].Substring(1).Split('.')[0])];
                        Texture t = GetTexture(name);
                        result = t.IsTarget ? frame.Target(name)[Math.Min((int)(uv[1] * TargetSize), TargetSize - 1) * TargetSize + Math.Min((int)(uv[0] * TargetSize), TargetSize - 1)] : Sample(t, uv[0], uv[1]);
                        break;
                    default: throw new InvalidOperationException("unknown instruction " + op);
                }
                string[] dest = args[0].Split('.');
                float[] target;
                if (!regs.TryGetValue(dest[0], out target))
                {
                    target = new float[4];
                }
                target = (float[])target.Clone();
                foreach (char c in dest.Length > 1 ? dest[1] : "xyzw")
                {
                    target["xyzw".IndexOf(c)] = result["xyzw".IndexOf(c)];
                }
                regs[dest[0]] = target;
                changed = args[0];
            }
            return regs;
        }

        private static float[] Zip(float[] a, float[] b, Func<float, float, float> f)
        {
            return a.Zip(b, f).ToArray();
        }

        private static string[] SplitOperands(string text)
        {
            List<string> parts = new List<string>();
            int depth = 0, start = 0;
            for (int i = 0; i <= text.Length; i++)
            {
                if (i == text.Length || text[i] == ',' && depth == 0)
                {
                    parts.Add(text.Substring(start, i - start).Trim());
                    start = i + 1;
                }
                else if (text[i] == '(')
                {
                    depth++;
                }
                else if (text[i] == ')')
                {
                    depth--;
                }
            }
            return parts.ToArray();
        }

        /// <summary>A source operand: a literal l(a, b, c, d), cb0[i] or a register, with its swizzle.</summary>
        private static float[] Operand(string text, Dictionary<string, float[]> regs, List<float[]> constants)
        {
            if (text.StartsWith("l("))
            {
                return SplitOperands(text.Substring(2, text.Length - 3)).Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
            }
            string[] parts = text.Split('.');
            float[] value;
            if (parts[0].StartsWith("cb0["))
            {
                value = constants[int.Parse(parts[0].Substring(4, parts[0].Length - 5))];
            }
            else if (!regs.TryGetValue(parts[0], out value))
            {
                value = new float[4];
            }
            string swizzle = parts.Length > 1 ? parts[1] : "xyzw";
            return Enumerable.Range(0, 4).Select(i => value["xyzw".IndexOf(swizzle[Math.Min(i, swizzle.Length - 1)])]).ToArray();
        }

        /// <summary>The pixel shader inputs of a pixel in a draw call's rectangle: the position and the uv.</summary>
        public static float[][] PixelInputs(DrawCall d, int x, int y)
        {
            return new[] { new[] { d.X + x + 0.5f, d.Y + y + 0.5f, d.Depth, 1f }, new[] { (x + 0.5f) / d.Width, (y + 0.5f) / d.Height, 0f, 0f } };
        }

        /// <summary>
        /// Renders the frame's draw calls up to the breakpoint: each covers its rectangle, passes where its depth
        /// is nearer than the depth target's, and writes its pixel shader's output. The HUD switches and the
        /// frame-capture "clear in red" option change what is drawn.
        /// </summary>
        public RenderedFrame Render()
        {
            return Render(BreakPoint < 1 ? DrawCalls.Count : BreakPoint);
        }

        /// <summary>Renders the draw calls up to the given one (0: none, only the clears).</summary>
        public RenderedFrame Render(int lastDraw)
        {
            RenderedFrame frame = new RenderedFrame();
            float[] clear = FrameCaptureOptions["ClearInRed"] ? new[] { 1f, 0, 0, 1 } : new[] { 0.1f, 0.1f, 0.15f, 1 };
            foreach (DrawCall d in DrawCalls.Where(d => d.RenderTarget != null))
            {
                frame.Targets[d.RenderTarget] = Enumerable.Range(0, TargetSize * TargetSize).Select(i => (float[])clear.Clone()).ToArray();
            }
            foreach (DrawCall d in DrawCalls.Where(d => d.DepthTarget != null))
            {
                frame.Targets[d.DepthTarget] = Enumerable.Range(0, TargetSize * TargetSize).Select(i => new[] { 1f, 1f, 1f, 1f }).ToArray();
            }
            foreach (DrawCall d in DrawCalls.Take(lastDraw))
            {
                if (HudSwitches["forceclear"] && d.Index == BreakPoint && d.RenderTarget != null)
                {
                    frame.Targets[d.RenderTarget] = Enumerable.Range(0, TargetSize * TargetSize).Select(i => new[] { 0f, 0, 0, 1 }).ToArray();
                }
                int drawn = 0;
                for (int y = 0; y < d.Height; y++)
                {
                    for (int x = 0; x < d.Width; x++)
                    {
                        int at = (d.Y + y) * TargetSize + d.X + x;
                        if (d.DepthTarget != null)
                        {
                            float[] depth = frame.Targets[d.DepthTarget][at];
                            if (d.Depth >= depth[0])
                            {
                                continue;
                            }
                            frame.Targets[d.DepthTarget][at] = new[] { d.Depth, d.Depth, d.Depth, 1f };
                        }
                        drawn++;
                        if (d.RenderTarget != null && d.PixelShader != null)
                        {
                            float[][] inputs = PixelInputs(d, x, y);
                            string changed;
                            frame.Targets[d.RenderTarget][at] = Run(GetShader(d.PixelShader), d, inputs[0], inputs[1], -1, frame, out changed)["o0"];
                        }
                    }
                }
                frame.PixelsDrawn[d.Index] = drawn;
                if (HudSwitches["wireframeoverlay"] && d.Index == BreakPoint && d.RenderTarget != null)
                {
                    for (int i = 0; i < Math.Max(d.Width, d.Height); i++)
                    {
                        foreach (int at in new[] { d.Y * TargetSize + d.X + Math.Min(i, d.Width - 1), (d.Y + d.Height - 1) * TargetSize + d.X + Math.Min(i, d.Width - 1),
                                                   (d.Y + Math.Min(i, d.Height - 1)) * TargetSize + d.X, (d.Y + Math.Min(i, d.Height - 1)) * TargetSize + d.X + d.Width - 1 })
                        {
                            frame.Targets[d.RenderTarget][at] = new[] { 1f, 0, 1, 1 };
                        }
                    }
                }
            }
            return frame;
        }
    }
}
