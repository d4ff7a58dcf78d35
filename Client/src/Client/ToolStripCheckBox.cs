/*
 * Wraps a WinForms CheckBox so it can sit on a ToolStrip, passing its Checked state straight
 * through and re-raising its CheckedChanged event from the host item.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Client
{
    [ToolStripItemDesignerAvailability(ToolStripItemDesignerAvailability.ToolStrip)]
    public class ToolStripCheckBox : ToolStripControlHost
    {
        public ToolStripCheckBox()
            : base(new CheckBox())
        {
        }


        public event EventHandler CheckedChanged;

        public bool Checked
        {
            get
            {
                return CheckBoxControl.Checked;
            }
            set
            {
                CheckBoxControl.Checked = value;
            }
        }

        private CheckBox CheckBoxControl
        {
            get
            {
                return Control as CheckBox;
            }
        }

        public void OnCheckedChanged(Object sender, EventArgs e)
        {
            if (CheckedChanged != null)
                CheckedChanged(this, e);
        }

        protected override void OnSubscribeControlEvents(Control control)
        {
            base.OnSubscribeControlEvents(control);
            CheckBoxControl.CheckedChanged += new EventHandler(OnCheckedChanged);
        }

        protected override void OnUnsubscribeControlEvents(Control control)
        {
            base.OnUnsubscribeControlEvents(control);
            // A new delegate still removes the earlier one, because delegates compare equal when
            // they share the same target and method.
            CheckBoxControl.CheckedChanged -= new EventHandler(OnCheckedChanged);
        }
    }
}
