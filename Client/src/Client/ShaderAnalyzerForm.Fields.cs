/*
 * Edits a shader source, compiles it with an external compiler on a BackgroundWorker, and shows
 * each device's IL and ISA side by side with its statistics. A compile writes the editor text to a
 * temporary copy, builds the command line from the tool strip and the flag map, and disables the
 * UI. SAWorker_RunWorkerCompleted then lets ReadResults fill FullDataTable and the ASIC boxes,
 * whose change handlers load each device's output files. bCompiling blocks overlapping runs and
 * drops stale completions. The PerfStats views turn a device's register and LDS usage into waves
 * per SIMD by matching it against the reference buttons' ranges.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace Client
{
    /// <summary>
    /// The rest of the shader analyzer: its fields and controls, the constructor, the file and
    /// compile commands of its tool strip, and the result views. Compiling runs the shader compiler
    /// named by the SACompilerPath setting in a worker:
    /// compiler -s "format" -t target [-e entry] [flags] -o "temp\work" "temp\work.ext"
    /// which writes work_device.il, work_device.isa for each device and work.csv with one row of
    /// statistics per device, or prints its errors and exits with a non-zero code.
    /// </summary>
    public partial class ShaderAnalyzerForm : FeatureViewer
    {
        /// <summary>
        /// Scintilla marker numbers used for the source lines.
        /// </summary>
        private enum MarkerOutline
        {
            BOOKMARK = 0,
            ERROR = 1,
            HIGHLIGHT = 2
        }

        // Statistics names: the column headers of the compiler's statistics file.
        private const string USED_SGPRS_STR = "Used SGPRs";
        private const string AVAILABLE_SGPRS_STR = "Available SGPRs";
        private const string USED_VGPRS_STR = "Used VGPRs";
        private const string AVAILABLE_VGPRS_STR = "Available VGPRs";
        private const string USED_LDS_STR = "Used LDS";
        private const string AVAILABLE_LDS_STR = "Available LDS";
        /// <summary>
        /// GenGraphicalStats compares this column's value with "0" as text, so exactly "0" is the
        /// only value reported as having no impact.
        /// </summary>
        private const string SCRATCH_REGS_STR = "Scratch Memory";
        private const string ISA_SIZE_STR = "ISA Size";
        private const string WAVEFRONT_SIZE_STR = "Wavefront Size";

        /// <summary>
        /// Seconds a compile may take before the analyzer stops waiting for it.
        /// </summary>
        private const int SA_COMPILE_TIMEOUT = 60;

        private static readonly Color ReadOnlyGray = Color.FromArgb(240, 240, 240);

        // Instance fields, because the designer's code uses them for the format list.
        private readonly string FORMAT_HLSL = "HLSL";
        /// <summary>
        /// Each format string is passed in quotes to the compiler's -s option, which the space in
        /// D3D ASM needs. The same strings are compared with strShaderCodeFormat to choose the
        /// editor language and the file extension.
        /// </summary>
        private readonly string FORMAT_D3D_ASM = "D3D ASM";
        private readonly string FORMAT_GLSL = "GLSL";

        /// <summary>
        /// codeScintilla1 holds the source, codeScintilla2 the IL and codeScintilla3 the ISA.
        /// resultScintilla1 shows the analyzer's own messages and resultScintilla2 the compiler's
        /// printed output.
        /// </summary>
        private MyScintilla codeScintilla1;
        private MyScintilla codeScintilla2;
        private MyScintilla codeScintilla3;
        private MyScintilla resultScintilla1;
        private MyScintilla resultScintilla2;

        /// <summary>
        /// Screen DPI divided by 96, set in the constructor; 1.0 at 96 DPI, 1.5 at 144 DPI.
        /// </summary>
        private float fUiScale = 1.0f;
        /// <summary>
        /// The cell formatters index this list with 10 minus a wave count, so it must hold at least
        /// ten colours: index 0 is for 10 waves and index 9 for 1 wave.
        /// </summary>
        private List<Color> ColorList = new List<Color>();
        private int[,] arrSgprsSimdLvl;
        /// <summary>
        /// One column per header of the statistics file and one row per device. ReadResults
        /// rebuilds it, and the statistics views read it by row index, which matches the item index
        /// of the ASIC boxes.
        /// </summary>
        private DataTable FullDataTable = new DataTable();
        private List<string> D3dTargetList = new List<string> { "ps_5_0", "vs_5_0", "cs_5_0", "ds_5_0", "gs_5_0", "hs_5_0", "lib_5_0", "tx_1_0" };
        private List<string> OglTargetList = new List<string> { "Vertex", "Fragment" };
        /// <summary>
        /// Keyed by the flag text. Every flag whose State is true is appended to the command line,
        /// after a space, in the dictionary's enumeration order. The options dialog receives this
        /// map by ref.
        /// </summary>
        private Dictionary<string, CompilerFlag> compilerFlagMap = new Dictionary<string, CompilerFlag>
        {
            { "-Od", new CompilerFlag("-Od", "Skip optimization: the instructions are not scheduled.", false) },
            { "-Zi", new CompilerFlag("-Zi", "Debug information: each IL instruction is followed by its source line.", false) }
        };

        // The user's file, and the copy in the temporary folder that is compiled.
        private string strSourceUser = string.Empty;
        private string strSourceFolder = string.Empty;
        private string strSourceNoExt = string.Empty;
        private string strSourceExt = string.Empty;
        /// <summary>
        /// Full path of the compiled copy, rebuilt on every compile from strSourceWorkNoExt and an
        /// extension.
        /// </summary>
        private string strSourceWork = string.Empty;
        /// <summary>
        /// Chosen on the first compile and kept afterwards, so later compiles, the output files and
        /// the clean-up at close all share one base name; e.g. Blur.hlsl gives Blur_SA.
        /// </summary>
        private string strSourceWorkNoExt = string.Empty;
        /// <summary>
        /// Created in the constructor; every compile input and output is written here.
        /// </summary>
        private string strTempDirectory = Path.Combine(Path.GetTempPath(), "ShaderAnalyzer");

        /// <summary>
        /// Copied from the editor on every text change by CodeScintilla1_TextChanged.
        /// </summary>
        private string strUserCodeBuffer = string.Empty;
        /// <summary>
        /// The text as of the last successful load or save.
        /// </summary>
        private string strSavedFileContent = string.Empty;
        /// <summary>
        /// The IL and ISA shown for the selected devices. A non-empty value means results exist,
        /// which is what lets an edit mark them as outdated.
        /// </summary>
        private string strILCode = string.Empty;
        private string strISACode = string.Empty;
        private string strShaderCodeFormat = string.Empty;
        private string strOriWndTitle = string.Empty;

        /// <summary>
        /// When true, choosing a device in one ASIC box selects the same device in the others.
        /// </summary>
        private bool bSyncAsicSelect = false;
        /// <summary>
        /// The ASIC most recently synced. It stops SyncAsicCombos from recursing through the change
        /// events its own selections raise.
        /// </summary>
        private string strSyncAsic = string.Empty;

        /// <summary>
        /// A new worker is created for each compile.
        /// </summary>
        private BackgroundWorker SAWorker;
        /// <summary>
        /// Ticks while a compile runs and drives its time-out (MyTimerTick).
        /// </summary>
        private System.Windows.Forms.Timer myTimer = new System.Windows.Forms.Timer();
        private DateTime CliStartTime;
        /// <summary>
        /// True from the start of a compile until its completion is handled. While it is set, a
        /// second F7 or click is ignored, and a completion that arrives after it was cleared is
        /// dropped.
        /// </summary>
        private bool bCompiling = false;
        /// <summary>
        /// The analyzer's own log for the current compile: a header, the progress text, then one
        /// outcome line. FillOutput shows it.
        /// </summary>
        private string strFullOutput = string.Empty;
        private string strProgressDots = string.Empty;

        /// <summary>
        /// Splitter positions restored when the panel count changes. A value of 0 means no position
        /// was stored, and the splitter stays where it is.
        /// </summary>
        private int iSplitDistDoubleMain;
        private int iSplitDistTripleMain;
        private int iSplitDistDouble2nd;
        private int iSplitDistTriple2nd;

        public ShaderAnalyzerForm()
        {
            InitializeComponent();

            // The designer leaves the code and output panels empty.
            codeScintilla1 = AddScintilla(SplitConTopMain.Panel1);
            codeScintilla2 = AddScintilla(splitCtrlTop2nd.Panel1);
            codeScintilla3 = AddScintilla(splitCtrlTop2nd.Panel2);
            // The Outputs tab is split as well: Panel1 gets the analyzer's messages and Panel2 the
            // compiler's output.
            SplitContainer outputSplit = new SplitContainer();
            outputSplit.Dock = DockStyle.Fill;
            tabOutputs.Controls.Add(outputSplit);
            resultScintilla1 = AddScintilla(outputSplit.Panel1);
            resultScintilla2 = AddScintilla(outputSplit.Panel2);
            // Both handlers run on every text change, in the order they are added.
            codeScintilla1.TextChanged += new EventHandler(HandleTextInserted);
            codeScintilla1.TextChanged += new EventHandler(CodeScintilla1_TextChanged);

            using (Graphics graphics = CreateGraphics())
            {
                // 96 DPI is the 100% baseline, so 120 DPI gives 1.25.
                fUiScale = graphics.DpiX / 96.0f;
            }
            // Creates the folder when it is absent; an existing folder is left as it is.
            Directory.CreateDirectory(strTempDirectory);

            // 500 ms between ticks.
            myTimer.Interval = 500;
            myTimer.Tick += new EventHandler(MyTimerTick);
            // KeyPreview lets the form see F7 before the focused editor does.
            KeyPreview = true;
            KeyDown += new KeyEventHandler(ShaderAnalyzerForm_KeyDown);

            // Panel 1 holds the source, panel 2 its IL and panel 3 its ISA.
            tsCBoxCodeType1.Enabled = false;
            // One-item boxes, disabled because the content type of these panels is fixed.
            tsCBoxCodeType2.Items.Add("IL");
            tsCBoxCodeType2.SelectedIndex = 0;
            tsCBoxCodeType2.Enabled = false;
            tsCBoxCodeType3.Items.Add("ISA");
            tsCBoxCodeType3.SelectedIndex = 0;
            tsCBoxCodeType3.Enabled = false;
            tsComboAsic1.Enabled = false;
            tsComboBoxSelectPanels.Items.AddRange(new object[] { "Single", "Double", "Triple" });
            tsComboBoxSelectPanels.SelectedIndexChanged += new EventHandler(TSComboBoxSelectPanels_SelectedIndexChanged);
            // The handler is already attached, so this selection runs it once and lays the panels
            // out as Triple.
            tsComboBoxSelectPanels.SelectedItem = "Triple";

            // The reference strips are as wide as their buttons (toolStripLDS_Resize) and scroll in
            // their panel, so they are not docked.
            toolStripSGPRs.Dock = DockStyle.None;
            toolStripVGPRs.Dock = DockStyle.None;
            toolStripLDS.Dock = DockStyle.None;

            SetScintillaStyles();
            SetCodeLanguage(codeScintilla2, "asm");
            SetCodeLanguage(codeScintilla3, "asm");
            SetRefTableInfo();

            // The designer's result columns are replaced by ClearResults' own.
            dgvTop.Columns.Clear();
            dgvBottom.Columns.Clear();
            // Runs after the designer's columns are gone, so the grids hold only the columns
            // ClearResults sets up.
            ClearResults();
            ClearAllCodeData();
            // The format box starts on HLSL; LoadData later picks a format from the file's
            // extension.
            tsCBoxShaderCodeFormat.SelectedItem = FORMAT_HLSL;
        }

        /// <summary>
        /// The analyzer works on local files only, so there is nothing to fetch.
        /// </summary>
        public override bool UpdateView(out string errorMessage)
        {
            errorMessage = string.Empty;
            return true;
        }

        /// <summary>
        /// Docks a new editor to fill the given panel and returns it; the caller keeps the only
        /// reference.
        /// </summary>
        private MyScintilla AddScintilla(Control panel)
        {
            MyScintilla scintilla = new MyScintilla();
            scintilla.Dock = DockStyle.Fill;
            panel.Controls.Add(scintilla);
            // In front, so it fills the space that the panel's tool strip leaves.
            scintilla.BringToFront();
            return scintilla;
        }

        #region Shader File Management

        /// <summary>
        /// Loads a shader source; the format is taken from the file's extension.
        /// </summary>
        public override bool LoadData(string filename, out string errorMessage)
        {
            string code;
            try
            {
                // The file is read before anything is cleared, so a failed read leaves the current
                // code and results untouched.
                code = File.ReadAllText(filename);
            }
            catch (Exception)
            {
                // The exception's own text is dropped; only the path is reported.
                errorMessage = "Unable to read the shader " + filename;
                return false;
            }

            ClearResults();
            ClearAllCodeData();
            // Old file fields are cleared first, so none survive, and are then filled from the new
            // path.
            ClearSourceFileInfo();
            SetSourceFileInfo(filename);

            // strSourceExt is lower case without the dot, so Shader.ASM counts as asm. Any other
            // extension, such as fx, falls back to HLSL.
            if (strSourceExt == "asm")
            {
                tsCBoxShaderCodeFormat.SelectedItem = FORMAT_D3D_ASM;
            }
            else if (strSourceExt == "glsl" || strSourceExt == "vs" || strSourceExt == "fs")
            {
                tsCBoxShaderCodeFormat.SelectedItem = FORMAT_GLSL;
            }
            else
            {
                tsCBoxShaderCodeFormat.SelectedItem = FORMAT_HLSL;
            }

            strSavedFileContent = code;
            LoadScintillaText(codeScintilla1, code, false);
            PopulatePickEntryPoints(code, true);

            errorMessage = string.Empty;
            return true;
        }

        /// <summary>
        /// Saves the source; the file becomes the analyzer's file.
        /// </summary>
        public override bool SaveData(string filename, out string errorMessage)
        {
            try
            {
                // Writes the editor text as it is, replacing any existing file.
                File.WriteAllText(filename, codeScintilla1.Text);
            }
            catch (Exception)
            {
                errorMessage = "Unable to save the shader to " + filename;
                return false;
            }

            // The file becomes the analyzer's file and its saved text only after the write
            // succeeds.
            SetSourceFileInfo(filename);
            strUserCodeBuffer = codeScintilla1.Text;
            strSavedFileContent = strUserCodeBuffer;

            errorMessage = string.Empty;
            return true;
        }

        /// <summary>
        /// Splits the full path into a folder, a base name and a lower-case extension without the
        /// dot, then stores each one in the settings. For example, C:\s\Blur.HLSL gives C:\s, Blur
        /// and hlsl.
        /// </summary>
        private void SetSourceFileInfo(string filename)
        {
            strSourceUser = Path.GetFullPath(filename);
            strSourceFolder = Path.GetDirectoryName(strSourceUser);
            strSourceNoExt = Path.GetFileNameWithoutExtension(strSourceUser);
            strSourceExt = Path.GetExtension(strSourceUser).TrimStart('.').ToLowerInvariant();

            GlobalSettings.Instance.SetStringData("SASourceUser", strSourceUser);
            GlobalSettings.Instance.SetStringData("SASourceFolder", strSourceFolder);
            GlobalSettings.Instance.SetStringData("SASourceUserNoExt", strSourceNoExt);
            GlobalSettings.Instance.SetStringData("SASourceUserExtOnly", strSourceExt);
            GlobalSettings.Instance.SerializeSettings();

            // The tab title is set only once the form is hosted in a parent, so it is never set
            // during construction.
            if (this.Parent != null)
            {
                this.TabText = "Shader Analyzer - " + Path.GetFileName(strSourceUser);
                ShowHideEvent(this, EventArgs.Empty);
            }
        }

        private void NewFile(object sender, EventArgs e)
        {
            // Returns at once when PromptSaveCancel returns false, and nothing is cleared.
            if (!PromptSaveCancel())
            {
                return;
            }

            ClearResults();
            ClearAllCodeData();
            ClearSourceFileInfo();
        }

        private void LoadFile(object sender, EventArgs e)
        {
            if (!PromptSaveCancel())
            {
                return;
            }

            using (OpenFileDialog openFileDialog = new OpenFileDialog())
            {
                // The second filter entry lets any file be opened; LoadData then treats an unknown
                // extension as HLSL.
                openFileDialog.Filter = "Shader Files (*.hlsl;*.fx;*.asm;*.glsl;*.vs;*.fs)|*.hlsl;*.fx;*.asm;*.glsl;*.vs;*.fs|All Files (*.*)|*.*";
                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    string errorMessage;
                    if (!LoadData(openFileDialog.FileName, out errorMessage))
                    {
                        MainForm.Instance.ReportError(errorMessage, string.Empty);
                    }
                }
            }
        }

        private void SaveFile(object sender, EventArgs e)
        {
            // A shader that was never saved has no path yet, so Save behaves as Save As.
            if (strSourceUser.Length == 0)
            {
                SaveAs(sender, e);
                return;
            }

            string errorMessage;
            if (!SaveData(strSourceUser, out errorMessage))
            {
                MainForm.Instance.ReportError(errorMessage, string.Empty);
            }
        }

        private void SaveAs(object sender, EventArgs e)
        {
            using (SaveFileDialog saveFileDialog = new SaveFileDialog())
            {
                saveFileDialog.Filter = "Shader Files (*.hlsl;*.fx;*.asm;*.glsl;*.vs;*.fs)|*.hlsl;*.fx;*.asm;*.glsl;*.vs;*.fs|All Files (*.*)|*.*";
                // Offers the current file's name, or NewShader.hlsl for a new shader.
                saveFileDialog.FileName = (strSourceUser.Length > 0) ? Path.GetFileName(strSourceUser) : "NewShader.hlsl";
                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    string errorMessage;
                    if (!SaveData(saveFileDialog.FileName, out errorMessage))
                    {
                        MainForm.Instance.ReportError(errorMessage, string.Empty);
                    }
                }
            }
        }

        #endregion

        #region Compile

        private void TSBtnCompileOptions_Click(object sender, EventArgs e)
        {
            using (ShaderCompilerOptionsDialog optionsDialog = new ShaderCompilerOptionsDialog())
            {
                // The map goes by ref, so the next compile reads whatever the dialog leaves in it.
                // The current target goes along too.
                optionsDialog.SetData(ref compilerFlagMap, tsCBoxTarget.Text);
                optionsDialog.ShowDialog(this);
            }
        }

        private void ShaderAnalyzerForm_KeyDown(object sender, KeyEventArgs e)
        {
            // F7 compiles only while the tool strip is enabled, and a running compile disables it.
            if (e.KeyCode == Keys.F7 && toolStripSAnalyzer.Enabled)
            {
                CompileShaderAnalyzer(sender, e);
            }
        }

        /// <summary>
        /// Compiles the editor's code, saved or not, from a copy in the temporary folder. The tool
        /// strip and the code stay disabled until the compiler ends or times out (MyTimerTick).
        /// </summary>
        private void CompileShaderAnalyzer(object sender, EventArgs e)
        {
            if (bCompiling)
            {
                return;
            }

            ClearResults();
            StoreSAPageData();

            // With no file loaded, the base name is NewShader_SA.
            if (strSourceWorkNoExt.Length == 0)
            {
                strSourceWorkNoExt = ((strSourceNoExt.Length > 0) ? strSourceNoExt : "NewShader") + "_SA";
                GlobalSettings.Instance.SetStringData("SASourceWorkNoExt", strSourceWorkNoExt);
            }
            // The saved file's extension is used when there is one. A new shader gets an extension
            // from its format: GLSL gives glsl, D3D ASM gives asm, anything else gives hlsl.
            string strExtension = (strSourceExt.Length > 0) ? strSourceExt : ((strShaderCodeFormat == FORMAT_GLSL) ? "glsl" : ((strShaderCodeFormat == FORMAT_D3D_ASM) ? "asm" : "hlsl"));
            strSourceWork = Path.Combine(strTempDirectory, strSourceWorkNoExt + "." + strExtension);
            // The editor text is compiled, not the user's file, so unsaved edits are included and
            // the user's file is never written here.
            File.WriteAllText(strSourceWork, codeScintilla1.Text);

            // For example, HLSL with target ps_5_0, entry main and -Od on gives: -s "HLSL" -t
            // ps_5_0 -e main -Od -o "temp\Blur_SA" "temp\Blur_SA.hlsl".
            StringBuilder arguments = new StringBuilder();
            arguments.AppendFormat("-s \"{0}\" -t {1}", strShaderCodeFormat, tsCBoxTarget.Text);
            // An empty entry point leaves out -e entirely.
            if (toolStripComboBoxEntryPoint.Text.Length > 0)
            {
                arguments.AppendFormat(" -e {0}", toolStripComboBoxEntryPoint.Text);
            }
            foreach (CompilerFlag flag in compilerFlagMap.Values)
            {
                if (flag.State)
                {
                    arguments.Append(" " + flag.Name);
                }
            }
            // -o gets the base path without an extension. ReadResults and ShowAsicOutput build
            // their file names from the same base.
            arguments.AppendFormat(" -o \"{0}\" \"{1}\"", Path.Combine(strTempDirectory, strSourceWorkNoExt), strSourceWork);

            ProcessStartInfo startInfo = new ProcessStartInfo(GetCompilerPath(), arguments.ToString());
            // Redirecting both streams requires UseShellExecute to be false; SAWorker_DoWork reads
            // them.
            startInfo.UseShellExecute = false;
            startInfo.CreateNoWindow = true;
            startInfo.RedirectStandardOutput = true;
            startInfo.RedirectStandardError = true;

            // The log starts with a header and the progress text; the completion handler appends
            // the outcome.
            strProgressDots = "Compiling";
            strFullOutput = string.Format("Source: {0}\r\nFormat: {1}, target: {2}, entry point: {3}\r\n{4}",
                (strSourceUser.Length > 0) ? strSourceUser : "NEW Shader", strShaderCodeFormat, tsCBoxTarget.Text, toolStripComboBoxEntryPoint.Text, strProgressDots);
            FillOutput(true);

            // The code panels and the tool strip stay disabled until the compile ends, so F7 and
            // the buttons do nothing meanwhile.
            SplitCtrlFull.Panel1.Enabled = false;
            toolStripSAnalyzer.Enabled = false;
            bCompiling = true;
            CliStartTime = DateTime.Now;

            // Cancellation is enabled so that a running compile can be abandoned.
            SAWorker = new BackgroundWorker();
            SAWorker.WorkerSupportsCancellation = true;
            SAWorker.DoWork += new DoWorkEventHandler(SAWorker_DoWork);
            SAWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(SAWorker_RunWorkerCompleted);
            // The start info is the worker's argument. DoWork runs on a pool thread, so it works
            // only with that argument and its own locals, not with controls.
            SAWorker.RunWorkerAsync(startInfo);
            myTimer.Start();
        }

        /// <summary>
        /// The setting SACompilerPath names the compiler; a relative path is taken from the
        /// program's folder.
        /// </summary>
        private static string GetCompilerPath()
        {
            string strCompilerPath = string.Empty;
            string strReason = string.Empty;
            GlobalSettings.Instance.GetStringData("SACompilerPath", ref strCompilerPath, ref strReason);
            // Path.Combine returns the setting unchanged when it is absolute. Otherwise, e.g.
            // Tools\sa.exe becomes the program folder\Tools\sa.exe, and GetFullPath resolves any
            // "..".
            return Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, strCompilerPath));
        }

        /// <summary>
        /// Runs the compiler and returns its exit code and everything it printed.
        /// </summary>
        private void SAWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = (BackgroundWorker)sender;
            StringBuilder output = new StringBuilder();
            using (Process compiler = new Process())
            {
                compiler.StartInfo = (ProcessStartInfo)e.Argument;
                // Both streams append to one buffer, line by line, in arrival order. The handlers
                // run on other threads, which is why they lock, and a null Data marks the end of a
                // stream.
                compiler.OutputDataReceived += delegate(object s, DataReceivedEventArgs line) { if (line.Data != null) { lock (output) { output.AppendLine(line.Data); } } };
                compiler.ErrorDataReceived += delegate(object s, DataReceivedEventArgs line) { if (line.Data != null) { lock (output) { output.AppendLine(line.Data); } } };
                // If the compiler cannot be started, Start throws, and the worker passes the
                // exception to the completion handler as e.Error.
                compiler.Start();
                compiler.BeginOutputReadLine();
                compiler.BeginErrorReadLine();

                // Polls every 100 ms so that a cancel request ends the wait; e.Cancel then makes
                // the completion handler ignore this run.
                while (!compiler.WaitForExit(100))
                {
                    if (worker.CancellationPending)
                    {
                        e.Cancel = true;
                        return;
                    }
                }
                // Waits for the last of the output as well.
                compiler.WaitForExit();
                lock (output)
                {
                    // Key is the exit code and Value the combined output of both streams.
                    e.Result = new KeyValuePair<int, string>(compiler.ExitCode, output.ToString());
                }
            }
        }

        private void SAWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // After a time-out MyTimerTick has already given up on this compile.
            if (e.Cancelled || !bCompiling)
            {
                return;
            }
            bCompiling = false;

            // e.Error holds an exception thrown in DoWork, such as a compiler path that cannot be
            // started. e.Result must not be read in that case.
            if (e.Error != null)
            {
                strFullOutput += "\r\nUnable to run the shader compiler " + GetCompilerPath() + ": " + e.Error.Message;
            }
            else
            {
                KeyValuePair<int, string> result = (KeyValuePair<int, string>)e.Result;
                // The compiler's raw output is shown whether the compile succeeded or not.
                LoadScintillaText(resultScintilla2, result.Value, true);
                // Success needs a zero exit code and a readable statistics file; a non-zero code
                // skips ReadResults.
                if (result.Key == 0 && ReadResults())
                {
                    strFullOutput += "\r\nCompile succeeded.";
                }
                else
                {
                    strFullOutput += "\r\nCompile failed.";
                }
            }
            // false keeps the compiler output that was just loaded.
            FillOutput(false);
        }

        /// <summary>
        /// Reads the statistics file, lists its devices in the ASIC boxes, and shows the IL and ISA
        /// of the devices selected.
        /// </summary>
        private bool ReadResults()
        {
            // Named after the -o base, e.g. temp\Blur_SA.csv.
            string strStatsFile = Path.Combine(strTempDirectory, strSourceWorkNoExt + ".csv");
            if (!File.Exists(strStatsFile))
            {
                return false;
            }

            string[] lines = File.ReadAllLines(strStatsFile);
            // Reset drops the old columns as well as the rows, because the headers can differ
            // between compiles.
            FullDataTable.Reset();
            foreach (string header in lines[0].Split(','))
            {
                FullDataTable.Columns.Add(header);
            }
            for (int i = 1; i < lines.Length; i++)
            {
                if (lines[i].Length > 0)
                {
                    // Each non-empty line is one device, split on every comma. A line with fewer
                    // fields leaves the last columns empty; a line with more fields than headers
                    // makes Rows.Add throw.
                    FullDataTable.Rows.Add(lines[i].Split(','));
                }
            }

            // The ISA box's device is remembered, so after a recompile the same device is chosen
            // again in every box that still lists it.
            string strPreviousAsic = (tsComboAsic3.SelectedItem != null) ? tsComboAsic3.SelectedItem.ToString() : string.Empty;
            // Every box gets the devices in row order, so an item index is also a FullDataTable
            // row index; GenGraphicalStats relies on this for cBoxStatsAsic.
            foreach (ComboBox asicBox in new ComboBox[] { tsComboAsic2.ComboBox, tsComboAsic3.ComboBox, cBoxStatsAsic })
            {
                asicBox.Items.Clear();
                foreach (DataRow row in FullDataTable.Rows)
                {
                    // A statistics file without a Device column makes this line throw.
                    asicBox.Items.Add(row["Device"].ToString());
                }
                // In tsComboAsic2 and tsComboAsic3, changing the selection runs their change
                // handlers, which load that device's IL or ISA. An empty box gets no selection.
                if (asicBox.Items.Contains(strPreviousAsic))
                {
                    asicBox.SelectedItem = strPreviousAsic;
                }
                else if (asicBox.Items.Count > 0)
                {
                    asicBox.SelectedIndex = 0;
                }
            }

            // The fresh results match the code again, so the outdated labels are hidden.
            toolStripLblOutdated1.Visible = false;
            toolStripLblOutdated2.Visible = false;
            // Builds the statistics view that is showing, if any.
            tabControlBottom_SelectedIndexChanged(tabControlBottom, EventArgs.Empty);
            return true;
        }

        /// <summary>
        /// Loads the output of the device chosen in the panel's ASIC box into the panel.
        /// </summary>
        private string ShowAsicOutput(ToolStripComboBox asicComboBox, MyScintilla codeScintilla, string strExtension)
        {
            // With no selection or no file, the panel is emptied and an empty string is returned,
            // which also clears strILCode or strISACode in the caller.
            string code = string.Empty;
            if (asicComboBox.SelectedItem != null)
            {
                // For example, device X with .il gives temp\Blur_SA_X.il.
                string strFile = Path.Combine(strTempDirectory, strSourceWorkNoExt + "_" + asicComboBox.SelectedItem + strExtension);
                if (File.Exists(strFile))
                {
                    code = File.ReadAllText(strFile);
                }
            }
            LoadScintillaText(codeScintilla, code, true);
            return code;
        }

        private void TSComboAsic1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The source panel's box loads nothing; it only takes part in syncing.
            if (bSyncAsicSelect && tsComboAsic1.SelectedItem != null)
            {
                SyncAsicCombos(tsComboAsic1.SelectedItem.ToString());
            }
        }

        private void TSComboAsic2_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Stored so that CodeScintilla1_TextChanged can tell whether results exist.
            strILCode = ShowAsicOutput(tsComboAsic2, codeScintilla2, ".il");
            if (bSyncAsicSelect && tsComboAsic2.SelectedItem != null)
            {
                SyncAsicCombos(tsComboAsic2.SelectedItem.ToString());
            }
        }

        private void TSComboAsic3_SelectedIndexChanged(object sender, EventArgs e)
        {
            strISACode = ShowAsicOutput(tsComboAsic3, codeScintilla3, ".isa");
            if (bSyncAsicSelect && tsComboAsic3.SelectedItem != null)
            {
                SyncAsicCombos(tsComboAsic3.SelectedItem.ToString());
            }
        }

        /// <summary>
        /// Shows the same ASIC in every panel that lists it.
        /// </summary>
        private void SyncAsicCombos(string strAsic)
        {
            // Each change below comes back here; the same ASIC ends it.
            if (strSyncAsic == strAsic)
            {
                return;
            }
            // Recorded before any box changes, because each change re-enters this method with the
            // same ASIC and must stop at the check above.
            strSyncAsic = strAsic;

            foreach (ToolStripComboBox asicComboBox in new ToolStripComboBox[] { tsComboAsic1, tsComboAsic2, tsComboAsic3 })
            {
                // A box that does not list the ASIC keeps its current device.
                if (asicComboBox.Items.Contains(strAsic))
                {
                    asicComboBox.SelectedItem = strAsic;
                }
            }
        }

        /// <summary>
        /// Shows the analyzer's own messages; clearOutput also empties the compiler's.
        /// </summary>
        private void FillOutput(bool clearOutput)
        {
            LoadScintillaText(resultScintilla1, strFullOutput, true);
            if (clearOutput)
            {
                LoadScintillaText(resultScintilla2, string.Empty, true);
            }
        }

        /// <summary>
        /// Follows a change of the shader format: the source panel's type, language, targets and
        /// entry points.
        /// </summary>
        private void UpdateShaderInfo()
        {
            tsCBoxCodeType1.Text = strShaderCodeFormat;
            // Only D3D ASM uses the asm language; HLSL and GLSL both get cs highlighting.
            SetCodeLanguage(codeScintilla1, (strShaderCodeFormat == FORMAT_D3D_ASM) ? "asm" : "cs");
            PopulateShaderTargetCombo();
            PopulatePickEntryPoints(codeScintilla1.Text);
        }

        private void CodeScintilla1_TextChanged(object sender, EventArgs e)
        {
            strUserCodeBuffer = codeScintilla1.Text;
            // Results of an earlier compile no longer match the code.
            if (strILCode.Length > 0 || strISACode.Length > 0)
            {
                toolStripLblOutdated1.Visible = true;
                toolStripLblOutdated2.Visible = true;
            }
        }

        private void TSComboBoxSelectPanels_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Single shows the source only, Double adds the IL and Triple the ISA.
            SplitConTopMain.Panel2Collapsed = (tsComboBoxSelectPanels.Text == "Single");
            splitCtrlTop2nd.Panel2Collapsed = (tsComboBoxSelectPanels.Text != "Triple");

            // A stored distance of 0 is skipped. Single has nothing to restore because only the
            // source panel is shown.
            if (tsComboBoxSelectPanels.Text == "Double" && iSplitDistDoubleMain > 0)
            {
                SplitConTopMain.SplitterDistance = iSplitDistDoubleMain;
            }
            else if (tsComboBoxSelectPanels.Text == "Triple")
            {
                if (iSplitDistTripleMain > 0)
                {
                    SplitConTopMain.SplitterDistance = iSplitDistTripleMain;
                }
                if (iSplitDistTriple2nd > 0)
                {
                    splitCtrlTop2nd.SplitterDistance = iSplitDistTriple2nd;
                }
            }
        }

        private void SAFormClosed(object sender, FormClosedEventArgs e)
        {
            // Stops the timer so that no tick runs after the form closes.
            myTimer.Stop();
            if (strSourceWorkNoExt.Length > 0)
            {
                // Deletes every file whose name starts with the base name, e.g. Blur_SA*: the
                // copied source, each device's IL and ISA, and the statistics file.
                DelFiles(strTempDirectory, strSourceWorkNoExt + "*");
            }
        }

        #endregion

        #region Statistics

        /// <summary>
        /// The statistics file turned on its side: one row per statistic, one column per device.
        /// </summary>
        private void GenStatsTable()
        {
            // For example, two devices and the headers Device and Used SGPRs give the rows
            // "Device, A, B" and "Used SGPRs, n1, n2" under the columns Statistic, Column1 and
            // Column2.
            DataTable statsTable = new DataTable();
            statsTable.Columns.Add("Statistic");
            for (int i = 0; i < FullDataTable.Rows.Count; i++)
            {
                statsTable.Columns.Add();
            }

            foreach (DataColumn column in FullDataTable.Columns)
            {
                DataRow row = statsTable.NewRow();
                row[0] = column.ColumnName;
                for (int i = 0; i < FullDataTable.Rows.Count; i++)
                {
                    row[i + 1] = FullDataTable.Rows[i][column];
                }
                statsTable.Rows.Add(row);
            }

            // The columns are cleared so that the grid builds new ones from the new table.
            StatsDataGrid.Columns.Clear();
            StatsDataGrid.DataSource = statsTable;
        }

        /// <summary>
        /// For the device chosen in the PerfStats tab: how many waves per SIMD its SGPR, VGPR and
        /// LDS usage allows, read off the reference table, and the lowest of them.
        /// </summary>
        private void GenGraphicalStats()
        {
            // With no device chosen, as before any compile, the views stay as they were.
            if (cBoxStatsAsic.SelectedIndex < 0)
            {
                return;
            }

            // Selected index equals row index, because ReadResults lists the devices in row order.
            DataRow stats = FullDataTable.Rows[cBoxStatsAsic.SelectedIndex];
            // Runs before WavesForUsage reads the reference buttons below.
            AdjustToolStrip(toolStripSGPRs, stats["Family"].ToString(), stats["Device"].ToString(), strShaderCodeFormat);

            DataTable usageTable = new DataTable();
            usageTable.Columns.Add("Resource");
            usageTable.Columns.Add("Usage");
            // Typed int so that the cell formatters colour these counts and the loop below can
            // compare them.
            usageTable.Columns.Add("Constraint on Max Waves per SIMD (1-10)", typeof(int));
            usageTable.Rows.Add("SGPRs", stats[USED_SGPRS_STR] + " / " + stats[AVAILABLE_SGPRS_STR], WavesForUsage(toolStripSGPRs, stats[USED_SGPRS_STR]));
            usageTable.Rows.Add("VGPRs", stats[USED_VGPRS_STR] + " / " + stats[AVAILABLE_VGPRS_STR], WavesForUsage(toolStripVGPRs, stats[USED_VGPRS_STR]));
            usageTable.Rows.Add("LDS", stats[USED_LDS_STR] + " / " + stats[AVAILABLE_LDS_STR] + " bytes", WavesForUsage(toolStripLDS, stats[USED_LDS_STR]));
            dgvTop.Columns.Clear();
            dgvTop.DataSource = usageTable;

            // Starts at SGPRs, and only a strictly lower count replaces it, so a tie names the
            // earlier resource: SGPRs 10, VGPRs 4 and LDS 4 give VGPRs with 4.
            DataRow lowest = usageTable.Rows[0];
            foreach (DataRow row in usageTable.Rows)
            {
                if ((int)row[2] < (int)lowest[2])
                {
                    lowest = row;
                }
            }
            DataTable constraintTable = new DataTable();
            constraintTable.Columns.Add("Constraint");
            constraintTable.Columns.Add("Waves", typeof(int));
            constraintTable.Rows.Add("Effective constraint on max waves per SIMD (" + lowest[0] + ")", lowest[2]);
            dgvEffectiveConstraint.Columns.Clear();
            dgvEffectiveConstraint.DataSource = constraintTable;
            dgvEffectiveConstraint.Columns[0].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;

            MyLDSData ldsReminder = new MyLDSData();
            ldsReminder.Reminder = "LDS: the shader's own allocation; LDS allocated at dispatch time is not included.";
            dgvLDSReminder.Columns.Clear();
            dgvLDSReminder.DataSource = new List<MyLDSData> { ldsReminder };
            dgvLDSReminder.Columns[0].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;

            MyMemoryData scratch = new MyMemoryData();
            scratch.Resource = SCRATCH_REGS_STR;
            scratch.RecommendedUsage = "0 bytes";
            scratch.Usage = stats[SCRATCH_REGS_STR] + " bytes";
            // Compared as text, so only exactly "0" counts as no impact.
            scratch.PerformanceImpact = (stats[SCRATCH_REGS_STR].ToString() == "0") ? "None" : "Registers spill to memory, which slows the shader down";
            dgvBottom.Columns.Clear();
            dgvBottom.DataSource = new List<MyMemoryData> { scratch };

            AdjustDataColumns();
        }

        /// <summary>
        /// The waves per SIMD of the first reference button whose range holds the usage; that
        /// button is marked. A button reads "waves\r\n&lt;=max", "waves\r\nmin-max" or
        /// "waves\r\nmin&lt;".
        /// </summary>
        private int WavesForUsage(ToolStrip toolStrip, object usage)
        {
            // The usage arrives from the statistics table as text; a non-numeric value makes
            // int.Parse throw.
            int nUsage = int.Parse(usage.ToString());
            for (int i = 0; i < toolStrip.Items.Count; i++)
            {
                // Hidden buttons and items of other types, such as separators, are skipped, so
                // only the ranges shown for the device count.
                if (!(toolStrip.Items[i] is ToolStripPerfButton) || !toolStrip.Items[i].Available)
                {
                    continue;
                }

                // Buttons are read in order, and the first whose upper bound reaches the usage
                // wins. For example, with "10\r\n<=24" then "9\r\n25-28", a usage of 26 fails the
                // first button and matches the second, which gives 9.
                string[] lines = toolStrip.Items[i].Text.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                string range = lines[1];
                // A range ending in "<" has no upper bound and holds any usage. Otherwise the
                // bound is the number after the last "=" or "-".
                bool inRange = range.EndsWith("<")
                    || nUsage <= int.Parse(range.Substring(range.LastIndexOfAny(new char[] { '=', '-' }) + 1));
                if (inRange)
                {
                    SelectPerfButton(toolStrip, i, true);
                    return int.Parse(lines[0]);
                }
            }
            // When no button matches, such as a usage above every bounded range with no open-ended
            // button, the method returns 1 and marks no button.
            return 1;
        }

        /// <summary>
        /// Marks the reference button at index with a border; select false (or an index past the
        /// buttons) clears the marks.
        /// </summary>
        private void SelectPerfButton(ToolStrip toolStrip, int index, bool select)
        {
            for (int i = 0; i < toolStrip.Items.Count; i++)
            {
                ToolStripPerfButton button = toolStrip.Items[i] as ToolStripPerfButton;
                if (button != null)
                {
                    // The matched button gets border 3 and every other button 0, so one call
                    // leaves at most one button marked.
                    button.FlatAppearance.BorderSize = (select && i == index) ? 3 : 0;
                }
            }
        }

        private void cBoxStatsAsic_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The views are rebuilt only while the third tab, which holds them, is showing.
            if (tabControlBottom.SelectedIndex == 2)
            {
                GenGraphicalStats();
            }
        }

        /// <summary>
        /// Colours a number of waves like the reference button for it.
        /// </summary>
        private void dataGridStatsTop_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.Value is int)
            {
                // A count of 10 takes ColorList[0] and a count of 1 takes ColorList[9]. Only int
                // cells are coloured, so the text columns keep their style.
                e.CellStyle.BackColor = ColorList[10 - (int)e.Value];
            }
        }

        private void dataGridEffectiveConstraint_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.Value is int)
            {
                // Uses the same colouring as the top grid for the single effective count.
                e.CellStyle.BackColor = ColorList[10 - (int)e.Value];
            }
        }

        private void dgvBottom_Paint(object sender, PaintEventArgs e)
        {
            // The grid has no scroll bars, so it grows to show all of its rows.
            int height = dgvBottom.ColumnHeadersHeight + dgvBottom.Rows.GetRowsHeight(DataGridViewElementStates.Visible) + 1;
            // The height is assigned only when it differs, so a paint does not resize the grid
            // every time.
            if (dgvBottom.Height != height)
            {
                dgvBottom.Height = height;
            }
        }

        #endregion

        #region Control declarations
        /// <summary>
        /// CompileShaderAnalyzer disables its Panel1 for the length of a compile.
        /// </summary>
        private SplitContainer SplitCtrlFull;
        private GroupBox codeGrpBox;
        private SplitContainer SplitConTopMain;
        private ToolStrip toolStrip1stPanel;
        private ToolStripLabel lblCodeType1;
        private ToolStripComboBox tsCBoxCodeType1;
        private ToolStripLabel tsLblAsic1;
        private ToolStripComboBox tsComboAsic1;
        private SplitContainer splitCtrlTop2nd;
        private ToolStrip toolStrip2ndPanel;
        private ToolStripLabel lblCodeType2;
        private ToolStripComboBox tsCBoxCodeType2;
        private ToolStripLabel tsLblAsic2;
        private ToolStripComboBox tsComboAsic2;
        /// <summary>
        /// CodeScintilla1_TextChanged shows these labels after an edit; ReadResults hides them.
        /// </summary>
        private ToolStripLabel toolStripLblOutdated1;
        private ToolStrip toolStrip3rdPanel;
        private ToolStripLabel lblCodeType3;
        private ToolStripComboBox tsCBoxCodeType3;
        private ToolStripLabel tsLblAsic3;
        private ToolStripComboBox tsComboAsic3;
        private ToolStripLabel toolStripLblOutdated2;
        private TabControl tabControlBottom;
        private TabPage tabOutputs;
        private TabPage tabStatictics;
        private DataGridView StatsDataGrid;
        private DataGridViewTextBoxColumn devices;
        private DataGridViewTextBoxColumn Function1;
        private DataGridViewTextBoxColumn Function2;
        private DataGridViewTextBoxColumn Function3;
        private TabPage tabNewStats;
        private SplitContainer WaveFullSplitContainer;
        private DataGridView dgvBottom;
        private DataGridViewTextBoxColumn Column4;
        private DataGridViewTextBoxColumn Column5;
        private DataGridViewTextBoxColumn Column6;
        private DataGridViewTextBoxColumn Column7;
        private Label lblSpacer3;
        private DataGridView dgvEffectiveConstraint;
        private DataGridView dgvLDSReminder;
        private DataGridViewTextBoxColumn Column8;
        private DataGridView dgvTop;
        private DataGridViewTextBoxColumn Column1;
        private DataGridViewTextBoxColumn Column2;
        private DataGridViewTextBoxColumn Column3;
        private Label lblSpacer7;
        private Panel AsicPanel;
        private ComboBox cBoxStatsAsic;
        private Label label1;
        private GroupBox groupBoxRefTable;
        private Panel panelWaveInfo;
        private PictureBox pictureBox1;
        private TextBox tbWaveInfo;
        private SplitContainer WaveToolBarsSplitContainer;
        private Label labelLDS;
        private Label lblSpacer4;
        private Label labelVGPRs;
        private Label lblSpacer5;
        private Label labelSGPRs;
        private Label lblSpacer6;
        /// <summary>
        /// Each reference button's text is "waves\r\nrange", which WavesForUsage reads. The SGPR
        /// strip declares seven buttons; the VGPR and LDS strips declare ten each.
        /// </summary>
        private ToolStrip toolStripLDS;
        private ToolStripPerfButton tsBtnLDS01;
        private ToolStripPerfButton tsBtnLDS02;
        private ToolStripPerfButton tsBtnLDS03;
        private ToolStripPerfButton tsBtnLDS04;
        private ToolStripPerfButton tsBtnLDS05;
        private ToolStripPerfButton tsBtnLDS06;
        private ToolStripPerfButton tsBtnLDS07;
        private ToolStripPerfButton tsBtnLDS08;
        private ToolStripPerfButton tsBtnLDS09;
        private ToolStripPerfButton tsBtnLDS10;
        private Label lblSpacer2;
        private ToolStrip toolStripVGPRs;
        private ToolStripPerfButton tsBtnVGPRs01;
        private ToolStripPerfButton tsBtnVGPRs02;
        private ToolStripPerfButton tsBtnVGPRs03;
        private ToolStripPerfButton tsBtnVGPRs04;
        private ToolStripPerfButton tsBtnVGPRs05;
        private ToolStripPerfButton tsBtnVGPRs06;
        private ToolStripPerfButton tsBtnVGPRs07;
        private ToolStripPerfButton tsBtnVGPRs08;
        private ToolStripPerfButton tsBtnVGPRs09;
        private ToolStripPerfButton tsBtnVGPRs10;
        private Label lblSpacer1;
        private ToolStrip toolStripSGPRs;
        private ToolStripPerfButton tsBtnSGPRs01;
        private ToolStripPerfButton tsBtnSGPRs02;
        private ToolStripPerfButton tsBtnSGPRs03;
        private ToolStripPerfButton tsBtnSGPRs04;
        private ToolStripPerfButton tsBtnSGPRs05;
        private ToolStripPerfButton tsBtnSGPRs06;
        private ToolStripPerfButton tsBtnSGPRs07;
        private Label label3;
        private Label label2;
        private ToolStrip toolStripSAnalyzer;
        private ToolStripButton tsBtnNew;
        private ToolStripButton tsBtnLoad;
        private ToolStripButton tsBtnSave;
        private ToolStripButton tsBtnSaveAs;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripComboBox tsComboBoxSelectPanels;
        private ToolStripLabel lblTextPanels3;
        private ToolStripCheckBox tsCheckBoxSyncAsic;
        private ToolStripSeparator toolStripSeparator5;
        /// <summary>
        /// When not empty, its text becomes the -e argument.
        /// </summary>
        private ToolStripComboBox toolStripComboBoxEntryPoint;
        private ToolStripLabel tsLabelEntryPoint;
        private ToolStripSeparator toolStripSeparator4;
        /// <summary>
        /// Its text goes to -t, to the options dialog and to the log header.
        /// </summary>
        private ToolStripComboBox tsCBoxTarget;
        private ToolStripLabel tsLabelTarget;
        private ToolStripSeparator toolStripSeparator2;
        /// <summary>
        /// LoadData sets this box from the file's extension.
        /// </summary>
        private ToolStripComboBox tsCBoxShaderCodeFormat;
        private ToolStripLabel tsLabelShaderFormat;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton tsBtnCompileOptions;
        private ToolStripButton tsBtnCompile;
        #endregion
    }
}
