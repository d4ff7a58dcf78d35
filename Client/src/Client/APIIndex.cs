namespace Client
{
    /// <summary>
    /// An index shown in a trace view column. -1 means none and shows as an empty cell; the text
    /// is also what search and export see.
    /// </summary>
    public class APIIndex
    {
        public APIIndex(int index)
        {
            Index = index;
        }

        public int Index { get; set; }

        public override string ToString()
        {
            return Index == -1 ? string.Empty : Index.ToString();
        }
    }
}
