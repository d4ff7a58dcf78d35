using System.Xml;

namespace Client
{
    /// <summary>
    /// What a shader is compiled from: its code, pipeline stage, entry point and shader model
    /// (e.g. "ps_5_0"). The server describes an editable shader in a CSR element:
    /// &lt;CSR&gt;&lt;EntryPoint&gt;main&lt;/EntryPoint&gt;&lt;ShaderModel&gt;ps_5_0&lt;/ShaderModel&gt;&lt;/CSR&gt;.
    /// </summary>
    public class CompiledShaderRecord
    {
        public CompiledShaderRecord()
        {
            Clear();
        }

        public string ShaderCode { get; set; }

        public string ShaderStage { get; set; }

        public string EntryPoint { get; set; }

        public string ShaderModel { get; set; }

        public void Clear()
        {
            ShaderCode = string.Empty;
            ShaderStage = string.Empty;
            EntryPoint = string.Empty;
            ShaderModel = string.Empty;
        }

        /// <summary>
        /// Takes the entry point and shader model that the record names; missing ones are left as
        /// they are.
        /// </summary>
        public void ReadXML(XmlNode shaderCompilerRecord)
        {
            XmlNode entryPoint = shaderCompilerRecord.SelectSingleNode("./EntryPoint");
            if (entryPoint != null)
            {
                EntryPoint = entryPoint.InnerText;
            }

            XmlNode shaderModel = shaderCompilerRecord.SelectSingleNode("./ShaderModel");
            if (shaderModel != null)
            {
                ShaderModel = shaderModel.InnerText;
            }
        }

        /// <summary>
        /// Builds the shader model from the stage and version, e.g. "PS", 5, 0 gives "ps_5_0".
        /// </summary>
        public void ConstructShaderModelString(string stage, uint versionMajor, uint versionMinor)
        {
            ShaderModel = string.Format("{0}_{1}_{2}", stage.ToLowerInvariant(), versionMajor, versionMinor);
        }
    }
}
