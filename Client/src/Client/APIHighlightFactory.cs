namespace Client
{
    /// <summary>
    /// Creates an APIHighlight object. This class should only have one member, which is a create operation
    /// </summary>
    public class APIHighlightFactory
    {
        /// <summary>
        /// Creates the APIHighlight object for the given API.
        /// </summary>
        /// <param name="inAPIName">The name of the parent API.</param>
        /// <returns>The highlight object, or null for an unknown API.</returns>
        public APIHighlight APIHighlight(string inAPIName)
        {
            // The returned object builds its colour index in the constructor, so a new one is made
            // on every call. An unknown API returns null, and callers must check for it.
            switch (inAPIName)
            {
                case APIType.DX11:
                    return new APIHighlightDX11();
                case APIType.DX12:
                    return new Client.API.DX12.APIHighlightDX12();
                case APIType.OpenGL:
                    return new APIHighlightGL();
                case APIType.OpenGLES:
                    return new APIHighlightGLES();
                case APIType.Mantle:
                    return new Client.API.Mantle.APIHighlightMantle();
                case APIType.Vulkan:
                    return new Client.API.Vulkan.APIHighlightVulkan();
                default:
                    return null;
            }
        }
    }
}
