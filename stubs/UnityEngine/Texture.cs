// Stand-in for Unity's Texture, Texture2D and Sprite (engine not available here): pixels are kept in memory, a blank one reads white.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public class Texture : Object
	{
		internal int m_width;
		internal int m_height;

		public int width { get { return m_width; } }
		public int height { get { return m_height; } }
		public FilterMode filterMode { get; set; }
		/// <summary>
		/// This is always 1 in this stub, while Unity counts the mip levels the texture was created
		/// with.
		/// </summary>
		public int mipmapCount { get { return 1; } }
	}

	public sealed class Texture2D : Texture
	{
		Color[] m_pixels;

		public Texture2D (int width, int height)
		{
			m_width = width;
			m_height = height;
		}

		/// <summary>
		/// This stub ignores the format and mipChain arguments, so format always reads RGBA32;
		/// Unity creates the texture in the given format, with mips when mipChain is true.
		/// </summary>
		public Texture2D (int width, int height, TextureFormat textureFormat, bool mipChain) : this (width, height)
		{
		}

		public TextureFormat format { get { return TextureFormat.RGBA32; } }

		Color[] pixels {
			get {
				if (m_pixels == null) {
					m_pixels = new Color[m_width * m_height];
					Array.Fill (m_pixels, Color.white);
				}
				return m_pixels;
			}
		}

		public Color GetPixel (int x, int y)
		{
			if (m_pixels == null || m_width == 0 || m_height == 0) {
				return Color.white;
			}
			x = Math.Clamp (x, 0, m_width - 1);
			y = Math.Clamp (y, 0, m_height - 1);
			return m_pixels [y * m_width + x];
		}

		public void SetPixel (int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < m_width && y < m_height) {
				pixels [y * m_width + x] = color;
			}
		}

		/// <summary>
		/// The body is empty in this stub because pixels live only in memory; Unity's Apply uploads
		/// the set pixels to the GPU.
		/// </summary>
		public void Apply ()
		{
		}

		// RGBA32, rows from the bottom, as Unity lays them out.
		public byte[] GetRawTextureData ()
		{
			Color[] px = pixels;
			byte[] raw = new byte[px.Length * 4];
			for (int i = 0; i < px.Length; i++) {
				raw [i * 4] = toByte (px [i].r);
				raw [i * 4 + 1] = toByte (px [i].g);
				raw [i * 4 + 2] = toByte (px [i].b);
				raw [i * 4 + 3] = toByte (px [i].a);
			}
			return raw;
		}

		public void LoadRawTextureData (byte[] data)
		{
			Color[] px = pixels;
			for (int i = 0; i < px.Length && i * 4 + 3 < data.Length; i++) {
				px [i] = new Color (data [i * 4] / 255f, data [i * 4 + 1] / 255f, data [i * 4 + 2] / 255f, data [i * 4 + 3] / 255f);
			}
		}

		static byte toByte (float c_f)
		{
			return (byte)Math.Round (Math.Clamp (c_f, 0f, 1f) * 255f);
		}

		public byte[] EncodeToPNG ()
		{
			byte[] raw = GetRawTextureData ();
			MemoryStream data = new MemoryStream ();
			using (ZLibStream z = new ZLibStream (data, CompressionLevel.Optimal, true)) {
				for (int y = m_height - 1; y >= 0; y--) {
					z.WriteByte (0);
					z.Write (raw, y * m_width * 4, m_width * 4);
				}
			}
			MemoryStream png = new MemoryStream ();
			png.Write (new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] header = new byte[13];
			putInt (header, 0, m_width);
			putInt (header, 4, m_height);
			header [8] = 8;
			header [9] = 6;
			chunk (png, "IHDR", header);
			chunk (png, "IDAT", data.ToArray ());
			chunk (png, "IEND", new byte[0]);
			return png.ToArray ();
		}

		static void putInt (byte[] c_b, int c_at, int c_v)
		{
			c_b [c_at] = (byte)(c_v >> 24);
			c_b [c_at + 1] = (byte)(c_v >> 16);
			c_b [c_at + 2] = (byte)(c_v >> 8);
			c_b [c_at + 3] = (byte)c_v;
		}

		static void chunk (Stream c_s, string c_type, byte[] c_data)
		{
			byte[] b = new byte[c_data.Length + 12];
			putInt (b, 0, c_data.Length);
			Encoding.ASCII.GetBytes (c_type, 0, 4, b, 4);
			Array.Copy (c_data, 0, b, 8, c_data.Length);
			uint crc = 0xffffffff;
			for (int i = 4; i < b.Length - 4; i++) {
				crc ^= b [i];
				for (int k = 0; k < 8; k++) {
					crc = (crc & 1) != 0 ? 0xedb88320 ^ (crc >> 1) : crc >> 1;
				}
			}
			putInt (b, b.Length - 4, (int)~crc);
			c_s.Write (b, 0, b.Length);
		}

		static int getInt (byte[] c_b, int c_at)
		{
			return (c_b [c_at] << 24) | (c_b [c_at + 1] << 16) | (c_b [c_at + 2] << 8) | c_b [c_at + 3];
		}

		// Reads the size and, of an 8-bit RGBA PNG (the game's images, EncodeToPNG's), the pixels; other kinds read blank (white).
		public bool LoadImage (byte[] data)
		{
			if (data == null || data.Length < 29 || data [1] != 'P' || data [2] != 'N' || data [3] != 'G') {
				return false;
			}
			m_width = getInt (data, 16);
			m_height = getInt (data, 20);
			m_pixels = null;
			if (data [24] != 8 || data [25] != 6 || data [28] != 0) {
				return true;
			}
			MemoryStream idat = new MemoryStream ();
			for (int at = 8; at + 8 <= data.Length; at += getInt (data, at) + 12) {
				if (Encoding.ASCII.GetString (data, at + 4, 4) == "IDAT") {
					idat.Write (data, at + 8, getInt (data, at));
				}
			}
			idat.Position = 0;
			int stride = m_width * 4;
			byte[] raw = new byte[stride * m_height], cur = new byte[stride], prev = new byte[stride];
			using (ZLibStream z = new ZLibStream (idat, CompressionMode.Decompress)) {
				for (int y = 0; y < m_height; y++) {
					int f = z.ReadByte ();
					z.ReadExactly (cur, 0, stride);
					for (int i = 0; i < stride; i++) {
						int a = i >= 4 ? cur [i - 4] : 0, b = prev [i], c = i >= 4 ? prev [i - 4] : 0;
						cur [i] += (byte)(f == 1 ? a : f == 2 ? b : f == 3 ? (a + b) / 2 : f == 4 ? paeth (a, b, c) : 0);
					}
					Array.Copy (cur, 0, raw, (m_height - 1 - y) * stride, stride);
					byte[] t = prev;
					prev = cur;
					cur = t;
				}
			}
			LoadRawTextureData (raw);
			return true;
		}

		static int paeth (int a, int b, int c)
		{
			int p = a + b - c, pa = Math.Abs (p - a), pb = Math.Abs (p - b), pc = Math.Abs (p - c);
			return pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
		}
	}

	public sealed class Sprite : Object
	{
		internal Rect m_rect;
		internal float m_pixelsPerUnit = 100;

		// The pivot is always the centre here, as the game's callers give it.
		public static Sprite Create (Texture2D texture, Rect rect, Vector2 pivot)
		{
			Sprite s = new Sprite ();
			s.m_rect = rect;
			s.name = texture == null ? "" : texture.name;
			return s;
		}

		public Rect textureRect { get { return m_rect; } }
	}

	public enum FilterMode
	{
		Point
	}

	public enum TextureFormat
	{
		RGBA32
	}
}
