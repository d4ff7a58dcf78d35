/*
 * Assigns trace-view colors to OpenGL ES calls and supplies the list of calls treated as draws.
 * The field initializers fill category arrays of version-prefixed call names. The constructor
 * wraps each array in a ColorKeys with a fixed RGB value, then calls IndexData once to flatten
 * them into the base class's name-to-color dictionary. GetColor then matches a traced call name
 * exactly against that dictionary and falls back to black. GetDrawCalls is separate: it returns
 * unprefixed names, not the prefixed ones used for coloring.
 */
namespace Client
{
    public class APIHighlightGLES : APIHighlight
    {
        /// <summary>
        /// Returned by GetDrawCalls and never added to ColorKeys, so these bare names get no color.
        /// They are the same 13 calls as drawFunctions, in the same order, without the version
        /// prefix, so a draw call added to or removed from one array has to be matched in the
        /// other.
        /// </summary>
        string[] sharedDrawFunctions = { "glClear", "glDrawArrays", "glDrawElements",
                                         "glCopyBufferSubData", "glCopyTexSubImage2D", "glDrawRangeElements",
                                         "glBlitFramebuffer", "glDrawArraysInstanced", "glDrawElementsInstanced",
                                         "glDrawArraysIndirect", "glDrawElementsIndirect", "glDispatchCompute",
                                         "glDispatchComputeIndirect" };

        /// <summary>
        /// Names take the form OpenGLES_&lt;version&gt;_&lt;function&gt; because GetColor looks up
        /// the whole name as a dictionary key. For example, "OpenGLES_3.0_glBlitFramebuffer"
        /// matches here, while "glBlitFramebuffer" alone falls through to black. The version tier
        /// is part of the key, so a function listed under a different tier than the trace reports
        /// is not colored.
        /// </summary>
        string[] drawFunctions = { "OpenGLES_2.0_glClear", "OpenGLES_2.0_glDrawArrays", "OpenGLES_2.0_glDrawElements",
                                   "OpenGLES_2.0_glCopyBufferSubData", "OpenGLES_3.0_glCopyTexSubImage2D", "OpenGLES_3.0_glDrawRangeElements",
                                   "OpenGLES_3.0_glBlitFramebuffer", "OpenGLES_3.0_glDrawArraysInstanced", "OpenGLES_3.0_glDrawElementsInstanced",
                                   "OpenGLES_3.1_glDrawArraysIndirect", "OpenGLES_3.1_glDrawElementsIndirect", "OpenGLES_3.1_glDispatchCompute",
                                   "OpenGLES_3.1_glDispatchComputeIndirect" };

        /// <summary>
        /// Program binding and uniform setters, plus glBindAttribLocation, all colored 0xA31515
        /// (R=163, G=21, B=21).
        /// </summary>
        string[] shaderFunctions = { "OpenGLES_2.0_glUseProgram", "OpenGLES_2.0_glUniform1f", "OpenGLES_2.0_glUniform2f", 
                                        "OpenGLES_2.0_glUniform3f", "OpenGLES_2.0_glUniform4f", "OpenGLES_2.0_glUniform1i", 
                                        "OpenGLES_2.0_glUniform2i", "OpenGLES_2.0_glUniform3i", "OpenGLES_2.0_glUniform4i", 
                                        "OpenGLES_2.0_glUniform1fv", "OpenGLES_2.0_glUniform2fv", "OpenGLES_2.0_glUniform3fv", 
                                        "OpenGLES_2.0_glUniform4fv", "OpenGLES_2.0_glUniform1iv", "OpenGLES_2.0_glUniform2iv", 
                                        "OpenGLES_2.0_glUniform3iv", "OpenGLES_2.0_glUniform4iv", "OpenGLES_2.0_glUniformMatrix2fv",
                                        "OpenGLES_2.0_glUniformMatrix3fv", "OpenGLES_2.0_glUniformMatrix4fv", "OpenGLES_2.0_glBindAttribLocation",
                                        "OpenGLES_3.0_glUniformMatrix2x3fv", "OpenGLES_3.0_glUniformMatrix3x2fv", "OpenGLES_3.0_glUniformMatrix2x4fv",
                                        "OpenGLES_3.0_glUniformMatrix4x2fv", "OpenGLES_3.0_glUniformMatrix3x4fv", "OpenGLES_3.0_glUniformMatrix4x3fv"};
        
