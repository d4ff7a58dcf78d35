/*
 * Builds the list of sampler uniforms for one shader stage from XML. GLES_Samplers walks each
 * Uniform child of the node it gets and makes one GLESSampler per element, in document order.
 * GLESSampler reads the uniform location and sampler type. When a Texture child is present, it
 * also builds a GLESSamplerUnit, which holds the texture binding from attributes and the texture
 * parameters from child elements. Stage subclasses only pass their node to the abstract base, and
 * every object is fully built in its constructor.
 */
using System;
using System.Xml;
using System.Xml.XPath;

using System.ComponentModel;

using Microsoft.Win32;
using System.Windows.Forms;
using System.Diagnostics.Eventing.Reader;

namespace GPUPerfClient
{
    /// <summary>
    /// Abstract so that only stage-specific subclasses such as GLES_VS_Samplers and
    /// GLES_FS_Samplers are created. Each of them passes its node straight through.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public abstract class GLES_Samplers
    {
        /// <summary>
        /// Stays null when the node has no Uniform children. In that case Samplers returns null,
        /// not an empty array.
        /// </summary>
        GLESSampler[] samplers;

        public GLES_Samplers(XmlNode parentNode)
        {
            // Only direct Uniform children are matched, and they come back in document order.
            XmlNodeList xmlNodeList = parentNode.SelectNodes("Uniform");

            int count = xmlNodeList.Count;

            // With three Uniform elements the array has length 3 and slots 0, 1 and 2 are filled
            // in order. With none, no array is made and the loop body never runs, so the null
            // array is never indexed.
            if (count > 0)
            {
                samplers = new GLESSampler[count];
            }

            int i = 0;
            foreach (XmlNode node in xmlNodeList)
            {
                // Each element must have a Location attribute. If GLESSampler throws for one
                // element, this constructor stops and no list is built.
                GLESSampler sampler = new GLESSampler(node);
                if (sampler != null)
                {
                    samplers[i] = sampler;
                }
                // i advances for every element, so each slot index matches the element's position
                // among the Uniform children.
                i++;
            }            
        }

        /// <summary>
        /// Returns the stored array itself, so callers share it with this object.
        /// </summary>
        public GLESSampler[] Samplers
        {
            get { return samplers; }

            private set { }
        }
    }

    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class GLESSampler:XMLParse
    {
        /// <summary>
        /// The Location attribute is required. GetNamedItem returns null when it is absent, and the
        /// InnerText access then throws. Text that is not an integer makes Convert.ToInt32 throw a
        /// FormatException.
        /// </summary>
        public GLESSampler(XmlNode parentNode)
        {
            XmlNode node;
            node = parentNode.Attributes.GetNamedItem("Location");
            UniformLocation = Convert.ToInt32(node.InnerText);
            SamplerType = ExtractString(parentNode, "SamplerType");

            // A uniform without a Texture child keeps SamplerUnit null.
            XmlNode textureNode = parentNode.SelectSingleNode("Texture");           
            if (textureNode != null)
            {
                this.SamplerUnit = new GLESSamplerUnit(textureNode);
            }
        }

        public int UniformLocation
        {
            get;
            private set;
        }
        public string SamplerType
        {
            get;
            private set;
        }
        public GLESSamplerUnit SamplerUnit
        {
            get;
            private set;
        }
    

    }

    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class GLESSamplerUnit : XMLParse
    {
        /// <summary>
        /// Attributes on the Texture element give the binding; child elements, read through
        /// XMLParse, give the texture parameters.
        /// </summary>
        public GLESSamplerUnit(XmlNode parentNode)
        {
            XmlNode node;

            // SamplerID is the only attribute with a fallback. Without a Sampler attribute it
            // becomes the text "N/A", so it is never null.
            node = parentNode.Attributes.GetNamedItem("Sampler");
            if (node != null)
            {
                this.SamplerID = node.InnerText;
            }
            else
            {
                this.SamplerID = "N/A";
            }

            // A missing Unit or Id leaves TextureUnit or BoundTextureID at 0, and a missing Target
            // leaves TextureTarget null. For Unit="3" Id="7", TextureUnit is 3 and BoundTextureID
            // is 7.
            node = parentNode.Attributes.GetNamedItem("Unit");
            if (node != null)
            {
                TextureUnit = Convert.ToInt32(node.InnerText);
            }
               
            node = parentNode.Attributes.GetNamedItem("Target");
            if (node != null)
            {
                TextureTarget = node.InnerText;
            }

            node = parentNode.Attributes.GetNamedItem("Id");
            if (node != null)
            {
                BoundTextureID = Convert.ToInt32(node.InnerText);
            }


            // Mipmap levels are ints and LOD values are doubles. Filters, wrap modes, compare
            // settings, the border color and the mipmap flag stay strings.
            GL_TEXTURE_2D = ExtractString(parentNode, "GL_TEXTURE_2D");
            GL_TEXTURE_BASE_LEVEL = ExtractInt32(parentNode, "GL_TEXTURE_BASE_LEVEL");
            GL_TEXTURE_MAX_LEVEL = ExtractInt32(parentNode, "GL_TEXTURE_MAX_LEVEL");
            GL_TEXTURE_MIN_FILTER = ExtractString(parentNode, "GL_TEXTURE_MIN_FILTER");
            GL_TEXTURE_MAG_FILTER = ExtractString(parentNode, "GL_TEXTURE_MAG_FILTER");
            GL_TEXTURE_WRAP_S = ExtractString(parentNode, "GL_TEXTURE_WRAP_S");
            GL_TEXTURE_WRAP_T = ExtractString(parentNode, "GL_TEXTURE_WRAP_T");
            GL_TEXTURE_WRAP_R = ExtractString(parentNode, "GL_TEXTURE_WRAP_R");
            GL_TEXTURE_MIN_LOD = ExtractDouble(parentNode, "GL_TEXTURE_MIN_LOD");
            GL_TEXTURE_MAX_LOD = ExtractDouble(parentNode, "GL_TEXTURE_MAX_LOD");
            GL_TEXTURE_LOD_BIAS = ExtractDouble(parentNode, "GL_TEXTURE_LOD_BIAS");
            GL_TEXTURE_BORDER_COLOR = ExtractString(parentNode, "GL_TEXTURE_BORDER_COLOR");
            GL_DEPTH_TEXTURE_MODE = ExtractString(parentNode, "GL_DEPTH_TEXTURE_MODE");
            GL_TEXTURE_COMPARE_MODE = ExtractString(parentNode, "GL_TEXTURE_COMPARE_MODE");
            GL_TEXTURE_COMPARE_FUNC = ExtractString(parentNode, "GL_TEXTURE_COMPARE_FUNC");
            GL_TEXTURE_SRGB_DECODE_EXT = ExtractString(parentNode, "GL_TEXTURE_SRGB_DECODE_EXT");
            GL_GENERATE_MIPMAP = ExtractString(parentNode, "GL_GENERATE_MIPMAP");
        }

        /// <summary>
        /// A string so the "N/A" fallback can be stored alongside sampler values taken from the
        /// XML.
        /// </summary>
        public string SamplerID
        {
            get;
            private set;
        }
        public int TextureUnit
        {
            get;
            private set;
        }
        public string TextureTarget
        {
            get;
            private set; 
        }
        public int BoundTextureID
        {
            get;
            private set; 
        }
        public string GL_TEXTURE_2D
        {
            get;
            private set;
        }
        public int GL_TEXTURE_BASE_LEVEL
        {
            get;
            private set;
        }
        public int GL_TEXTURE_MAX_LEVEL
        {
            get;
            private set;
        }
        public string GL_TEXTURE_MIN_FILTER
        {
            get;
            private set;
        }
        public string GL_TEXTURE_MAG_FILTER
        {
            get;
            private set;
        }
        public string GL_TEXTURE_WRAP_S
        {
            get;
            private set;
        }
        public string GL_TEXTURE_WRAP_T
        {
            get;
            private set;
        }
        public string GL_TEXTURE_WRAP_R
        {
            get;
            private set;
        }
        public double GL_TEXTURE_MIN_LOD
        {
            get;
            private set;
        }
        public double GL_TEXTURE_MAX_LOD
        {
            get;
            private set;
        }
        public double GL_TEXTURE_LOD_BIAS
        {
            get;
            private set;
        }
        public string GL_TEXTURE_BORDER_COLOR
        {
            get;
            private set;
        }
        public string GL_DEPTH_TEXTURE_MODE
        {
            get;
            private set;
        }
        public string GL_TEXTURE_COMPARE_MODE
        {
            get;
            private set;
        }
        public string GL_TEXTURE_COMPARE_FUNC
        {
            get;
            private set;
        }
        public string GL_TEXTURE_SRGB_DECODE_EXT
        {
            get;
            private set;
        }
        public string GL_GENERATE_MIPMAP
        {
            get;
            private set;
        }   
    }
}
