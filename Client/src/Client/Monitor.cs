/*
 * Profiles the running application to judge whether it is CPU or GPU bound and puts the figures in
 * a MonitorResult. Full takes three FrameProfiler captures, the last one with draw calls filtered
 * out through DrawCallEnable, and then turns draws back on. It parses each capture's XML into
 * counter dictionaries and compares frame rates and CPU times between the runs with and without
 * draws. A failed capture makes Full return false, while missing counters only add notes to the
 * result text.
 */
using System;
using System.Text;
using System.Runtime;

namespace Client
{
	[Serializable]
	public class MonitorResult
	{
		public string	analysis = string.Empty;
		public int	cpuPct;
		public int gpuPct;
		public int gpuBusyPct;
		public string gpuBusyString;
		public int inDrawsPct;
		public string	result = string.Empty;
		public string	incrementalResult = string.Empty;
		public string	cpuString = string.Empty;
		public string	gpuString = string.Empty;
		public string	inDrawsString = string.Empty;
	};

	public class Monitor
	{
		/// <summary>
		/// The profiler flag is a filter, so enabling draws passes false and disabling them passes
		/// true.
		/// </summary>
		public static bool DrawCallEnable(ServerComms serverComms, bool enable, out string errorMessage)
		{
			string response;

			if (!FrameProfiler.Instance.ProfilerDrawFilter(!enable, out response, out errorMessage))
			{
				return false;
			}

			return true;
		}

		public static bool Full(ServerComms serverComms, out string errorMessage, out MonitorResult mr)
		{
			mr = new MonitorResult();

			string fullDraws = string.Empty;
			string fullNoDraws = string.Empty;
			string fullDrawsSecond = string.Empty;
			errorMessage = string.Empty;

			// initially turn draws on

			DrawCallEnable(serverComms, true, out errorMessage);

			if (!FrameProfiler.Instance.ProfilerMonitor(1000, true, out fullDraws, out errorMessage))
			{
				return false;
			}

			//now turn draws off
			if (!FrameProfiler.Instance.ProfilerMonitor(1000, false, out fullNoDraws, out errorMessage))
			{
				return false;
			}

			// From here draws are suppressed, so fullDrawsSecond is the draw-free capture that the
			// timing section compares against.
			DrawCallEnable(serverComms, false, out errorMessage);

			if (!FrameProfiler.Instance.ProfilerMonitor(1000, true, out fullDrawsSecond, out errorMessage))
			{
				return false;
			}

			//turn draws back on.

			DrawCallEnable(serverComms, true, out errorMessage);

			//process the xml return.
			StringBuilder counterFormatString = new StringBuilder();

			XMLAutoParse draws = new XMLAutoParse();
			draws.MakeUlong = true;
			draws.Convert(fullDraws);

			XMLAutoParse noDraws = new XMLAutoParse();
			noDraws.MakeUlong = true;
			noDraws.Convert(fullNoDraws);

			XMLAutoParse drawsSecond = new XMLAutoParse();
			drawsSecond.MakeUlong = true;
			drawsSecond.Convert(fullDrawsSecond);

			float gpuBusy = 0.0f;
			bool bFoundGPUBusy = false;

			// process GPU Busy
			if (noDraws.ValuesFloat.TryGetValue("AveGPUBusy", out gpuBusy))
			{
				bFoundGPUBusy = true;
				mr.gpuBusyPct = (int)gpuBusy;
				// The cast truncates while the format rounds: 72.6 gives 72 and "73 %".
				mr.gpuBusyString = string.Format("{0:0.} %", gpuBusy);
			}
			else
			{
				bFoundGPUBusy = false;
				mr.gpuBusyString = string.Format("NA");
				counterFormatString.AppendLine("GPUBusy not available.");
			}

			//process Draws
			try
			{
				// Gives, for example, "Draw calls = 1200 [variable]" when the minimum or maximum
				// differs from the average. A missing counter throws into the catch below.
				counterFormatString.AppendFormat("Draw calls = {0}", draws.ValuesUlong["AvgDraws"]);
				if (draws.ValuesUlong["AvgDraws"] != draws.ValuesUlong["MinDraws"] ||
					draws.ValuesUlong["AvgDraws"] != draws.ValuesUlong["MaxDraws"])
				{
					counterFormatString.Append(" [variable]");
				}
				counterFormatString.AppendLine();
			}
			catch
			{
				counterFormatString.AppendLine("Draw call information not available.");
			}

			//process Timing

			try
			{
				mr.incrementalResult = fullDraws;

				float drawFPS = draws.ValuesFloat["Fps"];
				float noDrawFPS = drawsSecond.ValuesFloat["Fps"];
				// CPU time spent on draws, clamped at zero: averages of 10 and 4 give 6, and with
				// a total of 10 the in-draw share is 60 %.
				float drawTime = draws.ValuesFloat["AvgCPUTime"] - drawsSecond.ValuesFloat["AvgCPUTime"];

				if (drawTime < 0) drawTime = 0;

				float totalTime = draws.ValuesFloat["AvgCPUTime"];
					
				// If the run without draws is more than 5 % faster, the application counts as GPU
				// bound. For example, 50 fps with draws and 60 without give cpuPct 83, CPU 16.67
				// ms and GPU 20 ms.
				if (noDrawFPS > drawFPS * 1.05)
				{
				
					mr.gpuPct = 100;
					mr.cpuPct = (int)((drawFPS / noDrawFPS) * 100);

					mr.cpuString = string.Format("{0:0.##} ms  ({1:0.##} fps)", (1000 / noDrawFPS), noDrawFPS);
					mr.gpuString = string.Format("{0:0.##} ms  ({1:0.##} fps)", (1000 / drawFPS), drawFPS);

					if (bFoundGPUBusy && gpuBusy < 70)
						mr.analysis = "Application is bound by draw operations, but the GPU is not fully utilized.";
					else
						mr.analysis = "Application is GPU bound.";
				}
				else
				{

					mr.cpuPct = 100;
					mr.gpuPct = (int)gpuBusy;

					mr.cpuString = string.Format("{0:0.##} ms  ({1:0.##} fps)", (1000 / noDrawFPS), noDrawFPS);

					//check our guess on GPU time
					if (bFoundGPUBusy)
					{
						// Estimates GPU time from the busy share of the draw-free frame: 50 fps at
						// 60 % busy gives 20 * 0.6 = 12 ms, about 83.33 fps.
						float gputime = 1000 / noDrawFPS * (gpuBusy/100);
						mr.gpuString = string.Format("{0:0.##} ms  ({1:0.##} fps)", gputime, 1000 / gputime);
					}
					else
						mr.gpuString = string.Format("NA");

					mr.analysis = "Application is CPU bound.";
				}

				float drawTimePercent = (drawTime / totalTime) * 100;
				mr.inDrawsPct = (int)drawTimePercent;
				mr.inDrawsString = string.Format("{0:0.} %", drawTimePercent);


			}
			catch
			{
				counterFormatString.AppendLine("CPU Timing information not available.");
			}

			mr.result = counterFormatString.ToString();

			// Returns true even when counters were missing; those gaps show up only as lines in
			// mr.result.
			return true;
		}
	}
}
