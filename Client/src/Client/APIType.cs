namespace Client
{
    /// <summary>
    /// Names of the graphics APIs as the server reports them in its process list.
    /// </summary>
    public static class APIType
    {
        public const string DX11 = "DX11";
        public const string DX12 = "DX12";
        public const string OpenGL = "OpenGL";
        public const string OpenGLES = "OpenGLES";
        public const string Mantle = "Mantle";
        public const string Vulkan = "Vulkan";
    }
}
