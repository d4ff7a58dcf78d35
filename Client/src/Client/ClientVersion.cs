/*
 * Reads the running application's product version string through System.Version and exposes its
 * four parts. Parts missing from the string come back as -1, and a string that cannot be parsed
 * makes the constructor throw.
 */
using System;

namespace Client
{
    public class ClientVersion
    {
        public const int LastSettingsChange = 0;

        public ClientVersion()
        {
            // From GPUPerfClient.exe
            System.Version runningVersion = new System.Version(System.Windows.Forms.Application.ProductVersion);
            this.Major = runningVersion.Major;
            this.Minor = runningVersion.Minor;
            this.BuildNumber = runningVersion.Build;
            this.Revision = runningVersion.Revision;
        }

        public int Major { get; private set; }
        public int Minor { get; private set; }
        public int BuildNumber { get; private set; }
        public int Revision { get; private set; }
    }

}
