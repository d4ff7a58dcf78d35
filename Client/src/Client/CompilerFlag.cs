namespace Client
{
    /// <summary>
    /// One shader compiler option: its command-line name, what it does, and whether it is on.
    /// </summary>
    public class CompilerFlag
    {
        public CompilerFlag(string name, string toolTip, bool state)
        {
            Name = name;
            ToolTip = toolTip;
            State = state;
        }

        public string Name { get; private set; }

        public string ToolTip { get; private set; }

        public bool State { get; set; }
    }
}
