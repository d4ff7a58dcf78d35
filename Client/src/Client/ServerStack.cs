using System.Collections.Generic;

namespace Client
{
    /// <summary>
    /// The client's model of the server's layer stack: time control at the bottom, then the
    /// layers (frame capture, frame debugger, profiler, logger, ...) that the requests use.
    /// </summary>
    public class ServerStack
    {
        private static ServerStack instance;
        private List<LayerEnum> layers = new List<LayerEnum>();

        // The first segment of a request URL names its layer.
        private static readonly Dictionary<string, LayerEnum> layerPrefixes = new Dictionary<string, LayerEnum>
        {
            { "TC", LayerEnum.TimeControl },
            { "FD", LayerEnum.FrameDebugger },
            { "FP", LayerEnum.FrameProfiler },
            { "LOG", LayerEnum.Logger },
            { "FC", LayerEnum.FrameCapture }
        };

        public static ServerStack Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ServerStack();
                }
                return instance;
            }
        }

        public int Count
        {
            get { return layers.Count; }
        }

        public bool Contains(LayerEnum layer)
        {
            return layers.Contains(layer);
        }

        /// <summary>
        /// The top layer. The stack must not be empty.
        /// </summary>
        public LayerEnum Peek()
        {
            return layers[layers.Count - 1];
        }

        /// <summary>
        /// Empties the stack, as a newly connected server's is.
        /// </summary>
        public void Clear()
        {
            layers.Clear();
        }

        public void PopLayer()
        {
            if (layers.Count > 0)
            {
                layers.RemoveAt(layers.Count - 1);
            }
        }

        /// <summary>
        /// Removes the layer and every layer above it, if the layer is on the stack.
        /// </summary>
        public void PopLayerIfFound(LayerEnum layer)
        {
            int index = layers.IndexOf(layer);
            if (index >= 0)
            {
                layers.RemoveRange(index, layers.Count - index);
            }
        }

        public void PushLayerIfNotFound(LayerEnum layer, ref string errorMessage)
        {
            if (!layers.Contains(layer))
            {
                layers.Add(layer);
            }
        }

        /// <summary>
        /// Makes the layer that the URL names the top of the stack: the layers above it are
        /// removed, or it is pushed when it is not on the stack.
        /// </summary>
        /// <param name="url">A URL such as "/TC", "/FC" or "/FP/".</param>
        /// <returns>False, with the reason, when the URL names no layer.</returns>
        public bool SetStackFromUrl(string url, ref string errorMessage)
        {
            LayerEnum layer;
            if (!layerPrefixes.TryGetValue(url.Trim('/').Split('/', '?')[0], out layer))
            {
                errorMessage = "The URL '" + url + "' names no server layer.";
                return false;
            }

            int index = layers.IndexOf(layer);
            if (index >= 0)
            {
                layers.RemoveRange(index + 1, layers.Count - index - 1);
            }
            else
            {
                layers.Add(layer);
            }
            return true;
        }
    }
}
