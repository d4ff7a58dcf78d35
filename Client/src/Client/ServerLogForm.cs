/*
 * Shows the server's log in a read-only rich text box and colours each line by whether it carries
 * an Assert, Error or Warning tag. The text comes from one of two sources. It can come live from
 * the server, through a synchronous string command for the log file, on Refresh or UpdateView. It
 * can also come from a file on disk through LoadData. A successful load switches the window into
 * load mode for good: refresh is disabled, and GetServerLog returns error text instead of asking
 * the server. SaveData writes the current text out unchanged.
 */
#region Using Directives

using System;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;

#endregion

namespace Client
{
    public partial class ServerLogForm : ClientWindow
    {
        public ServerLogForm()
        {
            InitializeComponent();

            m_bDisableOnPlay = false;
            SupportedSaveFileFormats.Add("txt");
        }

        public override bool UpdateView(out string errorMessage)
        {
            errorMessage = String.Empty;

            RefreshLog();

            return true;
        }

        public ToolStripButton RefreshButton
        {
            get { return m_refreshButton; }
        }

        private void RefreshButton_Click(object sender, EventArgs e)
        {
            RefreshLog();
        }

        public void RefreshLog()
        {
            // A window filled from a file on disk is never overwritten by the live server log.
            if (!CreatedForLoad)
            {
                m_logText.Text = GetServerLog();
                HighlightText();
            }
        }

        private void HighlightText()
        {
            // Each pattern needs a colon, optional whitespace, then the tag and its colon, so
            // "Net: Error: lost" matches the error pattern. Assert is tested first, so a line
            // holding both Assert and Error gets the Assert colour.
            Regex warningRegex = new Regex(".*:\\s*Warning:.*");
            Regex errorRegex = new Regex(".*:\\s*Error:.*");
            Regex assertRegex = new Regex(".*:\\s*Assert:.*");

            // With word wrap off, each entry of Lines is one display line, so
            // GetFirstCharIndexFromLine(count) finds the start of the same line the loop is
            // reading.
            m_logText.Enabled = false;
            m_logText.WordWrap = false;
            int count = 0;
            foreach (String line in m_logText.Lines)
            {
                int lineStartPos = m_logText.GetFirstCharIndexFromLine(count);
                m_logText.Select(lineStartPos, line.Length);
                if (assertRegex.IsMatch(line))
                {
                    m_logText.SelectionBackColor = Color.Tomato;
                }
                else if (errorRegex.IsMatch(line))
                {
                    m_logText.SelectionBackColor = Color.Salmon;
                }
                else if (warningRegex.IsMatch(line))
                {
                    m_logText.SelectionBackColor = Color.Wheat;
                }
                else
                {
                    m_logText.SelectionBackColor = Color.White;
                }
                ++count;
            }
            // A zero-length selection moves the caret and drops the highlight selection left on
            // the last line.
            m_logText.Select(1, 0);
            m_logText.Enabled = true;
        }

        /// <summary>
        /// Any exception from opening or writing the file becomes a false return with a fixed
        /// message.
        /// </summary>
        public override bool SaveData(String filename, out String errorMessage)
        {
            try
            {
                // save file and notify success
                StreamWriter writer = new StreamWriter(filename);
                writer.Write(m_logText.Text);
                writer.Close();
            }
            catch
            {
                errorMessage = "Failed to save server log.";
                return false;
            }

            errorMessage = String.Empty;
            return true;
        }

        public override bool LoadData(String filename, out String errorMessage)
        {
            try
            {
                // load file and notify success
                StreamReader reader = new StreamReader(filename);
                m_logText.Text = reader.ReadToEnd();
                reader.Close();
            }
            catch
            {
                errorMessage = "Failed to load server log.";
                return false;
            }

            HighlightText();

            // From here on, RefreshLog, GPS2Enabled and GetServerLog all leave the server alone
            // for this window.
            m_bCreatedForLoad = true;
            m_refreshButton.Enabled = false;

            // alter name since this window was created because of a load
            TabText = TabText + " (" + Path.GetFileName(filename) + ")";

            errorMessage = String.Empty;
            return true;
        }

        public override void GPS2Enabled(bool enabled)
        {
            if (!CreatedForLoad)
            {
                // Connection state only toggles the refresh button on live windows, so a loaded
                // log's button stays disabled.
                RefreshButton.Enabled = enabled;
            }
        }

        public override void GPS2OnConnect(bool connected)
        {
            GPS2Enabled(connected);
        }

        public override void GPS2OnPause(PauseEventArgs e)
        {
            // do nothing
        }

        public String GetServerLog()
        {
            // error if this window was created for load
            if (CreatedForLoad)
            {
                return "Error: Cannot get the server log because this window was created due to loading a log from disk.";
            }

            StringCommand cmd = new StringCommand(ServerComms.Instance.GetCommsPrefix() + "Log.txt", ServerCommand.CommType.SYNCH, "Server Log", false);
            cmd.AddCommsPrefix = false; // manually set the comms prefix

            // On failure the command's error text is returned, so RefreshLog shows that text in
            // the box instead of a log.
            if (!ServerComms.Instance.ProcessCommand(cmd, false))
            {
                return cmd.ErrorString;
            }
            else
            {
                return cmd.ReturnString;
            }
        }
    }
}
