/*
 * Pairs a server feature with a fixed flag saying whether it is an image, plus a Shown flag that
 * starts false and that callers may change.
 */
using System.Drawing.Imaging;

namespace Client
{
    public class ResourceViewerData
    {
        public ResourceViewerData(ServerFeature serverFeature, bool isPicture)
        {
            ServerFeature = serverFeature;
            Shown = false;
            IsPicture = isPicture;
        }

        public ServerFeature ServerFeature { get; private set; }
        public bool Shown { get; set; }
        public bool IsPicture { get; private set; }
    }
}