        /// <summary>
        /// Object creation, deletion and data upload calls across the 2.0 and 3.0 tiers, colored
        /// 0xA39515 (R=163, G=149, B=21).
        /// </summary>
        string[] createFunctions = { "OpenGLES_2.0_glTexImage2D", "OpenGLES_2.0_glGenTextures", "OpenGLES_2.0_glDeleteTextures",
                                     "OpenGLES_3.0_glTexImage3D", "OpenGLES_3.0_glTexSubImage3D", "OpenGLES_2.0_glCompressedTexImage2D",
                                     "OpenGLES_3.0_glCompressedTexImage3D", "OpenGLES_2.0_glCompressedTexSubImage2D", "OpenGLES_3.0_glCompressedTexSubImage3D",
                                     "OpenGLES_3.0_glGenQueries", "OpenGLES_3.0_glDeleteQueries", "OpenGLES_2.0_glGenBuffers",
                                     "OpenGLES_2.0_glDeleteBuffers", "OpenGLES_2.0_glBufferData", "OpenGLES_2.0_glCreateShader",
                                     "OpenGLES_2.0_glDeleteShader", "OpenGLES_2.0_glCreateProgram", "OpenGLES_2.0_glDeleteProgram", 
                                     "OpenGLES_3.0_glGenVertexArrays", "OpenGLES_3.0_glDeleteVertexArrays", "OpenGLES_2.0_glGenRenderbuffers",
                                     "OpenGLES_2.0_glDeleteRenderbuffers", "OpenGLES_2.0_glGenFramebuffers",
                                     "OpenGLES_2.0_glDeleteFramebuffers", "OpenGLES_2.0_glGenerateMipmap"};

        /// <summary>
        /// Some names appear twice here, such as the glGetTexParameter pair, and IndexData just
        /// writes the same color to the same key again. A name placed in two different arrays takes
        /// the color of whichever ColorKeys is added later in the constructor.
        /// </summary>
        string[] getFunctions = { "OpenGLES_2.0_glGetBooleanv", "OpenGLES_2.0_glGetError","OpenGLES_2.0_glGetFloatv",
                                   "OpenGLES_2.0_glGetIntegerv","OpenGLES_2.0_glGetString","OpenGLES_2.0_glGetTexParameterfv",
                                   "OpenGLES_2.0_glGetTexParameteriv","OpenGLES_3.1_glGetTexLevelParameterfv", "OpenGLES_3.1_glGetTexLevelParameteriv",
                                   "OpenGLES_2.0_glIsEnabled","OpenGLES_2.0_glIsTexture","OpenGLES_3.0_glIsQuery",
                                   "OpenGLES_3.0_glGetQueryiv", "OpenGLES_3.0_glGetQueryObjectuiv","OpenGLES_2.0_glIsBuffer",
                                   "OpenGLES_2.0_glGetBufferParameteriv","OpenGLES_3.0_glGetBufferPointerv","OpenGLES_2.0_glGetUniformLocation",
                                   "OpenGLES_2.0_glGetActiveUniform","OpenGLES_2.0_glIsShader","OpenGLES_2.0_glGetShaderiv","OpenGLES_2.0_glIsProgram",
                                   "OpenGLES_2.0_glGetProgramiv","OpenGLES_2.0_glGetAttachedShaders","OpenGLES_2.0_glGetShaderInfoLog",
                                   "OpenGLES_2.0_glGetProgramInfoLog","OpenGLES_2.0_glGetShaderSource","OpenGLES_2.0_glGetUniformfv","OpenGLES_2.0_glGetUniformiv",
                                   "OpenGLES_2.0_glGetActiveAttrib","OpenGLES_2.0_glGetAttribLocation",
                                   "OpenGLES_2.0_glGetVertexAttribfv","OpenGLES_2.0_glGetVertexAttribiv","OpenGLES_2.0_glGetVertexAttribPointerv",
                                   "OpenGLES_3.0_glGetVertexAttribIiv","OpenGLES_3.0_glGetVertexAttribIuiv",
                                   "OpenGLES_3.0_glGetFragDataLocation","OpenGLES_3.0_glGetUniformuiv","OpenGLES_3.0_glGetTransformFeedbackVarying","OpenGLES_3.0_glGetIntegeri_v",
                                   "OpenGLES_3.1_glGetBooleani_v",
                                   "OpenGLES_3.0_glIsVertexArray","OpenGLES_2.0_glIsRenderbuffer",
                                   "OpenGLES_2.0_glGetRenderbufferParameteriv","OpenGLES_2.0_glIsFramebuffer",
                                   "OpenGLES_2.0_glGetFramebufferAttachmentParameteriv","OpenGLES_3.1_glGetFramebufferParameteriv","OpenGLES_2.0_glGetTexParameterfv",
                                   "OpenGLES_2.0_glGetTexParameteriv","OpenGLES_2.0_glCheckFramebufferStatus" };

