/*
 * Assigns fixed integer codes to the kinds of object the client UI can refer to, from devices and
 * images through pipeline and state objects to command buffers, queues and presentable images.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Client;

namespace Client.UI
{
    #region new gen enums

    public enum eObjectType
    {
        /// <summary>
        /// Undefined is -1, outside the 0 to 25 range used by every real kind, so it can never
        /// equal one of them.
        /// </summary>
        Undefined = -1,
        Device = 0,
        Fence = 1,
        QueueSemaphore = 2,
        Event = 3,
        QueryPool = 4,
        Image = 5,
        ImageView = 6,
        ColorTargetView = 7,
        DepthStencilView = 8,
        Shader = 9,
        GraphicsPipeline = 10,
        ComputePipeline = 11,
        Sampler = 12,
        DescriptorSet = 13,
        ViewportState = 14,
        RasterState = 15,
        MsaaState = 16,
        ColorBlendState = 17,
        DepthStencilState = 18,
        CommandBuffer = 19,
        Queue = 20,
        BorderColorPalette = 21,
        AdvancedMsaaState = 22,
        FmaskImageView = 23,
        PresentableImage = 24,
        PerfExperiment = 25
    }

    #endregion
}
