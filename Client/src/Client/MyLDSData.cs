namespace Client
{
    /// <summary>
    /// Row type of the shader analyzer's LDS reminder grid.
    /// </summary>
    public class MyLDSData
    {
        public string Reminder { get; set; }
    }
}
