/*
 * Runs whole-frame profiles and shows them as a grid, keeping every profile in one ProfileDataSet.
 * Profile calls FrameProfiler with that set and names the new profile; RefreshView then rebuilds
 * the profile list, the base label and, through FillGrid, the grid columns and rows. Selecting an
 * entry in the profile box switches the current profile, and Rename renames it. SaveData and
 * LoadData move the whole set to and from a file with BinaryFormatter. A loaded window stops
 * taking new profiles.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;

namespace Client
{
    /// <summary>
    /// Shows the whole-frame profiles taken with the counters chosen in the Frame Profiler panel: one
    /// row per draw call and one column per counter. The first profile is the base; while a later one
    /// is shown, each counter also gets a column with its change from the base. Profiles can be
    /// named, and the whole set saved to and loaded from a .pds file.
    /// </summary>
    public class ProfileWindow : FeatureViewer
    {
        /// <summary>
        /// Holds every profile and which one is current; it is passed by ref to FrameProfiler and
        /// replaced whole by LoadData.
        /// </summary>
        private ProfileDataSet profileDataSet = new ProfileDataSet();
        /// <summary>
        /// Set while the profile list is refilled, so the selection made then does not switch
        /// profiles.
        /// </summary>
        private bool fillingProfileList = false;

        public ProfileWindow()
        {
            InitializeComponent();

            // The runs box is a DropDownList holding fixed entries; selecting the first one ("1")
            // gives ProfileFrame a number to parse.
            clientWindowToolStrip = profileToolStrip;
            SupportedSaveFileFormats.Add("pds");
            m_clientWindowHelp = new CHMHelp(this, "ProfilerRoot.html");
            runsComboBox.SelectedIndex = 0;
        }

        public override bool UpdateView(out string errorMessage)
        {
            // A loaded window only redraws what it holds; any other window takes a new profile on
            // each update.
            errorMessage = string.Empty;

            // A window holding a loaded file keeps its profiles.
            if (CreatedForLoad)
            {
                RefreshView();
                return true;
            }

            return ProfileFrame(out errorMessage);
        }

        public override bool SaveData(string filename, out string errorMessage)
        {
            try
            {
                // FileMode.Create replaces an existing file, and any failure while writing is
                // reported only as false with a message.
                using (FileStream stream = new FileStream(filename, FileMode.Create))
                {
                    // BinaryFormatter writes the whole object graph of the set, so every type it
                    // reaches must be serializable.
                    new BinaryFormatter().Serialize(stream, profileDataSet);
                }
            }
            catch
            {
                errorMessage = "Unable to save the profiles to " + filename;
                return false;
            }

            errorMessage = string.Empty;
            return true;
        }

        public override bool LoadData(string filename, out string errorMessage)
        {
            ProfileDataSet loadedDataSet = null;
            try
            {
                using (FileStream stream = new FileStream(filename, FileMode.Open, FileAccess.Read))
                {
                    // The as cast turns a file holding some other type into null, which is
                    // rejected below like a read failure.
                    loadedDataSet = new BinaryFormatter().Deserialize(stream) as ProfileDataSet;
                }
            }
            catch
            {
                loadedDataSet = null;
            }

            // A set without a current profile cannot be shown, so it is refused, and the window
            // keeps its old profiles because nothing has been replaced yet.
            if (loadedDataSet == null || loadedDataSet.GetCurrentProfileData() == null)
            {
                errorMessage = "Failed to read the profiles in " + filename;
                return false;
            }

            profileDataSet = loadedDataSet;
            // The loaded profiles belong to another session, so this window takes no new ones.
            m_bCreatedForLoad = true;
            profileButton.Enabled = false;
            // Appends the file name to the tab text, for example "Frame Profile (run.pds)".
            TabText = TabText + " (" + Path.GetFileName(filename) + ")";
            RefreshView();

            errorMessage = string.Empty;
            return true;
        }

        /// <summary>
        /// Profiles the whole frame with the counters the server holds; the new profile becomes
        /// current and the first one stays the base.
        /// </summary>
        private bool ProfileFrame(out string errorMessage)
        {
            bool stop = false;
            // The runs box offers only fixed entries, so the text parses; "5" gives 5 runs.
            int numOfRun = int.Parse(runsComboBox.Text, CultureInfo.InvariantCulture);

            if (!FrameProfiler.Instance.Profile(out errorMessage, numOfRun, ref profileDataSet, ref stop, null, true))
            {
                // An empty message from the profiler is replaced, so callers always have text to
                // report.
                if (errorMessage == string.Empty)
                {
                    errorMessage = "Profiling operation failed.";
                }
                return false;
            }

            // The first profile in the set takes the base name.
            if (profileDataSet.IsAtTheFirstProfileNode())
            {
                profileDataSet.SetCurrentProfileName(DrawCallProfileDataList.BaseProfileString);
            }
            else
            {
                // Picks the first free "Profile N", with N starting at the number of names in the
                // set: if three names exist and "Profile 3" is already taken, the new profile gets
                // "Profile 4".
                List<string> names = profileDataSet.GetGlobalProfileNameList();
                int number = names.Count;
                while (names.Contains("Profile " + number))
                {
                    number++;
                }
                profileDataSet.SetCurrentProfileName("Profile " + number);
            }

            RefreshView();
            return true;
        }

        private void RefreshView()
        {
            ProfileData current = profileDataSet.GetCurrentProfileData();

            // Clearing the items and setting SelectedIndex both raise SelectedIndexChanged; the
            // flag keeps those events from calling SetProfileDataIndex and RefreshView again.
            fillingProfileList = true;
            profileComboBox.Items.Clear();
            foreach (string name in profileDataSet.GetGlobalProfileNameList())
            {
                profileComboBox.Items.Add(name);
            }
            // The position in ProfileDataList is used as the box index, so the name list must keep
            // the same order as ProfileDataList.
            profileComboBox.SelectedIndex = profileDataSet.ProfileDataList.IndexOf(current);
            fillingProfileList = false;

            // For example "Base: Base (3 run(s))".
            baseLabel.Text = string.Format("Base: {0} ({1} run(s))", profileDataSet.GetBaseName(), profileDataSet.GetBaseNumOfRun());
            FillGrid();
        }

        /// <summary>
        /// One row per draw call. Column 0 of the profile is the draw call's id, so the counters start
        /// at column 1. The change from the base is shown only when the base has the same draw calls
        /// and counters.
        /// </summary>
        private void FillGrid()
        {
            List<string> headers = profileDataSet.GetCurrentProfilerDataHeaders();
            List<DrawCallInfo> drawCalls = profileDataSet.GetCurrentDrawCallList();
            List<List<ProfileData.ProfileDataStruct>> rows = profileDataSet.GetCurrentProfile();
            // A standard deviation column appears only when the current profile averages more than
            // one run.
            bool showStdDev = profileDataSet.GetCurrentNumOfRun() > 1;
            bool compare = profileDataSet.IsAtTheSecondOrAboveProfileNode()
                && profileDataSet.GetBaseRowCount() == rows.Count
                && profileDataSet.GetBaseColumnCount() == headers.Count;

            profileDataGridView.Rows.Clear();
            profileDataGridView.Columns.Clear();
            // Every counter adds a value column, then a Std Dev column and a base-change column
            // when they apply. For headers [id, A, B] with 3 runs and comparison on, the grid has
            // 3 + 2 × 3 = 9 columns.
            profileDataGridView.Columns.Add("DrawCall", "Draw Call");
            profileDataGridView.Columns.Add("Call", "Call");
            profileDataGridView.Columns.Add("Parameters", "Parameters");
            for (int column = 1; column < headers.Count; column++)
            {
                AddValueColumn(headers[column], "0.###");
                if (showStdDev)
                {
                    AddValueColumn(headers[column] + " Std Dev", "0.###");
                }
                if (compare)
                {
                    AddValueColumn(headers[column] + " vs " + profileDataSet.GetBaseName(), "+0.###;-0.###;0");
                }
            }

            // Rows index the draw-call list and the profile together, so both must hold one entry
            // per draw call.
            for (int row = 0; row < rows.Count; row++)
            {
                List<object> cells = new List<object>();
                cells.Add(drawCalls[row].Index);
                cells.Add(drawCalls[row].Call);
                cells.Add(drawCalls[row].Parameters);
                for (int column = 1; column < headers.Count; column++)
                {
                    // Cells are added in the same order as their columns, so the two loops must
                    // stay in step.
                    cells.Add(CellValue(profileDataSet.GetCurrentValue(row, column)));
                    if (showStdDev)
                    {
                        cells.Add(CellValue(profileDataSet.GetCurrentStdDev(row, column)));
                    }
                    if (compare)
                    {
                        // A NaN on either side gives NaN, so the change cell is left blank as
                        // well.
                        cells.Add(CellValue(profileDataSet.GetCurrentValue(row, column) - profileDataSet.GetBaseValue(row, column)));
                    }
                }
                profileDataGridView.Rows.Add(cells.ToArray());
            }
        }

        private void AddValueColumn(string header, string format)
        {
            DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
            column.HeaderText = header;
            // Typing the column as double lets the cell style's Format apply, so "0.###" shows
            // 1.23456 as 1.235, and "+0.###;-0.###;0" shows it as +1.235 and zero as "0".
            column.ValueType = typeof(double);
            column.DefaultCellStyle.Format = format;
            column.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            profileDataGridView.Columns.Add(column);
        }

        /// <summary>
        /// A value the server did not give (NaN) is left blank.
        /// </summary>
        private static object CellValue(double value)
        {
            if (double.IsNaN(value))
            {
                // A null cell value is shown blank.
                return null;
            }
            return value;
        }

        private void ProfileButton_Click(object sender, EventArgs e)
        {
            string errorMessage;
            if (!ProfileFrame(out errorMessage))
            {
                MainForm.Instance.ReportError(errorMessage, string.Empty);
            }
        }

        private void ProfileComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The view is rebuilt only when the set accepts the new index.
            if (!fillingProfileList && profileDataSet.SetProfileDataIndex(profileComboBox.SelectedIndex))
            {
                RefreshView();
            }
        }

        /// <summary>
        /// Names the shown profile with the text typed in the profile box; names must be unique.
        /// </summary>
        private void RenameButton_Click(object sender, EventArgs e)
        {
            string newName = profileComboBox.Text.Trim();
            // An unchanged name returns quietly here, before the duplicate check would report it
            // as existing.
            if (newName == profileDataSet.GetCurrentProfileName())
            {
                return;
            }

            // Trim has already reduced a name of spaces to "", so such a name is refused.
            if (newName.Length == 0)
            {
                MainForm.Instance.ReportError("Please enter a profile name.", string.Empty);
                return;
            }

            // Contains compares case-sensitively, so "profile 2" is allowed next to "Profile 2".
            if (profileDataSet.GetGlobalProfileNameList().Contains(newName))
            {
                MainForm.Instance.ReportError(string.Format("\"{0}\" already exists.", newName), string.Empty);
                return;
            }

            profileDataSet.SetCurrentProfileName(newName);
            RefreshView();
        }

        private void ProfileComboBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the editable profile box renames, the same as pressing Rename.
            if (e.KeyCode == Keys.Enter)
            {
                RenameButton_Click(sender, e);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer generated code
        private void InitializeComponent()
        {
            this.profileToolStrip = new System.Windows.Forms.ToolStrip();
            this.profileButton = new System.Windows.Forms.ToolStripButton();
            this.runsLabel = new System.Windows.Forms.ToolStripLabel();
            this.runsComboBox = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.profileLabel = new System.Windows.Forms.ToolStripLabel();
            this.profileComboBox = new System.Windows.Forms.ToolStripComboBox();
            this.renameButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.baseLabel = new System.Windows.Forms.ToolStripLabel();
            this.profileDataGridView = new System.Windows.Forms.DataGridView();
            this.profileToolStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.profileDataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // profileToolStrip
            // 
            this.profileToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.profileToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.profileButton,
            this.runsLabel,
            this.runsComboBox,
            this.toolStripSeparator1,
            this.profileLabel,
            this.profileComboBox,
            this.renameButton,
            this.toolStripSeparator2,
            this.baseLabel});
            this.profileToolStrip.Location = new System.Drawing.Point(0, 0);
            this.profileToolStrip.Name = "profileToolStrip";
            this.profileToolStrip.Size = new System.Drawing.Size(900, 25);
            this.profileToolStrip.TabIndex = 0;
            // 
            // profileButton
            // 
            this.profileButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.profileButton.Name = "profileButton";
            this.profileButton.Text = "Profile";
            this.profileButton.ToolTipText = "Profile the frame again and compare it with the base profile";
            this.profileButton.Click += new System.EventHandler(this.ProfileButton_Click);
            // 
            // runsLabel
            // 
            this.runsLabel.Name = "runsLabel";
            this.runsLabel.Text = "Runs:";
            // 
            // runsComboBox
            // 
            this.runsComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.runsComboBox.Items.AddRange(new object[] {
            "1",
            "2",
            "3",
            "5",
            "10"});
            this.runsComboBox.Name = "runsComboBox";
            this.runsComboBox.Size = new System.Drawing.Size(50, 25);
            this.runsComboBox.ToolTipText = "Number of runs averaged into one profile";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            // 
            // profileLabel
            // 
            this.profileLabel.Name = "profileLabel";
            this.profileLabel.Text = "Show:";
            // 
            // profileComboBox
            // 
            this.profileComboBox.Name = "profileComboBox";
            this.profileComboBox.Size = new System.Drawing.Size(150, 25);
            this.profileComboBox.ToolTipText = "The profile shown: pick another, or type a new name for it and press Rename";
            this.profileComboBox.SelectedIndexChanged += new System.EventHandler(this.ProfileComboBox_SelectedIndexChanged);
            this.profileComboBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ProfileComboBox_KeyDown);
            // 
            // renameButton
            // 
            this.renameButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.renameButton.Name = "renameButton";
            this.renameButton.Text = "Rename";
            this.renameButton.Click += new System.EventHandler(this.RenameButton_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            // 
            // baseLabel
            // 
            this.baseLabel.Name = "baseLabel";
            this.baseLabel.Text = "Base:";
            // 
            // profileDataGridView
            // 
            this.profileDataGridView.AllowUserToAddRows = false;
            this.profileDataGridView.AllowUserToDeleteRows = false;
            this.profileDataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.profileDataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.profileDataGridView.Location = new System.Drawing.Point(0, 25);
            this.profileDataGridView.Name = "profileDataGridView";
            this.profileDataGridView.ReadOnly = true;
            this.profileDataGridView.RowHeadersVisible = false;
            this.profileDataGridView.Size = new System.Drawing.Size(900, 475);
            this.profileDataGridView.TabIndex = 1;
            // 
            // ProfileWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(900, 500);
            this.Controls.Add(this.profileDataGridView);
            this.Controls.Add(this.profileToolStrip);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "ProfileWindow";
            this.TabText = "Frame Profile";
            this.Text = "Frame Profile";
            this.profileToolStrip.ResumeLayout(false);
            this.profileToolStrip.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.profileDataGridView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        #region Control declarations
        private IContainer components = null;
        private ToolStrip profileToolStrip;
        private ToolStripButton profileButton;
        private ToolStripLabel runsLabel;
        private ToolStripComboBox runsComboBox;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripLabel profileLabel;
        private ToolStripComboBox profileComboBox;
        private ToolStripButton renameButton;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripLabel baseLabel;
        private DataGridView profileDataGridView;
        #endregion
    }
}
