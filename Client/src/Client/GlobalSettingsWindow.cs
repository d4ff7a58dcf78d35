/*
 * Shows global settings in a three-column grid (name, value as invariant-culture text,
 * description) and writes the edits back when OK is pressed. The constructor lists every key of
 * GlobalSettings.Instance in sorted order. It keeps only the keys that have a description, or all
 * keys when showAllSettings is set, and only int, bool, float or string values. OkButton_Click
 * converts each edited text back to the type the setting holds now, stores the values only if
 * every one converts, then calls SerializeSettings and closes with OK.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Client
{
    /// <summary>
    /// Edits the global settings that hold a number, a switch or a text. OK saves them.
    /// </summary>
    public class GlobalSettingsWindow : Form
    {
        /// <summary>
        /// The settings a user sets for a session, with what they do.
        /// </summary>
        private static readonly Dictionary<string, string> descriptions = new Dictionary<string, string>
        {
            { "ServerPath", "The server program that a local session starts." },
            { "LocalServerPort", "The port that a local session's server listens on." },
            { "ConnectionTimeout", "Time in ms to wait for the server when connecting." },
            { "MessageTimeout", "Time in ms to wait for a reply of the server." },
            { "ProfileTimeout", "Time in ms to wait for a profile." },
            { "TimeOverrideMode", "How Pause stops the application: 0 = none (time runs on), 1 = freeze, 2 = slow motion." },
            { "CaptureOnPause", "Capture the frame when pausing (True or False)." },
            { "PauseDelay", "Time in ms to wait after pausing, before the frame is read." },
            { "AutocaptureEnabled", "On Play, let AutocaptureFramesToSkip frames pass, then pause (True or False)." },
            { "AutocaptureFramesToSkip", "The number of frames that Play lets pass when autocapture is on." },
            { "FilterDrawCalls", "The draw call filter sent with a capture." },
            { "CopyMappedBuffersUsingCPU", "Copy mapped buffers on the CPU when capturing (True or False)." },
            { "FlattenCommandLists", "Flatten command lists when capturing (True or False)." }
        };

        private DataGridView settingsGrid;
        private Button okButton;
        private Button cancelButton;

        /// <param name="showAllSettings">Also list the settings that the windows keep for themselves.</param>
        /// <param name="connecting">Shown as a step of connecting: OK connects.</param>
        public GlobalSettingsWindow(bool showAllSettings, bool connecting)
        {
            InitializeComponent();
            // Only the button text changes; the dialog still closes with DialogResult.OK, which
            // the caller reads.
            if (connecting)
            {
                okButton.Text = "&Connect";
            }

            // The keys are copied and sorted in the current culture's string order, so the rows
            // appear alphabetically.
            List<string> keys = new List<string>(GlobalSettings.Instance.Keys);
            keys.Sort();
            foreach (string key in keys)
            {
                object value = null;
                string reason = string.Empty;
                // The value is returned through the ref parameter; the reason text is not used.
                GlobalSettings.Instance.GetAnyData(key, ref value, ref reason);
                string description;
                bool isUserSetting = descriptions.TryGetValue(key, out description);
                // A key in descriptions counts as a user setting; values of any other type have no
                // editable text form here and are left out even when all settings are shown.
                if ((isUserSetting || showAllSettings) && (value is int || value is bool || value is float || value is string))
                {
                    // Invariant culture writes a float such as 0.5 with a dot, matching the parse
                    // in OkButton_Click; a setting with no description gets an empty third cell.
                    settingsGrid.Rows.Add(key, Convert.ToString(value, CultureInfo.InvariantCulture), description);
                }
            }
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            // Every value is checked before any is stored, so a typing error changes nothing.
            Dictionary<string, object> values = new Dictionary<string, object>();
            foreach (DataGridViewRow row in settingsGrid.Rows)
            {
                string key = (string)row.Cells[0].Value;
                string text = Convert.ToString(row.Cells[1].Value);
                object value = null;
                string reason = string.Empty;
                GlobalSettings.Instance.GetAnyData(key, ref value, ref reason);
                try
                {
                    // The target type comes from the stored value, so the text "1.5" for a float
                    // setting becomes 1.5f, a bool accepts "True" or "false", and "abc" for an int
                    // throws.
                    values[key] = Convert.ChangeType(text, value.GetType(), CultureInfo.InvariantCulture);
                }
                catch (Exception)
                {
                    MessageBox.Show(this, "'" + text + "' is not a valid value for " + key + ".", "Settings", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // Returning here leaves the dialog open and every setting unchanged.
                    return;
                }
            }

            foreach (KeyValuePair<string, object> value in values)
            {
                GlobalSettings.Instance.SetAnyData(value.Key, value.Value);
            }
            // Saved once, after all the values are set.
            GlobalSettings.Instance.SerializeSettings();
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Columns 0 and 2 are read-only and rows cannot be added or deleted, so every row keeps a
        /// key listed by the constructor, which OkButton_Click uses to look up each setting.
        /// </summary>
        private void InitializeComponent()
        {
            settingsGrid = new DataGridView();
            okButton = new Button();
            cancelButton = new Button();
            ((System.ComponentModel.ISupportInitialize)settingsGrid).BeginInit();
            SuspendLayout();
            //
            // settingsGrid
            //
            settingsGrid.AllowUserToAddRows = false;
            settingsGrid.AllowUserToDeleteRows = false;
            settingsGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            settingsGrid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            settingsGrid.Columns.Add("Setting", "Setting");
            settingsGrid.Columns.Add("Value", "Value");
            settingsGrid.Columns.Add("Description", "Description");
            settingsGrid.Columns[0].ReadOnly = true;
            settingsGrid.Columns[0].FillWeight = 25;
            settingsGrid.Columns[1].FillWeight = 35;
            settingsGrid.Columns[2].ReadOnly = true;
            settingsGrid.Columns[2].FillWeight = 40;
            settingsGrid.Location = new Point(12, 12);
            settingsGrid.RowHeadersVisible = false;
            settingsGrid.Size = new Size(660, 380);
            //
            // okButton
            //
            okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            okButton.Location = new Point(516, 402);
            okButton.Size = new Size(75, 23);
            okButton.Text = "OK";
            okButton.Click += new EventHandler(OkButton_Click);
            //
            // cancelButton
            //
            cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Location = new Point(597, 402);
            cancelButton.Size = new Size(75, 23);
            cancelButton.Text = "Cancel";
            //
            // GlobalSettingsWindow
            //
            AcceptButton = okButton;
            CancelButton = cancelButton;
            ClientSize = new Size(684, 437);
            Controls.Add(settingsGrid);
            Controls.Add(okButton);
            Controls.Add(cancelButton);
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Settings";
            ((System.ComponentModel.ISupportInitialize)settingsGrid).EndInit();
            ResumeLayout(false);
        }
    }
}