        /// <summary>
        /// Empty, so the 0x008000 entry built from it adds nothing to the index; a name placed here
        /// would be drawn green (R=0, G=128, B=0).
        /// </summary>
        string[] matrixFunctions = { };

        /// <summary>
        /// Vertex attribute value and pointer setup calls, colored 0x0080FF (R=0, G=128, B=255).
        /// </summary>
        string[] inputAssemblyFunctions = {"OpenGLES_2.0_glVertexAttrib1f", "OpenGLES_2.0_glVertexAttrib2f", "OpenGLES_2.0_glVertexAttrib3f",
                                           "OpenGLES_2.0_glVertexAttrib4f", "OpenGLES_2.0_glVertexAttrib1fv", "OpenGLES_2.0_glVertexAttrib2fv",
                                           "OpenGLES_2.0_glVertexAttrib3fv", "OpenGLES_2.0_glVertexAttrib4fv", "OpenGLES_2.0_glVertexAttribPointer",
                                           "OpenGLES_3.0_glVertexAttribI4i", "OpenGLES_3.0_glVertexAttribI4ui","OpenGLES_3.0_glVertexAttribI4iv",
                                           "OpenGLES_3.0_glVertexAttribI4uiv","OpenGLES_3.0_glVertexAttribIPointer"};
        
