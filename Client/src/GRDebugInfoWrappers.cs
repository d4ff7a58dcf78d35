/*
 * Turns XML debug records into read-only object trees for display.
 * DebugPropertyObjectFactory.CreateInstance picks a wrapper class by a type-name string and hands
 * it the XML node. The constructor of that wrapper reads its scalar fields from child elements
 * tagged with a matching name attribute, builds nested wrappers from named children, and gathers
 * repeated records into lists by element name. Every wrapper derives from XMLParse, whose Extract
 * helpers convert the values, and carries ExpandableObjectConverter so a property grid can open
 * its nested members. All parsing happens once, in the constructor; after that the properties only
 * expose stored values, and array properties hand out a fresh copy of their backing list on each
 * read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.ComponentModel;
using System.Windows.Forms.Design;
using System.Drawing.Design;

/// <summary>
/// Static entry point that maps a record type name to the wrapper that parses it. It holds no
/// state, so calls can come in any order and from any number of places.
/// </summary>
public class DebugPropertyObjectFactory
{
    /// <summary>
    /// Returns a new wrapper built from inParentNode, typed as the XMLParse base so one method can
    /// hand back any record kind; callers cast it to reach the record's properties. The match is an
    /// exact, case-sensitive comparison on the whole string: "GR_DBG_OP_DATA_CMD_DRAW" builds a
    /// draw record, while "gr_dbg_op_data_cmd_draw" or the same name with a trailing space matches
    /// nothing.
    /// </summary>
    public static XMLParse CreateInstance(XmlNode inParentNode, string inWrapperType)
    {
        // Stays null when no case matches, and that includes a null inWrapperType, because a
        // switch on a null string takes no case and there is no default; callers must check the
        // result before using it.
        XMLParse pMember = null;
        // Each case passes the same node straight through, and the chosen constructor does all the
        // reading, so this method never inspects the XML itself. Supporting a new record kind
        // means writing its wrapper class and adding a case here with its exact type name.
        switch (inWrapperType)
        {
            // Region, layout, header and reference wrappers are listed alongside the op-data
            // commands, so a caller can build one of those nested parts on its own, not only as
            // part of a whole command.
            case "GR_DBG_MEMORY_OBJECT_LAYOUT_REGION":
            pMember = new GR_DBG_MEMORY_OBJECT_LAYOUT_REGION(inParentNode);
            break;
            case "GR_DBG_MEMORY_OBJECT_LAYOUT":
            pMember = new GR_DBG_MEMORY_OBJECT_LAYOUT(inParentNode);
            break;
            case "GR_DBG_MEMORY_OBJECT_STATE_REGION":
            pMember = new GR_DBG_MEMORY_OBJECT_STATE_REGION(inParentNode);
            break;
            case "GR_DBG_MEMORY_OBJECT_STATE":
            pMember = new GR_DBG_MEMORY_OBJECT_STATE(inParentNode);
            break;
            case "GR_DBG_OP_HEADER":
            pMember = new GR_DBG_OP_HEADER(inParentNode);
            break;
            case "GR_DBG_BOUND_MEMORY_REF":
            pMember = new GR_DBG_BOUND_MEMORY_REF(inParentNode);
            break;
            case "GR_DBG_OBJECT_REF":
            pMember = new GR_DBG_OBJECT_REF(inParentNode);
            break;
            case "GR_DBG_VIEW_REF":
            pMember = new GR_DBG_VIEW_REF(inParentNode);
            break;
            case "GR_DBG_OP_DATA_CMD_BIND_PIPELINE":
            pMember = new GR_DBG_OP_DATA_CMD_BIND_PIPELINE(inParentNode);
            break;
            case "GR_DBG_OP_DATA_CMD_BIND_STATE_OBJECT":
            pMember = new GR_DBG_OP_DATA_CMD_BIND_STATE_OBJECT(inParentNode);
            break;
            case "GR_DBG_OP_DATA_CMD_BIND_DESCRIPTOR_SET":
            pMember = new GR_DBG_OP_DATA_CMD_BIND_DESCRIPTOR_SET(inParentNode);
            break;
            case "GR_DBG_OP_DATA_CMD_BIND_DYNAMIC_MEMORY_VIEW":
            pMember = new GR_DBG_OP_DATA_CMD_BIND_DYNAMIC_MEMORY_VIEW(inParentNode);
            break;
            case "GR_DBG_OP_DATA_CMD_BIND_INDEX_DATA":
            pMember = new GR_DBG_OP_DATA_CMD_BIND_INDEX_DATA(inParentNode);
            break;
            case "GR_DBG_COLOR_TARGET_BIND_INFO":
            pMember = new GR_DBG_COLOR_TARGET_BIND_INFO(inParentNode);
            break;
            case "GR_DBG_DEPTH_STENCIL_BIND_INFO":
            pMember = new GR_DBG_DEPTH_STENCIL_BIND_INFO(inParentNode);
            break;
            case "GR_DBG_OP_DATA_CMD_BIND_TARGETS":
            pMember = new GR_DBG_OP_DATA_CMD_BIND_TARGETS(inParentNode);
            break;
            case "GR_DBG_OP_DATA_CMD_PREPARE_MEMORY_REGIONS":
            pMember = new GR_DBG_OP_DATA_CMD_PREPARE_MEMORY_REGIONS(inParentNode);
            break;
            case "GR_DBG_IMAGE_STATE_TRANSITION":
            pMember = new GR_DBG_IMAGE_STATE_TRANSITION(inParentNode);
            break;
            case "GR_DBG_OP_DATA_CMD_PREPARE_IMAGES":
            pMember = new GR_DBG_OP_DATA_CMD_PREPARE_IMAGES(inParentNode);
            break;
            case "GR_DBG_OP_DATA_CMD_DRAW":
            pMember = new GR_DBG_OP_DATA_CMD_DRAW(inParentNode);
            break;
            case "GR_DBG_OP_DATA_CMD_DRAW_INDEXED":
            pMember = new GR_DBG_OP_DATA_CMD_DRAW_INDEXED(inParentNode);
            break;
            case "GR_DBG_OP_DATA_CMD_DRAW_INDIRECT":
            pMember = new GR_DBG_OP_DATA_CMD_DRAW_INDIRECT(inParentNode);
            break;
            case "GR_DBG_OP_DATA_CMD_DRAW_INDEXED_INDIRECT":
            pMember = new GR_DBG_OP_DATA_CMD_DRAW_INDEXED_INDIRECT(inParentNode);
            break;
            case "GR_DBG_OP_DATA_CMD_DISPATCH":
            pMember = new GR_DBG_OP_DATA_CMD_DISPATCH(inParentNode);
            break;
            case "GR_DBG_OP_DATA_CMD_DISPATCH_INDIRECT":
            pMember = new GR_DBG_OP_DATA_CMD_DISPATCH_INDIRECT(inParentNode);
            break;
            case "GR_DBG_OP_DATA_CMD_COPY_MEMORY":
            pMember = new GR_DBG_OP_DATA_CMD_COPY_MEMORY(inParentNode);
            break;
            case "GR_DBG_OP_DATA_CMD_COPY_IMAGE":
            pMember = new GR_DBG_OP_DATA_CMD_COPY_IMAGE(inParentNode);
            break;
            case "GR_DBG_OP_DATA_CMD_COPY_MEMORY_TO_IMAGE":
            pMember = new GR_DBG_OP_DATA_CMD_COPY_MEMORY_TO_IMAGE(inParentNode);
            break;
            case "GR_DBG_OP_DATA_CMD_COPY_IMAGE_TO_MEMORY":
            pMember = new GR_DBG_OP_DATA_CMD_COPY_IMAGE_TO_MEMORY(inParentNode);
            break;
            case "GR_DBG_OP_DATA_CMD_CLONE_IMAGE_DATA":
            pMember = new GR_DBG_OP_DATA_CMD_CLONE_IMAGE_DATA(inParentNode);
            break;
            case "GR_DBG_OP_DATA_CMD_UPDATE_MEMORY":
            pMember = new GR_DBG_OP_DATA_CMD_UPDATE_MEMORY(inParentNode);
            break;
            case "GR_DBG_OP_DATA_CMD_FILL_MEMORY":
            pMember = new GR_DBG_OP_DATA_CMD_FILL_MEMORY(inParentNode);
            break;
            case "GR_DBG_OP_DATA_CMD_CLEAR_COLOR_IMAGE":
            pMember = new GR_DBG_OP_DATA_CMD_CLEAR_COLOR_IMAGE(inParentNode);
            break;
            case "GR_DBG_OP_DATA_CMD_CLEAR_COLOR_IMAGE_RAW":
            pMember = new GR_DBG_OP_DATA_CMD_CLEAR_COLOR_IMAGE_RAW(inParentNode);
            break;
            case "GR_DBG_OP_DATA_CMD_CLEAR_DEPTH_STENCIL":
            pMember = new GR_DBG_OP_DATA_CMD_CLEAR_DEPTH_STENCIL(inParentNode);
            break;
            case "GR_DBG_OP_DATA_CMD_RESOLVE_IMAGE":
            pMember = new GR_DBG_OP_DATA_CMD_RESOLVE_IMAGE(inParentNode);
            break;
            case "GR_DBG_OP_DATA_CMD_SET_EVENT":
            pMember = new GR_DBG_OP_DATA_CMD_SET_EVENT(inParentNode);
            break;
            case "GR_DBG_OP_DATA_CMD_RESET_EVENT":
            pMember = new GR_DBG_OP_DATA_CMD_RESET_EVENT(inParentNode);
            break;
            case "GR_DBG_OP_DATA_CMD_MEMORY_ATOMIC":
            pMember = new GR_DBG_OP_DATA_CMD_MEMORY_ATOMIC(inParentNode);
            break;
            case "GR_DBG_OP_DATA_CMD_BEGIN_QUERY":
            pMember = new GR_DBG_OP_DATA_CMD_BEGIN_QUERY(inParentNode);
            break;
            case "GR_DBG_OP_DATA_CMD_END_QUERY":
            pMember = new GR_DBG_OP_DATA_CMD_END_QUERY(inParentNode);
            break;
            case "GR_DBG_OP_DATA_CMD_RESET_QUERY_POOL":
            pMember = new GR_DBG_OP_DATA_CMD_RESET_QUERY_POOL(inParentNode);
            break;
            case "GR_DBG_OP_DATA_CMD_WRITE_TIMESTAMP":
            pMember = new GR_DBG_OP_DATA_CMD_WRITE_TIMESTAMP(inParentNode);
            break;
            case "GR_DBG_OP_DATA_CMD_INIT_ATOMIC_COUNTERS":
            pMember = new GR_DBG_OP_DATA_CMD_INIT_ATOMIC_COUNTERS(inParentNode);
            break;
            case "GR_DBG_OP_DATA_CMD_LOAD_ATOMIC_COUNTERS":
            pMember = new GR_DBG_OP_DATA_CMD_LOAD_ATOMIC_COUNTERS(inParentNode);
            break;
            case "GR_DBG_OP_DATA_CMD_SAVE_ATOMIC_COUNTERS":
            pMember = new GR_DBG_OP_DATA_CMD_SAVE_ATOMIC_COUNTERS(inParentNode);
            break;
            case "GR_DBG_OP_DATA_CMD_DBG_MARKER_BEGIN":
            pMember = new GR_DBG_OP_DATA_CMD_DBG_MARKER_BEGIN(inParentNode);
            break;
            case "GR_DBG_OP_DATA_CMD_DBG_MARKER_END":
            pMember = new GR_DBG_OP_DATA_CMD_DBG_MARKER_END(inParentNode);
            break;
        }

        // Returns the single wrapper built, or null as described above. Nothing is cached, so two
        // calls with the same node and name give two separate objects.
        return pMember;
    }
}

/// <summary>
/// One span of a memory object's layout: a byte offset, a size and the bound object's identifier
/// kept as text. ExpandableObjectConverter lets a property grid show each span as an expandable
/// entry inside its parent's regions array.
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_DBG_MEMORY_OBJECT_LAYOUT_REGION : XMLParse
{
         /// <summary>
         /// XmlNode inParentNode
         /// </summary>
         public GR_DBG_MEMORY_OBJECT_LAYOUT_REGION(XmlNode inParentNode)
         {
                 // Each field is looked up by the name attribute of any direct child element, not
                 // by the element's own name, so <a name="offset"> and <UInt64 name="offset"> are
                 // read alike, and the order of the children does not matter.
                 offset = ExtractUInt64(inParentNode, "./*[@name='offset']");
                 regionSize = ExtractUInt64(inParentNode, "./*[@name='regionSize']");
                 // boundObject is kept as a string, not parsed into a number or a link to another
                 // wrapper, so whatever text the XML holds is what gets shown.
                 boundObject = ExtractString(inParentNode, "./*[@name='boundObject']");
         }
         public UInt64 offset { get; private set; }
         public UInt64 regionSize { get; private set; }
         public string boundObject { get; private set; }
};

/// <summary>
/// Layout of a whole memory object: a declared region count plus the list of region records found
/// beneath it.
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_DBG_MEMORY_OBJECT_LAYOUT : XMLParse
{
         /// <summary>
         /// Backing list filled once by the constructor and exposed only through copies from the
         /// regions property, so outside code cannot add or remove entries.
         /// </summary>
         private List<GR_DBG_MEMORY_OBJECT_LAYOUT_REGION> _regions;
         /// <summary>
         /// XmlNode inParentNode
         /// </summary>
         public GR_DBG_MEMORY_OBJECT_LAYOUT(XmlNode inParentNode)
         {
                 // regionCount is stored exactly as read. It is never compared with the number of
                 // region elements found below, so the two values can differ.
                 regionCount = ExtractUInt32(inParentNode, "./*[@name='regionCount']");
                 _regions = new List<GR_DBG_MEMORY_OBJECT_LAYOUT_REGION>();
                 // Regions are matched by element name, unlike the scalar fields, which are
                 // matched by name attribute, and only direct children count. Example: with
                 // regionCount 3 and two GR_DBG_MEMORY_OBJECT_LAYOUT_REGION children, regions has
                 // length 2 while regionCount stays 3. With no such children the list is empty,
                 // not null.
                 foreach (XmlNode node in inParentNode.SelectNodes("GR_DBG_MEMORY_OBJECT_LAYOUT_REGION"))
                 {
                         // Children are added in document order, so regions[0] is the first region
                         // element in the XML.
                         _regions.Add(new GR_DBG_MEMORY_OBJECT_LAYOUT_REGION(node));
                 }
         }
         public UInt32 regionCount { get; private set; }
         /// <summary>
         /// List.ToArray builds a new array on every read, so writes to the returned array never
         /// reach the wrapper, and reading this property inside a loop copies the list each time.
         /// </summary>
         public GR_DBG_MEMORY_OBJECT_LAYOUT_REGION[] regions { get { return _regions.ToArray(); } }
};

/// <summary>
/// Same shape as the layout region, except that the third field is a state value kept as text
/// instead of a bound object.
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_DBG_MEMORY_OBJECT_STATE_REGION : XMLParse
{
         /// <summary>
         /// XmlNode inParentNode
         /// </summary>
         public GR_DBG_MEMORY_OBJECT_STATE_REGION(XmlNode inParentNode)
         {
                 offset = ExtractUInt64(inParentNode, "./*[@name='offset']");
                 regionSize = ExtractUInt64(inParentNode, "./*[@name='regionSize']");
                 state = ExtractString(inParentNode, "./*[@name='state']");
         }
         public UInt64 offset { get; private set; }
         public UInt64 regionSize { get; private set; }
         public string state { get; private set; }
};

[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_DBG_MEMORY_OBJECT_STATE : XMLParse
{
         private List<GR_DBG_MEMORY_OBJECT_STATE_REGION> _regions;
         /// <summary>
         /// XmlNode inParentNode
         /// </summary>
         public GR_DBG_MEMORY_OBJECT_STATE(XmlNode inParentNode)
         {
                 // As in the layout wrapper, the stored count and the number of parsed region
                 // children are independent of each other.
                 regionCount = ExtractUInt32(inParentNode, "./*[@name='regionCount']");
                 _regions = new List<GR_DBG_MEMORY_OBJECT_STATE_REGION>();
                 foreach (XmlNode node in inParentNode.SelectNodes("GR_DBG_MEMORY_OBJECT_STATE_REGION"))
                 {
                         _regions.Add(new GR_DBG_MEMORY_OBJECT_STATE_REGION(node));
                 }
         }
         public UInt32 regionCount { get; private set; }
         /// <summary>
         /// Returns a fresh array copy on each read, like the layout's regions property.
         /// </summary>
         public GR_DBG_MEMORY_OBJECT_STATE_REGION[] regions { get { return _regions.ToArray(); } }
};

/// <summary>
/// Record header holding a 32-bit record size and an opcode kept as text.
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_DBG_OP_HEADER : XMLParse
{
         /// <summary>
         /// XmlNode inParentNode
         /// </summary>
         public GR_DBG_OP_HEADER(XmlNode inParentNode)
         {
                 recordSize = ExtractUInt32(inParentNode, "./*[@name='recordSize']");
                 // opCode is stored as the raw string from the XML. The factory chooses wrappers
                 // from its own inWrapperType argument, and nothing shown here ties that argument
                 // to this value.
                 opCode = ExtractString(inParentNode, "./*[@name='opCode']");
         }
         public UInt32 recordSize { get; private set; }
         public string opCode { get; private set; }
};

/// <summary>
/// Location reference: a memory identifier as text plus a 64-bit offset. The object and view
/// references nest this wrapper as a part.
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_DBG_BOUND_MEMORY_REF : XMLParse
{
         /// <summary>
         /// XmlNode inParentNode
         /// </summary>
         public GR_DBG_BOUND_MEMORY_REF(XmlNode inParentNode)
         {
                 mem = ExtractString(inParentNode, "./*[@name='mem']");
                 offset = ExtractUInt64(inParentNode, "./*[@name='offset']");
         }
         public string mem { get; private set; }
         public UInt64 offset { get; private set; }
};

/// <summary>
/// Object reference: an identifier plus the memory binding behind it, held as a nested wrapper.
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_DBG_OBJECT_REF : XMLParse
{
         /// <summary>
         /// XmlNode inParentNode
         /// </summary>
         public GR_DBG_OBJECT_REF(XmlNode inParentNode)
         {
                 // Reads the child named 'object' into object1, because object is a C# keyword and
                 // can't be used as a plain property name.
                 object1 = ExtractString(inParentNode, "./*[@name='object']");
                 // SelectSingleNode returns null when no child carries name='memoryRef', and that
                 // null goes into the nested constructor as it is. inParentNode itself must be
                 // non-null, since it is dereferenced directly.
                 XmlNode memoryRefNode = inParentNode.SelectSingleNode("./*[@name='memoryRef']");
                 memoryRef = new GR_DBG_BOUND_MEMORY_REF(memoryRefNode);
         }
         public string object1 { get; private set; }
         public GR_DBG_BOUND_MEMORY_REF memoryRef { get; private set; }
};

/// <summary>
/// View reference made of two parts: a reference to the view object and the image memory binding.
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_DBG_VIEW_REF : XMLParse
{
         /// <summary>
         /// XmlNode inParentNode
         /// </summary>
         public GR_DBG_VIEW_REF(XmlNode inParentNode)
         {
                 // view becomes a full GR_DBG_OBJECT_REF, which builds its own memoryRef. Together
                 // with imageMemoryRef, each view reference therefore owns three nested wrappers.
                 XmlNode viewNode = inParentNode.SelectSingleNode("./*[@name='view']");
                 view = new GR_DBG_OBJECT_REF(viewNode);
                 XmlNode imageMemoryRefNode = inParentNode.SelectSingleNode("./*[@name='imageMemoryRef']");
                 imageMemoryRef = new GR_DBG_BOUND_MEMORY_REF(imageMemoryRefNode);
         }
         public GR_DBG_OBJECT_REF view { get; private set; }
         public GR_DBG_BOUND_MEMORY_REF imageMemoryRef { get; private set; }
};

/// <summary>
/// Pipeline bind command: a bind point kept as text plus a reference to the pipeline object.
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_DBG_OP_DATA_CMD_BIND_PIPELINE : XMLParse
{
         /// <summary>
         /// XmlNode inParentNode
         /// </summary>
         public GR_DBG_OP_DATA_CMD_BIND_PIPELINE(XmlNode inParentNode)
         {
                 pipelineBindPoint = ExtractString(inParentNode, "./*[@name='pipelineBindPoint']");
                 // The pipeline child is found by name attribute and parsed as a full object
                 // reference, including its nested memory binding.
                 XmlNode pipelineNode = inParentNode.SelectSingleNode("./*[@name='pipeline']");
                 pipeline = new GR_DBG_OBJECT_REF(pipelineNode);
         }
         public string pipelineBindPoint { get; private set; }
         public GR_DBG_OBJECT_REF pipeline { get; private set; }
};

/// <summary>
/// State object bind command: a bind point as text plus a reference to the bound state object.
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_DBG_OP_DATA_CMD_BIND_STATE_OBJECT : XMLParse
{
         /// <summary>
         /// XmlNode inParentNode
         /// </summary>
         public GR_DBG_OP_DATA_CMD_BIND_STATE_OBJECT(XmlNode inParentNode)
         {
                 stateBindPoint = ExtractString(inParentNode, "./*[@name='stateBindPoint']");
                 XmlNode stateNode = inParentNode.SelectSingleNode("./*[@name='state']");
                 state = new GR_DBG_OBJECT_REF(stateNode);
         }
         public string stateBindPoint { get; private set; }
         public GR_DBG_OBJECT_REF state { get; private set; }
};

/// <summary>
/// Descriptor set bind command: bind point, index, descriptor set reference and slot offset.
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_DBG_OP_DATA_CMD_BIND_DESCRIPTOR_SET : XMLParse
{
         /// <summary>
         /// XmlNode inParentNode
         /// </summary>
         public GR_DBG_OP_DATA_CMD_BIND_DESCRIPTOR_SET(XmlNode inParentNode)
         {
                 pipelineBindPoint = ExtractString(inParentNode, "./*[@name='pipelineBindPoint']");
                 index = ExtractUInt32(inParentNode, "./*[@name='index']");
                 XmlNode descriptorSetNode = inParentNode.SelectSingleNode("./*[@name='descriptorSet']");
                 descriptorSet = new GR_DBG_OBJECT_REF(descriptorSetNode);
                 // slotOffset is read after the nested reference, but every lookup is by name
                 // attribute under the same inParentNode, so reordering these statements would
                 // give the same result.
                 slotOffset = ExtractUInt32(inParentNode, "./*[@name='slotOffset']");
         }
         public string pipelineBindPoint { get; private set; }
         public UInt32 index { get; private set; }
         public GR_DBG_OBJECT_REF descriptorSet { get; private set; }
         public UInt32 slotOffset { get; private set; }
};

/// <summary>
/// Dynamic memory view bind command. Its nested part is a GR_MEMORY_VIEW_ATTACH_INFO built from the
/// child named 'view', the same way the other nested parts are built.
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_DBG_OP_DATA_CMD_BIND_DYNAMIC_MEMORY_VIEW : XMLParse
{
         /// <summary>
         /// XmlNode inParentNode
         /// </summary>
         public GR_DBG_OP_DATA_CMD_BIND_DYNAMIC_MEMORY_VIEW(XmlNode inParentNode)
         {
                 pipelineBindPoint = ExtractString(inParentNode, "./*[@name='pipelineBindPoint']");
                 XmlNode viewNode = inParentNode.SelectSingleNode("./*[@name='view']");
                 view = new GR_MEMORY_VIEW_ATTACH_INFO(viewNode);
         }
         public string pipelineBindPoint { get; private set; }
         public GR_MEMORY_VIEW_ATTACH_INFO view { get; private set; }
};

/// <summary>
/// Index data bind command: memory identifier, offset and index type. It holds the same mem and
/// offset pair as GR_DBG_BOUND_MEMORY_REF, but stores them flat instead of as a nested wrapper.
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_DBG_OP_DATA_CMD_BIND_INDEX_DATA : XMLParse
{
         /// <summary>
         /// XmlNode inParentNode
         /// </summary>
         public GR_DBG_OP_DATA_CMD_BIND_INDEX_DATA(XmlNode inParentNode)
         {
                 mem = ExtractString(inParentNode, "./*[@name='mem']");
                 offset = ExtractUInt64(inParentNode, "./*[@name='offset']");
                 indexType = ExtractString(inParentNode, "./*[@name='indexType']");
         }
         public string mem { get; private set; }
         public UInt64 offset { get; private set; }
         public string indexType { get; private set; }
};

/// <summary>
/// Color target entry: a view reference plus the color target state kept as text.
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_DBG_COLOR_TARGET_BIND_INFO : XMLParse
{
         /// <summary>
         /// XmlNode inParentNode
         /// </summary>
         public GR_DBG_COLOR_TARGET_BIND_INFO(XmlNode inParentNode)
         {
                 XmlNode viewNode = inParentNode.SelectSingleNode("./*[@name='view']");
                 view = new GR_DBG_VIEW_REF(viewNode);
                 colorTargetState = ExtractString(inParentNode, "./*[@name='colorTargetState']");
         }
         public GR_DBG_VIEW_REF view { get; private set; }
         public string colorTargetState { get; private set; }
};

/// <summary>
/// Depth-stencil entry: a view reference plus separate depth and stencil state strings.
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_DBG_DEPTH_STENCIL_BIND_INFO : XMLParse
{
         /// <summary>
         /// XmlNode inParentNode
         /// </summary>
         public GR_DBG_DEPTH_STENCIL_BIND_INFO(XmlNode inParentNode)
         {
                 XmlNode viewNode = inParentNode.SelectSingleNode("./*[@name='view']");
                 view = new GR_DBG_VIEW_REF(viewNode);
                 depthState = ExtractString(inParentNode, "./*[@name='depthState']");
                 stencilState = ExtractString(inParentNode, "./*[@name='stencilState']");
         }
         public GR_DBG_VIEW_REF view { get; private set; }
         public string depthState { get; private set; }
         public string stencilState { get; private set; }
};

/// <summary>
/// Target bind command: a list of color targets and exactly one depth-stencil entry.
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_DBG_OP_DATA_CMD_BIND_TARGETS : XMLParse
{
         /// <summary>
         /// Filled once by the constructor and exposed only as array copies through
         /// colorTargetData.
         /// </summary>
         private List<GR_DBG_COLOR_TARGET_BIND_INFO> _colorTargetData;
    /// <summary>
         /// XmlNode inParentNode
         /// </summary>
         public GR_DBG_OP_DATA_CMD_BIND_TARGETS(XmlNode inParentNode)
         {
                 // colorTargetCount is stored as read and is used neither to size nor to check the
                 // list that follows.
                 colorTargetCount = ExtractUInt32(inParentNode, "./*[@name='colorTargetCount']");
                 _colorTargetData = new List<GR_DBG_COLOR_TARGET_BIND_INFO>();
                 // Color targets are direct children matched by element name, while the depth
                 // target below is matched by name attribute. Example: two
                 // GR_DBG_COLOR_TARGET_BIND_INFO children plus one child with
                 // name='depthTargetData' give colorTargetData a length of 2 and one depth
                 // wrapper.
                 foreach (XmlNode node in inParentNode.SelectNodes("GR_DBG_COLOR_TARGET_BIND_INFO"))
                 {
                         _colorTargetData.Add(new GR_DBG_COLOR_TARGET_BIND_INFO(node));
                 }
                 // Nesting goes deepest here: depthTargetData to view to the view's object
                 // reference to its memoryRef, and each level searches only beneath its own node.
                 XmlNode depthTargetDataNode = inParentNode.SelectSingleNode("./*[@name='depthTargetData']");
                 depthTargetData = new GR_DBG_DEPTH_STENCIL_BIND_INFO(depthTargetDataNode);
         }
         public UInt32 colorTargetCount { get; private set; }
         public GR_DBG_COLOR_TARGET_BIND_INFO[] colorTargetData { get { return _colorTargetData.ToArray(); } }
         public GR_DBG_DEPTH_STENCIL_BIND_INFO depthTargetData { get; private set; }
};

/// <summary>
/// Memory region preparation command: a transition count plus the list of memory state transitions.
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_DBG_OP_DATA_CMD_PREPARE_MEMORY_REGIONS : XMLParse
{
         private List<GR_MEMORY_STATE_TRANSITION> _stateTransitions;
    /// <summary>
         /// XmlNode inParentNode
         /// </summary>
         public GR_DBG_OP_DATA_CMD_PREPARE_MEMORY_REGIONS(XmlNode inParentNode)
         {
                 transitionCount = ExtractUInt32(inParentNode, "./*[@name='transitionCount']");
                 _stateTransitions = new List<GR_MEMORY_STATE_TRANSITION>();
                 // Transitions are direct children matched by element name and kept in document
                 // order. transitionCount is not checked against how many are found.
                 foreach (XmlNode node in inParentNode.SelectNodes("GR_MEMORY_STATE_TRANSITION"))
                 {
                         _stateTransitions.Add(new GR_MEMORY_STATE_TRANSITION(node));
                 }
         }
         public UInt32 transitionCount { get; private set; }
         public GR_MEMORY_STATE_TRANSITION[] stateTransitions { get { return _stateTransitions.ToArray(); } }
};

/// <summary>
/// One image state transition: the image reference, the old and new states as text, and a
/// subresource range.
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_DBG_IMAGE_STATE_TRANSITION : XMLParse
{
         /// <summary>
         /// XmlNode inParentNode
         /// </summary>
         public GR_DBG_IMAGE_STATE_TRANSITION(XmlNode inParentNode)
         {
                 XmlNode imageNode = inParentNode.SelectSingleNode("./*[@name='image']");
                 image = new GR_DBG_OBJECT_REF(imageNode);
                 oldState = ExtractString(inParentNode, "./*[@name='oldState']");
                 newState = ExtractString(inParentNode, "./*[@name='newState']");
                 XmlNode subresourceRangeNode = inParentNode.SelectSingleNode("./*[@name='subresourceRange']");
                 // The subresource range is found by name attribute and handed to its own wrapper,
                 // which reads relative to that child.
                 subresourceRange = new GR_IMAGE_SUBRESOURCE_RANGE(subresourceRangeNode);
         }
         public GR_DBG_OBJECT_REF image { get; private set; }
         public string oldState { get; private set; }
         public string newState { get; private set; }
         public GR_IMAGE_SUBRESOURCE_RANGE subresourceRange { get; private set; }
};

/// <summary>
/// Image preparation command: a transition count plus the list of image state transitions.
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_DBG_OP_DATA_CMD_PREPARE_IMAGES : XMLParse
{
         private List<GR_DBG_IMAGE_STATE_TRANSITION> _stateTransitions;
    /// <summary>
         /// XmlNode inParentNode
         /// </summary>
         public GR_DBG_OP_DATA_CMD_PREPARE_IMAGES(XmlNode inParentNode)
         {
                 transitionCount = ExtractUInt32(inParentNode, "./*[@name='transitionCount']");
                 _stateTransitions = new List<GR_DBG_IMAGE_STATE_TRANSITION>();
                 // Each matching direct child becomes a full transition, so every entry also
                 // builds its image reference, that reference's memory binding and a subresource
                 // range.
                 foreach (XmlNode node in inParentNode.SelectNodes("GR_DBG_IMAGE_STATE_TRANSITION"))
                 {
                         _stateTransitions.Add(new GR_DBG_IMAGE_STATE_TRANSITION(node));
                 }
         }
         public UInt32 transitionCount { get; private set; }
         public GR_DBG_IMAGE_STATE_TRANSITION[] stateTransitions { get { return _stateTransitions.ToArray(); } }
};

/// <summary>
/// Draw command: first vertex, vertex count, first instance and instance count, all unsigned
/// 32-bit.
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_DBG_OP_DATA_CMD_DRAW : XMLParse
{
         /// <summary>
         /// XmlNode inParentNode
         /// </summary>
         public GR_DBG_OP_DATA_CMD_DRAW(XmlNode inParentNode)
         {
                 firstVertex = ExtractUInt32(inParentNode, "./*[@name='firstVertex']");
                 vertexCount = ExtractUInt32(inParentNode, "./*[@name='vertexCount']");
                 firstInstance = ExtractUInt32(inParentNode, "./*[@name='firstInstance']");
                 instanceCount = ExtractUInt32(inParentNode, "./*[@name='instanceCount']");
         }
         public UInt32 firstVertex { get; private set; }
         public UInt32 vertexCount { get; private set; }
         public UInt32 firstInstance { get; private set; }
         public UInt32 instanceCount { get; private set; }
};

/// <summary>
/// Indexed draw command: first index, index count, vertex offset, first instance and instance
/// count.
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_DBG_OP_DATA_CMD_DRAW_INDEXED : XMLParse
{
         /// <summary>
         /// XmlNode inParentNode
         /// </summary>
         public GR_DBG_OP_DATA_CMD_DRAW_INDEXED(XmlNode inParentNode)
         {
                 firstIndex = ExtractUInt32(inParentNode, "./*[@name='firstIndex']");
                 indexCount = ExtractUInt32(inParentNode, "./*[@name='indexCount']");
                 // vertexOffset is the only value in this group read with ExtractInt32, so it can
                 // hold a negative number while its neighbours are UInt32.
                 vertexOffset = ExtractInt32(inParentNode, "./*[@name='vertexOffset']");
                 firstInstance = ExtractUInt32(inParentNode, "./*[@name='firstInstance']");
                 instanceCount = ExtractUInt32(inParentNode, "./*[@name='instanceCount']");
         }
         public UInt32 firstIndex { get; private set; }
         public UInt32 indexCount { get; private set; }
         public Int32 vertexOffset { get; private set; }
         public UInt32 firstInstance { get; private set; }
         public UInt32 instanceCount { get; private set; }
};

/// <summary>
/// Indirect draw command holding only a memory identifier and a 64-bit offset. The indexed-indirect
/// and dispatch-indirect records below hold the same pair, each in its own class.
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_DBG_OP_DATA_CMD_DRAW_INDIRECT : XMLParse
{
         /// <summary>
         /// XmlNode inParentNode
         /// </summary>
         public GR_DBG_OP_DATA_CMD_DRAW_INDIRECT(XmlNode inParentNode)
         {
                 mem = ExtractString(inParentNode, "./*[@name='mem']");
                 offset = ExtractUInt64(inParentNode, "./*[@name='offset']");
         }
         public string mem { get; private set; }
         public UInt64 offset { get; private set; }
};

[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_DBG_OP_DATA_CMD_DRAW_INDEXED_INDIRECT : XMLParse
{
         /// <summary>
         /// XmlNode inParentNode
         /// </summary>
         public GR_DBG_OP_DATA_CMD_DRAW_INDEXED_INDIRECT(XmlNode inParentNode)
         {
                 mem = ExtractString(inParentNode, "./*[@name='mem']");
                 offset = ExtractUInt64(inParentNode, "./*[@name='offset']");
         }
         public string mem { get; private set; }
         public UInt64 offset { get; private set; }
};

/// <summary>
/// Dispatch command with three unsigned 32-bit values x, y and z.
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_DBG_OP_DATA_CMD_DISPATCH : XMLParse
{
         /// <summary>
         /// XmlNode inParentNode
         /// </summary>
         public GR_DBG_OP_DATA_CMD_DISPATCH(XmlNode inParentNode)
         {
                 x = ExtractUInt32(inParentNode, "./*[@name='x']");
                 y = ExtractUInt32(inParentNode, "./*[@name='y']");
                 z = ExtractUInt32(inParentNode, "./*[@name='z']");
         }
         public UInt32 x { get; private set; }
         public UInt32 y { get; private set; }
         public UInt32 z { get; private set; }

};

/// <summary>
/// Indirect dispatch command: a memory identifier plus a 64-bit offset, read like the indirect
/// draws.
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_DBG_OP_DATA_CMD_DISPATCH_INDIRECT : XMLParse
{
         /// <summary>
         /// XmlNode inParentNode
         /// </summary>
         public GR_DBG_OP_DATA_CMD_DISPATCH_INDIRECT(XmlNode inParentNode)
         {
                 mem = ExtractString(inParentNode, "./*[@name='mem']");
                 offset = ExtractUInt64(inParentNode, "./*[@name='offset']");
         }
         public string mem { get; private set; }
         public UInt64 offset { get; private set; }
};

/// <summary>
/// Memory copy command: source and destination memory identifiers plus a list of copy regions.
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_DBG_OP_DATA_CMD_COPY_MEMORY : XMLParse
{
         private List<GR_MEMORY_COPY> _regions;
    /// <summary>
         /// XmlNode inParentNode
         /// </summary>
         public GR_DBG_OP_DATA_CMD_COPY_MEMORY(XmlNode inParentNode)
         {
                 srcMem = ExtractString(inParentNode, "./*[@name='srcMem']");
                 destMem = ExtractString(inParentNode, "./*[@name='destMem']");
                 // regionCount is stored as read and is independent of how many GR_MEMORY_COPY
                 // children are parsed below.
                 regionCount = ExtractUInt32(inParentNode, "./*[@name='regionCount']");
                 _regions = new List<GR_MEMORY_COPY>();
                 // Copy regions are direct children with the element name GR_MEMORY_COPY, taken in
                 // document order; with none present, regions is an empty array.
                 foreach (XmlNode node in inParentNode.SelectNodes("GR_MEMORY_COPY"))
                 {
                         _regions.Add(new GR_MEMORY_COPY(node));
                 }
         }
         public string srcMem { get; private set; }
         public string destMem { get; private set; }
         public UInt32 regionCount { get; private set; }
         /// <summary>
         /// Returns a fresh array copy on each read, so callers can't change the stored regions.
         /// </summary>
         public GR_MEMORY_COPY[] regions { get { return _regions.ToArray(); } }
};
