// Stand-in for UnityEngine.Texture, Texture2D and RenderTexture: blank images with a size (nothing is drawn).
namespace UnityEngine
{
	public enum TextureWrapMode
	{
		Repeat,
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public TextureWrapMode wrapMode { get; set; }
	}

	public class Texture2D : Texture
	{
		Color[] m_pixels;

		// Also the host's placeholder for missing art: new Texture2D(w, h) { name = "..." }.
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			m_pixels = new Color[width * height];
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < width && y < height) m_pixels[y * width + x] = color;
		}

		public void Apply() { }
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
		}

		public static RenderTexture GetTemporary(int width, int height, int depthBuffer) { return new RenderTexture(width, height, depthBuffer); }

		public static void ReleaseTemporary(RenderTexture temp) { }
	}
}
