using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Client.API.DX12;
using Client.API.Mantle;
using Xunit;
using static Client.Tests.TestHelpers;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Client.UI;
using LANLETRA.GDTControls.Timeline;
using LANLETRA.GDTControls.TraceView;
using Client.Controls;
using StandIn;
using WeifenLuo.WinFormsUI.Docking;

namespace Client.Tests
{
    /// <summary>
    /// The API and GPU trace views. The parser tests need no server; the job tests start the
    /// program and a stand-in server.
    /// </summary>
    public class TraceTests : IDisposable
    {
        private const string DX12ApiLog =
            "//==API Trace==\n//API=DX12\n//ThreadID=4660\n//CallCount=2\n" +
            "0 4660 0x000001A2B3C4D5E0 ID3D12Device_CreateCommandQueue(0x000000E5F0AFF6A0, IID_ID3D12CommandQueue, +0x000001A2B3C4D700) = S_OK 0.010000 0.025000 1\n" +
            "1 4660 0x000001A2B3C4D900 ID3D12GraphicsCommandList_DrawInstanced(3, 1, 0, 0) = void 0.027000 0.027400 3";

        private const string DX11ApiLog =
            "MainContext=0x0000000012340000\n0 ID3D11DeviceContext_IASetPrimitiveTopology(0x0000000012340000, 4)\n" +
            "0 PERF_BeginEvent(0xFFFF0000, Shadow pass) = 1\n0 ID3D11DeviceContext_Draw(0x0000000012340000, 36, 0)\n0 PERF_EndEvent() = 0";

        private const string DX11Timing = "0 10500.0 12250.0\n0 13000.0 13100.0\n0 13500.0 20750.0\n0 21000.0 21100.0";

        private const string DX12GpuTrace =
            "//==GPU Trace==\n//API=DX12\n" +
            "0x000001A2B3C4D700 0 0x000001A2B3C4D900 0 0 ID3D12GraphicsCommandList_DrawInstanced(3, 1, 0, 0) = void 0.031000 0.032500 3\n" +
            "0x000001A2B3C4E000 2 0x000001A2B3C4DB00 0 0 ID3D12GraphicsCommandList_Dispatch(8, 8, 1) = void 0.032600 0.033000 9";

        private const string MantleGpuTrace =
            "//==GPU Trace==\n" +
            "1A2B3C4D 4096 5E6F7A8B Mantle_grCmdDraw(+0x0000000023450000, 0, 3, 0, 1) = GR_SUCCESS 0.030500 0.031000 0.032000 12\n" +
            "1A2B3C4D 4096 5E6F7A8B Mantle_grCmdDispatch(1, 1, 1) = GR_SUCCESS 0.032500 0.033000 0.034000 13";

        private readonly List<string> dialogs = new List<string>();
        private MainForm mainForm;
        private StandInServer server;

        public void Dispose() => UiThread.Run(() =>
        {
            if (mainForm != null)
            {
                TraceViewManager.Instance.ClientWindowManager.CloseAllFeatureViewers();
                WithDialogs(() => ConnectionManager.Instance.Disconnect());
                mainForm.Close();
                ConnectionManager.Instance.connectionData.serverArgs = string.Empty;
            }
            server?.Stop();
            foreach (TraceDataBase data in new TraceDataBase[] { APITraceData.Instance, GPUTraceData.Instance })
            {
                data.Reset();
                data.FileDataAPI = null;
                data.DataLoadedFromFile = false;
            }
        });

        private static Dictionary<long, IList<TraceDataBase.TraceCallEntry>> Calls(TraceDataBase data, string api, string text)
        {
            data.FileDataAPI = api;
            data.DataLoadedFromFile = true;
            string error;
            Assert.True(data.ReadSaveData(text, out error), error);
            Dictionary<long, IList<TraceDataBase.TraceCallEntry>> calls;
            Assert.True(data.GetCalls(out calls, out error), error);
            return calls;
        }

