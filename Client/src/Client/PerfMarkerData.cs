using System.Drawing;
using LANLETRA.GDTControls.TreeDataGridView;

namespace Client
{
    /// <summary>
    /// One row of the frame debugger's PerfMarker tree: a PerfMarker, a command list or a draw
    /// call, with the range of draw calls it covers (1-based, -1 for none) and its GPU time.
    /// </summary>
    public class PerfMarkerData : TreeCellValueType
    {
        private double gpuTime;

        public enum PerfMarkerDataType
        {
            None,
            PerfMarker,
            DrawCall,
            CommandList
        }

        /// <summary>
        /// A draw call covers only itself. A marker starts at drawCallIndex and its end is set
        /// when its End call is seen. Setting Parent adds this node to the parent's children.
        /// </summary>
        public PerfMarkerData(string text, int tableIndex, int drawCallIndex, Color textColor, PerfMarkerDataType type, bool visible, PerfMarkerData parent)
        {
            Text = text;
            TableIndex = tableIndex;
            DrawCallStartIndex = drawCallIndex;
            DrawCallEndIndex = drawCallIndex;
            TextColor = textColor;
            PerfMarkerType = type;
            Visible = visible;
            ProfileList = new DrawCallProfileDataList();
            Parent = parent;
        }

        public PerfMarkerDataType PerfMarkerType { get; private set; }

        /// <summary>
        /// The position in trace order, draw calls and markers counted together.
        /// </summary>
        public int TableIndex { get; private set; }

        public int DrawCallStartIndex { get; set; }

        public int DrawCallEndIndex { get; set; }

        /// <summary>
        /// The first time set is the marker's base profile, which later named profiles of it are
        /// listed with.
        /// </summary>
        public double GPUTime
        {
            get
            {
                return gpuTime;
            }
            set
            {
                gpuTime = value;
                if (ProfileList.Count == 0)
                {
                    DrawCallProfileDataList.DrawCallProfileData baseProfile = new DrawCallProfileDataList.DrawCallProfileData();
                    baseProfile.ProfileName = DrawCallProfileDataList.BaseProfileString;
                    baseProfile.GpuTimeValue = value;
                    baseProfile.NumOfRun = 1;
                    ProfileList.AddDrawCallProfileData(baseProfile);
                }
            }
        }

        public DrawCallProfileDataList ProfileList { get; private set; }
    }
}
