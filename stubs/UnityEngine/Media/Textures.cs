// Stand-in for the Unity engine's textures, sprites, materials, shaders and renderers (UnityEngine): CPU-side pixels and properties, no GPU.
using System;
using System.Collections.Generic;
using System.IO;
using StbImageWriteSharp;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5,
        RGB565 = 7,
        DXT1 = 10,
        BGRA32 = 14
    }

    public class Texture : Object
    {
        protected int m_Width;
        protected int m_Height;

        public int width => m_Width;
        public int height => m_Height;
    }

    // Pixels are stored row by row from the bottom row up, as in the engine.
    public class Texture2D : Texture
    {
        private Color[] pixels;

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height, textureFormat, mipChain, false)
        {
        }

        /// <summary>
        /// mipChain and linear are ignored in this stub: no mip levels or color-space flag are
        /// kept, while Unity allocates a mip chain when mipChain is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
        {
            if (width <= 0 || height <= 0)
            {
                throw new ArgumentException("Failed to create texture because of invalid parameters.");
            }
            m_Width = width;
            m_Height = height;
            format = textureFormat;
            pixels = new Color[width * height];
        }

        public TextureFormat format { get; private set; }

        // Host-facing: how many times Apply has been called.
        public int applyCount { get; private set; }

        public Color GetPixel(int x, int y)
        {
            x = Mathf.Clamp(x, 0, m_Width - 1);
            y = Mathf.Clamp(y, 0, m_Height - 1);
            return pixels[y * m_Width + x];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && x < m_Width && y >= 0 && y < m_Height)
            {
                pixels[y * m_Width + x] = color;
            }
        }

        public Color[] GetPixels() => (Color[])pixels.Clone();

        public void SetPixels(Color[] colors)
        {
            SetPixels(0, 0, m_Width, m_Height, colors);
        }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            if (colors == null || colors.Length < blockWidth * blockHeight)
            {
                throw new ArgumentException("Texture2D.SetPixels: size of data to be filled was larger than array passed in");
            }
            for (int j = 0; j < blockHeight; j++)
            {
                for (int i = 0; i < blockWidth; i++)
                {
                    SetPixel(x + i, y + j, colors[j * blockWidth + i]);
                }
            }
        }

        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false)
        {
            // Unity's Apply uploads the changed pixels to the GPU and can drop the CPU copy; this
            // stub ignores both arguments and only counts the call, so pixels stay readable after
            // makeNoLongerReadable.
            applyCount++;
        }

        // Copies a block of RenderTexture.active (blank screen if none) into this texture at (destX, destY).
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            // recalculateMipMaps is ignored here, since this stub keeps no mip levels.
            RenderTexture rt = RenderTexture.active;
            int sx = (int)source.x, sy = (int)source.y, w = (int)source.width, h = (int)source.height;
            for (int j = 0; j < h; j++)
            {
                for (int i = 0; i < w; i++)
                {
                    Color c = rt != null ? rt.ReadPixel(sx + i, sy + j) : Color.clear;
                    SetPixel(destX + i, destY + j, c);
                }
            }
        }

        // Bytes top row first, as image files store them.
        internal byte[] ToRows(int components)
        {
            byte[] data = new byte[m_Width * m_Height * components];
            int k = 0;
            for (int y = m_Height - 1; y >= 0; y--)
            {
                for (int x = 0; x < m_Width; x++)
                {
                    Color c = pixels[y * m_Width + x];
                    for (int i = 0; i < components; i++)
                    {
                        data[k++] = (byte)Math.Round(Mathf.Clamp01(i == 0 ? c.r : i == 1 ? c.g : i == 2 ? c.b : c.a) * 255f);
                    }
                }
            }
            return data;
        }
    }

    public static class ImageConversion
    {
        // A real PNG (RGBA, or RGB for formats without alpha), top row first.
        public static byte[] EncodeToPNG(this Texture2D tex)
        {
            bool rgb = tex.format == TextureFormat.RGB24 || tex.format == TextureFormat.RGB565 || tex.format == TextureFormat.DXT1;
            int comps = rgb ? 3 : 4;
            using (MemoryStream stream = new MemoryStream())
            {
                new ImageWriter().WritePng(tex.ToRows(comps), tex.width, tex.height, rgb ? ColorComponents.RedGreenBlue : ColorComponents.RedGreenBlueAlpha, stream);
                return stream.ToArray();
            }
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite
            {
                texture = texture,
                rect = rect,
                pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
                pixelsPerUnit = pixelsPerUnit
            };
        }
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        // Any name is accepted (there is no shader library here); one instance per name.
        public static Shader Find(string name)
        {
            // Unity returns null for a shader name it cannot find; this stub never returns null
            // and creates a new shader for any unseen name.
            if (!shaders.TryGetValue(name, out Shader shader))
            {
                shader = new Shader();
                shader.name = name;
                shaders[name] = shader;
            }
            return shader;
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public Material(Shader shader)
        {
            this.shader = shader;
            name = "";
        }

        public Shader shader { get; set; }

        public void SetColor(string name, Color value) => properties[name] = value;
        public Color GetColor(string name) => properties.TryGetValue(name, out object v) && v is Color c ? c : default(Color);
    }

    public class Renderer : Component
    {
        [SerializeField] private Bounds m_LocalBounds = new Bounds(Vector3.zero, Vector3.one);

        // Object-space box used for bounds (the stand-in has no meshes): a unit cube by default.
        public Bounds localBounds { get => m_LocalBounds; set => m_LocalBounds = value; }

        // World axis-aligned box around localBounds placed by the transform.
        public Bounds bounds
        {
            get
            {
                Transform t = transform;
                Vector3 scale = t.lossyScale;
                Bounds local = localBounds;
                Vector3 center = t.position + t.rotation * Vector3.Scale(local.center, scale);
                Vector3 e = Vector3.Scale(local.extents, scale);
                Vector3 ax = t.rotation * new Vector3(e.x, 0f, 0f);
                Vector3 ay = t.rotation * new Vector3(0f, e.y, 0f);
                Vector3 az = t.rotation * new Vector3(0f, 0f, e.z);
                Vector3 ext = new Vector3(
                    Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
                    Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
                    Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
                return new Bounds(center, ext * 2f);
            }
        }
    }
}
