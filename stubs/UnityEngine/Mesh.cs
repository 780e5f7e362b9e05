// Stand-in for UnityEngine.Mesh: a named mesh asset with no geometry.
namespace UnityEngine
{
	public class Mesh : Object
	{
	}
}
