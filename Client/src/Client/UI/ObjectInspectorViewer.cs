/*
 * Builds a two-level tree of the traced frame's API objects from /OD/Objects.xml, one node per
 * type with a child per handle, and fills the property grid for the selected object from
 * /OD/Object.xml through the Mantle or DX12 factory. A handle-to-node map lets other code find or
 * select an object by handle. The map is rebuilt with the tree on every UpdateView, which also
 * runs each time the game pauses.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Client.XMLPropertyObjects.DX12;
using Client.XMLPropertyObjects.Mantle;

namespace Client.UI
{
    /// <summary>
    /// The object inspector of live Mantle and DX12 traces. It lists the API objects of the
    /// traced frame under their types, and shows the create info of the selected object as
    /// property rows, built from the server's XML by the API's property object factory.
    /// </summary>
    public class ObjectInspectorViewer : FeatureViewer
    {
        private SplitContainer splitContainer;
        private TreeView objectTreeView;
        private PropertyGrid propertyGrid;

        /// <summary>
        /// The object nodes by handle; each node's Tag is its ObjectInfo.
        /// </summary>
        private Dictionary<string, TreeNode> mHandleToNode = new Dictionary<string, TreeNode>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// SetSelectedObjectByHandle can reach ShowObject twice for one node, once through
        /// AfterSelect and once directly; this field makes the second call return at once without a
        /// second fetch.
        /// </summary>
        private TreeNode mShownNode;

        public ObjectInspectorViewer()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reads the object list: &lt;Objects&gt;&lt;Object Handle='0x..' Type='..' Destroyed='False'/&gt;...&lt;/Objects&gt;.
        /// </summary>
        public override bool UpdateView(out string errorMessage)
        {
            string response;
            // On a failed call the tree, map and grid keep their previous content, since nothing
            // is cleared before this point.
            if (!TraceDataBase.MakeSyncCall("/OD/Objects.xml", "ObjectInspector", out response, out errorMessage))
            {
                return false;
            }

            XmlDocument objectsDocument = new XmlDocument();
            objectsDocument.LoadXml(response);

            objectTreeView.BeginUpdate();
            objectTreeView.Nodes.Clear();
            // The map and shown node are reset together with the tree so that no map entry points
            // at a node that has left it.
            mHandleToNode.Clear();
            mShownNode = null;
            propertyGrid.SelectedObject = null;

            // Type nodes appear in the order each type is first met: objects Queue A, Buffer B,
            // Queue C give Queue holding A and C, then Buffer holding B. Type names match
            // case-sensitively, unlike handles.
            Dictionary<string, TreeNode> typeNodes = new Dictionary<string, TreeNode>();
            int objectIndex = 0;
            foreach (XmlNode objectNode in objectsDocument.SelectNodes("/Objects/Object"))
            {
                string handle = objectNode.Attributes["Handle"].Value;
                string objectType = objectNode.Attributes["Type"].Value;
                // A missing Handle, Type or Destroyed attribute, or a Destroyed value other than
                // true or false, throws here.
                bool destroyed = bool.Parse(objectNode.Attributes["Destroyed"].Value);

                TreeNode typeNode;
                if (!typeNodes.TryGetValue(objectType, out typeNode))
                {
                    typeNode = objectTreeView.Nodes.Add(objectType);
                    // ShowObject reads IsTypeNode on this tag and shows nothing for a type node.
                    typeNode.Tag = new ObjectInfo(objectType, objectType, -1, false, true);
                    typeNodes.Add(objectType, typeNode);
                }

                TreeNode node = typeNode.Nodes.Add(handle);
                // objectIndex counts objects in reply order across all types and skips type nodes,
                // so the example above gives A 0, B 1, C 2.
                node.Tag = new ObjectInfo(handle, objectType, objectIndex++, destroyed);
                if (destroyed)
                {
                    node.ForeColor = SystemColors.GrayText;
                }
                // Because the map ignores case, "0xAB" then "0xab" leave both nodes in the tree
                // but only the later one in the map.
                mHandleToNode[handle] = node;
            }

            objectTreeView.EndUpdate();
            return true;
        }

        /// <summary>
        /// The objects of the frame change with it, so the list is read again on each pause.
        /// </summary>
        public override void GPS2OnPause(PauseEventArgs e)
        {
            base.GPS2OnPause(e);
            // Other pause-state changes leave the tree as it is, and a failed refresh is not
            // reported.
            if (e.NewState == TimeControlStateValue.Paused)
            {
                string errorMessage;
                UpdateView(out errorMessage);
            }
        }

        /// <summary>
        /// Returns the object with this handle, or null if the list does not hold it.
        /// </summary>
        public ObjectInfo GetObjectInfoFromHandle(string handle)
        {
            TreeNode node;
            if (mHandleToNode.TryGetValue(handle, out node))
            {
                return node.Tag as ObjectInfo;
            }
            return null;
        }

        public void SetSelectedObjectByHandle(string handle)
        {
            TreeNode node;
            if (mHandleToNode.TryGetValue(handle, out node))
            {
                objectTreeView.SelectedNode = node;
                ShowObject(node);
            }
        }

        private void ObjectTreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            ShowObject(e.Node);
        }

        /// <summary>
        /// Shows the create info of an object node; a type node shows nothing. The create info is
        /// read as &lt;Object&gt;&lt;CreateInfo&gt;&lt;D3D12_..._DESC&gt;...&lt;/CreateInfo&gt;&lt;/Object&gt;.
        /// </summary>
        private void ShowObject(TreeNode node)
        {
            if (node == mShownNode)
            {
                return;
            }
            mShownNode = node;
            // The grid is emptied before the fetch, so a type node or a failed fetch shows nothing
            // rather than the previous object's rows.
            propertyGrid.SelectedObject = null;

            ObjectInfo objectInfo = node.Tag as ObjectInfo;
            if (objectInfo == null || objectInfo.IsTypeNode)
            {
                return;
            }

            string response;
            string errorMessage;
            if (!TraceDataBase.MakeSyncCall(string.Format("/OD/Object.xml?Handle={0}", objectInfo.Handle), "ObjectInspector", out response, out errorMessage))
            {
                // This runs from a selection event, so errors go to the main form instead of being
                // returned.
                MainForm.Instance.ReportError(errorMessage, string.Empty);
                return;
            }

            XmlDocument objectDocument = new XmlDocument();
            objectDocument.LoadXml(response);
            // Any API other than Mantle is read by the DX12 factory.
            if (APITraceData.Instance.GetDataAPI() == APIType.Mantle)
            {
                propertyGrid.SelectedObject = MantlePropertyObjectFactory.CreateInstance(objectDocument);
            }
            else
            {
                propertyGrid.SelectedObject = DX12PropertyObjectFactory.CreateInstance(objectDocument);
            }
        }

        private void InitializeComponent()
        {
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.objectTreeView = new System.Windows.Forms.TreeView();
            this.propertyGrid = new System.Windows.Forms.PropertyGrid();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer
            // 
            this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer.Location = new System.Drawing.Point(0, 0);
            this.splitContainer.Name = "splitContainer";
            this.splitContainer.Panel1.Controls.Add(this.objectTreeView);
            this.splitContainer.Panel2.Controls.Add(this.propertyGrid);
            this.splitContainer.Size = new System.Drawing.Size(536, 262);
            this.splitContainer.SplitterDistance = 200;
            this.splitContainer.TabIndex = 0;
            // 
            // objectTreeView
            // 
            this.objectTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.objectTreeView.HideSelection = false;
            this.objectTreeView.Name = "objectTreeView";
            this.objectTreeView.TabIndex = 0;
            this.objectTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.ObjectTreeView_AfterSelect);
            // 
            // propertyGrid
            // 
            this.propertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyGrid.Name = "propertyGrid";
            this.propertyGrid.TabIndex = 0;
            this.propertyGrid.ToolbarVisible = false;
            // 
            // ObjectInspectorViewer
            // 
            this.ClientSize = new System.Drawing.Size(536, 262);
            this.Controls.Add(this.splitContainer);
            this.Name = "ObjectInspector";
            this.TabText = "Object Inspector";
            this.Text = "Object Inspector";
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            this.splitContainer.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
