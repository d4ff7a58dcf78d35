// Stand-in for the thread-trace visualizer library's control (see TTVBuilder.cs for the trace layout
// it reads): one timeline row per wave, tiled with its instructions and the waits between them,
// under group rows for the hardware levels that the display options turn on. The info panel turns
// levels on and off and tells about the clicked item.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using LANLETRA.GDTControls.Timeline;

namespace LANLETRAThreadTraceVisualizer
{
    public class ThreadTraceVisualizer : UserControl
    {
        public delegate void StatusChangedHandler(ThreadTraceVisualizer sender, EventArgs e);
        public delegate void OnDisplayOptionsChanged(object sender, TTVDisplayOptions options);
        public delegate void OnTimelineItemDoubleClicked(object sender, TimelineItem item);

        public event StatusChangedHandler StatusChanged;
        /// <summary>
        /// Raised on every change of the options: from SetDisplayOptions and from the info panel.
        /// </summary>
        public event OnDisplayOptionsChanged DisplayOptionsChanged;
        public event OnTimelineItemDoubleClicked TimelineItemDoubleClicked;

        private static readonly Color WaitColor = Color.LightGray;

        private readonly TTVInstanceType instanceType;
        private readonly List<TTVWave> waves;
        private TTVDisplayOptions options;
        private TimelineControl timeline;
        private Panel infoPanel;
        private FlowLayoutPanel levelsPanel;
        private Label infoLabel;
        private bool displayed;
        private bool showInfoPanel = true;
        private bool updatingLevels;

        internal ThreadTraceVisualizer(TTVInstanceType instanceType, List<TTVWave> waves)
        {
            this.instanceType = instanceType;
            this.waves = waves;
            this.waves.Sort(CompareLocation);
            options = instanceType == TTVInstanceType.SI ? (TTVDisplayOptions)new TTVDisplayOptionsSI() : new TTVDisplayOptionsEG();

            timeline = new TimelineControl();
            timeline.Dock = DockStyle.Fill;
            // A trace lasts microseconds, so the ruler's milliseconds need more places.
            timeline.TimeGrid.TimelineNumberMarkerFormatString = "F6";
            timeline.TimelineItemClickedEvent += new OnTimelineItemClicked(Timeline_ItemClicked);
            timeline.TimelineItemDoubleClickedEvent += new OnTimelineItemClicked(Timeline_ItemDoubleClicked);

            levelsPanel = new FlowLayoutPanel();
            levelsPanel.Dock = DockStyle.Top;
            levelsPanel.FlowDirection = FlowDirection.TopDown;
            levelsPanel.AutoSize = true;
            levelsPanel.Controls.Add(new Label { Text = "Show:", AutoSize = true });
            // One check box per Show property of the family's options.
            foreach (PropertyInfo level in options.GetType().GetProperties())
            {
                if (level.PropertyType == typeof(bool) && level.Name.StartsWith("Show"))
                {
                    CheckBox checkBox = new CheckBox();
                    checkBox.Text = Regex.Replace(level.Name.Substring(4), "(?<=[a-z])(?=[A-Z])", " ");
                    checkBox.Tag = level;
                    checkBox.AutoSize = true;
                    checkBox.CheckedChanged += new EventHandler(Level_CheckedChanged);
                    levelsPanel.Controls.Add(checkBox);
                }
            }

            infoLabel = new Label();
            infoLabel.Dock = DockStyle.Fill;
            infoLabel.Padding = new Padding(3);

            infoPanel = new Panel();
            infoPanel.Dock = DockStyle.Right;
            infoPanel.Width = 180;
            infoPanel.BorderStyle = BorderStyle.FixedSingle;
            infoPanel.Controls.Add(infoLabel);
            infoPanel.Controls.Add(levelsPanel);

            Controls.Add(timeline);
            Controls.Add(infoPanel);
        }

        public string Status { get; private set; }

        // The stand-in draws one timeline and its traces carry no markers, so these are only kept.
        public bool LinkTimelines { get; set; }
        public bool ShowBottomTimeline { get; set; }
        public bool ShowDispatchMarkers { get; set; }
        public bool ShowDrawCallMarkers { get; set; }
        public bool ShowTimeResetMarkers { get; set; }

