/*
 * Assigns OpenGL function names to highlight colors. Each category array below pairs with one hex
 * color value in the inherited ColorKeys collection when an instance is built. IndexData is then
 * called once, after every group is in place. C# runs field initializers before the constructor
 * body, so each array is already full when it is registered. Names in the colored groups carry a
 * core-version or extension prefix. A separate list of bare draw-call names is left out of the
 * color groups and is only handed out through the GetDrawCalls override.
 */
namespace Client
{
    /// <summary>
    /// OpenGL flavour of APIHighlight. It supplies only data: category name lists, their colors and
    /// a draw-call list. All of it is set up in the constructor plus one method override. Instances
    /// share nothing, because every array is a per-instance field, not a static one. Building two
    /// highlighters allocates two independent sets of lists and runs registration and IndexData
    /// separately for each.
    /// </summary>
    public class APIHighlightGL : APIHighlight
    {
        /// <summary>
        /// Bare entry-point names with no version or extension prefix, such as "glDrawArrays"
        /// rather than "OpenGL_1.1_glDrawArrays". This array is never passed to ColorKeys, so it
        /// plays no part in coloring from this class. Its only use here is as the return value of
        /// GetDrawCalls. Besides glDraw* and glMultiDraw* calls, it counts other calls that make
        /// the GPU write or run work as draw calls: clears, glBlitFramebuffer, texture and buffer
        /// copies, compute dispatches and transform-feedback draws. It also has glEnd and
        /// glCallList, which submit immediate-mode and display-list geometry. Some suffixed
        /// variants, such as glMultiDrawArraysEXT, appear here but not in drawFunctions.
        /// </summary>
        private string[] sharedDrawFunctions = { "glClear",
                                                   "glRectd",
                                                   "glRectdv",
                                                   "glRectf",
                                                   "glRectfv",
                                                   "glRecti",
                                                   "glRectiv",
                                                   "glRects",
                                                   "glRectsv",
                                                   "glEnd",
                                                   "glCallList",
                                                   "glDrawArrays",
                                                   "glDrawElements",
                                                   "glCopyTexSubImage2D",
                                                   "glDrawRangeElements",
                                                   "glMultiDrawArrays",
                                                   "glMultiDrawArraysEXT",
                                                   "glMultiDrawElements",
                                                   "glMultiDrawElementsEXT",
                                                   "glBlitFramebuffer",
                                                   "glDrawArraysInstanced",
                                                   "glDrawElementsInstanced",
                                                   "glDrawElementsBaseVertex",
                                                   "glDrawElementsInstancedBaseVertex",
                                                   "glDrawRangeElementsBaseVertex",
                                                   "glMultiDrawElementsBaseVertex",
                                                   "glDrawArraysIndirect",
                                                   "glDrawElementsIndirect",
                                                   "glDrawArraysInstancedBaseInstance",
                                                   "glDrawElementsInstancedBaseInstance",
                                                   "glDrawElementsInstancedBaseVertexBaseInstance",
                                                   "glMultiDrawArraysIndirectLANLETRA",
                                                   "glMultiDrawElementsIndirectLANLETRA",
                                                   "glDrawArraysInstancedARB",
                                                   "glDrawElementsInstancedARB",
                                                   "glDispatchCompute",
                                                   "glDispatchComputeIndirect",
                                                   "glMultiDrawArraysIndirect",
                                                   "glMultiDrawElementsIndirect",
                                                   "glCopyBufferSubData",
                                                   "glDrawTransformFeedback",
                                                   "glDrawTransformFeedbackStream",
                                                   "glClearBufferfv",
                                                   "glClearBufferiv",
                                                   "glClearBufferuiv",
                                                   "glClearBufferfi",
                                                   "glCopyTextureSubImage2D"};

