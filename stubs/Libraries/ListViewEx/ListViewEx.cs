// Stand-in for the outside ListViewEx library, which no registry serves: a list view whose items
// each host a control (ResourceViewer puts one Polaroid in each tile, grouped by pipeline stage).
// Written from ResourceViewer's calls.
using System.Drawing;
using System.Windows.Forms;

namespace ListViewEx
{
    /// <summary>
    /// A ListView whose ListViewExItems carry a control; each control is placed over its item (in
    /// the Tile view, over the whole tile) whenever the list lays out, scrolls or draws.
    /// </summary>
    public class ListViewEx : ListView
    {
        public ListViewEx()
        {
            // The items draw nothing themselves: their controls cover them.
            this.OwnerDraw = true;
        }

        /// <summary>
        /// Adds an item that hosts the control, in the group with that header (made if new).
        /// </summary>
        public void AddItemEx(Control control, string groupName)
        {
            ListViewGroup group = null;
            foreach (ListViewGroup existing in this.Groups)
            {
                if (existing.Header == groupName)
                {
                    group = existing;
                    break;
                }
            }
            if (group == null)
            {
                group = new ListViewGroup(groupName, groupName);
                this.Groups.Add(group);
            }

            ListViewExItem item = new ListViewExItem(control);
            item.Group = group;
            this.Items.Add(item);
            this.Controls.Add(control);
            this.PlaceControls();
        }

        /// <summary>
        /// Removes every item, group and hosted control (the controls are disposed).
        /// </summary>
        public void ClearEx()
        {
            foreach (ListViewItem item in this.Items)
            {
                Control control = ((ListViewExItem)item).control;
                this.Controls.Remove(control);
                control.Dispose();
            }
            this.Items.Clear();
            this.Groups.Clear();
        }

        protected override void OnDrawItem(DrawListViewItemEventArgs e)
        {
            base.OnDrawItem(e);
            this.PlaceControls();
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            this.PlaceControls();
        }

        protected override void OnResize(System.EventArgs e)
        {
            base.OnResize(e);
            this.PlaceControls();
        }

        private void PlaceControls()
        {
            foreach (ListViewItem item in this.Items)
            {
                ListViewExItem itemEx = item as ListViewExItem;
                if (itemEx != null && itemEx.control != null)
                {
                    Rectangle bounds = this.GetItemRect(item.Index);
                    itemEx.control.Bounds = new Rectangle(bounds.Location, this.View == View.Tile ? this.TileSize : bounds.Size);
                }
            }
        }
    }

    /// <summary>
    /// A list item that hosts a control.
    /// </summary>
    public class ListViewExItem : ListViewItem
    {
        public Control control;

        public ListViewExItem(Control control)
        {
            this.control = control;
        }
    }
}