        /// <summary>
        /// Pipeline state, binding, buffer mapping and framebuffer attachment calls, colored
        /// 0xA315FF (R=163, G=21, B=255).
        /// </summary>
        string[] renderStatesFunctions = { "OpenGLES_2.0_glCullFace", "OpenGLES_2.0_glFrontFace", "OpenGLES_2.0_glHint", "OpenGLES_2.0_glLineWidth", 
                                            "OpenGLES_2.0_glScissor", "OpenGLES_2.0_glTexParameterf", "OpenGLES_2.0_glTexParameterfv",
                                            "OpenGLES_2.0_glTexParameteri", "OpenGLES_2.0_glTexParameteriv", "OpenGLES_2.0_glClearColor", 
                                            "OpenGLES_2.0_glClearStencil", "OpenGLES_2.0_glClearDepthf", "OpenGLES_2.0_glColorMask", 
                                            "OpenGLES_2.0_glStencilMask", "OpenGLES_2.0_glDepthMask", "OpenGLES_2.0_glDisable", "OpenGLES_2.0_glEnable",
                                            "OpenGLES_2.0_glBlendFunc", "OpenGLES_2.0_glStencilFunc", "OpenGLES_2.0_glStencilOp", "OpenGLES_2.0_glDepthFunc",
                                            "OpenGLES_3.0_glReadBuffer","OpenGLES_2.0_glViewport", "OpenGLES_2.0_glBindTexture", "OpenGLES_2.0_glPolygonOffset", 
                                            "OpenGLES_2.0_glBlendColor", "OpenGLES_2.0_glBlendEquation", "OpenGLES_2.0_glActiveTexture", 
                                            "OpenGLES_2.0_glSampleCoverage", "OpenGLES_2.0_glBlendFuncSeparate", "OpenGLES_3.0_glBeginQuery",
                                            "OpenGLES_3.0_glEndQuery","OpenGLES_2.0_glBindBuffer", "OpenGLES_2.0_glBufferSubData", "OpenGLES_3.0_glUnmapBuffer",
                                            "OpenGLES_2.0_glEnableVertexAttribArray", "OpenGLES_2.0_glDisableVertexAttribArray",
                                            "OpenGLES_2.0_glDrawBuffers", "OpenGLES_2.0_glStencilOpSeparate", "OpenGLES_2.0_glStencilFuncSeparate", 
                                            "OpenGLES_2.0_glStencilMaskSeparate", "OpenGLES_2.0_glBlendEquationSeparate", "OpenGLES_3.0_glMapBufferRange",
                                            "OpenGLES_3.0_glBindBufferRange","OpenGLES_3.0_glBindBufferBase","OpenGLES_3.0_glBeginTransformFeedback",
                                            "OpenGLES_3.0_glEndTransformFeedback","OpenGLES_3.0_glBindVertexArray",
                                            "OpenGLES_2.0_glBindRenderbuffer", "OpenGLES_2.0_glBindFramebuffer",
                                            "OpenGLES_2.0_glFramebufferTexture2D","OpenGLES_3.0_glFramebufferTextureLayer",
                                            "OpenGLES_2.0_glFramebufferRenderbuffer"};

        /// <summary>
        /// Empty like matrixFunctions, so the 0xFF8000 entry indexes nothing; a name added here
        /// would become orange (R=255, G=128, B=0).
        /// </summary>
        string[] warningFunctions = {  };


        /// <summary>
        /// base() creates the empty ColorKeys list, and the arrays above are already filled by
        /// their initializers when this body runs.
        /// </summary>
        public APIHighlightGLES()
            : base()
        {
            // Each int is 0xRRGGBB, and ColorKeys forces alpha to 255, so 0xFF0080 becomes R=255,
            // G=0, B=128, fully opaque. The order of the Add calls matters only for names shared
            // between arrays, since IndexData lets the later entry win.
            ColorKeys.Add(new ColorKeys(0xFF0080, drawFunctions));
            ColorKeys.Add(new ColorKeys(0xA31515, shaderFunctions));
            ColorKeys.Add(new ColorKeys(0xA39515, createFunctions));
            ColorKeys.Add(new ColorKeys(0x0080FF, inputAssemblyFunctions));
            ColorKeys.Add(new ColorKeys(0xA315FF, renderStatesFunctions));
            ColorKeys.Add(new ColorKeys(0x008000, matrixFunctions));
            ColorKeys.Add(new ColorKeys(0xFF0000, getFunctions));
            ColorKeys.Add(new ColorKeys(0xFF8000, warningFunctions));

            // Must follow every Add: IndexData copies the current ColorKeys into the lookup
            // dictionary once, and GetColor reads only that dictionary. ColorKeys added later have
            // no effect on coloring until IndexData runs again.
            IndexData();
        }

        public override string[] GetDrawCalls()
        {
            // Returns the field array itself, not a copy, so a caller that changes an element
            // changes what every later call on this instance returns.
            return sharedDrawFunctions;
        }

    }
}
