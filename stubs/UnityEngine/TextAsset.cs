// Stand-in for UnityEngine.TextAsset: an asset's raw bytes (no scene here holds one).
namespace UnityEngine
{
	public class TextAsset : Object
	{
		public byte[] bytes { get; }
	}
}
