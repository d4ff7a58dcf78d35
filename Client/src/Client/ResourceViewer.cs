/*
 * Shows the resources bound to the current draw call as a grid of thumbnail tiles grouped by
 * pipeline stage and GPU, and drives a shared picture viewer for whichever tile is chosen. The
 * child features the user marks as shown are folded into a bit mask of ResourceImageType values,
 * which becomes a single resource-list request on the primary data manager. When that request
 * completes for the current draw call, its XML slot list is turned into tiles, and each tile is
 * filled by synchronous bitmap and description requests. A click points the shared
 * AdvancedPictureViewerResourceClient at that slot and a double click opens a modal viewer
 * instead; closing either this window or that viewer closes the other. Which features are shown,
 * and whether descriptions are displayed, are saved as a comma-separated persist string that
 * InitializeView reads back by position.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Xml;
using System.Windows.Forms.VisualStyles;


namespace Client
{
    /// <summary>
    /// InitializeView must run before UpdateView, because it fills resourceFeatures and creates the
    /// list command that UpdateView's data refresh sends.
    /// </summary>
    public class ResourceViewer : FeatureViewer
    {
        // Enumerations
        public enum ResourceImageType
        {
            /// <summary>
            /// Zero means no resource kind is requested, and it is also what
            /// BuildUpThumbnailCommands starts its mask from.
            /// </summary>
            RIT_None = 0,
            /// <summary>
            /// Each member is one distinct bit, so a selection is an OR of members; for example
            /// VS_All | PS_Active is 2 | 1024 = 1026, and that number is what goes into the list
            /// request.
            /// </summary>
            IA_PreVS = (1 << 0),
            VS_All = (1 << 1),
            VS_Active = (1 << 2),
            HS_All = (1 << 3),
            HS_Active = (1 << 4),
            DS_All = (1 << 5),
            DS_Active = (1 << 6),
            GS_All = (1 << 7),
            GS_Active = (1 << 8),
            PS_All = (1 << 9),
            PS_Active = (1 << 10),
            OM_RT = (1 << 11),
            OM_SB = (1 << 12),
            OM_DB = (1 << 13),
            OM_UAV = (1 << 14),
            SC_Image = (1 << 15),
            CS_All = (1 << 16),
            CS_Active = (1 << 17),
            CS_UAV = (1 << 18),
        };

        /// <summary>
        /// Child data manager made from the primary one in the constructor; AddEmptyPolaroid queues
        /// commands on it, and DataManagerCallback empties it and retargets its draw call before
        /// each list is parsed.
        /// </summary>
        private DataManager secondaryDM;
        /// <summary>
        /// Null means no tile is chosen, and in that state UpdatePolaroidImage selects the first
        /// tile whose bitmap arrives.
        /// </summary>
        private PolaroidControl.Polaroid selectedPolaroid;
        /// <summary>
        /// The list command held by m_DataManager; DataManagerCallback parses its result. It is
        /// replaced only when the selection mask changes.
        /// </summary>
        private StringCommand resourceListCommand;
        // No selection is made yet, so the first BuildUpThumbnailCommands makes the list command even for none.
        private ResourceImageType currentResourceSelections = (ResourceImageType)(-1);
        /// <summary>
        /// The feature currently shown in the picture viewer, either a clicked slot or the
        /// placeholder set by ClearAPV; after each list refresh, a tile with the same Url is
        /// selected again.
        /// </summary>
        private ServerFeature selectedServerFeature;

        /// <summary>
        /// The order of this list fixes the character positions in the persist string and the
        /// indices used by the selection dialog.
        /// </summary>
        private List<ResourceViewerData> resourceFeatures = new List<ResourceViewerData>();
        private List<ServerCommand> thumbnailCmds = new List<ServerCommand>();
        /// <summary>
        /// A slot whose Index attribute equals this value is not treated as an array element, so
        /// its path and title get no index part.
        /// </summary>
        private string noArrayIndex = "999";
        /// <summary>
        /// Holds one RequestData per ResourceImageType bit, rebuilt by BuildUpThumbnailCommands and
        /// looked up with each slot's own type while the list is parsed.
        /// </summary>
        private Dictionary<ResourceImageType, RequestData> requestDataMap = new Dictionary<ResourceImageType, RequestData>();

        public ResourceViewer()
        {
            InitializeComponent();
            // The secondary manager hangs off the primary one, so it has to be created after
            // InitializeComponent and before any view update.
            secondaryDM = m_DataManager.AddDataManager();
        }

        public override bool InitializeView(out string errorMessage)
        {
            errorMessage = String.Empty;

            // The toolbar appears only for the CustomVS2005 schema, and ResourceViewer_Shown
            // prompts for a selection only when that toolbar is visible.
            panel1.Visible = (FDDockPanelExtender.Schema == FDDockPanelExtender.FDSchemaType.CustomVS2005);

            // find children which are resource viewers
            ResourcesServerFeature resourcesServerFeature = (ResourcesServerFeature)ServerFeature;

            // Drops the PreVS features, the client feature itself, the OM UAV graphics feature and
            // any title containing " All ", so none of them reach the dialog or the persist
            // string.
            foreach (ServerFeature feature in ServerFeature.ChildFeatures)
            {
                if (!feature.TitlePrefix.Equals("IA PreVS")
                    && !feature.TitlePrefix.Equals("VAO PreVS")
                    && !feature.Title.Equals("ResourceViewClient")
                   && !feature.Title.Equals("OM UAV Visualization (graphics)")
                    && !feature.Title.Contains(" All "))
                {
                    resourceFeatures.Add(new ResourceViewerData(feature, resourcesServerFeature.IsPictureFeature(feature)));
                }
            }
            // The OM UAV graphics feature is added after every other feature and starts shown, so
            // its persisted flag is the last character.
            foreach (ServerFeature feature in ServerFeature.ChildFeatures)
            {
                if (feature.Title.Equals("OM UAV Visualization (graphics)"))
                {
                    ResourceViewerData rvd = new ResourceViewerData(feature, resourcesServerFeature.IsPictureFeature(feature));
                    rvd.Shown = true;
                    resourceFeatures.Add(rvd);
                }
            }

            if (ExtraPersistData != null && ExtraPersistData.Count > 0)
            {
                // first one is the shown data
                string shownString = ExtraPersistData[0];
                // Character i sets resourceFeatures[i]. Extra characters are ignored and missing
                // ones leave the defaults; for example "01" with three features hides the first,
                // shows the second and leaves the third as it was.
                for (int i = 0; i < shownString.Length; ++i)
                {
                    if (i < resourceFeatures.Count)
                    {
                        resourceFeatures[i].Shown = (shownString[i] == '1');
                    }
                }
                // second one is the descriptions
                if (ExtraPersistData.Count > 1)
                {
                    shownString = ExtraPersistData[1];
                    showDescriptionsCheckBox.Checked = (shownString[0] == '1');
                }
            }

            // Only the mask and list command are prepared here; no data is fetched until
            // UpdateView runs.
            return BuildUpThumbnailCommands(out errorMessage);
        }

        public override bool UpdateView(out string errorMessage)
        {
            errorMessage = String.Empty;

            // Outstanding requests on both managers are cancelled before the tiles are cleared and
            // a new refresh starts.
            if (m_DataManager.IsActive)
            {
                m_DataManager.Cancel();
            }
            if (secondaryDM.IsActive)
            {
                secondaryDM.Cancel();
            }
            thumbnailView.ClearEx();

            // The draw call is set before UpdateData, so the list request and the
            // DataIsFromCurrentDC check in the callback refer to the same call.
            m_DataManager.CurrentDrawCall = GetCurrentDC();
            m_DataManager.UpdateData();

            return true;
        }

        public override void DataManagerCallback(DataManager callingPD)
        {
            // A completion that belongs to a different draw call is dropped, so a late result
            // cannot add tiles for the wrong call.
            if (!DataIsFromCurrentDC(callingPD))
                return;

            int dc = GetCurrentDC();

            // Only the primary manager's completion is handled here; completions from secondaryDM
            // get no processing in this method.
            if (callingPD == m_DataManager)
            {
                // secondaryDM is emptied and pointed at the current draw call before parsing, so
                // anything AddEmptyPolaroid queues targets this call alone.
                secondaryDM.RemoveCommands();
                secondaryDM.CurrentDrawCall = dc;
                ExtractResourceImageList(resourceListCommand);
            }
        }

        protected override string GetPersistString()
        {
            // One character per feature in list order, then the description flag; for example
            // three features shown, hidden, shown with descriptions on give the base string
            // followed by ",101,1".
            string retString = base.GetPersistString() + ",";
            foreach (ResourceViewerData rvd in resourceFeatures)
            {
                retString += rvd.Shown ? '1' : '0';
            }
            retString += "," + (showDescriptionsCheckBox.Checked ? '1' : '0');
            return retString;
        }

        private void SetResourceSelection(ResourceImageType newSelection)
        {
            // An unchanged mask keeps the existing command, so UpdateView simply sends the same
            // request again.
            if (newSelection != currentResourceSelections)
            {
                currentResourceSelections = newSelection;

                m_DataManager.RemoveCommands();
                // For example, a mask of VS_Active | PS_Active sends
                // "/FD/Pipeline/resourceimagelist.xml=1028".
                resourceListCommand = m_DataManager.AddStringCommand("/FD/Pipeline/resourceimagelist.xml=" + ((long)currentResourceSelections).ToString(), true, Text, false);
                resourceListCommand.UserData = requestDataMap;
            }
        }

        private void ExtractResourceImageList(ServerCommand cmd)
        {
            // The list command's UserData is the map set in SetResourceSelection, so this cast
            // yields a RequestData only for a command given one directly. The string path does not
            // depend on it, because each slot is resolved through requestDataMap.
            RequestData rqd = cmd.UserData as RequestData;

            if (cmd is StringCommand)
            {
                StringCommand strCmd = cmd as StringCommand;
                // If the string command failed, no tiles are added, and the view stays empty after
                // the ClearEx in UpdateView.
                if (strCmd != null && strCmd.Result)
                {
                    string strXml = strCmd.ReturnString;
                    AddEmptyPolaroids(rqd, strXml);
                }
            }
            else if (cmd is BitmapCommand)
            {
                // no slots to show
                AddEmptyPolaroid(rqd);
            }
        }

        /// <summary>
        /// Builds one 100x100 tile for a whole request. The tile stays disabled until its bitmap
        /// arrives, and its thumbnail and description commands are queued on secondaryDM rather
        /// than sent at once.
        /// </summary>
        private void AddEmptyPolaroid(RequestData requestData)
        {
            PolaroidControl.Polaroid p = new PolaroidControl.Polaroid();
            if (showDescriptionsCheckBox.Checked)
            {
                p.DetailsDisplay = PolaroidControl.Polaroid.DetailsDisplayMode.Partial_Right;
            }
            else
            {
                p.DetailsDisplay = PolaroidControl.Polaroid.DetailsDisplayMode.None;
            }
            p.Size = new Size(100, 100);
            p.Enabled = false;
            p.Url = requestData.Url;
            p.SetText(requestData.DisplayName, String.Empty, String.Empty, String.Empty, String.Empty, String.Empty, String.Empty);
            p.FrameMouseClick += new MouseEventHandler(Polaroid_FrameMouseClick);
            p.FrameMouseDoubleClick += new MouseEventHandler(Polaroid_FrameMouseDoubleClick);

            string thumbnailCmd = p.GetThumbnailCommand(p.Size);
            BitmapCommand cmd = secondaryDM.AddBitmapCommand(thumbnailCmd, true, Text, true);
            StringCommand strCmd = secondaryDM.AddStringCommand(p.Url + "/description.xml", true, Text, true);

            // UserData ties each queued result back to this tile, which UpdatePolaroidImage relies
            // on.
            cmd.UserData = p;
            strCmd.UserData = p;

            // An unrecognised ShaderUnitID maps to an empty group name.
            string groupName = GetGroupName(requestData.ShaderUnitID);
            thumbnailView.AddItemEx(p, groupName);
        }

        /// <summary>
        /// Turns the slot list into tiles. Each slot becomes one 300x150 tile whose thumbnail and
        /// description are fetched synchronously, and the viewed slot is re-selected if it is still
        /// present.
        /// </summary>
        private void AddEmptyPolaroids(RequestData rqd, string xmlString)
        {
            string serverRetString = String.Empty;
            // When the server reports an error, nothing is added and the picture viewer keeps its
            // current state.
            if (ServerComms.Instance.CheckForError(xmlString, ref serverRetString))
            {
                return;
            }

            XmlDocument xmlDoc = new XmlDocument();
            // A null resolver stops the parser from fetching any external DTD or entity named in
            // the server's XML.
            xmlDoc.XmlResolver = null;
            try
            {
                xmlDoc.LoadXml(xmlString);
            }
            catch
            {
                MainForm.Instance.ReportError("ResourceViewer: Failed to parse XML.", String.Empty);
                return;
            }

            // "//Slot" matches Slot elements at any depth, not only direct children of the root.
            XmlNodeList slotNodes = xmlDoc.DocumentElement.SelectNodes("//Slot");

            if (slotNodes == null)
                return;

            // With no slots, the picture viewer is reset to the placeholder and the selection
            // cleared, so it does not keep showing an image from an earlier draw call.
            if (slotNodes.Count == 0)
            {
                ClearAPV();
                AdvancedPictureViewerResourceClient.Instance.ClearImageAndDisableUIControls();
                selectedPolaroid = null;
                return;
            }

            bool foundViewedItem = false;

            for (int i = 0; i < slotNodes.Count; ++i)
            {
                string stage = String.Empty;
                string arrayPath = String.Empty;
                string index = String.Empty;

                // Get attributes
                string type = "UNKNOWN";
                string width = "0";
                string height = "0";
                string depth = "0";
                string samples = "0";
                string mipLevels = "0";
                string usage = "DEFAULT";
                string format = "UNKNOWN";
                string gpuIndex = "0";
                string offset = "0";
                ResourceImageType rit = ResourceImageType.RIT_None;
                // A slot that lacks any required attribute or child element is skipped, and the
                // other slots are still processed.
                if (GetTextureDescriptionFromXML(slotNodes[i], ref stage, ref arrayPath, ref index, ref type, ref width, ref height, ref depth, ref mipLevels,
                    ref usage, ref format, ref samples, ref offset, ref rit, ref gpuIndex))
                {
                    // find the request data relating to this resource type
                    RequestData requestData = null;
                    // A slot type with no entry in the map throws, and this catch leaves the whole
                    // method. The remaining slots, the status bar reset and the final viewer reset
                    // then do not run.
                    try
                    {
                        requestData = requestDataMap[rit];
                    }
                    catch
                    {
                        return;
                    }

                    string fullParsePath;
                    // For example, with ShaderUnitPath "P", arrayPath "Tex" and index "2" the path
                    // is "P/Tex/2". With the no-array index it is "P/Tex", or just "P" when the
                    // path attribute is empty.
                    if (index.Equals(noArrayIndex))
                    {
                        if (arrayPath.Equals(String.Empty))
                        {
                            fullParsePath = requestData.ShaderUnitPath;
                        }
                        else
                        {
                            fullParsePath = requestData.ShaderUnitPath + "/" + arrayPath;
                        }
                    }
                    else
                    {
                        fullParsePath = requestData.ShaderUnitPath + "/" + arrayPath + "/" + index;
                    }

                    PolaroidControl.Polaroid p = new PolaroidControl.Polaroid();
                    if (showDescriptionsCheckBox.Checked)
                    {
                        p.DetailsDisplay = PolaroidControl.Polaroid.DetailsDisplayMode.Partial_Right;
                    }
                    else
                    {
                        p.DetailsDisplay = PolaroidControl.Polaroid.DetailsDisplayMode.None;
                    }
                    p.Size = new Size(300, 150);
                    // The tile stays disabled until UpdatePolaroidImage applies its bitmap.
                    p.Enabled = false;
                    p.Url = fullParsePath;
                    p.FrameMouseClick += new MouseEventHandler(Polaroid_FrameMouseClick);
                    p.FrameMouseDoubleClick += new MouseEventHandler(Polaroid_FrameMouseDoubleClick);

                    string title;
                    // For example, stage "PS" with index "3" gives the title "PS[3]".
                    if (index.Equals(noArrayIndex))
                    {
                        title = stage;
                    }
                    else
                    {
                        title = stage + "[" + index + "]";
                    }                    

                    string typeLine = "Type: " + type;
                    string dimensionLine = String.Empty;
                    string offsetLine = String.Empty;
                    string usageLine = "Usage: " + usage;
                    string formatLine = "Format: " + format;
                    string miscLine = String.Empty;

                    // Buffers show a length and an offset. Textures reuse the offset line for mip
                    // count and the last line for sample count, and any type other than 3D, 2D or
                    // 1D shows width x height.
                    if (type == "Buffer")
                    {
                        dimensionLine = "Length: " + width;
                        offsetLine = "Offset: " + offset;
                    }
                    else
                    {
                        offsetLine = "Mips: " + mipLevels;
                        miscLine = "Samples: " + samples;
                        if (type.Equals("3D"))
                        {
                            dimensionLine = "Size: " + width + " x " + height + " x " + depth;
                        }
                        else if (type.Equals("2D"))
                        {
                            dimensionLine = "Size: " + width + " x " + height;
                        }
                        else if (type.Equals("1D"))
                        {
                            dimensionLine = "Size: " + width;
                        }
                        else
                        {
                            dimensionLine = "Size: " + width + " x " + height;
                        }
                    }

                    p.SetText(title, typeLine, dimensionLine, offsetLine, usageLine, formatLine, miscLine);
                    int w = -1;
                    int h = -1;
                    // NumberStyles.Any with the invariant culture accepts text such as "1,024". If
                    // either size fails to parse, the tile is dropped before any request is made.
                    if (!Int32.TryParse(width, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out w) ||
                        !Int32.TryParse(height, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out h))
                        continue;

                    try
                    {
                        p.GpuIndex = gpuIndex;
                        // The thumbnail is requested at the resource's own parsed size, unlike the
                        // placeholder tile, which uses its display size.
                        BitmapCommand cmd = new BitmapCommand(p.GetThumbnailCommand(new Size(w, h)), ServerCommand.CommType.SYNCH, Text, true);
                        cmd.AddCommsPrefix = true;
                        // The commands are SYNCH, so their results are applied directly
                        // afterwards. UserData is attached after sending but before
                        // UpdatePolaroidImage reads it.
                        SendServerCommand(cmd, false);
                        StringCommand strCmd = new StringCommand(fullParsePath + "/description.xml", ServerCommand.CommType.SYNCH, Text, true);
                        strCmd.AddCommsPrefix = true;
                        SendServerCommand(strCmd, false);

                        cmd.UserData = p;
                        strCmd.UserData = p;

                        // The bitmap is applied first. If no tile was selected, this call already
                        // selects p, which the check further down relies on to avoid a second
                        // selection.
                        UpdatePolaroidImage(cmd);
                        UpdatePolaroidImage(strCmd);
                    }
                    catch
                    {
                        // Any failure here ends the method, so later slots get no tiles.
                        MainForm.Instance.ReportError("ResourceViewer: Failed to get texture image.", String.Empty);
                        return;
                    }

                    // For example, stage "PS" on GPU "0" is grouped under "Pixel Shader (GPU 0)".
                    string groupName = GetGroupName(stage);
                    groupName = groupName + " (GPU " + gpuIndex + ")";
                    thumbnailView.AddItemEx(p, groupName);

                    // selectedServerFeature may be the placeholder from ClearAPV, in which case no
                    // tile matches and the final reset runs.
                    if (selectedServerFeature != null && p.Url.Equals(selectedServerFeature.Url))
                    {
                        foundViewedItem = true;
                        // The picture viewer shows the same slot for this draw call.
                        if (selectedPolaroid != p)
                        {
                            Polaroid_FrameMouseClick(p, null);
                        }
                    }
                }
            }

            MainForm.Instance.StatusBarText = String.Empty;

            // If no tile matches the slot the viewer was showing, the viewer is reset to the
            // placeholder and the next loaded bitmap auto-selects a tile.
            if (!foundViewedItem)
            {
                ClearAPV();
                AdvancedPictureViewerResourceClient.Instance.ClearImageAndDisableUIControls();
                selectedPolaroid = null;
            }
        }

        /// <summary>
        /// Maps a stage code or name to a group label. Render-target and depth/stencil stages are
        /// grouped by the connected API, and an unmatched stage gives an empty label.
        /// </summary>
        private string GetGroupName(string stage)
        {
            if (stage == "IA" || stage == "hud" || stage == "Input Assembly")
            {
                return "Input Assembly";
            }
            else if (stage == "VS")
            {
                return "Vertex Shader";
            }
            else if (stage == "HS")
            {
                return "Hull Shader";
            }
            else if (stage == "TES")
			{
                return "Tessellation Evaluation Shader";
            }
            else if (stage == "DS")
            {
                return "Domain Shader";
            }
            else if (stage == "TCS")
            {
                return "Tessellation Control Shader";
            }
            else if (stage == "GS")
            {
                return "Geometry Shader";
            }
            else if (stage == "PS")
            {
                return "Pixel Shader";
            }
            else if (stage == "FS")
            {
                return "Fragment Shader";
            }
            else if (stage == "CS" || stage == "CS UAV")
            {
                return "Compute Shader";
            }
            else if (stage == "FB")
            {
                return "Frame Buffer";
            }
            else if (stage == "OM" || stage == "OM UAV")
            {
                return "Output Merger";
            }
            else if (stage == "RT" || stage == "Depth Buffer" || stage == "Stencil Buffer" || stage == "Depth Stencil Buffer")
            {
                // The same stages are labelled "Frame Buffer" when the API name starts with
                // "OpenGL" and "Output Merger" otherwise.
                if (ConnectionManager.Instance.ProcessInfo.API.StartsWith("OpenGL"))
                {
                    return "Frame Buffer";
                }
            
                return "Output Merger";
            }
            else if (stage == "SC" || stage == "Swap Chain")
            {
                return "Swap Chain";
            }

            return String.Empty;
        }

        /// <summary>
        /// Returns false unless the Index, Stage and Path attributes, at least one child node and
        /// all eleven child elements are present. Index, stage and arrayPath are written before the
        /// element check, so they can change even when the method returns false.
        /// </summary>
        private bool GetTextureDescriptionFromXML(XmlNode node, ref string stage, ref string arrayPath, ref string index, ref string type, ref string width,
            ref string height, ref string depth, ref string miplevels, ref string usage, ref string format, ref string samplers, ref string offset,
            ref ResourceImageType rit, ref string gpuIndex)
        {
            XmlAttribute indexNode = node.Attributes["Index"];
            XmlAttribute stageNode = node.Attributes["Stage"];
            XmlAttribute pathNode = node.Attributes["Path"];
            if (indexNode == null || stageNode == null || pathNode == null)
            {
                return false;
            }

            if (node.ChildNodes.Count == 0)
            {
                return false;
            }

            index = indexNode.InnerText;
            stage = stageNode.InnerText;
            arrayPath = pathNode.InnerText;

            XmlNode typeNode = node.SelectSingleNode("./Type");
            XmlNode widthNode = node.SelectSingleNode("./Width");
            XmlNode heightNode = node.SelectSingleNode("./Height");
            XmlNode depthNode = node.SelectSingleNode("./Depth");
            XmlNode mipsNode = node.SelectSingleNode("./MipLevels");
            XmlNode usageNode = node.SelectSingleNode("./Usage");
            XmlNode formatNode = node.SelectSingleNode("./Format");
            XmlNode samplersNode = node.SelectSingleNode("./Samples");
            XmlNode offsetNode = node.SelectSingleNode("./Offset");
            XmlNode gpuNode = node.SelectSingleNode("./GPUIndex");
            XmlNode ansNode = node.SelectSingleNode("./ResourceImageType");

            if (typeNode == null    || widthNode == null    || heightNode == null   || depthNode == null    ||
                mipsNode == null    || usageNode == null    || formatNode == null   || samplersNode == null ||
                offsetNode == null  || ansNode == null      || gpuNode == null)
            {
                return false;
            }

            type = typeNode.InnerText;
            width = widthNode.InnerText;
            height = heightNode.InnerText;
            depth = depthNode.InnerText;
            miplevels = mipsNode.InnerText;
            usage = usageNode.InnerText;
            format = formatNode.InnerText;
            samplers = samplersNode.InnerText;
            offset = offsetNode.InnerText;

            string ansString = ansNode.InnerText;
            // The text is parsed as an integer and cast to the enum; for example "1024" gives
            // PS_Active. That value must match a map key exactly, because lookup is by single
            // value and not by bit test.
            rit = (ResourceImageType)Convert.ToInt32(ansString);
            gpuIndex = gpuNode.InnerText;
            return true;
        }

        /// <summary>
        /// For every command still held by the data manager, applies its result to the matching
        /// tile between the callback timing marks, records the timing, then empties the manager.
        /// Any exception is shown in a message box.
        /// </summary>
        private void CompletePolaroids(DataManager pd)
        {
            try
            {
                int cmdCount = pd.CommandCount();
                for (int i = 0; i < cmdCount; ++i)
                {
                    ServerCommand cmd = pd.GetCommand(i);
                    if (cmd != null)
                    {
                        cmd.SetCallbackStartTime();

                        UpdatePolaroidImage(cmd);

                        cmd.SetCallbackEndTime();
                        CommsPerformanceSystem.Instance.ExtractTimingInformation(cmd);
                    }
                }
                // Command data is removed before the commands, so no result is applied twice if
                // the manager is processed again.
                pd.RemoveCommandData();
                pd.RemoveCommands();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Applies a bitmap result as the tile's image, or a description result as its tooltip. The
        /// tile is found through the command's UserData, and commands without a tile are ignored.
        /// </summary>
        private void UpdatePolaroidImage(ServerCommand cmd)
        {
            BitmapCommand bmpCmd = cmd as BitmapCommand;
            if (bmpCmd != null)
            {
                if (bmpCmd.UserData != null)
                {
                    try
                    {
                        PolaroidControl.Polaroid p = bmpCmd.UserData as PolaroidControl.Polaroid;
                        if (p != null)
                        {
                            p.SetImage(bmpCmd.ReturnBitmap);
                            // The tile becomes clickable only once it has an image.
                            p.Enabled = true;

                            // When nothing is selected yet, the first tile to receive an image is
                            // selected and shown in the picture viewer.
                            if (selectedPolaroid == null)
                            {
                                Polaroid_FrameMouseClick(p, null);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        MessageBox.Show(e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
            else
            {
                // We may have a description of the
                StringCommand strCmd = cmd as StringCommand;
                if(strCmd == null)
                {
                    return;
                }

                // A description command with no returned text changes nothing.
                if (strCmd.ReturnString == null)
                {
                    return;
                }

                try
                {

                    PolaroidControl.Polaroid p = strCmd.UserData as PolaroidControl.Polaroid;
                    if (p != null)
                    {
                        XmlDocument descriptionDoc = new XmlDocument();
                        // As with the slot list, external DTDs or entities are not fetched.
                        descriptionDoc.XmlResolver = null;
                        try
                        {
                            descriptionDoc.LoadXml(strCmd.ReturnString);
                        }
                        catch (Exception ex)
                        {
                            MainForm.Instance.ReportError("Failed to parse texture description XML." + ex.Message, String.Empty);
                            return;
                        }

                        // Okay, technically this is the description recursion search
                        string tooltip = String.Empty;
                        // We always start at the first child of the XML node. So if the XML field is XML (which it will be!) then that whole tag will be skipped
                        XMLConverter.GenerateTextFromXMLRecursive(descriptionDoc.SelectSingleNode("XML"), ref tooltip, 0);

                        // The tooltip replaces any previous tooltip text on the tile.
                        p.SetTooltip(tooltip);
                    }
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// canCancel is false when opened from ResourceViewer_Shown, so the first selection has to
        /// be confirmed.
        /// </summary>
        private void ShowSelectResourcesDialog(bool canCancel)
        {
            if (ServerFeature != null)
            {
                ResourceSelectionDialog rsd = new ResourceSelectionDialog(canCancel);
                rsd.SetResources(resourceFeatures);
                DialogResult result = rsd.ShowDialog();
                if (result == DialogResult.OK)
                {
                    // Clearing the selection lets the first tile loaded after the refresh be
                    // selected automatically.
                    selectedPolaroid = null;

                    List<bool> shown = rsd.GetSelection();
                    // The dialog's flags are copied back by index, so they follow the order of
                    // resourceFeatures given to SetResources.
                    for (int i = 0; i < shown.Count; ++i)
                    {
                        resourceFeatures[i].Shown = shown[i];
                    }

                    string err = String.Empty;
                    // The mask and list command are rebuilt first and then fetched with
                    // UpdateView; if either step reports an error, the rest is skipped.
                    if (!BuildUpThumbnailCommands(out err))
                    {
                        MainForm.Instance.ReportError(err, String.Empty);
                        return;
                    }
                    if (!UpdateView(out err))
                    {
                        MainForm.Instance.ReportError(err, String.Empty);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Tile width is 250 with descriptions and 100 without, and the height is kept. New tiles
        /// read the checkbox when they are created.
        /// </summary>
        private void UpdateShowDescriptions(bool isChecked)
        {
            PolaroidControl.Polaroid.DetailsDisplayMode mode = isChecked ? PolaroidControl.Polaroid.DetailsDisplayMode.Partial_Right : PolaroidControl.Polaroid.DetailsDisplayMode.None;

            if (isChecked)
            {
                thumbnailView.TileSize = new Size(250, thumbnailView.TileSize.Height);
            }
            else
            {
                thumbnailView.TileSize = new Size(100, thumbnailView.TileSize.Height);
            }

            // Each item's hosted control is expected to be a Polaroid; the cast throws otherwise.
            foreach (ListViewItem item in thumbnailView.Items)
            {
                PolaroidControl.Polaroid p = (PolaroidControl.Polaroid)((ListViewEx.ListViewExItem)item).control;
                p.DetailsDisplay = mode;
            }
        }

        /// <summary>
        /// Rebuilds requestDataMap and the ResourceImageType mask from every shown feature, then
        /// hands the mask to SetResourceSelection.
        /// </summary>
        private bool BuildUpThumbnailCommands(out string errorMessage)
        {
            errorMessage = String.Empty;

            thumbnailCmds.Clear();

            ResourceImageType newSelection = ResourceImageType.RIT_None;

            // The map is cleared so that features no longer shown drop out and their slots are no
            // longer matched.
            requestDataMap.Clear();
            foreach (ResourceViewerData rvd in resourceFeatures)
            {
                string thumbUrl = String.Empty;
                RequestData rqd = null;
                // These two URLs are used unchanged and get an empty ID instead of the parent
                // feature's ID.
                if (rvd.ServerFeature.Url.Equals("resource_view_client_NO_URL") || rvd.ServerFeature.Url.Equals("properties_view_client_NO_URL"))
                {
                    thumbUrl = rvd.ServerFeature.Url;
                    rqd = new RequestData(rvd.ServerFeature.Url, thumbUrl, String.Empty, rvd.ServerFeature.Title);
                }
                else
                {
                    // The last path segment is removed; for example "a/b/c" becomes "a/b".
                    thumbUrl = rvd.ServerFeature.Url.Remove(rvd.ServerFeature.Url.LastIndexOf('/'));
                    rqd = new RequestData(rvd.ServerFeature.Url, thumbUrl, rvd.ServerFeature.ParentFeature.Id, rvd.ServerFeature.Title);
                }
                

                if (rvd.Shown)
                {
                    if (rvd.ServerFeature != null)
                    {
                        ResourceImageType rit = rvd.ServerFeature.SetResourceImageTypeByWindowTitle();

                        // For example, features of type VS_Active and PS_Active give the mask 4 |
                        // 1024 = 1028.
                        newSelection |= rit;
                        // Two shown features of the same type share one key, so the later one in
                        // the list replaces the earlier.
                        requestDataMap[rit] = rqd;
                    }
                }
            }

            SetResourceSelection(newSelection);
            return true;
        }

        /// <summary>
        /// Selects a tile and retargets the shared picture viewer at its slot. It is also called
        /// with a null event argument when a tile is selected from code.
        /// </summary>
        private void Polaroid_FrameMouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            PolaroidControl.Polaroid polaroid = (PolaroidControl.Polaroid)sender;

            // The tile is marked selected before the lookup, so it stays selected even if no
            // feature is found.
            selectedPolaroid = polaroid;

            string polaroidUrl = polaroid.Url;
            // The three-character "/FD" prefix is removed before the lookup; for example
            // "/FD/Pipeline/x" becomes "/Pipeline/x".
            if (polaroidUrl.StartsWith("/FD"))
            {
                polaroidUrl = polaroidUrl.Substring(3);
            }

            // get the FD from the main form
            // navigate the FD to the correct feature
            FrameDebuggerForm fd = ParentWindow as FrameDebuggerForm;
            ServerFeature selectedFeature = fd.GetServerFeatureFromPath(polaroidUrl);
            if (selectedFeature == null)
            {
                MainForm.Instance.ReportError("No server feature", String.Empty);
                return;
            }
            selectedFeature.gpuIndex = polaroid.GpuIndex;
            string errorMessage = String.Empty;
            // The viewer's managers are cleared and the window prepared for the new feature before
            // its GPU is set and it is initialised and updated, in that order.
            AdvancedPictureViewerResourceClient.Instance.ClearDataManagers();
            AdvancedPictureViewerResourceClient.Instance.PrepareWindow(fd, selectedFeature);
            AdvancedPictureViewerResourceClient.Instance.GpuIndex = polaroid.GpuIndex;
            AdvancedPictureViewerResourceClient.Instance.InitializeView(out errorMessage);
            AdvancedPictureViewerResourceClient.Instance.UpdateView(out errorMessage);

            // Remembered so that the next list refresh can find and re-select the tile for this
            // same slot.
            this.selectedServerFeature = selectedFeature;
        }

        /// <summary>
        /// Resolves the tile's feature in the same way as a single click, but opens a modal picture
        /// viewer, so the docked viewer and selectedServerFeature are not changed.
        /// </summary>
        private void Polaroid_FrameMouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            PolaroidControl.Polaroid polaroid = (PolaroidControl.Polaroid)sender;

            selectedPolaroid = polaroid;

            string polaroidUrl = polaroid.Url;
            if (polaroidUrl.StartsWith("/FD"))
            {
                polaroidUrl = polaroidUrl.Substring(3);
            }

            // get the FD from the main form
            // navigate the FD to the correct feature
            FrameDebuggerForm fd = ParentWindow as FrameDebuggerForm;
            ServerFeature selectedFeature = fd.GetServerFeatureFromPath(polaroidUrl);
            if (selectedFeature == null)
            {
                MainForm.Instance.ReportError("No server feature", String.Empty);
                return;
            }

            selectedFeature.gpuIndex = polaroid.GpuIndex;
            fd.OpenModalAPV("AdvancedPictureViewerModal", selectedFeature, null, polaroid.GpuIndex);
        }

        private void SelectResourceButton_Click(object sender, EventArgs e)
        {
            ShowSelectResourcesDialog(true);
        }

        private void ShowDescriptionsCheckBox_CheckStateChanged(object sender, EventArgs e)
        {
            UpdateShowDescriptions(showDescriptionsCheckBox.Checked);
        }

        /// <summary>
        /// Prompts for a first selection when none is shown and the toolbar is visible. It also
        /// creates the shared picture viewer if there is none, and links the closing of that viewer
        /// to this window.
        /// </summary>
        private void ResourceViewer_Shown(object sender, EventArgs e)
        {
            if (panel1.Visible)
            {
                bool shownSomething = false;
                foreach (ResourceViewerData rvd in resourceFeatures)
                {
                    if (rvd.Shown)
                    {
                        shownSomething = true;
                        break;
                    }
                }
                if (!shownSomething)
                {
                    // Asked once this handler has made the picture viewer, which a resource list coming in during the dialog resets.
                    BeginInvoke(new MethodInvoker(() => ShowSelectResourcesDialog(false)));
                }
            }

            // initialize our friend, the Advanced Picture Viewer
            // this method to do all initialization is a bit flawed - the AdvancedPictureViewerResourceClient is not a child
            // of the FD until it it displayed in a document, nor is it shown, but it needs to be 'displayed' to determine its ancestors' opacity settings
            // this means that some functionality needs to take place here
            if (AdvancedPictureViewerResourceClient.Instance == null)
            {
                FrameDebuggerForm fd = ParentWindow as FrameDebuggerForm;
                // Docked once the layout is loaded (Mono raises Shown inside DockPanel.LoadFromXml, which a new pane
                // breaks), unless the layout has brought its own picture viewer meanwhile.
                AdvancedPictureViewerResourceClient apv = AdvancedPictureViewerResourceClient.NewInstance();
                BeginInvoke(new MethodInvoker(delegate
                {
                    if (AdvancedPictureViewerResourceClient.Instance == apv)
                    {
                        fd.ShowDocument(apv, this, DockStyle.Bottom);
                    }
                    else
                    {
                        // The layout supplied a different viewer, so closing that viewer must also
                        // close this window.
                        AdvancedPictureViewerResourceClient.Instance.FormClosed += ClientView_FormClosed;
                    }
                }));
                // the only thing to do is to clear the APV; it will actually show the draw call's image until we instatiate this...
                ClearAPV();
            }
            // When the viewer was created above, Instance is already the new viewer here, so it
            // gets this handler at once.
            AdvancedPictureViewerResourceClient.Instance.FormClosed += ClientView_FormClosed;
        }

        /// <summary>
        /// Closing the shared picture viewer also closes this window.
        /// </summary>
        private void ClientView_FormClosed(object sender, FormClosedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Closing this window closes the shared picture viewer as well, if one exists.
        /// </summary>
        private void ResourceViewer_FormClosed(object sender, FormClosedEventArgs e)
        {
            if(AdvancedPictureViewerResourceClient.Instance != null)
                AdvancedPictureViewerResourceClient.Instance.Close();
        }

        /// <summary>
        /// Points the shared viewer at the resources feature's placeholder and records that
        /// placeholder as the viewed feature, so no tile's Url matches it.
        /// </summary>
        private void ClearAPV()
        {
            ResourcesServerFeature rsf = (ResourcesServerFeature)ServerFeature;
            FrameDebuggerForm fd = ParentWindow as FrameDebuggerForm;

            AdvancedPictureViewerResourceClient.Instance.ClearDataManagers();
            AdvancedPictureViewerResourceClient.Instance.PrepareWindow(fd, rsf.PlaceholderClientViewerFeature);
            string errorMessage;
            AdvancedPictureViewerResourceClient.Instance.InitializeView(out errorMessage);
            AdvancedPictureViewerResourceClient.Instance.UpdateView(out errorMessage);

            selectedServerFeature = rsf.PlaceholderClientViewerFeature;
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// components is disposed only on an explicit dispose, and the base class handles the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the toolbar with the select button and description checkbox above a tile view
        /// that fills the rest. It also wires the click, checkbox, Shown and FormClosed handlers;
        /// the initial tile size of 100x100 matches the no-description width.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.showDescriptionsCheckBox = new System.Windows.Forms.CheckBox();
            this.selectResourceButton = new System.Windows.Forms.Button();
            this.thumbnailView = new ListViewEx.ListViewEx();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.showDescriptionsCheckBox);
            this.panel1.Controls.Add(this.selectResourceButton);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(337, 49);
            this.panel1.TabIndex = 0;
            // 
            // showDescriptionsCheckBox
            // 
            this.showDescriptionsCheckBox.AutoSize = true;
            this.showDescriptionsCheckBox.Location = new System.Drawing.Point(121, 17);
            this.showDescriptionsCheckBox.Name = "showDescriptionsCheckBox";
            this.showDescriptionsCheckBox.Size = new System.Drawing.Size(114, 17);
            this.showDescriptionsCheckBox.TabIndex = 1;
            this.showDescriptionsCheckBox.Text = "Show Descriptions";
            this.showDescriptionsCheckBox.UseVisualStyleBackColor = true;
            this.showDescriptionsCheckBox.CheckedChanged += new System.EventHandler(this.ShowDescriptionsCheckBox_CheckStateChanged);
            // 
            // selectResourceButton
            // 
            this.selectResourceButton.Location = new System.Drawing.Point(13, 13);
            this.selectResourceButton.Name = "selectResourceButton";
            this.selectResourceButton.Size = new System.Drawing.Size(102, 23);
            this.selectResourceButton.TabIndex = 0;
            this.selectResourceButton.Text = "Select Resources";
            this.selectResourceButton.UseVisualStyleBackColor = true;
            this.selectResourceButton.Click += new System.EventHandler(this.SelectResourceButton_Click);
            // 
            // thumbnailView
            // 
            this.thumbnailView.Activation = System.Windows.Forms.ItemActivation.OneClick;
            this.thumbnailView.BackColor = System.Drawing.SystemColors.Window;
            this.thumbnailView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.thumbnailView.HideSelection = false;
            this.thumbnailView.Location = new System.Drawing.Point(0, 49);
            this.thumbnailView.MultiSelect = false;
            this.thumbnailView.Name = "thumbnailView";
            this.thumbnailView.Size = new System.Drawing.Size(337, 242);
            this.thumbnailView.TabIndex = 1;
            this.thumbnailView.TileSize = new System.Drawing.Size(100, 100);
            this.thumbnailView.UseCompatibleStateImageBehavior = false;
            this.thumbnailView.View = System.Windows.Forms.View.Tile;
            // 
            // ResourceViewer
            // 
            this.ClientSize = new System.Drawing.Size(337, 291);
            this.Controls.Add(this.thumbnailView);
            this.Controls.Add(this.panel1);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "ResourceViewer";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ResourceViewer_FormClosed);
            this.Shown += new System.EventHandler(this.ResourceViewer_Shown);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Holds designer-created components, which are released in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button selectResourceButton;
        private System.Windows.Forms.CheckBox showDescriptionsCheckBox;
        /// <summary>
        /// Tile view whose items host the Polaroid controls; UpdateShowDescriptions reaches each
        /// tile through it.
        /// </summary>
        private ListViewEx.ListViewEx thumbnailView;

        #endregion
    }
}
