/*
 * Polls the server on a one-second UI timer for live frame statistics and a framebuffer preview,
 * and on request captures frames and shows the metadata the server returns. UpdateFrameInfo feeds
 * the live panel, first from the constructor and then from each tick. The capture handler pauses
 * the timer, sends the session and project names, then issues the capture on the logger and object
 * database layers, keeping the reply in metadataXMLString. The Debug Frame handler takes its
 * player arguments from that stored reply, so it only works after a successful capture. It then
 * reconnects under the capture player and reads back the linked trace.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Xml;
using LANLETRA.GDTControls;
using LANLETRAThreadTraceVisualizer;

namespace Client.UI
{
    /// <summary>
    /// Dialog that polls live frame statistics every second, captures frames under the entered
    /// session and project names, then relaunches the server with the capture player. It reports
    /// the outcome only through the CodeXLDialogLinked* properties of the TraceViewManager it is
    /// given.
    /// </summary>
    public class CodeXLMockup : System.Windows.Forms.Form
    {
        /// <summary>
        /// Owned by this form: created in the constructor and stopped by Cancel, Debug Frame, the
        /// capture handler and FormClosed. It is disposed in Dispose because it is never added to
        /// components.
        /// </summary>
        private System.Windows.Forms.Timer localTimer;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Assigned at the end of the constructor, so it is still null during the first
        /// UpdateFrameInfo, which never reads it. Only the three button handlers write to it.
        /// </summary>
        TraceViewManager mTVM;
        private Button btnCaptureFrame;
        private Label label1;
        private TextBox ElapsedTimeTextBox;
        private Label label2;
        private TextBox CPUFrameDurationTextBox;
        private Label label3;
        private TextBox FPSTextBox;
        private Picture FrameBufferImage;
        private GroupBox groupBox1;
        private Button button2;
        private GroupBox groupBox2;
        private TextBox CF_DrawCallCountTextBox;
        private TextBox CF_APICallCountTextBox;
        private Label label6;
        private TextBox CF_ElapsedTimeTextBox;
        private Label label7;
        private Picture capturedImage;
        private Label label8;
        private TextBox CF_FramesPerSecond;
        private Label label9;
        private Label label10;
        private TextBox CF_CPUFrameDurationTextBox;
        /// <summary>
        /// Disabled by the designer. Only a successful capture enables it, and nothing disables it
        /// again.
        /// </summary>
        private Button DebugFrameButton;
        private TextBox CF_FrameNumberTextBox;
        private Label label11;
        private TextBox FrameNumberTextBox;
        private Label label4;
        private Label label5;
        private TextBox SessionNameTextBox;
        private Label label12;
        private TextBox ProjectNameTextBox;
        private TextBox CaptureCountTextBox;
        private Label label13;
        /// <summary>
        /// Raw metadata XML from the most recent successful capture, or null before one. A later
        /// capture overwrites it, so Debug Frame always uses the newest trace Location.
        /// </summary>
        private String metadataXMLString;

        /// <summary>
        /// tvm is stored without a null check. A null value fails only later, when a button handler
        /// writes to it.
        /// </summary>
        public CodeXLMockup(TraceViewManager tvm)
        {
            InitializeComponent();

            // The first refresh runs here, before the timer exists. A malformed reply throws out
            // of the constructor.
            this.UpdateFrameInfo();

            localTimer = new System.Windows.Forms.Timer();
            // 1000 ms, so the live panel refreshes once a second on the UI thread. Each refresh
            // blocks on synchronous server commands.
            localTimer.Interval = 1000;
            localTimer.Tick += new System.EventHandler(this.TimerPing);
            localTimer.Start();
            this.FormClosed += (s, e) => localTimer.Stop();

            // Overrides the designer value of true for both previews.
            FrameBufferImage.PictureInPicture = false;
            capturedImage.PictureInPicture = false;

            // The count box default of "1" parses to a single captured frame when Capture Frame is
            // pressed.
            SessionNameTextBox.Text = "SkyDebug";
            ProjectNameTextBox.Text = "WorldOfTrebuchets";
            CaptureCountTextBox.Text = "1";

            this.mTVM = tvm;
        }

        /// <summary>
        /// Tick handler. The sender check ignores ticks from any other timer that might share this
        /// handler.
        /// </summary>
        private void TimerPing(object sender, EventArgs eventArgs)
        {
            // Only ticks from this form's own timer trigger a refresh.
            if (sender == localTimer)
            {
                this.UpdateFrameInfo();
                localTimer.Start();
            }
        }

        private void UpdateFrameInfo()
        {
            StringCommand strCommand;

            // The refresh's /FD requests run on the frame debugger layer, pushed here when it is
            // not on the stack and popped again below.
            string layerError = String.Empty;
            // The presence check runs before the push. This way only a layer this method added is
            // popped, and a layer some other code pushed stays on the stack.
            bool layerPushed = !ServerStack.Instance.Contains(LayerEnum.FrameDebugger);
            ServerStack.Instance.PushLayerIfNotFound(LayerEnum.FrameDebugger, ref layerError);

            // Get the current frame info
            strCommand = new StringCommand("/FD/GetCurrentFrameInfo.xml", ServerCommand.CommType.SYNCH, "CodeXLMockup");
            // If the command fails, the boxes keep their previous values. A missing tag leaves its
            // box unchanged, and a repeated tag leaves the last value shown.
            if (ServerComms.Instance.ProcessCommand(strCommand, false))
            {
                String xmlString = strCommand.ReturnString;
                XmlDocument xml = new XmlDocument();
                // A malformed reply throws XmlException here. That skips the image request and the
                // pop below, and on a timer tick the exception leaves the handler.
                xml.LoadXml(xmlString);

                // GetElementsByTagName matches at any depth, using the exact case-sensitive tag
                // name.
                foreach (XmlNode node in xml.GetElementsByTagName("ElapsedTime"))
                {
                    var text = node.InnerText;
                    ElapsedTimeTextBox.Text = text;
                }
                foreach (XmlNode node in xml.GetElementsByTagName("CPUFrameDuration"))
                {
                    var text = node.InnerText;
                    CPUFrameDurationTextBox.Text = text;
                }
                foreach (XmlNode node in xml.GetElementsByTagName("FPS"))
                {
                    var text = node.InnerText;
                    FPSTextBox.Text = text;
                }
                foreach (XmlNode node in xml.GetElementsByTagName("FrameNumber"))
                {
                    var text = node.InnerText;
                    FrameNumberTextBox.Text = text;
                }
            }

            // Get the current frame image
            BinaryCommand binCommand;
            binCommand = new BinaryCommand("/FD/GetFrameBufferImage.png?width=300?height=200", ServerCommand.CommType.SYNCH, "CodeXLMockup");
            if (ServerComms.Instance.ProcessCommand(binCommand, false))
            {
                // Copying into a new Bitmap detaches the image from the MemoryStream. GDI+ needs
                // the source stream kept alive for an image loaded with Image.FromStream.
                System.Drawing.Bitmap img = new System.Drawing.Bitmap(System.Drawing.Image.FromStream(new MemoryStream(binCommand.DataBlob)));
                // Replaces the preview on every successful refresh. A failed request leaves the
                // last image on screen.
                FrameBufferImage.Image = img;
            }
            // Runs on every refresh, including the first one from the constructor, whether or not
            // the commands above succeeded.
            if (layerPushed)
            {
                // Paired with the presence check above, so the stack depth after a refresh equals
                // the depth before it.
                ServerStack.Instance.PopLayer();
            }
        }

        /// <summary>
        /// Same parsing as the live panel, plus the two call counts that appear only in capture
        /// metadata.
        /// </summary>
        private void UpdateCapturedFrameInfo(String metadataXMLString)
        {
            // Malformed metadata throws XmlException here, inside the capture handler. That
            // happens before DebugFrameButton is enabled and before the timer restarts.
            XmlDocument metadataXML = new XmlDocument();
            metadataXML.LoadXml(metadataXMLString);

            // A field missing from this capture's metadata keeps the previous capture's value. A
            // partial reply can therefore show fields from two different captures.
            foreach (XmlNode node in metadataXML.GetElementsByTagName("FrameNumber"))
            {
                var text = node.InnerText;
                CF_FrameNumberTextBox.Text = text;
            }

            foreach (XmlNode node in metadataXML.GetElementsByTagName("ElapsedTime"))
            {
                var text = node.InnerText;
                CF_ElapsedTimeTextBox.Text = text;
            }
            foreach (XmlNode node in metadataXML.GetElementsByTagName("CPUFrameDuration"))
            {
                var text = node.InnerText;
                CF_CPUFrameDurationTextBox.Text = text;
            }
            foreach (XmlNode node in metadataXML.GetElementsByTagName("FPS"))
            {
                var text = node.InnerText;
                CF_FramesPerSecond.Text = text;
            }
            foreach (XmlNode node in metadataXML.GetElementsByTagName("APICallCount"))
            {
                var text = node.InnerText;
                CF_APICallCountTextBox.Text = text;
            }
            foreach (XmlNode node in metadataXML.GetElementsByTagName("DrawCallCount"))
            {
                var text = node.InnerText;
                CF_DrawCallCountTextBox.Text = text;

            }

            // Get the current frame buffer image
            BinaryCommand binCommand;
            // Same endpoint as the live preview, so this shows whatever frame buffer the server
            // returns now.
            binCommand = new BinaryCommand("/FD/GetFrameBufferImage.png?width=300?height=200", ServerCommand.CommType.SYNCH, "CodeXLMockup");
            // On failure, the captured preview keeps the image from any earlier capture.
            if (ServerComms.Instance.ProcessCommand(binCommand, false))
            {
                System.Drawing.Bitmap img = new System.Drawing.Bitmap(System.Drawing.Image.FromStream(new MemoryStream(binCommand.DataBlob)));
                capturedImage.Image = img;
            }
        }

        /// <summary>
        /// Capture sequence, in order: session name, project name, count parse, layer setup,
        /// capture request, then the metadata display. Each message box comes before the command it
        /// announces.
        /// </summary>
        private void btnFrameCapture_Click(object sender, EventArgs e)
        {
            // Stops the periodic refresh so its commands are not interleaved with the capture
            // sequence.
            localTimer.Stop();
            // Clears any earlier success. From here, only a completed Debug Frame run sets it back
            // to true.
            mTVM.CodeXLDialogLinkedTraceResult = false;

            // The box text goes straight into the path. With the default name, the command is
            // "/SetSessionName.txt=SkyDebug".
            StringCommand command = new StringCommand(
                String.Format("/SetSessionName.txt={0}",
                SessionNameTextBox.Text),
                ServerCommand.CommType.SYNCH, "CodeXLMockup");

            PS2MessageBox.ShowWarning(MainForm.Instance, "0) Sending SetSessionName command: " + command.GetFullCommandString(), String.Empty);
            // The result is ignored, so the capture continues even if naming fails.
            ServerComms.Instance.ProcessCommand(command, false);

            command = new StringCommand(
                String.Format("/SetProjectName.txt={0}",
                ProjectNameTextBox.Text),
                ServerCommand.CommType.SYNCH, "CodeXLMockup");

            PS2MessageBox.ShowWarning(MainForm.Instance, "0) Sending SetProjectName command: " + command.GetFullCommandString(), String.Empty);
            ServerComms.Instance.ProcessCommand(command, false);


            // The capture type is fixed and is not taken from the form.
            Int32 CaptureType = 3;
            // A non-numeric or out-of-range count throws FormatException or OverflowException
            // here. That happens before the capture command is sent and leaves the timer stopped.
            Int32 CaptureCount = Int32.Parse(CaptureCountTextBox.Text);
            // With the defaults, this builds "/FrameCaptureWithSave?CaptureType=3&CaptureCount=1".
            command = new StringCommand(
                String.Format("/FrameCaptureWithSave?CaptureType={0}&CaptureCount={1}",
                CaptureType,
                CaptureCount),
                ServerCommand.CommType.SYNCH, "TraceManager");

            PS2MessageBox.ShowWarning(MainForm.Instance, "1) Sending command to save a Linked Trace to disk: " + command.GetFullCommandString(), String.Empty);

            string strLayerId = String.Empty;
            // A non-empty strLayerId after this push is recorded as the dialog's error message.
            // The capture still goes ahead.
            ServerStack.Instance.PushLayerIfNotFound(LayerEnum.Logger, ref strLayerId);
            if (!String.IsNullOrEmpty(strLayerId))
            {
                mTVM.CodeXLDialogLinkedTraceError = strLayerId;
            }
            // strLayerId is reused, so any text from the logger push is still in it. The result of
            // the object database push is not checked. Neither layer is popped in this handler.
            ServerStack.Instance.PushLayerIfNotFound(LayerEnum.ObjectDatabase, ref strLayerId);

            // Once the serve saves the compressed app trace, and the analyzer (maybe) the returns the updated XML
            if (ServerComms.Instance.ProcessCommand(command, false))
            {
                // Kept in the field because Debug Frame reads the saved trace Location from it.
                metadataXMLString = command.ReturnString;

                // Called only with a reply from a successful capture. A reply that fails to parse
                // throws from here and leaves the timer stopped.
                UpdateCapturedFrameInfo(metadataXMLString);

                // Debug Frame is enabled only after a successful capture. This guarantees the
                // metadata string is set when its handler runs.
                DebugFrameButton.Enabled = true;
            }
            else
            {
                // Metadata and the enabled Debug Frame button from an earlier successful capture
                // are kept. Debug Frame then uses that older trace.
                mTVM.CodeXLDialogLinkedTraceError = "Failed to collect and cache application trace.";
            }

            // Reached on both the success and failure branches, but not when the count parse or
            // the metadata parsing throws.
            localTimer.Start();
        }

        private void polaroid1_Load(object sender, EventArgs e)
        {

        }

        private void label4_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Cancel leaves CodeXLDialogLinkedTraceResult untouched. It stays at whatever value the
        /// caller set, unless a capture already cleared it to false.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            // Stops the timer before closing so no tick issues a command while the form closes.
            localTimer.Stop();
            this.Close();
        }

        /// <summary>
        /// Debug Frame handler: disconnect, point the recent connection at the capture player with
        /// the trace Location as its argument, reconnect, then fetch the linked trace text.
        /// </summary>
        private void button3_Click(object sender, EventArgs e)
        {
            localTimer.Stop();
            PS2MessageBox.ShowWarning(MainForm.Instance, "3) Shutting down GPUPerfServer: '/Shutdown'", String.Empty);
            // The running server must be disconnected before it is started again under the capture
            // player.
            ConnectionManager.Instance.Disconnect();

            PS2MessageBox.ShowWarning(MainForm.Instance, "4) Start GPUPerfServer with 'CapturePlayer-x64.exe' application.", String.Empty);
            // start the player with the captured trace
            ConnectionData cData = ConnectionManager.Instance.GetRecentConnection();
            // The player is looked up next to the running client executable, in its startup
            // folder.
            cData.appName = System.Windows.Forms.Application.StartupPath + "\\CapturePlayer-x64.exe";

            string arguments = String.Empty;

            // Read out cached filename from metadata
            // Parse the metadata to find the name of the last saved application trace
            // Save it to the variable
            XmlDocument tmpDocument = new XmlDocument();
            // Reads the field that the capture handler set, not what the captured panel shows.
            // Edits to the text boxes have no effect here.
            tmpDocument.LoadXml(metadataXMLString);

        // Takes the first Location element anywhere in the metadata. Its full text becomes the
        // player's argument string.
        XmlNode xmlNode = tmpDocument.SelectSingleNode("//Location");

            if (xmlNode == null)
            {
                mTVM.CodeXLDialogLinkedTraceError = "Failed to parse XML file Location";
                // The server is already disconnected at this point, so closing leaves nothing
                // connected.
                this.Close();
                return;
            }
            // InnerText joins all descendant text, keeping any surrounding whitespace. The result
            // is passed on unquoted as the whole argument string.
            arguments = xmlNode.InnerText;

            cData.appArgs = arguments;

            // Must be assigned before Connect, or the reconnect would relaunch the previous
            // application instead of the player.
            ConnectionManager.Instance.connectionData = cData;
            ConnectionManager.Instance.Connect();
            if (ConnectionManager.Instance.Connected)
            {
                // get the generated captured files
                StringCommand command = new StringCommand(
                    String.Format("/LOG/LinkedTrace.txt"),
                    ServerCommand.CommType.SYNCH, "TraceManager");

                String msgString = "5) Sending command to get the linked trace:" + command.GetFullCommandString();
                PS2MessageBox.ShowWarning(MainForm.Instance, msgString, String.Empty);
                
                if (ServerComms.Instance.ProcessCommand(command, false))
                {
                    // The linked trace text is stored before the result flag is set. A caller that
                    // sees true can therefore read the string.
                    mTVM.CodeXLDialogLinkedTraceString = command.ReturnString;
                    // The only place the result becomes true. Every failure path leaves it false
                    // and records a message instead.
                    mTVM.CodeXLDialogLinkedTraceResult = true;
                }
                else 
                {
                    // The connection stays open. Only the dialog closes.
                    mTVM.CodeXLDialogLinkedTraceError = "Failed to retrieve cached trace from server.";
                }
            }
            else
            {
                mTVM.CodeXLDialogLinkedTraceError = "Failed to connect to launch the CodeXL graphics player.";
            }

            // Every path closes the dialog. The caller reads the outcome from the
            // TraceViewManager.
            this.Close();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components holds designer-created components.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The timer was created in the constructor and is not part of components, so it needs
            // its own disposal.
            if (disposing && (localTimer != null))
            {
                localTimer.Dispose();
            }
            // Runs for both disposing and finalizer calls. The managed members above are released
            // only when disposing is true.
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CodeXLMockup));
            this.btnCaptureFrame = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.ElapsedTimeTextBox = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.CPUFrameDurationTextBox = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.FPSTextBox = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.FrameNumberTextBox = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.button2 = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.CF_FrameNumberTextBox = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.CF_DrawCallCountTextBox = new System.Windows.Forms.TextBox();
            this.CF_APICallCountTextBox = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.CF_ElapsedTimeTextBox = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.CF_FramesPerSecond = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.CF_CPUFrameDurationTextBox = new System.Windows.Forms.TextBox();
            this.DebugFrameButton = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.SessionNameTextBox = new System.Windows.Forms.TextBox();
            this.ProjectNameTextBox = new System.Windows.Forms.TextBox();
            this.label12 = new System.Windows.Forms.Label();
            this.CaptureCountTextBox = new System.Windows.Forms.TextBox();
            this.label13 = new System.Windows.Forms.Label();
            this.capturedImage = new Picture();
            this.FrameBufferImage = new Picture();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCaptureFrame
            // 
            this.btnCaptureFrame.Location = new System.Drawing.Point(22, 360);
            this.btnCaptureFrame.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.btnCaptureFrame.Name = "btnCaptureFrame";
            this.btnCaptureFrame.Size = new System.Drawing.Size(187, 54);
            this.btnCaptureFrame.TabIndex = 0;
            this.btnCaptureFrame.Text = "Capture Frame";
            this.btnCaptureFrame.UseVisualStyleBackColor = true;
            this.btnCaptureFrame.Click += new System.EventHandler(this.btnFrameCapture_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(18, 41);
            this.label1.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(143, 25);
            this.label1.TabIndex = 1;
            this.label1.Text = "Elapsed Time: ";
            // 
            // ElapsedTimeTextBox
            // 
            this.ElapsedTimeTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.ElapsedTimeTextBox.Location = new System.Drawing.Point(231, 35);
            this.ElapsedTimeTextBox.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.ElapsedTimeTextBox.Name = "ElapsedTimeTextBox";
            this.ElapsedTimeTextBox.Size = new System.Drawing.Size(180, 29);
            this.ElapsedTimeTextBox.TabIndex = 2;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(18, 89);
            this.label2.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(199, 25);
            this.label2.TabIndex = 3;
            this.label2.Text = "CPU Frame Duration:";
            // 
            // CPUFrameDurationTextBox
            // 
            this.CPUFrameDurationTextBox.Location = new System.Drawing.Point(231, 83);
            this.CPUFrameDurationTextBox.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.CPUFrameDurationTextBox.Name = "CPUFrameDurationTextBox";
            this.CPUFrameDurationTextBox.Size = new System.Drawing.Size(180, 29);
            this.CPUFrameDurationTextBox.TabIndex = 4;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(18, 135);
            this.label3.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(192, 25);
            this.label3.TabIndex = 5;
            this.label3.Text = "Frames Per Second:";
            // 
            // FPSTextBox
            // 
            this.FPSTextBox.Location = new System.Drawing.Point(231, 135);
            this.FPSTextBox.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.FPSTextBox.Name = "FPSTextBox";
            this.FPSTextBox.Size = new System.Drawing.Size(180, 29);
            this.FPSTextBox.TabIndex = 6;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.FrameNumberTextBox);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.ElapsedTimeTextBox);
            this.groupBox1.Controls.Add(this.FrameBufferImage);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.FPSTextBox);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.CPUFrameDurationTextBox);
            this.groupBox1.Location = new System.Drawing.Point(22, 22);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.groupBox1.Size = new System.Drawing.Size(865, 306);
            this.groupBox1.TabIndex = 8;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Live Frame Information";
            // 
            // FrameNumberTextBox
            // 
            this.FrameNumberTextBox.Location = new System.Drawing.Point(231, 183);
            this.FrameNumberTextBox.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.FrameNumberTextBox.Name = "FrameNumberTextBox";
            this.FrameNumberTextBox.Size = new System.Drawing.Size(180, 29);
            this.FrameNumberTextBox.TabIndex = 16;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(18, 183);
            this.label4.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(148, 25);
            this.label4.TabIndex = 15;
            this.label4.Text = "Frame Number:";
            // 
            // button2
            // 
            this.button2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button2.Location = new System.Drawing.Point(737, 936);
            this.button2.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(152, 52);
            this.button2.TabIndex = 9;
            this.button2.Text = "Cancel";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.CF_FrameNumberTextBox);
            this.groupBox2.Controls.Add(this.label11);
            this.groupBox2.Controls.Add(this.CF_DrawCallCountTextBox);
            this.groupBox2.Controls.Add(this.CF_APICallCountTextBox);
            this.groupBox2.Controls.Add(this.label6);
            this.groupBox2.Controls.Add(this.CF_ElapsedTimeTextBox);
            this.groupBox2.Controls.Add(this.label7);
            this.groupBox2.Controls.Add(this.capturedImage);
            this.groupBox2.Controls.Add(this.label8);
            this.groupBox2.Controls.Add(this.CF_FramesPerSecond);
            this.groupBox2.Controls.Add(this.label9);
            this.groupBox2.Controls.Add(this.label10);
            this.groupBox2.Controls.Add(this.CF_CPUFrameDurationTextBox);
            this.groupBox2.Location = new System.Drawing.Point(22, 464);
            this.groupBox2.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Padding = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.groupBox2.Size = new System.Drawing.Size(865, 351);
            this.groupBox2.TabIndex = 10;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Captured Frame Information";
            // 
            // CF_FrameNumberTextBox
            // 
            this.CF_FrameNumberTextBox.Location = new System.Drawing.Point(231, 52);
            this.CF_FrameNumberTextBox.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.CF_FrameNumberTextBox.Name = "CF_FrameNumberTextBox";
            this.CF_FrameNumberTextBox.Size = new System.Drawing.Size(180, 29);
            this.CF_FrameNumberTextBox.TabIndex = 14;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(18, 52);
            this.label11.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(148, 25);
            this.label11.TabIndex = 13;
            this.label11.Text = "Frame Number:";
            // 
            // CF_DrawCallCountTextBox
            // 
            this.CF_DrawCallCountTextBox.Location = new System.Drawing.Point(231, 299);
            this.CF_DrawCallCountTextBox.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.CF_DrawCallCountTextBox.Name = "CF_DrawCallCountTextBox";
            this.CF_DrawCallCountTextBox.Size = new System.Drawing.Size(180, 29);
            this.CF_DrawCallCountTextBox.TabIndex = 12;
            // 
            // CF_APICallCountTextBox
            // 
            this.CF_APICallCountTextBox.Location = new System.Drawing.Point(231, 249);
            this.CF_APICallCountTextBox.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.CF_APICallCountTextBox.Name = "CF_APICallCountTextBox";
            this.CF_APICallCountTextBox.Size = new System.Drawing.Size(180, 29);
            this.CF_APICallCountTextBox.TabIndex = 11;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(18, 305);
            this.label6.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(160, 25);
            this.label6.TabIndex = 10;
            this.label6.Text = "Draw Call Count:";
            // 
            // CF_ElapsedTimeTextBox
            // 
            this.CF_ElapsedTimeTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.CF_ElapsedTimeTextBox.Location = new System.Drawing.Point(231, 98);
            this.CF_ElapsedTimeTextBox.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.CF_ElapsedTimeTextBox.Name = "CF_ElapsedTimeTextBox";
            this.CF_ElapsedTimeTextBox.Size = new System.Drawing.Size(180, 29);
            this.CF_ElapsedTimeTextBox.TabIndex = 2;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(18, 251);
            this.label7.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(147, 25);
            this.label7.TabIndex = 9;
            this.label7.Text = "API Call Count:";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(18, 103);
            this.label8.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(143, 25);
            this.label8.TabIndex = 1;
            this.label8.Text = "Elapsed Time: ";
            // 
            // CF_FramesPerSecond
            // 
            this.CF_FramesPerSecond.Location = new System.Drawing.Point(231, 198);
            this.CF_FramesPerSecond.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.CF_FramesPerSecond.Name = "CF_FramesPerSecond";
            this.CF_FramesPerSecond.Size = new System.Drawing.Size(180, 29);
            this.CF_FramesPerSecond.TabIndex = 6;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(18, 151);
            this.label9.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(199, 25);
            this.label9.TabIndex = 3;
            this.label9.Text = "CPU Frame Duration:";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(18, 198);
            this.label10.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(192, 25);
            this.label10.TabIndex = 5;
            this.label10.Text = "Frames Per Second:";
            // 
            // CF_CPUFrameDurationTextBox
            // 
            this.CF_CPUFrameDurationTextBox.Location = new System.Drawing.Point(231, 146);
            this.CF_CPUFrameDurationTextBox.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.CF_CPUFrameDurationTextBox.Name = "CF_CPUFrameDurationTextBox";
            this.CF_CPUFrameDurationTextBox.Size = new System.Drawing.Size(180, 29);
            this.CF_CPUFrameDurationTextBox.TabIndex = 4;
            // 
            // DebugFrameButton
            // 
            this.DebugFrameButton.Enabled = false;
            this.DebugFrameButton.Location = new System.Drawing.Point(22, 848);
            this.DebugFrameButton.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.DebugFrameButton.Name = "DebugFrameButton";
            this.DebugFrameButton.Size = new System.Drawing.Size(180, 52);
            this.DebugFrameButton.TabIndex = 11;
            this.DebugFrameButton.Text = "Debug Frame";
            this.DebugFrameButton.UseVisualStyleBackColor = true;
            this.DebugFrameButton.Click += new System.EventHandler(this.button3_Click);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(248, 345);
            this.label5.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(146, 25);
            this.label5.TabIndex = 12;
            this.label5.Text = "Session Name:";
            // 
            // SessionNameTextBox
            // 
            this.SessionNameTextBox.Location = new System.Drawing.Point(438, 340);
            this.SessionNameTextBox.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.SessionNameTextBox.Name = "SessionNameTextBox";
            this.SessionNameTextBox.Size = new System.Drawing.Size(222, 29);
            this.SessionNameTextBox.TabIndex = 13;
            // 
            // ProjectNameTextBox
            // 
            this.ProjectNameTextBox.Location = new System.Drawing.Point(438, 381);
            this.ProjectNameTextBox.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.ProjectNameTextBox.Name = "ProjectNameTextBox";
            this.ProjectNameTextBox.Size = new System.Drawing.Size(222, 29);
            this.ProjectNameTextBox.TabIndex = 15;
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(249, 383);
            this.label12.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(135, 25);
            this.label12.TabIndex = 14;
            this.label12.Text = "Project Name:";
            // 
            // CaptureCountTextBox
            // 
            this.CaptureCountTextBox.Location = new System.Drawing.Point(438, 421);
            this.CaptureCountTextBox.Name = "CaptureCountTextBox";
            this.CaptureCountTextBox.Size = new System.Drawing.Size(222, 29);
            this.CaptureCountTextBox.TabIndex = 16;
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(249, 420);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(180, 25);
            this.label13.TabIndex = 15;
            this.label13.Text = "Frames to Capture:";
            // 
            // capturedImage
            // 
            this.capturedImage.AlphaDisplayed = true;
            this.capturedImage.AlphaEnabled = true;
            this.capturedImage.ArrayIndex = 0;
            this.capturedImage.BlueDisplayed = true;
            this.capturedImage.BlueEnabled = true;
            this.capturedImage.GammaCorrect = false;
            this.capturedImage.GammaCorrectEnabled = true;
            this.capturedImage.GreenDisplayed = true;
            this.capturedImage.GreenEnabled = true;
            this.capturedImage.Image = null;
            this.capturedImage.ImageEnabled = true;
            this.capturedImage.Location = new System.Drawing.Point(433, 48);
            this.capturedImage.Margin = new System.Windows.Forms.Padding(6);
            this.capturedImage.MipMapLevel = 0;
            this.capturedImage.Name = "capturedImage";
            this.capturedImage.Offset = ((System.Drawing.PointF)(resources.GetObject("capturedImage.Offset")));
            this.capturedImage.PictureInPicture = true;
            this.capturedImage.RedDisplayed = true;
            this.capturedImage.RedEnabled = true;
            this.capturedImage.Size = new System.Drawing.Size(420, 238);
            this.capturedImage.TabIndex = 7;
            this.capturedImage.Zoom = 1F;
            this.capturedImage.ZoomToFit = true;
            // 
            // FrameBufferImage
            // 
            this.FrameBufferImage.AlphaDisplayed = true;
            this.FrameBufferImage.AlphaEnabled = true;
            this.FrameBufferImage.ArrayIndex = 0;
            this.FrameBufferImage.BlueDisplayed = true;
            this.FrameBufferImage.BlueEnabled = true;
            this.FrameBufferImage.GammaCorrect = false;
            this.FrameBufferImage.GammaCorrectEnabled = true;
            this.FrameBufferImage.GreenDisplayed = true;
            this.FrameBufferImage.GreenEnabled = true;
            this.FrameBufferImage.Image = null;
            this.FrameBufferImage.ImageEnabled = true;
            this.FrameBufferImage.Location = new System.Drawing.Point(433, 35);
            this.FrameBufferImage.Margin = new System.Windows.Forms.Padding(6);
            this.FrameBufferImage.MipMapLevel = 0;
            this.FrameBufferImage.Name = "FrameBufferImage";
            this.FrameBufferImage.Offset = ((System.Drawing.PointF)(resources.GetObject("FrameBufferImage.Offset")));
            this.FrameBufferImage.PictureInPicture = true;
            this.FrameBufferImage.RedDisplayed = true;
            this.FrameBufferImage.RedEnabled = true;
            this.FrameBufferImage.Size = new System.Drawing.Size(422, 238);
            this.FrameBufferImage.TabIndex = 7;
            this.FrameBufferImage.Zoom = 1F;
            this.FrameBufferImage.ZoomToFit = true;
            // 
            // CodeXLMockup
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(11F, 24F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(889, 978);
            this.Controls.Add(this.label13);
            this.Controls.Add(this.CaptureCountTextBox);
            this.Controls.Add(this.ProjectNameTextBox);
            this.Controls.Add(this.label12);
            this.Controls.Add(this.SessionNameTextBox);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.DebugFrameButton);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnCaptureFrame);
            this.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.MaximumSize = new System.Drawing.Size(913, 1042);
            this.Name = "CodeXLMockup";
            this.Text = "CodeXLMockup";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

    }

}
