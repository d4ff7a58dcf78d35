// Stand-in for the command-line shader compiler that the client's shader analyzer runs (the real one
// compiles for real GPUs and is served by no registry). It checks the source, finds the entry point, turns
// each statement of it into one IL instruction, turns those into ISA for three made-up devices, and works
// out each device's statistics from them.
//   Usage: ShaderCompiler.exe -s <HLSL|D3D ASM|GLSL> -t <target> [-e <entry point>] [-Od] [-Zi]
//                             -o <output prefix> <source file>
//   -Od: no scheduling, each ISA instruction is followed by s_nop.  -Zi: each IL instruction is preceded by
//   its source line.
//   Writes <prefix>_<device>.il and <prefix>_<device>.isa for each device, and <prefix>.csv with one row of
//   statistics per device. Errors go to stderr as "<source>(<line>): error <code>: <text>", exit code 1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace StandIn.ShaderCompiler
{
    public static class Program
    {
        private const string StatisticsHeader = "Device,Family,Wavefront Size,Available SGPRs,Used SGPRs,Available VGPRs,Used VGPRs,"
            + "Available LDS,Used LDS,Scratch Memory,NumAluInst,NumControlFlowInst,NumTfetchInst,ISA Size";

        /// <summary>
        /// The made-up devices: the IP v5 family has no fused multiply-add, so its ISA differs.
        /// </summary>
        private static readonly Device[] Devices =
        {
            new Device("StandIn-A", "IP v7", 104, 256, 65536),
            new Device("StandIn-B", "IP v6", 104, 256, 32768),
            new Device("StandIn-C", "IP v5", 102, 256, 32768)
        };

        public static int Main(string[] args)
        {
            string format = "HLSL";
            string target = "ps_5_0";
            string entryPoint = string.Empty;
            string outputPrefix = null;
            string sourceFile = null;
            bool noScheduling = false;
            bool debugInfo = false;

            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "-s": format = (++i < args.Length) ? args[i] : format; break;
                    case "-t": target = (++i < args.Length) ? args[i] : target; break;
                    case "-e": entryPoint = (++i < args.Length) ? args[i] : entryPoint; break;
                    case "-o": outputPrefix = (++i < args.Length) ? args[i] : null; break;
                    case "-Od": noScheduling = true; break;
                    case "-Zi": debugInfo = true; break;
                    default: sourceFile = args[i]; break;
                }
            }

            if (outputPrefix == null || sourceFile == null)
            {
                Console.Error.WriteLine("Usage: ShaderCompiler.exe -s <HLSL|D3D ASM|GLSL> -t <target> [-e <entry point>] [-Od] [-Zi] -o <output prefix> <source file>");
                return 2;
            }

            string source;
            try
            {
                source = File.ReadAllText(sourceFile);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("{0}: error X1507: failed to open the source file: {1}", sourceFile, e.Message);
                return 1;
            }

            Shader shader = new Shader(format, target, entryPoint);
            string error = shader.Compile(source);
            if (error != null)
            {
                Console.Error.WriteLine(sourceFile + error);
                return 1;
            }

            StringBuilder statistics = new StringBuilder(StatisticsHeader + Environment.NewLine);
            foreach (Device device in Devices)
            {
                File.WriteAllText(outputPrefix + "_" + device.Name + ".il", shader.GetIL(device, debugInfo));
                int isaSize;
                File.WriteAllText(outputPrefix + "_" + device.Name + ".isa", shader.GetISA(device, noScheduling, out isaSize));
                statistics.AppendLine(shader.GetStatistics(device, isaSize));
                Console.WriteLine("{0} ({1}): {2} instructions, {3} bytes of ISA", device.Name, device.Family, shader.Instructions.Count, isaSize);
            }
            File.WriteAllText(outputPrefix + ".csv", statistics.ToString());
            return 0;
        }
    }

    public class Device
    {
        public Device(string name, string family, int sgprs, int vgprs, int lds)
        {
            Name = name;
            Family = family;
            Sgprs = sgprs;
            Vgprs = vgprs;
            Lds = lds;
        }

        public string Name { get; private set; }
        public string Family { get; private set; }
        public int Sgprs { get; private set; }
        public int Vgprs { get; private set; }
        public int Lds { get; private set; }
        public int WavefrontSize { get { return 64; } }
    }

    public enum InstructionKind
    {
        Alu,
        ControlFlow,
        Fetch
    }

    public class Instruction
    {
        public InstructionKind Kind;
        public string Opcode;
        public int Line;
        public string Text;
    }

    /// <summary>
    /// The shader as the stand-in understands it: its instructions and what they use.
    /// </summary>
    public class Shader
    {
        private static readonly Regex Declaration = new Regex(@"\b(?:float|half|int|uint|bool|min16float)([1-4])?(?:x([1-4]))?\s+(\w+)\s*(?:\[(\d+)\])?");
        private static readonly Regex ResourceDeclaration = new Regex(@"\b(?:Texture\w*|RWTexture\w*|SamplerState|sampler\w*|cbuffer|uniform|Buffer|RWBuffer|StructuredBuffer)\b");
        private static readonly Regex SharedDeclaration = new Regex(@"\b(?:groupshared|shared)\s+\w+?([1-4])?\s+\w+\s*\[(\d+)\]");

        private string format;
        private string target;
        private string entryPoint;

        public Shader(string format, string target, string entryPoint)
        {
            this.format = format;
            this.target = target;
            this.entryPoint = entryPoint;
            Instructions = new List<Instruction>();
        }

        public List<Instruction> Instructions { get; private set; }
        public int UsedVgprs { get; private set; }
        public int UsedSgprs { get; private set; }
        public int UsedLds { get; private set; }

        /// <summary>
        /// Returns null, or the error as "(line): error code: text".
        /// </summary>
        public string Compile(string source)
        {
            if (format == "D3D ASM")
            {
                return CompileAssembly(source);
            }

            string code = RemoveComments(source);
            string error = CheckBrackets(code);
            if (error != null)
            {
                return error;
            }

            string name = (entryPoint.Length > 0) ? entryPoint : "main";
            Match function = new Regex(@"\b\w+\s+" + Regex.Escape(name) + @"\s*\(").Match(code);
            if (!function.Success)
            {
                return string.Format("(1): error X3501: '{0}': entrypoint not found", name);
            }

            int close = FindClosing(code, function.Index + function.Length - 1);
            int open = code.IndexOf('{', close);
            if (open < 0)
            {
                return string.Format("({0}): error X3000: '{1}' has no body", LineOf(code, function.Index), name);
            }
            int end = FindClosing(code, open);

            // Parameters and locals take vector registers; resources, scalar registers; shared arrays, LDS.
            UsedVgprs = 4 + CountComponents(code.Substring(function.Index, open - function.Index)) + CountComponents(code.Substring(open, end - open));
            UsedSgprs = 16 + 4 * ResourceDeclaration.Matches(code).Count;
            foreach (Match shared in SharedDeclaration.Matches(code))
            {
                int components = shared.Groups[1].Success ? int.Parse(shared.Groups[1].Value) : 1;
                UsedLds += 4 * components * int.Parse(shared.Groups[2].Value);
            }

            int start = open + 1;
            for (int i = open + 1; i < end; i++)
            {
                if (code[i] == ';' || code[i] == '{' || code[i] == '}')
                {
                    AddStatement(code, start, i);
                    start = i + 1;
                }
            }
            AddStatement(code, start, end);
            return null;
        }

        private string CompileAssembly(string source)
        {
            string[] lines = source.Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i].Trim();
                if (line.Length == 0 || line.StartsWith("//") || line.StartsWith(";") || Regex.IsMatch(line, @"^\w+_\d+_\d+$"))
                {
                    continue;
                }

                string opcode = line.Split(' ', '\t')[0];
                if (opcode.StartsWith("dcl_temps"))
                {
                    UsedVgprs += 4 * int.Parse(line.Substring(9).Trim());
                }
                else if (opcode.StartsWith("dcl_resource") || opcode.StartsWith("dcl_sampler") || opcode.StartsWith("dcl_constantbuffer"))
                {
                    UsedSgprs += 4;
                }
                else if (opcode.StartsWith("dcl_tgsm"))
                {
                    // The last comma-separated number is taken as a byte count. That holds for
                    // dcl_tgsm_raw, but for dcl_tgsm_structured it is the element count, and the
                    // size in bytes is the stride times that count.
                    UsedLds += int.Parse(line.Substring(line.LastIndexOf(',') + 1).Trim());
                }
                else if (!opcode.StartsWith("dcl_"))
                {
                    Instructions.Add(new Instruction { Kind = Classify(opcode), Opcode = opcode, Line = i + 1, Text = line });
                }
            }

            if (Instructions.Count == 0)
            {
                return "(1): error X2000: the assembly holds no instructions";
            }
            UsedVgprs = Math.Max(4, UsedVgprs);
            UsedSgprs += 16;
            return null;
        }

        public string GetIL(Device device, bool debugInfo)
        {
            StringBuilder il = new StringBuilder();
            il.AppendLine("; IL for " + device.Name + ", entry point " + ((entryPoint.Length > 0) ? entryPoint : "main"));
            il.AppendLine("il_" + target);
            il.AppendLine("dcl_temps " + (UsedVgprs + 3) / 4);
            for (int i = 0; i < Instructions.Count; i++)
            {
                if (debugInfo)
                {
                    il.AppendLine(string.Format("; line {0}: {1}", Instructions[i].Line, Instructions[i].Text));
                }
                il.AppendLine((Instructions[i].Kind == InstructionKind.ControlFlow) ? Instructions[i].Opcode : string.Format("{0} r{1}", Instructions[i].Opcode, i % Math.Max(1, UsedVgprs / 4)));
            }
            il.AppendLine("end");
            return il.ToString();
        }

        public string GetISA(Device device, bool noScheduling, out int size)
        {
            StringBuilder isa = new StringBuilder();
            size = 0;
            isa.AppendLine("; ISA for " + device.Name + " (" + device.Family + ")");
            foreach (Instruction instruction in Instructions)
            {
                List<string> lines = new List<string>();
                if (instruction.Kind == InstructionKind.Fetch)
                {
                    lines.Add("image_sample v[0:3], v[4:5], s[0:7], s[8:11]");
                    lines.Add("s_waitcnt vmcnt(0)");
                }
                else if (instruction.Kind == InstructionKind.ControlFlow)
                {
                    lines.Add(instruction.Opcode == "ret" ? "s_endpgm" : "s_cbranch_execz label_" + instruction.Line);
                }
                else if (instruction.Opcode == "mad" && device.Family == "IP v5")
                {
                    lines.Add("v_mul_f32 v0, v1, v2");
                    lines.Add("v_add_f32 v0, v0, v3");
                }
                else
                {
                    lines.Add("v_" + instruction.Opcode + "_f32 v0, v1, v2");
                }

                if (noScheduling)
                {
                    lines.Add("s_nop 0");
                }
                foreach (string line in lines)
                {
                    isa.AppendLine("  " + line);
                    size += (line.StartsWith("s_") ? 4 : 8);
                }
            }
            return isa.ToString();
        }

        /// <summary>
        /// One row of the statistics file; vector registers beyond the device's spill to scratch
        /// memory, 4 bytes per lane.
        /// </summary>
        public string GetStatistics(Device device, int isaSize)
        {
            int vgprs = Math.Min(UsedVgprs, device.Vgprs);
            int scratch = (UsedVgprs - vgprs) * 4 * device.WavefrontSize;
            return string.Join(",", new object[]
            {
                device.Name, device.Family, device.WavefrontSize, device.Sgprs, Math.Min(UsedSgprs, device.Sgprs), device.Vgprs, vgprs,
                device.Lds, UsedLds, scratch, Count(InstructionKind.Alu), Count(InstructionKind.ControlFlow), Count(InstructionKind.Fetch), isaSize
            });
        }

        private int Count(InstructionKind kind)
        {
            return Instructions.FindAll(instruction => instruction.Kind == kind).Count;
        }

        private void AddStatement(string code, int start, int end)
        {
            string text = code.Substring(start, end - start).Trim();
            if (text.Length == 0)
            {
                return;
            }

            string opcode;
            string word = Regex.Match(text, @"^\w+").Value;
            if (word == "return" && text.Length > word.Length)
            {
                // The value is worked out first, then returned.
                AddStatement(code, start + code.Substring(start).IndexOf(word) + word.Length, end);
                opcode = "ret";
            }
            else if (word == "if" || word == "else" || word == "for" || word == "while" || word == "switch" || word == "break" || word == "continue" || word == "discard" || word == "return")
            {
                opcode = (word == "return") ? "ret" : word;
            }
            else if (Regex.IsMatch(text, @"\.Sample\w*\s*\(|\.Load\s*\(|\btexture\w*\s*\(|\btex2D\w*\s*\("))
            {
                opcode = "sample";
            }
            else if (text.Contains("*") && text.Contains("+"))
            {
                opcode = "mad";
            }
            else if (text.Contains("*"))
            {
                opcode = "mul";
            }
            else if (text.Contains("+") || text.Contains("-"))
            {
                opcode = "add";
            }
            else if (text.Contains("/"))
            {
                opcode = "rcp";
            }
            else
            {
                opcode = "mov";
            }
            Instructions.Add(new Instruction { Kind = Classify(opcode), Opcode = opcode, Line = LineOf(code, start + code.Substring(start).IndexOf(text[0])), Text = text });
        }

        private static InstructionKind Classify(string opcode)
        {
            if (opcode.StartsWith("sample") || opcode == "ld")
            {
                return InstructionKind.Fetch;
            }
            if (Regex.IsMatch(opcode, @"^(if|else|endif|for|while|loop|endloop|switch|break|continue|discard|ret)"))
            {
                return InstructionKind.ControlFlow;
            }
            return InstructionKind.Alu;
        }

        private static int CountComponents(string code)
        {
            int components = 0;
            foreach (Match declaration in Declaration.Matches(code))
            {
                int rows = declaration.Groups[1].Success ? int.Parse(declaration.Groups[1].Value) : 1;
                int columns = declaration.Groups[2].Success ? int.Parse(declaration.Groups[2].Value) : 1;
                int elements = declaration.Groups[4].Success ? int.Parse(declaration.Groups[4].Value) : 1;
                components += rows * columns * elements;
            }
            return components;
        }

        /// <summary>
        /// Comments become spaces, so positions and line numbers stay as they are.
        /// </summary>
        private static string RemoveComments(string source)
        {
            return Regex.Replace(source, @"//[^\n]*|/\*.*?\*/", comment => Regex.Replace(comment.Value, @"[^\n]", " "), RegexOptions.Singleline);
        }

        private static string CheckBrackets(string code)
        {
            Stack<int> open = new Stack<int>();
            for (int i = 0; i < code.Length; i++)
            {
                int kind = "({[".IndexOf(code[i]);
                int closing = ")}]".IndexOf(code[i]);
                if (kind >= 0)
                {
                    open.Push(i);
                }
                else if (closing >= 0)
                {
                    if (open.Count == 0 || "({[".IndexOf(code[open.Peek()]) != closing)
                    {
                        return string.Format("({0}): error X3000: syntax error: unexpected '{1}'", LineOf(code, i), code[i]);
                    }
                    open.Pop();
                }
            }

            if (open.Count > 0)
            {
                return string.Format("({0}): error X3000: syntax error: '{1}' is never closed (unbalanced brackets)", LineOf(code, open.Peek()), code[open.Peek()]);
            }
            return null;
        }

        /// <summary>
        /// The position of the bracket that closes the one at start; the brackets are balanced.
        /// </summary>
        private static int FindClosing(string code, int start)
        {
            int depth = 0;
            for (int i = start; i < code.Length; i++)
            {
                if ("({[".IndexOf(code[i]) >= 0)
                {
                    depth++;
                }
                else if (")}]".IndexOf(code[i]) >= 0 && --depth == 0)
                {
                    return i;
                }
            }
            return code.Length - 1;
        }

        private static int LineOf(string code, int position)
        {
            int line = 1;
            for (int i = 0; i < position && i < code.Length; i++)
            {
                if (code[i] == '\n')
                {
                    line++;
                }
            }
            return line;
        }
    }
}