        public bool ShowInfoPanel
        {
            get { return showInfoPanel; }
            set
            {
                showInfoPanel = value;
                infoPanel.Visible = value;
            }
        }

        public TTVInstanceType GetInstanceType()
        {
            return instanceType;
        }

        /// <summary>
        /// Takes a copy of the options; once displayed, the rows are redrawn at once.
        /// </summary>
        public void SetDisplayOptions(TTVDisplayOptions options)
        {
            this.options = options.Copy();

            updatingLevels = true;
            foreach (Control control in levelsPanel.Controls)
            {
                CheckBox checkBox = control as CheckBox;
                if (checkBox != null)
                {
                    checkBox.Checked = (bool)((PropertyInfo)checkBox.Tag).GetValue(this.options, null);
                }
            }
            updatingLevels = false;

            if (displayed)
            {
                BuildRows();
            }
            if (DisplayOptionsChanged != null)
            {
                DisplayOptionsChanged(this, this.options);
            }
        }

        public void Display()
        {
            displayed = true;
            BuildRows();
        }

        private void BuildRows()
        {
            timeline.Reset();
            if (options.UtilizationShown)
            {
                AddUtilizationRow();
            }

            Dictionary<string, TimelineBranch> groups = new Dictionary<string, TimelineBranch>();
            int instructionCount = 0;
            foreach (TTVWave wave in waves)
            {
                TimelineBranch parent = null;
                string key = string.Empty;
                foreach (string title in options.GroupPath(wave))
                {
                    key += "/" + title;
                    TimelineBranch group;
                    if (!groups.TryGetValue(key, out group))
                    {
                        group = AddBranch(parent, title);
                        groups.Add(key, group);
                    }
                    parent = group;
                }
                AddWaveItems(AddBranch(parent, "Wave " + wave.Id), wave);
                instructionCount += wave.Instructions.Count;
            }

            string summary = waves.Count + " waves, " + instructionCount + " instructions";
            infoLabel.Text = summary;
            SetStatus(summary);
        }

        private TimelineBranch AddBranch(TimelineBranch parent, string title)
        {
            TimelineBranch branch = (parent == null) ? new TimelineBranch(timeline) : new TimelineBranch(parent);
            branch.Text = title;
            if (parent == null)
            {
                timeline.AddBranch(branch);
            }
            else
            {
                parent.AddSubBranch(branch);
            }
            return branch;
        }

        /// <summary>
        /// Tiles the wave's time with its instructions and, between them, waits.
        /// </summary>
        private void AddWaveItems(TimelineBranch row, TTVWave wave)
        {
            ulong time = wave.Start;
            foreach (TTVInstruction instruction in wave.Instructions)
            {
                if (instruction.Start > time)
                {
                    AddItem(row, time, instruction.Start, "wait", WaitColor, wave);
                }
                AddItem(row, instruction.Start, instruction.End, KindName(instruction.Kind), KindColor(instruction.Kind), instruction);
                time = Math.Max(time, instruction.End);
            }
            if (wave.End > time || wave.Instructions.Count == 0)
            {
                AddItem(row, time, wave.End, (wave.Instructions.Count == 0) ? "Wave " + wave.Id : "wait", WaitColor, wave);
            }
        }

        /// <summary>
        /// One item per stretch of time with the same number of running waves, as high as that
        /// number is against the most that ever run at once.
        /// </summary>
        private void AddUtilizationRow()
        {
            List<KeyValuePair<ulong, int>> changes = new List<KeyValuePair<ulong, int>>();
            foreach (TTVWave wave in waves)
            {
                changes.Add(new KeyValuePair<ulong, int>(wave.Start, 1));
                changes.Add(new KeyValuePair<ulong, int>(wave.End, -1));
            }
            changes.Sort((a, b) => a.Key.CompareTo(b.Key));

            List<Tuple<ulong, ulong, int>> stretches = new List<Tuple<ulong, ulong, int>>();
            int running = 0;
            int most = 0;
            for (int i = 0; i < changes.Count; i++)
            {
                running += changes[i].Value;
                if (running > 0 && i + 1 < changes.Count && changes[i + 1].Key > changes[i].Key)
                {
                    stretches.Add(Tuple.Create(changes[i].Key, changes[i + 1].Key, running));
                    most = Math.Max(most, running);
                }
            }

            TimelineBranch row = AddBranch(null, "Utilization");
            foreach (Tuple<ulong, ulong, int> stretch in stretches)
            {
                TimelineItem item = AddItem(row, stretch.Item1, stretch.Item2, stretch.Item3 + " running", Color.SteelBlue, null);
                item.PercentHeight = (double)stretch.Item3 / most;
            }
        }