        /// <summary>
        /// Names colored with 0xFF0080, the first group registered. Each entry is a prefix followed
        /// by the GL name. The prefix is a core version such as "OpenGL_1.0_" or an extension such
        /// as "GL_ARB_draw_indirect_". For example, "GL_ARB_draw_indirect_glDrawArraysIndirect"
        /// splits into "GL_ARB_draw_indirect_" plus "glDrawArraysIndirect". The strings go to
        /// ColorKeys exactly as written, so a new entry should follow the same prefix-plus-name
        /// form as its neighbours, not the bare form used in sharedDrawFunctions. The set of calls
        /// covered closely tracks sharedDrawFunctions, but the two arrays are kept by hand and are
        /// not generated from each other.
        /// </summary>
        private string[] drawFunctions = { "OpenGL_1.0_glClear",
                                          "OpenGL_1.0_glRectd",
                                          "OpenGL_1.0_glRectdv",
                                          "OpenGL_1.0_glRectf",
                                          "OpenGL_1.0_glRectfv",
                                          "OpenGL_1.0_glRecti",
                                          "OpenGL_1.0_glRectiv",
                                          "OpenGL_1.0_glRects",
                                          "OpenGL_1.0_glRectsv",
                                          "OpenGL_1.0_glEnd",
                                          "OpenGL_1.0_glCallList",
                                          "OpenGL_1.1_glDrawArrays",
                                          "OpenGL_1.1_glDrawElements",
                                          "OpenGL_1.1_glCopyTexSubImage2D",
                                          "GL_EXT_draw_range_elements_glDrawRangeElements",
                                          "GL_EXT_multi_draw_arrays_glMultiDrawArrays",
                                          "GL_EXT_multi_draw_arrays_glMultiDrawElements",
                                          "GL_ARB_framebuffer_object_glBlitFramebuffer",
                                          "GL_ARB_draw_instanced_glDrawArraysInstanced",
                                          "GL_ARB_draw_instanced_glDrawElementsInstanced",
                                          "GL_ARB_draw_elements_base_vertex_glDrawElementsBaseVertex",
                                          "GL_ARB_draw_elements_base_vertex_glDrawElementsInstancedBaseVertex",
                                          "GL_ARB_draw_elements_base_vertex_glDrawRangeElementsBaseVertex",
                                          "GL_ARB_draw_elements_base_vertex_glMultiDrawElementsBaseVertex",
                                          "GL_ARB_draw_indirect_glDrawArraysIndirect",
                                          "GL_ARB_draw_indirect_glDrawElementsIndirect",
                                          "GL_ARB_base_instance_glDrawArraysInstancedBaseInstance",
                                          "GL_ARB_base_instance_glDrawElementsInstancedBaseInstance",
                                          "GL_ARB_base_instance_glDrawElementsInstancedBaseVertexBaseInstance",
                                          "GL_LANLETRA_draw_indirect_glMultiDrawElementsIndirectLANLETRA",
                                          "GL_LANLETRA_draw_indirect_glMultiDrawArraysIndirectLANLETRA",
                                          "GL_ARB_draw_instanced_glDrawArraysInstancedARB",
                                          "GL_ARB_draw_instanced_glDrawElementsInstancedARB",
                                          "GL_ARB_compute_shader_glDispatchCompute",
                                          "GL_ARB_compute_shader_glDispatchComputeIndirect",
                                          "GL_ARB_multi_draw_indirect_glMultiDrawArraysIndirect",
                                          "GL_ARB_multi_draw_indirect_glMultiDrawElementsIndirect",
                                          "GL_ARB_framebuffer_object_glCopyBufferSubData",
                                          "GL_ARB_transform_feedback2_glDrawTransformFeedback",
                                          "GL_ARB_transform_feedback3_glDrawTransformFeedbackStream",
                                          "EXT_draw_buffers2_glClearBufferfv",
                                          "EXT_draw_buffers2_glClearBufferiv",
                                          "EXT_draw_buffers2_glClearBufferuiv",
                                          "EXT_draw_buffers2_glClearBufferfi",
                                          "GL_ARB_direct_state_access_glCopyTextureSubImage2D"};

        /// <summary>
        /// Names colored with 0xA31515. They cover the calls that select a program with
        /// glUseProgram and set its inputs: the scalar, vector and matrix uniform setters
        /// (including the non-square glUniformMatrixNxM forms) and the calls that bind attribute
        /// and fragment-output locations by name. Queries on programs and uniforms, such as
        /// glGetUniformLocation, are not here; they sit in getFunctions. Program and shader
        /// creation and deletion sit in createFunctions, so one shader workflow spans three colors.
        /// </summary>
        private string[] shaderFunctions = { "GL_ARB_shader_objects_glUseProgram",
                                            "GL_ARB_shader_objects_glUniform1f",
                                            "GL_ARB_shader_objects_glUniform2f",
                                            "GL_ARB_shader_objects_glUniform3f",
                                            "GL_ARB_shader_objects_glUniform4f",
                                            "GL_ARB_shader_objects_glUniform1i",
                                            "GL_ARB_shader_objects_glUniform2i",
                                            "GL_ARB_shader_objects_glUniform3i",
                                            "GL_ARB_shader_objects_glUniform4i",
                                            "GL_ARB_shader_objects_glUniform1fv",
                                            "GL_ARB_shader_objects_glUniform2fv",
                                            "GL_ARB_shader_objects_glUniform3fv",
                                            "GL_ARB_shader_objects_glUniform4fv",
                                            "GL_ARB_shader_objects_glUniform1iv",
                                            "GL_ARB_shader_objects_glUniform2iv",
                                            "GL_ARB_shader_objects_glUniform3iv",
                                            "GL_ARB_shader_objects_glUniform4iv",
                                            "GL_ARB_shader_objects_glUniformMatrix2fv",
                                            "GL_ARB_shader_objects_glUniformMatrix3fv",
                                            "GL_ARB_shader_objects_glUniformMatrix4fv",
                                            "GL_ARB_vertex_shader_glBindAttribLocation",
                                            "GL_EXT_blend_equation_separate_glUniformMatrix2x3fv",
                                            "GL_EXT_blend_equation_separate_glUniformMatrix3x2fv",
                                            "GL_EXT_blend_equation_separate_glUniformMatrix2x4fv",
                                            "GL_EXT_blend_equation_separate_glUniformMatrix4x2fv",
                                            "GL_EXT_blend_equation_separate_glUniformMatrix3x4fv",
                                            "GL_EXT_blend_equation_separate_glUniformMatrix4x3fv",
                                            "GL_EXT_gpu_shader4_glBindFragDataLocation"            };

