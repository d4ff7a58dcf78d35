namespace Client
{
    /// <summary>
    /// One graphics API of one process that the server offers for connection.
    /// </summary>
    public class APISelection
    {
        public APISelection(string application, string api, string path, uint processID, string platform,
                            string arguments, string workingDirectory, bool attached)
        {
            Application = application;
            API = api;
            Path = path;
            ProcessID = processID;
            Platform = platform;
            Arguments = arguments;
            WorkingDirectory = workingDirectory;
            Attached = attached;
        }

        public string Application { get; private set; }
        public string API { get; private set; }
        public string Path { get; private set; }
        public uint ProcessID { get; private set; }
        public string Platform { get; private set; }
        public string Arguments { get; private set; }
        public string WorkingDirectory { get; private set; }

        /// <summary>
        /// True when the server is attached to this API of the process.
        /// </summary>
        public bool Attached { get; private set; }
    }
}
