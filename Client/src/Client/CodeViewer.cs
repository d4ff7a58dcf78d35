/*
 * Shows the shader code for the selected draw call in a Scintilla editor, lets the user switch
 * between the code modes the server offers, edit the code and send it back or restore it, save it
 * to disk, and show register and constant values in a grid while debugging. InitializeView
 * registers the shader and constants fetch commands with m_DataManager, UpdateView refreshes them,
 * and DataManagerCallback parses the returned XML into one toolbar button per mode before calling
 * SetMode. SetMode loads the chosen mode's code, keywords, entry-point marker, compiler flags and
 * compiled-shader record into the editor and into csr, and sets which debug and edit buttons are
 * usable. The State property switches the toolbar and panels between code-only, debuggable and
 * debugging layouts. While debugging, UpdateView instead asks the server for the registers at
 * pixelX/pixelY and rebuilds the grid through UpdateRegisterTable.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Globalization;
using System.Xml;
using System.IO;
using System.Drawing;
using System.Data;
using ScintillaNet;
using Client.Controls;
using CVCell = Client.Cell;

namespace Client
{
    public partial class CodeViewer : FeatureViewer
    {
        #region Member variables

        // The server features necessary to execute the debugger
        private ServerFeature featureStartDebugger;
        /// <summary>
        /// Both debugger features are looked up again as siblings of this viewer's feature on every
        /// DataManagerCallback; TsDebugClick does nothing while either one is null.
        /// </summary>
        private ServerFeature featureStopDebugger;
        /// <summary>
        /// A second data manager, bound to this viewer in the constructor, that UpdateView
        /// refreshes only on the debugging path.
        /// </summary>
        private DataManager maskImages;
        private UIState uiState;
        /// <summary>
        /// Read by UpdateView and IsDebugging; while it is false UpdateView takes the plain refresh
        /// path and never queries registers.
        /// </summary>
        private Boolean isDebuggingFlag;
        /// <summary>
        /// It is false when the constructor runs, so the constructor keeps the designer's width for
        /// the line-number margin.
        /// </summary>
        private Boolean showLineNumbersFlag = false;
        /// <summary>
        /// -1 means no thread position is known yet. UpdateView resets X and Y to -1 when not
        /// debugging, and UpdateRegisterTable sends X and Y to the server and replaces all three
        /// with the position the server reports back.
        /// </summary>
        private int pixelX = -1;
        private int pixelY = -1;
        private int pixelZ = -1;
        /// <summary>
        /// Text shown in the main status bar when the mouse enters the editor. State clears it, and
        /// SetMode fills it with the reason a mode cannot be debugged.
        /// </summary>
        private String statusBarText;
        /// <summary>
        /// Name of the code mode to show. When it is empty, DataManagerCallback picks the mode
        /// marked default in the XML, or else the first mode button. A non-empty value carries the
        /// user's choice over to later callbacks.
        /// </summary>
        private String strDefaultMode = String.Empty;

        // Shader debugger commands
        private Dictionary<String, String> shaderDebuggerCommands = new Dictionary<String, String>();

        /// <summary>
        /// Created in InitializeView; DataManagerCallback reads its Result and ReturnString without
        /// a null check, so InitializeView has to run before any callback.
        /// </summary>
        private StringCommand getShaderStringCommand;
        /// <summary>
        /// Parsed shader XML kept after DataManagerCallback so that later mode-button clicks can
        /// look up other modes through SetMode.
        /// </summary>
        private XmlDocument xmlShader;
        /// <summary>
        /// Null when the server has no "Constants" sibling feature; every user of it checks for
        /// null first.
        /// </summary>
        private StringCommand constantsCommand;
        /// <summary>
        /// Rebuilt from constantsCommand each time AddShaderConstantValues runs.
        /// </summary>
        private XmlDocument xmlConstants;
        /// <summary>
        /// Bound to registerTable. Its columns are Name, X, Y, Z and W, and every row writer fills
        /// them by index 0 to 4, so the order of these columns matters.
        /// </summary>
        private DataTable dataTable;

        /// <summary>
        /// Shader code, stage, entry point and model data that SetMode and InsertShader_Click fill
        /// and insertShader posts to the server.
        /// </summary>
        private CompiledShaderRecord csr = new CompiledShaderRecord();
        
        /// <summary>
        /// Entry function name from the mode's FunctionName element; SetMode clears it again when
        /// the XML carries a CSR record.
        /// </summary>
        private String xmlEntryPointName;
        /// <summary>
        /// Shader version numbers from the mode XML. They are used only to build the shader model
        /// string when there is no CSR record, and they keep their old values when a mode omits
        /// them.
        /// </summary>
        private uint versionMinor;
        private uint versionMajor;

        /// <summary>
        /// Zero-based editor line of the entry function, or -1 when the mode gives no usable
        /// FunctionLine.
        /// </summary>
        private int entryPointLine = -1;
        /// <summary>
        /// Edit toggle flipped by the edit button. It survives mode switches and is passed to
        /// SetEditable whenever a mode is editable.
        /// </summary>
        private Boolean currentShaderEditingState;
        /// <summary>
        /// Set from the current mode's editable attribute and combined with the toggle in
        /// SetEditable.
        /// </summary>
        private Boolean shaderIsEditable;
        /// <summary>
        /// Registers from the last UpdateRegisterTable call. The dwell tooltip searches this list
        /// by name, so it stays empty until a register query succeeds.
        /// </summary>
        private List<SDRegister> regList = new List<SDRegister>();
        /// <summary>
        /// Mode buttons currently on the toolbar. They are removed and rebuilt on each callback,
        /// and State enables or disables them with a hard cast to ToolStripButton.
        /// </summary>
        private List<ToolStripItem> tsiCodeModes = new List<ToolStripItem>();
        /// <summary>
        /// Pending cell colours as (row, column, colour). They are queued while rows are added and
        /// applied only once the grid holds every row, then cleared.
        /// </summary>
        private List<CVCell> cellList;
        /// <summary>
        /// Compiler flags keyed by flag name. SetMode fills the map from the mode XML, and
        /// InsertShader_Click passes it by reference to the options dialog.
        /// </summary>
        Dictionary<String, CompilerFlag> compilerFlagMap = new Dictionary<string, CompilerFlag>();
        private ToolTip codeBrowserToolTip = new ToolTip();        
        /// <summary>
        /// Created on first use in InsertShader_Click and reused for later compiles, so the dialog
        /// keeps its state between compiles.
        /// </summary>
        private ShaderCompilerOptionsDialog shaderCompilerOptionsDialog;

        /// <summary>
        /// The only item in the viewer's right-click menu; it exports the register grid as CSV.
        /// </summary>
        private MenuItem constantTableControlsMenuItem = new MenuItem();
        #endregion

        #region Nested types

        /// <summary>
        /// Each value picks a toolbar and panel layout in the State setter.
        /// </summary>
        public enum UIState
        {
            SDUI_CODE, // No shaders available; only editing/compiling/viewing
            SDUI_DEBUGABLE, // Shaders available for debugging, buttons available
            SDUI_DEBUGGING, // In the process of displaying debug data
        }

        /// <summary>
        /// Item type of the register-buffer combo box. The combo shows ToString, which is Text,
        /// while Name keeps the bare register name. Being a struct, two instances compare equal
        /// when both fields are equal, which UpdateRegisterTable relies on to keep the selection.
        /// </summary>
        public struct Register
        {
            private String strText;
            private String strName;

            public Register(String text, String name) { this.strText = text; this.strName = name; }
            public String Text
            {
                get { return this.strText; }
                set { this.strText = value; }
            }
            public String Name
            {
                get { return this.strName; }
                set { this.strName = value; }
            }
            /// <summary>
            /// For a changed register this is, for example, "Most Recent(r0)", while its plain
            /// entry reads just "r0".
            /// </summary>
            public override String ToString()
            {
                return strText;
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Builds the designer controls, then sets up the editor margins, markers and colours,
        /// binds the empty register table, and hooks up the context menu, help page and splitter
        /// restore.
        /// </summary>
        public CodeViewer()
        {
            InitializeComponent();
            maskImages = new DataManager(this);
            // DwellStart then fires after the same delay as a standard Windows tooltip, which
            // drives the register tooltip.
            this.codeBrowser.NativeInterface.SetMouseDwellTime(SystemInformation.MouseHoverTime);
            if (showLineNumbersFlag)
            {
                this.codeBrowser.Margins[1].Width = 20;
            }

            // Margin 0 is the symbol margin for the breakpoint and program-counter markers. It is
            // widened from the designer's 16 to 20 pixels, and CodeBrowserMouseMove uses its width
            // to show a hand cursor.
            this.codeBrowser.Margins[0].Width = 20;
            this.codeBrowser.Margins[0].IsClickable = true;

            // Fore and back colours are set to the same value so the arrow draws as one solid
            // shape; the breakpoint circle below does the same.
            this.codeBrowser.Markers[(int)ScintillaMarker.ProgramCounter].Symbol = MarkerSymbol.Arrow;
            Color ProgramCounterColor = System.Drawing.ColorTranslator.FromHtml("#0xff1b990f");
            this.codeBrowser.Markers[(int)ScintillaMarker.ProgramCounter].ForeColor = ProgramCounterColor;
            this.codeBrowser.Markers[(int)ScintillaMarker.ProgramCounter].BackColor = ProgramCounterColor;

            this.codeBrowser.Markers[(int)ScintillaMarker.BreakPoint].Symbol = MarkerSymbol.Circle;
            Color BreakPointMarkerColor = System.Drawing.ColorTranslator.FromHtml("#0xffb50d0e");
            this.codeBrowser.Markers[(int)ScintillaMarker.BreakPoint].ForeColor = BreakPointMarkerColor;
            this.codeBrowser.Markers[(int)ScintillaMarker.BreakPoint].BackColor = BreakPointMarkerColor;

            // A Background marker tints the whole line instead of drawing in the margin; SetMode
            // adds it on entryPointLine.
            this.codeBrowser.Markers[(int)ScintillaMarker.EntryPoint].Symbol = MarkerSymbol.Background;
            Color EntryPointMarkerColor = System.Drawing.Color.SkyBlue;
            this.codeBrowser.Markers[(int)ScintillaMarker.EntryPoint].BackColor = EntryPointMarkerColor;

            // Configure the default style
            this.codeBrowser.Styles.Default.BackColor = Color.White;
            this.codeBrowser.Styles.Default.ForeColor = Color.Black;

            // ClearAll copies the default style, including the font the designer set, onto every
            // style. So it must come after the default colours and before the per-style colours,
            // or those colours would be reset.
            this.codeBrowser.Styles.ClearAll();
            // The style numbers match the C++ lexer's styles for comments, numbers, keywords,
            // preprocessor lines and global classes, which apply once SetMode turns that lexer on.
            this.codeBrowser.Styles[(int)ScintillaStyle.Default].ForeColor = Color.Black;
            this.codeBrowser.Styles[(int)ScintillaStyle.Comment].ForeColor = Color.Green;
            this.codeBrowser.Styles[(int)ScintillaStyle.CommentLine].ForeColor = Color.Green;
            this.codeBrowser.Styles[(int)ScintillaStyle.CommentDoc].ForeColor = Color.Green;
            this.codeBrowser.Styles[(int)ScintillaStyle.Number].ForeColor = Color.Firebrick;
            this.codeBrowser.Styles[(int)ScintillaStyle.Word].ForeColor = Color.Red;
            this.codeBrowser.Styles[(int)ScintillaStyle.Word2].ForeColor = Color.Blue;
            this.codeBrowser.Styles[(int)ScintillaStyle.GlobalClass].ForeColor = Color.Teal;
            this.codeBrowser.Styles[(int)ScintillaStyle.Preprocessor].ForeColor = Color.SlateGray;
            // Create the data source
            dataTable = new DataTable();
            // Bind it to the grid
            this.registerTable.DataSource = dataTable;

            // Add columns to the data source
            dataTable.Columns.Add("Name");
            // Column order fixes the indexes used everywhere: 0 is the name and 1 to 4 are the X,
            // Y, Z and W components.
            dataTable.Columns.Add("X");
            dataTable.Columns.Add("Y");
            dataTable.Columns.Add("Z");
            dataTable.Columns.Add("W");

            // The designer turns column resizing off and this turns it back on. User widths are
            // saved by GetPersistString and reapplied by RestoreColumnWidth.
            this.registerTable.AllowUserToResizeColumns = true;

            this.registerTable.DefaultCellStyle.BackColor = Color.White;
            this.registerTable.AlternatingRowsDefaultCellStyle.BackColor = Color.Gainsboro;
            // Turns off header-click sorting for the columns that exist now. Sorting would move
            // rows away from the row indexes cellList colours by.
            foreach (DataGridViewColumn column in this.registerTable.Columns)
            {
                column.SortMode = DataGridViewColumnSortMode.NotSortable;
            }

            // Configure right-click context menu
            constantTableControlsMenuItem.Text = "Save Constant Table...";
            constantTableControlsMenuItem.Click += new EventHandler(this.ConstantTable_MouseClick);

            // The menu is attached to the whole viewer, so right-clicking anywhere in it offers
            // the CSV export.
            this.ContextMenu = new ContextMenu(new MenuItem[] { constantTableControlsMenuItem });

            this.cellList = new List<CVCell>();
            // Creates the help object on first use; later SetHelpMode calls only switch the page.
            this.SetHelpMode("ShaderDebuggerRoot.html");
            
            //Column and dialog UI Restoration
            splitContainer1.Layout += new LayoutEventHandler(CodeViewer_Layout);            
            // Once the user drags the splitter, the distance the user chose stays.
            splitContainer1.SplitterMoving += (sender, e) => splitContainer1.Layout -= new LayoutEventHandler(CodeViewer_Layout);
        }

        #endregion

        #region Properties
        
        /// <summary>
        /// Setting the state rearranges the UI. In the code state the debug button is hidden and
        /// the right-hand mask panel is collapsed. In the debuggable state the blue Debug button is
        /// shown, and draw-call selection and mode buttons are enabled again. In the debugging
        /// state the red stop button is shown, the mask panel opens, and both draw-call selection
        /// and mode switching are locked.
        /// </summary>
        public UIState State
        {
            get { return uiState; }
            set 
            { 
                uiState = value;
                // Null when the viewer is not hosted in a FrameDebuggerForm; the parent calls
                // below are then skipped.
                FrameDebuggerForm frameDebuggerDialog = this.ParentWindow as FrameDebuggerForm;
                switch (uiState)
                {
                    case UIState.SDUI_CODE:
                        toolStrip.Visible = true;
                        toolStripDebug.Visible = false;
                        toolStripSplitter1.Visible = false;
                        toolStripDebug.Enabled = false;
                        toolStripSplitter1.Enabled = false;

                        // The register grid in splitContainer1's lower panel stays visible in
                        // every state; only splitContainer2's mask and buffer panel depends on
                        // debugging.
                        splitContainer1.Panel2Collapsed = false;
                        splitContainer2.Panel2Collapsed = true;
                    break;

                    case UIState.SDUI_DEBUGABLE:
                        toolStrip.Visible = true;
                        toolStripDebug.Visible = true;
                        toolStripSplitter1.Visible = true;
                        toolStripDebug.Enabled = true;
                        toolStripSplitter1.Enabled = false;

                        splitContainer1.Panel2Collapsed = false;
                        splitContainer2.Panel2Collapsed = true;
                        toolStripDebug.Image = global::Client.Properties.Resources.Hammer_blue_24;
                        toolStripDebug.Text = "Debug";
                        toolStripDebug.ToolTipText = "Debug";
                        statusBarText = String.Empty;

                        if (frameDebuggerDialog != null)
                        {
                            frameDebuggerDialog.SetDrawCallSelectEnable(true);
                        }
                        foreach (ToolStripItem entry in tsiCodeModes)
                        {
                            // Every entry was created as a ToolStripButton in DataManagerCallback,
                            // so the hard cast holds.
                            ToolStripButton tsb = (ToolStripButton)entry;
                            tsb.Enabled = true;
                        }
                    break;

                    case UIState.SDUI_DEBUGGING:
                        toolStrip.Visible = true;
                        toolStripDebug.Visible = true;
                        toolStripSplitter1.Visible = true;
                        toolStripDebug.Enabled = true;
                        toolStripSplitter1.Enabled = true;

                        splitContainer1.Panel2Collapsed = false;
                        splitContainer2.Panel2Collapsed = false;
                        toolStripDebug.Image = global::Client.Properties.Resources.Stop_red_24;
                        toolStripDebug.Text = "Stop Debugging";
                        toolStripDebug.ToolTipText = "Stop Debugging";
                        statusBarText = String.Empty;

                        if (frameDebuggerDialog != null)
                        {
                            // Locks draw-call selection in the parent so the draw call being
                            // debugged cannot change underneath the register view.
                            frameDebuggerDialog.SetDrawCallSelectEnable(false);
                        }
                        foreach (ToolStripItem entry in tsiCodeModes)
                        {
                            ToolStripButton tsb = (ToolStripButton)entry;
                            tsb.Enabled = false;
                        }
                    break;
                }
            }
        }

        /// <summary>
        /// Read by CodeBrowserMouseMove to decide the cursor over the editor.
        /// </summary>
        public Boolean IsDebugging
        {
            get { return (this.isDebuggingFlag); }
        }

        public String Mode
        {
            get { return (this.strDefaultMode); }
            set { this.strDefaultMode = value; }
        }

        #endregion

        #region Public methods
        // Causes the ToolTip to regenerate the given code. This is useful if you change the code in the
        // valueProvider
        public void InvalidateDefaultMode()
        {
            // A cleared mode makes the next DataManagerCallback choose again from the XML default
            // attribute or the first mode.
            this.strDefaultMode = String.Empty;
        }

        #endregion

        #region FeatureViewer

        #region Base overrides
        public override void GPS2Enabled(Boolean enabled)
        {
            base.GPS2Enabled(enabled);
        }

        /// <summary>
        /// After a disconnect the stored mode is forgotten, so the next connection's shader opens
        /// in its own default mode.
        /// </summary>
        public override void GPS2OnConnect(Boolean connected)
        {
            if (!connected)
            {
                InvalidateDefaultMode();
            }
        }

        public override void GPS2OnPause(PauseEventArgs e)
        {
        }

        /// <summary>
        /// Runs when a data manager finishes. It ignores stale or foreign results, loads constants,
        /// decides between the code and debuggable states, and rebuilds the mode buttons from the
        /// shader XML. It then either shows a server or parse error in the editor, or switches to
        /// the default mode through SetMode.
        /// </summary>
        public override void DataManagerCallback(DataManager callingPD)
        {
            // Results that belong to a draw call other than the current one are dropped so that
            // they do not overwrite the view.
            if (!DataIsFromCurrentDC(callingPD))
            {
                return;
            }

            // Callbacks from any other data manager, such as maskImages, stop here.
            if (callingPD != m_DataManager)
            {
                return;
            }

            // A failed shader fetch leaves the editor and toolbar as they were.
            if (!getShaderStringCommand.Result)
            {
                return;
            }

            if (constantsCommand != null)
            {
                // A failed constants fetch stops the callback here, after switching to the
                // debuggable state and before the shader XML is read.
                if (!constantsCommand.Result)
                {
                    this.State = UIState.SDUI_DEBUGABLE;
                    return;
                }               
                // The table is emptied first so repeated callbacks do not stack constant rows; the
                // error text from AddShaderConstantValues is not used.
                this.dataTable.Clear();
                String str;
                this.AddShaderConstantValues(out str);
            }

            this.featureStartDebugger = this.ServerFeature.GetSiblingByName("StartShaderDebugger");
            this.featureStopDebugger = this.ServerFeature.GetSiblingByName("StopShaderDebugger");

            Boolean drawSelected = DrawCallIsValid();

            // Debugging is offered only when the server has both debugger features and the
            // selected call is a draw, or a dispatch for the compute stage.
            if (featureStartDebugger != null && featureStopDebugger != null && drawSelected)
            {
                State = UIState.SDUI_DEBUGABLE;
            }
            else
            {
                State = UIState.SDUI_CODE;
            }

            // Buttons from the previous shader are removed before the new set is added, so
            // repeated callbacks never duplicate them.
            foreach (ToolStripItem tsi in this.tsiCodeModes)
            {
                this.toolStrip.Items.Remove(tsi);
            }
            this.tsiCodeModes.Clear();

            String errorString = String.Empty;
            // Check for an XML error
            if (ServerComms.Instance.CheckForError(this.getShaderStringCommand.ReturnString, ref errorString))
            {
                // A leading "Error: " is cut (7 characters), so "Error: shader missing" is shown
                // as "shader missing".
                if (errorString.StartsWith("Error: "))
                {
                    errorString = errorString.Substring(7);
                }
                // The editor is made writable just long enough to replace its text, because
                // Scintilla ignores text changes on a read-only document.
                this.codeBrowser.IsReadOnly = false;
                this.codeBrowser.Text = errorString;
                this.codeBrowser.IsReadOnly = true;
                this.State = UIState.SDUI_CODE;
                this.codeBrowser.Refresh();
                this.codeBrowser.IsReadOnly = true;
                this.shaderIsEditable = false;
                this.SetEditable(false, false);
                return;
            }

            // Parse the xml 
            this.xmlShader = new XmlDocument();
            try
            {
                // Text that is not valid XML goes to the catch block, which shows a placeholder
                // message and turns editing off.
                this.xmlShader.LoadXml(this.getShaderStringCommand.ReturnString);
            }
            catch 
            {
                this.codeBrowser.IsReadOnly = false;
                this.codeBrowser.Text = "Shader is unavailable.";
                this.codeBrowser.IsReadOnly = true;
                this.State = UIState.SDUI_CODE;
                this.codeBrowser.IsReadOnly = true;
                this.codeBrowser.Refresh();
                this.shaderIsEditable = false;
                this.SetEditable(false, false);
                return;
            }

            // The mode list comes from the first Modes element. With no child modes the callback
            // ends after the old buttons were already removed, and the editor keeps its previous
            // text.
            XmlNodeList xnl = this.xmlShader.SelectSingleNode("//Modes").ChildNodes;
            if (xnl.Count == 0)
            {
                return;
            }

            // Add a toolstrip button for each code mode
            foreach (System.Xml.XmlNode xn in xnl)
            {
                // Mode nodes without a name attribute get no button and cannot be chosen.
                XmlAttribute xnName = xn.Attributes["name"];

                if (xnName != null)
                {
                    // The button's text and name are both the mode name, and TsCodeModeClick later
                    // passes the text to SetMode.
                    int index = this.toolStrip.Items.Add(new ToolStripButton(xnName.InnerText, null, this.TsCodeModeClick, xnName.InnerText));
                    this.tsiCodeModes.Add(this.toolStrip.Items[index]);

                    // Determine the default mode 
                    XmlAttribute default_atrib = xn.Attributes["default"];
                    if (default_atrib != null && default_atrib.InnerText == "TRUE")
                    {
                        // Only the first mode marked default counts, and only when no mode is
                        // remembered. A mode the user picked earlier wins over the XML default.
                        if (this.strDefaultMode.Length == 0)
                        {
                            this.strDefaultMode = xnName.InnerText;
                        }
                    }
                }
            }

            // With no default anywhere, the first mode button becomes the default; its Name equals
            // the mode name.
            if (this.tsiCodeModes.Count > 0 && this.strDefaultMode.Length == 0)
            {
                ToolStripButton tsb = this.tsiCodeModes[0] as ToolStripButton;
                if (tsb != null)
                {
                    this.strDefaultMode = tsb.Name;
                }
            }

            if (this.strDefaultMode.Length > 0)
            {
                // Checks the button of the remembered mode. If that name matches no mode in this
                // shader, no button is checked and SetMode finds no mode and returns early.
                foreach (ToolStripButton tsb in this.tsiCodeModes)
                {
                    if (tsb.Name == this.strDefaultMode)
                    {
                        tsb.Checked = true;
                        break;
                    }
                }

                this.SetMode(this.strDefaultMode);
            }
        }

        /// <summary>
        /// Builds the save name from the base name with its leading underscores removed and the
        /// draw call prefixed. For example, a base name of "__Shader" with active draw call 12
        /// gives "DC12_Shader".
        /// </summary>
        public override string GetSaveFilename()
        {
            char[] charMarkforTrim = { '_' };
            String saveFileName = base.GetSaveFilename().TrimStart(charMarkforTrim);
            
            FrameDebuggerForm frameDebugger = this.ParentWindow as FrameDebuggerForm;
            if (frameDebugger != null)
            {
                saveFileName = String.Format("DC{0}_{1}", frameDebugger.GetActiveDrawCall(), saveFileName);
            }
            return saveFileName;
        }

        /// <summary>
        /// Creates the folder if needed and writes the editor text to Code.txt inside it. Any
        /// exception is reported as a single fixed message.
        /// </summary>
        public override Boolean SaveData(String dirname, out String errorMessage)
        {
            try
            {
                Directory.CreateDirectory(dirname);
                File.WriteAllText(Path.Combine(dirname, "Code.txt"), this.codeBrowser.Text);
            }
            catch
            {
                errorMessage = "Failed to save Shader Debugger Data.";
                return false;
            }
            errorMessage = String.Empty;
            return true;
        }
        #endregion

        #region ShaderDebuggerDialog methods


        /// <summary>
        /// Registers the shader-text command, plus the constants command when the server offers a
        /// Constants feature, with this viewer's data manager. Every later callback depends on
        /// these registrations. The debug panel starts collapsed and all edit buttons start
        /// disabled.
        /// </summary>
        public override Boolean InitializeView(out String errorMessage)
        {
            this.SupportedSaveFileFormats.Add(string.Empty);
            errorMessage = String.Empty;
            this.getShaderStringCommand = this.m_DataManager.AddStringCommand(this.ServerFeature.Url, true, this.Text, false);
            
            ServerFeature constFeature = this.ServerFeature.GetSiblingByName("Constants");
            if (constFeature != null)
            {
                this.constantsCommand = this.m_DataManager.AddStringCommand(constFeature.Url, true, this.Text, false);
            }
            this.splitContainer2.Panel2Collapsed = true;
            this.editShaderButton.Enabled = false;
            this.SetEditable(false, false);

            return true;
        }

        /// <summary>
        /// Applies a saved "Splitter1Dist=&lt;n&gt;" entry, for example "Splitter1Dist=483" gives
        /// 483. It runs on every layout pass until the user drags the splitter, which unhooks it.
        /// Entries that do not parse are skipped, and when there are several the last valid one
        /// wins.
        /// </summary>
        private void CodeViewer_Layout(object sender, LayoutEventArgs e)
        {
            int dist = 0;
            String errorMessage = String.Empty;
            if (this.ExtraPersistData != null && this.ExtraPersistData.Count > 0)
            {
                for (int i = 0; i < this.ExtraPersistData.Count; i++)
                {
                    if (this.ExtraPersistData[i].Contains("Splitter1Dist=") && int.TryParse(this.ExtraPersistData[i].Replace("Splitter1Dist=", ""), out dist))
                    {
                        this.splitContainer1.SplitterDistance = dist;
                    }
                }
            }
        }

        /// <summary>
        /// Without an active debug session it forgets the pixel and refreshes the data manager's
        /// commands. While debugging it refreshes constants, rebuilds the register table for the
        /// current pixel, and refreshes the mask images. A failed register refresh drops back to
        /// the debuggable state.
        /// </summary>
        public override Boolean UpdateView(out String errorMessage)
        {
            errorMessage = String.Empty;
            this.m_DataManager.CurrentDrawCall = this.GetCurrentDC();
            if (!this.isDebuggingFlag)
            {
                // X and Y go back to -1 so the next debug session starts with no chosen pixel;
                // pixelZ keeps its value.
                pixelX = -1;
                pixelY = -1;
                this.m_DataManager.UpdateData();
                errorMessage = String.Empty;
                return true;
            }

            // Constants are fetched before the register table is rebuilt, because
            // UpdateRegisterTable appends constant rows only when this command's Result is set.
            if (constantsCommand != null)
                this.SendServerCommand(constantsCommand, false);
            if (!this.UpdateRegisterTable(pixelX, pixelY, out errorMessage))
            {
                State = UIState.SDUI_DEBUGABLE;
                return false;
            }

            this.maskImages.CurrentDrawCall = this.GetCurrentDC();
            maskImages.UpdateData();
            return true;
        }

        /// <summary>
        /// Copies the editor text and the stage into csr and, for APIs whose name does not start
        /// with "OpenGL", shows the compiler options dialog modally before compiling. Any compile
        /// error, including the rewritten #include message, is reported through MainForm.
        /// </summary>
        public void InsertShader_Click(object sender, EventArgs args)
        {
            this.csr.ShaderCode = codeBrowser.Text;
            this.csr.ShaderStage = GetStage();
            //Doing this on purpose. Highly dependent on how the client/server are architected
            if (!ConnectionManager.Instance.ProcessInfo.API.StartsWith("OpenGL"))
            {
                if (this.shaderCompilerOptionsDialog == null)
                {
                    this.shaderCompilerOptionsDialog = new ShaderCompilerOptionsDialog();
                }
                // The dialog gets the flag map by reference together with csr, so changes made in
                // the dialog are visible here when insertShader posts csr.
                shaderCompilerOptionsDialog.SetData(ref this.compilerFlagMap, this.GetStage(), this.csr);
                shaderCompilerOptionsDialog.ShowDialog(this);
            }
            String errorString = null;
            if (!this.insertShader(out errorString))
            {
                MainForm.Instance.ReportError(errorString, String.Empty);
                return;
            }
        }

        /// <summary>
        /// Clears the client cache, converts Windows line endings to "\n" (for example "a;\r\nb;"
        /// becomes "a;\nb;"), and posts the code to the stage's insertshader endpoint. A transport
        /// failure returns the command's error string, and a server error returns the server text.
        /// Success asks MainForm for the frame debugger viewer.
        /// </summary>
        private Boolean insertShader(out String errorMessage)
        {
            CacheManager.Instance.Clear();
            string code = csr.ShaderCode;
            if (code.Contains("\r\n"))
            {
                code = code.Replace("\r\n","\n");
            }
            StringCommandPOST sc = new StringCommandPOST("/FD/Pipeline/" + csr.ShaderStage + "/insertshader.txt", ServerCommand.CommType.SYNCH, "ShaderDebuggerViewer", "postdata", code, false);
            if (!ServerComms.Instance.ProcessCommand(sc, false))
            {
                errorMessage = sc.ErrorString;
                return false;
            }
            errorMessage = String.Empty;
            if (ServerComms.Instance.CheckForError(sc.ReturnString, ref errorMessage))
            {
                // Special case handling for  #include statements in shaders
                if (errorMessage.Contains("#include"))
                {
                    // Split() with no arguments splits on whitespace, so the message must carry at
                    // least four tokens. For "Error: include a.h dir" the third and fourth tokens,
                    // a.h and dir, become the file to copy and the folder to copy it to.
                    String[] tokenMessages = errorMessage.Split();
                    String includeMessage = "The shader you are compiling is using #includes.\n "
                      + "Please copy "  + tokenMessages[2] + " to " +  tokenMessages[3] + "\n";
                    includeMessage += "After copying the file you can then try to compile the shader again.";
                    errorMessage = includeMessage; 
                    return false;
                }
                else
                {
                    return false;
                }
            }

            MainForm.Instance.GetFeatureViewer(typeof(FrameDebuggerForm), true);
            return true;
        }

        /// <summary>
        /// Asks for a .txt path, starting in the application's folder, and writes the editor text
        /// there; cancelling changes nothing.
        /// </summary>
        public void SaveShader_Click(object sender, EventArgs args)
        {
            String code = this.codeBrowser.Text;
            
            System.Windows.Forms.SaveFileDialog dlg = new System.Windows.Forms.SaveFileDialog();
            dlg.Filter = "Shader File (*.txt)|*.txt";
            dlg.InitialDirectory = System.Windows.Forms.Application.StartupPath;
            if (dlg.ShowDialog() != DialogResult.OK)
                return;
                        
            this.SaveShader(dlg.FileName, this.codeBrowser.Text);
        }

        /// <summary>
        /// Clears the client cache and asks the server to restore the stage's shader; it reports
        /// the command error if the request fails.
        /// </summary>
        public void RestoreShader_Click(object sender, EventArgs args)
        {
            CacheManager.Instance.Clear();
            String code = this.codeBrowser.Text;
            StringCommand sc = new StringCommand("/FD/Pipeline/"+ GetStage() +"/restoreshader.txt", ServerCommand.CommType.SYNCH, "ShaderDebuggerViewer", false);
            if (!ServerComms.Instance.ProcessCommand(sc, false))
            {
                //error message box
                MainForm.Instance.ReportError(sc.ErrorString, String.Empty);
                return;
            }

            MainForm.Instance.GetFeatureViewer(typeof(FrameDebuggerForm), true);
        }

        /// <summary>
        /// Removes any existing file, then writes the code as text. Any IO exception makes it
        /// return false.
        /// </summary>
        private Boolean SaveShader(String path, String code)
        {
            try
            {
                if (File.Exists(path))
                    File.Delete(path);
                StreamWriter fileWriter = File.CreateText(path);
                fileWriter.Write(code);
                fileWriter.Close();
                return true;
            }
            catch
            {
                return false;
            }

        }

        /// <summary>
        /// Adds ",Splitter1Dist=&lt;n&gt;" and ",DataColumnWidths=" plus each grid column width
        /// followed by "_" to the base persist string. For example, widths 100, 60, 60, 60 and 60
        /// give "DataColumnWidths=100_60_60_60_60_". CodeViewer_Layout and RestoreColumnWidth parse
        /// these back.
        /// </summary>
        protected override string GetPersistString()
        {
            string s = base.GetPersistString();
            s+= ",Splitter1Dist=" + this.splitContainer1.SplitterDistance.ToString();
            if (0 < this.dataTable.Columns.Count)
            {
                s += ",DataColumnWidths=";
                for (int i = 0; i < this.registerTable.Columns.Count; i++)
                {
                    s += this.registerTable.Columns[i].Width + "_";
                }
            }
            return s;
        }

        /// <summary>
        /// Writes the grid as CSV: a header line of column titles, then one line per row. Each cell
        /// value is written as is, with a comma before every field but the first. Opening the file
        /// and writing to it report separate messages.
        /// </summary>
        private Boolean SaveConstantTableCSV(String filename, out String errorMessage)
        {
            errorMessage = String.Empty;

            TextWriter writer;
            try
            {
                writer = new StreamWriter(filename);
            }
            catch
            {
                errorMessage = "Failed to open '" + filename + "'";
                return false;
            }

            try
            {
                // Despite its name, the flag means that a field has already been written on this
                // line; it is reset for each row.
                Boolean first = false;
                foreach (DataGridViewColumn entry in this.registerTable.Columns)
                {
                    if (first)
                    {
                        writer.Write(",");
                    }
                    else
                    {
                        first = true;
                    }

                    writer.Write("{0}", entry.HeaderText);
                }
                writer.WriteLine();

                foreach (DataGridViewRow row in this.registerTable.Rows)
                {
                    first = false;
                    foreach (DataGridViewCell cell in row.Cells)
                    {
                        if (first)
                        {
                            writer.Write(",");
                        }
                        else
                        {
                            first = true;
                        }
                        writer.Write("{0}", cell.Value);
                    }
                    writer.WriteLine();
                }
                writer.Close();
            }
            catch
            {
                errorMessage = "Failed to save constant table content to file.";
                return false;
            }
            return true;
        }

        /// <summary>
        /// The feature id is the pipeline stage, used in server paths such as
        /// /FD/Pipeline/&lt;stage&gt;/... and compared against "CS" to detect compute shaders.
        /// </summary>
        private String GetStage()
        {
            return this.ServerFeature.Id;
        }

        #endregion
        #endregion

        #region UI ELEMENTS
        /// <summary>
        /// Flips the edit toggle, applies it through SetEditable, and switches the help page and
        /// tooltip to match the new state.
        /// </summary>
        private void ShaderEditButtonClick(object sender, EventArgs e)
        {
            currentShaderEditingState = !currentShaderEditingState;
            this.codeBrowser.IsReadOnly = !currentShaderEditingState;
            this.SetEditable(shaderIsEditable, currentShaderEditingState);
            if (currentShaderEditingState)
            {
                this.SetHelpMode("ShaderEditingRoot.html");
                this.editShaderButton.ToolTipText = "Disable shader editing";
            }
            else
            {
                this.SetHelpMode("ShaderDebuggerRoot.html");
                this.editShaderButton.ToolTipText = "Enable shader editing";
            }

        }

        /// <summary>
        /// Has four outcomes. Without a valid draw call, or when the shader is not editable, the
        /// edit button and its companions are all disabled. When editable and editing, all of them
        /// are enabled. When editable but not editing, only the toggle is enabled. In every branch
        /// the editor is read-only exactly when currentEditState is false; for example
        /// SetEditable(false, false) locks the text.
        /// </summary>
        private void SetEditable(Boolean editable, Boolean currentEditState)
        {
            if (!DrawCallIsValid())
            {
                this.editShaderButton.Enabled = false;
                this.EnableEditButtons(false);                
                this.codeBrowser.IsReadOnly = !currentEditState;
                this.SetHelpMode("ShaderDebuggerRoot.html");
                return;
            }
            
            if (editable & currentEditState)
            {
                this.editShaderButton.Enabled = true;
                this.EnableEditButtons(true);
                this.codeBrowser.IsReadOnly = !currentEditState;
                this.SetHelpMode("ShaderEditingRoot.html");
                return;
            }
            if (editable && !currentEditState)
            {
                this.editShaderButton.Enabled = true;
                this.EnableEditButtons(false);
                this.codeBrowser.IsReadOnly = !currentEditState;
                this.SetHelpMode("ShaderDebuggerRoot.html");
                return;
            }
            this.editShaderButton.Enabled = false;
            this.EnableEditButtons(false);
            this.codeBrowser.IsReadOnly = !currentEditState;
            this.SetHelpMode("ShaderDebuggerRoot.html");
            return;
        }

        /// <summary>
        /// The compiler options button is hidden in the designer, so enabling it has no visible
        /// effect.
        /// </summary>
        private void EnableEditButtons(Boolean flag)
        {
            this.shaderInsertButton.Enabled = flag;
            this.shaderRestoreButton.Enabled = flag;
            this.shaderSaveButton.Enabled = flag;
            this.compilerOptions.Enabled = flag;
        }

        /// <summary>
        /// Looks up the draw call selected in MainForm. For the compute stage "CS" the call text
        /// must contain "Dispatch", for every other stage it must contain "Draw", and the check is
        /// case-sensitive. So "DrawIndexed(36, 0, 0)" counts for a pixel shader, and "Dispatch(8,
        /// 8, 1)" counts only for a compute shader. A failed lookup returns false.
        /// </summary>
        private Boolean DrawCallIsValid()
        {
            String strCurrentSelectedDrawcall = String.Empty;
            DrawCallInfo drawCallInfo;
            if (DrawCallList.Instance.GetDrawCall(MainForm.Instance.SelectedDrawCall, out strCurrentSelectedDrawcall, out drawCallInfo))
            {
                if (this.ServerFeature.Id == "CS")
                {
                    return drawCallInfo.Call.Contains("Dispatch");
                }
                else
                {
                    return drawCallInfo.Call.Contains("Draw");
                }
            }
            return false;
        }

        private void SetHelpMode(String helpPage)
        {
            if (this.m_clientWindowHelp != null)
            {
                this.m_clientWindowHelp.SetHelpPage(helpPage);
            }
            else
            {
                this.m_clientWindowHelp = null;
                this.m_clientWindowHelp = new CHMHelp(this, helpPage);
            }
        }

        /// <summary>
        /// Rebuilds the grid for one thread. It queries the registers at (posX, posY), adds a
        /// thread-position row followed by one row per register, and rebuilds the register-buffer
        /// combo. It then appends constants, applies the red and black change colours, and restores
        /// the scroll position. Any server, error-text or XML-conversion failure returns false,
        /// leaving the grid cleared.
        /// </summary>
        private Boolean UpdateRegisterTable(int posX, int posY, out String errorMessage)
        {
            // The first visible row is saved before clearing, because clearing the table resets
            // the grid's scroll position.
            int firstDisplayedRow = this.registerTable.FirstDisplayedScrollingRowIndex;

            this.dataTable.Clear();
            // The position is added as a query string, for example X=120 and Y=45 give
            // "?X=120&Y=45" appended to the SDRegister command.
            StringCommand sc = new StringCommand(this.shaderDebuggerCommands["SDRegister"] + string.Format("?X={0}&Y={1}", posX, posY), ServerCommand.CommType.SYNCH, this.Text, false);
            if (!this.SendServerCommand(sc, false))
            {
                MainForm.Instance.ReportError(sc.ErrorString, String.Empty);
                errorMessage = sc.ErrorString;
                return false;
            }
            errorMessage = String.Empty;
            // Check for error
            if (ServerComms.Instance.CheckForError(sc.ReturnString, ref errorMessage))
            {
                return false;
            }
            String strXMLSDRegisters = sc.ReturnString;
            
            // Try to convert the XML string into SDRegisters
            regList.Clear();
            SDThread ti;
            ti = new SDThread();
            if (!XMLConverter.ConvertSDRegisters(strXMLSDRegisters, out errorMessage, ref regList, ref ti))
            {
                errorMessage = errorMessage + "\nPlease make sure the object is being rendered on screen.";
                return false; // Need to reject the register refreshing
            }

            Boolean xyChanged = false;
            // Only a change in X or Y counts as a move; Z is stored only together with them.
            if (this.pixelY != ti.PosY || this.pixelX != ti.PosX)
            {
                xyChanged = true;
                this.pixelX = ti.PosX;
                this.pixelY = ti.PosY;
                this.pixelZ = ti.PosZ;
            }

            // Add the thread position as a row in the GridView
            DataRow ro = this.dataTable.Rows.Add();
            // Row 0 always describes the thread: column 1 is X, columns 2 and 3 show Y and Z or
            // stay blank when they are -1, and W stays empty. For example, position (7, -1, -1)
            // shows 7, blank, blank.
            ro[0] = "Thread";
            ro[1] = pixelX;
            if (pixelY == -1)
            {
                ro[2] = String.Empty;
            }
            else
            {
                ro[2] = pixelY;
            }
            if (pixelZ == -1)
            {
                ro[3] = String.Empty;
            }
            else
            {
                ro[3] = pixelZ;
            }
            if (xyChanged)
            {
                // When the thread moved, the three coordinate cells of row 0 are queued in red.
                this.cellList.Add(new CVCell(0, 1, Color.Red));
                this.cellList.Add(new CVCell(0, 2, Color.Red));
                this.cellList.Add(new CVCell(0, 3, Color.Red));
            }

            // Keeps the current combo selection, or a default Register with null fields when
            // nothing is selected, so it can be reselected after the rebuild.
            Register value = new Register();
            if (this.registerBufferOptions.SelectedItem != null)
            {
                value = (Register)this.registerBufferOptions.SelectedItem;
             }

            this.registerBufferOptions.Items.Clear();
            
            // Counts grid rows: it starts at 1 because row 0 is the thread row, so it always
            // equals the row index of the register being added.
            uint count = 1;
            foreach (SDRegister reg in regList)
            {
                ro = this.dataTable.Rows.Add();
                ro[0] = reg.Name;
                ro[1] = reg.Xvalue;
                ro[2] = reg.Yvalue;
                ro[3] = reg.Zvalue;
                ro[4] = reg.Wvalue;

                // Bits 0 to 3 of ChangedMask map to X to W, which are grid columns 1 to 4. For
                // example, mask 5 (binary 0101) colours X and Z red, Y and W black, and the name
                // red. A zero mask queues no colours at all.
                if (reg.ChangedMask != 0)
                {
                    Boolean changed = false;
                    for (int ii = 0; ii < 4; ii++)
                    {
                        uint testMask = (uint)1 << ii;
                        if ((reg.ChangedMask & testMask) != 0)
                        {
                            this.cellList.Add(new CVCell(count, (uint)ii + 1, Color.Red));
                            changed = true;
                        }
                        else
                        {
                            this.cellList.Add(new CVCell(count, (uint)ii + 1, Color.Black));
                        }
                    }
                    // A mask that has only bits above bit 3 set, such as 16, marks no component,
                    // so the name cell is queued black.
                    if (!changed)
                    {
                        this.cellList.Add(new CVCell(count, 0, Color.Black));
                    }
                    else
                    {
                        this.cellList.Add(new CVCell(count, 0, Color.Red));
                    }
                    try
                    {
                        // Changed registers get an extra "Most Recent(name)" entry inserted at the
                        // top. If r0 and r1 both changed, the list ends as Most Recent(r1), Most
                        // Recent(r0), r0, r1.
                        this.registerBufferOptions.Items.Insert(0, new Register(String.Format("Most Recent({0})", reg.Name), reg.Name));
                    }
                    catch(Exception ex)
                    {
                        MainForm.Instance.ReportError("Error: ShaderDebuggerViewer could not insert recently changed register to list:\n " + ex.ToString(), String.Empty);
                    }
                }

                try
                {
                    this.registerBufferOptions.Items.Add(new Register(reg.Name, reg.Name));
                }
                catch (Exception ex)
                {
                    MainForm.Instance.ReportError("Error: ShaderDebuggerViewer could not add register to list:\n " + ex.ToString(), String.Empty);
                }

                count++;
            }
            // Uses struct equality, so the old selection survives only if an item with the same
            // Text and Name exists again. For example, "Most Recent(r0)" is kept only if r0
            // changed again. Otherwise the first item is selected, and the exception from an empty
            // list is swallowed.
            if (!this.registerBufferOptions.Items.Contains(value))
            {
                try
                {
                    this.registerBufferOptions.SelectedIndex = 0;
                }
                catch
                {

                }
            }
            else
            {
                this.registerBufferOptions.SelectedItem = value;
            }

            // Constant rows go after all register rows, so the row indexes queued in cellList stay
            // valid.
            if (constantsCommand != null && constantsCommand.Result)
            {
                this.AddShaderConstantValues(out errorMessage);
            }

            foreach (CVCell entry in this.cellList)
            {
                // Colours are applied only now, because the grid rows for the new table rows exist
                // only after every row has been added.
                this.registerTable.Rows[(int)entry.Row].Cells[(int)entry.Column].Style.ForeColor = entry.Color;
            }

            // Clearing the queue stops these colours from being applied again on the next refresh.
            this.cellList.Clear();
            
            // The old scroll position is restored only if it still exists; it is -1 when the grid
            // had no rows.
            if (this.registerTable.RowCount > firstDisplayedRow && 0 <= firstDisplayedRow)
            {
                this.registerTable.FirstDisplayedScrollingRowIndex = firstDisplayedRow;
            }

            return true;
        }

        /// <summary>
        /// Parses the constants XML and appends one row per Constant element. Rows are added after
        /// whatever the table already holds, so callers clear the table first or call it after the
        /// register rows. It finishes by reapplying the saved column widths.
        /// </summary>
        private Boolean AddShaderConstantValues(out String errorMessage)
        {
            // Get the XML table from the Driver
            this.xmlConstants = null;
            if (this.xmlConstants == null)
            {
                if (constantsCommand == null)
                {
                    errorMessage = "No shader constants are available.";
                    return false;
                }
                this.xmlConstants = new System.Xml.XmlDocument();

                // Parse the return string
                try
                {
                    this.xmlConstants.LoadXml(constantsCommand.ReturnString);
                }
                catch
                {
                    MainForm.Instance.ReportError("Unable to parse shader constants.", String.Empty);
                    errorMessage = "Unable to parse shader constants.";
                    this.xmlConstants = null;
                    return false;
                }
            }

            // Obtain the list of constants
            XmlNodeList xnl = this.xmlConstants.SelectNodes("//Constant");
            // Each Constant gives its Name attribute plus the first descendant X, Y, Z and W
            // elements; a missing component leaves that cell empty.
            foreach (System.Xml.XmlNode xn in xnl)
            {
                DataRow ro = this.dataTable.Rows.Add();
                ro[0] = xn.Attributes.GetNamedItem("Name").InnerText;
                System.Xml.XmlNode xnx = xn.SelectSingleNode(".//X");
                System.Xml.XmlNode xny = xn.SelectSingleNode(".//Y");
                System.Xml.XmlNode xnz = xn.SelectSingleNode(".//Z");
                System.Xml.XmlNode xnw = xn.SelectSingleNode(".//W");
                if (xnx != null)
                {
                    ro[1] = xnx.InnerText;
                }
                if (xny != null)
                {
                    ro[2] = xny.InnerText;
                }
                if (xnz != null)
                {
                    ro[3] = xnz.InnerText;
                }
                if (xnw != null)
                {
                    ro[4] = xnw.InnerText;
                }
            }
            this.RestoreColumnWidth();

            errorMessage = String.Empty;
            return true;
        }

        /// <summary>
        /// Reads the first persisted "DataColumnWidths=" entry, splits it on '_' and drops empty
        /// pieces, then sets column widths in order. For example "DataColumnWidths=100_60_x_" sets
        /// column 0 to 100 and column 1 to 60 and leaves column 2 alone. Widths beyond the grid's
        /// column count are ignored.
        /// </summary>
        private void RestoreColumnWidth()
        {
            // Parse the persisted column widths
            if (this.ExtraPersistData != null && this.ExtraPersistData.Count > 0)
            {
                
                for (int i = 0; i < this.ExtraPersistData.Count; i++)
                {
                    if (this.ExtraPersistData[i].Contains("DataColumnWidths="))
                    {
                        int width = 0;
                        String[] widths = this.ExtraPersistData[i].Replace("DataColumnWidths=", "").Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries);
                        for (int j = 0; j < widths.Length; j++)
                        {
                            if (j >= this.registerTable.Columns.Count )
                                break;

                            if (int.TryParse(widths[j], out width))
                            {
                                this.registerTable.Columns[j].Width = width;
                            }
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Shows the busy form and status text, sends the named debugger command with an optional
        /// "=value" suffix (for example value "5" gives "&lt;command&gt;=5"), and uses the
        /// "SDTimeout" setting as its timeout. On success it refreshes the view through UpdateView.
        /// The busy form is hidden in both branches before any error is reported.
        /// </summary>
        private void SendSDCommandAndUpdateStatus(String strCmdToSend, String strValue, String strStatusTextWhileProcessing)
        {
            // Show a busy dialog while the command is being processed by the server
            WaitForm dialog = WaitForm.Instance;
            dialog.Show(strStatusTextWhileProcessing, MainForm.Instance);
            this.statusBarText = strStatusTextWhileProcessing;
            MainForm.Instance.StatusBarText = this.statusBarText;
            String strError;

            // Get the command string
            String strDebugCommand = this.shaderDebuggerCommands[strCmdToSend];
            if (strValue != null)
            {
                // Append the value
                strDebugCommand = strDebugCommand + "=" + strValue;
            }
            StringCommand sc = new StringCommand(strDebugCommand, ServerCommand.CommType.SYNCH, this.Text, false);
            sc.TimeOut = GlobalSettings.Instance.GetIntData("SDTimeout");
            if (this.SendServerCommand(sc, false))
            {
                this.UpdateView(out strError);
                dialog.Hide();
                if (strError != String.Empty)
                {
                    MainForm.Instance.ReportError(strError, String.Empty);
                }
            }
            else
            {
                dialog.Hide();
                MainForm.Instance.ReportError(sc.ErrorString, String.Empty);
            }
        }

        #endregion

        #region EVENT HANDLERS
        /// <summary>
        /// Closing during a debug session gives draw-call selection back to the parent, since the
        /// debugging state had locked it.
        /// </summary>
        private void ShaderDebuggerDialog_Closing(Object sender, FormClosingEventArgs e)
        {
            if (this.uiState == UIState.SDUI_DEBUGGING)
            {
                FrameDebuggerForm frameDebuggerDialog = this.ParentWindow as FrameDebuggerForm;
                if (frameDebuggerDialog != null)
                {
                    frameDebuggerDialog.SetDrawCallSelectEnable(true);
                }
            }
        }

        /// <summary>
        /// Needs both debugger features found by DataManagerCallback. It then looks up the parent's
        /// "Shader" feature for this stage and asks the frame debugger to open the shader debugger,
        /// passing this viewer.
        /// </summary>
        private void TsDebugClick(object sender, EventArgs e)
        {
            if (this.featureStopDebugger == null || this.featureStartDebugger == null)
            {
                return;
            }

            ServerFeature feature = this.ServerFeature;

            if (feature == null)
            {
                MainForm.Instance.ReportError("No server feature.", String.Empty);
            }
            FrameDebuggerForm frameDialog = this.ParentWindow as FrameDebuggerForm;
            ServerFeature debugFeature = frameDialog.GetServerFeatureByIDandName(feature.Id, "Shader");
            if (debugFeature == null)
            {
                MainForm.Instance.ReportError("No server feature.", String.Empty);
            }

            // The current feature opened this Form
            frameDialog.OpenShaderDebugger("ShaderDebuggerDialog", debugFeature, this);
        }


        /// <summary>
        /// Finds the Mode element named strMode and loads it: code text, keyword lists, entry-point
        /// name, line and marker, compiler flags, version numbers, compiled-shader record, and the
        /// debug and edit button states. At the end the name is stored as the default. If no mode
        /// matches, the editor is left writable with its old text and all markers removed.
        /// </summary>
        private void SetMode(String strMode)
        {
            this.codeBrowser.Markers.DeleteAll();
            // The editor is unlocked so its text can be replaced; SetEditable at the end sets
            // read-only again according to the edit state.
            this.codeBrowser.IsReadOnly = false;
            XmlNodeList xnl = this.xmlShader.SelectNodes("//Mode");
            if (xnl.Count == 0)
            {
                return;
            }
            XmlNode mode = null;
            // The loop does not stop at a match, so if several modes share a name the last one is
            // used.
            foreach (XmlNode xn in xnl)
            {
                XmlAttribute xnName = xn.Attributes["name"];
                if (xnName != null && xnName.InnerText == strMode)
                {
                    mode = xn;
                }
            }

            if (mode == null)
            {
                return;
            }

            XmlNode xnCode = mode.SelectSingleNode("./Code");
            XmlNode xnDebName = mode.SelectSingleNode("./DebugName");
            if (xnCode != null)
            {
                
                String codeTemp = xnCode.InnerText;
                // For the "HLSL" mode, word wrap is turned on and a line break is added after
                // every semicolon, so "a=1;b=2;" becomes "a=1;\nb=2;\n".
                if (strMode == "HLSL")
                {
                    this.codeBrowser.LineWrap.Mode = WrapMode.Word;
                    // Put new lines after each ;
                    codeTemp = codeTemp.Replace(";", ";\n");
                }

                // The debug name becomes the first editor line, which pushes the shader code down
                // by one line.
                this.codeBrowser.Text = "// Debug Name: " + xnDebName.InnerText + "\n" + codeTemp; // Add debug name at the start of the text.
            }
            else
            {
                this.codeBrowser.Text = String.Empty;
            }

            // Keywords are grouped by their index attribute, with each word followed by a space.
            // For example, two entries with index 0, "float" and "int", give "float int ". Entries
            // whose index is missing or does not parse are dropped, and all 16 lists are set,
            // unused ones as null.
            XmlNode xnKeyWords = mode.SelectSingleNode("./KeyWords");
            if (xnKeyWords != null)
            {
                this.codeBrowser.Lexing.Lexer = Lexer.Cpp;
                String[] keywords = new String[16]; // The max number of keyword indexes supported by ScintillaNet is 16.
                foreach (XmlNode childNode in xnKeyWords)
                {
                    XmlAttribute keyIndex = childNode.Attributes["index"];
                    int index = 0;
                    if (keyIndex != null && int.TryParse(keyIndex.InnerText, NumberStyles.Any, CultureInfo.InvariantCulture, out index) && index < 16)
                    {
                        keywords[index] += childNode.InnerText + " ";
                    }
                }

                for (int i = 0; i < 16; i++)
                {
                    this.codeBrowser.Lexing.SetKeywords(i, keywords[i]);
                }
            }
            else
            {
                // Without keywords the lexer is turned off, so the text is shown without
                // highlighting.
                this.codeBrowser.Lexing.Lexer = Lexer.Null;
            }

            XmlNode xnFunctionName = mode.SelectSingleNode("./FunctionName");
            if (xnFunctionName != null)
            {
                // The entry function name goes into csr and into the keyword list numbered like
                // the GlobalClass style. Without a FunctionName element that list is emptied.
                this.xmlEntryPointName = xnFunctionName.InnerText;
                this.csr.EntryPoint = this.xmlEntryPointName;
                this.codeBrowser.Lexing.SetKeywords((int)ScintillaStyle.GlobalClass, this.xmlEntryPointName);
            }
            else
            {
                this.codeBrowser.Lexing.SetKeywords((int)ScintillaStyle.GlobalClass, String.Empty);
            }
            this.codeBrowser.Refresh();
            // Reset before parsing, so a mode without a FunctionLine gets no entry-point marker.
            this.entryPointLine = -1;
            XmlNode xnFunctionLine = mode.SelectSingleNode("./FunctionLine");
            
            if (xnFunctionLine != null)
            {
                String funcLineText = xnFunctionLine.InnerText;
                if (funcLineText.Length > 0 && int.TryParse(funcLineText, NumberStyles.Any, CultureInfo.InvariantCulture, out this.entryPointLine))
                {
                    this.codeBrowser.Lines[this.codeBrowser.Lines.Count - 1].Goto(); // ensures that line count has been fixed up by Scintilla
                    // Scrolls the editor to the entry function's line.
                    this.codeBrowser.Lines[this.entryPointLine].Goto();
                }
            }

            XmlNode xnCompilerFlags = mode.SelectSingleNode("./CompilerFlags");
            if (xnCompilerFlags != null)
            {
                // The flag map is replaced only when the mode has a CompilerFlags element;
                // otherwise the previous mode's flags stay. Each flag needs name, tooltip and
                // state elements. The state goes through Convert.ToBoolean, which accepts "True"
                // or "false" in any letter case. Two flags with the same name make Dictionary.Add
                // throw.
                this.compilerFlagMap.Clear();
                foreach (XmlNode flag in xnCompilerFlags.SelectNodes("./CompilerFlag"))
                {
                    XmlNode flagName = flag.SelectSingleNode("./CompilerFlagName");
                    XmlNode flagToolTip = flag.SelectSingleNode("./CompilerFlagToolTip");
                    XmlNode flagState = flag.SelectSingleNode("./CompilerFlagState");
                    CompilerFlag cmpFlag = new CompilerFlag(flagName.InnerText, flagToolTip.InnerText, Convert.ToBoolean(flagState.InnerText));
                    this.compilerFlagMap.Add(flagName.InnerText, cmpFlag);                    
                }
            }

            if (this.entryPointLine != -1)
            {
                // An entry line at or past the line count is reported with both numbers before the
                // marker is added; a null marker result is reported too.
                if (this.entryPointLine >= this.codeBrowser.Lines.Count)
                {
                    MainForm.Instance.ReportError("Scintilla: Adding marker is out of bounds: Line count = " + this.codeBrowser.Lines.Count + " Entry point = " + this.entryPointLine.ToString(), String.Empty); 
                }

                MarkerInstance mkr = this.codeBrowser.Lines[this.entryPointLine].AddMarker((int)ScintillaMarker.EntryPoint);
                if (mkr == null)
                {
                    MainForm.Instance.ReportError("Scintilla: Failed to add MarkerInstance at line: " + this.entryPointLine.ToString() + " Line Count = " + this.codeBrowser.Lines.Count, String.Empty);
                }
            }

            XmlNode xnVersionMajor = mode.SelectSingleNode("./VersionMajor");
            if (xnVersionMajor != null)
            {
                String temp = xnVersionMajor.InnerText;
                if (temp.Length > 0)
                {
                    // Convert.ToUInt32 turns "5" into 5 and throws on text that is not a number;
                    // empty text keeps the previous value.
                    this.versionMajor = System.Convert.ToUInt32(temp);
                }
            }
            
            XmlNode xnVersionMinor = mode.SelectSingleNode("./VersionMinor");
            if (xnVersionMinor != null)
            {
                String temp = xnVersionMinor.InnerText;
                if (temp.Length > 0)
                {
                    this.versionMinor = System.Convert.ToUInt32(temp);
                }
            }

            // Update toolbar's debug button
            XmlAttribute xaDebuggable = mode.Attributes["debuggable"];
            // New protocol with shader compiler information
            XmlNode shaderCompilerRecord = this.xmlShader.SelectSingleNode("//CSR");
            // The record is searched across the whole shader document, not only this mode. When it
            // is present, csr is read from it and the entry name is cleared. Otherwise csr is
            // cleared and rebuilt from the entry name, the stage and the version numbers.
            if (shaderCompilerRecord != null)
            {                
                // Live Shader Editing
                this.csr.ReadXML(shaderCompilerRecord);
                this.xmlEntryPointName = String.Empty;
            }
            else
            {                               
                // Read only. No editing
                this.csr.Clear();
                this.csr.EntryPoint = this.xmlEntryPointName;
                this.csr.ConstructShaderModelString(this.GetStage(), this.versionMajor, this.versionMinor);                
            }

            // Only the exact text "TRUE" enables debugging. Otherwise the mode's DebugError text,
            // or a fixed message, becomes both the tooltip and the status text, unless that text
            // is "Debug".
            if (xaDebuggable != null && xaDebuggable.InnerText == "TRUE")
            {
                this.toolStripDebug.Enabled = true;
                this.toolStripDebug.ToolTipText = "Debug";
                this.statusBarText = String.Empty;
            }
            else
            {
                this.toolStripDebug.Enabled = false;
                XmlNode xmlDebugXError = mode.SelectSingleNode("./DebugError");
                if (xmlDebugXError == null)
                {
                    this.toolStripDebug.ToolTipText = "This shader is not debuggable.";
                }
                else
                {
                    this.toolStripDebug.ToolTipText = xmlDebugXError.InnerText;
                }
                if (this.toolStripDebug.ToolTipText == "Debug")
                {
                    this.statusBarText = String.Empty;
                }
                else
                {
                    this.statusBarText = this.toolStripDebug.ToolTipText;
                }
            }

            // An editable mode keeps the user's edit toggle; a non-editable one forces editing off
            // and the editor read-only.
            if (mode.Attributes["editable"].InnerText == "TRUE")
            {
                this.shaderIsEditable = true;
                this.SetEditable(this.shaderIsEditable, this.currentShaderEditingState);
            }
            else
            {
                this.shaderIsEditable = false;
                this.SetEditable(false, false);
            }

            // Remembering the mode makes later callbacks reopen it for other draw calls.
            this.strDefaultMode = strMode;
        }        

        /// <summary>
        /// Context-menu handler: asks for a .csv path and exports the grid, reporting any error.
        /// </summary>
        private void ConstantTable_MouseClick(object sender, EventArgs e)
        {
            System.Windows.Forms.SaveFileDialog dlg = new System.Windows.Forms.SaveFileDialog();
            dlg.Filter = "CSV File (*.csv)|*.csv";

            if (dlg.ShowDialog() != DialogResult.OK)
                return;

            String error = null;
            if (!this.SaveConstantTableCSV(dlg.FileName, out error))
            {
                MainForm.Instance.ReportError(error, String.Empty);
            }
        }

        /// <summary>
        /// Loads the clicked mode, then unchecks every mode button and checks only the clicked one.
        /// </summary>
        private void TsCodeModeClick(object sender, System.EventArgs e)
        {
            ToolStripButton button = sender as ToolStripButton;
            if (button != null)
            {
                this.SetMode(button.Text);
                foreach (ToolStripItem tsi in this.tsiCodeModes)
                {
                    ToolStripButton item = (ToolStripButton)tsi;
                    item.Checked = false;
                }

                button.Checked = true;
            }
        }

        private void ShaderDebuggerDialogKeyDown(Object sender, KeyEventArgs e)
        {
        }

        private void CodeBrowserKeyDown(Object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Matches the word under the mouse exactly against the register names from the last query
        /// and shows the first match's text at the mouse position; words with no match show
        /// nothing.
        /// </summary>
        private void OnCodeBrowserDwellStart(object sender, ScintillaNet.ScintillaMouseEventArgs e)
        {
            String word = this.codeBrowser.GetWordFromPosition(e.Position);
            foreach (SDRegister reg in regList)
            {
                if (reg.Name == word)
                {
                    String toolTipString = reg.ToString();
                    this.codeBrowserToolTip.Show(toolTipString, this.codeBrowser, e.X, e.Y);
                    return;
                }
            }
        }

        /// <summary>
        /// Hides the register tooltip once the mouse moves after a dwell.
        /// </summary>
        private void OnCodeBrowserDwellEnd(object sender, ScintillaNet.ScintillaMouseEventArgs e)
        {
            //This line hides the ToolTip if this.toolTip is active.
            if (this.codeBrowserToolTip.Active)
                this.codeBrowserToolTip.Hide(this.codeBrowser);
        }

        /// <summary>
        /// While debugging, the cursor is a hand over the marker margin (x less than margin 0's 20
        /// pixels) and the default cursor elsewhere; otherwise it is an arrow.
        /// </summary>
        private void CodeBrowserMouseMove(object sender, MouseEventArgs e)
        {
            if (this.IsDebugging)
            {
                if (e.X < this.codeBrowser.Margins[0].Width)
                {
                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Hand;
                }
                else
                {
                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                }
            }
            else
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Arrow;
            }
            
        }

        private void CodeBrowserMouseEnter(object sender, EventArgs e)
        {
            (this.ParentWindow as FrameDebuggerForm).CaptureArrowKeys = false;
            // While the mouse is over the editor the parent stops taking arrow keys, so they move
            // the caret, and the status bar shows this viewer's status text.
            MainForm.Instance.StatusBarText = statusBarText;
        }

        /// <summary>
        /// Hands arrow-key handling back to the parent frame debugger.
        /// </summary>
        private void CodeBrowserMouseLeave(object sender, EventArgs e)
        {
            (this.ParentWindow as FrameDebuggerForm).CaptureArrowKeys = true;
        }

        #endregion

        #region COMPILER OPTIONS
        private void CompilerOptionsClick(object sender, EventArgs e)
        {
        }
        #endregion

        /// <summary>
        /// Fetches the stage's compiled bytecode as a binary command and stores the result in the
        /// cache under the current draw call, or reports the command error.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            BinaryCommand bc = new BinaryCommand("/FD/Pipeline/" + this.GetStage() + "/bytecode.cso", ServerCommand.CommType.SYNCH, "ShaderCodeViewer", false);
            if (!ServerComms.Instance.ProcessCommand(bc, false))
            {
                //error message box
                MainForm.Instance.ReportError(bc.ErrorString, String.Empty);
                return;
            }
            CacheManager.Instance.Cache(bc, m_DataManager.CurrentDrawCall);
        }
    }

}
