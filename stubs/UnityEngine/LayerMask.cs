// Stand-in for UnityEngine.LayerMask: layer names to numbers (built-in layers, then user layers 8..31 in order of first use).
using System.Collections.Generic;

namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly Dictionary<string, int> s_layers = new Dictionary<string, int>
		{
			{ "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }
		};
		static int s_nextUserLayer = 8;

		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName)) return -1;
			lock (s_layers)
			{
				int layer;
				if (!s_layers.TryGetValue(layerName, out layer))
				{
					if (s_nextUserLayer > 31) return -1;
					layer = s_nextUserLayer++;
					s_layers[layerName] = layer;
				}
				return layer;
			}
		}
	}
}
