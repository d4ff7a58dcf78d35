/*
 * Models a tree of named nodes, each with a parent link, a list of children and a unique numeric
 * id taken from a static counter when it is constructed. Lookups find children by id or name, and
 * path resolution walks "/"-separated segments through these lookups, with ".." stepping up to the
 * parent. The displayed Title falls back to the node's names when no explicit title is set.
 * SetResourceImageTypeByWindowTitle reads that Title and maps its substrings to a
 * ResourceImageType, keeping the result in a private field.
 */
using System;
using System.Collections.Generic;

using static Client.ResourceViewer;

namespace Client
{
    public class ServerFeature
    {
        #region Constructors

        /// <summary>
        /// Each construction takes the current shared counter value and then increments it, so the
        /// first instance gets 0 and later ones count upward.
        /// </summary>
        public ServerFeature()
        {
            ChildFeatures = new List<ServerFeature>();
            Uid = nextUID++;
            StageType = PipelineStageType.None;
            TitlePrefix = string.Empty;
            gpuIndex = "0";
        }

        #endregion

        #region Methods

        /// <summary>
        /// The render-target checks return on the first match, so their order decides ties, and
        /// "Active Textures" is tested before "All Textures". If a texture title holds no stage
        /// token, the value stored by the previous call is returned unchanged.
        /// </summary>
        public ResourceImageType SetResourceImageTypeByWindowTitle()
        {
            // Render Targets
            if (Title.Contains("PreVS")) { ritType = ResourceImageType.IA_PreVS; return ritType; }
            if (Title.Contains("SC Image")) { ritType = ResourceImageType.SC_Image; return ritType; }
            if (Title.Contains("Render Targets")) { ritType = ResourceImageType.OM_RT; return ritType; }
            if (Title.Contains("Stencil Buffer")) { ritType = ResourceImageType.OM_SB; return ritType; }
            if (Title.Contains("Depth Buffer")) { ritType = ResourceImageType.OM_DB; return ritType; }
            if (Title.Contains("CS UAV Visualization (compute)")) { ritType = ResourceImageType.CS_UAV; return ritType; }
            if (Title.Contains("OM UAV Visualization (graphics)")) { ritType = ResourceImageType.OM_UAV; return ritType; }

            // All Textures & Active Textures
            if (Title.Contains("Active Textures"))
            {
                // Later matches overwrite earlier ones, so check order matters: a title naming
                // several stages ends up with the last stage that matches, and "CS" (outside of
                // "TCS") wins over all others.
                if (Title.Contains("VS")) ritType = ResourceImageType.VS_Active;
                // "TCS" also contains "CS", so the CS test below excludes it to keep a
                // tessellation-control title at HS_Active.
                if (Title.Contains("HS") || Title.Contains("TCS")) ritType = ResourceImageType.HS_Active;
                if (Title.Contains("DS") || Title.Contains("TES")) ritType = ResourceImageType.DS_Active;
                if (Title.Contains("GS")) ritType = ResourceImageType.GS_Active;
                if (Title.Contains("PS") || Title.Contains("FS")) ritType = ResourceImageType.PS_Active;
                if (Title.Contains("CS") && !Title.Contains("TCS")) ritType = ResourceImageType.CS_Active;
                return ritType;
            }
            // Only the plain stage tokens are tested here, without the TCS/TES/FS alternatives.
            // For example, "VS PS All Textures" ends as PS_All because the PS check runs after VS.
            if (Title.Contains("All Textures"))
            {
                if (Title.Contains("VS")) ritType = ResourceImageType.VS_All;
                if (Title.Contains("HS")) ritType = ResourceImageType.HS_All;
                if (Title.Contains("DS")) ritType = ResourceImageType.DS_All;
                if (Title.Contains("GS")) ritType = ResourceImageType.GS_All;
                if (Title.Contains("PS")) ritType = ResourceImageType.PS_All;
                if (Title.Contains("CS")) ritType = ResourceImageType.CS_All;
                return ritType;
            }

            // Undefined?
            ritType = ResourceImageType.RIT_None;
            return ritType;
        }

