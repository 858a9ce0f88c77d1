// Stands in for the Unity engine: textures with real pixels (PNG/JPG through StbImageSharp and StbImageWriteSharp), the webcam, materials, GL and cameras.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public enum TextureFormat { RGBA32 = 4 }

	public class Texture : Object
	{
		public virtual int width { get { return 0; } }
		public virtual int height { get { return 0; } }
	}

	// Rows run from the bottom up, as in Unity.
	public class Texture2D : Texture
	{
		int w, h;
		Color32[] pixels;
		public TextureFormat format { get; private set; }

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		/// <summary>
		/// The mipmap argument is ignored, and only the one full-size level of pixels is kept,
		/// where Unity builds mip levels when it is true.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.format = format;
			Resize(width, height);
		}

		public override int width { get { return w; } }
		public override int height { get { return h; } }

		public bool Resize(int width, int height)
		{
			w = width;
			h = height;
			// The pixels are cleared to all-zero Color32 values here, while Unity leaves the
			// contents after a resize undefined.
			pixels = new Color32[w * h];
			return true;
		}

		public Color32[] GetPixels32() { return (Color32[])pixels.Clone(); }
		public void SetPixels32(Color32[] colors)
		{
			if (colors.Length != pixels.Length) throw new ArgumentException("Array size must be at least width*height");
			colors.CopyTo(pixels, 0);
		}

		/// <summary>
		/// Out-of-range coordinates clamp to the edge pixel here, whatever the wrap mode, where
		/// Unity follows the texture's wrap mode, so with Repeat it wraps them instead.
		/// </summary>
		public Color GetPixel(int x, int y) { return pixels[Mathf.Clamp(y, 0, h - 1) * w + Mathf.Clamp(x, 0, w - 1)]; }
		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < w && y < h) pixels[y * w + x] = color;
		}

		public Color[] GetPixels() { return Array.ConvertAll(pixels, c => (Color)c); }
		public void SetPixels(Color[] colors) { SetPixels32(Array.ConvertAll(colors, c => (Color32)c)); }

		// The pixels are already where they are read from, so there is nothing to upload.
		public void Apply() { }

		public bool LoadImage(byte[] data)
		{
			StbImageSharp.ImageResult img;
			// Data that cannot be decoded returns false and leaves the texture as it was, whereas
			// Unity replaces it with a small placeholder image.
			try { img = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
			catch (Exception) { return false; }
			Resize(img.Width, img.Height);
			for (int y = 0; y < h; y++)
				for (int x = 0; x < w; x++)
				{
					int p = ((h - 1 - y) * w + x) * 4;
					pixels[y * w + x] = new Color32(img.Data[p], img.Data[p + 1], img.Data[p + 2], img.Data[p + 3]);
				}
			return true;
		}

		public byte[] EncodeToPNG()
		{
			byte[] rgba = new byte[w * h * 4];
			for (int y = 0; y < h; y++)
				for (int x = 0; x < w; x++)
				{
					Color32 c = pixels[y * w + x];
					int p = ((h - 1 - y) * w + x) * 4;
					rgba[p] = c.r;
					rgba[p + 1] = c.g;
					rgba[p + 2] = c.b;
					rgba[p + 3] = c.a;
				}
			using (MemoryStream png = new MemoryStream())
			{
				new StbImageWriteSharp.ImageWriter().WritePng(rgba, w, h, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, png);
				return png.ToArray();
			}
		}

		// The screen stand-in: the frame is the first camera's background colour all over.
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
		{
			Object[] cams = FindObjectsOfType(typeof(Camera));
			Color32 screen = cams.Length > 0 ? (Color32)((Camera)cams[0]).backgroundColor : new Color32(0, 0, 0, 255);
			for (int j = 0; j < (int)source.height; j++)
				for (int i = 0; i < (int)source.width; i++)
				{
					int sx = (int)source.x + i, sy = (int)source.y + j;
					if (sx >= 0 && sy >= 0 && sx < Screen.width && sy < Screen.height) SetPixel(destX + i, destY + j, screen);
				}
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture;
	}

	// A webcam: its frame is a gradient that moves on while it plays.
	public class WebCamTexture : Texture
	{
		int shownFrame;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// The size is fixed at 640x480 here even before Play, while Unity's depends on the device
		/// and reads 16 until the camera has started.
		/// </summary>
		public override int width { get { return 640; } }
		public override int height { get { return 480; } }
		public void Play() { isPlaying = true; }
		public void Pause() { shownFrame = Time.frameCount; isPlaying = false; }

		public Color32[] GetPixels32()
		{
			int f = isPlaying ? Time.frameCount : shownFrame;
			Color32[] frame = new Color32[width * height];
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++) frame[y * width + x] = new Color32((byte)(x * 255 / width), (byte)(y * 255 / height), (byte)(f * 8), 255);
			return frame;
		}
	}

	public class Shader : Object { }

	public class Material : Object
	{
		readonly Dictionary<string, Vector4> values = new Dictionary<string, Vector4>();
		public Shader shader { get; set; }

		// Made from a shader's source; the shader takes the name written in it.
		public Material(string contents)
		{
			shader = new Shader();
			shader.name = Regex.Match(contents, "Shader\\s+\"([^\"]*)\"").Groups[1].Value;
		}

		public void SetColor(string propertyName, Color color) { values[propertyName] = color; }
		public Color GetColor(string propertyName) { Vector4 v = GetVector(propertyName); return new Color(v.x, v.y, v.z, v.w); }
		public void SetVector(string propertyName, Vector4 vector) { values[propertyName] = vector; }
		public Vector4 GetVector(string propertyName) { Vector4 v; return values.TryGetValue(propertyName, out v) ? v : new Vector4(1, 1, 1, 1); }
		public bool SetPass(int pass) { return true; }
	}

	// Keeps the vertices drawn in the current frame; matrices are not modelled.
	public static class GL
	{
		public const int TRIANGLES = 4;
		public static readonly List<Vector3> vertices = new List<Vector3>();   // ours
		/// <summary>
		/// The matrix calls, LoadOrtho, Begin and End do nothing here and the mode is ignored, so
		/// nothing is drawn, and Vertex only appends to the list.
		/// </summary>
		public static void PushMatrix() { }
		public static void PopMatrix() { }
		public static void LoadOrtho() { }
		public static void Begin(int mode) { }
		public static void End() { }
		public static void Vertex(Vector3 v) { vertices.Add(v); }
	}

	// An orthographic camera looking down z from its position.
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 1);

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			float hgt = 2 * orthographicSize, wid = hgt * Screen.width / Screen.height;
			return new Vector3((p.x - c.x) / wid + 0.5f, (p.y - c.y) / hgt + 0.5f, p.z - c.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			float hgt = 2 * orthographicSize, wid = hgt * Screen.width / Screen.height;
			return new Vector3(c.x + (p.x / Screen.width - 0.5f) * wid, c.y + (p.y / Screen.height - 0.5f) * hgt, c.z + p.z);
		}
	}
}