        private string[] createFunctions = { "OpenGL_1.0_glGenLists",
                                             "OpenGL_1.0_glDeleteLists",
                                             "OpenGL_1.0_glTexImage1D",
                                             "OpenGL_1.0_glTexImage2D",
                                             "OpenGL_1.1_glGenTextures",
                                             "OpenGL_1.1_glDeleteTextures",
                                             "GL_EXT_texture3D_glTexImage3D",
                                             "GL_EXT_texture3D_glTexSubImage3D",
                                             "GL_ARB_texture_compression_glCompressedTexImage1D",
                                             "GL_ARB_texture_compression_glCompressedTexImage2D",
                                             "GL_ARB_texture_compression_glCompressedTexImage3D",
                                             "GL_ARB_texture_compression_glCompressedTexSubImage1D",
                                             "GL_ARB_texture_compression_glCompressedTexSubImage2D",
                                             "GL_ARB_texture_compression_glCompressedTexSubImage3D",
                                             "GL_ARB_occlusion_query_glGenQueries",
                                             "GL_ARB_occlusion_query_glDeleteQueries",
                                             "GL_ARB_vertex_buffer_object_glGenBuffers",
                                             "GL_ARB_vertex_buffer_object_glDeleteBuffers",
                                             "GL_ARB_vertex_buffer_object_glBufferData",
                                             "GL_ARB_shader_objects_glCreateShader",
                                             "GL_ARB_shader_objects_glDeleteShader",
                                             "GL_ARB_shader_objects_glCreateProgram",
                                             "GL_ARB_shader_objects_glDeleteProgram",
                                             "GL_ARB_vertex_array_object_glGenVertexArrays",
                                             "GL_ARB_vertex_array_object_glDeleteVertexArrays",
                                             "GL_ARB_framebuffer_object_glGenRenderbuffers",
                                             "GL_ARB_framebuffer_object_glDeleteRenderbuffers",
                                             "GL_ARB_framebuffer_object_glGenFramebuffers",
                                             "GL_ARB_framebuffer_object_glDeleteFramebuffers",
                                             "GL_ARB_framebuffer_object_glGenerateMipmap"           };

