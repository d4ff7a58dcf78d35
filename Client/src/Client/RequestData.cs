/*
 * Holds a request's URL, shader unit path, shader unit ID and display name, all set once by the
 * constructor and read-only afterwards. Values are stored as given, with no checks for null or
 * empty.
 */
namespace Client
{
    public class RequestData
    {
        public RequestData(string url, string shaderUnitPath, string shaderUnitID, string displayName)
        {
            this.Url = url;
            this.ShaderUnitID = shaderUnitID;
            this.ShaderUnitPath = shaderUnitPath;
            this.DisplayName = displayName;
        }

        public string ShaderUnitPath { get; private set; }

        public string Url { get; private set; }

        public string ShaderUnitID { get; private set; }

        public string DisplayName { get; private set; }
    }
}
