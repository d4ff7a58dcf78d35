/*
 * Drives a profiler panel with two jobs. The Analyze button runs Monitor.Full and shows per-frame
 * CPU/GPU bars plus the analysis text. The lower area lets the user choose up to 200 counters from
 * a category tree and mirrors them into a list box. Tree nodes use their image index as a
 * tri-state check box: SetCounterCheckState pushes a state down to the leaves, keeps the list box
 * in step, then fixes up the ancestors. Each change sends the listed counters' indices to
 * FrameProfiler, which reports the pass count. Selections are stored as XML .csl files by name;
 * UpdateView builds the tree once per connection and then reloads the working selection that
 * ProfileButton_Click saves.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;

using Client.Properties;

namespace Client
{
    public class ProfileMonitorPublic : FeatureViewer
    {
        /// <summary>
        /// Cap on list box entries: CheckChildrenRecursive refuses inserts beyond it, LoadData
        /// stops checking leaves at it, and RefreshCounterLabel reports reaching it.
        /// </summary>
        const int MaxSelectedCounter = 200;
        /// <summary>
        /// RefreshCounterLabel appends " Total n" or " Max n" to this prefix.
        /// </summary>
        const string SelectedCounterStringFixed = "Selected Counters:";

	    /// <summary>
	    /// The constructor adds images in CounterTreeCheckState order (unchecked 0, partial 1,
	    /// checked 2), so a node's ImageIndex cast to the enum is its check state.
	    /// </summary>
	    private ImageList treeControlImages = new ImageList();
	    private ToolTip toolTip1 = new ToolTip();
	    /// <summary>
	    /// Shared by both mouse-move handlers. The list box stores a list position and the tree
	    /// stores a Counter.Index, with -1 meaning none. The tooltip text is only reassigned when
	    /// the hovered item changes.
	    /// </summary>
	    private int lastToolTipIndex = -1;
	    /// <summary>
	    /// Reused by SaveData and LoadData; the file holds only counter names, wrapped in
	    /// SelectedCounters.
	    /// </summary>
	    private XmlSerializer counterSerializer = new XmlSerializer(typeof(SelectedCounters));
	    /// <summary>
	    /// Path of the last file LoadData accepted; UpdateView only auto-loads the most recent
	    /// selection while this is null.
	    /// </summary>
	    private string fromFile;
	    /// <summary>
	    /// Set once the tree is filled and cleared by GPS2OnConnect, so the tree is rebuilt after
	    /// each connect.
	    /// </summary>
	    private bool doneFirstUpdate = false;
	    /// <summary>
	    /// BeforeExpand and BeforeCollapse carry no mouse position, so they hit-test this last
	    /// recorded location instead.
	    /// </summary>
	    private Point movedMousePosition;
	    /// <summary>
	    /// Count before the current tree click; RefreshCounterLabel compares it with the new count
	    /// to decide whether to report the limit.
	    /// </summary>
	    private int oldNumSelectedCounters = 0;

        //tree view image indices
        enum CounterTreeCheckState { CHECK_STATE_UNCHECKED = 0, CHECK_STATE_PARTIAL_CHECKED, CHECK_STATE_CHECKED};

		public ProfileMonitorPublic()
        {
            InitializeComponent();

            // Each bar gets its own ToolTip from CreateToolTip, separate from toolTip1, whose text
            // is swapped on mouse moves.
            CreateToolTip(cpuBar, "Frame CPU time when ignoring draw calls. (+ fps for this time)");
            CreateToolTip(gpuBar, "Frame GPU time. (+ fps for this time)");
            CreateToolTip(gpuBusyBar, "Percentage frame time the GPU was active");
            CreateToolTip(inDrawsBar, "Percentage of CPU time spent inside draw calls");

            // Delays are in milliseconds: toolTip1 text stays up for 30 s and appears 250 ms after
            // hovering.
            toolTip1.AutoPopDelay = 30000;
            toolTip1.InitialDelay = 250;
            toolTip1.ReshowDelay = 50;

            //Register the correct load/file save handler
            SupportedSaveFileFormats.Add("csl");

            // assign the help chms
            m_clientWindowHelp = new CHMHelp(this, "ProfilerRoot.html");

            treeControlImages.Images.Add(Resources.CheckBoxUnchecked);
            treeControlImages.Images.Add(Resources.CheckBoxPartialChecked);
            treeControlImages.Images.Add(Resources.CheckBoxChecked);
            counterTree.ImageList = treeControlImages;
            // Unchecked is set for both the normal and the selected image, so selecting a node
            // with the keyboard or mouse doesn't change its apparent check state.
            counterTree.ImageIndex = (int)CounterTreeCheckState.CHECK_STATE_UNCHECKED;
            counterTree.SelectedImageIndex = (int)CounterTreeCheckState.CHECK_STATE_UNCHECKED;
            selectedCountersLabel.Text = SelectedCounterStringFixed;
        }

	    /// <summary>
	    /// Clears old results, then asks FrameProfiler for counters and hardware info. It returns
	    /// false with a message on failure or when no counters exist. Past that point it returns
	    /// true, even if the auto-load of the recent selection fails. The tree is only built on the
	    /// first call after a connect.
	    /// </summary>
	    public override bool UpdateView(out string errorMessage)
	    {
            errorMessage = string.Empty;
            ResetAnalysis();			

		    // get the list of counters from the backend
		    List<Counter> availableCounters;
		    HWInfo hwInfo;
            if (!FrameProfiler.Instance.GetCounterInformation(out errorMessage, out availableCounters, out hwInfo))
		    {
                // Guarantees a non-empty message whenever false is returned from the backend
                // query.
                if (errorMessage == string.Empty) errorMessage = "Unable to get counter information.";
			    return false;
		    }

		    hardwareNameLabel.Text = hwInfo.description;
		    // if we don't have any counters available then there
		    // isn't much reason to do the rest..
		    if (availableCounters.Count == 0)
		    {
                errorMessage = "There are no available counters. This graphics card or driver is not supported.";
			    return false;
		    }

		    // Runs before the doneFirstUpdate check, so with ProfilerAutoAnalysis on, every
		    // UpdateView call (including each pause) repeats the analysis.
		    if (GlobalSettings.Instance.GetBoolData("ProfilerAutoAnalysis") == true)
            {
                MonitorButton_Click(monitorButton, new EventArgs()); 
            }

		    if (doneFirstUpdate)
		    {
			    // only fill the treeview the first time... if you
			    // heal the device, there may be new counters available,
			    // but for convenience, we don't update them all the time
			    return true;
		    }
		    doneFirstUpdate = true;

            // clear the selection list, if any
            selectedCountersListBox.Items.Clear();

            // Suppresses repainting while many nodes are added; paired with EndUpdate below.
            counterTree.BeginUpdate();

            // remove any nodes that may already exist
            counterTree.Nodes.Clear();

            // add top-level category
            TreeNode top = new TreeNode("All Counters", (int)CounterTreeCheckState.CHECK_STATE_UNCHECKED, (int)CounterTreeCheckState.CHECK_STATE_UNCHECKED);

            // add leaf-nodes for each counter available
            foreach (Counter counter in availableCounters)
            {
                // Every counter starts at the root and is then moved to its category node.
                TreeNode parentNode = top;
                if (counter.Category == string.Empty)
                {
                    // Writes "Misc" into the Counter object itself, so a blank category stays
                    // replaced after this call.
                    counter.Category = "Misc"; //catch all
                }

                // see if there's an existing category; otherwise, create one
                if (!parentNode.Nodes.ContainsKey(counter.Category))
                {
                    parentNode = top.Nodes.Add(counter.Category, counter.Category, (int)CounterTreeCheckState.CHECK_STATE_UNCHECKED);
                }
                else
                {
                    TreeNode[] matchingCategoryNode = top.Nodes.Find(counter.Category, false);
                    if(matchingCategoryNode.Length > 0)
                    {
                        parentNode = matchingCategoryNode[0];
                    }
                }

                // at this point, we've done the necessary work to be assured
                // that parentNode is valid, so add the leaf
                parentNode.Nodes.Add(counter.Name, counter.Name, (int)CounterTreeCheckState.CHECK_STATE_UNCHECKED).Tag = counter;
            }

            // The root is attached only after it is fully populated, inside the BeginUpdate block.
            counterTree.Nodes.Add(top);
            top.Expand();

            counterTree.EndUpdate();

            // Numbers leaves in tree display order. For example, category A with two counters and
            // B with one gives A's 0 and 1 and B's 2. CheckChildrenRecursive uses this to keep the
            // list box sorted like the tree.
            int clientIndex = 0;
            foreach(TreeNode counterCategoryFolder in top.Nodes)
            {
                if(counterCategoryFolder.Nodes != null)
                {
                    // The cast relies on the tree built above, where every node under a category
                    // is a leaf whose Tag is a Counter.
                    foreach (object subCounterNode in counterCategoryFolder.Nodes)
                    {
                        //Counters are leafs whose tags are set to their Counter
                        ((subCounterNode as TreeNode).Tag as Counter).ClientIndex = clientIndex++;
                    }
                }
            }		    

            // Reloads the working selection that ProfileButton_Click saves. LoadData sets fromFile
            // on success, and the reset right after keeps it null, so the next rebuild reloads it
            // again. LoadData's message replaces errorMessage even though true is returned.
            if (fromFile == null)
            {
                LoadData(MainForm.Instance.GetConfigFileLocation() + "\\MostRecentCounterSelection.csl", out errorMessage);
                fromFile = null;
            }

            return true;
	    }
        /// <summary>
        /// Serializes the selected counters
        /// </summary>
        /// <param name="filename">File to output serialized counter selection</param>
        /// <param name="errorMessage">Error message returned in case of error</param>
        /// <returns></returns>
        public override bool SaveData(string filename, out string errorMessage)
        {
            // Only names are written, in list box order; LoadData matches them against tree node
            // keys, so the file works across devices with different counter indices.
            SelectedCounters currentSelection = new SelectedCounters();
            TextWriter WriteFileStream;

            try
            {
                // Any exception from opening, writing or serializing is caught below and turned
                // into a fixed message; the exception details are dropped.
                WriteFileStream = new StreamWriter(filename);

                foreach (Counter c in selectedCountersListBox.Items)
                {
                    SelectedCounter serializableEntry = new SelectedCounter();
                    serializableEntry.Name = c.Name;
                    currentSelection.Counters.Add(serializableEntry);
                }

                counterSerializer.Serialize(WriteFileStream, currentSelection);
                WriteFileStream.Close();
            }
            catch
            {
                errorMessage = "Unable to serialize the selected counters";
                return false;
            }

            errorMessage = string.Empty;
            return true;
        }

        /// <summary>
        /// Load counters selection
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public override bool LoadData(string filename, out string errorMessage)
        {
            // Sequence: check extension, check file, deserialize, require a connection, ensure the
            // tree exists, clear all checks, check matching leaves up to the cap, repaint, push to
            // the server, remember the path. Each early exit returns false with the selection left
            // as it was, except the connection-free steps, which touch nothing.
            errorMessage = string.Empty;

            // Make sure we're doing this the right way
            //
            if (!filename.EndsWith(".csl"))
            {
                errorMessage = "Invalid filetype. Expecting *.csl";
                return false;
            }

            //Not treated as an error as it is not possible to test for the existance of file
            //before performing fill file view window. This window pops up whenever save/load actions
            //are selected
            if( !File.Exists(filename) )
            {
                errorMessage = string.Empty;
                return false;
            }

            SelectedCounters loadedCounterSelection = null;
            try
            {

                // Un-serialize the counters that were selected
                //
                using (TextReader ReadFileStream = new StreamReader(filename))
                {
                    loadedCounterSelection = counterSerializer.Deserialize(ReadFileStream) as SelectedCounters;
                }
            }
            catch
            {
                errorMessage = "Failed to read contents of the counter selection file at: " + filename;
                return false;
            }

            // Check to see we are currently connected so we can validate the counter selection
            //
            if (!ConnectionManager.Instance.Connected)
            {
                errorMessage = "Please connect to the server. The loaded counters must be verified.";
                return false;
            }

            // Update our view to get the latest available counters
            //
            if (counterTree.Nodes.Count == 0 && !UpdateView(out errorMessage))
            {
                // UpdateView only runs here for an empty tree; when UpdateView itself calls
                // LoadData the tree is already filled, so the two don't recurse.
                return false;
            }

            // Disable all currently selected counters
            //
            if (counterTree.Nodes.Count > 0)
            {
                // Unchecking the root walks every node and removes every counter from the list
                // box, so the file replaces the selection rather than adding to it.
                SetCounterCheckState(counterTree.Nodes[0], CounterTreeCheckState.CHECK_STATE_UNCHECKED);
            }

            // Collects names with no node in the current tree; they are skipped silently.
            List<string> UnmatchedCounters = new List<string>();
            int NumSelected = 0;
            foreach(SelectedCounter counter in loadedCounterSelection.Counters)
            {
                // Searching all depths also matches a category node whose key equals the name; the
                // leaf test below ignores such nodes.
                TreeNode[] nodes = counterTree.Nodes.Find(counter.Name, true);
                if (nodes.Length == 0)
                {
                    UnmatchedCounters.Add(counter.Name);
                }
                else
                {
                    foreach(TreeNode node in nodes)
                    {
                        // Only leaves count, and the counter caps the total. For example, a file
                        // naming 250 matching counters checks the first 200 in file order.
                        if ((node.GetNodeCount(true) == 0) && (NumSelected < MaxSelectedCounter))
                        {
                            SetCounterCheckState(node, CounterTreeCheckState.CHECK_STATE_CHECKED);
                            NumSelected++;
                        }
                    }
                }
            }
            // Image index changes are not repainted on their own.
            counterTree.Refresh();

            // Updates the backend and the passes label with the loaded selection.
            SendSelectedCountersToServer();

            fromFile = filename;
            return true;
        }

        /// <summary>
        /// Refreshes the tree source only on a Playing to Paused transition; the result and message
        /// are discarded.
        /// </summary>
        public override void GPS2OnPause(PauseEventArgs e)
        {
            // only do it when we change from playing -> paused
            if ((e.PreviousState == TimeControlStateValue.Playing) &&
                (e.NewState == TimeControlStateValue.Paused))
            {
                string s;
                UpdateView(out s); // currently : GDT overkill to get updated list of available counter
            }
        }

        public override void GPS2Enabled(bool enabled)
        {
            base.Enabled = enabled;
        }

        public override void GPS2OnConnect(bool connected)
        {
            // Forces the next UpdateView to rebuild the tree and reload the recent selection.
            doneFirstUpdate = false;
        }

        /// <summary>
        /// Creates a fresh ToolTip per control with a long display time. ShowAlways shows it even
        /// when the form is not active.
        /// </summary>
        private void CreateToolTip(System.Windows.Forms.Control c, string s)
        {
            // setup the hover-over tooltip
            var t = new ToolTip();
            t.AutoPopDelay = 32767;
            t.ShowAlways = true;
            t.SetToolTip(c, s);
        }

	    /// <summary>
	    /// Zeroes the four bars and labels and clears the text box so stale results aren't shown
	    /// while counters are re-queried.
	    /// </summary>
	    private void ResetAnalysis()
	    {
		    cpuBar.Value = 0;
		    gpuBar.Value = 0;
            gpuBusyBar.Value = 0;
		    inDrawsBar.Value = 0;

		    cpuLabel.Text = "0 ms";
		    gpuLabel.Text = "0 ms";
		    gpuBusyLabel.Text = "0 %";
		    inDrawsLabel.Text = "0 %";

		    resultTextBox.Text = string.Empty;
	    }

        /// <summary>
        /// Shows a wait form and brings the profiled application forward while Monitor.Full runs.
        /// On both success and failure it brings the main window back and hides the wait form
        /// before showing results or the error.
        /// </summary>
        private void MonitorButton_Click(object sender, EventArgs e)
        {
	        WaitForm wfm = new WaitForm();
		    wfm.Show("Analyzing...", MainForm.Instance);
		    ConnectionManager.Instance.BringApplicationToForeground();
            string errorMessage;
            MonitorResult results;
            if (Monitor.Full(ServerComms.Instance, out errorMessage, out results) == false)
            {
                MainForm.Instance.BringToForeground();
                wfm.Hide();
                MainForm.Instance.ReportError(errorMessage, string.Empty);
                return;
            }

		    MainForm.Instance.BringToForeground();
            wfm.Hide();

            // The bars keep the ProgressBar default range of 0 to 100, so the percentage fields
            // are assigned directly.
            cpuBar.Value = results.cpuPct;
		    cpuLabel.Text = results.cpuString;

            gpuBar.Value = results.gpuPct;
            gpuLabel.Text = results.gpuString;

            gpuBusyBar.Value = results.gpuBusyPct;
		    gpuBusyLabel.Text = results.gpuBusyString;

            inDrawsBar.Value = results.inDrawsPct;
		    inDrawsLabel.Text = results.inDrawsString;

		    // The analysis and the result are separated by one blank line.
		    resultTextBox.Text = results.analysis + Environment.NewLine + Environment.NewLine + results.result;
        }

        /// <summary>
        /// Sends each listed counter's backend Index (not its ClientIndex) in list order. On
        /// success the label shows the pass count the backend returns; on failure the error is
        /// reported and the label keeps its old value.
        /// </summary>
        private void SendSelectedCountersToServer()
        {
           List<int> selectedCounters = new List<int>();
           foreach (Counter counter in selectedCountersListBox.Items)
           {
               selectedCounters.Add(counter.Index);
           }

            string errorMessage;
            int passes;
           if (!FrameProfiler.Instance.SelectCounters(out errorMessage, ref selectedCounters, out passes))
           {
               MainForm.Instance.ReportError(errorMessage, string.Empty);
               return;
           }

		    passesLabel.Text = "Passes Required: " + passes.ToString();
        }

        /// <summary>
        /// Only clicks on a node's check image change anything. A checked or partial node becomes
        /// unchecked, and an unchecked node becomes checked along with its whole subtree.
        /// </summary>
        private void CounterTree_MouseClick(object sender, MouseEventArgs e)
        {
            // Get the node the user clicked
            TreeViewHitTestInfo hitTestInfo = counterTree.HitTest(e.Location);
            if (hitTestInfo.Node == null)
                return;

            // For a category or root click below the cap, the stored count is lowered by one. For
            // example, with 199 selected, a category click stores 198, and filling to 200 then
            // triggers the limit message in RefreshCounterLabel. A single leaf click stores 199
            // and does not.
            oldNumSelectedCounters = selectedCountersListBox.Items.Count;
            if (hitTestInfo.Node.Nodes.Count > 0 && oldNumSelectedCounters < MaxSelectedCounter)
                oldNumSelectedCounters--;

            // Manually capture image clicks and deal with the parent/child propagation:
            // Parent becomes partially checked if at least 1 child is checked, we stop propagating at "count" nodes
            if (hitTestInfo.Location == TreeViewHitTestLocations.Image)
            {
                if(hitTestInfo.Node.ImageIndex == (int)CounterTreeCheckState.CHECK_STATE_CHECKED ||
                    hitTestInfo.Node.ImageIndex == (int)CounterTreeCheckState.CHECK_STATE_PARTIAL_CHECKED)
                {
                    SetCounterCheckState(hitTestInfo.Node, CounterTreeCheckState.CHECK_STATE_UNCHECKED);
                }
                else
                {
                    SetCounterCheckState(hitTestInfo.Node, CounterTreeCheckState.CHECK_STATE_CHECKED);
                }

                // Need to manually refresh image now
                counterTree.Refresh();
                SendSelectedCountersToServer();
            }
        }

        /// <summary>
        /// The downward pass may demote checked to unchecked when the cap is hit, and the upward
        /// pass uses that returned state. The label is then refreshed using the
        /// oldNumSelectedCounters left by the last tree click.
        /// </summary>
        private void SetCounterCheckState(TreeNode node, CounterTreeCheckState checkStateImageIndex)
        {
            //Check and propagate child node
            checkStateImageIndex = CheckChildrenRecursive(node, checkStateImageIndex);
            
            //Propagate new checked state to all parent node up the hierarchy
            CheckParentRecursive(node, checkStateImageIndex);   

            RefreshCounterLabel();
        }

        /// <summary>
        /// Sets the node's image, then syncs the list box for a leaf or checks the cap for an inner
        /// node. It recurses into the children with the possibly demoted state and marks the node
        /// partial if any descendant differs. It returns the node's own state, never partial.
        /// </summary>
        private CounterTreeCheckState CheckChildrenRecursive(TreeNode node, CounterTreeCheckState checkStateImageIndex)
        {
            node.ImageIndex = (int)checkStateImageIndex;
            node.SelectedImageIndex = (int)checkStateImageIndex;

            if (node.Nodes.Count == 0)
            {
                if (checkStateImageIndex == CounterTreeCheckState.CHECK_STATE_CHECKED)
                {
                    // The Contains test prevents a duplicate entry when an already-listed leaf is
                    // checked again.
                    if (selectedCountersListBox.Items.Contains(node.Tag as Counter) == false)
                    {
                        // The insert position is the number of listed counters with a smaller
                        // ClientIndex. For example, with ClientIndex 0, 3 and 7 listed, inserting
                        // 5 gives position 2, keeping tree order.
                        int index = 0;
                        foreach (Counter c in selectedCountersListBox.Items)
                        {
                            if (c.ClientIndex < (node.Tag as Counter).ClientIndex)
                            {
                                index++;
                            }
                        }

                        if (selectedCountersListBox.Items.Count < MaxSelectedCounter)
                        {
                            selectedCountersListBox.Items.Insert(index, node.Tag);
                        }
                        else
                        {
                            // Refused when full: the leaf reverts to unchecked and returns
                            // unchecked so its ancestors don't show it as checked.
                            node.Checked = false;
                            node.ImageIndex = (int)CounterTreeCheckState.CHECK_STATE_UNCHECKED;
                            node.SelectedImageIndex = (int)CounterTreeCheckState.CHECK_STATE_UNCHECKED;

                            checkStateImageIndex = CounterTreeCheckState.CHECK_STATE_UNCHECKED;
                        }
                    }
                }
                else if (checkStateImageIndex == CounterTreeCheckState.CHECK_STATE_UNCHECKED)
                {
                    // Removes every occurrence of the counter, not just the first.
                    while (selectedCountersListBox.Items.Contains(node.Tag as Counter))
                    {
                        selectedCountersListBox.Items.Remove(node.Tag as Counter);
                    }
                }
            }
            else
            {
                // check if 200 is already reached, don't add new parent node items since children will be added otherwise
                if(selectedCountersListBox.Items.Count >= MaxSelectedCounter)
                {
                    // An inner node is refused when the list is full. Its children are then walked
                    // with the unchecked state, which also removes any of their counters already
                    // listed.
                    node.Checked = false;
                    node.ImageIndex = (int)CounterTreeCheckState.CHECK_STATE_UNCHECKED;
                    node.SelectedImageIndex = (int)CounterTreeCheckState.CHECK_STATE_UNCHECKED;

                    checkStateImageIndex = CounterTreeCheckState.CHECK_STATE_UNCHECKED;
                }
            }

            // The children's returned states are ignored here; any leaf refused partway is caught
            // by the partial test below.
            foreach (TreeNode childNode in node.Nodes)
            {
                CheckChildrenRecursive(childNode, checkStateImageIndex);
            }

            //If some children are checked but not all then set node state to partial and propagate
            if(node.Nodes.Count > 0
                && AreAllChildrenSameRecursive(node, checkStateImageIndex) == false )
            {
                // For example, checking a five-leaf category with 197 selected lists three leaves,
                // refuses two, and shows the category as partial.
                node.ImageIndex = (int)CounterTreeCheckState.CHECK_STATE_PARTIAL_CHECKED;
                node.SelectedImageIndex = (int)CounterTreeCheckState.CHECK_STATE_PARTIAL_CHECKED;
            }

            return checkStateImageIndex;
        }

        /// <summary>
        /// Compares the parent's direct children against the same state at every level and climbs
        /// to the root. A partial node therefore differs from a checked or unchecked state, which
        /// makes each higher ancestor partial as well.
        /// </summary>
        private void CheckParentRecursive(TreeNode node, CounterTreeCheckState checkStateImageIndex)
        {
            if (node.Parent != null)
            {
                bool allChildrenSame = true;
                foreach (TreeNode childNode in node.Parent.Nodes)
                {
                    if (childNode.ImageIndex != (int)checkStateImageIndex)
                    {
                        allChildrenSame = false;
                        break;
                    }
                }
                if (allChildrenSame == false)
                {
                    node.Parent.ImageIndex = (int)CounterTreeCheckState.CHECK_STATE_PARTIAL_CHECKED;
                    node.Parent.SelectedImageIndex = (int)CounterTreeCheckState.CHECK_STATE_PARTIAL_CHECKED;
                }
                else
                {
                    node.Parent.ImageIndex = (int)checkStateImageIndex;
                    node.Parent.SelectedImageIndex = (int)checkStateImageIndex;
                }

                CheckParentRecursive(node.Parent, checkStateImageIndex);
            }
        }

        /// <summary>
        /// Depth-first test that every descendant's image equals the state. It stops at the first
        /// mismatch; a node with no children yields true.
        /// </summary>
        private bool AreAllChildrenSameRecursive(TreeNode node, CounterTreeCheckState checkStateImageIndex)
        {
            bool allChildrenSame = true;
            foreach (TreeNode childNode in node.Nodes)
            {
                if (childNode.ImageIndex != (int)checkStateImageIndex)
                {
                    allChildrenSame = false;
                    break;
                }

                allChildrenSame = AreAllChildrenSameRecursive(childNode, checkStateImageIndex);
                if(allChildrenSame == false)
                {
                    break;
                }
            }

            return allChildrenSame;
        }

        /// <summary>
        /// IndexFromPoint gives -1 off any item. The tooltip shows the hovered counter's
        /// Description and is reassigned only when the position changes. When ProfilerShowToolTips
        /// is off, the text is cleared on every move.
        /// </summary>
        private void SelectedCountersListBox_MouseMove(object sender, MouseEventArgs e)
        {
            if (GlobalSettings.Instance.GetBoolData("ProfilerShowToolTips"))
            {

                int selectedIndex = selectedCountersListBox.IndexFromPoint(e.Location);
                if (selectedIndex > -1 && selectedIndex < selectedCountersListBox.Items.Count)
                {
                    if (selectedIndex != lastToolTipIndex)
                    {
                        toolTip1.SetToolTip(selectedCountersListBox, (selectedCountersListBox.Items[selectedIndex] as Counter).Description);
                    }
                }
                lastToolTipIndex = selectedIndex;
            }
            else
            {
                toolTip1.SetToolTip(selectedCountersListBox, string.Empty);
            }
        }

        /// <summary>
        /// Unchecks by name through the tree, so SetCounterCheckState removes the list entry and
        /// fixes ancestor images. The backend is then updated.
        /// </summary>
        private void SelectedCountersListBox_DoubleClick(object sender, EventArgs e)
        {
            if (selectedCountersListBox.SelectedIndex != -1)
            {
                // Match name instead of pointer since we can load counter a file
                string counterName = (selectedCountersListBox.SelectedItem as Counter).Name;
                foreach(TreeNode nodeToUnCheck in counterTree.Nodes.Find(counterName, true))
                {
                    SetCounterCheckState(nodeToUnCheck, CounterTreeCheckState.CHECK_STATE_UNCHECKED);
                }

                counterTree.Refresh();
                SendSelectedCountersToServer();
            }
        }

        /// <summary>
        /// The default name comes from GetSaveFilename. Cancelling does nothing, and save failures
        /// are reported.
        /// </summary>
        private void SaveSelectionButton_Click(object sender, EventArgs e)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.FileName = GetSaveFilename();
            saveFileDialog.Filter = "Counter Selection Files (*.csl)|*.csl";
            string errorMessage;
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                if (!SaveData(saveFileDialog.FileName, out errorMessage))
                {
                    MainForm.Instance.ReportError(errorMessage, string.Empty);
                }
            }
        }

        /// <summary>
        /// A successful LoadData has already sent the selection to the backend; only failures are
        /// reported here.
        /// </summary>
        private void LoadSelectionButton_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "Counter Selection File (*.csl)|*.csl";

            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                if (openFileDialog.CheckFileExists == false)
                {
                    MainForm.Instance.ReportError("Error, file to load does not exist.", string.Empty);
                }
                else
                {
                    // only synch the data with the server if it was SUCCESSFULLY loaded.
                    string errorMessage;
                    if (LoadData(openFileDialog.FileName, out errorMessage) == false)
                    {
                        MainForm.Instance.ReportError(errorMessage, string.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Requires a paused application and a non-empty selection. It saves the working selection
        /// to the config folder, ignoring any save error, and re-sends the selection before opening
        /// the profile window.
        /// </summary>
        private void ProfileButton_Click(object sender, EventArgs e)
        {
            // force pause on transition
            if (!TimeControlManager.Instance.Paused)
            {
                MainForm.Instance.ReportError("Please pause the application before profiling.", string.Empty);
                return;
            }

            // also verify that counters are selected
            if (selectedCountersListBox.Items.Count == 0)
            {
                MainForm.Instance.ReportError("Please select at least one counter before profiling.", string.Empty);
                return;
            }

            // make sure the most recent (aka working) selection is saved to disk
            //
            string saveErrorMessage;
            SaveData(MainForm.Instance.GetConfigFileLocation() + "\\MostRecentCounterSelection.csl", out saveErrorMessage);
            
            SendSelectedCountersToServer();
            
            // GO!
            MainForm.Instance.OpenProfileWindow();                      
        }

        /// <summary>
        /// The position is recorded even when tooltips are off, because the expand and collapse
        /// handlers always need it.
        /// </summary>
        private void CounterTree_MouseMove(object sender, MouseEventArgs e)
        {
            //Save position for until/timeout to differenciate expand/collapse by arrow cell or by image click cell
            movedMousePosition = e.Location;

            if (GlobalSettings.Instance.GetBoolData("ProfilerShowToolTips"))
            {
                TreeViewHitTestInfo hitTestInfo = counterTree.HitTest(e.Location);

                // Test whether we are over a tooltip and wether we are on leaf node,
                if (hitTestInfo.Location == TreeViewHitTestLocations.Label
                    && hitTestInfo.Node.Nodes.Count == 0)
                {
                    // Leaf tooltips are tracked by Counter.Index, so moving within the same label
                    // doesn't reset the text.
                    if ((hitTestInfo.Node.Tag as Counter).Index != lastToolTipIndex)
                    {
                        toolTip1.SetToolTip(counterTree, (hitTestInfo.Node.Tag as Counter).Description);
                        lastToolTipIndex = (hitTestInfo.Node.Tag as Counter).Index;
                    }
                }
                else
                {
                    toolTip1.SetToolTip(counterTree, string.Empty);
                    lastToolTipIndex = -1;
                }
            }
        }

        //Cancel node expand triggered while the mouse is over the check image
        private void CounterTree_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            // Cancels when the last pointer position is over a node's image, so a click aimed at a
            // check box toggles checks without also expanding the node.
            if (counterTree.HitTest(movedMousePosition).Location == TreeViewHitTestLocations.Image)
            {
                e.Cancel = true;
            }            
        }
        //Cancel node collapse triggered while the mouse is over the check image
        private void CounterTree_BeforeCollapse(object sender, TreeViewCancelEventArgs e)
        {
            // Same test as BeforeExpand, for collapsing.
            if (counterTree.HitTest(movedMousePosition).Location == TreeViewHitTestLocations.Image)
            {
                e.Cancel = true;
            }    
        }

        /// <summary>
        /// Below the cap it shows "Total n". At exactly the cap it shows "Max n" and reports the
        /// limit if the click started below 199 or already at the cap. For example, clicking while
        /// 200 are listed gives old 200, so invalidAdd is true and the message appears.
        /// </summary>
        void RefreshCounterLabel()
        {
            int currentNumSelectedCounters = selectedCountersListBox.Items.Count;

            if (currentNumSelectedCounters < MaxSelectedCounter)
            {
                selectedCountersLabel.Text = SelectedCounterStringFixed + string.Format(" Total {0}", currentNumSelectedCounters);
            }
            else if (currentNumSelectedCounters == MaxSelectedCounter)
            {
                selectedCountersLabel.Text = SelectedCounterStringFixed + string.Format(" Max {0}", currentNumSelectedCounters);
                bool reachedLastCounter = oldNumSelectedCounters < MaxSelectedCounter-1 && currentNumSelectedCounters >= MaxSelectedCounter;
                bool invalidAdd = oldNumSelectedCounters >= MaxSelectedCounter;

                if (reachedLastCounter || invalidAdd)
                    MainForm.Instance.ReportError(string.Format("Maximum number of selected counter is {0}", MaxSelectedCounter), string.Empty);
            }
        }

        /// <summary>
        /// Disposes the components container when present, then the base panel.
        /// </summary>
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
        /// Builds a top group with four bar and label rows at 25% each, the Analyze button, a
        /// results box spanning three rows and the hardware label. A bottom group holds a split
        /// container of tree and list plus a button column. The event handlers are wired here, with
        /// layout suspended until the end.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.inDrawsLabel = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.inDrawsBar = new System.Windows.Forms.ProgressBar();
            this.gpuBusyBar = new System.Windows.Forms.ProgressBar();
            this.gpuBusyLabel = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.gpuBar = new System.Windows.Forms.ProgressBar();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.cpuBar = new System.Windows.Forms.ProgressBar();
            this.cpuLabel = new System.Windows.Forms.Label();
            this.gpuLabel = new System.Windows.Forms.Label();
            this.resultTextBox = new System.Windows.Forms.TextBox();
            this.monitorButton = new System.Windows.Forms.Button();
            this.hardwareNameLabel = new System.Windows.Forms.Label();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.profileButton = new System.Windows.Forms.Button();
            this.loadSelectionButton = new System.Windows.Forms.Button();
            this.saveSelectionButton = new System.Windows.Forms.Button();
            this.passesLabel = new System.Windows.Forms.Label();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.AvailableCountersTableLayout = new System.Windows.Forms.TableLayoutPanel();
            this.counterTree = new System.Windows.Forms.TreeView();
            this.availableCountersLabel = new System.Windows.Forms.Label();
            this.SelectedCountersTableLayout = new System.Windows.Forms.TableLayoutPanel();
            this.selectedCountersLabel = new System.Windows.Forms.Label();
            this.selectedCountersListBox = new System.Windows.Forms.ListBox();
            this.tableLayoutPanel4.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.AvailableCountersTableLayout.SuspendLayout();
            this.SelectedCountersTableLayout.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel4
            // 
            this.tableLayoutPanel4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.tableLayoutPanel4.AutoSize = true;
            this.tableLayoutPanel4.ColumnCount = 1;
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel4.Controls.Add(this.groupBox1, 0, 0);
            this.tableLayoutPanel4.Controls.Add(this.groupBox3, 0, 1);
            this.tableLayoutPanel4.Location = new System.Drawing.Point(3, 2);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            this.tableLayoutPanel4.RowCount = 2;
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel4.Size = new System.Drawing.Size(1127, 666);
            this.tableLayoutPanel4.TabIndex = 33;
            // 
            // groupBox1
            // 
            // Fixed height: under Mono, sized to its table of percentage rows it grew at each layout.
            this.groupBox1.AutoSize = false;
            this.groupBox1.Controls.Add(this.tableLayoutPanel3);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox1.Location = new System.Drawing.Point(3, 3);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(1121, 147);
            this.groupBox1.TabIndex = 19;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Per-Frame Data";
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.AutoSize = true;
            this.tableLayoutPanel3.ColumnCount = 6;
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel3.Controls.Add(this.inDrawsLabel, 2, 1);
            this.tableLayoutPanel3.Controls.Add(this.label3, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.inDrawsBar, 1, 1);
            this.tableLayoutPanel3.Controls.Add(this.gpuBusyBar, 1, 3);
            this.tableLayoutPanel3.Controls.Add(this.gpuBusyLabel, 2, 3);
            this.tableLayoutPanel3.Controls.Add(this.label7, 0, 1);
            this.tableLayoutPanel3.Controls.Add(this.gpuBar, 1, 2);
            this.tableLayoutPanel3.Controls.Add(this.label4, 0, 2);
            this.tableLayoutPanel3.Controls.Add(this.label5, 0, 3);
            this.tableLayoutPanel3.Controls.Add(this.cpuBar, 1, 0);
            this.tableLayoutPanel3.Controls.Add(this.cpuLabel, 2, 0);
            this.tableLayoutPanel3.Controls.Add(this.gpuLabel, 2, 2);
            this.tableLayoutPanel3.Controls.Add(this.resultTextBox, 4, 1);
            this.tableLayoutPanel3.Controls.Add(this.monitorButton, 4, 0);
            this.tableLayoutPanel3.Controls.Add(this.hardwareNameLabel, 5, 0);
            this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel3.Location = new System.Drawing.Point(3, 16);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 4;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel3.Size = new System.Drawing.Size(1115, 128);
            this.tableLayoutPanel3.TabIndex = 33;
            // 
            // inDrawsLabel
            // 
            this.inDrawsLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.inDrawsLabel.AutoSize = true;
            this.inDrawsLabel.Location = new System.Drawing.Point(168, 32);
            this.inDrawsLabel.Name = "inDrawsLabel";
            this.inDrawsLabel.Size = new System.Drawing.Size(103, 32);
            this.inDrawsLabel.TabIndex = 23;
            this.inDrawsLabel.Text = "00 %";
            this.inDrawsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(3, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(53, 32);
            this.label3.TabIndex = 14;
            this.label3.Text = "CPU";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // inDrawsBar
            // 
            this.inDrawsBar.Dock = System.Windows.Forms.DockStyle.Fill;
            this.inDrawsBar.Location = new System.Drawing.Point(62, 35);
            this.inDrawsBar.Name = "inDrawsBar";
            this.inDrawsBar.Size = new System.Drawing.Size(100, 26);
            this.inDrawsBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.inDrawsBar.TabIndex = 21;
            // 
            // gpuBusyBar
            // 
            this.gpuBusyBar.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gpuBusyBar.Location = new System.Drawing.Point(62, 99);
            this.gpuBusyBar.Name = "gpuBusyBar";
            this.gpuBusyBar.Size = new System.Drawing.Size(100, 26);
            this.gpuBusyBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.gpuBusyBar.TabIndex = 19;
            // 
            // gpuBusyLabel
            // 
            this.gpuBusyLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gpuBusyLabel.AutoSize = true;
            this.gpuBusyLabel.Location = new System.Drawing.Point(168, 96);
            this.gpuBusyLabel.Name = "gpuBusyLabel";
            this.gpuBusyLabel.Size = new System.Drawing.Size(103, 32);
            this.gpuBusyLabel.TabIndex = 20;
            this.gpuBusyLabel.Text = "00 %";
            this.gpuBusyLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label7
            // 
            this.label7.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(3, 32);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(53, 32);
            this.label7.TabIndex = 22;
            this.label7.Text = "InDraws";
            this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // gpuBar
            // 
            this.gpuBar.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gpuBar.Location = new System.Drawing.Point(62, 67);
            this.gpuBar.Name = "gpuBar";
            this.gpuBar.Size = new System.Drawing.Size(100, 26);
            this.gpuBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.gpuBar.TabIndex = 13;
            // 
            // label4
            // 
            this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(3, 64);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(53, 32);
            this.label4.TabIndex = 15;
            this.label4.Text = "GPU";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label5
            // 
            this.label5.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(3, 96);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(53, 32);
            this.label5.TabIndex = 18;
            this.label5.Text = "GPUBusy";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cpuBar
            // 
            this.cpuBar.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cpuBar.Location = new System.Drawing.Point(62, 3);
            this.cpuBar.Name = "cpuBar";
            this.cpuBar.Size = new System.Drawing.Size(100, 26);
            this.cpuBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.cpuBar.TabIndex = 12;
            // 
            // cpuLabel
            // 
            this.cpuLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cpuLabel.AutoSize = true;
            this.cpuLabel.Location = new System.Drawing.Point(168, 0);
            this.cpuLabel.Name = "cpuLabel";
            this.cpuLabel.Size = new System.Drawing.Size(103, 32);
            this.cpuLabel.TabIndex = 16;
            this.cpuLabel.Text = "00.00 ms (00.00 fps)";
            this.cpuLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // gpuLabel
            // 
            this.gpuLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gpuLabel.AutoSize = true;
            this.gpuLabel.Location = new System.Drawing.Point(168, 64);
            this.gpuLabel.Name = "gpuLabel";
            this.gpuLabel.Size = new System.Drawing.Size(103, 32);
            this.gpuLabel.TabIndex = 17;
            this.gpuLabel.Text = "00.00 ms (00.00 fps)";
            this.gpuLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // resultTextBox
            // 
            this.tableLayoutPanel3.SetColumnSpan(this.resultTextBox, 2);
            this.resultTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.resultTextBox.Location = new System.Drawing.Point(297, 35);
            this.resultTextBox.Multiline = true;
            this.resultTextBox.Name = "resultTextBox";
            this.resultTextBox.ReadOnly = true;
            this.tableLayoutPanel3.SetRowSpan(this.resultTextBox, 3);
            this.resultTextBox.Size = new System.Drawing.Size(815, 90);
            this.resultTextBox.TabIndex = 18;
            this.resultTextBox.Text = "Application is GPU bound, although the graphics card is not fully utilized.\r\nThe" +
    "re is some other text in this box too";
            // 
            // monitorButton
            // 
            this.monitorButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.monitorButton.Location = new System.Drawing.Point(297, 3);
            this.monitorButton.Name = "monitorButton";
            this.monitorButton.Size = new System.Drawing.Size(75, 23);
            this.monitorButton.TabIndex = 16;
            this.monitorButton.Text = "Analyze";
            this.monitorButton.UseVisualStyleBackColor = true;
            this.monitorButton.Click += new System.EventHandler(this.MonitorButton_Click);
            // 
            // hardwareNameLabel
            // 
            this.hardwareNameLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.hardwareNameLabel.AutoSize = true;
            this.hardwareNameLabel.Location = new System.Drawing.Point(378, 0);
            this.hardwareNameLabel.Name = "hardwareNameLabel";
            this.hardwareNameLabel.Size = new System.Drawing.Size(734, 32);
            this.hardwareNameLabel.TabIndex = 26;
            this.hardwareNameLabel.Text = "Hardware Name";
            this.hardwareNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // groupBox3
            // 
            this.groupBox3.AutoSize = true;
            this.groupBox3.Controls.Add(this.tableLayoutPanel1);
            this.groupBox3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox3.Location = new System.Drawing.Point(3, 156);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(1121, 507);
            this.groupBox3.TabIndex = 32;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Per-Draw Data";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.splitContainer1, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(3, 16);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(1115, 488);
            this.tableLayoutPanel1.TabIndex = 31;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.tableLayoutPanel2.AutoSize = true;
            this.tableLayoutPanel2.ColumnCount = 1;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Controls.Add(this.profileButton, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.loadSelectionButton, 0, 5);
            this.tableLayoutPanel2.Controls.Add(this.saveSelectionButton, 0, 4);
            this.tableLayoutPanel2.Controls.Add(this.passesLabel, 0, 2);
            this.tableLayoutPanel2.Location = new System.Drawing.Point(1007, 3);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 6;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 16F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 16F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(105, 482);
            this.tableLayoutPanel2.TabIndex = 32;
            // 
            // profileButton
            // 
            this.profileButton.AutoSize = true;
            this.profileButton.Location = new System.Drawing.Point(3, 19);
            this.profileButton.Name = "profileButton";
            this.profileButton.Size = new System.Drawing.Size(89, 23);
            this.profileButton.TabIndex = 24;
            this.profileButton.Text = "Profile";
            this.profileButton.UseVisualStyleBackColor = true;
            this.profileButton.Click += new System.EventHandler(this.ProfileButton_Click);
            // 
            // loadSelectionButton
            // 
            this.loadSelectionButton.AutoSize = true;
            this.loadSelectionButton.Location = new System.Drawing.Point(3, 106);
            this.loadSelectionButton.Name = "loadSelectionButton";
            this.loadSelectionButton.Size = new System.Drawing.Size(89, 23);
            this.loadSelectionButton.TabIndex = 23;
            this.loadSelectionButton.Text = "Load Selection";
            this.loadSelectionButton.UseVisualStyleBackColor = true;
            this.loadSelectionButton.Click += new System.EventHandler(this.LoadSelectionButton_Click);
            // 
            // saveSelectionButton
            // 
            this.saveSelectionButton.AutoSize = true;
            this.saveSelectionButton.Location = new System.Drawing.Point(3, 77);
            this.saveSelectionButton.Name = "saveSelectionButton";
            this.saveSelectionButton.Size = new System.Drawing.Size(89, 23);
            this.saveSelectionButton.TabIndex = 22;
            this.saveSelectionButton.Text = "Save Selection";
            this.saveSelectionButton.UseVisualStyleBackColor = true;
            this.saveSelectionButton.Click += new System.EventHandler(this.SaveSelectionButton_Click);
            // 
            // passesLabel
            // 
            this.passesLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.passesLabel.AutoSize = true;
            this.passesLabel.Location = new System.Drawing.Point(3, 45);
            this.passesLabel.Name = "passesLabel";
            this.passesLabel.Size = new System.Drawing.Size(99, 13);
            this.passesLabel.TabIndex = 27;
            this.passesLabel.Text = "Passes Required: 0";
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(3, 3);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.AvailableCountersTableLayout);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.SelectedCountersTableLayout);
            this.splitContainer1.Size = new System.Drawing.Size(998, 482);
            this.splitContainer1.SplitterDistance = 481;
            this.splitContainer1.TabIndex = 33;
            // 
            // AvailableCountersTableLayout
            // 
            this.AvailableCountersTableLayout.ColumnCount = 1;
            this.AvailableCountersTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.AvailableCountersTableLayout.Controls.Add(this.counterTree, 0, 1);
            this.AvailableCountersTableLayout.Controls.Add(this.availableCountersLabel, 0, 0);
            this.AvailableCountersTableLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.AvailableCountersTableLayout.Location = new System.Drawing.Point(0, 0);
            this.AvailableCountersTableLayout.Name = "AvailableCountersTableLayout";
            this.AvailableCountersTableLayout.RowCount = 2;
            this.AvailableCountersTableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.AvailableCountersTableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.AvailableCountersTableLayout.Size = new System.Drawing.Size(481, 482);
            this.AvailableCountersTableLayout.TabIndex = 30;
            // 
            // counterTree
            // 
            this.counterTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.counterTree.Location = new System.Drawing.Point(3, 16);
            this.counterTree.Name = "counterTree";
            this.counterTree.Size = new System.Drawing.Size(475, 463);
            this.counterTree.TabIndex = 21;
            this.counterTree.BeforeCollapse += new System.Windows.Forms.TreeViewCancelEventHandler(this.CounterTree_BeforeCollapse);
            this.counterTree.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.CounterTree_BeforeExpand);
            this.counterTree.MouseClick += new System.Windows.Forms.MouseEventHandler(this.CounterTree_MouseClick);
            this.counterTree.MouseMove += new System.Windows.Forms.MouseEventHandler(this.CounterTree_MouseMove);
            // 
            // availableCountersLabel
            // 
            this.availableCountersLabel.AutoSize = true;
            this.availableCountersLabel.Location = new System.Drawing.Point(3, 0);
            this.availableCountersLabel.Name = "availableCountersLabel";
            this.availableCountersLabel.Size = new System.Drawing.Size(98, 13);
            this.availableCountersLabel.TabIndex = 29;
            this.availableCountersLabel.Text = "Available Counters:";
            // 
            // SelectedCountersTableLayout
            // 
            this.SelectedCountersTableLayout.ColumnCount = 1;
            this.SelectedCountersTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.SelectedCountersTableLayout.Controls.Add(this.selectedCountersLabel, 0, 0);
            this.SelectedCountersTableLayout.Controls.Add(this.selectedCountersListBox, 0, 1);
            this.SelectedCountersTableLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SelectedCountersTableLayout.Location = new System.Drawing.Point(0, 0);
            this.SelectedCountersTableLayout.Name = "SelectedCountersTableLayout";
            this.SelectedCountersTableLayout.RowCount = 2;
            this.SelectedCountersTableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.SelectedCountersTableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.SelectedCountersTableLayout.Size = new System.Drawing.Size(513, 482);
            this.SelectedCountersTableLayout.TabIndex = 0;
            // 
            // selectedCountersLabel
            // 
            this.selectedCountersLabel.AutoSize = true;
            this.selectedCountersLabel.Location = new System.Drawing.Point(3, 0);
            this.selectedCountersLabel.Name = "selectedCountersLabel";
            this.selectedCountersLabel.Size = new System.Drawing.Size(106, 13);
            this.selectedCountersLabel.TabIndex = 30;
            this.selectedCountersLabel.Text = "Selected Counters: 0";
            // 
            // selectedCountersListBox
            // 
            this.selectedCountersListBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.selectedCountersListBox.FormattingEnabled = true;
            this.selectedCountersListBox.IntegralHeight = false;
            this.selectedCountersListBox.Location = new System.Drawing.Point(3, 16);
            this.selectedCountersListBox.Name = "selectedCountersListBox";
            this.selectedCountersListBox.Size = new System.Drawing.Size(507, 463);
            this.selectedCountersListBox.TabIndex = 28;
            this.selectedCountersListBox.DoubleClick += new System.EventHandler(this.SelectedCountersListBox_DoubleClick);
            this.selectedCountersListBox.MouseMove += new System.Windows.Forms.MouseEventHandler(this.SelectedCountersListBox_MouseMove);
            // 
            // ProfileMonitorPublic
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoScrollMinSize = new System.Drawing.Size(641, 384);
            this.ClientSize = new System.Drawing.Size(1045, 671);
            this.Controls.Add(this.tableLayoutPanel4);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "ProfileMonitorPublic";
            this.TabText = "Frame Profiler";
            this.Text = "Frame Profiler";
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel4.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.AvailableCountersTableLayout.ResumeLayout(false);
            this.AvailableCountersTableLayout.PerformLayout();
            this.SelectedCountersTableLayout.ResumeLayout(false);
            this.SelectedCountersTableLayout.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #region Control declarations
        private Label inDrawsLabel;
        private Label label7;
        private ProgressBar inDrawsBar;
        private Label gpuBusyLabel;
        private ProgressBar gpuBusyBar;
        private Label label5;
        private Label gpuLabel;
        private Label cpuLabel;
        private Label label4;
        private Label label3;
        private ProgressBar cpuBar;
        private ProgressBar gpuBar;
        private Button monitorButton;
        private TextBox resultTextBox;
        private GroupBox groupBox1;
        /// <summary>
        /// Leaf nodes carry their Counter in Tag; category and root nodes have no Tag. Every node's
        /// ImageIndex is its check state.
        /// </summary>
        private TreeView counterTree;
        private Button profileButton;
        private Label hardwareNameLabel;
        private IContainer components;
        /// <summary>
        /// Holds Counter objects sorted by ClientIndex; SaveData, SendSelectedCountersToServer and
        /// the cap checks all read it as the current selection.
        /// </summary>
        private ListBox selectedCountersListBox;
        private Label availableCountersLabel;        
        private Label selectedCountersLabel;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private GroupBox groupBox3;
        private TableLayoutPanel tableLayoutPanel2;
        private Button loadSelectionButton;
        private Label passesLabel;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
		private System.Windows.Forms.Button saveSelectionButton;
		private System.Windows.Forms.SplitContainer splitContainer1;
		private TableLayoutPanel AvailableCountersTableLayout;
		private TableLayoutPanel SelectedCountersTableLayout;
        #endregion
	}
}