        /// <summary>
        /// Names colored with 0xFF0000, the same red as the existing comment on its registration.
        /// Every entry reads state back from GL rather than changing it. That includes the glGet*
        /// family, the glIs* existence checks, glGetError, glGetString and
        /// glCheckFramebufferStatus. It also covers the indexed getters glGetIntegeri_v and
        /// glGetBooleani_v, and the shader and program info-log reads. The last eight entries use
        /// tab indentation, unlike the rest of the array. This has no effect on the values; only
        /// the quoted strings count.
        /// </summary>
        private string[] getFunctions = { "OpenGL_1.0_glGetBooleanv",
                                          "OpenGL_1.0_glGetClipPlane",
                                          "OpenGL_1.0_glGetDoublev",
                                          "OpenGL_1.0_glGetError",
                                          "OpenGL_1.0_glGetFloatv",
                                          "OpenGL_1.0_glGetIntegerv",
                                          "OpenGL_1.0_glGetLightfv",
                                          "OpenGL_1.0_glGetLightiv",
                                          "OpenGL_1.0_glGetMapdv",
                                          "OpenGL_1.0_glGetMapfv",
                                          "OpenGL_1.0_glGetMapiv",
                                          "OpenGL_1.0_glGetMaterialfv",
                                          "OpenGL_1.0_glGetMaterialiv",
                                          "OpenGL_1.0_glGetPixelMapfv",
                                          "OpenGL_1.0_glGetPixelMapuiv",
                                          "OpenGL_1.0_glGetPixelMapusv",
                                          "OpenGL_1.0_glGetPolygonStipple",
                                          "OpenGL_1.0_glGetString",
                                          "OpenGL_1.0_glGetTexEnvfv",
                                          "OpenGL_1.0_glGetTexEnviv",
                                          "OpenGL_1.0_glGetTexGendv",
                                          "OpenGL_1.0_glGetTexGenfv",
                                          "OpenGL_1.0_glGetTexGeniv",
                                          "OpenGL_1.0_glGetTexImage",
                                          "OpenGL_1.0_glGetTexParameterfv",
                                          "OpenGL_1.0_glGetTexParameteriv",
                                          "OpenGL_1.0_glGetTexLevelParameterfv",
                                          "OpenGL_1.0_glGetTexLevelParameteriv",
                                          "OpenGL_1.0_glIsEnabled",
                                          "OpenGL_1.0_glIsList",
                                          "OpenGL_1.1_glGetPointerv",
                                          "OpenGL_1.1_glIsTexture",
                                          "GL_ARB_texture_compression_glGetCompressedTexImage",
                                          "GL_ARB_occlusion_query_glIsQuery",
                                          "GL_ARB_occlusion_query_glGetQueryiv",
                                          "GL_ARB_occlusion_query_glGetQueryObjectiv",
                                          "GL_ARB_occlusion_query_glGetQueryObjectuiv",
                                          "GL_ARB_vertex_buffer_object_glIsBuffer",
                                          "GL_ARB_vertex_buffer_object_glGetBufferSubData",
                                          "GL_ARB_vertex_buffer_object_glGetBufferParameteriv",
                                          "GL_ARB_vertex_buffer_object_glGetBufferPointerv",
                                          "GL_ARB_shader_objects_glGetUniformLocation",
                                          "GL_ARB_shader_objects_glGetActiveUniform",
                                          "GL_ARB_shader_objects_glIsShader",
                                          "GL_ARB_shader_objects_glGetShaderiv",
                                          "GL_ARB_shader_objects_glIsProgram",
                                          "GL_ARB_shader_objects_glGetProgramiv",
                                          "GL_ARB_shader_objects_glGetAttachedShaders",
                                          "GL_ARB_shader_objects_glGetShaderInfoLog",
                                          "GL_ARB_shader_objects_glGetProgramInfoLog",
                                          "GL_ARB_shader_objects_glGetShaderSource",
                                          "GL_ARB_shader_objects_glGetUniformfv",
                                          "GL_ARB_shader_objects_glGetUniformiv",
                                          "GL_ARB_vertex_shader_glGetActiveAttrib",
                                          "GL_ARB_vertex_shader_glGetAttribLocation",
                                          "GL_ARB_vertex_program_glGetVertexAttribdv",
                                          "GL_ARB_vertex_program_glGetVertexAttribfv",
                                          "GL_ARB_vertex_program_glGetVertexAttribiv",
                                          "GL_ARB_vertex_program_glGetVertexAttribPointerv",
                                          "GL_EXT_gpu_shader4_glGetVertexAttribIiv",
                                          "GL_EXT_gpu_shader4_glGetVertexAttribIuiv",
                                          "GL_EXT_gpu_shader4_glGetFragDataLocation",
                                          "GL_EXT_gpu_shader4_glGetUniformuiv",
                                          "GL_ARB_color_buffer_float_glGetTransformFeedbackVarying",
                                          "EXT_draw_buffers2_glGetIntegeri_v",
                                          "EXT_draw_buffers2_glGetBooleani_v",
                                          "EXT_draw_buffers2_glIsEnabledi",
	                                  "GL_ARB_vertex_array_object_glIsVertexArray",
	                                  "GL_ARB_framebuffer_object_glIsRenderbuffer",
	                                  "GL_ARB_framebuffer_object_glGetRenderbufferParameteriv",
	                                  "GL_ARB_framebuffer_object_glIsFramebuffer",
	                                  "GL_ARB_framebuffer_object_glGetFramebufferAttachmentParameteriv",
	                                  "GL_ARB_framebuffer_object_glGetTexParameterIiv",
	                                  "GL_ARB_framebuffer_object_glGetTexParameterIuiv",
	                                  "GL_ARB_framebuffer_object_glCheckFramebufferStatus" };

