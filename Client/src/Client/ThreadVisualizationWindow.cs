/*
 * Shows a thread trace, received as raw PEF bytes from the server or read from a file, in a
 * ThreadTraceVisualizer control. UpdateView (unless CreatedForLoad is set) and LoadData both pass
 * the bytes to BeginVisualization, which rebuilds the visualizer and back button and applies
 * default root display options. Each DisplayOptionsChanged event pushes a new options object onto
 * a stack. The Back button pops the current entry and reapplies the one beneath it, with a flag
 * that keeps that reapplication from being recorded as a new view.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using LANLETRA.GDTControls.Timeline;
using LANLETRAThreadTraceVisualizer;

namespace Client
{
    public class ThreadVisualizationWindow : FeatureViewer
    {
        /// <summary>
        /// Built from the latest trace bytes; it supplies the visualizer and creates the
        /// display-option objects stored on the stack.
        /// </summary>
        private TTVBuilder visualizerBuilder;
        private System.ComponentModel.IContainer components;
        private ThreadTraceVisualizer visualizer;
        private Button backButton;
        /// <summary>
        /// Display options of views seen since the last trace was built, newest on top; the top
        /// entry is the view on screen, and Back never pops the bottom one.
        /// </summary>
        private Stack<TTVDisplayOptions> visualizationStack = new Stack<TTVDisplayOptions>();
        /// <summary>
        /// Lowered only while Back reapplies stored options, so a change event raised during that
        /// call does not push the restored view again.
        /// </summary>
        private bool saveVisualizationInStack = true;

        #region Base Class Methods

        public ThreadVisualizationWindow() : base() { }

        /// <summary>
        /// Nothing is prepared here; the trace is fetched in UpdateView or read in LoadData.
        /// </summary>
        public override bool InitializeView(out string errorMessage)
        {
            errorMessage = string.Empty;
            return (true);
        }

        public override bool UpdateView(out string errorMessage)
        {
            errorMessage = string.Empty;

            // When CreatedForLoad is set nothing is fetched and the call succeeds, leaving the
            // current view unchanged.
            if (!CreatedForLoad)
            {
                byte[] contents;
                // Requests the thread trace from the server; contents receives the reply bytes.
                if (ServerComms.Instance.SendProfilerCommand($"TT/ThreadTrace.pef", out contents, out errorMessage) == false)
                {
                    // The generic hint is used only when the failed request left no message of its
                    // own, so a specific message is kept.
                    if (errorMessage == string.Empty)
                    {
                        errorMessage = "Thread trace operation failed. Check that the hardware is supported and that the server is configured correctly.";
                    }
                    return false;
                }

                // This is a string error message and not a PEF file.
                if ((contents.Length > 5) && (contents[0] == 'E') && (contents[1] == 'r') && (contents[2] == 'r') && (contents[3] == 'o') && (contents[4] == 'r'))
                {
                    // Each byte is cast to a char and appended to the empty message, so a reply
                    // such as "Error: x" becomes that same text; bytes above 127 map to the
                    // matching U+0080–U+00FF code points.
                    for (int i = 0; i < contents.Length; i++)
                    {
                        errorMessage += ((char)contents[i]).ToString();
                    }

                    // String error message was copied to the error parameter, thus we return here.
                    return false;
                }

                // Any other reply is treated as PEF data; false means the builder produced no
                // visualizer or no root display options.
                if (BeginVisualization(contents) == false)
                {
                    errorMessage = "Unable to parse PEF file.";
                    return false;
                }
            }

            return (true);
        }

        public override bool LoadData(string filename, out string errorMessage)
        {
            // Load PEF from text file on disk.
            byte[] fileContents;
            try
            {
                // Read PEF data
                FileStream file = new FileStream(filename, FileMode.Open, FileAccess.Read);
                BinaryReader binaryReader = new BinaryReader(file);
                // The file's length sets how many bytes are read, so the whole file is loaded in
                // one call.
                long totalBytes = new System.IO.FileInfo(filename).Length;
                fileContents = binaryReader.ReadBytes((Int32)totalBytes);
                file.Close();
                file.Dispose();
                binaryReader.Close();
            }
            catch (Exception)
            {
                // Any exception while opening or reading the file, such as a missing path, ends
                // here with a generic message.
                errorMessage = "Failed to load PEF.";
                return false;
            }

            if (BeginVisualization(fileContents) == false)
            {
                errorMessage = "Unable to parse PEF file.";
                return false;
            }

            errorMessage = string.Empty;
            return (true);
        }

        #endregion

        #region Methods

        private bool BeginVisualization(byte[] traceData)
        {
            // A new trace replaces the previous controls (disposing one takes it out of the
            // window) and the views recorded for them.
            if (visualizer != null)
            {
                visualizer.Dispose();
                backButton.Dispose();
            }
            visualizationStack.Clear();

            visualizerBuilder = new TTVBuilder(traceData, 3);
            visualizer = visualizerBuilder.Visualizer;

            // Parsing happens in the builder; a null Visualizer means the bytes gave no view, and
            // the method returns false without creating controls.
            if (visualizer != null)
            {
                // Runs only now because it configures and adds the visualizer just created; it
                // also makes a new, disabled back button and subscribes this window to the
                // visualizer's events.
                InitializeComponent();

                // Default visualization options
                TTVDisplayOptions displayOptions = visualizerBuilder.GetNewDisplayOptions(TTVDisplayOptions.TimelineID.Root);
                if (displayOptions != null)
                {
                    displayOptions.Clear();

                    // The instance type decides which options subclass the builder returned and so
                    // which cast below is valid; any other type keeps the options as cleared.
                    if (visualizer.GetInstanceType() == TTVInstanceType.SI)
                    {
                        TTVDisplayOptionsSI displayOptionsSi = (TTVDisplayOptionsSI)displayOptions;
                        displayOptionsSi.ShowShaderEngine = true;
                        displayOptionsSi.ShowShaderArray = true;
                        displayOptionsSi.ShowComputeUnit = true;
                        displayOptionsSi.ShowSimd = true;
                        displayOptionsSi.ShowWaveSlot = true;
                    }
                    else if (visualizer.GetInstanceType() == TTVInstanceType.EG)
                    {
                        TTVDisplayOptionsEG displayOptionsEg = (TTVDisplayOptionsEG)displayOptions;
                        displayOptionsEg.ShowShaderEngine = true;
                        displayOptionsEg.ShowSimd = true;
                        displayOptionsEg.ShowUtilization = true;
                    }

                    // If SetDisplayOptions raises DisplayOptionsChanged, this first view becomes
                    // the bottom stack entry that Back returns to.
                    visualizer.SetDisplayOptions(displayOptions);
                    visualizer.Display();

                    return true;
                }
            }
            // False covers both a trace with no visualizer and a root with no display options; in
            // the second case the new controls remain in the window.
            return false;
        }

        #endregion

        #region Event Handlers

        private void Visualizer_StatusChanged(ThreadTraceVisualizer sender, EventArgs e)
        {
            // Mirrors the visualizer's status text in the main window's status bar.
            MainForm.Instance.StatusBarText = sender.Status;
        }

        private void Visualizer_TimelineItemDoubleClicked(object sender, TimelineItem item)
        {
        }

        private void SetVisualizationToPrevious()
        {
            // Needs two entries, the view on screen and one to restore; with one entry Back does
            // nothing.
            if (visualizationStack.Count > 1)
            {
                visualizationStack.Pop();
                // Example: entries A, B, C with C on screen; Back pops C, applies B without
                // pushing it, and leaves A, B.
                saveVisualizationInStack = false;
                TTVDisplayOptions displayOptions = visualizationStack.Peek();
                visualizer.SetDisplayOptions(displayOptions);
                saveVisualizationInStack = true;

                // Only the first view remains, so the button stays disabled until another change
                // is pushed.
                if (visualizationStack.Count == 1)
                {
                    backButton.Enabled = false;
                }
            }
        }

        #endregion

        #region Display Options

        /// <summary>
        /// Returns to the previous visualization data.
        /// </summary>
        private void BackButton_Click(object sender, EventArgs e)
        {
            SetVisualizationToPrevious();
        }

        /// <summary>
        /// Tracks change in visualization data.
        /// </summary>
        /// <param name="sender">Visualizer</param>
        /// <param name="options">New display options.</param>
        private void visualizer_DisplayOptionsChanged(object sender, TTVDisplayOptions options)
        {
            if (saveVisualizationInStack)
            {
                // The builder makes a new options object from the one passed in; that object, not
                // the event argument, is stored, and a null result is not recorded.
                TTVDisplayOptions newOptions = visualizerBuilder.GetNewDisplayOptions(options);
                if (newOptions != null)
                {
                    visualizationStack.Push(newOptions);

                    // The button turns on once there is an earlier view to return to.
                    if (visualizationStack.Count > 1)
                    {
                        backButton.Enabled = true;
                    }
                }
            }
        }

        #endregion

        #region Window Form Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.backButton = new Button();
            this.SuspendLayout();
            // 
            // visualizer
            // 
            this.visualizer.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left)
            | AnchorStyles.Right;
            this.visualizer.LinkTimelines = false;
            this.visualizer.Location = new Point(0, 32);
            this.visualizer.Name = "visualizer";
            this.visualizer.ShowBottomTimeline = false;
            this.visualizer.ShowDispatchMarkers = false;
            this.visualizer.ShowDrawCallMarkers = false;
            this.visualizer.ShowInfoPanel = true;
            this.visualizer.ShowTimeResetMarkers = false;
            this.visualizer.Size = new Size(696, 428);
            this.visualizer.TabIndex = 0;
            this.visualizer.StatusChanged += new ThreadTraceVisualizer.StatusChangedHandler(Visualizer_StatusChanged);
            this.visualizer. DisplayOptionsChanged += new ThreadTraceVisualizer.OnDisplayOptionsChanged(visualizer_DisplayOptionsChanged);
            this.visualizer.TimelineItemDoubleClicked += new ThreadTraceVisualizer.OnTimelineItemDoubleClicked(Visualizer_TimelineItemDoubleClicked);
            // 
            // BackButton
            // 
            this.backButton.Enabled = false;
            this.backButton.Location = new Point(12, 3);
            this.backButton.Name = "backButton";
            this.backButton.Size = new Size(75, 23);
            this.backButton.TabIndex = 1;
            this.backButton.Text = "Back";
            this.backButton.UseVisualStyleBackColor = true;
            this.backButton.Click += new System.EventHandler(this.BackButton_Click);
            // 
            // ThreadVisualizationWindow
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(694, 459);
            this.Controls.Add(this.backButton);
            this.Controls.Add(this.visualizer);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "ThreadVisualizationWindow";
            this.TabText = "Thread Visualization Window";
            this.Text = "Thread Visualization Window";
            this.ResumeLayout(false);

        }

        #endregion
    }
}
