using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace Client
{
    /// <summary>
    /// The main window: the menu, the main tool strips, the dock panel that holds the windows and
    /// the status bar. It keeps the client's shared state (selected draw call, connection state)
    /// and saves and loads the windows registered for file saving.
    /// </summary>
    public class MainForm : Form
    {
        public enum ConnectionStateValue
        {
            Connected,
            Disabled,
            Disconnected
        }

        public delegate void SelectedDrawCallChangedHandler(int selectedDrawCall);

        /// <summary>
        /// Raised whenever SelectedDrawCall is set.
        /// </summary>
        public event SelectedDrawCallChangedHandler SelectedDrawCallChanged;

        private static MainForm instance;
        private int threadHashCode;
        private int selectedDrawCall;
        private bool preventDrawCallChange;
        private ServerLogForm serverLogForm;
        // The types of window that File Open, Save and Export work on, each with its last window
        // (which File Open loads into); Save and Export work on any window of these types.
        private Dictionary<Type, ClientWindow> fileSavingWindows = new Dictionary<Type, ClientWindow>();

        private DockPanel dockPanel;
        private ClientWindowManager clientWindowManager;
        private MenuStrip mainMenu;
        private ToolStripMenuItem fileMenu;
        private ToolStripMenuItem openMenuItem;
        private ToolStripMenuItem saveMenuItem;
        private ToolStripMenuItem exportMenuItem;
        private ToolStripMenuItem exitMenuItem;
        private ToolStripMenuItem windowMenu;
        private ToolStripMenuItem serverLogMenuItem;
        private StatusStrip statusStrip;
        private ToolStripStatusLabel statusLabel;
        private ToolStripStatusLabel connectionLabel;

        public MainForm()
        {
            instance = this;
            threadHashCode = Thread.CurrentThread.GetHashCode();
            InitializeComponent();
            ConnectionState = ConnectionStateValue.Disconnected;
            RestorePlacement();
            TimeControlManager.Instance.TimeControlStateValueChanged += OnTimeControlStateValueChanged;
        }

        public static MainForm Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// The per-user folder of the client's files, below the application data folder.
        /// </summary>
        public static string GetLANLETRAPerfStudioFolderName()
        {
            return "\\LANLETRA\\Client";
        }

        /// <summary>
        /// The per-user folder of the client's files, with no "\" at the end.
        /// </summary>
        public string GetConfigFileLocation()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + GetLANLETRAPerfStudioFolderName();
        }

        /// <summary>
        /// The hash code of the UI thread.
        /// </summary>
        public int GetThreadHashCode()
        {
            return threadHashCode;
        }

        public string StatusBarText
        {
            get { return statusLabel.Text; }
            set
            {
                if (InvokeRequired)
                {
                    BeginInvoke(new MethodInvoker(() => statusLabel.Text = value));
                }
                else
                {
                    statusLabel.Text = value;
                }
            }
        }

        /// <summary>
        /// The draw call that the windows show. It does not change while PreventDrawCallChange is set.
        /// </summary>
        public int SelectedDrawCall
        {
            get { return selectedDrawCall; }
            set
            {
                if (!preventDrawCallChange)
                {
                    selectedDrawCall = value;
                    SelectedDrawCallChanged?.Invoke(value);
                }
            }
        }

        public bool PreventDrawCallChange
        {
            set { preventDrawCallChange = value; }
        }

        public bool ToolStripEnabled
        {
            set
            {
                MainToolStripAndMenuItems.Instance.GetToolStrip().Enabled = value;
                BookmarksToolStrip.Instance.Enabled = value;
            }
        }

        public bool MenuItemsEnabled
        {
            set
            {
                foreach (ToolStripMenuItem item in MainToolStripAndMenuItems.Instance.GetMenuItems())
                {
                    item.Enabled = value;
                }
            }
        }

        /// <summary>
        /// The connection indicator of the status bar.
        /// </summary>
        public ConnectionStateValue ConnectionState
        {
            set
            {
                ProcessInfo processInfo = ConnectionManager.Instance.ProcessInfo;
                switch (value)
                {
                    case ConnectionStateValue.Connected:
                        connectionLabel.Image = Properties.Resources.LCD_green_24;
                        connectionLabel.Text = "Connected: " + processInfo.Name + " (" + processInfo.API + ")";
                        break;
                    case ConnectionStateValue.Disabled:
                        connectionLabel.Image = Properties.Resources.LCD_blue_24;
                        connectionLabel.Text = "Connected, busy: " + processInfo.Name + " (" + processInfo.API + ")";
                        break;
                    default:
                        connectionLabel.Image = Properties.Resources.LCD_red_24;
                        connectionLabel.Text = "Disconnected";
                        break;
                }
            }
        }

        /// <summary>
        /// Shows an error; a help topic is offered when given.
        /// </summary>
        public void ReportError(string message, string helpTopic = "")
        {
            StatusBarText = message;
            PS2MessageBox.ShowError(this, message, helpTopic);
        }

        /// <summary>
        /// Called on the UI thread when a request could not reach the server: the client is
        /// disconnected and the user told why, once.
        /// </summary>
        public void OnServerDied(string message)
        {
            if (ConnectionManager.Instance.Connected)
            {
                ConnectionManager.Instance.Disconnect(true);
                ReportError("The connection to the server was lost.\n" + message);
            }
        }

        /// <summary>
        /// Tells the main window and the windows that the client has connected or disconnected.
        /// </summary>
        public void GPS2OnConnect(bool connected)
        {
            ConnectionState = connected ? ConnectionStateValue.Connected : ConnectionStateValue.Disconnected;
            StatusBarText = string.Empty;
            MainToolStripAndMenuItems.Instance.SetConnected(connected);
            clientWindowManager.GPS2OnConnect(connected);
            if (serverLogForm != null && !serverLogForm.IsDisposed)
            {
                serverLogForm.GPS2OnConnect(connected);
            }
        }

        public void DisablePauseButton()
        {
            MainToolStripAndMenuItems.Instance.DisablePauseButton();
        }

        /// <summary>
        /// Pauses the application; may be called from any thread.
        /// </summary>
        public void SetPause()
        {
            BeginInvoke(new MethodInvoker(() => TimeControlManager.Instance.Pause()));
        }

        public void BringToForeground()
        {
            Activate();
        }

        public FeatureViewer GetFeatureViewer(Type type, bool updateRequired)
        {
            return clientWindowManager.GetFeatureViewer(type, updateRequired);
        }

        /// <summary>
        /// The open Frame Profiler panel, or null.
        /// </summary>
        public ProfileMonitorPublic GetProfileMonitor()
        {
            FeatureViewer viewer;
            clientWindowManager.FindFeatureViewer(typeof(ProfileMonitorPublic), out viewer);
            return viewer as ProfileMonitorPublic;
        }

        public bool OpenProfileWindow()
        {
            return clientWindowManager.OpenProfileWindow();
        }

        public void SetFocus(ClientWindow window)
        {
            window.Activate();
        }

        /// <summary>
        /// Lets File Open, Save and Export work on the window, and on new windows of its type.
        /// </summary>
        public void RegisterWindowForFileSaving(ClientWindow window)
        {
            fileSavingWindows[window.GetType()] = window;
        }

        /// <summary>
        /// Opens the server log, or brings it to the front.
        /// </summary>
        public void OpenServerLog()
        {
            if (serverLogForm == null || serverLogForm.IsDisposed)
            {
                serverLogForm = new ServerLogForm();
                serverLogForm.PrepareWindow();
                string errorMessage;
                serverLogForm.UpdateView(out errorMessage);
                serverLogForm.GPS2OnConnect(ConnectionManager.Instance.Connected);
                serverLogForm.Show(dockPanel, DockState.Document);
            }
            serverLogForm.Activate();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            SavePlacement();
            ConnectionManager.Instance.Disconnect();
            TimeControlManager.Instance.TimeControlStateValueChanged -= OnTimeControlStateValueChanged;
        }

        private void OnTimeControlStateValueChanged(PauseEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(() => OnTimeControlStateValueChanged(e)));
                return;
            }
            MainToolStripAndMenuItems.Instance.OnPause(e);
            clientWindowManager.GPS2OnPause(e);
        }

        /// <summary>
        /// The active document window, if File Save and Export work on it.
        /// </summary>
        private ClientWindow GetFileWindow()
        {
            // The pane's shown tab: under Mono, DockPanel.ActiveDocument is not refreshed when a
            // tab is chosen or a document is added to an open pane.
            DockPane pane = dockPanel.ActiveDocumentPane;
            ClientWindow window = (pane == null ? null : pane.ActiveContent) as ClientWindow;
            return (window != null && fileSavingWindows.ContainsKey(window.GetType())) ? window : null;
        }

        private void FileMenu_DropDownOpening(object sender, EventArgs e)
        {
            bool save = false;
            bool export = false;
            ClientWindow window = GetFileWindow();
            if (window != null)
            {
                window.GetFileMenuEnables(out save, out export);
            }
            saveMenuItem.Enabled = save;
            exportMenuItem.Enabled = export;
            openMenuItem.Enabled = fileSavingWindows.Count > 0;
        }

        private void SaveMenuItem_Click(object sender, EventArgs e)
        {
            SaveWindow(GetFileWindow(), GetFileWindow().SupportedSaveFileFormats);
        }

        private void ExportMenuItem_Click(object sender, EventArgs e)
        {
            SaveWindow(GetFileWindow(), GetFileWindow().SupportedExportFileFormats);
        }

        /// <summary>
        /// Saves the window to a file of one of the formats, or to a folder for the format "".
        /// </summary>
        private void SaveWindow(ClientWindow window, List<string> formats)
        {
            string fileName;
            if (formats.Contains(string.Empty))
            {
                using (FolderBrowserDialog dialog = new FolderBrowserDialog())
                {
                    if (dialog.ShowDialog(this) != DialogResult.OK)
                    {
                        return;
                    }
                    fileName = dialog.SelectedPath;
                }
            }
            else
            {
                using (SaveFileDialog dialog = new SaveFileDialog())
                {
                    dialog.Filter = GetFileFilter(formats);
                    dialog.FileName = window.GetSaveFilename() + "." + formats[0];
                    if (dialog.ShowDialog(this) != DialogResult.OK)
                    {
                        return;
                    }
                    fileName = dialog.FileName;
                }
            }

            string errorMessage;
            if (window.SaveData(fileName, out errorMessage))
            {
                StatusBarText = "Saved " + fileName;
            }
            else
            {
                ReportError(errorMessage);
            }
        }

        private void OpenMenuItem_Click(object sender, EventArgs e)
        {
            List<string> formats = new List<string>();
            foreach (ClientWindow window in fileSavingWindows.Values)
            {
                formats.AddRange(window.SupportedSaveFileFormats.FindAll(format => format != string.Empty && !formats.Contains(format)));
            }

            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = GetFileFilter(formats);
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    LoadFile(dialog.FileName);
                }
            }
        }

        /// <summary>
        /// Loads a file into a window of the type that saves its format: a new window, unless the
        /// type loads into its open window.
        /// </summary>
        public void LoadFile(string fileName)
        {
            string format = Path.GetExtension(fileName).TrimStart('.').ToLowerInvariant();
            ClientWindow window = null;
            foreach (ClientWindow registered in fileSavingWindows.Values)
            {
                if (registered.SupportedSaveFileFormats.Contains(format) || (format == "ltr" && registered is TraceViewerBase))
                {
                    window = registered;
                }
            }
            if (window == null)
            {
                ReportError("No window loads files of the format '" + format + "'.");
                return;
            }

            // A linked trace (.ltr) opens the linked views itself, and returns false with no message.
            bool newWindow = window.IsDisposed || (window.CreateNewInstanceOnLoad() && format != "ltr");
            if (newWindow)
            {
                window = (ClientWindow)Activator.CreateInstance(window.GetType());
                window.PrepareWindow();
            }

            string errorMessage;
            if (!window.LoadData(fileName, out errorMessage))
            {
                if (errorMessage.Length > 0)
                {
                    ReportError(errorMessage);
                }
                if (newWindow)
                {
                    window.Dispose();
                }
                return;
            }

            if (newWindow)
            {
                window.Show(dockPanel, DockState.Document);
            }
            window.Activate();
        }

        /// <summary>
        /// A file dialog filter for the formats, e.g. "txt files (*.txt)|*.txt".
        /// </summary>
        private static string GetFileFilter(List<string> formats)
        {
            List<string> filters = new List<string>();
            foreach (string format in formats)
            {
                filters.Add(format + " files (*." + format + ")|*." + format);
            }
            return string.Join("|", filters);
        }

        /// <summary>
        /// Restores the window's placement from the user's settings.
        /// </summary>
        private void RestorePlacement()
        {
            TypeConverter pointConverter = TypeDescriptor.GetConverter(typeof(Point));
            TypeConverter sizeConverter = TypeDescriptor.GetConverter(typeof(Size));
            StartPosition = FormStartPosition.Manual;
            Location = (Point)pointConverter.ConvertFromInvariantString(Properties.Settings.Default.MainFormLocation);
            Size = (Size)sizeConverter.ConvertFromInvariantString(Properties.Settings.Default.MainFormSize);
            if (bool.Parse(Properties.Settings.Default.MainFormMaximized))
            {
                WindowState = FormWindowState.Maximized;
            }
        }

        private void SavePlacement()
        {
            Rectangle bounds = WindowState == FormWindowState.Normal ? Bounds : RestoreBounds;
            Properties.Settings.Default.MainFormLocation = TypeDescriptor.GetConverter(typeof(Point)).ConvertToInvariantString(bounds.Location);
            Properties.Settings.Default.MainFormSize = TypeDescriptor.GetConverter(typeof(Size)).ConvertToInvariantString(bounds.Size);
            Properties.Settings.Default.MainFormMaximized = (WindowState == FormWindowState.Maximized).ToString();
            Properties.Settings.Default.Save();
        }

        private void InitializeComponent()
        {
            dockPanel = new DockPanel();
            mainMenu = new MenuStrip();
            fileMenu = new ToolStripMenuItem("&File");
            openMenuItem = new ToolStripMenuItem("&Open...", Properties.Resources.DocumentImport, OpenMenuItem_Click);
            saveMenuItem = new ToolStripMenuItem("&Save...", Properties.Resources.Floppy, SaveMenuItem_Click);
            exportMenuItem = new ToolStripMenuItem("&Export...", Properties.Resources.DocumentExport, ExportMenuItem_Click);
            exitMenuItem = new ToolStripMenuItem("E&xit", null, (sender, e) => Close());
            windowMenu = new ToolStripMenuItem("&Window");
            serverLogMenuItem = new ToolStripMenuItem("Server &Log", null, (sender, e) => OpenServerLog());
            statusStrip = new StatusStrip();
            statusLabel = new ToolStripStatusLabel();
            connectionLabel = new ToolStripStatusLabel();
            SuspendLayout();
            //
            // dockPanel
            //
            dockPanel.Dock = DockStyle.Fill;
            dockPanel.DocumentStyle = DocumentStyle.DockingWindow;
            dockPanel.Theme = new StubLibraries.DockingTheme.StandInTheme();
            //
            // the main tool strips and their menu items
            //
            clientWindowManager = new ClientWindowManager(dockPanel, this);
            List<ToolStrip> toolStrips = clientWindowManager.ToolStrip;
            ToolStripMenuItem[] toolbarMenuItems = clientWindowManager.MenuItems;
            //
            // mainMenu
            //
            fileMenu.DropDownItems.AddRange(new ToolStripItem[] { openMenuItem, saveMenuItem, exportMenuItem, new ToolStripSeparator(), exitMenuItem });
            fileMenu.DropDownOpening += FileMenu_DropDownOpening;
            windowMenu.DropDownItems.Add(serverLogMenuItem);
            mainMenu.Items.Add(fileMenu);
            mainMenu.Items.AddRange(toolbarMenuItems);
            mainMenu.Items.Add(windowMenu);
            //
            // statusStrip
            //
            statusLabel.Spring = true;
            statusLabel.TextAlign = ContentAlignment.MiddleLeft;
            statusStrip.Items.AddRange(new ToolStripItem[] { statusLabel, connectionLabel });
            //
            // MainForm: the controls added last dock at the edges first.
            //
            Controls.Add(dockPanel);
            Controls.Add(statusStrip);
            Controls.Add(BookmarksToolStrip.Instance);
            for (int i = toolStrips.Count - 1; i >= 0; i--)
            {
                Controls.Add(toolStrips[i]);
            }
            Controls.Add(mainMenu);
            MainMenuStrip = mainMenu;
            Text = "Client";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
