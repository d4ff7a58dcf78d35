/*
 * Tree view whose node images serve as three-state check boxes: a node's ImageIndex is its state,
 * and a click on the image toggles it. SetCheckState pushes the new state down to all descendants
 * and recomputes each ancestor as checked, unchecked or partial from its children. It also keeps
 * NumSelected as the count of checked leaf nodes, then raises SelectionChangedEvent. Expand and
 * collapse are cancelled while the last mouse position lies on a node image, so a check box click
 * does not also fold the node. Nodes are kept in a name map for lookup, and leaf labels show their
 * description as a tool tip.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Client
{
    public class SelectableTreeView : TreeView
    {
        //
        // Node expand/collapse is not triggered by clicks on the node image; the image acts as a
        // check box instead. Search for "HANDLED MANUALLY NODE COLLAPSING".
        //

        private const int CHECKSTATEUNCHECKED = 0;
        /// <summary>
        /// These values are both check states and positions in treeControlImages, so they must
        /// match the order in which the constructor adds the images.
        /// </summary>
        private const int CHECKSTATEPARTIALCHECKED = 1;
        private const int CHECKSTATECHECKED = 2;

		/// <summary>
		/// Raised with the node passed to SetCheckState after propagation, whether the change came
		/// from a click or from code.
		/// </summary>
		public event OnSelectionChanged SelectionChangedEvent;
		
        private ImageList treeControlImages = new ImageList();
        /// <summary>
        /// Keyed by node name across the whole tree, so names must be unique even under different
        /// parents; Dictionary.Add throws on a repeated name.
        /// </summary>
        private Dictionary<string, TreeNode> treeNodeMap = new Dictionary<string, TreeNode>();
        /// <summary>
        /// Last point seen by MouseMove. BeforeExpand and BeforeCollapse carry no mouse position,
        /// so they hit-test this point instead.
        /// </summary>
        private Point movedMousePosition;
        /// <summary>
        /// Holds the text last given to the tool tip, so it is not set again on every mouse move
        /// over the same label.
        /// </summary>
        private string lastToolTipDesc;
        private ToolTip toolTip;

        public SelectableTreeView()
        {
            toolTip = new ToolTip();
            // Delays are in milliseconds: the tip stays for 20 s, appears after 250 ms, and
            // reappears after 50 ms when moving between items.
            toolTip.AutoPopDelay = 20000;
            toolTip.InitialDelay = 250;
            toolTip.ReshowDelay = 50;

            this.NumSelected = 0;

            treeControlImages.Images.Add(Properties.Resources.CheckBoxUnchecked);
            treeControlImages.Images.Add(Properties.Resources.CheckBoxPartialChecked);
            treeControlImages.Images.Add(Properties.Resources.CheckBoxChecked);
            this.ImageList = treeControlImages;
			this.ImageIndex = 0;
			this.SelectedImageIndex = 0;

            this.BeforeExpand += new TreeViewCancelEventHandler(SelectableTreeView_BeforeExpand);
            this.BeforeCollapse += new TreeViewCancelEventHandler(SelectableTreeView_BeforeCollapse);
            this.MouseMove += new MouseEventHandler(SelectableTreeView_MouseMove);
            this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.SelectableTreeView_MouseClick);

			SelectionChangedEvent = null;
        }

        /// <summary>
        /// Number of checked leaf nodes; only PropagateDown changes it, and Clear resets it.
        /// </summary>
        public int NumSelected { get; private set; }

        /// <summary>
        /// A partial state counts as not checked here.
        /// </summary>
        public static bool IsNodeChecked(TreeNode node)
        {
            return node.ImageIndex == CHECKSTATECHECKED;
        }

		public TreeNode AddNode(string strName, string strDesc)
        {
			// Every new node starts unchecked, using index 0 for both its normal and selected
			// image.
			TreeNode cNode = new TreeNode(strName, CHECKSTATEUNCHECKED, CHECKSTATEUNCHECKED);
			cNode.Name = cNode.Text = strName;
            cNode.ToolTipText = strDesc;
            this.Nodes.Add(cNode);
            treeNodeMap.Add(strName, cNode);
            return cNode;
        }

		public TreeNode AddNode(string strName)
        {
			TreeNode cNode = new TreeNode(strName, CHECKSTATEUNCHECKED, CHECKSTATEUNCHECKED);
			cNode.Name = cNode.Text = strName;
            this.Nodes.Add(cNode);
            treeNodeMap.Add(strName, cNode);
            return cNode;
        }

		public TreeNode AddNode(TreeNode parent, string strName)
        {
			TreeNode cNode = new TreeNode(strName, CHECKSTATEUNCHECKED, CHECKSTATEUNCHECKED);
			cNode.Name = cNode.Text = strName;
			parent.Nodes.Add(cNode);
			treeNodeMap.Add(strName, cNode);
			return cNode;
		}

		public TreeNode AddNode(TreeNode parent, string strName, string strDesc)
		{
			TreeNode cNode = new TreeNode(strName, CHECKSTATEUNCHECKED, CHECKSTATEUNCHECKED);
			cNode.Name = cNode.Text = strName;
			cNode.ToolTipText = strDesc;
			parent.Nodes.Add(cNode);
			treeNodeMap.Add(strName, cNode);
			return cNode;
		}
		
		/// <summary>
		/// For example, take parent P with unchecked leaves A and B. Checking A sets A's image to
		/// checked, raises NumSelected to 1 and makes P partial. Checking B then makes P checked
		/// and NumSelected 2.
		/// </summary>
		public void SetCheckState(TreeNode node, bool isChecked)
        {
            // The node needs to be directly set to reflect the newly selected state.
            node.Checked = isChecked;
            // PropagateDown runs first so that the node's own image already holds the new state
            // when PropagateUp compares it with its siblings.
            PropagateDown(node, isChecked ? CHECKSTATECHECKED : CHECKSTATEUNCHECKED);
            PropagateUp(node, isChecked ? CHECKSTATECHECKED : CHECKSTATEUNCHECKED);

			if( SelectionChangedEvent != null )
			{
				SelectionChangedEvent( node );
			}
        }

        public TreeNode GetNodeByName(string strName)
        {
            if (treeNodeMap.ContainsKey(strName))
            {
                return treeNodeMap[strName];
            }
            return null;
        }

        public void Clear()
        {
            Nodes.Clear();
            treeNodeMap.Clear();
            NumSelected = 0;
        }

        private void PropagateDown(TreeNode node, int checkStateImageIndex)
        {
            // Only leaves whose image actually changes are counted, which keeps NumSelected right
            // when a checked subtree is checked again or a mixed one is unchecked.
            if (node.Nodes.Count == 0 && node.ImageIndex != checkStateImageIndex)
            {
                if (checkStateImageIndex == CHECKSTATECHECKED)
                {
                    NumSelected++;
                }
                else
                {
                    NumSelected--;
                }
            }

            node.ImageIndex = checkStateImageIndex;
            node.SelectedImageIndex = checkStateImageIndex;
            node.Checked = checkStateImageIndex == CHECKSTATEUNCHECKED ? false : true;

            foreach (TreeNode childNode in node.Nodes)
            {
                PropagateDown(childNode, checkStateImageIndex);
            }
        }

        private void PropagateUp(TreeNode node, int checkStateImageIndex)
        {
            // Every ancestor's Checked takes the new state even when its image becomes partial, so
            // Checked and IsNodeChecked can disagree on a parent.
            node.Checked = checkStateImageIndex == CHECKSTATEUNCHECKED ? false : true;

            if (node.Parent != null)
            {
                bool useNewState = true;

                // The parent takes the new state only if all its children, this node included,
                // already show it; otherwise it becomes partial. The state passed upward stays the
                // new one, so a partial parent makes every ancestor above it partial too.
                foreach (TreeNode childNode in node.Parent.Nodes)
                {
                    if (childNode.ImageIndex != checkStateImageIndex)
                    {
                        useNewState = false;
                        break;
                    }
                }

                if (!useNewState)
                {
                    node.Parent.ImageIndex = CHECKSTATEPARTIALCHECKED;
                    node.Parent.SelectedImageIndex = CHECKSTATEPARTIALCHECKED;
                }
                else
                {
                    node.Parent.ImageIndex = checkStateImageIndex;
                    node.Parent.SelectedImageIndex = checkStateImageIndex;
                }

                PropagateUp(node.Parent, checkStateImageIndex);
            }
        }

        private void SelectableTreeView_MouseMove(object sender, MouseEventArgs e)
        {
            // keep track of mouse position for use when treenodes are clicked
            movedMousePosition = e.Location;
            TreeViewHitTestInfo info = this.HitTest(e.Location);
            // Tool tips appear only over the label of a leaf node; anywhere else the tip is
            // cleared.
            if (info.Location == TreeViewHitTestLocations.Label && info.Node.Nodes.Count == 0)
            {
                string desc = info.Node.ToolTipText;
                if (desc != lastToolTipDesc)
                {
                    toolTip.SetToolTip(this, desc);
                    lastToolTipDesc = desc;
                }
            }
            else
            {
                toolTip.SetToolTip(this, string.Empty);
                lastToolTipDesc = string.Empty;
            }
        }

        // HANDLED MANUALLY NODE COLLAPSING
        private void SelectableTreeView_BeforeCollapse(object sender, TreeViewCancelEventArgs e)
        {
            // see if the mouse is over the node's check box image, if so cancel the automatic collapse
            if (HitTest(movedMousePosition).Location == TreeViewHitTestLocations.Image)
            {
                // Expanding or collapsing through the plus/minus sign or the label is not
                // cancelled, because those hit-test to other locations.
                e.Cancel = true;
            }
        }

        // HANDLED MANUALLY NODE COLLAPSING
        private void SelectableTreeView_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            // see if the mouse is over the node's check box image, if so cancel the automatic expand
            if (HitTest(movedMousePosition).Location == TreeViewHitTestLocations.Image)
            {
                e.Cancel = true;
            }
        }

        private void SelectableTreeView_MouseClick(object sender, MouseEventArgs e)
        {
            // An unchecked or partial node becomes checked, and a checked one becomes unchecked;
            // Refresh then redraws the changed images.
            TreeViewHitTestInfo info = this.HitTest(e.Location);
            if (info.Location == TreeViewHitTestLocations.Image)
            {
                if (info.Node.ImageIndex == CHECKSTATEUNCHECKED || info.Node.ImageIndex == CHECKSTATEPARTIALCHECKED)
                {
                    SetCheckState(info.Node, true);
                }
                else
                {
                    SetCheckState(info.Node, false);
                }

                Refresh();
            }
        } 
    }
}
