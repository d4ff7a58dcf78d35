// Stand-in for the thread-trace visualizer library's display options (see TTVBuilder.cs): which
// hardware levels group the wave rows, per hardware family.
using System.Collections.Generic;

namespace LANLETRAThreadTraceVisualizer
{
    /// <summary>
    /// The hardware family a trace comes from.
    /// </summary>
    public enum TTVInstanceType
    {
        SI = 0,
        EG = 1
    }

    /// <summary>
    /// What the visualizer shows. Each Show property of a family's options turns a level of group
    /// rows on; the waves of a group are drawn under its row.
    /// </summary>
    public abstract class TTVDisplayOptions
    {
        /// <summary>
        /// The timelines options can be made for; the stand-in draws one.
        /// </summary>
        public enum TimelineID
        {
            Root = 0
        }

        /// <summary>
        /// Turns every level off, so the waves are drawn one row each with no groups.
        /// </summary>
        public abstract void Clear();

        /// <summary>
        /// The titles of the group rows the wave is drawn under, outermost first.
        /// </summary>
        internal abstract List<string> GroupPath(TTVWave wave);

        /// <summary>
        /// True when a row on top shows how many waves run at each moment.
        /// </summary>
        internal virtual bool UtilizationShown
        {
            get { return false; }
        }

        internal TTVDisplayOptions Copy()
        {
            return (TTVDisplayOptions)MemberwiseClone();
        }
    }

    public class TTVDisplayOptionsSI : TTVDisplayOptions
    {
        public bool ShowShaderEngine { get; set; }
        public bool ShowShaderArray { get; set; }
        public bool ShowComputeUnit { get; set; }
        public bool ShowSimd { get; set; }
        public bool ShowWaveSlot { get; set; }

        public override void Clear()
        {
            ShowShaderEngine = ShowShaderArray = ShowComputeUnit = ShowSimd = ShowWaveSlot = false;
        }

        internal override List<string> GroupPath(TTVWave wave)
        {
            List<string> path = new List<string>();
            if (ShowShaderEngine)
            {
                path.Add("SE " + wave.ShaderEngine);
            }
            if (ShowShaderArray)
            {
                path.Add("SA " + wave.ShaderArray);
            }
            if (ShowComputeUnit)
            {
                path.Add("CU " + wave.ComputeUnit);
            }
            if (ShowSimd)
            {
                path.Add("SIMD " + wave.Simd);
            }
            if (ShowWaveSlot)
            {
                path.Add("Slot " + wave.WaveSlot);
            }
            return path;
        }
    }

    public class TTVDisplayOptionsEG : TTVDisplayOptions
    {
        public bool ShowShaderEngine { get; set; }
        public bool ShowSimd { get; set; }
        public bool ShowUtilization { get; set; }

        public override void Clear()
        {
            ShowShaderEngine = ShowSimd = ShowUtilization = false;
        }

        internal override List<string> GroupPath(TTVWave wave)
        {
            List<string> path = new List<string>();
            if (ShowShaderEngine)
            {
                path.Add("SE " + wave.ShaderEngine);
            }
            if (ShowSimd)
            {
                path.Add("SIMD " + wave.Simd);
            }
            return path;
        }

        internal override bool UtilizationShown
        {
            get { return ShowUtilization; }
        }
    }
}
