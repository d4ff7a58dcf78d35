/*
 * Shows the shader code for the selected draw call and drives a step debugger that runs on the
 * server. Two DataManagers feed DataManagerCallback. m_DataManager fetches the shader XML and
 * constants registered in InitializeView, and maskImages fetches the register results buffer and
 * draw mask while a session runs. Loading the shader builds one toolbar button per code mode,
 * applies the chosen mode through SetMode, then calls StartDebugging, which gets the session's
 * command URLs and moves State to SDUI_DEBUGGING. Every step, run or breakpoint request re-enters
 * UpdateView, which rebuilds the register table, code markers and buffer images in that order;
 * StopDebugger undoes the main window lockout.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;
using System.Diagnostics;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using ScintillaNet;
using ScintillaNet.Configuration;
using System.Xml.Schema;
using LANLETRA;
using System.Web;
using Client.Controls;

namespace Client
{
    /// <summary>
    /// This class provides the UI to debug shaders.
    /// </summary>
    public class ShaderDebuggerDialog : FeatureViewer
    {
        /// <summary>
        /// Item type of the register buffer combo box. Text is what the list shows through
        /// ToString; Name is the register put into the results buffer URL. As a struct it compares
        /// by field values, so Items.Contains in UpdateRegisterTable finds an entry rebuilt with
        /// the same text and name. A default instance has both fields null.
        /// </summary>
        public struct Register
        {
            string strText;
            string strName;

            public Register(string text, string name)
            {
                strText = text;
                strName = name;
            }

            public string Text { get { return strText; } set { strText = value; } }
            public string Name { get { return strName; } set { strName = value; } }

            /// <summary>
            /// Returns only the display text. For example, a recently changed register shows as
            /// "Most Recent(r1)" while its Name stays "r1".
            /// </summary>
            public override string ToString()
            {
                return strText;
            }
        }

        /// <summary>
        /// The states of the shader debugger UI.
        /// </summary>
        public enum UIState
        {
            /// <summary>
            /// Only the code is shown: stepping buttons are hidden and disabled and the image panel
            /// is collapsed. Draw call selection and code-mode buttons are left as they were.
            /// </summary>
            SDUI_CODE = 0,
            /// <summary>
            /// Stepping buttons are visible but disabled, the image panel is collapsed, and draw
            /// call selection and code-mode buttons are enabled again. StopDebugger and the failure
            /// paths return here.
            /// </summary>
            SDUI_DEBUGABLE = 1,
            /// <summary>
            /// Stepping buttons are enabled and the image panel is shown. Draw call selection and
            /// code-mode buttons are disabled, so the session's draw call and mode cannot change
            /// under it.
            /// </summary>
            SDUI_DEBUGGING = 2
        }

        // If you change this, then make sure to change CodeBrowser_MarginClick
        private enum ScintillaMargin
        {
            /// <summary>
            /// Index of the clickable symbol margin; CodeBrowser_MarginClick and
            /// CodeBrowser_MouseMove compare against it.
            /// </summary>
            BreakPoint = 0,
            /// <summary>
            /// Index of the numeric margin. The constructor widens it only when showLineNumbersFlag
            /// is set, and that flag is still false when the constructor runs.
            /// </summary>
            LineNumber = 1
        }

        // If you change this, then make sure to change ScintillaStyle
        private enum ScintillaMarker
        {
            /// <summary>
            /// Red circle added to each active breakpoint line reported by SDState.
            /// </summary>
            BreakPoint = 0,
            /// <summary>
            /// Green arrow on the line the server reports as current.
            /// </summary>
            ProgramCounter = 1,
            /// <summary>
            /// Sky blue line background on entryPointLine. SetMode adds it, and UpdateCodeMarkers
            /// adds it again after each time it wipes all markers.
            /// </summary>
            EntryPoint = 2
        }

        //! \enum ScintillaStyle 
        //! \brief This defines the colors for syntax highlighting. These styles are reserved for the assembly highlighting.
        private enum ScintillaStyle
        {
            /// <summary>
            /// These are style numbers, not colours. Each value indexes m_codeBrowser.Styles, which
            /// the constructor colours, and the values match the C++ lexer that SetMode switches on
            /// when a mode supplies KeyWords.
            /// </summary>
            Default = 0,
            Comment = 1, 
            CommentLine = 2, 
            CommentDoc = 3,
            Number = 4,
            Word = 5,
            Preprocessor = 9,
            Word2 = 16,
            /// <summary>
            /// SetMode also uses this value as the keyword set index for the mode's FunctionName.
            /// </summary>
            GlobalClass = 19,
        }

        // Structures
        PictureData drawMaskPicture = new PictureData();    //!< UI element displaying the current draw mask image.
        /// <summary>
        /// Shows the results buffer of the selected register. Its picture is bound to m_pictureUI,
        /// its clicks pick the pixel to debug, and its view settings are mirrored onto
        /// drawMaskPicture.
        /// </summary>
        PictureData resultsBufferPicture = new PictureData();   //!< UI element displaying the results buffer.

        // Structures
        private Dictionary<string, string>        shaderDebuggerCommands = new Dictionary<string,string>(); //!< This maps command names to their relative urls.
        /// <summary>
        /// Pixel being debugged, -1 until the server reports one. UpdateView resets X and Y to -1
        /// whenever it runs outside a session, so the first SDRegister request of a session carries
        /// X=-1&amp;Y=-1.
        /// </summary>
        private int                               pixelX = -1;           //!< Current pixel coordinate
        private int                               pixelY = -1;           //!< Current pixel coordinate
        /// <summary>
        /// Only refreshed when X or Y changes; -1 leaves the Thread row's Z cell blank.
        /// </summary>
        private int                               pixelZ = -1;           //!< Current pixel coordinate
        /// <summary>
        /// Zero-based Scintilla line of the entry point, taken from the mode's FunctionLine, or -1
        /// when the mode has none. Each SetMode resets it.
        /// </summary>
        private int                               entryPointLine = -1;   //!< The line # where the entry point is at.
        /// <summary>
        /// Registers from the last SDRegister reply. Besides filling the table,
        /// OnCodeBrowserDwellStart searches it by name for tooltips.
        /// </summary>
        private List<SDRegister>                  regList = new List<SDRegister>(); //!< The list of registers.
        /// <summary>
        /// Toolbar buttons created for the loaded shader's code modes, with each button's Name and
        /// Text equal to the mode name. Every shader load removes them from m_toolStrip and builds
        /// them again.
        /// </summary>
        private List<ToolStripItem>               tsiCodeModes = new List<System.Windows.Forms.ToolStripItem>(); //!< list of code mode button UI elements.
        /// <summary>
        /// Keyed by flag name and filled from the current mode's CompilerFlags by SetMode; handed
        /// by reference to the compiler options dialog.
        /// </summary>
        private Dictionary<string, CompilerFlag>  compilerFlagMap = new Dictionary<string, CompilerFlag>();   //!< This maps the names of a compiler flag description and the flag itself.
        /// <summary>
        /// Selected code mode name. It is kept across shader reloads so the same mode is selected
        /// again; InvalidateDefaultMode empties it so the next load falls back to the XML default.
        /// </summary>
        private string                            strDefaultMode = string.Empty; //!< The current mode

        // Commands
        private ServerFeature                     featureStartDebugger;  //!< This command starts the debugger.
        /// <summary>
        /// Both sibling features are looked up again on every shader load. Without both, the dialog
        /// stays in SDUI_CODE and StartDebugger refuses to run.
        /// </summary>
        private ServerFeature                     featureStopDebugger;   //!< This command stops the debugger.
        /// <summary>
        /// Second data manager, separate from m_DataManager, used only for the results buffer and
        /// draw mask. UpdateRegisterBufferCommands replaces it with a new instance if it is busy.
        /// </summary>
        private DataManager                       maskImages;            //!< The data manager for the draw mask images.
        /// <summary>
        /// Created by each successful StartDebugger from the SDDrawMask URL, and added to
        /// maskImages again every time its commands are rebuilt.
        /// </summary>
        private BitmapCommand                     drawMaskCommand;       //!< This parses the draw mask as an image.
        /// <summary>
        /// Rebuilt by UpdateRegisterBufferCommands for the selected register; UpdateSDBuffers reads
        /// its DDS blob.
        /// </summary>
        private BinaryCommand                     resultsBufferCommand;  //!< This parses the results buffer.
        /// <summary>
        /// True from a successful StartDebugger until StopDebugger. StartDebugging flips it before
        /// trying to start and clears it again on failure.
        /// </summary>
        private bool                              isDebuggingFlag = false;   //!< Indicates whether shader debugger is currently debugging.
        private bool                              showLineNumbersFlag = false;   //!< Indicates whether the line number margin is widened.
        private bool                              currentShaderEditingState = false; //!< Indicates whether the shader is currently editable.
        /// <summary>
        /// Set by SDSetBreakpoint so the next UpdateCodeMarkers redraws markers without moving the
        /// caret to the current line. A successful marker update clears it.
        /// </summary>
        private bool                              refreshBreakPointsOnlyFlag = false;    //!< Setting this flag inidicates a refresh only occurs for breakpoints rather than marking the current instruction as the active line.
        /// <summary>
        /// Registered on m_DataManager in InitializeView. Its reply is either the shader XML with a
        /// Modes list or an error string.
        /// </summary>
        private StringCommand                     shaderCommand;         //!< This command is to display the assembly or HSAIL as a shader.
        private System.Xml.XmlDocument            xmlShader;             //!< xml representation of the shader file.
        /// <summary>
        /// Null when the server feature has no Constants sibling; every use of it checks for that.
        /// </summary>
        private StringCommand                     constantsCommand;      //!< The command that returns the constants (possibly remapped).
        /// <summary>
        /// Parsed again from constantsCommand on every AddShaderConstantValues call.
        /// </summary>
        private System.Xml.XmlDocument            xmlConstants;          //!< xml representation of the constants file.

        // UI Elements
        private DataTable                         dataTable;             //!< This is the datatable for the register table.
        /// <summary>
        /// Colour changes collected while the table is filled. They are applied to RegisterTable
        /// cells and cleared at the end of UpdateRegisterTable, once all rows exist.
        /// </summary>
        private List<Cell>                        cellList;              //!< This is a list of updated table cells.
        /// <summary>
        /// Created on first use and reused for every later click.
        /// </summary>
        private ShaderCompilerOptionsDialog       shaderCompilerOptionsDialog = null;    //!< This is the dialog window allow us to modify the compile flags during runtime.
        /// <summary>
        /// Starts as SDUI_CODE, the enum's zero value. Assign through State so the buttons and
        /// panels follow.
        /// </summary>
        private UIState                           uiState = new UIState();   //!< Current UI State
        /// <summary>
        /// Shown when the mouse dwells on a register name and hidden when the dwell ends.
        /// </summary>
        private System.Windows.Forms.ToolTip      codeBrowserToolTip = new System.Windows.Forms.ToolTip();  //!< This is the UI element allow us to popup the register info.
        private System.ComponentModel.IContainer  components;

        /// <summary>
        /// Context menu entry of the register table that exports it as CSV.
        /// </summary>
        private MenuItem constantTableControlsMenuItem = new MenuItem();

        // Designer UI elements
        private ScintillaNet.Scintilla            m_codeBrowser;
        private DataGridView                      RegisterTable;
        private Label                             DrawMaskLabel;
        private Label                             ResultsBufferLabel;
        private SplitContainer                    splitContainer1;
        private SplitContainer                    splitContainer2;
        private ToolStrip                         m_toolStrip;
        private ToolStripButton                   m_tsStep;
        private ToolStripButton                   m_tsBack;
        private ComboBox                          m_registerBufferOptions;
        private ToolStripButton                   m_tsRun;
        private ToolStripButton                   m_tsRunBack;
        private Panel                             panel1;
        private Panel                             panel2;
        private TableLayoutPanel                  tableLayoutPanel1;
        private TableLayoutPanel                  tableLayoutPanel2;
        private ToolStripSeparator                toolStripSeparator1;
        private TableLayoutPanel                  tableLayoutPanel3;
        private Client.Controls.PictureUIControl  m_pictureUI;
        private CheckBox                          checkData;

        /// <summary>
        /// Wires both picture panes to take clicks for pixel selection and to mirror each other's
        /// zoom, offset, fit and picture-in-picture settings, with all channel and gamma toggles
        /// turned off for the draw mask. It then sets up the Scintilla margins, markers and style
        /// colours and binds an empty five-column DataTable (Name, X, Y, Z, W) to the register
        /// grid. Both pictures start hidden until UpdateSDBuffers has data for them.
        /// </summary>
        public ShaderDebuggerDialog()
        {   
            InitializeComponent();

            panel1.Controls.Add(drawMaskPicture);
            panel2.Controls.Add(resultsBufferPicture);

            // Only the results buffer is bound to the picture toolbar; drawMaskPicture follows it
            // through MirrorSettingsOnChange.
            m_pictureUI.BindPicture(resultsBufferPicture.picture);

            drawMaskPicture.picture.RedEnabled = false;
            drawMaskPicture.picture.GreenEnabled = false;
            drawMaskPicture.picture.BlueEnabled = false;
            drawMaskPicture.picture.AlphaEnabled = false;
            drawMaskPicture.picture.GammaCorrectEnabled = false;

            drawMaskPicture.SaveImageMenuItem.Text = "Save Image...";
            drawMaskPicture.SaveImageMenuItem.Click += SaveDrawMask_Click;
            drawMaskPicture.ContextMenu = new ContextMenu(new MenuItem[] { drawMaskPicture.SaveImageMenuItem });

            resultsBufferPicture.SaveImageMenuItem.Text = "Save Image...";
            resultsBufferPicture.SaveImageMenuItem.Click += SaveResultBuffer_Click;
            resultsBufferPicture.ContextMenu = new ContextMenu(new MenuItem[] { resultsBufferPicture.SaveImageMenuItem });

            drawMaskPicture.Dock = DockStyle.Fill;
            resultsBufferPicture.Dock = DockStyle.Fill;

            resultsBufferPicture.picture.MouseClick += Buffer_MouseClick;
            drawMaskPicture.picture.MouseClick += Buffer_MouseClick;

            drawMaskPicture.picture.ZoomToFitChangedEvent += MirrorSettingsOnChange;
            resultsBufferPicture.picture.ZoomToFitChangedEvent += MirrorSettingsOnChange;
            drawMaskPicture.picture.PictureInPictureChangedEvent += MirrorSettingsOnChange;
            resultsBufferPicture.picture.PictureInPictureChangedEvent += MirrorSettingsOnChange;

            drawMaskPicture.picture.OffsetChangedEvent += MirrorSettingsOnChange;
            drawMaskPicture.picture.ZoomChangedEvent += MirrorSettingsOnChange;
            resultsBufferPicture.picture.OffsetChangedEvent += MirrorSettingsOnChange;
            resultsBufferPicture.picture.ZoomChangedEvent += MirrorSettingsOnChange;

            // Replies for maskImages arrive in DataManagerCallback alongside those of
            // m_DataManager, and are told apart by reference.
            maskImages = new DataManager(this);
            
            // Dwell events, which drive the register tooltips, fire after the system hover delay.
            m_codeBrowser.NativeInterface.SetMouseDwellTime(SystemInformation.MouseHoverTime);

            if (showLineNumbersFlag)
            {
                m_codeBrowser.Margins[(int)ScintillaMargin.LineNumber].Width = 20;
            }

            // Widens the breakpoint margin to 20 pixels, over the designer's 16.
            // CodeBrowser_MouseMove uses this width to decide when to show the hand cursor.
            m_codeBrowser.Margins[(int)ScintillaMargin.BreakPoint].Width = 20;
            m_codeBrowser.Margins[(int)ScintillaMargin.BreakPoint].IsClickable = true;
            m_codeBrowser.Markers[(int)ScintillaMarker.ProgramCounter].Symbol = MarkerSymbol.Arrow;
            Color darkGreen = ColorTranslator.FromHtml("#0xff1b990f");
            m_codeBrowser.Markers[(int)ScintillaMarker.ProgramCounter].ForeColor = darkGreen;
            m_codeBrowser.Markers[(int)ScintillaMarker.ProgramCounter].BackColor = darkGreen;
            m_codeBrowser.Markers[(int)ScintillaMarker.BreakPoint].Symbol = MarkerSymbol.Circle;
            Color darkRed = ColorTranslator.FromHtml("#0xffb50d0e"); 
            m_codeBrowser.Markers[(int)ScintillaMarker.BreakPoint].ForeColor = darkRed;
            m_codeBrowser.Markers[(int)ScintillaMarker.BreakPoint].BackColor = darkRed;

            m_codeBrowser.Markers[(int)ScintillaMarker.EntryPoint].Symbol = MarkerSymbol.Background;
            m_codeBrowser.Markers[(int)ScintillaMarker.EntryPoint].BackColor = Color.SkyBlue;

            // Default colours are set before ClearAll because ClearAll copies the default style
            // into every style; setting the per-style colours first would lose them.
            m_codeBrowser.Styles.Default.BackColor = Color.White;
            m_codeBrowser.Styles.Default.ForeColor = Color.Black;
            m_codeBrowser.Styles.ClearAll();
            m_codeBrowser.Styles[(int)ScintillaStyle.Default].ForeColor = Color.Black;
            m_codeBrowser.Styles[(int)ScintillaStyle.Comment].ForeColor = Color.Green;
            m_codeBrowser.Styles[(int)ScintillaStyle.CommentLine].ForeColor = Color.Green;
            m_codeBrowser.Styles[(int)ScintillaStyle.CommentDoc].ForeColor = Color.Green;
            m_codeBrowser.Styles[(int)ScintillaStyle.Number].ForeColor = Color.Firebrick;
            m_codeBrowser.Styles[(int)ScintillaStyle.Word].ForeColor = Color.Red;
            m_codeBrowser.Styles[(int)ScintillaStyle.Word2].ForeColor = Color.Blue;
            m_codeBrowser.Styles[(int)ScintillaStyle.GlobalClass].ForeColor = Color.Teal;
            m_codeBrowser.Styles[(int)ScintillaStyle.Preprocessor].ForeColor = Color.SlateGray;

            // The grid builds its columns from the table. The loop below then makes each column
            // unsortable, so grid rows stay in DataTable order, which the cellList indices rely
            // on.
            dataTable = new DataTable();
            RegisterTable.DataSource = dataTable;
            dataTable.Columns.Add("Name");
            dataTable.Columns.Add("X");
            dataTable.Columns.Add("Y");
            dataTable.Columns.Add("Z");
            dataTable.Columns.Add("W");

            RegisterTable.AllowUserToResizeColumns = true;
            RegisterTable.DefaultCellStyle.BackColor = Color.White;
            RegisterTable.AlternatingRowsDefaultCellStyle.BackColor = Color.Gainsboro;
            
            foreach (DataGridViewColumn col in RegisterTable.Columns)
            {
                col.SortMode = DataGridViewColumnSortMode.NotSortable;
            }

            constantTableControlsMenuItem.Text = "Save Constant Table...";
            constantTableControlsMenuItem.Click += new System.EventHandler(ConstantTable_MouseClick);
            RegisterTable.ContextMenu = new ContextMenu(new MenuItem[] { constantTableControlsMenuItem });

            RegisterTable.MouseClick += new MouseEventHandler(RegisterTable_MouseClick);
            cellList = new List<Cell>();

            // The designer leaves checkData checked, so unchecking it here fires
            // CheckData_CheckedChanged and puts the results buffer in image view.
            SetHelpMode("ShaderDebuggerRoot.html");
            checkData.Checked = false;
            drawMaskPicture.Visible = false;
            resultsBufferPicture.Visible = false;
        }

        /// <summary>
        /// Gets/Sets the current mode.
        /// </summary>
        public string Mode 
        { 
            get { return strDefaultMode; }
            set { strDefaultMode = value; } 
        }

        /// <summary>
        /// Gets the debugging state of the shader debugger.
        /// </summary>
        public bool IsDebugging { get { return isDebuggingFlag; } }

        /// <summary>
        /// Gets/Sets the current state of the UI.
        /// </summary>
        //! \sa UIState
        public UIState State
        {
            get
            {
                return uiState;
            }
            // Assigning the state only toggles toolbar buttons, split panels, draw call selection
            // and code-mode buttons. It sends nothing to the server.
            set
            {
                uiState = value;

                // Draw call selection belongs to the parent FrameDebuggerForm; when the parent is
                // anything else, those toggles are skipped.
                FrameDebuggerForm form = ParentWindow as FrameDebuggerForm;

                // Adjust the buttons based on the state
                switch (uiState)
                {
                case UIState.SDUI_CODE:
                    m_toolStrip.Visible = true;
                    m_tsRun.Visible = false;
                    m_tsBack.Visible = false; 
                    m_tsStep.Visible = false;
                    m_tsRunBack.Visible = false;
                    m_tsRun.Enabled = false;
                    m_tsBack.Enabled = false; 
                    m_tsStep.Enabled = false; 
                    m_tsRunBack.Enabled = false;
                    splitContainer1.Panel2Collapsed = false;
                    splitContainer2.Panel2Collapsed = true;
                    break;
                case UIState.SDUI_DEBUGABLE:
                    m_toolStrip.Visible = true;
                    m_tsRun.Visible = true;
                    m_tsBack.Visible = true;
                    m_tsStep.Visible = true;
                    m_tsRunBack.Visible = true;
                    m_tsRun.Enabled = false;
                    m_tsBack.Enabled = false;
                    m_tsStep.Enabled = false;
                    m_tsRunBack.Enabled = false;
                    splitContainer1.Panel2Collapsed = false;
                    splitContainer2.Panel2Collapsed = true;

                    if (form != null)
                    {
                        form.SetDrawCallSelectEnable(true);
                    }

                    // The cast holds because DataManagerCallback only stores the ToolStripButtons
                    // it creates in tsiCodeModes.
                    foreach (ToolStripItem tsi in tsiCodeModes)
                    {
                        ((ToolStripButton)tsi).Enabled = true;
                    }
                    break;
                case UIState.SDUI_DEBUGGING:
                    m_toolStrip.Visible = true;
                    m_tsRun.Visible = true;
                    m_tsBack.Visible = true;
                    m_tsStep.Visible = true;
                    m_tsRunBack.Visible = true;
                    m_tsRun.Enabled = true;
                    m_tsBack.Enabled = true;
                    m_tsStep.Enabled = true;
                    m_tsRunBack.Enabled = true;
                    splitContainer1.Panel2Collapsed = false;
                    splitContainer2.Panel2Collapsed = false;
                    if (form != null)
                    {
                        form.SetDrawCallSelectEnable(false);
                    }

                    foreach (ToolStripItem tsi in tsiCodeModes)
                    {
                        ((ToolStripButton)tsi).Enabled = false;
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Override of FeatureViewer function to determine what to show.
        /// </summary>
        /// <returns>MODAL_DIALOG</returns>
        //! \sa See ClientWindow 
        public override ClientWindow.CWDisplayMode GetDisplayMode()
        {
            // The dialog is shown modally.
            return ClientWindow.CWDisplayMode.MODAL_DIALOG;
        }

        /// <summary>
        /// Invalidate the current default mode which happens when the UI appears.
        /// </summary>
        public void InvalidateDefaultMode()
        {
            // An empty mode makes the next DataManagerCallback pick the mode flagged as default in
            // the XML, or else the first mode.
            strDefaultMode = string.Empty;
        }

        //! \sa FeatureViewer::GPS2Enabled
        public override void GPS2Enabled(bool enabled)
        {
            base.GPS2Enabled(enabled);
        }

        //! \sa FeatureViewer::GPS2OnConnect
        public override void GPS2OnConnect(bool connected)
        {
            // On disconnect, a running session is stopped (its error is ignored) and the mode is
            // forgotten. A reconnect does nothing here.
            if (!connected)
            {
                if (IsDebugging)
                {
                    // Stop the shader debugger since we are disconnected.
                    string errorMessage = string.Empty;
                    StopDebugger(out errorMessage);
                }
                InvalidateDefaultMode();
            }
        }

        //! Override of FeatureViewer function to handle Pause events.
        //! \sa See FeatureViewer
        public override void GPS2OnPause(PauseEventArgs e)
        {
        }

        /// <summary>
        /// Override of FeatureViewer to update the data depending on the selected DataManager.
        /// </summary>
        /// <param name="callingPD">The calling DataManager.</param>
        //! \sa See FeatureViewer
        public override void DataManagerCallback(DataManager callingPD)
        {
            // Callbacks that DataIsFromCurrentDC rejects are dropped before anything changes.
            if (!DataIsFromCurrentDC(callingPD))
            {
                return;
            }

            // Mask Images
            if (callingPD == maskImages)
            {
                // A maskImages reply refreshes both images. If the results buffer or draw mask
                // failed, the session is stopped and the dialog falls back to SDUI_DEBUGABLE.
                if (!UpdateSDBuffers())
                {
                    string errorMessage;
                    StopDebugger(out errorMessage);
                    State = UIState.SDUI_DEBUGABLE;
                }
                return;
            }
            
            bool isDebuggablePixel;
            // Any other data manager than m_DataManager or maskImages is ignored.
            if (callingPD != m_DataManager)
            {
                return;
            }

            // Without a shader reply nothing changes, not even the mode buttons.
            if (!shaderCommand.Result)
            {
                return;
            }
            if (constantsCommand != null)
            {
                string errorMessage;
                // A failed constants reply ends any session. On success the table is emptied and
                // refilled with constant rows.
                if (!constantsCommand.Result)
                {
                    StopDebugger(out errorMessage);
                    State = UIState.SDUI_DEBUGABLE;
                    return;
                }
                dataTable.Clear();

                AddShaderConstantValues(out errorMessage);
            }

            // The debug controls appear only when the start and stop features both exist as
            // siblings and the selected call matches the stage (Dispatch for CS, Draw otherwise).
            // Otherwise only the code is shown.
            featureStartDebugger = ServerFeature.GetSiblingByName("StartShaderDebugger");
            featureStopDebugger = ServerFeature.GetSiblingByName("StopShaderDebugger");
            isDebuggablePixel = DrawCallIsValid();

            if ((featureStartDebugger != null) && (featureStopDebugger != null) && isDebuggablePixel)
            {
                State = UIState.SDUI_DEBUGABLE;
            }
            else
            {
                State = UIState.SDUI_CODE;
            }
            //Removing the buttons for the Code Modes
            foreach (ToolStripItem tsi in tsiCodeModes)
            {
                // Mode buttons from the previous shader are removed before new ones are built, so
                // repeated loads do not pile up buttons.
                m_toolStrip.Items.Remove(tsi);
            }
            tsiCodeModes.Clear();

            // Load the shader
            string message = string.Empty;
            // An error reply replaces the code with the message minus a leading "Error: ". For
            // example, "Error: no shader" shows "no shader". The dialog stays in SDUI_CODE and
            // debugging is not started.
            if (ServerComms.Instance.CheckForError(shaderCommand.ReturnString, ref message))
            {
                if (message.StartsWith("Error: "))
                {
                    message = message.Substring("Error: ".Length);
                }
                // Scintilla refuses changes while read-only, so the flag is lifted only long
                // enough to set the text.
                m_codeBrowser.IsReadOnly = false;
                m_codeBrowser.Text = message;
                m_codeBrowser.IsReadOnly = true;

                State = UIState.SDUI_CODE;
                m_codeBrowser.Refresh();
                m_codeBrowser.IsReadOnly = true;
                return;
            }
            xmlShader = new System.Xml.XmlDocument();
            // A reply that is not well-formed XML replaces the code with a fixed notice and leaves
            // the dialog in SDUI_CODE.
            try
            {
                xmlShader.LoadXml(shaderCommand.ReturnString);
            }
            catch
            {
                m_codeBrowser.IsReadOnly = false;
                m_codeBrowser.Text = "Shader is unavailable.";
                m_codeBrowser.IsReadOnly = true;

                State = UIState.SDUI_CODE;
                m_codeBrowser.IsReadOnly = true;
                m_codeBrowser.Refresh();
                return;
            }
            // Each child of the Modes element is one code mode. With none, the callback stops here
            // and debugging is not started.
            XmlNodeList nodes = xmlShader.SelectSingleNode("//Modes").ChildNodes;

            if (nodes.Count == 0)
            {
                return;
            }

            // Extract all the modes and create a button for each found mode
            foreach (XmlNode node in nodes)
            {
                // Children without a name attribute get no button. The first child flagged
                // default="TRUE" becomes the mode only if no mode was kept from before.
                XmlAttribute attrib = node.Attributes["name"];
                if (attrib != null)
                {
                    // The mode name is both the button text and its Name. StartDebugger sends it
                    // as ?Mode= and TsCodeMode_Click passes it to SetMode.
                    int tsiIndex = m_toolStrip.Items.Add(new ToolStripButton(attrib.InnerText, null, this.TsCodeMode_Click, attrib.InnerText));
                    tsiCodeModes.Add(m_toolStrip.Items[tsiIndex]);
                    XmlAttribute defaultMode = node.Attributes["default"];
                    if ((defaultMode != null) && (defaultMode.InnerText == "TRUE") && (strDefaultMode.Length == 0))
                    {
                        strDefaultMode = attrib.InnerText;
                    }
                }
            }
            // With no kept or flagged mode, the first button's mode is used. Example: for modes A
            // and B with B flagged TRUE and strDefaultMode empty, B is chosen; if strDefaultMode
            // was already A from an earlier load, A stays.
            if ((tsiCodeModes.Count > 0) && (strDefaultMode.Length == 0))
            {
                ToolStripButton tsb = tsiCodeModes[0] as ToolStripButton;
                if (tsb != null)
                {
                    strDefaultMode = tsb.Name;
                }
            }

            if (strDefaultMode.Length > 0)
            {
                // Checks the button matching the chosen mode. StartDebugger reads the checked
                // button, so this must happen before StartDebugging below.
                foreach (ToolStripButton tsb in tsiCodeModes)
                {
                    if (tsb.Name == strDefaultMode)
                    {
                        tsb.Checked = true;
                        break;
                    }
                }
                // Called even when no button matched the kept name; SetMode then finds no matching
                // Mode node and returns without loading code.
                SetMode(strDefaultMode);
            }

            // StartDebugging toggles, so this guard keeps a reload during a session from stopping
            // it. It runs in any state; StartDebugger itself only checks that both features exist
            // and reports an error if not.
            if (!isDebuggingFlag)
            {
                // by default let's start debugging when shader viewer is opened
                StartDebugging();
            }
        }

        /// <summary>
        /// Stop the shader debugger for the current pixel.
        /// </summary>
        /// <param name="errorMessage">An error message if stop was not successful.</param>
        /// <returns>True if succesfully stopped debugger.</returns>
        public bool StopDebugger(out string errorMessage)
        {
            // Without the stop feature, the local state is not undone either.
            if (featureStopDebugger == null)
            {
                errorMessage = "Unable to stop debugger.";
                return false;
            }
            // The stop request must succeed before any local cleanup. On failure the main window
            // stays locked and isDebuggingFlag stays set.
            StringCommand stopDebuggerCmd = new StringCommand(featureStopDebugger.Url,
                                                              ServerCommand.CommType.SYNCH,
                                                              Text, false);
            if (!SendServerCommand(stopDebuggerCmd))
            {
                errorMessage = stopDebuggerCmd.ErrorString;
                return false;
            }
            // Undoes what StartDebugger disabled: time control is paused, then the connection
            // state, toolstrip, menus, draw call changes and the profile monitor are restored.
            TimeControlManager.Instance.Pause();
            MainForm.Instance.ConnectionState = MainForm.ConnectionStateValue.Connected;
            MainForm.Instance.ToolStripEnabled = true;
            MainForm.Instance.MenuItemsEnabled = true;
            MainForm.Instance.PreventDrawCallChange = false;
            ProfileMonitorPublic profileMon = MainForm.Instance.GetProfileMonitor();
            if (profileMon != null)
            {
                profileMon.Enabled = true;  
            }

            m_codeBrowser.Markers.DeleteAll();

            // Revert back the constant tables if changed during debugging
            if (constantsCommand != null)
            {
                // Rows from the session are replaced by the constant rows of the last constants
                // reply, or left empty if that reply failed.
                dataTable.Clear();
                if (constantsCommand.Result)
                {
                    AddShaderConstantValues(out errorMessage);
                }
            }
            // Any error text from AddShaderConstantValues is overwritten here; stopping counts as
            // successful once the server accepted the stop.
            isDebuggingFlag = false;
            State = UIState.SDUI_DEBUGABLE;
            errorMessage = string.Empty;

            return true;
        }

        /// <summary>
        /// Returns name for save file.
        /// </summary>
        /// <returns>The name of the save file name.</returns>
        /// <also cref="FeatureViewer.GetSaveFilename">See FeatureViewer.GetSaveFilename</also>
        public override string GetSaveFilename()
        {
            // Example: a base name "_Shader" on draw call 12 becomes "DC12_Shader"; outside a
            // FrameDebuggerForm it stays "Shader".
            char[] trimChar = { '_' };
            string finalString = base.GetSaveFilename().TrimStart(trimChar);

            var form = ParentWindow as FrameDebuggerForm;
            if (form != null)
            {
                finalString = string.Format("DC{0}_{1}", form.GetActiveDrawCall(), finalString);
            }

            return finalString;
        }

        /// <summary>
        /// Override of FeatureViewer that saves data to a directory.
        /// </summary>
        /// <param name="dirname">The directory to save the data to.</param>
        /// <param name="errorMessage">An error message that is passed back if save was not successful.</param>
        /// <returns>True if data was successfully saved.</returns>
        /// <also cref="FeatureViewer.SaveData">See FeatureViewer.SaveData</also>
        public override bool SaveData(string dirname, out string errorMessage)
        {
            // Images are written only during a session, when the pictures hold data; the code text
            // is always written. Any exception from creating the directory or writing a file
            // becomes one error message.
            try
            {
                Directory.CreateDirectory(dirname);
                if (isDebuggingFlag)
                {
                    drawMaskPicture.picture.Image.Save(Path.Combine(dirname, "DrawMask.png"));
                    resultsBufferPicture.picture.Image.Save(Path.Combine(dirname, "ResultsBuffer.png"));
                }
                File.WriteAllText(Path.Combine(dirname, "Code.txt"), m_codeBrowser.Text);
            }
            catch
            {
                errorMessage = "Failed to save Shader Debugger Data.";
                return false;
            }
            errorMessage = string.Empty;
            return true;
        }

        /// <summary>
        /// Initializes the view per draw call.
        /// </summary>
        /// <param name="errorMessage">An error message that is passed back if initialization was not successful.</param>
        /// <returns>True if initialization was successful.</returns>
        //! Sets up all the necessary commands for the shader view
        //! This function only does work when a new Draw event is selected in the FrameDebugger
        //! \sa FeatureViewer::InitializeView
        public override bool InitializeView(out string errorMessage)
        {
            base.SupportedSaveFileFormats.Add(string.Empty);
            errorMessage = string.Empty;

            // Setup the necessary server commands
            shaderCommand = m_DataManager.AddStringCommand(ServerFeature.Url, true, Text, false);

            // Constants are fetched together with the shader only when the feature has a Constants
            // sibling.
            ServerFeature constantFeature = ServerFeature.GetSiblingByName("Constants");
            if (constantFeature != null)
            {
                constantsCommand = m_DataManager.AddStringCommand(constantFeature.Url, true, Text, false);
            }
            // The image panel stays collapsed until State becomes SDUI_DEBUGGING.
            splitContainer2.Panel2Collapsed = true;

            return true;
        }

        /// <summary>
        /// Update View override function.
        /// </summary>
        /// <param name="errorMessage">An error message passed back if the view fails to update.</param>
        /// <returns>True if update is successful.</returns>
        /// <also cref="ClientWindow.UpdateView">See ClientWindow.UpdateView</also>
        public override bool UpdateView(out string errorMessage)
        {
            errorMessage = string.Empty;
            // The draw call is set on the data manager before any fetch, so replies belong to the
            // current call.
            m_DataManager.CurrentDrawCall = GetCurrentDC();
            // Outside a session this only forgets the pixel and starts the shader and constants
            // fetch, whose result arrives in DataManagerCallback.
            if (!isDebuggingFlag)
            {
                pixelX = -1;
                pixelY = -1;
                m_DataManager.UpdateData();

                errorMessage = string.Empty;
                return true;
            }

            //this processes constants update
            if (constantsCommand != null)
            {
                // In a session the constants are fetched again first, so AddShaderConstantValues,
                // called from UpdateRegisterTable, sees the values for the current step.
                SendServerCommand(constantsCommand, false);
            }

            //this processes the call to StepShader
            if (!UpdateRegisterTable(pixelX, pixelY, out errorMessage))
            {
                string stopDebugErr;
                StopDebugger(out stopDebugErr);
                State = UIState.SDUI_DEBUGABLE;
                return false;
            }

            if (!UpdateCodeMarkers(out errorMessage))
            {
                string stopDebugErr;
                StopDebugger(out stopDebugErr);
                State = UIState.SDUI_DEBUGABLE;
                return false;
            }
            maskImages.CurrentDrawCall = GetCurrentDC();
            maskImages.UpdateData();

            return true;
        }

        //! Click response button to finalize shader code for insertion into pipeline
        //! \sa Client.Controls.PictureUIControl
        public void InsertShader_Click(object sender, EventArgs args)
        {
            CacheManager.Instance.Clear();
            string source = m_codeBrowser.Text;
            // Line endings are normalised to LF before posting; for example "a\r\nb" is sent as
            // "a\nb".
            if ( source.Contains("\r\n") )
            {
                source = source.Replace("\r\n", "\n");
            }

            // Posts the edited code to the pipeline stage named by ServerFeature.Id, as the
            // postdata field.
            StringCommandPOST stringCommandPost = new StringCommandPOST(
                "/FD/Pipeline/" + GetStage() + "/insertshader.txt", 
                ServerCommand.CommType.SYNCH, 
                "ShaderDebuggerViewer", 
                "postdata", 
                source,
                false);

            if (!ServerComms.Instance.ProcessCommand(stringCommandPost))
            {
                MainForm.Instance.ReportError(stringCommandPost.ErrorString);
            }
            string errorMessage = string.Empty;
            //Scan the server side for the edited shader file existance and copy it if not found
            if (ServerComms.Instance.CheckForError(stringCommandPost.ReturnString, ref errorMessage))
            {
                // An error mentioning #include is rephrased using its third and fourth
                // whitespace-separated words, shown as the file to copy and its destination.
                if (errorMessage.Contains("#include"))
                {
                    
                    string[] words = errorMessage.Split();
                    string parsed;
                    parsed = "The shader you are compiling is using #includes.\n Please copy " + words[2] + " to " + words[3] + "\n";
                    parsed += "After copying the file you can then try to compile the shader again.";
                    MainForm.Instance.ReportError(parsed);
                }
                else
                    MainForm.Instance.ReportError(errorMessage);
                return;
            }
            
            // On success the frame debugger viewer is fetched with its second argument true, the
            // same step RestoreShader_Click takes after restoring.
            MainForm.Instance.GetFeatureViewer(typeof(FrameDebuggerForm), true);
        }

        //! Click response button to save shader code to text file on client
        //! \sa Client.Controls.PictureUIControl
        public void SaveShader_Click(object sender, EventArgs args)
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = "Shader File (*.txt)|*.txt";
            dialog.InitialDirectory = Application.StartupPath;
            DialogResult result = dialog.ShowDialog();
            if (result != DialogResult.OK)
            {
                return;
            }
            SaveShader(dialog.FileName, m_codeBrowser.Text);
        }

        //! Click response button to restore shader code back to original
        //! \sa Client.Controls.PictureUIControl
        public void RestoreShader_Click(object sender, EventArgs args)
        {
            // Asks the server to restore the stage's shader, then refreshes the frame debugger
            // viewer in the same way as InsertShader_Click.
            CacheManager.Instance.Clear();
            StringCommand stringCommand = new StringCommand(
                "/FD/Pipeline/" + GetStage() + "/restoreshader.txt",
                ServerCommand.CommType.SYNCH,
                "ShaderDebuggerViewer",
                false);
            if (!ServerComms.Instance.ProcessCommand(stringCommand))
            {
                MainForm.Instance.ReportError(stringCommand.ErrorString);
                return;
            }

            MainForm.Instance.GetFeatureViewer(typeof(FrameDebuggerForm), true);
        }

        //! This method saves the current shader code to a file
        private bool SaveShader(string path, string code)
        {
            // Any existing file is deleted first; any exception while deleting or writing yields
            // false.
            try
            {
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
                StreamWriter sw = File.CreateText(path);
                sw.Write(code);
                sw.Close();
            }
            catch
            {
                return false;
            }
            return true;
        }

        //! This method saves the contents of the constant table to a csv file
        private bool SaveConstantTableCSV(string filename, out string errorMessage)
        {
            // Writes the grid as shown, not the DataTable: a header line, then one line per row,
            // with values joined by commas and no quoting. Example: a Thread row at pixel 10,20
            // with no Z gives "Thread,10,20,,".
            errorMessage = string.Empty;
            TextWriter txt;
            try{ txt = new StreamWriter(filename); }
            catch
            {
                errorMessage = "Failed to open '" + filename + "'";
                return false;
            }

            try
            {
                //write headings                
                bool needsComma = false;
                // needsComma puts a separator before every value except the first on each line.
                foreach (DataGridViewColumn col in RegisterTable.Columns)
                {
                    if (needsComma)
                        txt.Write(",");
                    else
                        needsComma = true;

                    txt.Write("{0}", col.HeaderText);
                }
                txt.WriteLine();
                
                //write rows
                foreach (DataGridViewRow row in RegisterTable.Rows)
                {
                    needsComma = false;
                    foreach (DataGridViewCell cell in row.Cells)
                    {
                        if (needsComma)
                            txt.Write(",");
                        else
                            needsComma = true;

                        txt.Write("{0}", cell.Value);
                    }
                    txt.WriteLine();
                }

                txt.Close();
            }
            catch
            {
                errorMessage = "Failed to save constant table content to file.";
                return false;
            }

            return true;
        }

        //! This method keeps the two PictureElements in sync
        private void MirrorSettingsOnChange(object sender, EventArgs e)
        {
            // Whichever picture raised the event is the source, and the other copies its
            // zoom-to-fit and picture-in-picture flags. Zoom and offset are copied only when
            // zoom-to-fit is off.
            Picture snd = (Picture)sender;
            Picture rcv = (snd==resultsBufferPicture.picture)?drawMaskPicture.picture:resultsBufferPicture.picture;
            rcv.ZoomToFit = snd.ZoomToFit;
            if (!snd.ZoomToFit) 
            {
                rcv.Zoom = snd.Zoom;
                rcv.Offset = snd.Offset;
            }
            rcv.PictureInPicture = snd.PictureInPicture; 
        }

        //! Retrieve the appropriate stage name from the server feature.
        private string GetStage()
        {
            // The feature id is used as the stage segment of the pipeline URLs; DrawCallIsValid
            // also compares it with "CS".
            return ServerFeature.Id;
        }

        //! This method toggles between editable and read only mode
        //! \param sender The shader edit button
        //! \param e
        private void ShaderEditButton_Click(object sender, EventArgs e)
        {
            // Toggles whether the code can be edited, and switches the F1 help between the editing
            // page and the debugging page.
            currentShaderEditingState = !currentShaderEditingState;
            m_codeBrowser.IsReadOnly = !currentShaderEditingState;
            if (currentShaderEditingState)
            {
                SetHelpMode("ShaderEditingRoot.html");
            }
            else
            {
                SetHelpMode("ShaderDebuggerRoot.html");
            }
        }

        /// <summary>
        /// Determines if we have selected a valid draw call....isn't dependent on state because
        /// the drawcall is not known until we've entered debug mode.
        /// </summary>
        private bool DrawCallIsValid()
        {
            // Looks up the main window's selected draw call. For a "CS" stage the call text must
            // contain "Dispatch", for any other stage "Draw". Example: DrawIndexed on a non-CS
            // stage passes; a draw call that cannot be looked up fails.
            string selectError = string.Empty;
            DrawCallInfo info;
            if (DrawCallList.Instance.GetDrawCall(MainForm.Instance.SelectedDrawCall, out selectError, out info))
            {
                if (ServerFeature.Id == "CS")
                {
                    return info.Call.Contains("Dispatch");
                }
                else
                {
                    return info.Call.Contains("Draw");
                }
            }
            return false;
        }

        /// <summary>
        /// Starts the debugger for the current pixel.
        /// </summary>
        /// <param name="errorMessage">Error Message if start was not sucessful.</param>
        /// <returns>True if debugger was successfully started.</returns>
        //! \sa StopDebugger
        private bool StartDebugger(out string errorMessage)
        {
            // Requires both features. An already running session counts as success without sending
            // a new request.
            if ((featureStartDebugger == null) || (featureStopDebugger == null))
            {   
                errorMessage = "Unable to start or stop debugger.";
                return false;
            }

            if (uiState == UIState.SDUI_DEBUGGING)
            {
                errorMessage = string.Empty;
                return true;
            }
            // The first checked mode button adds ?Mode=name to the start URL; with no button
            // checked the URL is used unchanged.
            string extraFeatures = string.Empty;
            foreach (ToolStripButton tsi in tsiCodeModes)
            {
                if (tsi.Checked)
                {
                    extraFeatures = "?Mode=" + tsi.Name;
                    break;
                }
            }
            StringCommand startDebuggerCmd = new StringCommand(featureStartDebugger.Url + extraFeatures,
                                                               ServerCommand.CommType.SYNCH,
                                                               Text, false);
            if (!SendServerCommand(startDebuggerCmd))
            {
                errorMessage = startDebuggerCmd.ErrorString;
                return false;
            }
            // The reply lists the session's own features; their names map to the URLs used by
            // every later step, register and buffer request.
            string strXML = startDebuggerCmd.ReturnString;
            List<ServerFeature> featureList = new List<ServerFeature>();
            if (!XMLConverter.ConvertXMLToServerFeaures(strXML, out errorMessage, ref featureList))
            {
                return false;
            }

            // Cleared before filling, so no URL from a previous session remains. Dictionary.Add
            // throws if the reply repeats a name.
            shaderDebuggerCommands.Clear();

            foreach (ServerFeature srvFeature in featureList)
            {
                shaderDebuggerCommands.Add(srvFeature.Name, srvFeature.Url);
            }
            
            // All nine names must be present. If any is missing, nothing in the main window has
            // been locked yet.
            if (!shaderDebuggerCommands.ContainsKey("SDState") ||
                !shaderDebuggerCommands.ContainsKey("SDRegister") ||
                !shaderDebuggerCommands.ContainsKey("SDDrawMask") ||
                !shaderDebuggerCommands.ContainsKey("SDTempRegBuffer") ||
                !shaderDebuggerCommands.ContainsKey("SDStep") ||
                !shaderDebuggerCommands.ContainsKey("SDBack") ||
                !shaderDebuggerCommands.ContainsKey("SDRun") ||
                !shaderDebuggerCommands.ContainsKey("SDRunBack") ||
                !shaderDebuggerCommands.ContainsKey("SDBreakpoint"))
            {
                errorMessage = "Necessary commands are missing.";
                return false;
            }

            // The draw mask command is built once per session and reused by each
            // UpdateRegisterBufferCommands.
            drawMaskCommand = new BitmapCommand(shaderDebuggerCommands["SDDrawMask"], ServerCommand.CommType.SYNCH, Text);

            // Locks the rest of the client for the session: time control disabled, connection
            // shown as disabled, toolstrip and menus off, draw call changes blocked, profile
            // monitor off. StopDebugger reverses each of these.
            TimeControlManager.Instance.Disable();
            MainForm.Instance.ConnectionState = MainForm.ConnectionStateValue.Disabled;
            MainForm.Instance.ToolStripEnabled = false;
            MainForm.Instance.MenuItemsEnabled = false;
            MainForm.Instance.PreventDrawCallChange = true;
            ProfileMonitorPublic profileMon = MainForm.Instance.GetProfileMonitor();
            if (profileMon != null)
            {
                profileMon.Enabled = false;  
            }
            
            SetHelpMode("ShaderDebuggerRoot.html");

            return true;
        }

        //! This method updates the results and draw mask buffers.
        //! \return True if the update was a success.
        private bool UpdateSDBuffers()
        {
            // If the results buffer failed, both pictures are left as they were. If only the draw
            // mask failed, the new results buffer is shown but the mask stays hidden.
            string errorString = string.Empty;
            if (!resultsBufferCommand.Result)
            {
                return false;
            }

            resultsBufferPicture.Visible = false;
            drawMaskPicture.Visible = false;
            DDS dds = new DDS();

            // The results buffer arrives as DDS data; it is decoded, rendered into the results
            // picture and kept on it for the data view.
            dds.Read(resultsBufferCommand.DataBlob, string.Empty, false, out errorString);
            dds.RenderBitmap(0, 0, 1f, 0f, errorString, false, resultsBufferPicture.picture, false);
            resultsBufferPicture.SetDDS(dds);
            UpdateDataControls();

            // When the data control reports a vertical layout, the Data view box is ticked, which
            // switches the results picture to data view through CheckData_CheckedChanged.
            if (resultsBufferPicture.dataControl.GetViewDataVertical())
            {
                checkData.Checked = true;
            }

            resultsBufferPicture.Visible = true;

            if (!drawMaskCommand.Result)
            {
                return false;
            }
            if (resultsBufferPicture.dataControl.GetViewDataVertical())
            {
                System.Drawing.Bitmap cmd = drawMaskCommand.ReturnBitmap;
                System.Drawing.Bitmap data = null;
                // In vertical layout the mask is re-laid as a square. ceil(sqrt(65535)) is 256, so
                // a 256 by 256 bitmap is filled row by row from pixels read along the mask's first
                // row, stopping after width*height pixels. Example: pixel index 300 lands at
                // column 44 of row 1.
                int count = (int)Math.Ceiling(Math.Sqrt(65535));
                data = new Bitmap(count, count, cmd.PixelFormat);

                int index = 0;
                int max = cmd.Width * cmd.Height;

                for (int height = 0; height < count; height++)
                {
                    for (int width = 0; width < count; width++)
                    {
                        if (index >= max)
                        {
                            break;
                        }
                        try
                        {
                            Color color = cmd.GetPixel(index, 0);
                            data.SetPixel(width, height, color);
                            index++;
                        }
                        catch (Exception ex)
                        {
                            // A pixel that cannot be read or written only sets the status bar
                            // text, and the loop goes on.
                            MainForm.Instance.StatusBarText = ex.Message;
                        }
                    }
                }
                drawMaskPicture.picture.Image = data;
            }
            else
            {
                // Outside vertical layout the mask bitmap is shown as received.
                drawMaskPicture.picture.Image = drawMaskCommand.ReturnBitmap;
            }

            drawMaskPicture.SetViewMode(PictureData.PictureDataViewMode.IMAGE);
            drawMaskPicture.Visible = true;
            return true;
        }

        //! This method sets the help page for the user to go via pressing F1.
        //! \param helpPage A string representing the html page to use.
        private void SetHelpMode(string helpPage)
        {
            // Reuses the existing help object, or creates one bound to this window the first time.
            if (m_clientWindowHelp != null)
            {
                m_clientWindowHelp.SetHelpPage(helpPage);
            }
            else
            {
                m_clientWindowHelp = null; //turn off FeatureViewer help
                m_clientWindowHelp = new CHMHelp(this, helpPage); 
            }
        }

        //! This method sets the marker for the current PC, and programs breakpoints in the shader source code.
        //! \param errorMessage An error message if the function fails.
        //! \return True if the function was a success.
        private bool UpdateCodeMarkers(out string errorMessage)
        {
            // Outside a session the markers are only cleared; SDState is queried only while
            // debugging.
            if (uiState == UIState.SDUI_CODE || uiState == UIState.SDUI_DEBUGABLE)
            {
                m_codeBrowser.Markers.DeleteAll();
                errorMessage = string.Empty;
                return true;
            }

            StringCommand stateCmd = new StringCommand(shaderDebuggerCommands["SDState"], ServerCommand.CommType.SYNCH, Text, false);
            if (!SendServerCommand(stateCmd))
            {
                errorMessage = stateCmd.ErrorString;
                return false;
            }
            
            errorMessage = string.Empty;
            // An error text in the reply also counts as failure, with errorMessage set by
            // CheckForError.
            if (ServerComms.Instance.CheckForError(stateCmd.ReturnString, ref errorMessage))
            {
                return false;
            }

            string strXML = stateCmd.ReturnString;
            int currentLine;
            List<int> activeBreakPointList = new List<int>();
            if (!XMLConverter.ConvertSDState(strXML, out errorMessage, out currentLine, ref activeBreakPointList))
            {
                return false;
            }

            // Every marker, including breakpoints and the entry point, is rebuilt from the server
            // state on each call; this dialog keeps no breakpoint list of its own.
            m_codeBrowser.Markers.DeleteAll();      // remove all markers before setting them again
            
            // Line numbers are used as zero-based indexes into Lines, so a line equal to or past
            // Lines.Count is rejected. Example: with 40 lines, 39 is the last accepted.
            if (currentLine >= m_codeBrowser.Lines.Count)
            {
                MainForm.Instance.ReportError("Scintilla: line out of bounds.");
                return false;
            }
            Line line = m_codeBrowser.Lines[currentLine];
            if (line == null)
            {
                MainForm.Instance.ReportError("Scintilla: null line at index: " + currentLine);
                return false;
            }
            if (line.AddMarker((int)ScintillaMarker.ProgramCounter) == null)
            {
                MainForm.Instance.ReportError("Scintilla: failed to add MarkerInstance");
                return false;
            }

            // Mark the entry point
            if (entryPointLine != -1)
            {
                if (entryPointLine >= m_codeBrowser.Lines.Count)
                {
                    MainForm.Instance.ReportError("Scintilla: entry point line is out of bounds.");
                    return false;
                }
                m_codeBrowser.Lines[entryPointLine].AddMarker((int)ScintillaMarker.EntryPoint);
            }

            // An out-of-range breakpoint stops the loop, leaving only the markers added before it.
            foreach (int index in activeBreakPointList)
            {
                if (index >= m_codeBrowser.Lines.Count)
                {
                    MainForm.Instance.ReportError("Scintilla: break point line is out of bounds.");
                    return false;
                }
                m_codeBrowser.Lines[index].AddMarker((int)ScintillaMarker.BreakPoint);
            }
            
            // The caret moves to the current line after a step or run, but not after a breakpoint
            // request.
            if (!refreshBreakPointsOnlyFlag)
            {
                line.Goto();
            }
            refreshBreakPointsOnlyFlag = false;

            errorMessage = string.Empty;
            return true;
        }

        //! This method updates the registers table.
        //! \param posX The current pixel x coordinate.  
        //! \param posY The current pixel y coordinate.  
        //! \param errorMessage If the function fail then this is the error message.
        //! \return True if the function was a success.
        private bool UpdateRegisterTable(int posX, int posY, out string errorMessage)
        {
            // The scroll position is saved so it can be restored after the table is rebuilt.
            int rowIndex = RegisterTable.FirstDisplayedScrollingRowIndex;

            dataTable.Clear();
            // The requested pixel goes to the server as X and Y query values; -1 is sent as is.
            StringCommand regCmd = new StringCommand(shaderDebuggerCommands["SDRegister"] + string.Format("?X={0}&Y={1}", posX, posY),
                                                     ServerCommand.CommType.SYNCH, Text, false);
            if (!SendServerCommand(regCmd))
            {
                MainForm.Instance.ReportError(regCmd.ErrorString);
                errorMessage = regCmd.ErrorString;
                return false;
            }
            
            errorMessage = string.Empty;
            if (ServerComms.Instance.CheckForError(regCmd.ReturnString, ref errorMessage))
            {
                return false;
            }
            string strXML = regCmd.ReturnString;
            regList.Clear();
            SDThread thread = new SDThread();
            // On a parse failure a hint to check that the object is on screen is added to the
            // error, and the table is left cleared.
            if (!XMLConverter.ConvertSDRegisters(strXML, out errorMessage, ref regList, ref thread))
            {
                errorMessage += "\nPlease make sure the object is being rendered on screen.";
                return false;
            }
            bool changed = false;
            // When the position the server reports differs from the stored pixel, it becomes the
            // current pixel and the Thread row's X, Y and Z cells are painted red.
            if ((pixelY != thread.PosY) || (pixelX != thread.PosX))
            {
                changed = true;
                pixelX = thread.PosX;
                pixelY = thread.PosY;
                pixelZ = thread.PosZ;
            }
         
            // Row 0 is always the Thread row, so register rows start at 1 below. A Y or Z of -1
            // shows as a blank cell.
            DataRow thread2 = dataTable.Rows.Add();
            thread2[0] = "Thread";
            thread2[1] = pixelX;
            if (pixelY == -1)
            {
                thread2[2] = string.Empty;   
            }
            else
            {
                thread2[2] = pixelY;
            }
            if (pixelZ == -1)
            {
                thread2[3] = string.Empty;
            }
            else
            {
                thread2[3] = pixelZ;
            }
            if (changed)
            {
                cellList.Add(new Cell(0, 1, Color.Red));
                cellList.Add(new Cell(0, 2, Color.Red));
                cellList.Add(new Cell(0, 3, Color.Red));
            }

            // The current selection is saved because the combo box is about to be rebuilt; a
            // default Register with null fields stands for no selection.
            Register prevRegister = new Register();
            if (m_registerBufferOptions.SelectedItem != null)
            {
                prevRegister = (Register)m_registerBufferOptions.SelectedItem;
            }
            m_registerBufferOptions.Items.Clear();
            uint row = 1;

            foreach (SDRegister reg in regList)
            {
                // Registers whose names start with a space get no row and do not advance row, so
                // row stays equal to the DataTable row index.
                if (!reg.Name.StartsWith(" "))
                {
                    DataRow datarow = dataTable.Rows.Add();
                    datarow[0] = reg.Name;
                    datarow[1] = reg.Xvalue;
                    datarow[2] = reg.Yvalue;
                    datarow[3] = reg.Zvalue;
                    datarow[4] = reg.Wvalue;
                    
                    // ChangedMask bits 0 to 3 map to columns X to W. Example: a mask of 5 (binary
                    // 0101) paints X and Z red, Y and W black, and the name red. A mask of 0 adds
                    // no colour entries for that row.
                    if (reg.ChangedMask != 0)
                    {
                        bool regChanged = false;
                        for (int index = 0; index < 4; ++index)
                        {
                            uint mask = ((uint)1 << index);
                            if ((reg.ChangedMask & mask) != 0)
                            {
                                cellList.Add(new Cell(row, (uint)(index + 1), Color.Red));
                                regChanged = true;
                            }
                            else
                            {
                                cellList.Add(new Cell(row, (uint)(index + 1), Color.Black));
                            }
                        }

                        if (!regChanged)
                        {
                            cellList.Add(new Cell(row, 0, Color.Black));
                        }
                        else
                        {
                            cellList.Add(new Cell(row, 0, Color.Red));
                        }
                        try
                        {
                            // Each changed register is also inserted at the top as "Most
                            // Recent(name)", so the changed register processed last ends up at
                            // index 0. Every register is then appended under its plain name.
                            m_registerBufferOptions.Items.Insert(0, new Register(string.Format("Most Recent({0})", reg.Name), reg.Name));
                        }
                        catch (Exception ex)
                        {
                            MainForm.Instance.ReportError("Error: ShaderDebuggerViewer could not insert recently changed register to list:\n " + ex.ToString());
                        }
                    }
                    try
                    {
                        m_registerBufferOptions.Items.Add(new Register(reg.Name, reg.Name));
                    }
                    catch (Exception ex)
                    {
                        MainForm.Instance.ReportError("Error: ShaderDebuggerViewer could not add register to list:\n " + ex.ToString());
                    }
                    row += 1;
                }
            }

            // If the previous item is no longer listed, index 0 is chosen, which is a "Most
            // Recent" entry whenever some register changed. On an empty list that assignment
            // throws, and the exception is ignored.
            if (!m_registerBufferOptions.Items.Contains(prevRegister))
            {
                try
                {
                    m_registerBufferOptions.SelectedIndex = 0;
                }
                catch
                {}
            }
            else
            {
                m_registerBufferOptions.SelectedItem = prevRegister;
            }
            // Rebuilds the maskImages commands for the chosen register; UpdateView runs them
            // afterwards.
            UpdateRegisterBufferCommands();
            // Constant rows are appended after the registers, so they appear below them in the
            // grid.
            if ((constantsCommand != null) && constantsCommand.Result)
            {
                AddShaderConstantValues(out errorMessage);
            }
            // Colours are applied only now that every row exists. cellList indices are DataTable
            // row and column positions, which match the grid because sorting is off.
            foreach (Cell cell in cellList)
            {
                RegisterTable.Rows[(int)cell.Row].Cells[(int)cell.Column].Style.ForeColor = cell.Color;
            }
            cellList.Clear();
            // The saved scroll row is restored only if the new table is long enough; a saved value
            // of -1 from an empty grid is skipped.
            if ((RegisterTable.RowCount > rowIndex) && (rowIndex >= 0))
            {
                RegisterTable.FirstDisplayedScrollingRowIndex = rowIndex;
            }
            
            return true;
        }
 
        //! This method parses the constants and adds them to the register list.
        //! \param errorMessage An error message if the function fails.
        //! \return True if the function was a success.
        private bool AddShaderConstantValues(out string errorMessage)
        {
            // The cached document is discarded every time, so each call parses
            // constantsCommand.ReturnString again.
            xmlConstants = null;
            if (xmlConstants == null)
            {
                if (constantsCommand == null)
                {
                    errorMessage = "No shader constants are available.";
                    return false;
                }

                xmlConstants = new System.Xml.XmlDocument();
                try
                {
                    xmlConstants.LoadXml(constantsCommand.ReturnString);
                }
                catch
                {
                    MainForm.Instance.ReportError("Unable to parse shader constants.");
                    errorMessage = "Unable to parse shader constants.";
                    xmlConstants = null;
                    return false;
                }  
            }
 
            // Each Constant element adds one row: its Name attribute fills the first column, and
            // the first X, Y, Z and W descendants fill the others, leaving a cell empty when that
            // component is missing. Rows are appended, so callers that want constants only must
            // clear the table first.
            foreach (XmlNode node in xmlConstants.SelectNodes("//Constant"))
            {
                DataRow constValues = dataTable.Rows.Add();
                constValues[0] = node.Attributes.GetNamedItem("Name").InnerText;
                XmlNode node1 = node.SelectSingleNode(".//X");
                XmlNode node2 = node.SelectSingleNode(".//Y");
                XmlNode node3 = node.SelectSingleNode(".//Z");
                XmlNode node4 = node.SelectSingleNode(".//W");
                if (node1 != null)
                {
                    constValues[1] = node1.InnerText;
                }
                if (node2 != null)
                {
                    constValues[2] = node2.InnerText;
                }
                if (node3 != null)
                {
                    constValues[3] = node3.InnerText;
                }
                if (node4 != null)
                {
                    constValues[4] = node4.InnerText;
                }
            }

            errorMessage = string.Empty;
            return true;
        }
       
        //! These methods send the stepping and running commands to the shader debugger.
        private void SDStep()
        {
            // All four stepping methods pass no value, so each request goes to the session URL
            // exactly as the server listed it.
            SendSDCommandAndUpdateStatus("SDStep", null, "Shader Debugger stepping...");
        }
        
        private void SDBack()
        {
            SendSDCommandAndUpdateStatus("SDBack", null, "Shader Debugger stepping back...");
        }

        private void SDRun()
        {
            SendSDCommandAndUpdateStatus("SDRun", null, "Shader Debugger running...");
        }

        private void SDRunBack()
        {
            SendSDCommandAndUpdateStatus("SDRunBack", null, "Shader Debugger running back...");
        }

        //! This helper function sends an SDStep Server Command
        //! \see SDStep()
        private void StepToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SDStep();
        }

        //! This helper function sends an SDBack Server Command
        //! \see SDBack()
        private void BackToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SDBack();
        }

        //! This method sends an SDCommand to the server with a current status update
        //! \param strCmdToSend The command to send to the server
        //! \param strValue The value related to the command
        //! \param strStatusTextWhileProcessing The status update for the command process
        private void SendSDCommandAndUpdateStatus(string strCmdToSend, string strValue, string strStatusTextWhileProcessing)
        {
            // Shows a wait window and status text while the synchronous request runs; the wait
            // window is hidden on both paths.
            WaitForm watcher = WaitForm.Instance;
            watcher.Show(strStatusTextWhileProcessing, MainForm.Instance);
            MainForm.Instance.StatusBarText = strStatusTextWhileProcessing;
            string strErrorMessage;
            // Looks the command up in the session's URL map; a value, when given, is appended as
            // "=value", the same form SDSetBreakpoint uses.
            string url = shaderDebuggerCommands[strCmdToSend];
            if (strValue != null)
            {
                url += "=" + strValue;
            }
            StringCommand sdCommand = new StringCommand(url, ServerCommand.CommType.SYNCH, Text);
            // The time-out for these requests comes from the SDTimeout global setting.
            sdCommand.TimeOut = GlobalSettings.Instance.GetIntData("SDTimeout");
            if (SendServerCommand(sdCommand))
            {
                // A successful command is followed by a full UpdateView, which fetches registers,
                // markers and buffers again. If UpdateView fails, it has already stopped the
                // session before the error is reported here.
                UpdateView(out strErrorMessage);
                watcher.Hide();

                if (strErrorMessage != string.Empty)
                {
                    MainForm.Instance.ReportError(strErrorMessage);
                    return;
                }
            }
            else
            {
                watcher.Hide();
                MainForm.Instance.ReportError(sdCommand.ErrorString);
            }
        }

        private void ShaderDebuggerDialog_Closing(object sender, FormClosingEventArgs e)
        {
            // Only a running session needs cleanup on close. Draw call selection is re-enabled on
            // the parent, then the debugger is stopped, with the outcome shown as an error or as
            // status text.
            if (uiState != UIState.SDUI_DEBUGGING)
            {
                return;
            }

            FrameDebuggerForm form = ParentWindow as FrameDebuggerForm;
            if (form != null)
            {
                form.SetDrawCallSelectEnable(true);
            }

            string errorMessage;
            if (!StopDebugger(out errorMessage))
            {
                MainForm.Instance.ReportError(errorMessage);
            }
            else
            {
                MainForm.Instance.StatusBarText = "Shader debugger stopped.";
            }
        }

        private void SDSetBreakpoint(int lineNumber)
        {
            // Sends the zero-based line as SDBreakpoint=line, then redraws markers from the server
            // state without moving the caret. The server's reply decides whether the line ends up
            // marked.
            StringCommand breakCmd = new StringCommand(shaderDebuggerCommands["SDBreakpoint"] + "=" + lineNumber.ToString(), 
                                                       ServerCommand.CommType.SYNCH, Text);
            if (SendServerCommand(breakCmd))
            {
                refreshBreakPointsOnlyFlag = true;
                string errorMessage;
                if (!UpdateCodeMarkers(out errorMessage))
                {
                    MainForm.Instance.ReportError(errorMessage);
                    return;
                }
            }
            else
            {
                MainForm.Instance.ReportError(breakCmd.ErrorString);
            }
        }

        private void CodeBrowser_MarginClick(object sender, MarginClickEventArgs e)
        {
            // Margin clicks count only during a session, and only on the breakpoint margin; clicks
            // on the number margin are ignored.
            if (uiState != UIState.SDUI_DEBUGGING)
            {
                return;
            }
            if (e.Margin.Number == (int)ScintillaMargin.BreakPoint)
            {
                SDSetBreakpoint(e.Line.Number);
            }
        }

        //! This is for responding to mouse click events to select the pixel to debug.
        private void Buffer_MouseClick(object sender, MouseEventArgs e)
        {
            // A left click on either picture picks the pixel. GetPixelXY maps the mouse position
            // to image coordinates, and a click outside the image does nothing.
            Picture tempPicture = sender as Picture;
            if (e.Button == MouseButtons.Left)
            {
                int offsetX;
                int offsetY;

                if (tempPicture.GetPixelXY(e.X, e.Y, out offsetX, out offsetY))
                {
                    // In vertical data view the pixel is flattened to a linear index over the draw
                    // mask width, with Y set to 0. Example: with a mask width of 256, a click at
                    // (3, 2) gives X 515.
                    if (resultsBufferPicture.dataControl.GetViewDataVertical())
                    {
                        offsetX = (drawMaskPicture.picture.Image.Width * offsetY) + offsetX;
                        offsetY = 0;
                    }
                    string errorMessage;
                    if (!UpdateRegisterTable(offsetX, offsetY, out errorMessage))
                    {
                        MainForm.Instance.ReportError(errorMessage);
                    }
                    // The data grid then selects the same pixel when it lies inside the grid: by
                    // row index in vertical view, by column and row otherwise.
                    if (resultsBufferPicture.dataControl.GetViewDataVertical())
                    {
                        if (offsetX < resultsBufferPicture.dataControl.TotalRows)
                        {
                            resultsBufferPicture.dataControl.SelectRow(0, offsetX);
                        }
                    }
                    else if (offsetX < resultsBufferPicture.dataControl.TotalColumns && offsetY < resultsBufferPicture.dataControl.TotalRows)
                    {
                        resultsBufferPicture.dataControl.SelectRow(offsetX, offsetY);
                    }
                }
            }
        }

        /// <summary>
        /// This is for responding to RUN button.
        /// </summary>
        /// <param name="sender">The RUN button UI elment</param>
        /// <param name="e"></param>
        private void TsRun_Click(object sender, EventArgs e)
        {
            SDRun();
        }

        /// <summary>
        /// This is for responding to RUNBACK button.
        /// </summary>
        /// <param name="sender">The RUNBACK button UI element</param>
        /// <param name="e"></param>
        private void TsRunBack_Click(object sender, EventArgs e)
        {   
            SDRunBack();
        }

        /// <summary>
        /// This sets up the register buffer commands.
        /// </summary>
        //! Sets up the DDSReader associated with the needed Buffers
        private void UpdateRegisterBufferCommands()
        {
            // A busy manager is cancelled and replaced by a new instance before its commands are
            // rebuilt.
            if (maskImages.IsBusy())
            {
                maskImages.Cancel();
                maskImages = new DataManager(this);
            }
            
            // Old commands are removed even when there is no register, which leaves maskImages
            // with no commands.
            maskImages.RemoveCommands();

            if (m_registerBufferOptions.Items.Count == 0)
            {
                return;
            }

            // The selected item is read as a Register. The URL is the SDTempRegRawBuffer command
            // followed by "=" and the register name, for example "=r0" for register r0. The draw
            // mask is added after it, so one UpdateData fetches both.
            var reg = (Register)m_registerBufferOptions.SelectedItem;
            string strResultsBufferCommandURL = shaderDebuggerCommands["SDTempRegRawBuffer"] + string.Format("={0}", reg.Name);
            resultsBufferCommand = maskImages.AddDDSCommand(strResultsBufferCommandURL, true, Text, false);
            maskImages.AddCommand(drawMaskCommand);
        }

        /// <summary>
        /// Responds to register buffer change selection event.
        /// </summary>
        private void RegisterBufferOptions_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // A new register choice fetches only maskImages again; registers and markers stay as
            // they are.
            UpdateRegisterBufferCommands();
            maskImages.UpdateData();
        }

        /// <summary>
        /// Responds to Debug button toggle event.
        /// </summary>
        private void TsDebug_Click(object sender, EventArgs e)
        {
            // Without both features the button does nothing; otherwise it toggles the session.
            if ((featureStopDebugger == null) || (featureStartDebugger == null))
            {
                return;
            }
            StartDebugging();
        }

        // This method is used to initiate shader debugging
        private void StartDebugging()
        {
            // Toggles the session: it starts when not debugging and stops when debugging. The flag
            // is set before StartDebugger so UpdateView takes its debugging path; a failed start
            // or first update clears it again.
            isDebuggingFlag = !isDebuggingFlag;
            string errorMessage;
            if (isDebuggingFlag)
            {
                if (!StartDebugger(out errorMessage))
                {
                    isDebuggingFlag = false;
                    MainForm.Instance.ReportError(errorMessage);
                    return;
                }
                // State must be SDUI_DEBUGGING before UpdateView, because UpdateCodeMarkers
                // queries SDState only in that state.
                State = UIState.SDUI_DEBUGGING;
                xmlConstants = null;
                if (!UpdateView(out errorMessage))
                {
                    isDebuggingFlag = false;
                    MainForm.Instance.ReportError(errorMessage);
                    return;
                }
            }
            else if (!StopDebugger(out errorMessage))
            {
                MainForm.Instance.ReportError(errorMessage);
            }
        }

        //! Change the shader code representing a different mode.
        //! \param strMode The mode to set the display shader code.
        private void SetMode(string strMode)
        {
            // Loads one mode's code, keywords, entry point and compiler flags from xmlShader. The
            // browser is made writable while its text is replaced and read-only again at the end;
            // an unknown mode returns early without touching the text.
            m_codeBrowser.Markers.DeleteAll();
            m_codeBrowser.IsReadOnly = false;
            XmlNodeList modeList = xmlShader.SelectNodes("//Mode");

            if (modeList.Count == 0)
            {
                return;
            }

            XmlNode selectedMode = null;
            // Find the node of the requested mode
            foreach (XmlNode node in modeList)
            {
                // If several Mode nodes share the name, the last one wins.
                XmlAttribute attrib = node.Attributes["name"];
                if ((attrib != null) && (attrib.InnerText == strMode))
                {
                    selectedMode = node;
                }
            }

            if (selectedMode == null)
            {
                return;
            }
            XmlNode code = selectedMode.SelectSingleNode("./Code");
            if (code != null)
            {
                m_codeBrowser.Text = code.InnerText;
            }
            else
            {
                m_codeBrowser.Text = string.Empty;
            }
            // A KeyWords node turns on the C++ lexer. Each child adds its text to the keyword set
            // named by its index attribute, with words joined by spaces. Example: children with
            // index 1 and texts "float" and "int" give set 1 "float int ". Children without a
            // parsable index below 16 are skipped.
            XmlNode keyWordsNode = selectedMode.SelectSingleNode("./KeyWords");
            if (keyWordsNode != null)
            {
                m_codeBrowser.Lexing.Lexer = Lexer.Cpp;  
                string[] keyWordArray = new string[16];
                foreach (XmlNode node in keyWordsNode)
                {
                    XmlAttribute attrib = node.Attributes["index"];
                    int index = 0;
                    if (attrib != null)
                    {
                        if (int.TryParse(attrib.InnerText, NumberStyles.Any, CultureInfo.InvariantCulture, out index))
                        {
                            if (index < 16)
                            {
                                keyWordArray[index] += node.InnerText + " ";
                            }
                            else
                            {
                                continue;
                            }
                        }
                    }
                }
                for (int index = 0; index < 16; ++index)
                {
                    m_codeBrowser.Lexing.SetKeywords(index, keyWordArray[index]);
                }
            }
            else
            {
                // Without KeyWords, lexing is switched off for this mode.
                m_codeBrowser.Lexing.Lexer = Lexer.Null;   
            }
            XmlNode functionName = selectedMode.SelectSingleNode("./FunctionName");
            // Set the function name
            if (functionName != null)
            {
                string keyWord = functionName.InnerText;
                // The function name goes into keyword set 19, the value of
                // ScintillaStyle.GlobalClass; an empty string clears that set for modes without a
                // FunctionName.
                m_codeBrowser.Lexing.SetKeywords((int)(ScintillaStyle.GlobalClass), keyWord);
            }
            else
            {
                m_codeBrowser.Lexing.SetKeywords((int)(ScintillaStyle.GlobalClass), string.Empty);
            }
            m_codeBrowser.Refresh();

            // Reset the entry point, since the new shader may not have one.
            entryPointLine = -1;

            // Set the position to be the entry point
            XmlNode entryPoint = selectedMode.SelectSingleNode("./FunctionLine");
            // FunctionLine is taken as a zero-based line. Jumping to the last line first, then to
            // the entry point, makes the view scroll back up to reach it.
            if (entryPoint != null)
            {
                string entryPointString = entryPoint.InnerText;
                if (entryPointString.Length > 0)
                {
                    if (int.TryParse(entryPointString, NumberStyles.Any, CultureInfo.InvariantCulture, out entryPointLine))
                    {
                        m_codeBrowser.Lines[m_codeBrowser.Lines.Count - 1].Goto();
                        m_codeBrowser.Lines[entryPointLine].Goto();
                    }
                }
            }

            // Setup the compiler flags
            XmlNode compileFlagNode = selectedMode.SelectSingleNode("./CompilerFlags");
            // Flags are replaced only when the mode has a CompilerFlags node. Each CompilerFlag
            // needs name, tooltip and state children, with the state parsed by Convert.ToBoolean,
            // so "True" or "false" work; a repeated flag name makes Dictionary.Add throw.
            if (compileFlagNode != null)
            {
                compilerFlagMap.Clear();

                //Get the pointer to child nodes
                XmlNodeList flagList = compileFlagNode.SelectNodes("./CompilerFlag");
                
                for (int i = 0; i < flagList.Count; i++)
                {
                    XmlNode flagMetaValue = flagList.Item(i); 
                    XmlNode flagMetaNameNode = flagMetaValue.SelectSingleNode("./CompilerFlagName");
                    XmlNode flagMetaTipNode = flagMetaValue.SelectSingleNode("./CompilerFlagToolTip");
                    XmlNode flagMetaStateNode = flagMetaValue.SelectSingleNode("./CompilerFlagState");
                    
                    var cf = new CompilerFlag(flagMetaNameNode.InnerText, flagMetaTipNode.InnerText, Convert.ToBoolean(flagMetaStateNode.InnerText));
                    compilerFlagMap.Add(flagMetaNameNode.InnerText, cf);
                }
            }

            // Mark the entry point
            if (entryPointLine != -1)
            {
                if (entryPointLine >= m_codeBrowser.Lines.Count)
                {
                    MainForm.Instance.ReportError("Error: Scintilla: Adding marker is out of bounds: Line count = " + m_codeBrowser.Lines.Count + " Entry point = " + entryPointLine);
                }
                if (m_codeBrowser.Lines[entryPointLine].AddMarker((int)ScintillaMarker.EntryPoint) == null)
                {
                    MainForm.Instance.ReportError("Scintilla: Failed to add MarkerInstance at line: " + entryPointLine + " Line Count = " + m_codeBrowser.Lines.Count);
                }
                
            }
            // The shown mode is remembered so later shader loads select it again.
            strDefaultMode = strMode;
            m_codeBrowser.IsReadOnly = true;
        }

        /// <summary>
        /// Responds to click event from code tool bar
        /// </summary>
        //! Set shader mode to the selected mode
        private void TsCodeMode_Click(object sender, EventArgs e)
        {
            // Loads the clicked mode and makes its button the only checked one, which
            // StartDebugger later reads for ?Mode=.
            ToolStripButton tsc = sender as ToolStripButton;
            if (tsc != null)
            {
                SetMode(tsc.Text);
                foreach (ToolStripItem tsi in tsiCodeModes)
                {
                    ((ToolStripButton)tsi).Checked = false;
                }
                tsc.Checked = true;            
           }
        }

        //! Process key down events when the form is active.
        //! \param sender
        //! \param e The keyboard event.
        private void ShaderDebuggerDialog_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is on, so the form sees keys before its controls. During a session F5
            // runs and Shift+F5 runs back, while F10 steps and Shift+F10 steps back. Ctrl+F is
            // marked handled in every state.
            if (uiState == UIState.SDUI_DEBUGGING)
            {
                switch (e.KeyCode)
                {
                    case Keys.F5:
                        if (e.Shift)
                        {
                            SDRunBack();
                        }
                        else
                        {
                            SDRun();
                        }
                        e.Handled = true;
                        break;
                    case Keys.F10:
                        if (e.Shift)
                        {
                            SDBack();
                        }
                        else
                        {
                            SDStep();                        
                        }
                        e.Handled = true;
                        break;                
                }
            }
            if (e.KeyCode == Keys.F && e.Modifiers == Keys.Control)
            {
                e.Handled = true;
            }
        }

        //! Process key down events when the shader code is in focus
        //! \param sender
        //! \param e The keyboard event.
        private void CodeBrowser_KeyDown(object sender, KeyEventArgs e)
        {
            // During a session F9 sends a breakpoint request for the caret's line.
            if (uiState == UIState.SDUI_DEBUGGING)
            {
                switch (e.KeyCode)
                {
                    case Keys.F9:
                        SDSetBreakpoint(m_codeBrowser.Caret.LineNumber);
                        e.Handled = true;
                        break;
                }
            }
        }

        //! Responds to a mouse dwell event in the code browser by showing a tooltip with the Register value of the current token under the cursor.
        private void OnCodeBrowserDwellStart(object sender, ScintillaMouseEventArgs e)
        {
            // Shows a tooltip when the word under the mouse matches a register name from the last
            // SDRegister reply, using that register's ToString; the first match wins.
            string text = m_codeBrowser.GetWordFromPosition(e.Position);
            foreach (SDRegister reg in regList)
            {
                if (reg.Name == text)
                {
                    string s = reg.ToString();
                    codeBrowserToolTip.Show(s, m_codeBrowser, e.X, e.Y);
                    break;
                }
            }
        }

        //! Responds to a dwell end event in the code browser.
        private void OnCodeBrowserDwellEnd(object sender, ScintillaMouseEventArgs e)
        {
            if (codeBrowserToolTip.Active)
            {
                codeBrowserToolTip.Hide(m_codeBrowser);
            }
        }

        //! Responds to mouse move events over the code browser control and sets the proper cursor state.
        private void CodeBrowser_MouseMove(object sender, MouseEventArgs e)
        {
            // During a session the hand cursor marks the breakpoint margin (its width, 20 pixels)
            // and the default cursor shows elsewhere; outside a session the arrow is shown.
            if (IsDebugging)
            {
                if (e.X < m_codeBrowser.Margins[(int)ScintillaMargin.BreakPoint].Width)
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

        //! This function turns off arrow key captures in the main window when the mouse enters main form
        private void CodeBrowser_MouseEnter(object sender, EventArgs e)
        {
            // While the mouse is over the code, the parent frame debugger stops capturing arrow
            // keys; CodeBrowser_MouseLeave turns capture back on.
            FrameDebuggerForm form = ParentWindow as FrameDebuggerForm;
            if (form != null)
            {
                form.CaptureArrowKeys = false;
            }
        }

        //! This function turns on arrow key captures in the main window when the mouse exits main form
        private void CodeBrowser_MouseLeave(object sender, EventArgs e)
        {
            FrameDebuggerForm form = ParentWindow as FrameDebuggerForm;
            if (form != null)
            {
                form.CaptureArrowKeys = true;
            }
        }

        //! This function triggers the client to display the compiler option dialog.
        private void CompilerOptions_Click(object sender, EventArgs e)
        {
            // Always just use one dialog.
            if (shaderCompilerOptionsDialog == null)
            {
                // One dialog is created on first use. Each click refreshes it with the current
                // flag map and stage before showing it modally.
                shaderCompilerOptionsDialog = new ShaderCompilerOptionsDialog();
            }
            shaderCompilerOptionsDialog.SetData(ref compilerFlagMap, GetStage());

            shaderCompilerOptionsDialog.ShowDialog();
        }

        private void CheckData_CheckedChanged(object sender, EventArgs e)
        {
            // When checked, the results buffer is shown as a data grid, with the grids refreshed
            // first; when unchecked, it is shown as an image.
            if (checkData.Checked)
            {
                resultsBufferPicture.SetViewMode(PictureData.PictureDataViewMode.DATA);
                UpdateDataControls();
            }else
            {
                resultsBufferPicture.SetViewMode(PictureData.PictureDataViewMode.IMAGE);
            }
        }

        private void ConstantTable_MouseClick(object sender, EventArgs e)
        {
            // Exports the register grid to the chosen CSV file; a failure to open or write the
            // file is reported.
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = "CSV File (*.csv)|*.csv";
            DialogResult result = dialog.ShowDialog();
            if (result != DialogResult.OK)
            {
                return;
            }

            string errorMessage;
            if (!SaveConstantTableCSV(dialog.FileName, out errorMessage))
            {
                MainForm.Instance.ReportError(errorMessage);
            }
        }

        private void RegisterTable_MouseClick(object sender, MouseEventArgs e)
        {
            // A right click opens the table's context menu at the click point.
            if (e.Button == MouseButtons.Right)
            {
                this.RegisterTable.ContextMenu.Show(this.RegisterTable, new Point(e.X, e.Y));
            }
        }

        private void UpdateDataControls()
        {
            string errorMessage;
            // Both data grids are refreshed in horizontal layout with the same fixed arguments;
            // failures go only to the status bar.
            bool verticalView = false;

            //for draw mask
            if (!drawMaskPicture.dataControl.UpdateDataGrid(0, 0, 1.0f, 0.0f, verticalView, out errorMessage))
            {
                MainForm.Instance.StatusBarText = errorMessage;
            }

            //for results buffer
            if (!resultsBufferPicture.dataControl.UpdateDataGrid(0, 0, 1.0f, 0.0f, verticalView, out errorMessage))
            {
                MainForm.Instance.StatusBarText = errorMessage;
            }
        }

        //! Click response button to save draw mask
        //! \sa Client.Controls.PictureUIControl
        private void SaveDrawMask_Click(object sender, EventArgs e)
        {
            // Saves the draw mask image as shown, which in vertical layout is the re-laid square
            // bitmap.
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = "DrawMask (*.png)|*.png";
            dialog.InitialDirectory = Application.StartupPath;
            DialogResult result = dialog.ShowDialog();
            if (result != DialogResult.OK)
            {
                return;
            }

            drawMaskPicture.picture.Image.Save(dialog.FileName);
        }

        //! Click response button to save result buffer
        //! \sa Client.Controls.PictureUIControl
        private void SaveResultBuffer_Click(object sender, EventArgs e)
        {
            // Saves the results buffer image as currently rendered in the picture.
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = "ResultBuffer (*.png)|*.png";
            dialog.InitialDirectory = Application.StartupPath;
            DialogResult result = dialog.ShowDialog();
            if (result != DialogResult.OK)
            {
                return;
            }

            resultsBufferPicture.picture.Image.Save(dialog.FileName);
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the designer components, then the base form.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: a horizontal split places the code and pictures above the register
        /// table, and the upper split holds the toolbar and code browser beside the picture panels.
        /// The constructor changes several designer values again, such as the 16-pixel breakpoint
        /// margin, the checked Data view box and the column resizing that is switched off here.
        /// KeyPreview is on so ShaderDebuggerDialog_KeyDown sees the stepping keys first.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.m_codeBrowser = new ScintillaNet.Scintilla();
            this.RegisterTable = new System.Windows.Forms.DataGridView();
            this.DrawMaskLabel = new System.Windows.Forms.Label();
            this.ResultsBufferLabel = new System.Windows.Forms.Label();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.m_toolStrip = new System.Windows.Forms.ToolStrip();
            this.m_tsRunBack = new System.Windows.Forms.ToolStripButton();
            this.m_tsBack = new System.Windows.Forms.ToolStripButton();
            this.m_tsStep = new System.Windows.Forms.ToolStripButton();
            this.m_tsRun = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.m_registerBufferOptions = new System.Windows.Forms.ComboBox();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.m_pictureUI = new Client.Controls.PictureUIControl();
            this.checkData = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.m_codeBrowser)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.RegisterTable)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.m_toolStrip.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_codeBrowser
            // 
            this.m_codeBrowser.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            System.Drawing.Font font1 = new System.Drawing.Font("Courier New", 9.75F);
            this.m_codeBrowser.Font = font1;
            this.m_codeBrowser.Styles.Default.Font = font1;
            for (int StyleNumber = 0; StyleNumber <= 255; StyleNumber++)
            {
                switch (StyleNumber)
                {
                    case 33:
                    case 38:
                        continue;                    
                }
                this.m_codeBrowser.Styles[StyleNumber].Font = font1; 
            }
            this.m_codeBrowser.IsReadOnly = true;
            this.m_codeBrowser.Location = new System.Drawing.Point(0, 27);
            // 
            // m_codeBrowser.Margins.Margin0
            // 
            this.m_codeBrowser.Margins.Margin0.IsClickable = true;
            this.m_codeBrowser.Margins.Margin0.IsMarkerMargin = true;
            this.m_codeBrowser.Margins.Margin0.Type = ScintillaNet.MarginType.Symbol;
            this.m_codeBrowser.Margins.Margin0.Width = 16;
            // 
            // m_codeBrowser.Margins.Margin1
            // 
            this.m_codeBrowser.Margins.Margin1.IsMarkerMargin = false;
            this.m_codeBrowser.Margins.Margin1.Type = ScintillaNet.MarginType.Number;
            this.m_codeBrowser.Margins.Margin1.Width = 24;
            this.m_codeBrowser.Name = "m_codeBrowser";
            this.m_codeBrowser.Printing.PageSettings.Landscape = true;
            this.m_codeBrowser.Size = new System.Drawing.Size(436, 526);
            this.m_codeBrowser.TabIndex = 0;
            this.m_codeBrowser.MarginClick += new System.EventHandler<ScintillaNet.MarginClickEventArgs>(this.CodeBrowser_MarginClick);
            this.m_codeBrowser.DwellStart += new System.EventHandler<ScintillaNet.ScintillaMouseEventArgs>(this.OnCodeBrowserDwellStart);
            this.m_codeBrowser.DwellEnd += new System.EventHandler<ScintillaNet.ScintillaMouseEventArgs>(this.OnCodeBrowserDwellEnd);
            this.m_codeBrowser.KeyDown += new System.Windows.Forms.KeyEventHandler(this.CodeBrowser_KeyDown);
            this.m_codeBrowser.MouseEnter += new System.EventHandler(this.CodeBrowser_MouseEnter);
            this.m_codeBrowser.MouseLeave += new System.EventHandler(this.CodeBrowser_MouseLeave);
            this.m_codeBrowser.MouseMove += new System.Windows.Forms.MouseEventHandler(this.CodeBrowser_MouseMove);
            // 
            // RegisterTable
            // 
            this.RegisterTable.AllowUserToAddRows = false;
            this.RegisterTable.AllowUserToDeleteRows = false;
            this.RegisterTable.AllowUserToResizeColumns = false;
            this.RegisterTable.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.RegisterTable.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.RegisterTable.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.RegisterTable.DefaultCellStyle = dataGridViewCellStyle2;
            this.RegisterTable.Dock = System.Windows.Forms.DockStyle.Fill;
            this.RegisterTable.Location = new System.Drawing.Point(0, 0);
            this.RegisterTable.Margin = new System.Windows.Forms.Padding(0);
            this.RegisterTable.MultiSelect = false;
            this.RegisterTable.Name = "RegisterTable";
            this.RegisterTable.ReadOnly = true;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.RegisterTable.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.RegisterTable.RowHeadersVisible = false;
            this.RegisterTable.ShowEditingIcon = false;
            this.RegisterTable.Size = new System.Drawing.Size(1107, 100);
            this.RegisterTable.TabIndex = 6;
            // 
            // DrawMaskLabel
            // 
            this.DrawMaskLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.DrawMaskLabel.AutoSize = true;
            this.DrawMaskLabel.Location = new System.Drawing.Point(3, 10);
            this.DrawMaskLabel.Name = "DrawMaskLabel";
            this.DrawMaskLabel.Size = new System.Drawing.Size(61, 13);
            this.DrawMaskLabel.TabIndex = 7;
            this.DrawMaskLabel.Text = "Draw Mask";
            // 
            // ResultsBufferLabel
            // 
            this.ResultsBufferLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ResultsBufferLabel.AutoSize = true;
            this.ResultsBufferLabel.Location = new System.Drawing.Point(3, 5);
            this.ResultsBufferLabel.Name = "ResultsBufferLabel";
            this.ResultsBufferLabel.Size = new System.Drawing.Size(77, 13);
            this.ResultsBufferLabel.TabIndex = 8;
            this.ResultsBufferLabel.Text = "Register Buffer";
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.splitContainer2);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.RegisterTable);
            this.splitContainer1.Panel2MinSize = 75;
            this.splitContainer1.Size = new System.Drawing.Size(1107, 660);
            this.splitContainer1.SplitterDistance = 556;
            this.splitContainer1.TabIndex = 9;
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.Location = new System.Drawing.Point(0, 0);
            this.splitContainer2.Name = "splitContainer2";
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.m_toolStrip);
            this.splitContainer2.Panel1.Controls.Add(this.m_codeBrowser);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.AutoScroll = true;
            this.splitContainer2.Panel2.Controls.Add(this.tableLayoutPanel1);
            this.splitContainer2.Size = new System.Drawing.Size(1107, 556);
            this.splitContainer2.SplitterDistance = 439;
            this.splitContainer2.TabIndex = 4;
            // 
            // m_toolStrip
            // 
            this.m_toolStrip.BackColor = System.Drawing.SystemColors.Control;
            this.m_toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_tsRunBack,
            this.m_tsBack,
            this.m_tsStep,
            this.m_tsRun,
            this.toolStripSeparator1});
            this.m_toolStrip.Location = new System.Drawing.Point(0, 0);
            this.m_toolStrip.Name = "m_toolStrip";
            this.m_toolStrip.Size = new System.Drawing.Size(439, 31);
            this.m_toolStrip.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.m_toolStrip.TabIndex = 5;
            // 
            // m_tsRunBack
            // 
            this.m_tsRunBack.AutoToolTip = false;
            this.m_tsRunBack.Image = global::Client.Properties.Resources.Goto_Start_green_24;
            this.m_tsRunBack.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_tsRunBack.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_tsRunBack.Name = "m_tsRunBack";
            this.m_tsRunBack.Size = new System.Drawing.Size(28, 28);
            this.m_tsRunBack.Text = "Run Back";
            this.m_tsRunBack.ToolTipText = "Go backwards to the previous breakpoint";
            this.m_tsRunBack.Click += new System.EventHandler(this.TsRunBack_Click);
            // 
            // m_tsBack
            // 
            this.m_tsBack.AutoToolTip = false;
            this.m_tsBack.BackColor = System.Drawing.SystemColors.Control;
            this.m_tsBack.Image = global::Client.Properties.Resources.Arrow_Left_green_24;
            this.m_tsBack.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_tsBack.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_tsBack.Name = "m_tsBack";
            this.m_tsBack.Size = new System.Drawing.Size(28, 28);
            this.m_tsBack.Text = "Back";
            this.m_tsBack.ToolTipText = "Step to the previous instruction";
            this.m_tsBack.Click += new System.EventHandler(this.BackToolStripMenuItem_Click);
            // 
            // m_tsStep
            // 
            this.m_tsStep.AutoToolTip = false;
            this.m_tsStep.Image = global::Client.Properties.Resources.Arrow_Right_green_24;
            this.m_tsStep.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_tsStep.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_tsStep.Name = "m_tsStep";
            this.m_tsStep.Size = new System.Drawing.Size(28, 28);
            this.m_tsStep.Text = "Step";
            this.m_tsStep.ToolTipText = "Step shader to next command";
            this.m_tsStep.Click += new System.EventHandler(this.StepToolStripMenuItem_Click);
            // 
            // m_tsRun
            // 
            this.m_tsRun.AutoToolTip = false;
            this.m_tsRun.Image = global::Client.Properties.Resources.Goto_End_green_24;
            this.m_tsRun.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_tsRun.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_tsRun.Name = "m_tsRun";
            this.m_tsRun.Size = new System.Drawing.Size(28, 28);
            this.m_tsRun.Text = "Run";
            this.m_tsRun.ToolTipText = "Run to the next breakpoint";
            this.m_tsRun.Click += new System.EventHandler(this.TsRun_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 31);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.panel2, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel3, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 4;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(664, 556);
            this.tableLayoutPanel1.TabIndex = 12;
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.SystemColors.ControlDark;
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(3, 316);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(658, 237);
            this.panel2.TabIndex = 11;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.ControlDark;
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(3, 43);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(658, 237);
            this.panel1.TabIndex = 10;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 2;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Controls.Add(this.m_registerBufferOptions, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.ResultsBufferLabel, 0, 0);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(3, 286);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(658, 24);
            this.tableLayoutPanel2.TabIndex = 13;
            // 
            // m_registerBufferOptions
            // 
            this.m_registerBufferOptions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_registerBufferOptions.FormattingEnabled = true;
            this.m_registerBufferOptions.Items.AddRange(new object[] {
            "Most Recent"});
            this.m_registerBufferOptions.Location = new System.Drawing.Point(86, 3);
            this.m_registerBufferOptions.Name = "m_registerBufferOptions";
            this.m_registerBufferOptions.Size = new System.Drawing.Size(569, 21);
            this.m_registerBufferOptions.TabIndex = 9;
            this.m_registerBufferOptions.SelectionChangeCommitted += new System.EventHandler(this.RegisterBufferOptions_SelectionChangeCommitted);
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.ColumnCount = 3;
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel3.Controls.Add(this.DrawMaskLabel, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.m_pictureUI, 1, 0);
            this.tableLayoutPanel3.Controls.Add(this.checkData, 2, 0);
            this.tableLayoutPanel3.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 1;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel3.Size = new System.Drawing.Size(658, 34);
            this.tableLayoutPanel3.TabIndex = 14;
            // 
            // m_pictureUI
            // 
            this.m_pictureUI.Dock = System.Windows.Forms.DockStyle.Left;
            this.m_pictureUI.Location = new System.Drawing.Point(70, 3);
            this.m_pictureUI.Name = "m_pictureUI";
            this.m_pictureUI.Size = new System.Drawing.Size(299, 28);
            this.m_pictureUI.TabIndex = 8;
            //
            // checkData
            //
            this.checkData.AutoSize = true;
            this.checkData.Checked = true;
            this.checkData.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkData.Dock = System.Windows.Forms.DockStyle.Left;
            this.checkData.Location = new System.Drawing.Point(375, 3);
            this.checkData.Name = "checkData";
            this.checkData.Size = new System.Drawing.Size(74, 28);
            this.checkData.TabIndex = 9;
            this.checkData.Text = "Data view";
            this.checkData.UseVisualStyleBackColor = true;
            this.checkData.CheckedChanged += new System.EventHandler(this.CheckData_CheckedChanged);
            // 
            // ShaderDebuggerDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1107, 660);
            this.Controls.Add(this.splitContainer1);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.KeyPreview = true;
            this.MinimizeBox = false;
            this.Name = "ShaderDebuggerDialog";
            this.TabText = "Shader Debugger";
            this.Text = "Shader Debugger";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ShaderDebuggerDialog_Closing);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ShaderDebuggerDialog_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.m_codeBrowser)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.RegisterTable)).EndInit();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel1.PerformLayout();
            this.splitContainer2.Panel2.ResumeLayout(false);
            this.splitContainer2.ResumeLayout(false);
            this.m_toolStrip.ResumeLayout(false);
            this.m_toolStrip.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
