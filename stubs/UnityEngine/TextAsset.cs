// Stand-in for UnityEngine.TextAsset: a named asset holding raw bytes (the host makes it).
namespace UnityEngine
{
	public class TextAsset : Object
	{
		public TextAsset(string name, byte[] bytes)
		{
			this.name = name;
			this.bytes = bytes;
		}

		public byte[] bytes { get; private set; }
	}
}
