// Stand-in for Unity's textures and sprites (engine not available here): Texture, Texture2D (keeps the
// loaded bytes, reads a PNG's size from its IHDR, gives the bytes back from EncodeToPNG; pixels are blank),
// Sprite (keeps texture and rect), Material, and Resources (a blank placeholder for any name).
using System;

namespace UnityEngine
{
    public enum TextureFormat { ETC2_RGBA1 = 46 }

    public class Texture : Object
    {
        internal int m_Width, m_Height;

        public int width { get { return m_Width; } }
        public int height { get { return m_Height; } }
    }

    public sealed class Texture2D : Texture
    {
        byte[] m_Data;

        public Texture2D(int width, int height) { m_Width = width; m_Height = height; }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { }

        public bool LoadImage(byte[] data)
        {
            m_Data = data;
            // Only PNG data is recognised here, so JPG bytes give false and leave the size
            // unchanged, whereas Unity also loads JPG.
            if (data == null || data.Length < 24 || data[0] != 0x89 || data[1] != (byte)'P' || data[2] != (byte)'N' || data[3] != (byte)'G')
                return false;
            m_Width = BigEndian(data, 16);
            m_Height = BigEndian(data, 20);
            return true;
        }

        static int BigEndian(byte[] b, int i) { return b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3]; }

        public byte[] EncodeToPNG() { return m_Data ?? new byte[0]; }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight) { return new Color[blockWidth * blockHeight]; }
        /// <summary>
        /// Both SetPixels and Apply do nothing here, so written pixels are never kept.
        /// </summary>
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors) { }
        public void Apply() { }

        public Rect[] PackTextures(Texture2D[] textures, int padding, int maximumAtlasSize, bool makeNoLongerReadable)
        {
            // No packing happens here: the textures are not combined and every returned Rect is
            // all zero, whereas Unity returns each texture's place in the atlas.
            return new Rect[textures.Length];
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        // 100 pixels per unit, as Unity's default.
        public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width / 100f, rect.height / 100f, 0)); } }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, name = texture == null ? "" : texture.name };
        }
    }

    public class Material : Object
    {
        internal Material() { }

        public Texture mainTexture { get; set; }
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object { return (T)Placeholder(typeof(T), path); }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            return new ResourceRequest { asset = Placeholder(typeof(T), path) };
        }

        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }

        static Object Placeholder(Type type, string path)
        {
            var texture = new Texture2D(1, 1) { name = path };
            if (type == typeof(Sprite))
            {
                Sprite sprite = Sprite.Create(texture, new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
                sprite.name = path;
                return sprite;
            }
            return type.IsAssignableFrom(typeof(Texture2D)) ? texture : null;
        }
    }
}
