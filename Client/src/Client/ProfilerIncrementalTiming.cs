/*
 * Holds a CPU and a GPU timing count, folds another timing into them, and formats both as text
 * with GPU first.
 */
using System;

namespace Client
{
    /// <summary>
    /// Class to communicate incremental profile information
    /// </summary>
    public class ProfilerIncrementalTiming
    {
        ulong m_cpuTiming;
        ulong m_gpuTiming;

        public ulong CpuTiming { get => m_cpuTiming; set => m_cpuTiming = value; }
        public ulong GpuTiming { get => m_gpuTiming; set => m_gpuTiming = value; }

        /// <summary>
        /// Adds the other timing, then halves with integer division, so repeated calls weight
        /// recent samples more: 10 merged with 20 gives 15, then merged with 30 gives 22.
        /// </summary>
        public void Average(ref ProfilerIncrementalTiming otherTiming)
        {
            this.CpuTiming += otherTiming.CpuTiming;
            this.GpuTiming += otherTiming.GpuTiming;

            this.CpuTiming /= 2;
            this.GpuTiming /= 2;
        }

        public override string ToString()
        {
            return String.Format("GPU = {0}, CPU = {1}", GpuTiming, CpuTiming);
        }
    }
}
