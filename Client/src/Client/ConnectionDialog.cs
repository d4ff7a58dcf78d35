/*
 * Collects the settings for a debugging session in a modal dialog: local or remote mode, server
 * port, application path, arguments, working directory, bitness and server arguments. On Load it
 * makes ConnectionManager's recent connection the current one and copies its fields into the
 * controls. Checking a session radio then enables the matching group of settings. Next copies the
 * controls into connectionData, checks the field the mode requires and shows the global settings
 * window. If that window returns OK, the Connect path runs: it parses and resolves the port for
 * remote sessions, serializes settings and closes with OK, while the dialog width is saved on
 * resize and restored on the next Load.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Net.Sockets;
using System.Globalization;
using System.IO;


namespace Client
{
    /// <summary>
    /// TabText, ToolTipText and m_clientWindowHelp, used below, are not Form members and come
    /// through ClientWindow.
    /// </summary>
    public class ConnectionDialog : ClientWindow
    {
        /// <summary>
        /// Session type handed to SetData. Load sets it from the stored connection and
        /// HandleSessionTypeChange rewrites it from the radios, so it follows the last radio change
        /// rather than being read from the radios at connect time.
        /// </summary>
        private ConnectionData.SessionType m_sessionType = ConnectionData.SessionType.local;
        /// <summary>
        /// Used in place of a port that does not parse as an integer.
        /// </summary>
        private readonly int defaultPort = 80;

        #region Form Elements

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Runs ConnectButton_Click when clicked. The designer creates it hidden, and
        /// ConnectButton_Click disables it once the checks pass.
        /// </summary>
        private System.Windows.Forms.Button m_connectButton;
        private System.Windows.Forms.Button m_cancelButton;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button sessionTypeHelpButton;
        private System.Windows.Forms.RadioButton m_localSessionRadio;
        private System.Windows.Forms.RadioButton m_remoteSessionRadio;
        private System.Windows.Forms.Button portHelpButton;
        private System.Windows.Forms.Label label3;
        /// <summary>
        /// Sits outside both session group boxes, so HandleSessionTypeChange never disables it and
        /// it stays editable in local and remote mode.
        /// </summary>
        private System.Windows.Forms.TextBox m_portNumber;
        private GroupBox m_localSessionGroupBox;
        private GroupBox groupBox4;
        private Button serverArgsHelpButton;
        private TextBox m_serverArgs;
        private Label m_serverArgsLabel;
        private GroupBox groupBox3;
        private Label label1;
        private RadioButton m_platform64Button;
        private RadioButton m_platform32Button;
        private Button appBrowseButton;
        private TextBox m_appName;
        private Label m_appLabel;
        private Label m_workingDirLabel;
        private Label m_argLabel;
        private TextBox m_appWorkingDirectory;
        private TextBox m_appArgs;
        private GroupBox m_remoteSessionGroupBox;
        private Button serverHostHelpButton;
        private TextBox m_serverHostName;
        private Label label5;
        /// <summary>
        /// The visible forward button; it validates, shows the global settings window and then runs
        /// the Connect path.
        /// </summary>
        private Button m_nextButton;

        #endregion
        public ConnectionDialog()
        {
            // Must run first, because the controls passed to CreateToolTip are created here.
            InitializeComponent();

            // Page opened by the title-bar help button through ConnectionDialog_HelpButtonClicked.
            // The ? buttons beside the fields open their own pages.
            m_clientWindowHelp = new CHMHelp(this, "connectionroot.html");

            CreateToolTip(m_serverHostName, "Specifiy remote system IP address, or for local debugging use \"localhost\", \"127.0.0.1\", or leave blank.", 10000);
            CreateToolTip(m_serverArgs, @"Startup options for the GPU PerfServer (click on ""?"" button for list of options).", 10000);
            CreateToolTip(m_portNumber, @"The port on which the GPU PerfServer is running.", 10000);
            CreateToolTip(m_appName, @"The full path to the application you want to debug.", 10000);
            CreateToolTip(m_appArgs, @"Enter any command line arguments that your application requires.", 10000);
            CreateToolTip(m_appWorkingDirectory, @"The directory in which your application needs to run in. If left empty this will default to your application's directory.", 10000);
        }

        /// <summary>
        /// Passes the text fields as typed, including the port as text, without checks. Bitness is
        /// Win32 unless 64-bit is checked.
        /// </summary>
        public void SetConnectionDataFromUI()
        {
            ConnectionData.Bitness bitness = ConnectionData.Bitness.Win32;
            if (m_platform64Button.Checked)
            {
                bitness = ConnectionData.Bitness.Win64;
            }
            // The session type passed is the field, not a read of the radios. ValidateArguments
            // and ConnectButton_Click read connectionData.sessionType, so this must run before
            // either of them.
            ConnectionManager.Instance.connectionData.SetData(m_serverHostName.Text,
                                                              m_portNumber.Text,
                                                              m_appName.Text,
                                                              m_appArgs.Text,
                                                              m_appWorkingDirectory.Text,
                                                              bitness,
                                                              m_serverArgs.Text,
                                                              m_sessionType);
        }

        private void ConnectionDialog_Load(object sender, System.EventArgs e)
        {
            // The recent connection replaces the current connection data before the fields are
            // filled from it.
            ConnectionData cd = ConnectionManager.Instance.GetRecentConnection();
            ConnectionManager.Instance.connectionData = cd;

            m_serverHostName.Text = cd.serverHost;
            // The port comes back as text and is shown unparsed. It is parsed only in
            // ConnectButton_Click, and only for remote sessions.
            m_portNumber.Text     = cd.port;

            m_appName.Text          = cd.appName;
            m_appArgs.Text          = cd.appArgs;
            m_appWorkingDirectory.Text = cd.workingDir;
            m_serverArgs.Text       = cd.serverArgs;
            // Set before the radios below are checked. Their CheckedChanged handlers then set it
            // again from the radio state, which gives the same value.
            m_sessionType           = cd.sessionType;

            // Neither radio starts checked, so this is where a session type is first shown.
            // Checking Local fires HandleSessionTypeChange, which empties the host name set above.
            if (cd.sessionType == ConnectionData.SessionType.local)
            {
                m_localSessionRadio.Checked = true;
                m_remoteSessionRadio.Checked = false;
            }
            else
            {
                m_localSessionRadio.Checked = false;
                m_remoteSessionRadio.Checked = true;
            }
            // Any stored bitness other than Win32 shows as 64-bit.
            if (cd.bitness == ConnectionData.Bitness.Win32)
            {
                // The two bitness radios share groupBox3, so checking one also clears the other.
                m_platform32Button.Checked = true;
                m_platform64Button.Checked = false;
            }
            else
            {
                m_platform32Button.Checked = false;
                m_platform64Button.Checked = true;
            }

            // A stored width of 0, or a failed lookup, keeps the designer width. A restored width
            // is still held between MinimumSize (420) and MaximumSize (2000).
            int connectionDialogWidth = 0;
            string outString = string.Empty;
            // restore dialog width
            if(GlobalSettings.Instance.GetIntData("ConnectionDialogWidth", ref connectionDialogWidth, ref outString)
                && connectionDialogWidth != 0)
            {
                this.Width = connectionDialogWidth;
                // Centres the dialog horizontally over the main window; only the horizontal
                // position changes. Example: main window Left 100, Width 1000, dialog Width 600
                // gives Left = 100 + 500 - 300 = 300.
                this.Left = MainForm.Instance.Left + MainForm.Instance.Width / 2 - this.Width / 2;
            }
        }

        private void CreateToolTip(Control c, string s, int time)
        {
            // Each control gets its own ToolTip instance.
            ToolTip tt = new ToolTip();
            // The delay is in milliseconds: 10000 keeps the tip up for 10 seconds. ShowAlways
            // shows it even when the form is not active.
            tt.AutoPopDelay = time;
            tt.ShowAlways = true;
            tt.SetToolTip(c, s);
        }

        private void CancelButton_Click(object sender, System.EventArgs e)
        {
            // The designer also gives this button DialogResult.Cancel and makes it the form's
            // CancelButton, so pressing Escape ends here too.
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void ConnectButton_Click(object sender, System.EventArgs e)
        {
            // Copies the fields into connectionData before any check, so a failed check still
            // leaves connectionData holding what was typed.
            SetConnectionDataFromUI();

            // Local sessions need only an application path and skip port parsing and Resolve.
            // Remote sessions need a host instead.
            if (ConnectionManager.Instance.connectionData.sessionType == ConnectionData.SessionType.local)
            {
                if (m_appName.Text.Length == 0)
                {
                    MainForm.Instance.ReportError("\"Application to debug:\" name is not specified", "StartLocal.html");
                    return;
                }
            }
            else
            {
                if (m_serverHostName.Text.Length == 0)
                {
                    MainForm.Instance.ReportError("\"Server Host:\" is not specified", "connection3.html");
                    return;
                }

                int port;
                // NumberStyles.Any also accepts signs, spaces and thousands separators, so "8,080"
                // parses as 8080. The parsed value is not range-checked.
                if (!int.TryParse(m_portNumber.Text, NumberStyles.Any, CultureInfo.InvariantCulture, out port))
                {
                    // Unparsable text does not stop the connection; it goes on with port 80.
                    // connectionData already holds the text as typed, and only the value passed to
                    // Resolve carries the fallback.
                    port = defaultPort;
                    MainForm.Instance.ReportError(String.Format("Port '{0}' is invalid. Defaulting to port {1}.", m_portNumber.Text, port), string.Empty);                 
                    // Shows the fallback in the box. The port box has no TextChanged handler, so
                    // this has no other effect.
                    m_portNumber.Text = String.Format("{0}", port);
                }

                ConnectionManager.Instance.connectionData.Resolve(port);
            }

            // Disable button to prevent multiple connecction attempts
            m_connectButton.Enabled = false;

            // Sets bitness again from the 64-bit radio, which gives the value
            // SetConnectionDataFromUI already wrote.
            ConnectionManager.Instance.connectionData.bitness = ConnectionData.Bitness.Win32;
            if (m_platform64Button.Checked)
            {
                ConnectionManager.Instance.connectionData.bitness = ConnectionData.Bitness.Win64;
            }
            // Settings are written out only on this path. Cancel does not call it.
            GlobalSettings.Instance.SerializeSettings();
            // OK is set before Close so ShowDialog returns OK. When reached from
            // m_nextButton_Click, that method then copies its own result over it.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
        
        /// <summary>
        /// Enter calls the Connect path directly, so it skips ValidateArguments and the settings
        /// window that Next shows. The Connect path's own checks still apply.
        /// </summary>
        private void TargetList_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
                ConnectButton_Click(sender, e);
        }

        /// <summary>
        /// Same Enter handling as TargetList_KeyDown.
        /// </summary>
        private void AppToLaunch_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
                ConnectButton_Click(sender, e);
        }

        /// <summary>
        /// Same Enter handling as TargetList_KeyDown.
        /// </summary>
        private void Arguments_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
                ConnectButton_Click(sender, e);
        }

        /// <summary>
        /// ResizeEnd fires once when a move or resize drag ends, so a plain move also stores the
        /// current width. The height is fixed by equal MinimumSize and MaximumSize heights, so only
        /// the width is kept.
        /// </summary>
        private void ConnectionDialog_ResizeEnd(object sender, System.EventArgs e)
        {
            // save the window's width for future use
            GlobalSettings.Instance.SetIntData("ConnectionDialogWidth", this.Width);
        }

        /// <summary>
        /// Disable the automatic text highlighting that happens when a ComboBox gets focus (pops up/down or
        /// is clicked, they call Control.Select internally).  We achieve this by clearing the selection
        /// when the control is resized, which occurs when it pops up/down.
        /// </summary>
        private void ComboxBox_Resize(object sender, System.EventArgs e)
        {
            // The cast throws if this handler is attached to anything other than a ComboBox. A
            // focused box keeps its selection.
            ComboBox cb = (ComboBox) sender;
            if (!cb.Focused)
                cb.SelectionLength = 0;
        }

        private void AppBrowseButton_Click(object sender, System.EventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();

            ofd.AddExtension = true;
            // Keeps a chosen .lnk as the shortcut path instead of its target.
            ofd.DereferenceLinks = false;
            // With both checks set, the dialog refuses a typed path that does not exist instead of
            // returning OK.
            ofd.CheckPathExists = true;
            ofd.CheckFileExists = true;
            ofd.Title = "Select Application to Analyze";
            // The .exe filter is listed first, so it is the one in effect when the dialog opens.
            ofd.Filter = "EXE files (*.exe)|*.exe|Shortcuts (*.lnk)|*.lnk";
            
            // Walks up from the typed path to the nearest existing folder. Example:
            // "C:\A\B\app.exe" with only "C:\A" existing starts in "C:\A". A bare file name or a
            // missing drive ends with an empty or null directory, so "." is used.
            string dir = ".";
            if(m_appName.Text != string.Empty)
            {
                dir = m_appName.Text;
                while(!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
                {
                    dir = Path.GetDirectoryName(dir);
                }
                if(string.IsNullOrEmpty(dir))
                {
                    dir = ".";
                }
            }
            
            ofd.InitialDirectory = dir;

            if (ofd.ShowDialog() == DialogResult.OK)
            {
                // clear these fields since the default might differ for the new app selected
                m_appArgs.Clear();
                m_appWorkingDirectory.Clear();
                m_appName.Text = ofd.FileName;
            }
        }

        /// <summary>
        /// This also runs when the text is set from code, including the restore in Load. A stored
        /// "localhost" is reported and cleared there. The match is exact and case-sensitive, so
        /// other spellings or loopback addresses pass.
        /// </summary>
        private void m_serverHostName_TextChanged(object sender, EventArgs e)
        {
            // Clearing the text below fires this handler again with an empty string. That matches
            // neither value, so it does not loop. Example: in Remote mode, typing "localhost"
            // shows the message and blanks the box.
            if (m_serverHostName.Text == "localhost" || m_serverHostName.Text == "127.0.0.1")
            {
                MessageBox.Show(m_serverHostName.Text + " Is an invalid argument for a remote connection.");
                m_serverHostName.Text = string.Empty;
            }
        }

        /// <summary>
        /// Shows the dialog-level page set in the constructor. e.Cancel is left unchanged, so the
        /// form's own help-button handling is not suppressed.
        /// </summary>
        private void ConnectionDialog_HelpButtonClicked(object sender, CancelEventArgs e)
        {
            m_clientWindowHelp.ShowHelp();
        }

        private void m_remoteSessionRadio_CheckedChanged(object sender, EventArgs e)
        {
            HandleSessionTypeChange();
        }

        /// <summary>
        /// Depending on which session type is selected show and hide the session specific settings.
        /// </summary>
        private void HandleSessionTypeChange()
        {
            // Both radios call this, so one click may run it twice. It always reads the remote
            // radio's current state, so the last call decides the mode. Switching to local also
            // empties the host name.
            if (m_remoteSessionRadio.Checked)
            {
                m_sessionType = ConnectionData.SessionType.remote;
                // Only the group matching the mode is enabled, so the controls of the other mode
                // cannot be edited.
                m_remoteSessionGroupBox.Enabled = true;
                m_localSessionGroupBox.Enabled = false;
            }
            else
            {
                m_sessionType = ConnectionData.SessionType.local;
                // This assignment fires m_serverHostName_TextChanged with an empty string, which
                // that handler lets through.
                m_serverHostName.Text = string.Empty;
                m_remoteSessionGroupBox.Enabled = false;
                m_localSessionGroupBox.Enabled = true;
            }
        }

        private void m_localSessionRadio_CheckedChanged(object sender, EventArgs e)
        {
            HandleSessionTypeChange();
        }

        /// <summary>
        /// Each ? button builds a new CHMHelp for its own page and shows it at once.
        /// </summary>
        private void serverArgsHelp_Click(object sender, EventArgs e)
        {
            CHMHelp help = new CHMHelp(this, "serveroptions.html");
            help.ShowHelp();
        }

        private void sessionTypeHelpButton_Click(object sender, EventArgs e)
        {
            CHMHelp help = new CHMHelp(this, "localremote.html");
            help.ShowHelp();
        }

        private void portHelpButton_Click(object sender, EventArgs e)
        {
            CHMHelp help = new CHMHelp(this, "serverport.html");
            help.ShowHelp();
        }

        private void serverHostHelpButton_Click(object sender, EventArgs e)
        {
            CHMHelp help = new CHMHelp(this, "connection3.html");
            help.ShowHelp();
        }

        /// <summary>
        /// Holds the same required-field rules as ConnectButton_Click, without the port check.
        /// </summary>
        private bool ValidateArguments()
        {
            // Reads the session type from connectionData, so SetConnectionDataFromUI must have run
            // first, as it does in m_nextButton_Click.
            if (ConnectionManager.Instance.connectionData.sessionType == ConnectionData.SessionType.local)
            {
                if (m_appName.Text.Length == 0)
                {
                    MainForm.Instance.ReportError("\"Application to debug:\" name is not specified", "StartLocal.html");
                    return false;
                }
            }
            else  // remote session
            {
                if (m_serverHostName.Text.Length == 0)
                {
                    MainForm.Instance.ReportError("\"Server Host:\" is not specified", "connection3.html");
                    return false;
                }
            }

            return true;
        }

        private void m_nextButton_Click(object sender, EventArgs e)
        {
            // The button sets no DialogResult: the form closes only with the result set below
            // (under Mono a result once set closes a modal form even when reset to None).
            SetConnectionDataFromUI();
            if (!ValidateArguments())
            {
                // None keeps the form open so the missing field can be filled in.
                this.DialogResult = DialogResult.None;
            }
            else
            {
                // Shown modally, so this method waits here until the settings window closes.
                GlobalSettingsWindow globalSettingsWindow = new GlobalSettingsWindow(false, true);
                DialogResult result = globalSettingsWindow.ShowDialog();
                // ConnectButton_Click closes the form with OK. The line below then sets the result
                // from the settings window, so cancelling there closes this dialog with that
                // result.
                if (result == DialogResult.OK)
                    ConnectButton_Click(sender, e);
                this.DialogResult = result;
            }
        }

        /// <summary>
        /// Releases the designer container when disposing, then lets the base class dispose the
        /// form and its child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Builds the layout. groupBox2 holds the session radios, the port box and both session
        /// groups, and the local group nests the application and server-argument groups. The
        /// Connect button is created hidden, so Next and Cancel are the visible exits. MinimumSize
        /// and MaximumSize share a height of 490, so only the width can change, between 420 and
        /// 2000. Load, ResizeEnd and HelpButtonClicked are wired at the end. Neither session radio
        /// starts checked, while 32-bit does.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_connectButton = new System.Windows.Forms.Button();
            this.m_cancelButton = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.sessionTypeHelpButton = new System.Windows.Forms.Button();
            this.m_localSessionRadio = new System.Windows.Forms.RadioButton();
            this.m_remoteSessionRadio = new System.Windows.Forms.RadioButton();
            this.portHelpButton = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.m_portNumber = new System.Windows.Forms.TextBox();
            this.m_localSessionGroupBox = new System.Windows.Forms.GroupBox();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.serverArgsHelpButton = new System.Windows.Forms.Button();
            this.m_serverArgs = new System.Windows.Forms.TextBox();
            this.m_serverArgsLabel = new System.Windows.Forms.Label();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.m_platform64Button = new System.Windows.Forms.RadioButton();
            this.m_platform32Button = new System.Windows.Forms.RadioButton();
            this.appBrowseButton = new System.Windows.Forms.Button();
            this.m_appName = new System.Windows.Forms.TextBox();
            this.m_appLabel = new System.Windows.Forms.Label();
            this.m_workingDirLabel = new System.Windows.Forms.Label();
            this.m_argLabel = new System.Windows.Forms.Label();
            this.m_appWorkingDirectory = new System.Windows.Forms.TextBox();
            this.m_appArgs = new System.Windows.Forms.TextBox();
            this.m_remoteSessionGroupBox = new System.Windows.Forms.GroupBox();
            this.serverHostHelpButton = new System.Windows.Forms.Button();
            this.m_serverHostName = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.m_nextButton = new System.Windows.Forms.Button();
            this.groupBox2.SuspendLayout();
            this.m_localSessionGroupBox.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.m_remoteSessionGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_connectButton
            // 
            this.m_connectButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.m_connectButton.Location = new Point(403, 419);
            this.m_connectButton.Name = "m_connectButton";
            this.m_connectButton.Size = new Size(75, 23);
            this.m_connectButton.TabIndex = 17;
            this.m_connectButton.Text = "&Connect";
            this.m_connectButton.UseVisualStyleBackColor = true;
            this.m_connectButton.Visible = false;
            this.m_connectButton.Click += new System.EventHandler(this.ConnectButton_Click);
            // 
            // m_cancelButton
            // 
            this.m_cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.m_cancelButton.DialogResult = DialogResult.Cancel;
            this.m_cancelButton.Location = new Point(554, 419);
            this.m_cancelButton.Name = "m_cancelButton";
            this.m_cancelButton.Size = new Size(75, 23);
            this.m_cancelButton.TabIndex = 18;
            this.m_cancelButton.Text = "Cancel";
            this.m_cancelButton.UseVisualStyleBackColor = true;
            this.m_cancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.groupBox2.Controls.Add(this.sessionTypeHelpButton);
            this.groupBox2.Controls.Add(this.m_localSessionRadio);
            this.groupBox2.Controls.Add(this.m_remoteSessionRadio);
            this.groupBox2.Controls.Add(this.portHelpButton);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.m_portNumber);
            this.groupBox2.Controls.Add(this.m_localSessionGroupBox);
            this.groupBox2.Controls.Add(this.m_remoteSessionGroupBox);
            this.groupBox2.Location = new Point(13, 13);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new Size(616, 397);
            this.groupBox2.TabIndex = 24;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Session Type";
            // 
            // sessionTypeHelpButton
            // 
            this.sessionTypeHelpButton.Location = new Point(135, 29);
            this.sessionTypeHelpButton.Name = "sessionTypeHelpButton";
            this.sessionTypeHelpButton.Size = new Size(24, 21);
            this.sessionTypeHelpButton.TabIndex = 33;
            this.sessionTypeHelpButton.Text = "?";
            this.sessionTypeHelpButton.UseVisualStyleBackColor = true;
            this.sessionTypeHelpButton.Click += new System.EventHandler(this.sessionTypeHelpButton_Click);
            // 
            // m_localSessionRadio
            // 
            this.m_localSessionRadio.AutoSize = true;
            this.m_localSessionRadio.Location = new Point(14, 31);
            this.m_localSessionRadio.Name = "m_localSessionRadio";
            this.m_localSessionRadio.Size = new Size(51, 17);
            this.m_localSessionRadio.TabIndex = 31;
            this.m_localSessionRadio.TabStop = true;
            this.m_localSessionRadio.Text = "Local";
            this.m_localSessionRadio.UseVisualStyleBackColor = true;
            this.m_localSessionRadio.CheckedChanged += new System.EventHandler(this.m_localSessionRadio_CheckedChanged);
            // 
            // m_remoteSessionRadio
            // 
            this.m_remoteSessionRadio.AutoSize = true;
            this.m_remoteSessionRadio.Location = new Point(71, 31);
            this.m_remoteSessionRadio.Name = "m_remoteSessionRadio";
            this.m_remoteSessionRadio.Size = new Size(62, 17);
            this.m_remoteSessionRadio.TabIndex = 32;
            this.m_remoteSessionRadio.TabStop = true;
            this.m_remoteSessionRadio.Text = "Remote";
            this.m_remoteSessionRadio.UseVisualStyleBackColor = true;
            this.m_remoteSessionRadio.CheckedChanged += new System.EventHandler(this.m_remoteSessionRadio_CheckedChanged);
            // 
            // portHelpButton
            // 
            this.portHelpButton.Location = new Point(286, 30);
            this.portHelpButton.Name = "portHelpButton";
            this.portHelpButton.Size = new Size(23, 21);
            this.portHelpButton.TabIndex = 30;
            this.portHelpButton.Text = "?";
            this.portHelpButton.UseVisualStyleBackColor = true;
            this.portHelpButton.Click += new System.EventHandler(this.portHelpButton_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(198, 34);
            this.label3.Name = "label3";
            this.label3.Size = new Size(29, 13);
            this.label3.TabIndex = 28;
            this.label3.Text = "&Port:";
            // 
            // m_portNumber
            // 
            this.m_portNumber.Location = new Point(230, 31);
            this.m_portNumber.Name = "m_portNumber";
            this.m_portNumber.Size = new Size(50, 20);
            this.m_portNumber.TabIndex = 29;
            // 
            // m_localSessionGroupBox
            // 
            this.m_localSessionGroupBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.m_localSessionGroupBox.Controls.Add(this.groupBox4);
            this.m_localSessionGroupBox.Controls.Add(this.groupBox3);
            this.m_localSessionGroupBox.Location = new Point(6, 143);
            this.m_localSessionGroupBox.Name = "m_localSessionGroupBox";
            this.m_localSessionGroupBox.Size = new Size(604, 241);
            this.m_localSessionGroupBox.TabIndex = 24;
            this.m_localSessionGroupBox.TabStop = false;
            this.m_localSessionGroupBox.Text = "Local Session Settings";
            // 
            // groupBox4
            // 
            this.groupBox4.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.groupBox4.Controls.Add(this.serverArgsHelpButton);
            this.groupBox4.Controls.Add(this.m_serverArgs);
            this.groupBox4.Controls.Add(this.m_serverArgsLabel);
            this.groupBox4.Location = new Point(12, 174);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new Size(586, 54);
            this.groupBox4.TabIndex = 18;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Local Server Settings";
            // 
            // serverArgsHelpButton
            // 
            this.serverArgsHelpButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.serverArgsHelpButton.Location = new Point(553, 18);
            this.serverArgsHelpButton.Name = "serverArgsHelpButton";
            this.serverArgsHelpButton.Size = new Size(25, 21);
            this.serverArgsHelpButton.TabIndex = 10;
            this.serverArgsHelpButton.Text = "?";
            this.serverArgsHelpButton.UseVisualStyleBackColor = true;
            this.serverArgsHelpButton.Click += new System.EventHandler(this.serverArgsHelp_Click);
            // 
            // m_serverArgs
            // 
            this.m_serverArgs.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.m_serverArgs.Location = new Point(132, 19);
            this.m_serverArgs.Name = "m_serverArgs";
            this.m_serverArgs.Size = new Size(413, 20);
            this.m_serverArgs.TabIndex = 9;
            // 
            // m_serverArgsLabel
            // 
            this.m_serverArgsLabel.AutoSize = true;
            this.m_serverArgsLabel.Location = new Point(9, 23);
            this.m_serverArgsLabel.Name = "m_serverArgsLabel";
            this.m_serverArgsLabel.Size = new Size(94, 13);
            this.m_serverArgsLabel.TabIndex = 8;
            this.m_serverArgsLabel.Text = "Server Arguments:";
            // 
            // groupBox3
            // 
            this.groupBox3.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.groupBox3.Controls.Add(this.label1);
            this.groupBox3.Controls.Add(this.m_platform64Button);
            this.groupBox3.Controls.Add(this.m_platform32Button);
            this.groupBox3.Controls.Add(this.appBrowseButton);
            this.groupBox3.Controls.Add(this.m_appName);
            this.groupBox3.Controls.Add(this.m_appLabel);
            this.groupBox3.Controls.Add(this.m_workingDirLabel);
            this.groupBox3.Controls.Add(this.m_argLabel);
            this.groupBox3.Controls.Add(this.m_appWorkingDirectory);
            this.groupBox3.Controls.Add(this.m_appArgs);
            this.groupBox3.Location = new Point(12, 24);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new Size(586, 140);
            this.groupBox3.TabIndex = 17;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Application Settings";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(11, 115);
            this.label1.Name = "label1";
            this.label1.Size = new Size(44, 13);
            this.label1.TabIndex = 24;
            this.label1.Text = "Bitness:";
            // 
            // m_platform64Button
            // 
            this.m_platform64Button.AutoSize = true;
            this.m_platform64Button.Location = new Point(195, 113);
            this.m_platform64Button.Name = "m_platform64Button";
            this.m_platform64Button.Size = new Size(51, 17);
            this.m_platform64Button.TabIndex = 26;
            this.m_platform64Button.Text = "&64-bit";
            this.m_platform64Button.UseVisualStyleBackColor = true;
            // 
            // m_platform32Button
            // 
            this.m_platform32Button.AutoSize = true;
            this.m_platform32Button.Checked = true;
            this.m_platform32Button.Location = new Point(133, 113);
            this.m_platform32Button.Name = "m_platform32Button";
            this.m_platform32Button.Size = new Size(51, 17);
            this.m_platform32Button.TabIndex = 25;
            this.m_platform32Button.TabStop = true;
            this.m_platform32Button.Text = "&32-bit";
            this.m_platform32Button.UseVisualStyleBackColor = true;
            // 
            // appBrowseButton
            // 
            this.appBrowseButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.appBrowseButton.Location = new Point(549, 26);
            this.appBrowseButton.Name = "appBrowseButton";
            this.appBrowseButton.Size = new Size(26, 20);
            this.appBrowseButton.TabIndex = 19;
            this.appBrowseButton.Text = "...";
            this.appBrowseButton.UseVisualStyleBackColor = true;
            this.appBrowseButton.Click += new System.EventHandler(this.AppBrowseButton_Click);
            // 
            // m_appName
            // 
            this.m_appName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.m_appName.Location = new Point(132, 26);
            this.m_appName.Name = "m_appName";
            this.m_appName.Size = new Size(411, 20);
            this.m_appName.TabIndex = 18;
            // 
            // m_appLabel
            // 
            this.m_appLabel.AutoSize = true;
            this.m_appLabel.Location = new Point(11, 28);
            this.m_appLabel.Name = "m_appLabel";
            this.m_appLabel.Size = new Size(107, 13);
            this.m_appLabel.TabIndex = 17;
            this.m_appLabel.Text = "&Application to debug:";
            // 
            // m_workingDirLabel
            // 
            this.m_workingDirLabel.AutoSize = true;
            this.m_workingDirLabel.Location = new Point(11, 83);
            this.m_workingDirLabel.Name = "m_workingDirLabel";
            this.m_workingDirLabel.Size = new Size(95, 13);
            this.m_workingDirLabel.TabIndex = 22;
            this.m_workingDirLabel.Text = "&Working Directory:";
            // 
            // m_argLabel
            // 
            this.m_argLabel.AutoSize = true;
            this.m_argLabel.Location = new Point(11, 56);
            this.m_argLabel.Name = "m_argLabel";
            this.m_argLabel.Size = new Size(115, 13);
            this.m_argLabel.TabIndex = 20;
            this.m_argLabel.Text = "Application Arg&uments:";
            // 
            // m_appWorkingDirectory
            // 
            this.m_appWorkingDirectory.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.m_appWorkingDirectory.Location = new Point(132, 81);
            this.m_appWorkingDirectory.Name = "m_appWorkingDirectory";
            this.m_appWorkingDirectory.Size = new Size(411, 20);
            this.m_appWorkingDirectory.TabIndex = 23;
            // 
            // m_appArgs
            // 
            this.m_appArgs.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.m_appArgs.Location = new Point(132, 53);
            this.m_appArgs.Name = "m_appArgs";
            this.m_appArgs.Size = new Size(411, 20);
            this.m_appArgs.TabIndex = 21;
            // 
            // m_remoteSessionGroupBox
            // 
            this.m_remoteSessionGroupBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.m_remoteSessionGroupBox.Controls.Add(this.serverHostHelpButton);
            this.m_remoteSessionGroupBox.Controls.Add(this.m_serverHostName);
            this.m_remoteSessionGroupBox.Controls.Add(this.label5);
            this.m_remoteSessionGroupBox.Location = new Point(6, 66);
            this.m_remoteSessionGroupBox.Name = "m_remoteSessionGroupBox";
            this.m_remoteSessionGroupBox.Size = new Size(604, 54);
            this.m_remoteSessionGroupBox.TabIndex = 20;
            this.m_remoteSessionGroupBox.TabStop = false;
            this.m_remoteSessionGroupBox.Text = "Remote Session Settings";
            // 
            // serverHostHelpButton
            // 
            this.serverHostHelpButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.serverHostHelpButton.Location = new Point(573, 19);
            this.serverHostHelpButton.Name = "serverHostHelpButton";
            this.serverHostHelpButton.Size = new Size(25, 21);
            this.serverHostHelpButton.TabIndex = 11;
            this.serverHostHelpButton.Text = "?";
            this.serverHostHelpButton.UseVisualStyleBackColor = true;
            this.serverHostHelpButton.Click += new System.EventHandler(this.serverHostHelpButton_Click);
            // 
            // m_serverHostName
            // 
            this.m_serverHostName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.m_serverHostName.Location = new Point(83, 20);
            this.m_serverHostName.Name = "m_serverHostName";
            this.m_serverHostName.Size = new Size(484, 20);
            this.m_serverHostName.TabIndex = 2;
            this.m_serverHostName.TextChanged += new System.EventHandler(this.m_serverHostName_TextChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new Point(11, 24);
            this.label5.Name = "label5";
            this.label5.Size = new Size(66, 13);
            this.label5.TabIndex = 1;
            this.label5.Text = "&Server Host:";
            // 
            // m_nextButton
            // 
            this.m_nextButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.m_nextButton.Location = new Point(484, 419);
            this.m_nextButton.Name = "m_nextButton";
            this.m_nextButton.Size = new Size(64, 23);
            this.m_nextButton.TabIndex = 25;
            this.m_nextButton.Text = "Next";
            this.m_nextButton.UseVisualStyleBackColor = true;
            this.m_nextButton.Click += new System.EventHandler(this.m_nextButton_Click);
            // 
            // ConnectionDialog
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.m_cancelButton;
            this.ClientSize = new Size(640, 451);
            this.Controls.Add(this.m_nextButton);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.m_cancelButton);
            this.Controls.Add(this.m_connectButton);
            this.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MaximumSize = new Size(2000, 490);
            this.MinimizeBox = false;
            this.MinimumSize = new Size(420, 490);
            this.Name = "ConnectionDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.TabText = "Server Connection";
            this.Text = "Project Settings";
            this.ToolTipText = "This dialog allows you to specify the GPU PerfStudio Server settings and the settings for the application you want to debug";
            this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.ConnectionDialog_HelpButtonClicked);
            this.Load += new System.EventHandler(this.ConnectionDialog_Load);
            this.ResizeEnd += new System.EventHandler(this.ConnectionDialog_ResizeEnd);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.m_localSessionGroupBox.ResumeLayout(false);
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.m_remoteSessionGroupBox.ResumeLayout(false);
            this.m_remoteSessionGroupBox.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
