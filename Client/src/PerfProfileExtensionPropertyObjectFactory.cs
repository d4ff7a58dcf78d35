/*
 * Turns XML descriptions of performance-experiment structures into read-only wrapper objects.
 * CreateInstance maps a type-name string to the wrapper class of the same name and hands it the
 * node. Each wrapper constructor then reads scalar fields from child elements picked by their name
 * attribute, and builds nested arrays by wrapping each direct child whose tag is the element
 * type's name. Nesting lets one call parse a whole tree, and stored counts and the arrays built
 * beside them come from different nodes and are not checked against each other.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.ComponentModel;

public class PerfProfileExtensionPropertyObjectFactory
{
 /// <summary>
 /// Picks the wrapper by an exact, case-sensitive string switch on inWrapperType; a name not
 /// listed, including a differently cased one such as gr_perf_trace_info, or a null name, matches
 /// no case and the method returns null, so callers must handle a null result. Any returned object
 /// has already parsed inParentNode in its constructor.
 /// </summary>
 public static XMLParse CreateInstance(XmlNode inParentNode, string inWrapperType)
    {
        XMLParse inner = null;
        switch (inWrapperType)
        {
            case ("GR_GPU_BLOCK_PERF_PROPERTIES"):
                   inner = new GR_GPU_BLOCK_PERF_PROPERTIES(inParentNode);
                   break;
            
            case ("GR_PERF_EXPERIMENT_PROPERTIES"):
                   inner = new GR_PERF_EXPERIMENT_PROPERTIES(inParentNode);
                   break;
            
            case ("GR_PERF_OBJECT_OPTION"):
                   inner = new GR_PERF_OBJECT_OPTION(inParentNode);
                   break;
            
            case ("GR_PERF_EXPERIMENT_CREATE_INFO"):
                   inner = new GR_PERF_EXPERIMENT_CREATE_INFO(inParentNode);
                   break;
            
            case ("GR_GLOBAL_SAMPLE_LAYOUT"):
                   inner = new GR_GLOBAL_SAMPLE_LAYOUT(inParentNode);
                   break;
            
            case ("GR_GLOBAL_COUNTER_DATA_LAYOUT"):
                   inner = new GR_GLOBAL_COUNTER_DATA_LAYOUT(inParentNode);
                   break;
            
            case ("GR_THREAD_TRACE_SE_LAYOUT"):
                   inner = new GR_THREAD_TRACE_SE_LAYOUT(inParentNode);
                   break;
            
            case ("GR_THREAD_TRACE_LAYOUT"):
                   inner = new GR_THREAD_TRACE_LAYOUT(inParentNode);
                   break;
            
            case ("GR_SPM_SAMPLE_LAYOUT"):
                   inner = new GR_SPM_SAMPLE_LAYOUT(inParentNode);
                   break;
            
            case ("GR_SPM_TRACE_LAYOUT"):
                   inner = new GR_SPM_TRACE_LAYOUT(inParentNode);
                   break;
            
            case ("GR_THREAD_TRACE_INFO_DATA"):
                   inner = new GR_THREAD_TRACE_INFO_DATA(inParentNode);
                   break;
            
            case ("GR_PERF_COUNTER_INFO"):
                   inner = new GR_PERF_COUNTER_INFO(inParentNode);
                   break;
            
            case ("GR_PERF_TRACE_INFO"):
                   inner = new GR_PERF_TRACE_INFO(inParentNode);
                   break;
            
       }
       return inner;
   } 
}


#region wrappers

/// <summary>
/// GR_GPU_BLOCK_PERF_PROPERTIES
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_GPU_BLOCK_PERF_PROPERTIES : XMLParse
{
    public GR_GPU_BLOCK_PERF_PROPERTIES(XmlNode inParentNode)
    {
        block = ExtractString(inParentNode, "./*[@name='block']");
        instanceCount = ExtractUInt32(inParentNode, "./*[@name='instanceCount']");
        maxEventId = ExtractUInt32(inParentNode, "./*[@name='maxEventId']");
        maxGlobalOnlyCounters = ExtractUInt32(inParentNode, "./*[@name='maxGlobalOnlyCounters']");
        maxGlobalSharedCounters = ExtractUInt32(inParentNode, "./*[@name='maxGlobalSharedCounters']");
        maxSpmCounters = ExtractUInt32(inParentNode, "./*[@name='maxSpmCounters']");
    }

    public String block { get; private set; }
    public UInt32 instanceCount { get; private set; }
    public UInt32 maxEventId { get; private set; }
    public UInt32 maxGlobalOnlyCounters { get; private set; }
    public UInt32 maxGlobalSharedCounters { get; private set; }
    public UInt32 maxSpmCounters { get; private set; }
}

/// <summary>
/// GR_PERF_EXPERIMENT_PROPERTIES
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_PERF_EXPERIMENT_PROPERTIES : XMLParse
{
    public GR_PERF_EXPERIMENT_PROPERTIES(XmlNode inParentNode)
    {
        version = ExtractUInt32(inParentNode, "./*[@name='version']");
        gpuFamily = ExtractString(inParentNode, "./*[@name='gpuFamily']");
        features = ExtractString(inParentNode, "./*[@name='features']");
        shaderEngineCount = ExtractUInt32(inParentNode, "./*[@name='shaderEngineCount']");
        // blockCount is stored as read; the blocks array below is sized by how many
        // GR_GPU_BLOCK_PERF_PROPERTIES child elements exist, so with blockCount 3 and two such
        // children, blocks has two entries.
        blockCount = ExtractUInt32(inParentNode, "./*[@name='blockCount']");
        _blocks = new List<GR_GPU_BLOCK_PERF_PROPERTIES>();
        // SelectNodes with a bare tag matches direct children only, in document order, so deeper
        // elements are not collected; with no matching children the list stays empty, not null.
        foreach (XmlNode b in inParentNode.SelectNodes("GR_GPU_BLOCK_PERF_PROPERTIES"))
        {
            _blocks.Add(new GR_GPU_BLOCK_PERF_PROPERTIES(b));
        }

    }

    public UInt32 version { get; private set; }
    public String gpuFamily { get; private set; }
    public String features { get; private set; }
    public UInt32 shaderEngineCount { get; private set; }
    public UInt32 blockCount { get; private set; }

    private List<GR_GPU_BLOCK_PERF_PROPERTIES> _blocks;
    /// <summary>
    /// ToArray builds a new array on each read, so callers get a snapshot they can change without
    /// touching _blocks, though the element objects inside it are shared.
    /// </summary>
    public GR_GPU_BLOCK_PERF_PROPERTIES[] blocks { get { return _blocks.ToArray(); } }
}

/// <summary>
/// GR_PERF_OBJECT_OPTION
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_PERF_OBJECT_OPTION : XMLParse
{
    /// <summary>
    /// A single option name and value pair; instances come both from CreateInstance and as the
    /// pOption entries of the create-info, counter-info and trace-info wrappers.
    /// </summary>
    public GR_PERF_OBJECT_OPTION(XmlNode inParentNode)
    {
        option = ExtractString(inParentNode, "./*[@name='option']");
        value = ExtractUInt32(inParentNode, "./*[@name='value']");
    }

    public String option { get; private set; }
    public UInt32 value { get; private set; }
}

/// <summary>
/// GR_PERF_EXPERIMENT_CREATE_INFO
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_PERF_EXPERIMENT_CREATE_INFO : XMLParse
{
    public GR_PERF_EXPERIMENT_CREATE_INFO(XmlNode inParentNode)
    {
        // optionCount is read as a 64-bit value, wider than the 32-bit counts elsewhere, and is
        // kept apart from pOption, whose length depends only on the GR_PERF_OBJECT_OPTION children
        // present.
        optionCount = ExtractUInt64(inParentNode, "./*[@name='optionCount']");
        _pOption = new List<GR_PERF_OBJECT_OPTION>();
        foreach (XmlNode b in inParentNode.SelectNodes("GR_PERF_OBJECT_OPTION"))
        {
            _pOption.Add(new GR_PERF_OBJECT_OPTION(b));
        }

    }

    public UInt64 optionCount { get; private set; }

    private List<GR_PERF_OBJECT_OPTION> _pOption;
    public GR_PERF_OBJECT_OPTION[] pOption { get { return _pOption.ToArray(); } }
}

/// <summary>
/// GR_GLOBAL_SAMPLE_LAYOUT
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_GLOBAL_SAMPLE_LAYOUT : XMLParse
{
    public GR_GLOBAL_SAMPLE_LAYOUT(XmlNode inParentNode)
    {
        block = ExtractString(inParentNode, "./*[@name='block']");
        instance = ExtractUInt32(inParentNode, "./*[@name='instance']");
        slot = ExtractUInt32(inParentNode, "./*[@name='slot']");
        eventId = ExtractUInt32(inParentNode, "./*[@name='eventId']");
        dataType = ExtractString(inParentNode, "./*[@name='dataType']");
        // beginValueOffset and endValueOffset are read independently as unsigned 64-bit values;
        // nothing here orders them or derives a difference.
        beginValueOffset = ExtractUInt64(inParentNode, "./*[@name='beginValueOffset']");
        endValueOffset = ExtractUInt64(inParentNode, "./*[@name='endValueOffset']");
    }

    public String block { get; private set; }
    public UInt32 instance { get; private set; }
    public UInt32 slot { get; private set; }
    public UInt32 eventId { get; private set; }
    public String dataType { get; private set; }
    public UInt64 beginValueOffset { get; private set; }
    public UInt64 endValueOffset { get; private set; }
}

/// <summary>
/// GR_GLOBAL_COUNTER_DATA_LAYOUT
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_GLOBAL_COUNTER_DATA_LAYOUT : XMLParse
{
    public GR_GLOBAL_COUNTER_DATA_LAYOUT(XmlNode inParentNode)
    {
        // sampleCount comes from the child named sampleCount while the samples array comes from
        // GR_GLOBAL_SAMPLE_LAYOUT children, so the two can disagree.
        sampleCount = ExtractUInt32(inParentNode, "./*[@name='sampleCount']");
        _samples = new List<GR_GLOBAL_SAMPLE_LAYOUT>();
        foreach (XmlNode b in inParentNode.SelectNodes("GR_GLOBAL_SAMPLE_LAYOUT"))
        {
            _samples.Add(new GR_GLOBAL_SAMPLE_LAYOUT(b));
        }

    }

    public UInt32 sampleCount { get; private set; }

    private List<GR_GLOBAL_SAMPLE_LAYOUT> _samples;
    public GR_GLOBAL_SAMPLE_LAYOUT[] samples { get { return _samples.ToArray(); } }
}

/// <summary>
/// GR_THREAD_TRACE_SE_LAYOUT
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_THREAD_TRACE_SE_LAYOUT : XMLParse
{
    public GR_THREAD_TRACE_SE_LAYOUT(XmlNode inParentNode)
    {
        // Describes one shader engine's trace; the info and data offset and size pairs are kept as
        // given, and no sums or bounds are computed from them here.
        shaderEngine = ExtractUInt32(inParentNode, "./*[@name='shaderEngine']");
        infoOffset = ExtractUInt64(inParentNode, "./*[@name='infoOffset']");
        infoSize = ExtractUInt64(inParentNode, "./*[@name='infoSize']");
        dataOffset = ExtractUInt64(inParentNode, "./*[@name='dataOffset']");
        dataSize = ExtractUInt64(inParentNode, "./*[@name='dataSize']");
    }

    public UInt32 shaderEngine { get; private set; }
    public UInt64 infoOffset { get; private set; }
    public UInt64 infoSize { get; private set; }
    public UInt64 dataOffset { get; private set; }
    public UInt64 dataSize { get; private set; }
}

/// <summary>
/// GR_THREAD_TRACE_LAYOUT
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_THREAD_TRACE_LAYOUT : XMLParse
{
    public GR_THREAD_TRACE_LAYOUT(XmlNode inParentNode)
    {
        traceCount = ExtractUInt32(inParentNode, "./*[@name='traceCount']");
        _traces = new List<GR_THREAD_TRACE_SE_LAYOUT>();
        // Each GR_THREAD_TRACE_SE_LAYOUT child becomes one entry in traces, in document order,
        // while traceCount is kept alongside as read.
        foreach (XmlNode b in inParentNode.SelectNodes("GR_THREAD_TRACE_SE_LAYOUT"))
        {
            _traces.Add(new GR_THREAD_TRACE_SE_LAYOUT(b));
        }

    }

    public UInt32 traceCount { get; private set; }

    private List<GR_THREAD_TRACE_SE_LAYOUT> _traces;
    public GR_THREAD_TRACE_SE_LAYOUT[] traces { get { return _traces.ToArray(); } }
}

/// <summary>
/// GR_SPM_SAMPLE_LAYOUT
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_SPM_SAMPLE_LAYOUT : XMLParse
{
    /// <summary>
    /// Uses the same block, instance, slot and eventId keys as GR_GLOBAL_SAMPLE_LAYOUT, but one
    /// offset in place of the begin and end pair.
    /// </summary>
    public GR_SPM_SAMPLE_LAYOUT(XmlNode inParentNode)
    {
        block = ExtractString(inParentNode, "./*[@name='block']");
        instance = ExtractUInt32(inParentNode, "./*[@name='instance']");
        slot = ExtractUInt32(inParentNode, "./*[@name='slot']");
        eventId = ExtractUInt32(inParentNode, "./*[@name='eventId']");
        offset = ExtractUInt64(inParentNode, "./*[@name='offset']");
    }

    public String block { get; private set; }
    public UInt32 instance { get; private set; }
    public UInt32 slot { get; private set; }
    public UInt32 eventId { get; private set; }
    public UInt64 offset { get; private set; }
}

/// <summary>
/// GR_SPM_TRACE_LAYOUT
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_SPM_TRACE_LAYOUT : XMLParse
{
    public GR_SPM_TRACE_LAYOUT(XmlNode inParentNode)
    {
        // Three 64-bit fields and a 32-bit sampleCount are stored as read; the samples list is
        // built afterwards from GR_SPM_SAMPLE_LAYOUT children, so its length need not equal
        // sampleCount.
        dataOffset = ExtractUInt64(inParentNode, "./*[@name='dataOffset']");
        dataSize = ExtractUInt64(inParentNode, "./*[@name='dataSize']");
        segmentSize = ExtractUInt64(inParentNode, "./*[@name='segmentSize']");
        sampleCount = ExtractUInt32(inParentNode, "./*[@name='sampleCount']");
        _samples = new List<GR_SPM_SAMPLE_LAYOUT>();
        foreach (XmlNode b in inParentNode.SelectNodes("GR_SPM_SAMPLE_LAYOUT"))
        {
            _samples.Add(new GR_SPM_SAMPLE_LAYOUT(b));
        }

    }

    public UInt64 dataOffset { get; private set; }
    public UInt64 dataSize { get; private set; }
    public UInt64 segmentSize { get; private set; }
    public UInt32 sampleCount { get; private set; }

    private List<GR_SPM_SAMPLE_LAYOUT> _samples;
    public GR_SPM_SAMPLE_LAYOUT[] samples { get { return _samples.ToArray(); } }
}

/// <summary>
/// GR_THREAD_TRACE_INFO_DATA
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_THREAD_TRACE_INFO_DATA : XMLParse
{
    /// <summary>
    /// Holds three unsigned 32-bit values and no nested wrappers or lists.
    /// </summary>
    public GR_THREAD_TRACE_INFO_DATA(XmlNode inParentNode)
    {
        currOffset = ExtractUInt32(inParentNode, "./*[@name='currOffset']");
        traceStatus = ExtractUInt32(inParentNode, "./*[@name='traceStatus']");
        writeCounter = ExtractUInt32(inParentNode, "./*[@name='writeCounter']");
    }

    public UInt32 currOffset { get; private set; }
    public UInt32 traceStatus { get; private set; }
    public UInt32 writeCounter { get; private set; }
}

/// <summary>
/// GR_PERF_COUNTER_INFO
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_PERF_COUNTER_INFO : XMLParse
{
    public GR_PERF_COUNTER_INFO(XmlNode inParentNode)
    {
        // counterType and block are read as strings, so their values stay as text and are not
        // parsed into numbers or enumerations here; options are then gathered the same way as in
        // GR_PERF_EXPERIMENT_CREATE_INFO.
        counterType = ExtractString(inParentNode, "./*[@name='counterType']");
        block = ExtractString(inParentNode, "./*[@name='block']");
        instance = ExtractUInt32(inParentNode, "./*[@name='instance']");
        eventId = ExtractUInt32(inParentNode, "./*[@name='eventId']");
        optionCount = ExtractUInt64(inParentNode, "./*[@name='optionCount']");
        _pOption = new List<GR_PERF_OBJECT_OPTION>();
        foreach (XmlNode b in inParentNode.SelectNodes("GR_PERF_OBJECT_OPTION"))
        {
            _pOption.Add(new GR_PERF_OBJECT_OPTION(b));
        }

    }

    public String counterType { get; private set; }
    public String block { get; private set; }
    public UInt32 instance { get; private set; }
    public UInt32 eventId { get; private set; }
    public UInt64 optionCount { get; private set; }

    private List<GR_PERF_OBJECT_OPTION> _pOption;
    public GR_PERF_OBJECT_OPTION[] pOption { get { return _pOption.ToArray(); } }
}

/// <summary>
/// GR_PERF_TRACE_INFO
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_PERF_TRACE_INFO : XMLParse
{
    public GR_PERF_TRACE_INFO(XmlNode inParentNode)
    {
        // Parses like GR_PERF_COUNTER_INFO without block and eventId: a traceType string, an
        // instance, an optionCount, then one GR_PERF_OBJECT_OPTION per matching child.
        traceType = ExtractString(inParentNode, "./*[@name='traceType']");
        instance = ExtractUInt32(inParentNode, "./*[@name='instance']");
        optionCount = ExtractUInt64(inParentNode, "./*[@name='optionCount']");
        _pOption = new List<GR_PERF_OBJECT_OPTION>();
        foreach (XmlNode b in inParentNode.SelectNodes("GR_PERF_OBJECT_OPTION"))
        {
            _pOption.Add(new GR_PERF_OBJECT_OPTION(b));
        }

    }

    public String traceType { get; private set; }
    public UInt32 instance { get; private set; }
    public UInt64 optionCount { get; private set; }

    private List<GR_PERF_OBJECT_OPTION> _pOption;
    /// <summary>
    /// Each read of pOption returns a fresh array copy, so repeated access inside a loop allocates
    /// every time.
    /// </summary>
    public GR_PERF_OBJECT_OPTION[] pOption { get { return _pOption.ToArray(); } }
}

#endregion