        [Fact]
        public void ApiLogParsesEachApisLinesAndSavedTimingLog() => UiThread.Run(() =>
        {
            // DX12: header mode, the thread from the header, times in ms kept as ns, the sample id;
            // the dotted times read the same on a machine whose decimal separator is a comma.
            CultureInfo culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                var draw = Calls(APITraceData.Instance, "DX12", DX12ApiLog)[4660][1];
                Assert.Equal(new object[] { "ID3D12GraphicsCommandList", "DrawInstanced", "3, 1, 0, 0", 27000L, 27400L, (ulong?)3 },
                             new object[] { draw.InterfaceName, draw.Call, draw.Parameters, draw.StartTime, draw.EndTime, ((APITraceData.APICallEntry)draw).SampleId });
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }

            // DX11: a thread id on each line, the times from the timing log that a saved trace
            // keeps after //TimingInfo; a file without it is refused.
            APITraceData.Instance.FileDataAPI = "DX11";
            APITraceData.Instance.LogResponseText = DX11ApiLog;
            APITraceData.Instance.TimingLogResponseText = DX11Timing;
            var calls = Calls(APITraceData.Instance, "DX11", APITraceData.Instance.WriteSaveData())[0];
            Assert.Equal(new[] { "IASetPrimitiveTopology", "BeginEvent", "Draw", "EndEvent" }, calls.Select(c => c.Call));
            Assert.Equal(new[] { 13500L, 20750L }, new[] { calls[2].StartTime, calls[2].EndTime });
            Assert.Equal("0x0000000012340000", APITraceData.Instance.MainContext);
            string error;
            Assert.False(APITraceData.Instance.ReadSaveData(DX11ApiLog, out error));
        });

        [Fact]
        public void GpuTraceParsesEachApisLinesIntoQueues() => UiThread.Run(() =>
        {
            // A saved GPU trace starts with its section header, which linked files are split on.
            GPUTraceData.Instance.LogResponseText = DX12GpuTrace.Substring(DX12GpuTrace.IndexOf('\n') + 1);
            var queues = Calls(GPUTraceData.Instance, "DX12", GPUTraceData.Instance.WriteSaveData());
            Assert.Equal(new[] { 0x1A2B3C4D700L, 0x1A2B3C4E000L }, queues.Keys);
            var draw = (GPUCallEntryDX12)queues[0x1A2B3C4D700L][0];
            Assert.Equal(new object[] { 31000L, 32500L, 3UL, "CmdList " + Util.WritePaddedHexAddress(0x1A2B3C4D900L) },
                         new object[] { draw.startTime, draw.endTime, draw.SampleId, draw.GenerateTabTextString() });

            var mantle = (GPUCallEntryMantle)Calls(GPUTraceData.Instance, "Mantle", MantleGpuTrace)[0x1A2B3C4DL][1];
            Assert.Equal(new object[] { 32500L, 33000L, 34000L, "grCmdDispatch", 13UL },
                         new object[] { mantle.preBeginTime, mantle.startTime, mantle.endTime, mantle.Call, mantle.SampleId });

            // An API without a GPU trace is an error, not an empty trace.
            GPUTraceData.Instance.FileDataAPI = "DX11";
            string error;
            Assert.False(GPUTraceData.Instance.PopulateCallsFromText(DX12GpuTrace, out error));
            Assert.Contains("DX11", error);
        });

        [Fact]
        public void GetCallsParsesTheTextOnceAndAgainWhenItChanges() => UiThread.Run(() =>
        {
            var first = Calls(GPUTraceData.Instance, "DX12", DX12GpuTrace)[0x1A2B3C4D700L][0];
            Dictionary<long, IList<TraceDataBase.TraceCallEntry>> calls;
            string error;
            Assert.True(GPUTraceData.Instance.GetCalls(out calls, out error));
            Assert.Same(first, calls[0x1A2B3C4D700L][0]);

            GPUTraceData.Instance.LogResponseText = MantleGpuTrace;
            GPUTraceData.Instance.FileDataAPI = "Mantle";
            Assert.True(GPUTraceData.Instance.GetCalls(out calls, out error));
            Assert.Equal(new[] { 0x1A2B3C4DL }, calls.Keys);
        });

