/*
 * Groups child server features for a properties view and records which of them were added as
 * pictures. Every feature goes into the inherited ChildFeatures list, and a picture also goes into
 * a second list. The two queries read these lists, and Clear empties both together so neither
 * holds a feature the other has dropped.
 */
namespace Client
{
    using System.Collections.Generic;

    public class PropertiesServerFeature : ServerFeature
    {
        public const string PROPERTIESCLIENTNOURL = "properties_view_client_NO_URL";

        public PropertiesServerFeature() : base()
        {
        }

        public ServerFeature PlaceholderClientViewerFeature { get; private set; }

        private readonly List<ServerFeature> mPictureFeatures = new List<ServerFeature>();

        /// <summary>
        /// Each feature added as a picture is recorded, so the answer depends on the feature asked about.
        /// </summary>
        public void AddFeature(ServerFeature feature, bool isPicture)
        {
            this.ChildFeatures.Add(feature);
            if (isPicture)
            {
                this.mPictureFeatures.Add(feature);
            }
        }

        /// <summary>
        /// True for any feature in ChildFeatures, whether or not it was added as a picture.
        /// </summary>
        public bool IsSlotFeature(ServerFeature feature)
        {
            return this.ChildFeatures.IndexOf(feature) > -1;
        }

        public bool IsPictureFeature(ServerFeature feature)
        {
            return this.mPictureFeatures.Contains(feature);
        }

        /// <summary>
        /// Both lists are emptied and nothing is added back, so after this call both queries return
        /// false for every feature.
        /// </summary>
        public void Clear()
        {
            this.ChildFeatures.Clear();
            this.mPictureFeatures.Clear();
        }

        private void AddPlaceholderClientViewerServerFeature()
        {
            this.PlaceholderClientViewerFeature = new ServerFeature();
            this.PlaceholderClientViewerFeature.Display = false;
            this.PlaceholderClientViewerFeature.Name = "PropertiesViewClient";
            this.PlaceholderClientViewerFeature.Url = PropertiesServerFeature.PROPERTIESCLIENTNOURL;
            this.PlaceholderClientViewerFeature.Id = string.Empty;

            this.ChildFeatures.Add(this.PlaceholderClientViewerFeature);
        }
    }
}