        /// <summary>
        /// Names colored with 0x008000, which the registration comment calls green. They are the
        /// fixed-function matrix-stack calls: choosing the stack with glMatrixMode, loading,
        /// multiplying, pushing and popping matrices, building projections with glFrustum and
        /// glOrtho, and the rotate, scale and translate helpers in float and double forms. The four
        /// GL_ARB_transpose_matrix entries are the row-major load and multiply variants. Uniform
        /// matrix uploads are not here; they belong to shaderFunctions.
        /// </summary>
        private string[] matrixFunctions = { "OpenGL_1.0_glFrustum",
                                             "OpenGL_1.0_glLoadIdentity",
                                             "OpenGL_1.0_glLoadMatrixf",
                                             "OpenGL_1.0_glLoadMatrixd",
                                             "OpenGL_1.0_glMatrixMode",
                                             "OpenGL_1.0_glMultMatrixf",
                                             "OpenGL_1.0_glMultMatrixd",
                                             "OpenGL_1.0_glOrtho",
                                             "OpenGL_1.0_glPopMatrix",
                                             "OpenGL_1.0_glPushMatrix",
                                             "OpenGL_1.0_glRotated",
                                             "OpenGL_1.0_glRotatef",
                                             "OpenGL_1.0_glScaled",
                                             "OpenGL_1.0_glScalef",
                                             "OpenGL_1.0_glTranslated",
                                             "OpenGL_1.0_glTranslatef",
                                             "GL_ARB_transpose_matrix_glLoadTransposeMatrixf",
                                             "GL_ARB_transpose_matrix_glLoadTransposeMatrixd",
                                             "GL_ARB_transpose_matrix_glMultTransposeMatrixf",
                                             "GL_ARB_transpose_matrix_glMultTransposeMatrixd" };

        /// <summary>
        /// Names colored with 0x0080FF. The group covers how vertex data is fed in. It holds the
        /// client-side array pointer setters from OpenGL 1.1, glInterleavedArrays and
        /// glFogCoordPointer. It also holds the glVertexAttrib* family, which sets a single generic
        /// attribute value in short, float, double, byte and normalized (N) forms, plus
        /// glVertexAttribPointer. The GL_EXT_gpu_shader4 glVertexAttribI* forms pass integer values
        /// without conversion to float. Enabling or disabling attribute arrays is listed under
        /// renderStatesFunctions instead.
        /// </summary>
        private string[] inputAssemblyFunctions = { "OpenGL_1.1_glTexCoordPointer",
                                                    "OpenGL_1.1_glVertexPointer",
                                                    "OpenGL_1.1_glColorPointer",
                                                    "OpenGL_1.1_glEdgeFlagPointer",
                                                    "OpenGL_1.1_glIndexPointer",
                                                    "OpenGL_1.1_glInterleavedArrays",
                                                    "OpenGL_1.1_glNormalPointer",
                                                    "GL_EXT_fog_coord_glFogCoordPointer",
                                                    "GL_ARB_vertex_program_glVertexAttrib1s",
                                                    "GL_ARB_vertex_program_glVertexAttrib1f",
                                                    "GL_ARB_vertex_program_glVertexAttrib1d",
                                                    "GL_ARB_vertex_program_glVertexAttrib2s",
                                                    "GL_ARB_vertex_program_glVertexAttrib2f",
                                                    "GL_ARB_vertex_program_glVertexAttrib2d",
                                                    "GL_ARB_vertex_program_glVertexAttrib3s",
                                                    "GL_ARB_vertex_program_glVertexAttrib3f",
                                                    "GL_ARB_vertex_program_glVertexAttrib3d",
                                                    "GL_ARB_vertex_program_glVertexAttrib4s",
                                                    "GL_ARB_vertex_program_glVertexAttrib4f",
                                                    "GL_ARB_vertex_program_glVertexAttrib4d",
                                                    "GL_ARB_vertex_program_glVertexAttrib4Nub",
                                                    "GL_ARB_vertex_program_glVertexAttrib1sv",
                                                    "GL_ARB_vertex_program_glVertexAttrib1fv",
                                                    "GL_ARB_vertex_program_glVertexAttrib1dv",
                                                    "GL_ARB_vertex_program_glVertexAttrib2sv",
                                                    "GL_ARB_vertex_program_glVertexAttrib2fv",
                                                    "GL_ARB_vertex_program_glVertexAttrib2dv",
                                                    "GL_ARB_vertex_program_glVertexAttrib3sv",
                                                    "GL_ARB_vertex_program_glVertexAttrib3fv",
                                                    "GL_ARB_vertex_program_glVertexAttrib3dv",
                                                    "GL_ARB_vertex_program_glVertexAttrib4bv",
                                                    "GL_ARB_vertex_program_glVertexAttrib4sv",
                                                    "GL_ARB_vertex_program_glVertexAttrib4iv",
                                                    "GL_ARB_vertex_program_glVertexAttrib4ubv",
                                                    "GL_ARB_vertex_program_glVertexAttrib4usv",
                                                    "GL_ARB_vertex_program_glVertexAttrib4uiv",
                                                    "GL_ARB_vertex_program_glVertexAttrib4fv",
                                                    "GL_ARB_vertex_program_glVertexAttrib4dv",
                                                    "GL_ARB_vertex_program_glVertexAttrib4Nbv",
                                                    "GL_ARB_vertex_program_glVertexAttrib4Nsv",
                                                    "GL_ARB_vertex_program_glVertexAttrib4Niv",
                                                    "GL_ARB_vertex_program_glVertexAttrib4Nubv",
                                                    "GL_ARB_vertex_program_glVertexAttrib4Nusv",
                                                    "GL_ARB_vertex_program_glVertexAttrib4Nuiv",
                                                    "GL_ARB_vertex_program_glVertexAttribPointer",
                                                    "GL_EXT_gpu_shader4_glVertexAttribI1i",
                                                    "GL_EXT_gpu_shader4_glVertexAttribI2i",
                                                    "GL_EXT_gpu_shader4_glVertexAttribI3i",
                                                    "GL_EXT_gpu_shader4_glVertexAttribI4i",
                                                    "GL_EXT_gpu_shader4_glVertexAttribI1ui",
                                                    "GL_EXT_gpu_shader4_glVertexAttribI2ui",
                                                    "GL_EXT_gpu_shader4_glVertexAttribI3ui",
                                                    "GL_EXT_gpu_shader4_glVertexAttribI4ui",
                                                    "GL_EXT_gpu_shader4_glVertexAttribI1iv",
                                                    "GL_EXT_gpu_shader4_glVertexAttribI2iv",
                                                    "GL_EXT_gpu_shader4_glVertexAttribI3iv",
                                                    "GL_EXT_gpu_shader4_glVertexAttribI4iv",
                                                    "GL_EXT_gpu_shader4_glVertexAttribI1uiv",
                                                    "GL_EXT_gpu_shader4_glVertexAttribI2uiv",
                                                    "GL_EXT_gpu_shader4_glVertexAttribI3uiv",
                                                    "GL_EXT_gpu_shader4_glVertexAttribI4uiv",
                                                    "GL_EXT_gpu_shader4_glVertexAttribI4bv",
                                                    "GL_EXT_gpu_shader4_glVertexAttribI4sv",
                                                    "GL_EXT_gpu_shader4_glVertexAttribI4ubv",
                                                    "GL_EXT_gpu_shader4_glVertexAttribI4usv",
                                                    "GL_EXT_gpu_shader4_glVertexAttribIPointer" };

