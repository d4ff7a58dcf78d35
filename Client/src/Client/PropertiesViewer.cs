/*
 * Asks the server for each child feature of the Properties feature and shows one of the replies at
 * a time in a property grid. InitializeView registers one string command per child feature and
 * lists the feature titles. UpdateView points the data manager at the current draw call and asks
 * for new data. DataManagerCallback then turns each reply into a property object, and the combo
 * box chooses which one is shown. All per-feature state is kept in lists indexed like
 * ServerFeature.ChildFeatures.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;

namespace Client
{
    /// <summary>
    /// The frame debugger's Properties panel: the render states, samplers, shader linkage and
    /// index buffer features that FrameDebuggerForm gathers under its Properties feature, each
    /// turned into the property object of its API and shown in a property grid. The object's
    /// class is found by name: &lt;API&gt;&lt;feature&gt;, &lt;API&gt;_&lt;feature&gt; or
    /// &lt;API&gt;_&lt;stage&gt;_&lt;feature&gt; (e.g. DX11RenderStates, GL_IndexBufferInfo,
    /// GL_FS_Samplers), with OpenGL written GL and OpenGLES written GLES.
    /// </summary>
    public class PropertiesViewer : FeatureViewer
    {
        /// <summary>
        /// These three lists stay parallel: entry i of each belongs to
        /// ServerFeature.ChildFeatures[i], and InitializeView adds to all of them together.
        /// </summary>
        private List<StringCommand> commands = new List<StringCommand>();
        private List<object> propertyObjects = new List<object>();
        private List<string> errorMessages = new List<string>();
        private ComboBox featureComboBox;
        private PropertyGrid propertyGrid;
        private Label statusLabel;

        public PropertiesViewer()
        {
            InitializeComponent();
        }

        public override bool InitializeView(out string errorMessage)
        {
            errorMessage = string.Empty;
            featureComboBox.Items.Clear();
            foreach (ServerFeature feature in ServerFeature.ChildFeatures)
            {
                commands.Add(m_DataManager.AddStringCommand(feature.Url, true, TabText, false));
                propertyObjects.Add(null);
                errorMessages.Add(string.Empty);
                featureComboBox.Items.Add(feature.Title);
            }
            // Selecting the first feature raises SelectedIndexChanged, which shows it; with no
            // child features nothing is selected.
            if (featureComboBox.Items.Count > 0)
            {
                featureComboBox.SelectedIndex = 0;
            }
            return true;
        }

        public override bool UpdateView(out string errorMessage)
        {
            errorMessage = string.Empty;
            // The draw call is set before UpdateData, so the commands ask about the draw call now
            // shown.
            m_DataManager.CurrentDrawCall = GetCurrentDC();
            m_DataManager.UpdateData();
            return true;
        }

        public override void DataManagerCallback(DataManager callingPD)
        {
            // A reply for a draw call no longer shown is dropped, so the grid keeps the current
            // one's properties.
            if (!DataIsFromCurrentDC())
            {
                return;
            }
            for (int i = 0; i < commands.Count; ++i)
            {
                // The command's own error stands when it failed; for a successful command
                // CreatePropertyObject overwrites it.
                string errorMessage = commands[i].ErrorString;
                propertyObjects[i] = commands[i].Result ? CreatePropertyObject(ServerFeature.ChildFeatures[i], commands[i].ReturnString, out errorMessage) : null;
                errorMessages[i] = errorMessage;
            }
            ShowSelectedObject();
        }

        /// <summary>
        /// Builds the property object for a feature from its XML reply. Returns null, with the
        /// reason, for a reply that is not XML, a feature with no matching class, or XML the
        /// class cannot read.
        /// </summary>
        private static object CreatePropertyObject(ServerFeature feature, string xml, out string errorMessage)
        {
            errorMessage = string.Empty;
            XmlDocument document = new XmlDocument();
            try
            {
                document.LoadXml(xml);
            }
            catch (XmlException ex)
            {
                errorMessage = ex.Message;
                return null;
            }

            string api = (ConnectionManager.Instance.ProcessInfo != null) ? ConnectionManager.Instance.ProcessInfo.API : string.Empty;
            // A substring replace, so "OpenGLES" also becomes "GLES".
            api = api.Replace("OpenGL", "GL");
            // Tried in this order, and the first class found wins; with API "OpenGL" and Name
            // "IndexBufferInfo" the tries are GLIndexBufferInfo, GL_IndexBufferInfo, then GL_
            // followed by feature.Id, "_" and IndexBufferInfo.
            string[] names = { api + feature.Name, api + "_" + feature.Name, api + "_" + feature.Id + "_" + feature.Name };
            foreach (string name in names)
            {
                // Each name is tried bare and then in the GPUPerfClient namespace.
                Type type = typeof(PropertiesViewer).Assembly.GetType(name) ?? typeof(PropertiesViewer).Assembly.GetType("GPUPerfClient." + name);
                if (type != null)
                {
                    try
                    {
                        // The class is built through a constructor that takes the reply's root
                        // element.
                        return Activator.CreateInstance(type, document.DocumentElement);
                    }
                    catch (Exception ex)
                    {
                        // Activator wraps an exception thrown by the constructor in another
                        // exception, so the inner message is shown when there is one.
                        errorMessage = name + ": " + (ex.InnerException ?? ex).Message;
                        return null;
                    }
                }
            }
            errorMessage = "No property view for " + feature.Title + ".";
            return null;
        }

        private void ShowSelectedObject()
        {
            int index = featureComboBox.SelectedIndex;
            // The index is -1 when nothing is selected, which clears both the grid and the status
            // text.
            bool valid = (index >= 0 && index < propertyObjects.Count);
            propertyGrid.SelectedObject = valid ? propertyObjects[index] : null;
            statusLabel.Text = valid ? errorMessages[index] : string.Empty;
        }

        private void FeatureComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            ShowSelectedObject();
        }

        private void InitializeComponent()
        {
            this.featureComboBox = new ComboBox();
            this.propertyGrid = new PropertyGrid();
            this.statusLabel = new Label();
            this.SuspendLayout();
            // 
            // featureComboBox
            // 
            this.featureComboBox.Dock = DockStyle.Top;
            this.featureComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.featureComboBox.Name = "featureComboBox";
            this.featureComboBox.SelectedIndexChanged += new EventHandler(this.FeatureComboBox_SelectedIndexChanged);
            // 
            // propertyGrid
            // 
            this.propertyGrid.Dock = DockStyle.Fill;
            this.propertyGrid.Name = "propertyGrid";
            this.propertyGrid.ToolbarVisible = false;
            // 
            // statusLabel
            // 
            this.statusLabel.Dock = DockStyle.Bottom;
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new System.Drawing.Size(400, 18);
            // 
            // PropertiesViewer
            // 
            this.ClientSize = new System.Drawing.Size(400, 400);
            this.Controls.Add(this.propertyGrid);
            this.Controls.Add(this.featureComboBox);
            this.Controls.Add(this.statusLabel);
            this.Name = "PropertiesViewer";
            this.ResumeLayout(false);
        }
    }
}