        // An end event without its begin at the root level threw, and the time line got no levels.
        [Fact]
        public void TimeLineKeepsAnEndEventWithoutItsBeginAtTheRootLevel() => UiThread.Run(() =>
        {
            Assert.True(new TimeLineControlSpace.TimeLineDatabaseDoc().InitData("Thread 0", new List<TimeLineControlSpace.CallEntry>
            {
                new TimeLineControlSpace.CallEntry(0, 1, "EndEvent()"),
                new TimeLineControlSpace.CallEntry(1, 2, "Draw")
            }));
        });

        [Fact]
        public void ApiTraceOfThePausedFrameShowsCallsTimesSearchAndTimeline() => UiThread.Run(() =>
        {
            Start("DX11");
            Open(eTraceType.API);
            TraceView traceView = Viewer<APITraceTimelineView>().GetTraceView();
            // The next pause updates the view, which play has disabled, in place (the old tab
            // stayed, and painting its grid threw InvalidCastException).
            WithDialogs(() => { TimeControlManager.Instance.Play(); TimeControlManager.Instance.Pause(); });
            Assert.Equal(new[] { "Thread 0" }, Tabs(traceView));

            // One row per call (an End closes its marker's group), with its time on the grid and
            // its item on the thread's timeline branch or on the sub-branch of its tree level.
            List<TraceItemInfo> rows = Rows(traceView, "Thread 0");
            Assert.Equal(server.Game.Calls(1).Count(c => c.Function != "EndEvent"), rows.Count);
            ApiCall last = server.Game.Calls(1).Last();
            Assert.Equal((last.End - last.Start) / 1000, double.Parse(rows.Last().Duration), 6);
            APITraceItemInfo pass = rows.OfType<APITraceItemInfo>().First(r => r.InfoType == APIInfoType.PerfMarkerEntry);
            Assert.Equal(server.Game.DrawCalls[0].PerfMarker, pass.Tree.Text);
            Assert.Equal(1, ((APITraceItemInfo)rows[rows.IndexOf(pass) + 1]).Tree.Level);
            TimelineBranch thread = traceView.Timeline.GetBranchByName("Thread 0", false);
            Assert.Equal(rows.Count, thread.TimelineItems.Count + thread.SubBranches[0].TimelineItems.Count);
            // The timeline pane fits the timeline's rows.
            Assert.Equal(traceView.Timeline.TimelineSectionTopSpace + traceView.Timeline.DrawHeight, traceView.SplitterDistance);
            Assert.False(traceView.Timeline.Controls.OfType<VScrollBar>().Single().Visible);

            // The trace view's search box and the main tool strip's, which searches every trace view.
            Assert.NotEqual(0, traceView.Panel2.Controls.OfType<ToolStrip>().Single().Items.OfType<ToolStripTextBox>().Single().Width);
            Assert.NotEqual(0, MainToolStripAndMenuItems.Instance.GetToolStrip().Items.OfType<ToolStripTextBox>().Single().Width);

            // Search selects the match, and the selected call shows on the timeline.
            TraceViewManager.Instance.SearchTraces("Present");
            Wait();
            Assert.Equal("Present", ((TraceItemInfo)traceView.SelectedAPITraceObject).Call);
            TimelineItem present = thread.TimelineItems.Last();
            Assert.True(present.DrawOutline);
            Assert.InRange(present.StartTime, traceView.Timeline.VisibleRangeStartTime, traceView.Timeline.VisibleRangeStartTime + traceView.Timeline.VisibleRange);

            // A search still waiting when its view closes does not run on the closed view's grids.
            TraceViewManager.Instance.SearchTraces("Draw");
            Viewer<APITraceTimelineView>().Close();
            Assert.Null(Record.Exception(Wait));
        });

