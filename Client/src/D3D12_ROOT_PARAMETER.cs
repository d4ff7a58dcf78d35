using System.Xml;

/// <summary>
/// One root parameter of a root signature. Only its type and visibility are read; the table,
/// constants or descriptor part is not shown, the way D3D12_RESOURCE_BARRIER reads only Type and
/// Flags.
/// </summary>
[System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
public class D3D12_ROOT_PARAMETER : XMLParse
{
    public D3D12_ROOT_PARAMETER(XmlNode inParentNode)
    {
        ParameterType = ExtractString(inParentNode, "./*[@name='ParameterType']");
        ShaderVisibility = ExtractString(inParentNode, "./*[@name='ShaderVisibility']");
    }

    public string ParameterType { get; private set; }
    public string ShaderVisibility { get; private set; }
}
