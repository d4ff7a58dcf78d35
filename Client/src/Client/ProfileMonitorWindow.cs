/*
 * A docked window that sends profiling commands through FrameProfiler.Instance and shows the
 * results. The Timing Monitor and Counter Monitor buttons each make one ProfilerMonitor call, with
 * the flag true or false, for the track bar's duration and put the output in the left text box.
 * Incremental repeats ProfilerIncremental captures, takes a median per position and fills the
 * grid. Full Monitor runs three fixed one-second monitors, toggling draws through the checkbox,
 * and turns them into summary text and progress bars. Any failure goes to
 * MainForm.Instance.ReportError and ends the handler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.Threading;

using WeifenLuo.WinFormsUI.Docking;

namespace Client
{
    /// <summary>
    /// UserControl window for Profiler Monitor
    /// </summary>
    public class ProfileMonitorWindow : ClientWindow
    {
        /// <summary>
        /// Visual Component for the class
        /// </summary>
        private IContainer components;

        /// <summary>
        /// These controls are created and placed by InitializeComponent. The handlers read the two
        /// track bars and write into the text boxes, grid, bars and labels.
        /// </summary>
        private Button tmonitorButton;
        private TextBox textBox1;
        private TrackBar monitorTrackBar;
        private Label label1;
        private GroupBox groupBox1;
        private TextBox incrementalTextBox;
        private Button incrementalButton;
        private GroupBox groupBox2;
        private Label label2;
        private TrackBar incrementalTrackBar;
        private DataGridView dataGridView1;
        private CheckBox disableDrawCheckBox;
        private Button cmonitorButton;
        private Button fullMonitorButton;
        private ProgressBar cpuBar;
        private ProgressBar gpuBar;
        private GroupBox groupBox3;
        private Label gpuLabel;
        private Label cpuLabel;
        private Label label4;
        private Label label3;
        private Label label7;
        private ProgressBar inDrawsBar;
        private Label gpuBusyLabel;
        private ProgressBar gpuBusyBar;
        private Label label5;
        private Label inDrawsLabel;

        /// <summary>
        /// Default constructor
        /// </summary>
        public ProfileMonitorWindow()
        {
            InitializeComponent();
            // InitializeComponent already set both bars to 1, so setting 1 again raises no
            // ValueChanged. The labels are therefore filled in directly here, or they would stay
            // empty until the user moves a bar.
            monitorTrackBar.Value = 1;
            label1.Text = monitorTrackBar.Value.ToString() + " (sec)";
            incrementalTrackBar.Value = 1;
            label2.Text = incrementalTrackBar.Value.ToString();
            m_clientWindowHelp = new CHMHelp(this, "ProfilerRoot.html");
        }

        /// <summary>
        /// Update the window
        /// </summary>
        public override bool UpdateView(out string errorMessage)
        {
            // The window keeps no cached view to refresh, so this always reports success with an
            // empty message.
            errorMessage = String.Empty;
            return true;
        }

        // events
        private void monitorButton_Click(object sender, EventArgs e)
        {
            string commandString;
            string outputString;
            
            // The track bar is in seconds (1 to 60), so multiplying by 1000 gives the duration,
            // e.g. 5 becomes 5000. On failure, the second out value is what is reported as the
            // error text.
            if (!FrameProfiler.Instance.ProfilerMonitor((uint)(monitorTrackBar.Value * 1000), true, out outputString, out commandString))
            {
                MainForm.Instance.ReportError(commandString, String.Empty);
                return;
            }

            textBox1.Text = outputString;
        }

        private void trackBar1_ValueChanged(object sender, EventArgs e)
        {
            label1.Text = monitorTrackBar.Value.ToString() + " (sec)";
        }

        /// <summary>
        /// Runs the given number of single incremental captures, parses each capture's output into
        /// a list of timings, then builds one result list holding the per-position median of every
        /// capture. Any failed capture or parse returns false with that step's errorMessage, and
        /// earlier captures are discarded.
        /// </summary>
        private bool MedianIncremental(int iterations, out List<ProfilerIncrementalTiming> timingList, out string errorMessage)
        {
            errorMessage = String.Empty;
            string commandString = String.Empty;
            timingList = new List<ProfilerIncrementalTiming>();

            List<List<ProfilerIncrementalTiming>> dynamicTimingList = new List<List<ProfilerIncrementalTiming>>();

            // The track bar minimum is 1, so at least one capture exists when dynamicTimingList[0]
            // is read below.
            for (int i = 0; i < iterations; ++i)
            {
                if (!FrameProfiler.Instance.ProfilerIncremental(1, out commandString, out errorMessage))
                {
                    return false;
                }

                List<ProfilerIncrementalTiming> tmpTimingList;

                if (!XMLConverter.ConvertIncrementalTiming(commandString, out errorMessage, out tmpTimingList))
                {
                    return false;
                }

                dynamicTimingList.Add(tmpTimingList);
            }

            // ok, sort by cpu time

            List<ulong> cpuTimes = new List<ulong>();
            List<ulong> gpuTimes = new List<ulong>();

            // With an odd count this is the true middle. With an even count it picks the upper of
            // the two middle values, with no averaging: for 4 captures, index 2.
            int medianIndex = dynamicTimingList.Count / 2;

            // The number of positions comes from the first capture, and every capture is indexed
            // up to that count. CPU and GPU lists are sorted separately, so one result entry's CPU
            // and GPU medians may come from different captures. For example, CPU values 10, 14, 12
            // sort to 10, 12, 14 and give 12.
            for (int i = 0; i < dynamicTimingList[0].Count; ++i)
            {
                cpuTimes.Clear();
                gpuTimes.Clear();

                for (int j = 0; j < dynamicTimingList.Count; ++j)
                {
                    cpuTimes.Add(dynamicTimingList[j][i].CpuTiming);
                    gpuTimes.Add(dynamicTimingList[j][i].GpuTiming);
                }

                cpuTimes.Sort();
                gpuTimes.Sort();

                ProfilerIncrementalTiming t = new ProfilerIncrementalTiming();

                t.CpuTiming = cpuTimes[medianIndex];
                t.GpuTiming = gpuTimes[medianIndex];

                timingList.Add(t);
            }

            // Only the raw output of the last capture is shown.
            incrementalTextBox.Text = commandString;
            return true;
        }


        /// <summary>
        /// Shows the median timings as a fresh table. Each row has a one-based index, a per-step
        /// time equal to its total minus the previous row's total, and the running total itself.
        /// For example, CPU totals 5, 12 and 20 give per-step times of 5, 7 and 8.
        /// </summary>
        private void incrementalButton_Click(object sender, EventArgs e)
        {
            string errorMessage;
            int iterations = incrementalTrackBar.Value;
            List<ProfilerIncrementalTiming> timingList;

            if (!MedianIncremental(iterations, out timingList, out errorMessage))
            {
                MainForm.Instance.ReportError(errorMessage, String.Empty);
                return;
            }   

            DataTable newDataTable = new System.Data.DataTable();
            DataColumn newColumn;

            // create new columns
            newColumn = new System.Data.DataColumn();
            newColumn.DataType = System.Type.GetType("System.Int32");
            newColumn.ColumnName = "Index";
            newColumn.ReadOnly = true;
            newColumn.Unique = false;

            // Rows are filled by column position below, so the Add order fixes the indexes: 1 GPU
            // time, 2 GPU total, 3 CPU time, 4 CPU total.
            newDataTable.Columns.Add(newColumn);

            newColumn = new System.Data.DataColumn();
            newColumn.DataType = System.Type.GetType("System.Double");
            newColumn.ColumnName = "GPU time";
            newColumn.ReadOnly = true;
            newColumn.Unique = false;

            newDataTable.Columns.Add(newColumn);

            newColumn = new System.Data.DataColumn();
            newColumn.DataType = System.Type.GetType("System.Double");
            newColumn.ColumnName = "GPU total";
            newColumn.ReadOnly = true;
            newColumn.Unique = false;

            newDataTable.Columns.Add(newColumn);

            newColumn = new System.Data.DataColumn();
            newColumn.DataType = System.Type.GetType("System.Int64");
            newColumn.ColumnName = "CPU time";
            newColumn.ReadOnly = true;
            newColumn.Unique = false;

            newDataTable.Columns.Add(newColumn);

            newColumn = new System.Data.DataColumn();
            newColumn.DataType = System.Type.GetType("System.Int64");
            newColumn.ColumnName = "CPU total";
            newColumn.ReadOnly = true;
            newColumn.Unique = false;

            newDataTable.Columns.Add(newColumn);

            for (int i = 0; i < timingList.Count; ++i)
            {
                DataRow newRow = newDataTable.NewRow();
                newRow[0] = i + 1;

                // The first row has no predecessor, so its per-step time is its total.
                if (i == 0)
                {
                    newRow[1] = timingList[i].GpuTiming;
                    newRow[3] = timingList[i].CpuTiming;
                }
                else
                {
                    newRow[1] = (Double)(timingList[i].GpuTiming - timingList[i - 1].GpuTiming);
                    newRow[3] = (long)(timingList[i].CpuTiming - timingList[i - 1].CpuTiming);
                }

                newRow[2] = timingList[i].GpuTiming;
                newRow[4] = timingList[i].CpuTiming;

                newDataTable.Rows.Add(newRow);
            }

            // Binding a new table replaces whatever the previous run displayed.
            dataGridView1.DataSource = newDataTable;
            dataGridView1.Refresh();
        }

        private void incrementalTrackBar_ValueChanged(object sender, EventArgs e)
        {
            label2.Text = incrementalTrackBar.Value.ToString();
        }

        /// <summary>
        /// Sends the draw filter whenever Checked changes, including when code sets it. If the
        /// command fails, the box keeps its new state.
        /// </summary>
        private void disableDrawCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            string commandString;
            string errorMessage;

            if (!FrameProfiler.Instance.ProfilerDrawFilter(disableDrawCheckBox.Checked, out commandString, out errorMessage))
            {
                MainForm.Instance.ReportError(errorMessage, String.Empty);
                return;
            }
        }

        private void cmonitor_Click(object sender, EventArgs e)
        {
            string commandString;
            string outputString;

            // The same as the other monitor button, but with the flag false.
            if (!FrameProfiler.Instance.ProfilerMonitor((uint)(monitorTrackBar.Value * 1000), false, out outputString, out commandString))
            {
                MainForm.Instance.ReportError(commandString, String.Empty);
                return;
            }

            textBox1.Text = outputString;
        }

        /// <summary>
        /// Setting Checked raises CheckedChanged only when the value actually changes. So this
        /// first assignment sends a filter command only if draws were disabled before. All three
        /// monitors use a fixed 1000 regardless of the track bar.
        /// </summary>
        private void fullMonitorButton_Click(object sender, EventArgs e)
        {
            // collect first run
            disableDrawCheckBox.Checked = false;

            string commandString;
            string cpuString;
            string gpuString;

            // cpu only
            if (!FrameProfiler.Instance.ProfilerMonitor((uint)(1000), true, out cpuString, out commandString))
            {
                MainForm.Instance.ReportError(commandString, String.Empty);
                return;
            }

            // gpu only
            if (!FrameProfiler.Instance.ProfilerMonitor((uint)(1000), false, out gpuString, out commandString))
            {
                MainForm.Instance.ReportError(commandString, String.Empty);
                return;
            }

            // draws off
            disableDrawCheckBox.Checked = true;

            string drawOffString;

            if (!FrameProfiler.Instance.ProfilerMonitor((uint)(1000), true, out drawOffString, out commandString))
            {
                MainForm.Instance.ReportError(commandString, String.Empty);
                return;
            }

            // Draws are switched back on only after all three runs succeed. An earlier return
            // leaves the checkbox as it was at that point.
            disableDrawCheckBox.Checked = false;

            StringBuilder sb = new StringBuilder();

            // Each output is parsed separately. The first supplies AvgCPUTime, AvgGPUTime, Fps and
            // the draw counts, the second AveGPUBusy, and the third Fps and AvgCPUTime with draws
            // off.
            XMLAutoParse xmlValues = new XMLAutoParse();
            xmlValues.MakeUlong = true;
            xmlValues.Convert(cpuString);

            XMLAutoParse xmlGpuValues = new XMLAutoParse();
            xmlGpuValues.MakeUlong = true;
            xmlGpuValues.Convert(gpuString);

            XMLAutoParse drawOffValues = new XMLAutoParse();
            drawOffValues.MakeUlong = true;
            drawOffValues.Convert(drawOffString);

            // Frame rate is 1000 divided by milliseconds, e.g. 16.67 ms gives 60 fps.
            sb.AppendFormat("CPU frame time = {0:0.##} ms (= {1:0.##} fps)", xmlValues.ValuesFloat["AvgCPUTime"], 1000.0 / xmlValues.ValuesFloat["AvgCPUTime"]);
            sb.AppendLine();
            double gpuTime = xmlValues.ValuesUlong["AvgGPUTime"];
            sb.AppendFormat("GPU frame time = {0:0.##} ms (= {1:0.##} fps)", gpuTime, 1000.0 / gpuTime);
            sb.AppendLine();
            sb.AppendFormat("GPU Busy = {0:0.##} %", xmlGpuValues.ValuesFloat["AveGPUBusy"]);
            sb.AppendLine();
            sb.AppendFormat("FPS = {0:0.##}", xmlValues.ValuesFloat["Fps"]);
            sb.AppendLine();
            sb.AppendFormat("FPS no draws = {0:0.##}", drawOffValues.ValuesFloat["Fps"]);
            sb.AppendLine();
            sb.AppendFormat("CPU frame time no draws = {0:0.##} ms (= {1:0.##} fps)", drawOffValues.ValuesFloat["AvgCPUTime"], 1000.0 / drawOffValues.ValuesFloat["AvgCPUTime"]);
            sb.AppendLine();
            // The time inside draws is the average CPU time with draws on minus the time with
            // draws off, e.g. 20 − 12 = 8 ms.
            sb.AppendFormat("CPU time inside draws = {0:0.##} ms", xmlValues.ValuesFloat["AvgCPUTime"] - drawOffValues.ValuesFloat["AvgCPUTime"]);
            sb.AppendLine();
            sb.AppendFormat("Draw calls = {0}", xmlValues.ValuesUlong["AvgDraws"]);

            // A draw count is marked variable when the average differs from the minimum or the
            // maximum.
            if (xmlValues.ValuesUlong["AvgDraws"] != xmlValues.ValuesUlong["MinDraws"] ||
                xmlValues.ValuesUlong["AvgDraws"] != xmlValues.ValuesUlong["MaxDraws"])
            {
                sb.Append(" [variable]");
            }

            sb.AppendLine();

            textBox1.Text = sb.ToString();
            // The left box gets the summary, and the right box gets the raw output of the first
            // run.
            incrementalTextBox.Text = cpuString;

            // update UI

            float fps = xmlValues.ValuesFloat["Fps"];
            float fpsNoDraws = drawOffValues.ValuesFloat["Fps"];

            float gpuUsage = xmlGpuValues.ValuesFloat["AveGPUBusy"];

            float cpuInDraws = (xmlValues.ValuesFloat["AvgCPUTime"] - drawOffValues.ValuesFloat["AvgCPUTime"]);

            // A ProgressBar throws if Value is outside its range (0 to 100 by default). Run-to-run
            // noise can make this difference negative, so it is clamped.
            if (cpuInDraws < 0)
            {
                cpuInDraws = 0.0f;
            }

            float cpuTime = xmlValues.ValuesFloat["AvgCPUTime"];

            // hacky
            if (fpsNoDraws > fps * 1.05)
            {
                // Taken when removing draws raised fps by more than 5%. For example, fps 50 and
                // no-draw fps 80: 80 > 52.5, so cpuBar becomes 62, cpuLabel shows 12.5 ms and
                // gpuLabel shows 20 ms.
                gpuBar.Value = 100;
                cpuBar.Value = (int)((fps / fpsNoDraws) * 100.0f);
                cpuLabel.Text = string.Format("{0:0.##} ms", 1000.0f / fpsNoDraws);
                gpuLabel.Text = string.Format("{0:0.##} ms", 1000.0f / fps);
            }
            else
            {
                // Otherwise the GPU time is the no-draw frame time scaled by the busy fraction.
                // For example, no-draw fps 60 and busy 50 give 16.67 ms and 8.33 ms.
                cpuBar.Value = 100;
                gpuBar.Value = (int)gpuUsage;
                cpuLabel.Text = string.Format("{0:0.##} ms", 1000.0f / fpsNoDraws);
                gpuLabel.Text = string.Format("{0:0.##} ms", (1000.0f / fpsNoDraws) * (gpuUsage / 100.0f));
            }

            // The bar truncates while the "0." format rounds, so 67.6 shows as bar 67 and label
            // "68 %".
            gpuBusyBar.Value = (int)gpuUsage;
            gpuBusyLabel.Text = string.Format("{0:0.} %", gpuUsage);

            // The share of CPU frame time spent in draws, e.g. 8 / 20 × 100 = 40.
            float inDraws = cpuInDraws / cpuTime * 100.0f;

            inDrawsBar.Value = (int)inDraws;
            inDrawsLabel.Text = string.Format("{0:0.} %", inDraws);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The designer's component container is released only on explicit disposal, then the
            // base class disposes the rest.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tmonitorButton = new System.Windows.Forms.Button();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.monitorTrackBar = new System.Windows.Forms.TrackBar();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.incrementalTextBox = new System.Windows.Forms.TextBox();
            this.incrementalButton = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this.incrementalTrackBar = new System.Windows.Forms.TrackBar();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.disableDrawCheckBox = new System.Windows.Forms.CheckBox();
            this.cmonitorButton = new System.Windows.Forms.Button();
            this.fullMonitorButton = new System.Windows.Forms.Button();
            this.cpuBar = new System.Windows.Forms.ProgressBar();
            this.gpuBar = new System.Windows.Forms.ProgressBar();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.inDrawsLabel = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.inDrawsBar = new System.Windows.Forms.ProgressBar();
            this.gpuBusyLabel = new System.Windows.Forms.Label();
            this.gpuBusyBar = new System.Windows.Forms.ProgressBar();
            this.label5 = new System.Windows.Forms.Label();
            this.gpuLabel = new System.Windows.Forms.Label();
            this.cpuLabel = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.monitorTrackBar)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.incrementalTrackBar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // tmonitorButton
            // 
            this.tmonitorButton.Location = new System.Drawing.Point(13, 13);
            this.tmonitorButton.Name = "tmonitorButton";
            this.tmonitorButton.Size = new System.Drawing.Size(97, 23);
            this.tmonitorButton.TabIndex = 0;
            this.tmonitorButton.Text = "Timing Monitor";
            this.tmonitorButton.UseVisualStyleBackColor = true;
            this.tmonitorButton.Click += new System.EventHandler(this.monitorButton_Click);
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(13, 43);
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(340, 221);
            this.textBox1.TabIndex = 1;
            // 
            // monitorTrackBar
            // 
            this.monitorTrackBar.Location = new System.Drawing.Point(0, 19);
            this.monitorTrackBar.Maximum = 60;
            this.monitorTrackBar.Minimum = 1;
            this.monitorTrackBar.Name = "monitorTrackBar";
            this.monitorTrackBar.Size = new System.Drawing.Size(340, 45);
            this.monitorTrackBar.TabIndex = 2;
            this.monitorTrackBar.Value = 1;
            this.monitorTrackBar.ValueChanged += new System.EventHandler(this.trackBar1_ValueChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 67);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(0, 13);
            this.label1.TabIndex = 3;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.monitorTrackBar);
            this.groupBox1.Location = new System.Drawing.Point(13, 270);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(343, 91);
            this.groupBox1.TabIndex = 4;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Time to monitor";
            // 
            // incrementalTextBox
            // 
            this.incrementalTextBox.Location = new System.Drawing.Point(362, 42);
            this.incrementalTextBox.Multiline = true;
            this.incrementalTextBox.Name = "incrementalTextBox";
            this.incrementalTextBox.Size = new System.Drawing.Size(343, 221);
            this.incrementalTextBox.TabIndex = 5;
            // 
            // incrementalButton
            // 
            this.incrementalButton.Location = new System.Drawing.Point(362, 13);
            this.incrementalButton.Name = "incrementalButton";
            this.incrementalButton.Size = new System.Drawing.Size(75, 23);
            this.incrementalButton.TabIndex = 6;
            this.incrementalButton.Text = "Incremental";
            this.incrementalButton.UseVisualStyleBackColor = true;
            this.incrementalButton.Click += new System.EventHandler(this.incrementalButton_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Controls.Add(this.incrementalTrackBar);
            this.groupBox2.Location = new System.Drawing.Point(362, 270);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(343, 91);
            this.groupBox2.TabIndex = 7;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Number of samples";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 67);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(0, 13);
            this.label2.TabIndex = 3;
            // 
            // incrementalTrackBar
            // 
            this.incrementalTrackBar.Location = new System.Drawing.Point(0, 19);
            this.incrementalTrackBar.Maximum = 60;
            this.incrementalTrackBar.Minimum = 1;
            this.incrementalTrackBar.Name = "incrementalTrackBar";
            this.incrementalTrackBar.Size = new System.Drawing.Size(340, 45);
            this.incrementalTrackBar.TabIndex = 2;
            this.incrementalTrackBar.Value = 1;
            this.incrementalTrackBar.ValueChanged += new System.EventHandler(this.incrementalTrackBar_ValueChanged);
            // 
            // dataGridView1
            // 
            this.dataGridView1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Location = new System.Drawing.Point(362, 368);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.Size = new System.Drawing.Size(340, 217);
            this.dataGridView1.TabIndex = 8;
            // 
            // disableDrawCheckBox
            // 
            this.disableDrawCheckBox.AutoSize = true;
            this.disableDrawCheckBox.Location = new System.Drawing.Point(13, 368);
            this.disableDrawCheckBox.Name = "disableDrawCheckBox";
            this.disableDrawCheckBox.Size = new System.Drawing.Size(111, 17);
            this.disableDrawCheckBox.TabIndex = 9;
            this.disableDrawCheckBox.Text = "Disable draw calls";
            this.disableDrawCheckBox.UseVisualStyleBackColor = true;
            this.disableDrawCheckBox.CheckedChanged += new System.EventHandler(this.disableDrawCheckBox_CheckedChanged);
            // 
            // cmonitorButton
            // 
            this.cmonitorButton.Location = new System.Drawing.Point(116, 13);
            this.cmonitorButton.Name = "cmonitorButton";
            this.cmonitorButton.Size = new System.Drawing.Size(97, 23);
            this.cmonitorButton.TabIndex = 10;
            this.cmonitorButton.Text = "Counter Monitor";
            this.cmonitorButton.UseVisualStyleBackColor = true;
            this.cmonitorButton.Click += new System.EventHandler(this.cmonitor_Click);
            // 
            // fullMonitorButton
            // 
            this.fullMonitorButton.Location = new System.Drawing.Point(13, 391);
            this.fullMonitorButton.Name = "fullMonitorButton";
            this.fullMonitorButton.Size = new System.Drawing.Size(75, 23);
            this.fullMonitorButton.TabIndex = 11;
            this.fullMonitorButton.Text = "Full Monitor";
            this.fullMonitorButton.UseVisualStyleBackColor = true;
            this.fullMonitorButton.Click += new System.EventHandler(this.fullMonitorButton_Click);
            // 
            // cpuBar
            // 
            this.cpuBar.Location = new System.Drawing.Point(65, 42);
            this.cpuBar.Name = "cpuBar";
            this.cpuBar.Size = new System.Drawing.Size(100, 23);
            this.cpuBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.cpuBar.TabIndex = 12;
            // 
            // gpuBar
            // 
            this.gpuBar.Location = new System.Drawing.Point(65, 71);
            this.gpuBar.Name = "gpuBar";
            this.gpuBar.Size = new System.Drawing.Size(100, 23);
            this.gpuBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.gpuBar.TabIndex = 13;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.inDrawsLabel);
            this.groupBox3.Controls.Add(this.label7);
            this.groupBox3.Controls.Add(this.inDrawsBar);
            this.groupBox3.Controls.Add(this.gpuBusyLabel);
            this.groupBox3.Controls.Add(this.gpuBusyBar);
            this.groupBox3.Controls.Add(this.label5);
            this.groupBox3.Controls.Add(this.gpuLabel);
            this.groupBox3.Controls.Add(this.cpuLabel);
            this.groupBox3.Controls.Add(this.label4);
            this.groupBox3.Controls.Add(this.label3);
            this.groupBox3.Controls.Add(this.cpuBar);
            this.groupBox3.Controls.Add(this.gpuBar);
            this.groupBox3.Location = new System.Drawing.Point(13, 420);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(260, 165);
            this.groupBox3.TabIndex = 14;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Timing";
            // 
            // inDrawsLabel
            // 
            this.inDrawsLabel.AutoSize = true;
            this.inDrawsLabel.Location = new System.Drawing.Point(171, 141);
            this.inDrawsLabel.Name = "inDrawsLabel";
            this.inDrawsLabel.Size = new System.Drawing.Size(24, 13);
            this.inDrawsLabel.TabIndex = 23;
            this.inDrawsLabel.Text = "0 %";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(9, 131);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(46, 13);
            this.label7.TabIndex = 22;
            this.label7.Text = "InDraws";
            // 
            // inDrawsBar
            // 
            this.inDrawsBar.Location = new System.Drawing.Point(65, 131);
            this.inDrawsBar.Name = "inDrawsBar";
            this.inDrawsBar.Size = new System.Drawing.Size(100, 23);
            this.inDrawsBar.TabIndex = 21;
            // 
            // gpuBusyLabel
            // 
            this.gpuBusyLabel.AutoSize = true;
            this.gpuBusyLabel.Location = new System.Drawing.Point(171, 111);
            this.gpuBusyLabel.Name = "gpuBusyLabel";
            this.gpuBusyLabel.Size = new System.Drawing.Size(24, 13);
            this.gpuBusyLabel.TabIndex = 20;
            this.gpuBusyLabel.Text = "0 %";
            // 
            // gpuBusyBar
            // 
            this.gpuBusyBar.Location = new System.Drawing.Point(65, 101);
            this.gpuBusyBar.Name = "gpuBusyBar";
            this.gpuBusyBar.Size = new System.Drawing.Size(100, 23);
            this.gpuBusyBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.gpuBusyBar.TabIndex = 19;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(9, 101);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(53, 13);
            this.label5.TabIndex = 18;
            this.label5.Text = "GPUBusy";
            // 
            // gpuLabel
            // 
            this.gpuLabel.AutoSize = true;
            this.gpuLabel.Location = new System.Drawing.Point(171, 81);
            this.gpuLabel.Name = "gpuLabel";
            this.gpuLabel.Size = new System.Drawing.Size(29, 13);
            this.gpuLabel.TabIndex = 17;
            this.gpuLabel.Text = "0 ms";
            // 
            // cpuLabel
            // 
            this.cpuLabel.AutoSize = true;
            this.cpuLabel.Location = new System.Drawing.Point(171, 52);
            this.cpuLabel.Name = "cpuLabel";
            this.cpuLabel.Size = new System.Drawing.Size(29, 13);
            this.cpuLabel.TabIndex = 16;
            this.cpuLabel.Text = "0 ms";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(9, 71);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(30, 13);
            this.label4.TabIndex = 15;
            this.label4.Text = "GPU";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(9, 42);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(29, 13);
            this.label3.TabIndex = 14;
            this.label3.Text = "CPU";
            // 
            // ProfileMonitorWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(720, 597);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.fullMonitorButton);
            this.Controls.Add(this.cmonitorButton);
            this.Controls.Add(this.disableDrawCheckBox);
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.incrementalButton);
            this.Controls.Add(this.incrementalTextBox);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.tmonitorButton);
            this.Name = "ProfileMonitorWindow";
            this.TabText = "ProfileMonitorWindow";
            this.Text = "ProfileMonitorWindow";
            ((System.ComponentModel.ISupportInitialize)(this.monitorTrackBar)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.incrementalTrackBar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }    
}