        [Fact]
        public void GpuTraceHasABranchPerQueueLanesWithoutOverlapAndATabPerCommandList() => UiThread.Run(() =>
        {
            Start("DX12");
            Open(eTraceType.GPU);
            TraceView traceView = Viewer<GPUTraceView>().GetTraceView();
            Dictionary<long, IList<TraceDataBase.TraceCallEntry>> calls;
            string error;
            Assert.True(GPUTraceData.Instance.GetCalls(out calls, out error), error);

            List<string> tabs = Tabs(traceView);
            Assert.Equal(calls.Values.SelectMany(q => q).Select(c => ((GPUTraceData.GPUCallEntry)c).GenerateTabTextString()).Distinct().OrderBy(t => t), tabs.OrderBy(t => t));
            var items = tabs.SelectMany(tab => Rows(traceView, tab)).Select(r => ((GPUTraceView.GPUTraceItemInfo)r).TimelineItem).ToList();
            Assert.Equal(calls.Count, items.Select(i => i.Parent.Parent).Distinct().Count());
            foreach (var lane in items.GroupBy(i => i.Parent))
            {
                var laneItems = lane.OrderBy(i => i.StartTime).ToList();
                for (int i = 1; i < laneItems.Count; i++)
                {
                    Assert.True(laneItems[i - 1].EndTime < laneItems[i].StartTime);
                }
            }
        });

        [Fact]
        public void LinkedTraceDoubleClickOnAGpuCallSelectsItsApiCall() => UiThread.Run(() =>
        {
            Start("DX12");
            Open(eTraceType.Linked);
            APITraceTimelineView apiViewer = Viewer<APITraceTimelineView>();
            TraceView gpuView = Viewer<GPUTraceView>().GetTraceView();

            string tab = Tabs(gpuView).Last();
            var row = (GPUTraceView.GPUTraceItemInfo)Rows(gpuView, tab).Last(r => apiViewer.GetItemBySampleId(((GPUTraceView.GPUTraceItemInfo)r).TimelineItem.SampleId.Value) != null);
            gpuView.SelectApiTraceCall(tab, row.Index.Index);
            typeof(Control).GetMethod("OnDoubleClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Grid(gpuView, tab), new object[] { EventArgs.Empty });

            Assert.Equal(row.Call, ((TraceItemInfo)apiViewer.GetTraceView().SelectedAPITraceObject).Call);
            Assert.True(apiViewer.GetItemBySampleId(row.TimelineItem.SampleId.Value).DrawOutline);
        });

        [Fact]
        public void TracesSaveAndLoadInEachFormatAndTheGpuTraceExports() => UiThread.Run(() =>
        {
            Start("DX12");
            Open(eTraceType.Linked);
            var views = new TraceViewerBase[] { Viewer<APITraceTimelineView>(), Viewer<GPUTraceView>() };
            // File Save and Export work on the shown tab.
            Assert.Same(views[1], FileWindow(views[1]));
            int[] rowCounts = views.Select(v => AllRows(v).Count).ToArray();
            string folder = Path.Combine(Path.GetTempPath(), "TraceTests");
            Directory.CreateDirectory(folder);
            string error;
            foreach (TraceViewerBase view in views)
            {
                foreach (string format in view.SupportedSaveFileFormats.Concat(view.SupportedExportFileFormats))
                {
                    Assert.True(view.SaveData(Path.Combine(folder, view.GetTraceType() + "." + format), out error), error);
                }
            }
            string csv = File.ReadAllText(Path.Combine(folder, "GPU.csv"));
            Assert.Equal(rowCounts[1], csv.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).Length);
            Assert.StartsWith(Tabs(views[1].GetTraceView())[0], File.ReadAllText(Path.Combine(folder, "GPU.txt")));

            // Loaded back without the server, each file shows its calls, and cannot be saved again.
            server.Stop();
            WithDialogs(() => mainForm.LoadFile(Path.Combine(folder, "API.atr")));
            WithDialogs(() => mainForm.LoadFile(Path.Combine(folder, "GPU.gtr")));
            TraceViewerBase[] loaded = { Viewer<APITraceTimelineView>(true), Viewer<GPUTraceView>(true) };
            Assert.Equal(rowCounts, loaded.Select(v => AllRows(v).Count));
            bool save, export;
            loaded[0].GetFileMenuEnables(out save, out export);
            Assert.False(save);
            Assert.True(export);
            // The live views, which share their data with the loaded ones, can still be saved, and
            // save their own calls, not the last file's.
            Assert.Same(views[0], FileWindow(views[0]));
            views[0].GetFileMenuEnables(out save, out export);
            Assert.True(save);
            LoadFile("Mantle.gtr", "//API:Mantle\n" + MantleGpuTrace);
            Assert.True(views[1].SaveData(Path.Combine(folder, "Live.gtr"), out error) && views[0].SaveData(Path.Combine(folder, "Live.ltr"), out error), error);
            Func<string, string> trace = name => File.ReadAllText(Path.Combine(folder, name)).Split(new[] { "//==" }, 2, StringSplitOptions.None)[1];
            Assert.Equal(trace("GPU.gtr"), trace("Live.gtr"));
            Assert.Equal(trace("API.ltr"), trace("Live.ltr"));

            // A linked file loads into the linked views that are open, and leaves File Save and
            // Export to the windows they were on.
            views[0].GetTraceView().Clear();
            views[1].GetTraceView().Clear();
            WithDialogs(() => mainForm.LoadFile(Path.Combine(folder, "GPU.ltr")));
            Assert.Empty(dialogs);
            Assert.Equal(rowCounts, views.Select(v => AllRows(v).Count));
            Assert.Same(loaded[1], FileWindow(loaded[1]));

            // A GPU trace file without GPU calls is refused with a message (it loaded as an empty row).
            LoadFile("Bad.gtr", "//API:DX12\nnot a trace\n");
            Assert.Single(dialogs);
            Assert.Equal(3, mainForm.Controls.OfType<DockPanel>().Single().Contents.OfType<GPUTraceView>().Count());
        });

