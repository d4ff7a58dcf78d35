// Stand-in for the game's textures and render targets: small generated images (checkers, gradients, a cube, an
// array, a volume) and the targets the made-up frame renders, written as DDS (the layout the client's DdsFile.cs
// and DDSMip.cs decode: DX10 header, uncompressed, mips back to back) or as PNG.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace StandIn
{
    /// <summary>A texture or render target of the made-up game.</summary>
    public class Texture
    {
        public string Name;
        /// <summary>"2D", "Cube", "2DArray" or "3D".</summary>
        public string Type = "2D";
        public int Width = 64, Height = 64, Depth = 1, ArraySize = 1, MipLevels = 1;
        /// <summary>DXGI format: 28 R8G8B8A8_UNORM, 40 D32_FLOAT.</summary>
        public int Format = 28;
        public bool IsTarget;
        /// <summary>Colour at (u, v, w) of one array slice or cube face, all in 0..1.</summary>
        public Func<float, float, float, int, float[]> Texel;

        public int Layers
        {
            get { return Type == "Cube" ? 6 : ArraySize; }
        }

        public string FormatName
        {
            get { return Format == 40 ? "DXGI_FORMAT_D32_FLOAT" : Format == 2 ? "DXGI_FORMAT_R32G32B32A32_FLOAT" : "DXGI_FORMAT_R8G8B8A8_UNORM"; }
        }
    }

    public partial class Game
    {
        public const int TargetSize = 64;

        private static readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>
        {
            { "Checker", new Texture { Name = "Checker", MipLevels = 7, Texel = (u, v, w, l) => ((int)(u * 8) + (int)(v * 8)) % 2 == 0 ? new[] { 1f, 1f, 1f, 1f } : new[] { 0.9f, 0.5f, 0.1f, 1f } } },
            { "Gradient", new Texture { Name = "Gradient", MipLevels = 7, Texel = (u, v, w, l) => new[] { u, v, 1 - u, 1f } } },
            { "NoiseArray", new Texture { Name = "NoiseArray", Type = "2DArray", Width = 32, Height = 32, ArraySize = 4, MipLevels = 6, Texel = (u, v, w, l) => Tint(Noise((int)(u * 32), (int)(v * 32), l), l) } },
            { "Volume", new Texture { Name = "Volume", Type = "3D", Width = 16, Height = 16, Depth = 16, MipLevels = 5, Texel = (u, v, w, l) => Rings(u, v, w) } },
            { "Sky", new Texture { Name = "Sky", Type = "Cube", Width = 32, Height = 32, MipLevels = 6, Texel = Sky } },
            { "SceneColor", new Texture { Name = "SceneColor", IsTarget = true } },
            { "BackBuffer", new Texture { Name = "BackBuffer", IsTarget = true } },
            { "SceneDepth", new Texture { Name = "SceneDepth", IsTarget = true, Format = 40 } },
            { "ShadowMap", new Texture { Name = "ShadowMap", IsTarget = true, Format = 40 } },
        };

        public static Texture GetTexture(string name)
        {
            Texture texture;
            if (name == null || !textures.TryGetValue(name, out texture))
            {
                throw new ArgumentException("no texture " + name);
            }
            return texture;
        }

        private static float Noise(int x, int y, int seed)
        {
            uint h = (uint)(x * 374761393 + y * 668265263 + seed * 982451653);
            h = (h ^ (h >> 13)) * 1274126177;
            return (h & 0xFFFF) / 65535f;
        }

        private static float[] Tint(float n, int slice)
        {
            float[][] tints = { new[] { 1f, 0.3f, 0.3f }, new[] { 0.3f, 1f, 0.3f }, new[] { 0.3f, 0.3f, 1f }, new[] { 1f, 1f, 0.3f } };
            float[] t = tints[slice % 4];
            return new[] { n * t[0], n * t[1], n * t[2], 1f };
        }

        private static float[] Rings(float u, float v, float w)
        {
            float r = (float)Math.Sqrt((u - 0.5) * (u - 0.5) + (v - 0.5) * (v - 0.5) + (w - 0.5) * (w - 0.5));
            float ring = 0.5f + 0.5f * (float)Math.Cos(r * 40);
            return new[] { ring, w, 1 - ring, 1f };
        }

        /// <summary>Sky colour in the direction through (u, v) of a cube face (+X, -X, +Y, -Y, +Z, -Z).</summary>
        private static float[] Sky(float u, float v, float w, int face)
        {
            float a = 2 * u - 1, b = 1 - 2 * v;
            float[][] dirs = { new[] { 1, b, -a }, new[] { -1, b, a }, new[] { a, 1, -b }, new[] { a, -1, b }, new[] { a, b, 1 }, new[] { -a, b, -1 } };
            float[] d = dirs[face];
            float up = d[1] / (float)Math.Sqrt(d[0] * d[0] + d[1] * d[1] + d[2] * d[2]);
            return up < 0 ? new[] { 0.3f, 0.25f, 0.2f, 1f } : new[] { 0.4f - 0.3f * up, 0.6f - 0.2f * up, 1f, 1f };
        }

        /// <summary>
        /// One mip level of one slice or face (3D: all depth slices, one after the other) as rgba texels. Level 0
        /// is the texel function (or the rendered target); each further level is the 2x2 (3D: 2x2x2) average.
        /// </summary>
        public float[][] Image(Texture t, int layer, int mip, out int width, out int height, out int depth)
        {
            width = t.Width;
            height = t.Height;
            depth = t.Depth;
            float[][] level = t.IsTarget ? Render().Target(t.Name) : new float[width * height * depth][];
            if (!t.IsTarget)
            {
                for (int z = 0; z < depth; z++)
                {
                    for (int y = 0; y < height; y++)
                    {
                        for (int x = 0; x < width; x++)
                        {
                            level[(z * height + y) * width + x] = t.Texel((x + 0.5f) / width, (y + 0.5f) / height, (z + 0.5f) / depth, layer);
                        }
                    }
                }
            }
            for (int m = 0; m < mip; m++)
            {
                int w = Math.Max(width / 2, 1), h = Math.Max(height / 2, 1), d = Math.Max(depth / 2, 1);
                float[][] next = new float[w * h * d][];
                for (int i = 0; i < next.Length; i++)
                {
                    int x = i % w, y = i / w % h, z = i / (w * h);
                    float[] sum = new float[4];
                    int n = 0;
                    for (int dz = 0; dz < (depth > 1 ? 2 : 1); dz++)
                    {
                        for (int dy = 0; dy < (height > 1 ? 2 : 1); dy++)
                        {
                            for (int dx = 0; dx < (width > 1 ? 2 : 1); dx++, n++)
                            {
                                float[] c = level[((2 * z + dz) * height + 2 * y + dy) * width + 2 * x + dx];
                                for (int k = 0; k < 4; k++)
                                {
                                    sum[k] += c[k];
                                }
                            }
                        }
                    }
                    next[i] = sum.Select(s => s / n).ToArray();
                }
                level = next;
                width = w;
                height = h;
                depth = d;
            }
            return level;
        }

        /// <summary>
        /// Point-samples level 0 of a texture (a cube on its +Y face, an array or volume at slice 0); the texture
        /// settings make it white, or as coarse as a 2x2 texture.
        /// </summary>
        public float[] Sample(Texture t, float u, float v)
        {
            if (TextureSettings["DisableTextures"])
            {
                return new[] { 1f, 1f, 1f, 1f };
            }
            if (TextureSettings["Force2x2Textures"])
            {
                u = (float)Math.Floor(u * 2) / 2 + 0.25f;
                v = (float)Math.Floor(v * 2) / 2 + 0.25f;
            }
            u = Math.Min(Math.Max(u, 0), 0.999f);
            v = Math.Min(Math.Max(v, 0), 0.999f);
            return t.Texel(u, v, 0.5f / t.Depth, t.Type == "Cube" ? 2 : 0);
        }

        /// <summary>
        /// The texture as a DDS file: "DDS ", the 124-byte header, the DX10 header (format, dimension, misc,
        /// array size), then each slice or face with its mips (3D: each mip with its depth slices).
        /// </summary>
        public byte[] Dds(Texture t)
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            int bytesPerTexel = t.Format == 2 ? 16 : 4;
            writer.Write(0x20534444u);
            writer.Write(124);
            writer.Write(0x1 | 0x2 | 0x4 | 0x1000 | 0x20000 | (t.Type == "3D" ? 0x800000 : 0));
            writer.Write(t.Height);
            writer.Write(t.Width);
            writer.Write(t.Width * bytesPerTexel);
            writer.Write(t.Type == "3D" ? t.Depth : 0);
            writer.Write(t.MipLevels);
            writer.Write(new byte[44]);
            writer.Write(32);
            writer.Write(0x4);
            writer.Write(0x30315844u);
            writer.Write(new byte[20]);
            writer.Write(0x1000 | (t.MipLevels > 1 ? 0x400008 : 0) | (t.Type == "Cube" ? 0x8 : 0));
            writer.Write(t.Type == "Cube" ? 0xFE00 : t.Type == "3D" ? 0x200000 : 0);
            writer.Write(new byte[12]);
            writer.Write(t.Format);
            writer.Write(t.Type == "3D" ? 4 : 3);
            writer.Write(t.Type == "Cube" ? 0x4 : 0);
            writer.Write(t.Type == "Cube" ? 1 : t.ArraySize);
            writer.Write(0);
            for (int layer = 0; layer < t.Layers; layer++)
            {
                for (int mip = 0; mip < t.MipLevels; mip++)
                {
                    int w, h, d;
                    WriteTexels(writer, Image(t, layer, mip, out w, out h, out d), t.Format);
                }
            }
            return stream.ToArray();
        }

        /// <summary>Texels in a DXGI format: 28 as bytes, 2 as four floats, 40 as the first channel as a float.</summary>
        public static void WriteTexels(BinaryWriter writer, IEnumerable<float[]> texels, int format)
        {
            foreach (float[] c in texels)
            {
                for (int k = 0; k < (format == 40 ? 1 : 4); k++)
                {
                    if (format == 28)
                    {
                        writer.Write((byte)(Math.Min(Math.Max(c[k], 0), 1) * 255 + 0.5f));
                    }
                    else
                    {
                        writer.Write(c[k]);
                    }
                }
            }
        }

        /// <summary>Texels (width x height, rgba in 0..1) scaled to the given size and written as a PNG.</summary>
        public static byte[] Png(float[][] texels, int width, int height, int outWidth, int outHeight)
        {
            using (Bitmap bitmap = new Bitmap(Math.Max(outWidth, 1), Math.Max(outHeight, 1), PixelFormat.Format32bppArgb))
            {
                for (int y = 0; y < bitmap.Height; y++)
                {
                    for (int x = 0; x < bitmap.Width; x++)
                    {
                        float[] c = texels[y * height / bitmap.Height * width + x * width / bitmap.Width];
                        Func<float, int> b = f => (int)(Math.Min(Math.Max(f, 0), 1) * 255 + 0.5f);
                        bitmap.SetPixel(x, y, Color.FromArgb(b(c[3]), b(c[0]), b(c[1]), b(c[2])));
                    }
                }
                MemoryStream stream = new MemoryStream();
                bitmap.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }
    }
}