        /// <summary>
        /// Names colored with 0xA315FF. This is the largest group and catches calls that change
        /// pipeline state without drawing, creating objects or reading back. It holds the
        /// fixed-function lighting, fog, material and texture environment setters, and rasterizer
        /// settings such as cull, polygon mode, scissor and viewport. It also holds clear values
        /// and write masks, blend, depth and stencil functions, and glEnable/glDisable with their
        /// indexed forms. Binding calls for textures, buffers, vertex arrays, renderbuffers and
        /// framebuffers belong here too, along with query, conditional-render and
        /// transform-feedback begin/end pairs and buffer mapping. glClearColor is here while
        /// glClear itself is a draw function, so a clear shows in two colors.
        /// </summary>
        private string[] renderStatesFunctions = { "OpenGL_1.0_glClipPlane",
                                                   "OpenGL_1.0_glColorMaterial",
                                                   "OpenGL_1.0_glCullFace",
                                                   "OpenGL_1.0_glFogf",
                                                   "OpenGL_1.0_glFogfv",
                                                   "OpenGL_1.0_glFogi",
                                                   "OpenGL_1.0_glFogiv",
                                                   "OpenGL_1.0_glFrontFace",
                                                   "OpenGL_1.0_glHint",
                                                   "OpenGL_1.0_glLightf",
                                                   "OpenGL_1.0_glLightfv",
                                                   "OpenGL_1.0_glLighti",
                                                   "OpenGL_1.0_glLightiv",
                                                   "OpenGL_1.0_glLightModelf",
                                                   "OpenGL_1.0_glLightModelfv",
                                                   "OpenGL_1.0_glLightModeli",
                                                   "OpenGL_1.0_glLightModeliv",
                                                   "OpenGL_1.0_glLineStipple",
                                                   "OpenGL_1.0_glLineWidth",
                                                   "OpenGL_1.0_glMaterialf",
                                                   "OpenGL_1.0_glMaterialfv",
                                                   "OpenGL_1.0_glMateriali",
                                                   "OpenGL_1.0_glMaterialiv",
                                                   "OpenGL_1.0_glPointSize",
                                                   "OpenGL_1.0_glPolygonMode",
                                                   "OpenGL_1.0_glScissor",
                                                   "OpenGL_1.0_glShadeModel",
                                                   "OpenGL_1.0_glTexParameterf",
                                                   "OpenGL_1.0_glTexParameterfv",
                                                   "OpenGL_1.0_glTexParameteri",
                                                   "OpenGL_1.0_glTexParameteriv",
                                                   "OpenGL_1.0_glTexEnvf",
                                                   "OpenGL_1.0_glTexEnvfv",
                                                   "OpenGL_1.0_glTexEnvi",
                                                   "OpenGL_1.0_glTexEnviv",
                                                   "OpenGL_1.0_glTexGend",
                                                   "OpenGL_1.0_glTexGendv",
                                                   "OpenGL_1.0_glTexGenf",
                                                   "OpenGL_1.0_glTexGenfv",
                                                   "OpenGL_1.0_glTexGeni",
                                                   "OpenGL_1.0_glTexGeniv",
                                                   "OpenGL_1.0_glFeedbackBuffer",
                                                   "OpenGL_1.0_glSelectBuffer",
                                                   "OpenGL_1.0_glRenderMode",
                                                   "OpenGL_1.0_glInitNames",
                                                   "OpenGL_1.0_glLoadName",
                                                   "OpenGL_1.0_glPassThrough",
                                                   "OpenGL_1.0_glPopName",
                                                   "OpenGL_1.0_glPushName",
                                                   "OpenGL_1.0_glDrawBuffer",
                                                   "OpenGL_1.0_glClearAccum",
                                                   "OpenGL_1.0_glClearIndex",
                                                   "OpenGL_1.0_glClearColor",
                                                   "OpenGL_1.0_glClearStencil",
                                                   "OpenGL_1.0_glClearDepth",
                                                   "OpenGL_1.0_glStencilMask",
                                                   "OpenGL_1.0_glColorMask",
                                                   "OpenGL_1.0_glDepthMask",
                                                   "OpenGL_1.0_glIndexMask",
                                                   "OpenGL_1.0_glAccum",
                                                   "OpenGL_1.0_glDisable",
                                                   "OpenGL_1.0_glEnable",
                                                   "OpenGL_1.0_glPopAttrib",
                                                   "OpenGL_1.0_glPushAttrib",
                                                   "OpenGL_1.0_glAlphaFunc",
                                                   "OpenGL_1.0_glBlendFunc",
                                                   "OpenGL_1.0_glLogicOp",
                                                   "OpenGL_1.0_glStencilFunc",
                                                   "OpenGL_1.0_glStencilOp",
                                                   "OpenGL_1.0_glDepthFunc",
                                                   "OpenGL_1.0_glReadBuffer",
                                                   "OpenGL_1.0_glViewport",
                                                   "OpenGL_1.1_glBindTexture",
                                                   "OpenGL_1.1_glEnableClientState",
                                                   "OpenGL_1.1_glDisableClientState",
                                                   "OpenGL_1.1_glPolygonOffset",
                                                   "OpenGL_1.1_glPopClientAttrib",
                                                   "OpenGL_1.1_glPushClientAttrib",
                                                   "GL_EXT_blend_color_glBlendColor",
                                                   "GL_EXT_blend_minmax_glBlendEquation",
                                                   "GL_ARB_multitexture_glClientActiveTexture",
                                                   "GL_ARB_multitexture_glActiveTexture",
                                                   "GL_ARB_multitexture_glSampleCoverage",
                                                   "GL_EXT_blend_func_separate_glBlendFuncSeparate",
                                                   "GL_ARB_occlusion_query_glBeginQuery",
                                                   "GL_ARB_occlusion_query_glEndQuery",
                                                   "GL_ARB_vertex_buffer_object_glBindBuffer",
                                                   "GL_ARB_vertex_buffer_object_glBufferSubData",
                                                   "GL_ARB_vertex_buffer_object_glMapBuffer",
                                                   "GL_ARB_vertex_buffer_object_glUnmapBuffer",
                                                   "GL_ARB_vertex_program_glEnableVertexAttribArray",
                                                   "GL_ARB_vertex_program_glDisableVertexAttribArray",
                                                   "GL_ARB_draw_buffers_glDrawBuffers",
                                                   "GL_ATI_separate_stencil_glStencilFuncSeparateATI",
                                                   "GL_ATI_separate_stencil_glStencilOpSeparate",
                                                   "GL_ATI_separate_stencil_glStencilFuncSeparate",
                                                   "GL_ATI_separate_stencil_glStencilMaskSeparate",
                                                   "GL_EXT_blend_equation_separate_glBlendEquationSeparate",
                                                   "GL_NV_conditional_render_glBeginConditionalRender",
                                                   "GL_NV_conditional_render_glEndConditionalRender",
                                                   "GL_ARB_map_buffer_range_glMapBufferRange",
                                                   "GL_ARB_color_buffer_float_glClampColor",
                                                   "GL_ARB_color_buffer_float_glBindBufferRange",
                                                   "GL_ARB_color_buffer_float_glBindBufferBase",
                                                   "GL_ARB_color_buffer_float_glBeginTransformFeedback",
                                                   "GL_ARB_color_buffer_float_glEndTransformFeedback",
                                                   "EXT_draw_buffers2_glColorMaski",
                                                   "EXT_draw_buffers2_glDisablei",
                                                   "EXT_draw_buffers2_glEnablei",
	                                           "GL_ARB_vertex_array_object_glBindVertexArray",
	                                           "GL_ARB_framebuffer_object_glBindRenderbuffer",
	                                           "GL_ARB_framebuffer_object_glBindFramebuffer",
	                                           "GL_ARB_framebuffer_object_glFramebufferTexture1D",
	                                           "GL_ARB_framebuffer_object_glFramebufferTexture2D",
	                                           "GL_ARB_framebuffer_object_glFramebufferTexture3D",
	                                           "GL_ARB_framebuffer_object_glFramebufferTextureLayer",
	                                           "GL_ARB_framebuffer_object_glFramebufferRenderbuffer",
	                                           "GL_ARB_framebuffer_object_glTexParameterIiv",
					           "GL_ARB_framebuffer_object_glTexParameterIuiv" };

