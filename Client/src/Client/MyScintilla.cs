namespace Client
{
    /// <summary>
    /// The shader analyzer's code editor: the Scintilla control as it is.
    /// </summary>
    public class MyScintilla : ScintillaNet.Scintilla
    {
    }
}
