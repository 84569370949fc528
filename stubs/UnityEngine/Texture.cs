// Stand-in for Unity's UnityEngine.Texture, Texture2D and their enums (engine not available here).
using System;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum TextureWrapMode { Repeat, Clamp }
    public enum FilterMode { Point, Bilinear, Trilinear }

    public class Texture : Object
    {
        protected int m_width;
        protected int m_height;

        public virtual int width { get { return m_width; } set { m_width = value; } }
        public virtual int height { get { return m_height; } set { m_height = value; } }
        public TextureWrapMode wrapMode { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
    }

    public class Texture2D : Texture
    {
        Color[] m_pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            m_width = width;
            m_height = height;
            this.format = format;
        }

        public TextureFormat format { get; private set; }
        public byte[] bytes { get; private set; }

        // Keeps the bytes; reads the size from a PNG header when there is one.
        public bool LoadImage(byte[] data)
        {
            bytes = data;
            m_pixels = null;
            if (data != null && data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                m_width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                m_height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            }
            return true;
        }

        public Color[] GetPixels() => (Color[])Pixels().Clone();
        public void SetPixels(Color[] colors) { Array.Copy(colors, Pixels(), Math.Min(colors.Length, m_width * m_height)); }
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }

        Color[] Pixels() => m_pixels ??= new Color[m_width * m_height];
    }
}