        [Theory]
        [InlineData("DX12")]
        [InlineData("Mantle")]
        public void ObjectInspectorShowsTheSelectedCallsObjectAsPropertyRows(string api) => UiThread.Run(() =>
        {
            Start(api);
            Open(eTraceType.API);
            TraceView traceView = Viewer<APITraceTimelineView>().GetTraceView();
            ObjectInspectorViewer inspector = Viewer<ObjectInspectorViewer>();

            // The first call with an object that the inspector lists.
            string tab = Tabs(traceView)[0];
            var call = Rows(traceView, tab).Select(r => new { Row = r, Handle = Regex.Matches(r.ParametersWithLinkMarkup, @"\+(0x[0-9A-F]+)").Cast<Match>()
                .Select(m => m.Groups[1].Value).FirstOrDefault(h => inspector.GetObjectInfoFromHandle(h) != null) }).First(c => c.Handle != null);
            traceView.SelectApiTraceCall(tab, call.Row.Index.Index);
            Assert.Equal(call.Handle, inspector.Controls.Find("objectTreeView", true).OfType<TreeView>().Single().SelectedNode.Text);
            var properties = inspector.Controls.Find("propertyGrid", true).OfType<PropertyGrid>().Single().SelectedObject;
            Assert.NotEmpty(System.ComponentModel.TypeDescriptor.GetProperties(Assert.IsAssignableFrom<XMLParse>(properties)));

            // A closed inspector is opened again by the next pause (as the viewers updated, it
            // changed their list: InvalidOperationException).
            inspector.Close();
            WithDialogs(() => { TimeControlManager.Instance.Play(); TimeControlManager.Instance.Pause(); });
            Assert.False(Viewer<ObjectInspectorViewer>().IsDisposed);
        });

