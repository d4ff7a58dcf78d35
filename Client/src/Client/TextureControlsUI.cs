/*
 * The data manager polls the feature's Url through one registered string command, and each
 * callback passes that command to ShowSettings. ShowSettings clears the panel and builds one
 * control per child of the root element. A tick change sends its own synchronous command and
 * passes that command to ShowSettings as well, so the reply to a change replaces the whole panel
 * just as a polled reply does. Labels stand in for non-boolean settings and for parse or command
 * errors alike.
 */
using System;
using System.Windows.Forms;
using System.Xml;

namespace Client
{
    /// <summary>
    /// The server's texture settings: each child element of the feature's XML is one setting,
    /// shown as a tick box when its value is True or False and as text otherwise. Ticking a box
    /// sends &lt;feature Url&gt;?&lt;setting&gt;=True|False, and the reply, the settings as they
    /// now are, is shown again.
    /// </summary>
    public class TextureControlsUI : FeatureViewer
    {
        private StringCommand settingsCommand;
        private FlowLayoutPanel settingsPanel;

        public TextureControlsUI()
        {
            InitializeComponent();
        }

        public override bool InitializeView(out string errorMessage)
        {
            errorMessage = string.Empty;
            settingsCommand = m_DataManager.AddStringCommand(ServerFeature.Url, true, TabText, false);
            return true;
        }

        public override bool UpdateView(out string errorMessage)
        {
            errorMessage = string.Empty;
            m_DataManager.CurrentDrawCall = GetCurrentDC();
            m_DataManager.UpdateData();
            return true;
        }

        public override void DataManagerCallback(DataManager callingPD)
        {
            // Every callback redraws the panel; no check is made of which draw call the reply
            // belongs to.
            ShowSettings(settingsCommand);
        }

        private void ShowSettings(StringCommand command)
        {
            // Old controls come off the panel before the new set is built, so each rebuild starts
            // empty.
            settingsPanel.Controls.Clear();
            XmlDocument document = new XmlDocument();
            try
            {
                // A failed command loads an empty string, which raises XmlException, so the label
                // below shows ErrorString instead.
                document.LoadXml(command.Result ? command.ReturnString : string.Empty);
            }
            catch (XmlException ex)
            {
                // Returning here keeps the loop from reading a document that has no root element.
                AddLabel(command.Result ? ex.Message : command.ErrorString);
                return;
            }
            foreach (XmlNode setting in document.DocumentElement.ChildNodes)
            {
                bool value;
                // bool.TryParse ignores case and surrounding white space, so "true" and " False "
                // become tick boxes while "1" becomes a label.
                if (bool.TryParse(setting.InnerText, out value))
                {
                    CheckBox checkBox = new CheckBox();
                    checkBox.AutoSize = true;
                    // The element name is both the caption and the key sent back on a change, so
                    // the two must stay equal.
                    checkBox.Text = setting.Name;
                    checkBox.Checked = value;
                    checkBox.CheckedChanged += new EventHandler(Setting_CheckedChanged);
                    settingsPanel.Controls.Add(checkBox);
                }
                else
                {
                    AddLabel(setting.Name + ": " + setting.InnerText);
                }
            }
        }

        private void AddLabel(string text)
        {
            Label label = new Label();
            label.AutoSize = true;
            label.Text = text;
            settingsPanel.Controls.Add(label);
        }

        private void Setting_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox checkBox = (CheckBox)sender;
            // Unticking a box captioned Mips sends <Url>?Mips=False, as Checked.ToString() yields
            // True or False.
            StringCommand command = new StringCommand(ServerFeature.Url + "?" + checkBox.Text + "=" + checkBox.Checked.ToString(), ServerCommand.CommType.SYNCH, TabText, false);
            if (!SendServerCommand(command))
            {
                // On failure the error is reported and the panel is left untouched.
                MainForm.Instance.ReportError(command.ErrorString, string.Empty);
                return;
            }
            // The reply is read exactly like a polled one and replaces every control, the sender
            // included.
            ShowSettings(command);
        }

        private void InitializeComponent()
        {
            this.settingsPanel = new FlowLayoutPanel();
            this.SuspendLayout();
            // 
            // settingsPanel
            // 
            this.settingsPanel.AutoScroll = true;
            this.settingsPanel.Dock = DockStyle.Fill;
            this.settingsPanel.FlowDirection = FlowDirection.TopDown;
            this.settingsPanel.Name = "settingsPanel";
            // 
            // TextureControlsUI
            // 
            this.ClientSize = new System.Drawing.Size(300, 200);
            this.Controls.Add(this.settingsPanel);
            this.Name = "TextureControlsUI";
            this.ResumeLayout(false);
        }
    }
}
