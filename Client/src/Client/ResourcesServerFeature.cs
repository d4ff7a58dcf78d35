/*
 * Groups child server features for a resource view. Each added feature goes into ChildFeatures and
 * into exactly one of two lists, pictures or slots, so the two queries never both return true for
 * it. A placeholder feature with a fixed name and URL and Display set to false is added to
 * ChildFeatures on construction and again after each Clear.
 */
namespace Client
{
    using System.Collections.Generic;

    public class ResourcesServerFeature : ServerFeature
    {
        /// <summary>
        /// Url given to the placeholder feature.
        /// </summary>
        public const string RESOURCECLIENTNOURL = "resource_view_client_NO_URL";

        private List<ServerFeature> pictureFeatures = new List<ServerFeature>();
        private List<ServerFeature> slotFeatures = new List<ServerFeature>();

        public ResourcesServerFeature() : base()
        {
            this.AddPlaceholderClientViewerServerFeature();
        }

        public ServerFeature PlaceholderClientViewerFeature { get; private set; }

        public void AddFeature(ServerFeature feature, bool isPicture)
        {
            this.ChildFeatures.Add(feature);
            if (isPicture)
            {
                this.pictureFeatures.Add(feature);
            }
            else
            {
                this.slotFeatures.Add(feature);
            }
        }

        /// <summary>
        /// The placeholder is in neither list, so both this query and IsPictureFeature return false
        /// for it.
        /// </summary>
        public bool IsSlotFeature(ServerFeature feature)
        {
            return this.slotFeatures.IndexOf(feature) > -1;
        }

        public bool IsPictureFeature(ServerFeature feature)
        {
            return this.pictureFeatures.IndexOf(feature) > -1;
        }

        public void Clear()
        {
            this.ChildFeatures.Clear();
            this.slotFeatures.Clear();
            this.pictureFeatures.Clear();
            // Re-adding the placeholder after clearing leaves ChildFeatures holding exactly one
            // entry, the new placeholder.
            this.AddPlaceholderClientViewerServerFeature();
        }

        /// <summary>
        /// Each call creates a new placeholder, replaces the property with it and appends it to
        /// ChildFeatures.
        /// </summary>
        private void AddPlaceholderClientViewerServerFeature()
        {
            this.PlaceholderClientViewerFeature = new ServerFeature();
            this.PlaceholderClientViewerFeature.Display = false;
            this.PlaceholderClientViewerFeature.Name = "ResourceViewClient";
            this.PlaceholderClientViewerFeature.Url = ResourcesServerFeature.RESOURCECLIENTNOURL;
            this.PlaceholderClientViewerFeature.Id = string.Empty;

            this.ChildFeatures.Add(this.PlaceholderClientViewerFeature);
        }
    }
}
