using System.Collections.Generic;
using System.Drawing;

namespace Client
{
    /// <summary>
    /// Class for encapsulating API call colors used in the API Call Trace view.
    /// </summary>
    public abstract class APIHighlight
    {
        /// <summary>
        /// Initializes a new instance of the APIHighlight class.
        /// </summary>
        public APIHighlight()
        {
            ColorKeys = new List<ColorKeys>();
        }

        /// <summary>
        /// The color keys for this api highlight.
        /// </summary>
        public List<ColorKeys> ColorKeys { get; private set; } 

        /// <summary>
        /// Given an API, get the output color.
        /// </summary>
        /// <param name="funcName">The api name.</param>
        /// <returns>The color associated with the api call.</returns>
        public Color GetColor(string funcName)
        {
            // Names are matched exactly and case-sensitively. Any name that is not indexed is
            // drawn black.
            if (indices.ContainsKey(funcName))
            {
                return indices[funcName];
            }

            return Color.Black;
        }

        /// <summary>
        /// Returns the list of all extra draw calls for the api.
        /// </summary>
        /// <returns>The list of additional draw calls.</returns>
        public abstract string[] GetDrawCalls();

        /// <summary>
        /// Build the index database for the dictionary.
        /// </summary>
        protected void IndexData()
        {
            foreach (ColorKeys func in ColorKeys)
            {
                foreach (string call in func.Calls)
                {
                    // If a name appears in several lists, the last list wins.
                    indices[call] = func.Color;
                }
            }
        }

        private Dictionary<string, Color> indices = new Dictionary<string, Color>();

    }
}