        [Fact]
        public void TraceSavedOnTheServerLoadsThroughItsDialog() => UiThread.Run(() =>
        {
            GlobalSettings.Instance.SetStringData("ServerPath", typeof(StandInServer).Assembly.Location);
            GlobalSettings.Instance.SetIntData("LocalServerPort", FreePort());
            Start(null);
            ConnectionManager.Instance.connectionData.sessionType = ConnectionData.SessionType.local;
            ConnectionManager.Instance.connectionData.serverArgs = "DX12";
            GlobalSettings.Instance.SetAnyData("RecentConnection", ConnectionManager.Instance.connectionData);
            ConnectionManager.Instance.Connect();

            // Capture Frame, then Debug Frame: the server is started again on the capture and
            // sends its linked trace.
            WithDialogs(() => TraceViewManager.Instance.OpenTraceView(eTraceType.Linked, false, true), dialog =>
            {
                Button debug = (Button)dialog.Controls.Find("DebugFrameButton", true).Single();
                string step = debug.Enabled ? "debug" : "capture";
                if ((string)dialog.Tag != step)
                {
                    // The capture's server gets a port of its own: the old one stops a moment
                    // after its /Shutdown reply.
                    GlobalSettings.Instance.SetIntData("LocalServerPort", FreePort());
                    dialog.Tag = step;
                    dialog.BeginInvoke(new MethodInvoker((debug.Enabled ? debug : (Button)dialog.Controls.Find("btnCaptureFrame", true).Single()).PerformClick));
                }
            });

            Assert.True(TraceViewManager.Instance.CodeXLDialogLinkedTraceResult, TraceViewManager.Instance.CodeXLDialogLinkedTraceError);
            Assert.NotEmpty(AllRows(Viewer<APITraceTimelineView>()));
            Assert.NotEmpty(AllRows(Viewer<GPUTraceView>()));
        });

        // a capture of no frames had an error reply, which the dialog read as XML: the exception
        // closed the main window
        [Fact]
        public void ACaptureOfNoFramesShowsInTheCaptureDialog() => UiThread.Run(() =>
        {
            Start("DX12");
            // Its refresh popped a server layer that it had not pushed.
            int layers = ServerStack.Instance.Count;
            CodeXLMockup dialog = new CodeXLMockup(TraceViewManager.Instance);
            Assert.Equal(layers, ServerStack.Instance.Count);
            dialog.Show();
            dialog.Controls.Find("CaptureCountTextBox", true).Single().Text = "0";
            WithDialogs(() => ((Button)dialog.Controls.Find("btnCaptureFrame", true).Single()).PerformClick());
            Assert.Equal("0", dialog.Controls.Find("CF_APICallCountTextBox", true).Single().Text);
            Assert.True(dialog.Controls.Find("DebugFrameButton", true).Single().Enabled);
            // Cancel stops the dialog's refresh timer, which its Dispose leaves running.
            ((Button)dialog.Controls.Find("button2", true).Single()).PerformClick();
        });

        // every Mantle row had index 0, so a click on the timeline selected the first row
        [Fact]
        public void MantleGpuRowsAreNumberedPerCommandBuffer() => UiThread.Run(() =>
        {
            Start("DX12");
            Open(eTraceType.GPU);
            LoadFile("Mantle.gtr", "//API:Mantle\n" + MantleGpuTrace);

            TraceView traceView = Viewer<GPUTraceView>(true).GetTraceView();
            Assert.Equal(new[] { 0, 1 }, Rows(traceView, "CommandBuffer " + Util.WritePaddedHexAddress(0x5E6F7A8BL)).Select(r => r.Index.Index));
            Assert.StartsWith("Universal Queue", ((GPUTraceView.GPUTraceItemInfo)traceView.SelectedAPITraceObject).TimelineItem.Parent.Parent.Text);
        });

        // A viewer that failed to open stayed on ActiveTraces, and so never opened again; a failed
        // auto-capture request made OpenTraceView look up the trace type None.
        [Fact]
        public void ATraceThatFailedToOpenIsNotActive() => UiThread.Run(() =>
        {
            Start("DX11");
            server.Stop();
            WithDialogs(() => TraceViewManager.Instance.OpenTraceView(eTraceType.API, false, false));
            WithDialogs(() => TraceViewManager.Instance.OpenTraceView(eTraceType.AutoCapture, false, false));
            Assert.Empty(TraceViewManager.Instance.ActiveTraces);
        });

