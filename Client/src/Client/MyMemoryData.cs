using System.ComponentModel;

namespace Client
{
    /// <summary>
    /// Row type of the shader analyzer's memory grid.
    /// </summary>
    public class MyMemoryData
    {
        public string Resource { get; set; }

        [DisplayName("Recommended Usage")]
        public string RecommendedUsage { get; set; }

        public string Usage { get; set; }

        [DisplayName("Performance Impact")]
        public string PerformanceImpact { get; set; }
    }
}
