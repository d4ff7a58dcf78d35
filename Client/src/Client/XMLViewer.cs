/*
 * Shows the current draw call's XML from one server feature as text: InitializeView registers a
 * string command for the feature's URL, UpdateView points the data manager at the current draw
 * call and asks it for data, and DataManagerCallback hands each reply to a background worker whose
 * completion fills the text box. At most one conversion runs at a time, and the newest reply wins.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace Client
{
    /// <summary>
    /// Shows a server feature's XML for the current draw call (render states, samplers,
    /// constants, descriptions, buffer and layout information, ...) as indented "name: value"
    /// text. The text is built on a background worker, since a reply can be large.
    /// </summary>
    public class XMLViewer : FeatureViewer
    {
        private StringCommand xmlCommand;
        private BackgroundWorker textWorker;
        /// <summary>
        /// A reply that arrived while the worker was still busy with the previous one.
        /// </summary>
        private string pendingXml = null;
        private RichTextBox textBox;

        public XMLViewer()
        {
            InitializeComponent();
            textWorker = new BackgroundWorker();
            textWorker.WorkerSupportsCancellation = true;
            textWorker.DoWork += new DoWorkEventHandler(TextWorker_DoWork);
            textWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(TextWorker_RunWorkerCompleted);
        }

        public override bool InitializeView(out string errorMessage)
        {
            errorMessage = string.Empty;
            // InitializeView must run before the first callback, which reads xmlCommand.
            xmlCommand = m_DataManager.AddStringCommand(ServerFeature.Url, true, TabText, false);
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
            // A reply for a draw call that is no longer current is dropped.
            if (!DataIsFromCurrentDC())
            {
                return;
            }
            if (!xmlCommand.Result)
            {
                textBox.Text = xmlCommand.ErrorString;
                return;
            }
            if (textWorker.IsBusy)
            {
                // Only the newest waiting reply is kept: with replies A, B and C arriving while A
                // converts, B is overwritten by C, so only C follows A.
                pendingXml = xmlCommand.ReturnString;
                textWorker.CancelAsync();
                return;
            }
            textWorker.RunWorkerAsync(xmlCommand.ReturnString);
        }

        private void TextWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            e.Result = XMLConverter.GenerateTextFromXMLInWorkerThread((string)e.Argument, textWorker);
        }

        private void TextWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The worker is no longer busy here, so it can be restarted at once; a waiting reply
            // is started before anything is shown, so the cancelled run's text never appears.
            if (pendingXml != null)
            {
                string xml = pendingXml;
                pendingXml = null;
                textWorker.RunWorkerAsync(xml);
                return;
            }
            // On a conversion error the box keeps its previous text.
            if (e.Error == null)
            {
                textBox.Text = (string)e.Result;
            }
        }

        private void InitializeComponent()
        {
            this.textBox = new RichTextBox();
            this.SuspendLayout();
            // 
            // textBox
            // 
            this.textBox.Dock = DockStyle.Fill;
            this.textBox.Font = new System.Drawing.Font("Courier New", 9F);
            this.textBox.Name = "textBox";
            this.textBox.ReadOnly = true;
            this.textBox.WordWrap = false;
            // 
            // XMLViewer
            // 
            this.ClientSize = new System.Drawing.Size(400, 300);
            this.Controls.Add(this.textBox);
            this.Name = "XMLViewer";
            this.ResumeLayout(false);
        }
    }
}