        // nothing opened the trace that the server keeps after an autocapture
        [Fact]
        public void AutoCapturedTraceOpensFromTheViewersMenu() => UiThread.Run(() =>
        {
            Start("DX12");
            GlobalSettings.Instance.SetAnyData("AutocaptureEnabled", true);
            WithDialogs(() =>
            {
                TimeControlManager.Instance.Play();
                WaitFor(() => TimeControlManager.Instance.Paused);
            });
            GlobalSettings.Instance.SetAnyData("AutocaptureEnabled", false);
            WithDialogs(() => mainForm.MainMenuStrip.Items.Cast<ToolStripMenuItem>().Single(m => m.Text == "&Viewers").DropDownItems
                .Cast<ToolStripItem>().Single(i => i.Text == "A&uto-captured Trace").PerformClick());
            Assert.Empty(dialogs);
            Assert.Equal(server.Game.Calls(1).Count(c => c.Function != "EndEvent"), AllRows(Viewer<APITraceTimelineView>()).Count);
            Assert.Equal(server.Game.DrawCalls.Count, AllRows(Viewer<GPUTraceView>()).Count);
        });

        // the open views kept the first connection's API: raw text and no times in the API view,
        // empty rows under a 0x0 queue in the GPU view
        [Fact]
        public void ASecondConnectionShowsItsServersCallsInTheOpenViews() => UiThread.Run(() =>
        {
            Start("DX12");
            Open(eTraceType.Linked);
            // The data that a file loads into goes back to the live API with the next frame.
            LoadFile("DX12.gtr", "//API:DX12\n" + DX12GpuTrace);
            Reconnect("Mantle");

            TraceView apiView = Viewer<APITraceTimelineView>().GetTraceView();
            Assert.Equal(new[] { "Thread 4660" }, Tabs(apiView));
            Assert.Equal(server.Game.Calls(1).Where(c => c.Function != "EndEvent").Select(c => c.Function), Rows(apiView, "Thread 4660").Select(r => r.Call));
            Assert.All(Rows(apiView, "Thread 4660"), r => Assert.NotEqual(0, double.Parse(r.Duration)));
            var gpuRows = AllRows(mainForm.Controls.OfType<DockPanel>().Single().Contents.OfType<GPUTraceView>().First());
            Assert.Equal(server.Game.DrawCalls.Count, gpuRows.Count);
            Assert.All(gpuRows, r => Assert.StartsWith("grCmdDraw", r.Call));
        });