        public string ForcedTitle
        {
            get;
            set;
        }

        public bool Display
        {
            get;
            set;
        }

        /// <summary>
        /// An explicit title wins unless it is null or empty, so assigning an empty string brings
        /// back the derived form.
        /// </summary>
        public string Title
        {
            get
            {
                if (title == null || title.Length == 0)
                {
                    if (ParentFeature == null)
                    {
                        return Name;
                    }
                    else
                    {
                        // With the default empty TitlePrefix, a child whose DisplayName is "Foo"
                        // gets the title " Foo" with a leading space.
                        return TitlePrefix + " " + DisplayName;
                    }
                }
                else
                {
                    return title;
                }
            }
            set
            {
                title = value;
            }
        }

        public uint Uid
        {
            get;
            set;
        }

        public ServerFeature ParentFeature
        {
            get;
            set;
        }

        public List<ServerFeature> ChildFeatures
        {
            get;
            set;
        }

        public string Url
        {
            get;
            set;
        }

        public string Id
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }

        public string DisplayName
        {
            get;
            set;
        }

        public string TitlePrefix
        {
            get;
            set;
        }

        public PipelineStageType StageType
        {
            get;
            set;
        }

        /// <summary>
        /// A root node has no siblings and returns null. The search covers all of the parent's
        /// children, so the node can find itself by its own name.
        /// </summary>
        public ServerFeature GetSiblingByName(string name)
        {
            if (ParentFeature == null)
            {
                return null;
            }
            return ParentFeature.GetChildByName(name);
        }

        public ServerFeature GetChildByName(string name)
        {
            // Both sides are lower-cased, so the match ignores case, and Find returns the first
            // matching child or null.
            return ChildFeatures.Find(delegate (ServerFeature sf) { return sf.Name.ToLower() == name.ToLower(); });
        }

        /// <summary>
        /// The match is exact and case-sensitive, returns the first child in list order and gives
        /// null when none matches.
        /// </summary>
        public ServerFeature GetChildServerFeatureById(string featureId)
        {
            foreach (ServerFeature sf in ChildFeatures)
            {
                if (sf.Id == featureId)
                {
                    return sf;
                }
            }

            return null;
        }

        public ServerFeature GetChildServerFeatureByName(string featureName)
        {
            foreach (ServerFeature sf in ChildFeatures)
            {
                if (sf.Name == featureName)
                {
                    return sf;
                }
            }

            return null;
        }

        /// <summary>
        /// Starting from this node, each segment moves one level: ".." goes to the parent, and any
        /// other segment tries a child id first and then a child name. The walk stops with null as
        /// soon as a step fails, including ".." above the root. For example, "../Textures" moves to
        /// the parent, then to its child whose id or name is "Textures".
        /// </summary>
        public ServerFeature GetChildServerFeatureFromPath(string path)
        {
            ServerFeature sf = this;
            string[] subPaths = path.Split('/');
            for (int i = 0; i < subPaths.Length; i++)
            {
                if (subPaths[i] == "..")
                {
                    sf = sf.ParentFeature;
                }
                else
                {
                    ServerFeature tempSf = sf.GetChildServerFeatureById(subPaths[i]);
                    if (tempSf == null)
                    {
                        tempSf = sf.GetChildServerFeatureByName(subPaths[i]);
                    }
                    sf = tempSf;
                }
                if (sf == null)
                {
                    return null;
                }
            }
            return sf;
        }

        #endregion

        #region Members
        public string gpuIndex { get; set; }
        /// <summary>
        /// Shared by all instances and read only by the constructor, which makes Uid values
        /// distinct unless a caller overwrites Uid.
        /// </summary>
        private static uint nextUID;

        public enum PipelineStageType
        {
            Connected,
            Disconnected,
            None,
        }

        private string title;

        /// <summary>
        /// Holds the last result of SetResourceImageTypeByWindowTitle. That method returns it again
        /// when a texture title matches no stage.
        /// </summary>
        ResourceImageType ritType;
        #endregion
    }
}
