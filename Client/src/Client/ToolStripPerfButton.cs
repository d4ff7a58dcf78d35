using System.Linq;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Runtime;

namespace Client 
{
    // ToolStripPerfButton is a toolstrip item that encapsulates a System.Windows.Forms.Button  
    [ToolStripItemDesignerAvailability(ToolStripItemDesignerAvailability.ToolStrip)]
    public class ToolStripPerfButton : ToolStripControlHost
    {
        // Call the base constructor passing in a Button instance  
        public ToolStripPerfButton()
            : base(new Button())
        {
        }

        /// <summary>
        /// The hosted control is always the Button passed to the base constructor, so the cast only
        /// fails if Control is replaced.
        /// </summary>
        Button PerfButton
        {
            get
            {
                return Control as Button;
            }
        }

        protected override void OnSubscribeControlEvents(Control control)
        {
            // Call the base so the base events are connected  
            base.OnSubscribeControlEvents(control);
        }

        protected override void OnUnsubscribeControlEvents(Control control)
        {
            // Call the base method so the basic events are unsubscribed  
            base.OnUnsubscribeControlEvents(control);
        }

        // Expose specific properties from the underlying Button control 

        public FlatStyle FlatStyle 
        {
            // These properties forward straight to the hosted Button; nothing is cached on this
            // item.
            get { return PerfButton.FlatStyle; }
            set { PerfButton.FlatStyle = value; }
        }

        public FlatButtonAppearance FlatAppearance
        {
            get { return PerfButton.FlatAppearance; }
        }
    }
}
