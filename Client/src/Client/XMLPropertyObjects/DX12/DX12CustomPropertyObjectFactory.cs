using System.Xml;

namespace Client.XMLPropertyObjects.DX12
{
    /// <summary>
    /// Maps the tool's own DX12 records (D3D12Structs.cs) to their wrappers; only these names are
    /// recognised. The barrier, packed-mip and subresource records there stand under their final
    /// names in the core factory.
    /// </summary>
    public class DX12CustomPropertyObjectFactory
    {
        static public XMLParse CreateInstance(XmlNode inParentNode, string inWrapperType)
        {
            XMLParse work = null;

            // An unknown type name falls through to the default case and returns null, so callers
            // must check the result.
            switch (inWrapperType)
            {
                case "D3D12_ROOT_SIGNATURE":
                    work = new D3D12_ROOT_SIGNATURE(inParentNode);
                    break;
                case "D3D12_ROOT_PARAMETER":
                    work = new D3D12_ROOT_PARAMETER(inParentNode);
                    break;
                case "D3D12_STATIC_SAMPLER":
                    work = new D3D12_STATIC_SAMPLER(inParentNode);
                    break;
                case "D3D12_COMMAND_SIGNATURE":
                    work = new D3D12_COMMAND_SIGNATURE(inParentNode);
                    break;
                case "D3D12_INDIRECT_PARAMETER":
                    work = new D3D12_INDIRECT_PARAMETER(inParentNode);
                    break;
                case "D3D12_DISCARD_RESOURCE_DESC":
                    work = new D3D12_DISCARD_RESOURCE_DESC(inParentNode);
                    break;
                default:
                    break;
            }
            return work;
        }
    }
}
