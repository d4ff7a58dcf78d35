/*
 * Shows the index buffer, vertex buffers, input layout, input topology and warnings of the current
 * draw call, and saves the two buffers as text files. InitializeView registers a cached string
 * command, and UpdateView points the data manager at the current draw call and asks it for new
 * data. DataManagerCallback parses the returned XML into the indexBuffer, vertexBuffers,
 * inputElements and warnings fields, then rebuilds both grids through UpdateWindow. Both grids run
 * in virtual mode, so their CellValueNeeded handlers read straight from those lists, and their
 * RowsAdded handlers label rows using the parsed offsets. Clicking a cell in either grid selects
 * the matching rows in the other.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using System.IO;

namespace Client
{
    public class IndexAndVertexBufferWindow : FeatureViewer
    {
        /// <summary>
        /// Parsed from the Offset attributes in DataManagerCallback, these are added to grid row
        /// numbers for the row headers and used to map index values to vertex rows. They must be
        /// set before UpdateWindow assigns RowCount, because that adds rows and fires the RowsAdded
        /// handlers that read them.
        /// </summary>
        int indexBufferOffset = 0;
        int vertexBufferOffset = 0;

        /// <summary>
        /// Created once in InitializeView. Its ReturnString holds the XML that each
        /// DataManagerCallback parses.
        /// </summary>
        StringCommand indexAndVertexBufferInfoCmd;

        /// <summary>
        /// The three lists are filled by DataManagerCallback and act as the backing store for the
        /// virtual-mode grids and the input element list box. Each vertexBuffers entry is one grid
        /// row holding every component value of that vertex, flattened in layout order.
        /// </summary>
        List<InputElement> inputElements = new List<InputElement>();
        List<string> indexBuffer = new List<string>();
        List<List<string>> vertexBuffers = new List<List<string>>();

        /// <summary>
        /// Text from the Warnings node. UpdateInputElementRichTextBox shows it in red ahead of
        /// every element description.
        /// </summary>
        string warnings = string.Empty;


        public IndexAndVertexBufferWindow()
        {
            InitializeComponent();
        }

        public override bool InitializeView(out string errorMessage)
        {
            errorMessage = string.Empty;

            // ToBeCached is set on the command right after it is registered, and both happen
            // before any update can be requested.
            indexAndVertexBufferInfoCmd = m_DataManager.AddStringCommand(ServerFeature.Url, true, "Index and Vertex Buffer Window", false);
            indexAndVertexBufferInfoCmd.ToBeCached = true;
            SupportedSaveFileFormats.Add(string.Empty);

            return true;
        }

        public override bool UpdateView(out string errorMessage)
        {
            // The current draw call is recorded before UpdateData so that DataManagerCallback can
            // drop replies that belong to a different draw call.
            m_DataManager.CurrentDrawCall = GetCurrentDC();
            m_DataManager.UpdateData();
            errorMessage = string.Empty;
            return true;
        }

        public override void DataManagerCallback(DataManager callingPD)
        {
            //if we have received data from a different draw call then the one we are currently
            //looking at then we can simply ignore to avoid synchro/displaying issues.
            if (!DataIsFromCurrentDC())
            {
                return;
            }

            // The start and end timestamps bracket the XML parse and grid rebuild, and the command
            // is then passed to CommsPerformanceSystem. An early return above records no timing at
            // all.
            indexAndVertexBufferInfoCmd.SetCallbackStartTime();

            IndexBufferDataTable.Columns.Clear();
            VertexBufferDataTable.Columns.Clear();
            IndexBufferDataTable.Rows.Clear();
            VertexBufferDataTable.Rows.Clear();

            XmlDocument xmldoc = new XmlDocument();
            // Every section below is looked up anywhere in the document and is optional. A missing
            // node leaves its list or text empty rather than keeping data from the previous draw
            // call.
            xmldoc.LoadXml(indexAndVertexBufferInfoCmd.ReturnString);

            //load input topology
            XmlNode inputTopologyRoot = xmldoc.SelectSingleNode("//InputTopology");
            //load index buffer
            XmlNode indeBufferRoot = xmldoc.SelectSingleNode("//IndexBuffer");
            //load vertex buffers
            XmlNode vertexBufferRoot = xmldoc.SelectSingleNode("//VertexBuffer");
            //load input layout and descriptions
            XmlNode inputLayoutRoot = xmldoc.SelectSingleNode("//InputLayout");
            //load warnings
            XmlNode warningsRoot = xmldoc.SelectSingleNode("//Warnings");


            inputTopologyTextbox.Clear();
            if (inputTopologyRoot != null)
            {
                inputTopologyTextbox.Text = inputTopologyRoot.InnerText;
            }


            indexBuffer.Clear();
            indexBufferOffset = 0;
            if (indeBufferRoot != null)
            {
                XmlAttribute offsetAttribute = indeBufferRoot.Attributes["Offset"];
                if (offsetAttribute != null)
                {
                    // If TryParse fails it sets the offset to 0, so an unreadable Offset behaves
                    // like a missing one.
                    int.TryParse(offsetAttribute.Value, out indexBufferOffset);
                }
                foreach (XmlNode indexNode in indeBufferRoot.ChildNodes)
                {
                    indexBuffer.Add(indexNode.InnerText);
                }
            }


            vertexBuffers.Clear();
            vertexBufferOffset = 0;
            if (vertexBufferRoot != null)
            {
                XmlAttribute offsetAttribute = vertexBufferRoot.Attributes["Offset"];
                if (offsetAttribute != null)
                {
                    int.TryParse(offsetAttribute.Value, out vertexBufferOffset);
                }
                // Each child of VertexBuffer becomes one grid row. Its element children, and their
                // component children, are flattened in document order so that a column index lines
                // up with the per-component columns built in UpdateWindow. For example, a layout
                // of POSITION with 3 components and TEXCOORD with 2 gives five strings per vertex,
                // in columns 0 to 4.
                foreach (XmlNode entryNode in vertexBufferRoot.ChildNodes)
                {
                    List<string> vertexBuffer = new List<string>();

                    foreach (XmlNode elementNode in entryNode.ChildNodes)
                    {
                        foreach (XmlNode componentNode in elementNode.ChildNodes)
                        {
                            vertexBuffer.Add(componentNode.InnerText);
                        }
                    }
                    vertexBuffers.Add(vertexBuffer);
                }
            }


            inputElements.Clear();
            if (inputLayoutRoot != null)
            {
                foreach (XmlNode element in inputLayoutRoot.ChildNodes)
                {
                    // Name and Components are read with no null checks and Components with
                    // Int32.Parse, so every layout element must carry both, with a numeric
                    // component count.
                    string name = element.Attributes["Name"].Value;
                    int components = Int32.Parse(element.Attributes["Components"].Value);
                    string description = XMLConverter.GenerateTextFromXML(element.InnerXml);
                    inputElements.Add(new InputElement(name, components, description));
                }
            }

            warnings = string.Empty;
            if (warningsRoot != null)
            {
                warnings = warningsRoot.InnerText;
            }

            // This must come after all fields are refilled. Setting RowCount and selecting the
            // first list item inside it immediately trigger handlers that read indexBuffer,
            // vertexBuffers, inputElements, warnings and the offsets.
            UpdateWindow(indexBuffer, vertexBuffers, inputElements);


            indexAndVertexBufferInfoCmd.SetCallbackEndTime();
            CommsPerformanceSystem.Instance.ExtractTimingInformation(indexAndVertexBufferInfoCmd);
        }

        /// <summary>
        /// Writes one line per vertex, with each component value followed by a space, so lines end
        /// with a trailing space. An empty vertexBuffers gives an empty file.
        /// </summary>
        private bool SaveVertexBuffer(string filename, out string errorMessage)
        {
            errorMessage = string.Empty;

            TextWriter tw;
            try
            {
                // Opening and writing are guarded separately so the error message says which stage
                // failed. The writer is closed only on the success path.
                tw = new StreamWriter(filename);
            }
            catch
            {
                errorMessage = "Failed to open '" + filename + "'";
                return false;
            }

            try
            {
                foreach(List<string> buffer in vertexBuffers)
                {
                    foreach (string value in buffer)
                    {
                        tw.Write(value + " ");
                    }

                    tw.WriteLine();
                }

                tw.Close();

            }
            catch
            {
                errorMessage = "Failed to save vertex buffer to file";
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes one index value per line in buffer order, with the same open and write error
        /// handling as SaveVertexBuffer.
        /// </summary>
        private bool SaveIndexBuffer(string filename, out string errorMessage)
        {
            errorMessage = string.Empty;

            TextWriter tw;
            try
            {
                tw = new StreamWriter(filename);
            }
            catch
            {
                errorMessage = "Failed to open '" + filename + "'";
                return false;
            }

            try
            {
                foreach (string value in indexBuffer)
                {
                    tw.WriteLine(value);
                }
                tw.Close();

            }
            catch
            {
                errorMessage = "Failed to save index buffer to file";
                return false;
            }

            return true;
        }


        /// <summary>
        /// Creates the directory if needed, then writes vertexBuffer.txt and indexBuffer.txt in
        /// that order. It stops at the first failure and passes on that method's error message. The
        /// outer catch covers exceptions from CreateDirectory or Path.Combine.
        /// </summary>
        public override bool SaveData(string dirname, out string errorMessage)
        {
            try
            {
                Directory.CreateDirectory(dirname);

                if (!SaveVertexBuffer(Path.Combine(dirname, "vertexBuffer.txt"), out errorMessage))
                {
                    return false;
                }
                if (!SaveIndexBuffer(Path.Combine(dirname, "indexBuffer.txt"), out errorMessage))
                {
                    return false;
                }
            }
            catch
            {
                errorMessage = "Failed to save buffer.";
                return false;
            }

            errorMessage = string.Empty;
            return true;
        }



        /// <summary>
        /// Virtual-mode value supplier. A negative column index asks for the row header, which gets
        /// the raw row index. Column 0 gets the index value from indexBuffer, and anything out of
        /// range is left unset.
        /// </summary>
        private void IndexBufferDataTable_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            if (e.ColumnIndex < 0)
            {
                e.Value = e.RowIndex.ToString();
            }
            else if (e.ColumnIndex == 0 && e.RowIndex >= 0 && e.RowIndex < indexBuffer.Count)
            {
                e.Value = indexBuffer[e.RowIndex];
            }
        }

        /// <summary>
        /// Adds columns and rows to match content, sets text for input element box
        /// </summary>
        /// <param name="indexBuffer"></param>
        /// <param name="vertexBuffers"></param>
        /// <param name="inputElements"></param>
        private void UpdateWindow(List<string> indexBuffer, List<List<string>> vertexBuffers, List<InputElement> inputElements)
        {
            System.Drawing.Graphics g = this.CreateGraphics();

            //columns and rows of index buffer table:
            DataGridViewTextBoxColumn valuesColumn = new DataGridViewTextBoxColumn();
            valuesColumn.HeaderText = "  Value  ";
            valuesColumn.Name = "Value";
            valuesColumn.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            valuesColumn.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            valuesColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            valuesColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
            IndexBufferDataTable.Columns.Add(valuesColumn);

            IndexBufferDataTable.RowHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            // The header width is measured on the largest row label, count plus offset. For
            // example, 250 indices at offset 1000 measure "1250", and 35 pixels of padding are
            // added.
            int headerWidth = (int)g.MeasureString((indexBuffer.Count + indexBufferOffset).ToString(), IndexBufferDataTable.RowHeadersDefaultCellStyle.Font).Width;
            IndexBufferDataTable.RowHeadersWidth = headerWidth + 35;
            IndexBufferDataTable.RowCount = indexBuffer.Count;

            // Suffixes are assigned by component position, so an element with ComponentCount 3
            // gets columns Name.x, Name.y and Name.z.
            string[] xyzw = new string[] { ".x", ".y", ".z", ".w" };

            //columns of of vertex buffer table:
            foreach (InputElement element in inputElements)
            {
                for (int i = 0; i < element.ComponentCount; i++)
                {
                    DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
                    column.HeaderText = element.Name + xyzw[i];
                    column.Name = element.Name + xyzw[i];
                    column.FillWeight = 0.000001F;
                    column.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                    column.DefaultCellStyle.Alignment = DataGridViewContentAlignment.BottomRight;
                    // The Tag links each column back to its input element so that
                    // VertexBufferDataTable_CellClick can select that element in the list box.
                    column.Tag = element;
                    VertexBufferDataTable.Columns.Add(column);
                }
            }

            VertexBufferDataTable.RowHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            headerWidth = (int)g.MeasureString((vertexBuffers.Count + vertexBufferOffset).ToString(),VertexBufferDataTable.RowHeadersDefaultCellStyle.Font).Width;
            VertexBufferDataTable.RowHeadersWidth = headerWidth + 35;
            VertexBufferDataTable.RowCount = vertexBuffers.Count;


            InputElementListBox.Items.Clear();
            // Clearing the text first means the box is blank when the layout is empty. Otherwise,
            // setting SelectedIndex to 0 raises SelectedIndexChanged, which shows the first
            // element's description.
            UpdateInputElementRichTextBox(string.Empty);
            foreach (InputElement element in inputElements)
            {
                InputElementListBox.Items.Add(element.Name);
            }
            if (inputElements.Count > 0)
            {    
                InputElementListBox.SelectedIndex = 0;
            }
        }

        private void UpdateInputElementRichTextBox(string text)
        {
            #region create RtfText
            /*
                Creates string of the form e.g. "{\\rtf\\ansi\\deff0{\\colortbl;\\red0\\green0\\blue0;}\\cf1 " + text + "}";
            
                Use the Rich Text Format to specify the colour of the text:
                "{\\rtf\\ansi\\deff0{\\colortbl;\\red0\\green0\\blue0;}\\cf1 " -> sets color of following text to black
                + text -> text we want - in this case, the description of an element of the input layout
                + "}" -> end of formatting

                Note that this is necessary, because richTextbox.Text doesn't change the text colour - this is the only way to produce differently coloured text.
            
             */
            #endregion
            string rtfText = "{\\rtf\\ansi\\deff0{\\colortbl;\\red0\\green0\\blue0;\\red255\\green0\\blue0;}\\cf2 " + warnings + "\\cf1 " + text + "}";
            // Newlines in either the warnings or the description become RTF paragraph breaks. In
            // the colour table, \cf1 is black and \cf2 is the red used for warnings.
            rtfText = rtfText.Replace("\n", "\\par ");
            InputElementRichTextBox.Rtf = rtfText;
        }

        private void InputElementListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The range check also covers SelectedIndex -1 after the list is cleared, which shows
            // only the warnings.
            if (InputElementListBox.SelectedIndex >= 0 && InputElementListBox.SelectedIndex < inputElements.Count)
            {
                UpdateInputElementRichTextBox(inputElements[InputElementListBox.SelectedIndex].Description);
            }
            else
            {
                UpdateInputElementRichTextBox(string.Empty);
            }
        }


        private void VertexBufferDataTable_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            if (e.RowIndex == -1)
            {
                e.Value = e.RowIndex;
            }
            else if (e.RowIndex >= 0 && e.RowIndex < vertexBuffers.Count)
            {
                // A row whose vertex has fewer values than there are columns leaves the extra
                // cells empty, because the column index is checked against that row's own list.
                List<string> buffer = vertexBuffers[e.RowIndex];
                if (e.ColumnIndex >= 0 && e.ColumnIndex < buffer.Count)
                {
                    e.Value = buffer[e.ColumnIndex];
                }
            }
        }

        private void VertexBufferDataTable_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex < 0 || e.ColumnIndex >= VertexBufferDataTable.Columns.Count)
            {
                return;
            }

            // Selecting the element by name raises SelectedIndexChanged, so the description box
            // follows the clicked column. Row-header clicks return early because their column
            // index is negative.
            InputElement element = VertexBufferDataTable.Columns[e.ColumnIndex].Tag as InputElement;
            
            if (element != null)
            {
                InputElementListBox.SelectedItem = element.Name;
            }

            IndexBufferDataTable.ClearSelection();
            IndexBufferDataTable.CurrentCell = null;

            // Reading a cell value in virtual mode goes through
            // IndexBufferDataTable_CellValueNeeded, so each row is compared by its index value.
            // With vertex row 5 and offset 100, every index row holding 105 is selected, and the
            // first match becomes the current cell so the grid scrolls to it.
            foreach (DataGridViewRow row in IndexBufferDataTable.Rows)
            {
                if (UInt32.Parse((string)row.Cells[0].Value) == (e.RowIndex + vertexBufferOffset))
                {
                    row.Selected = true;
                    if (IndexBufferDataTable.CurrentCell == null)
                    {
                        IndexBufferDataTable.CurrentCell = row.Cells[0];
                    }
                }
            }
        }

        private void IndexBufferDataTable_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Exactly one column exists only after UpdateWindow has built the index table, so
            // clicks on an empty grid do nothing.
            if (IndexBufferDataTable.Columns.Count != 1)
            {
                return;
            }
            if (e.RowIndex == -1)
            {
                return;
            }

            string indexText = IndexBufferDataTable.Rows[e.RowIndex].Cells[0].Value as string;

            if (indexText == null)
            {
                return;
            }           

            int index;
            if (Int32.TryParse(indexText, out index))
            {
                // The index value is converted to a vertex grid row by subtracting the vertex
                // offset. For example, value "105" with offset 100 selects vertex row 5, and
                // values outside the vertex rows select nothing there.
                index -= vertexBufferOffset;

                if (index >= 0 && index < VertexBufferDataTable.RowCount)
                {
                    VertexBufferDataTable.ClearSelection();
                    VertexBufferDataTable.Rows[index].Selected = true;
                    // Resetting CurrentCell before setting it to the target row moves the grid's
                    // focus and scroll position to that vertex.
                    VertexBufferDataTable.CurrentCell = null;
                    VertexBufferDataTable.CurrentCell = VertexBufferDataTable.Rows[index].Cells[0];
                }
            }


            //select all rows with the same index value
            foreach (DataGridViewRow row in this.IndexBufferDataTable.Rows)
            {
                if ((string)row.Cells[0].Value == indexText)
                {
                    row.Selected = true;
                }
            }
        }
        /// <summary>
        /// Row headers show buffer positions rather than grid positions. With indexBufferOffset
        /// 100, grid row 0 is labelled "100".
        /// </summary>
        private void IndexBufferDataTable_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            for (int i = e.RowIndex; i < e.RowIndex + e.RowCount; i++)
            {
                IndexBufferDataTable.Rows[i].HeaderCell.Value = (i + indexBufferOffset).ToString();
            }
        }

        /// <summary>
        /// This does the same labelling for vertex rows, using vertexBufferOffset, so vertex row
        /// numbers line up with the index values that refer to them.
        /// </summary>
        private void VertexBufferDataTable_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            for (int i = e.RowIndex; i < e.RowIndex + e.RowCount; i++)
            {
                VertexBufferDataTable.Rows[i].HeaderCell.Value = (i + vertexBufferOffset).ToString();
            }
        }
        #region Windows Form Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.IndexBufferLabel = new System.Windows.Forms.Label();
            this.VertexBufferLabel = new System.Windows.Forms.Label();
            this.IndexBufferDataTable = new System.Windows.Forms.DataGridView();
            this.VertexBufferDataTable = new System.Windows.Forms.DataGridView();
            this.InputElementGroupBox = new System.Windows.Forms.GroupBox();
            this.InputElementRichTextBox = new System.Windows.Forms.RichTextBox();
            this.InputElementListBox = new System.Windows.Forms.ListBox();
            this.inputTopologyLabel = new System.Windows.Forms.Label();
            this.inputTopologyTextbox = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.IndexBufferDataTable)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.VertexBufferDataTable)).BeginInit();
            this.InputElementGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // IndexBufferLabel
            // 
            this.IndexBufferLabel.AutoSize = true;
            this.IndexBufferLabel.Location = new System.Drawing.Point(9, 32);
            this.IndexBufferLabel.Name = "IndexBufferLabel";
            this.IndexBufferLabel.Size = new System.Drawing.Size(64, 13);
            this.IndexBufferLabel.TabIndex = 0;
            this.IndexBufferLabel.Text = "Index Buffer";
            // 
            // VertexBufferLabel
            // 
            this.VertexBufferLabel.AutoSize = true;
            this.VertexBufferLabel.Location = new System.Drawing.Point(174, 32);
            this.VertexBufferLabel.Name = "VertexBufferLabel";
            this.VertexBufferLabel.Size = new System.Drawing.Size(73, 13);
            this.VertexBufferLabel.TabIndex = 1;
            this.VertexBufferLabel.Text = "Vertex Buffers";
            // 
            // IndexBufferDataTable
            // 
            this.IndexBufferDataTable.AllowUserToAddRows = false;
            this.IndexBufferDataTable.AllowUserToDeleteRows = false;
            this.IndexBufferDataTable.AllowUserToResizeColumns = false;
            this.IndexBufferDataTable.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.IndexBufferDataTable.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.IndexBufferDataTable.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.IndexBufferDataTable.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.IndexBufferDataTable.Location = new System.Drawing.Point(12, 48);
            this.IndexBufferDataTable.Name = "IndexBufferDataTable";
            this.IndexBufferDataTable.ReadOnly = true;
            this.IndexBufferDataTable.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.IndexBufferDataTable.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.IndexBufferDataTable.ShowCellErrors = false;
            this.IndexBufferDataTable.ShowCellToolTips = false;
            this.IndexBufferDataTable.ShowEditingIcon = false;
            this.IndexBufferDataTable.ShowRowErrors = false;
            this.IndexBufferDataTable.Size = new System.Drawing.Size(156, 222);
            this.IndexBufferDataTable.TabIndex = 2;
            this.IndexBufferDataTable.VirtualMode = true;
            this.IndexBufferDataTable.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.IndexBufferDataTable_CellClick);
            this.IndexBufferDataTable.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.IndexBufferDataTable_CellValueNeeded);
            this.IndexBufferDataTable.RowsAdded += new System.Windows.Forms.DataGridViewRowsAddedEventHandler(this.IndexBufferDataTable_RowsAdded);
            // 
            // VertexBufferDataTable
            // 
            this.VertexBufferDataTable.AllowUserToAddRows = false;
            this.VertexBufferDataTable.AllowUserToDeleteRows = false;
            this.VertexBufferDataTable.AllowUserToResizeColumns = false;
            this.VertexBufferDataTable.AllowUserToResizeRows = false;
            dataGridViewCellStyle3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.VertexBufferDataTable.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle3;
            this.VertexBufferDataTable.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.VertexBufferDataTable.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.VertexBufferDataTable.Location = new System.Drawing.Point(177, 48);
            this.VertexBufferDataTable.MultiSelect = false;
            this.VertexBufferDataTable.Name = "VertexBufferDataTable";
            this.VertexBufferDataTable.ReadOnly = true;
            this.VertexBufferDataTable.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.VertexBufferDataTable.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.VertexBufferDataTable.ShowCellErrors = false;
            this.VertexBufferDataTable.ShowCellToolTips = false;
            this.VertexBufferDataTable.ShowEditingIcon = false;
            this.VertexBufferDataTable.ShowRowErrors = false;
            this.VertexBufferDataTable.Size = new System.Drawing.Size(301, 222);
            this.VertexBufferDataTable.TabIndex = 3;
            this.VertexBufferDataTable.VirtualMode = true;
            this.VertexBufferDataTable.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.VertexBufferDataTable_CellClick);
            this.VertexBufferDataTable.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.VertexBufferDataTable_CellValueNeeded);
            this.VertexBufferDataTable.RowsAdded += new System.Windows.Forms.DataGridViewRowsAddedEventHandler(this.VertexBufferDataTable_RowsAdded);
            // 
            // InputElementGroupBox
            // 
            this.InputElementGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.InputElementGroupBox.Controls.Add(this.InputElementRichTextBox);
            this.InputElementGroupBox.Controls.Add(this.InputElementListBox);
            this.InputElementGroupBox.Location = new System.Drawing.Point(12, 276);
            this.InputElementGroupBox.Name = "InputElementGroupBox";
            this.InputElementGroupBox.Size = new System.Drawing.Size(466, 149);
            this.InputElementGroupBox.TabIndex = 6;
            this.InputElementGroupBox.TabStop = false;
            this.InputElementGroupBox.Text = "Input Elements";
            // 
            // InputElementRichTextBox
            // 
            this.InputElementRichTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.InputElementRichTextBox.Location = new System.Drawing.Point(135, 19);
            this.InputElementRichTextBox.Name = "InputElementRichTextBox";
            this.InputElementRichTextBox.ReadOnly = true;
            this.InputElementRichTextBox.Size = new System.Drawing.Size(321, 120);
            this.InputElementRichTextBox.TabIndex = 2;
            this.InputElementRichTextBox.Text = "";
            // 
            // InputElementListBox
            // 
            this.InputElementListBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.InputElementListBox.FormattingEnabled = true;
            this.InputElementListBox.Location = new System.Drawing.Point(9, 19);
            this.InputElementListBox.Name = "InputElementListBox";
            this.InputElementListBox.Size = new System.Drawing.Size(120, 121);
            this.InputElementListBox.TabIndex = 0;
            this.InputElementListBox.SelectedIndexChanged += new System.EventHandler(this.InputElementListBox_SelectedIndexChanged);
            // 
            // inputTopologyLabel
            // 
            this.inputTopologyLabel.AutoSize = true;
            this.inputTopologyLabel.Location = new System.Drawing.Point(9, 12);
            this.inputTopologyLabel.Name = "inputTopologyLabel";
            this.inputTopologyLabel.Size = new System.Drawing.Size(81, 13);
            this.inputTopologyLabel.TabIndex = 7;
            this.inputTopologyLabel.Text = "Input Topology:";
            // 
            // inputTopologyTextbox
            // 
            this.inputTopologyTextbox.Location = new System.Drawing.Point(96, 9);
            this.inputTopologyTextbox.Name = "inputTopologyTextbox";
            this.inputTopologyTextbox.ReadOnly = true;
            this.inputTopologyTextbox.Size = new System.Drawing.Size(382, 20);
            this.inputTopologyTextbox.TabIndex = 8;
            // 
            // IndexAndVertexBufferWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(490, 437);
            this.Controls.Add(this.inputTopologyTextbox);
            this.Controls.Add(this.inputTopologyLabel);
            this.Controls.Add(this.InputElementGroupBox);
            this.Controls.Add(this.VertexBufferDataTable);
            this.Controls.Add(this.IndexBufferDataTable);
            this.Controls.Add(this.VertexBufferLabel);
            this.Controls.Add(this.IndexBufferLabel);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MinimumSize = new System.Drawing.Size(340, 400);
            this.Name = "IndexAndVertexBufferWindow";
            this.TabText = "Index And Vertex Buffer Window";
            this.Text = "Index And Vertex Buffer Window";
            ((System.ComponentModel.ISupportInitialize)(this.IndexBufferDataTable)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.VertexBufferDataTable)).EndInit();
            this.InputElementGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.Label IndexBufferLabel;
        private System.Windows.Forms.Label VertexBufferLabel;
        private System.Windows.Forms.DataGridView IndexBufferDataTable;
        private System.Windows.Forms.DataGridView VertexBufferDataTable;
        private System.Windows.Forms.GroupBox InputElementGroupBox;
        private System.Windows.Forms.ListBox InputElementListBox;
        private System.Windows.Forms.RichTextBox InputElementRichTextBox;
        private System.Windows.Forms.Label inputTopologyLabel;
        private System.Windows.Forms.TextBox inputTopologyTextbox;


    }
}