        // with the frame debugger open, a connection to a server of another API hung the program:
        // the frame debugger updated while still disabled, and under Mono its viewers never closed
        [Fact]
        public void TheFrameDebuggerFollowsASecondConnection() => UiThread.Run(() =>
        {
            Start("DX11");
            FrameDebuggerForm fd = null;
            WithDialogs(() =>
            {
                fd = (FrameDebuggerForm)TraceViewManager.Instance.ClientWindowManager.OpenFeatureViewer(typeof(FrameDebuggerForm));
                WaitFor(() => ((DockPanel)fd.Controls.Find("fdDockPanel", true).Single()).Contents.Count > 0);
            });
            Reconnect("Mantle");
            // Its draw calls are the new API's, once its timer has chosen the stage to show.
            WithDialogs(() => WaitFor(() => ((GraphicalStageControl)fd.Controls.Find("graphicalStageControl", true).Single()).SelectedButton != null));
            var drawCalls = (List<PerfMarkerData>)typeof(FrameDebuggerForm).GetField("perfMarkerDataList", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(fd);
            Assert.Contains(drawCalls, d => d.Text == "grCmdDraw");
        });

        /// <summary>
        /// Starts the program connected to a stand-in server for the API (none for null), paused.
        /// </summary>
        private void Start(string api)
        {
            string folder = Path.Combine(Path.GetTempPath(), "TraceTests");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(folder, "config"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(folder, "data"));
            GlobalSettings.Instance.SetIntData("PauseDelay", 0);
            GlobalSettings.Instance.SetAnyData("AutocaptureEnabled", false);
            mainForm = new MainForm();
            mainForm.Show();
            if (api != null)
            {
                Connect(api);
            }
        }

        /// <summary>
        /// Opens a trace as the program's trace menu does; an error message fails the test.
        /// </summary>
        private void Open(eTraceType type)
        {
            WithDialogs(() => TraceViewManager.Instance.OpenTraceView(type, false, false));
            Assert.Empty(dialogs);
            Application.DoEvents();
        }

        /// <summary>
        /// Disconnects, and connects to a new stand-in server for the API, paused.
        /// </summary>
        private void Reconnect(string api)
        {
            WithDialogs(() => ConnectionManager.Instance.Disconnect());
            server.Stop();
            Connect(api);
        }

        /// <summary>
        /// Connects to a new stand-in server for the API, paused.
        /// </summary>
        private void Connect(string api)
        {
            server = new StandInServer(0, api);
            server.Start();
            RemoteSession(server);
            WithDialogs(() =>
            {
                ConnectionManager.Instance.Connect();
                TimeControlManager.Instance.Pause();
            });
        }

        /// <summary>
        /// Writes a trace file and loads it as File Open does.
        /// </summary>
        private void LoadFile(string name, string text)
        {
            string file = Path.Combine(Path.GetTempPath(), name);
            File.WriteAllText(file, text);
            WithDialogs(() => mainForm.LoadFile(file));
        }

        private T Viewer<T>(bool last = false) where T : FeatureViewer
        {
            var viewers = mainForm.Controls.OfType<DockPanel>().Single().Contents.OfType<T>();
            return last ? viewers.Last() : viewers.Single();
        }

        /// <summary>
        /// The window that File Save and Export work on once the window's tab is clicked.
        /// </summary>
        private object FileWindow(DockContent window)
        {
            window.DockHandler.Pane.ActiveContent = window;
            return typeof(MainForm).GetMethod("GetFileWindow", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(mainForm, null);
        }

        private static List<string> Tabs(TraceView traceView)
        {
            return traceView.Panel2.Controls.OfType<DockPanel>().Single().Contents.Cast<DockContent>().Select(c => c.TabText).ToList();
        }

        private static Control Grid(TraceView traceView, string tab)
        {
            return traceView.Panel2.Controls.OfType<DockPanel>().Single().Contents.Cast<DockContent>().Single(c => c.TabText == tab).Controls[0];
        }

        /// <summary>
        /// The rows of a tab, in order, read by selecting each in turn.
        /// </summary>
        private static List<TraceItemInfo> Rows(TraceView traceView, string tab)
        {
            Application.DoEvents();
            var rows = new List<TraceItemInfo>();
            for (int i = 0; ; i++)
            {
                traceView.SelectApiTraceCall(tab, i);
                var row = traceView.SelectedAPITraceObject as TraceItemInfo;
                if (row == null || rows.Contains(row))
                {
                    return rows;
                }
                rows.Add(row);
            }
        }

        private static List<TraceItemInfo> AllRows(TraceViewerBase view)
        {
            return Tabs(view.GetTraceView()).SelectMany(tab => Rows(view.GetTraceView(), tab)).ToList();
        }

        /// <summary>
        /// Runs the action while a timer answers the modal forms it opens: fill handles a form of
        /// ours, and a message box is noted in dialogs and closed.
        /// </summary>
        private void WithDialogs(Action action, Action<Form> fill = null)
        {
            using (Timer timer = new Timer { Interval = 50 })
            {
                timer.Tick += delegate
                {
                    Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f.Modal);
                    if (top == null || top is ProgressDialog || (top.Tag as string) == "answered")
                    {
                        return;
                    }
                    if (fill != null && top.GetType().Namespace.StartsWith("Client"))
                    {
                        fill(top);
                        return;
                    }
                    top.Tag = "answered";
                    dialogs.Add(top.Text + ": " + string.Join(" ", top.Controls.Cast<Control>().Select(c => c.Text)));
                    top.BeginInvoke(new MethodInvoker(top.Close));
                };
                timer.Start();
                action();
            }
        }

        /// <summary>
        /// Runs the events of a little more than half a second, when the search box searches.
        /// </summary>
        private static void Wait()
        {
            for (DateTime end = DateTime.Now.AddMilliseconds(700); DateTime.Now < end; )
            {
                Application.DoEvents();
            }
        }

    }
}
