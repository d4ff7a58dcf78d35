using System.Windows.Forms;

namespace LANLETRA.GDTControls
{
    /// <summary>
    /// A panel that paints through a back buffer, so owner-drawn content does not flicker.
    /// </summary>
    public class DoubleBufferedPanel : Panel
    {
        public DoubleBufferedPanel()
        {
            this.DoubleBuffered = true;
        }
    }
}
