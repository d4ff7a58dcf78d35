namespace Client
{
    /// <summary>
    /// Row type of the shader analyzer's memory grid.
    /// </summary>
    public class MyMemoryData
    {
    }
}