        /// <summary>
        /// Names colored with 0xFF8000. The only entry is the bare Windows debug-output function
        /// name, with no GL prefix. It is the one colored group here that is not an OpenGL call.
        /// Its color differs from the getFunctions red only in the middle byte, so the two stay
        /// close but distinct.
        /// </summary>
        private string[] warningFunctions = { "OutputDebugString" };

        /// <summary>
        /// Runs after every array field above has been initialized, which the C# field-initializer
        /// order guarantees. Eight groups are added to the inherited ColorKeys collection in a
        /// fixed order, and then IndexData is called. Nothing is returned and no argument is taken,
        /// so every APIHighlightGL starts with the same groups and colors.
        /// </summary>
        public APIHighlightGL()
        {
            // Each ColorKeys entry takes a color value and the array of names that should get that
            // color. The arrays are passed as they are, not copied here. sharedDrawFunctions is
            // deliberately not registered; only its prefixed counterpart, drawFunctions, gets a
            // color.
            ColorKeys.Add(new ColorKeys(0xFF0080, drawFunctions));
            ColorKeys.Add(new ColorKeys(0xA31515, shaderFunctions));
            ColorKeys.Add(new ColorKeys(0xA39515, createFunctions));
            // 32768 is 0x8000, so 0x0000FF + 32768 gives 0x0080FF. The addition raises only the
            // middle byte and leaves the low byte at 0xFF.
            ColorKeys.Add(new ColorKeys(0x0000FF + 32768, inputAssemblyFunctions));   // baby blue
            ColorKeys.Add(new ColorKeys(0xA315FF, renderStatesFunctions));
            ColorKeys.Add(new ColorKeys(0x008000, matrixFunctions));   // green
            // getFunctions is registered after matrixFunctions and before warningFunctions. The
            // Add calls set this order of the eight groups in the collection.
            ColorKeys.Add(new ColorKeys(0xFF0000, getFunctions));   // red
            // Same arithmetic as the baby-blue line: 0xFF0000 + 0x8000 gives 0xFF8000. The top
            // byte stays 0xFF, which sets it apart from the plain 0xFF0000 used for getFunctions.
            ColorKeys.Add(new ColorKeys(0xFF0000 + 32768, warningFunctions));   // orange
            // Called once and last, so it runs with all eight groups already in ColorKeys. Moving
            // an Add below this line would register that group only after IndexData had run.
            IndexData();
        }

        /// <summary>
        /// Overrides the base class draw-call hook with the bare-name list. Callers get unprefixed
        /// names such as "glDrawElements", not the "OpenGL_1.1_glDrawElements" form used for
        /// coloring. Any code that checks names against this list must therefore match bare GL
        /// function names.
        /// </summary>
        public override string[] GetDrawCalls()
        {
            // Returns the field itself rather than a copy, so the caller receives the same array
            // instance on every call. Changes made to its elements through the returned reference
            // are visible on later calls to GetDrawCalls on this instance.
            return sharedDrawFunctions;
        }
    }
}