        private TimelineItem AddItem(TimelineBranch row, ulong start, ulong end, string text, Color color, object tag)
        {
            TimelineItem item = new TimelineItem(row, start, end);
            item.Text = text;
            item.BlockColor = color;
            item.FontColor = Color.Black;
            item.Tag = tag;
            row.AddTimelineItem(item);
            return item;
        }

        private static string KindName(TTVInstructionKind kind)
        {
            switch (kind)
            {
                case TTVInstructionKind.VectorALU: return "VALU";
                case TTVInstructionKind.ScalarALU: return "SALU";
                case TTVInstructionKind.Memory: return "memory";
                default: return "other";
            }
        }

        private static Color KindColor(TTVInstructionKind kind)
        {
            switch (kind)
            {
                case TTVInstructionKind.VectorALU: return Color.CornflowerBlue;
                case TTVInstructionKind.ScalarALU: return Color.MediumSeaGreen;
                case TTVInstructionKind.Memory: return Color.Orange;
                default: return Color.Plum;
            }
        }

        private string Place(TTVWave wave)
        {
            if (instanceType == TTVInstanceType.SI)
            {
                return string.Format("SE {0}, SA {1}, CU {2}, SIMD {3}, slot {4}", wave.ShaderEngine, wave.ShaderArray, wave.ComputeUnit, wave.Simd, wave.WaveSlot);
            }
            return string.Format("SE {0}, SIMD {1}", wave.ShaderEngine, wave.Simd);
        }

        private static int CompareLocation(TTVWave a, TTVWave b)
        {
            int[] first = { a.ShaderEngine, a.ShaderArray, a.ComputeUnit, a.Simd, a.WaveSlot };
            int[] second = { b.ShaderEngine, b.ShaderArray, b.ComputeUnit, b.Simd, b.WaveSlot };
            for (int i = 0; i < first.Length; i++)
            {
                if (first[i] != second[i])
                {
                    return first[i].CompareTo(second[i]);
                }
            }
            return (a.Start != b.Start) ? a.Start.CompareTo(b.Start) : a.Id.CompareTo(b.Id);
        }

        private void SetStatus(string status)
        {
            Status = status;
            if (StatusChanged != null)
            {
                StatusChanged(this, EventArgs.Empty);
            }
        }

        private void Level_CheckedChanged(object sender, EventArgs e)
        {
            if (!updatingLevels)
            {
                CheckBox checkBox = (CheckBox)sender;
                TTVDisplayOptions changed = options.Copy();
                ((PropertyInfo)checkBox.Tag).SetValue(changed, checkBox.Checked, null);
                SetDisplayOptions(changed);
            }
        }

        private void Timeline_ItemClicked(object sender, TimelineItem item)
        {
            TTVInstruction instruction = item.Tag as TTVInstruction;
            TTVWave wave = (instruction != null) ? instruction.Wave : item.Tag as TTVWave;
            string text = string.Format("{0}: {1} to {2} ns", item.Text, item.StartTime, item.EndTime);
            if (wave != null)
            {
                text = "Wave " + wave.Id + " (" + Place(wave) + ")\n" + text;
            }
            infoLabel.Text = text;
            SetStatus(text.Replace("\n", ", "));
        }

        private void Timeline_ItemDoubleClicked(object sender, TimelineItem item)
        {
            if (TimelineItemDoubleClicked != null)
            {
                TimelineItemDoubleClicked(this, item);
            }
        }
    }
}
