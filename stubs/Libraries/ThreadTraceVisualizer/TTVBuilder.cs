// Stand-in for the thread-trace visualizer library (namespace LANLETRAThreadTraceVisualizer), with
// which the client's ThreadVisualizationWindow shows a GPU thread trace. The library is not served
// anywhere, so this one reads a small layout of its own, which the stand-in server writes for
// TT/ThreadTrace.pef:
//
//   All numbers are little-endian, as BinaryWriter writes them; times are in nanoseconds.
//   Header:          4 bytes  ASCII "TTV1"
//                    int32    instance type: 0 = SI, 1 = EG
//                    int32    wave count
//   Each wave:       int32    wave id
//                    int32    shader engine
//                    int32    shader array   (0 on EG)
//                    int32    compute unit   (0 on EG)
//                    int32    SIMD
//                    int32    wave slot      (0 on EG)
//                    uint64   start
//                    uint64   end
//                    int32    instruction count
//   Each instruction: uint64  start
//                    uint64   end
//                    int32    kind: 0 = vector ALU, 1 = scalar ALU, 2 = memory, 3 = other
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace LANLETRAThreadTraceVisualizer
{
    /// <summary>
    /// Reads a thread trace and makes its visualizer and the display options that fit it.
    /// </summary>
    public class TTVBuilder
    {
        private readonly TTVInstanceType instanceType;

        /// <summary>
        /// Visualizer is null when the data is not a trace in the layout above. The second argument
        /// (the caller passes 3) chooses nothing in this stand-in.
        /// </summary>
        public TTVBuilder(byte[] traceData, int options)
        {
            List<TTVWave> waves;
            if (Read(traceData, out instanceType, out waves))
            {
                Visualizer = new ThreadTraceVisualizer(instanceType, waves);
            }
        }

        public ThreadTraceVisualizer Visualizer { get; private set; }

        /// <summary>
        /// New options of the trace's hardware family for the timeline, with every level shown.
        /// </summary>
        public TTVDisplayOptions GetNewDisplayOptions(TTVDisplayOptions.TimelineID id)
        {
            if (instanceType == TTVInstanceType.SI)
            {
                return new TTVDisplayOptionsSI { ShowShaderEngine = true, ShowShaderArray = true, ShowComputeUnit = true, ShowSimd = true, ShowWaveSlot = true };
            }
            return new TTVDisplayOptionsEG { ShowShaderEngine = true, ShowSimd = true, ShowUtilization = true };
        }

        /// <summary>
        /// A copy of the options.
        /// </summary>
        public TTVDisplayOptions GetNewDisplayOptions(TTVDisplayOptions options)
        {
            return options.Copy();
        }

        private static bool Read(byte[] traceData, out TTVInstanceType instanceType, out List<TTVWave> waves)
        {
            instanceType = TTVInstanceType.SI;
            waves = new List<TTVWave>();
            try
            {
                using (BinaryReader reader = new BinaryReader(new MemoryStream(traceData)))
                {
                    if (Encoding.ASCII.GetString(reader.ReadBytes(4)) != "TTV1")
                    {
                        return false;
                    }
                    int type = reader.ReadInt32();
                    if (type != (int)TTVInstanceType.SI && type != (int)TTVInstanceType.EG)
                    {
                        return false;
                    }
                    instanceType = (TTVInstanceType)type;

                    int waveCount = reader.ReadInt32();
                    for (int i = 0; i < waveCount; i++)
                    {
                        TTVWave wave = new TTVWave();
                        wave.Id = reader.ReadInt32();
                        wave.ShaderEngine = reader.ReadInt32();
                        wave.ShaderArray = reader.ReadInt32();
                        wave.ComputeUnit = reader.ReadInt32();
                        wave.Simd = reader.ReadInt32();
                        wave.WaveSlot = reader.ReadInt32();
                        wave.Start = reader.ReadUInt64();
                        wave.End = reader.ReadUInt64();
                        int instructionCount = reader.ReadInt32();
                        for (int j = 0; j < instructionCount; j++)
                        {
                            TTVInstruction instruction = new TTVInstruction();
                            instruction.Start = reader.ReadUInt64();
                            instruction.End = reader.ReadUInt64();
                            instruction.Kind = (TTVInstructionKind)reader.ReadInt32();
                            instruction.Wave = wave;
                            wave.Instructions.Add(instruction);
                        }
                        wave.Instructions.Sort((a, b) => a.Start.CompareTo(b.Start));
                        waves.Add(wave);
                    }
                }
            }
            catch (EndOfStreamException)
            {
                return false;
            }
            return true;
        }
    }

    internal enum TTVInstructionKind
    {
        VectorALU = 0,
        ScalarALU = 1,
        Memory = 2,
        Other = 3
    }

    /// <summary>
    /// One wave of the trace: where it ran, when, and its instructions in start order.
    /// </summary>
    internal class TTVWave
    {
        public int Id;
        public int ShaderEngine;
        public int ShaderArray;
        public int ComputeUnit;
        public int Simd;
        public int WaveSlot;
        public ulong Start;
        public ulong End;
        public List<TTVInstruction> Instructions = new List<TTVInstruction>();
    }

    internal class TTVInstruction
    {
        public ulong Start;
        public ulong End;
        public TTVInstructionKind Kind;
        public TTVWave Wave;
    }
}
