/*
 * A window with a grid bound to ProfileTable; its owner defines the columns, adds rows and handles
 * the forwarded events. AddRow, SetRowFocus and SetNewButtonFocus move to the UI thread with
 * Invoke when called from another thread, so the caller waits until the work is done. The button
 * click, cell click and sort are passed on as events, and the cell click and sort events give the
 * grid as sender. Each time the form becomes visible, the shown handler is queued, which raises
 * DataViewTableOnShownEvent and can click New Profile.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;

namespace Client
{
    /// <summary>
    /// Lists the named profiles of one draw call or PerfMarker, one row per profile in ProfileTable,
    /// whose columns the owner adds. The owner handles the "New Profile" button and the clicks on
    /// rows; rows may be added from the profiling worker thread.
    /// </summary>
    public class ProfileDeltaSingleForm : Form
    {
        public event EventHandler NewProfileButtonClickEvent;
        public event DataGridViewCellEventHandler CellClickEvent;
        public event EventHandler DataViewTableSortedEvent;
        public event EventHandler DataViewTableOnShownEvent;

        /// <summary>
        /// Bound once in the constructor, so the owner must add its columns to this same instance;
        /// ProfileTable therefore has only a getter.
        /// </summary>
        private DataTable profileTable = new DataTable();

        public ProfileDeltaSingleForm()
        {
            InitializeComponent();
            profileDataGridView.DataSource = profileTable;
        }

        public DataTable ProfileTable
        {
            get { return profileTable; }
        }

        /// <summary>
        /// Clicks "New Profile" once the form is shown, so a new profile is asked for at once.
        /// </summary>
        public bool AutoClickNewProfileButtonOnStartup { get; set; }

        public void AddRow(object[] values)
        {
            if (InvokeRequired)
            {
                // Invoke runs this same method again on the UI thread, where InvokeRequired is
                // false; the values fill the table's columns in order.
                Invoke(new Action<object[]>(AddRow), new object[] { values });
                return;
            }
            profileTable.Rows.Add(values);
        }

        public void SetRowFocus(int row)
        {
            if (InvokeRequired)
            {
                Invoke(new Action<int>(SetRowFocus), new object[] { row });
                return;
            }

            // The caller may pass the row count when no row matched; nothing is selected then.
            if (row >= 0 && row < profileDataGridView.Rows.Count)
            {
                // With MultiSelect off, clearing first leaves exactly one row selected; setting
                // CurrentCell also scrolls that row into view.
                profileDataGridView.ClearSelection();
                profileDataGridView.Rows[row].Selected = true;
                profileDataGridView.CurrentCell = profileDataGridView.Rows[row].Cells[0];
            }
        }

        public void SetNewButtonFocus()
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(SetNewButtonFocus));
                return;
            }
            newProfileButton.Focus();
        }

        private void NewProfileButton_Click(object sender, EventArgs e)
        {
            // With no subscriber, the click does nothing.
            if (NewProfileButtonClickEvent != null)
            {
                NewProfileButtonClickEvent(this, e);
            }
        }

        private void ProfileDataGridView_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (CellClickEvent != null)
            {
                CellClickEvent(profileDataGridView, e);
            }
        }

        private void ProfileDataGridView_Sorted(object sender, EventArgs e)
        {
            if (DataViewTableSortedEvent != null)
            {
                DataViewTableSortedEvent(profileDataGridView, e);
            }
        }

        /// <summary>
        /// The form is shown again for every profile, while Shown comes only the first time.
        /// </summary>
        private void ProfileDeltaSingleForm_VisibleChanged(object sender, EventArgs e)
        {
            // Hiding the form also raises VisibleChanged, so only becoming visible counts.
            if (Visible)
            {
                // BeginInvoke runs the handler after the visibility change finishes, so the grid
                // is on screen when the event and any auto click happen.
                BeginInvoke(new EventHandler(ProfileDeltaSingleForm_Shown), sender, e);
            }
        }

        private void ProfileDeltaSingleForm_Shown(object sender, EventArgs e)
        {
            if (DataViewTableOnShownEvent != null)
            {
                DataViewTableOnShownEvent(profileDataGridView, e);
            }

            if (AutoClickNewProfileButtonOnStartup)
            {
                // PerformClick goes through NewProfileButton_Click, so NewProfileButtonClickEvent
                // subscribers handle it as a real click.
                newProfileButton.PerformClick();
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
        /// <summary>
        /// The grid is read-only with single full-row selection, which SetRowFocus relies on;
        /// StartPosition Manual leaves placement to the owner.
        /// </summary>
        private void InitializeComponent()
        {
            this.profileDataGridView = new System.Windows.Forms.DataGridView();
            this.newProfileButton = new System.Windows.Forms.Button();
            this.closeButton = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.profileDataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // profileDataGridView
            // 
            this.profileDataGridView.AllowUserToAddRows = false;
            this.profileDataGridView.AllowUserToDeleteRows = false;
            this.profileDataGridView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.profileDataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.profileDataGridView.Location = new System.Drawing.Point(8, 8);
            this.profileDataGridView.MultiSelect = false;
            this.profileDataGridView.Name = "profileDataGridView";
            this.profileDataGridView.ReadOnly = true;
            this.profileDataGridView.RowHeadersVisible = false;
            this.profileDataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.profileDataGridView.Size = new System.Drawing.Size(464, 160);
            this.profileDataGridView.TabIndex = 0;
            this.profileDataGridView.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.ProfileDataGridView_CellClick);
            this.profileDataGridView.Sorted += new System.EventHandler(this.ProfileDataGridView_Sorted);
            // 
            // newProfileButton
            // 
            this.newProfileButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.newProfileButton.Location = new System.Drawing.Point(8, 176);
            this.newProfileButton.Name = "newProfileButton";
            this.newProfileButton.Size = new System.Drawing.Size(100, 23);
            this.newProfileButton.TabIndex = 1;
            this.newProfileButton.Text = "New Profile...";
            this.newProfileButton.UseVisualStyleBackColor = true;
            this.newProfileButton.Click += new System.EventHandler(this.NewProfileButton_Click);
            // 
            // closeButton
            // 
            this.closeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.closeButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.closeButton.Location = new System.Drawing.Point(397, 176);
            this.closeButton.Name = "closeButton";
            this.closeButton.Size = new System.Drawing.Size(75, 23);
            this.closeButton.TabIndex = 2;
            this.closeButton.Text = "Close";
            this.closeButton.UseVisualStyleBackColor = true;
            // 
            // ProfileDeltaSingleForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.closeButton;
            this.ClientSize = new System.Drawing.Size(480, 207);
            this.Controls.Add(this.profileDataGridView);
            this.Controls.Add(this.newProfileButton);
            this.Controls.Add(this.closeButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProfileDeltaSingleForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Previous Profiles";
            this.VisibleChanged += new System.EventHandler(this.ProfileDeltaSingleForm_VisibleChanged);
            ((System.ComponentModel.ISupportInitialize)(this.profileDataGridView)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

        #region Control declarations
        private IContainer components = null;
        private DataGridView profileDataGridView;
        private Button newProfileButton;
        private Button closeButton;
        #endregion
    }
}
