namespace Client
{
    public class PropertiesServerFeature : ServerFeature
    {
        public const string PROPERTIESCLIENTNOURL = "properties_view_client_NO_URL";

        /// <summary>
        /// Unlike ResourcesServerFeature, the constructor does not add the placeholder viewer
        /// feature, so PlaceholderClientViewerFeature stays null and ChildFeatures starts empty.
        /// </summary>
        public PropertiesServerFeature() : base()
        {
        }

        public ServerFeature PlaceholderClientViewerFeature { get; private set; }

        private bool mIsPictureFeature;

        /// <summary>
        /// A single flag is shared by every child: each call overwrites it, so the last isPicture
        /// passed decides the answer for all features.
        /// </summary>
        public void AddFeature(ServerFeature feature, bool isPicture)
        {
            this.ChildFeatures.Add(feature);
            this.mIsPictureFeature = isPicture;
        }

        /// <summary>
        /// Any child feature counts as a slot, including picture ones.
        /// </summary>
        public bool IsSlotFeature(ServerFeature feature)
        {
            return this.ChildFeatures.IndexOf(feature) > -1;
        }

        public bool IsPictureFeature(ServerFeature feature)
        {
            return this.mIsPictureFeature;
        }

        /// <summary>
        /// The placeholder is not re-added here.
        /// </summary>
        public void Clear()
        {
            this.ChildFeatures.Clear();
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
