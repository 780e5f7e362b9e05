// Stand-in for UnityEngine.Light: a light's settings; nothing is lit.
namespace UnityEngine
{
	public class Light : Behaviour
	{
		public float range { get; set; }
	}
}
