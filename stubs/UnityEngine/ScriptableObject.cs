// Stand-in for UnityEngine.ScriptableObject: a data asset class (Awake and OnEnable run when it is created).
using System;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			so.name = "";
			EngineCore.CallWith(so, "Awake", null);
			EngineCore.CallWith(so, "OnEnable", null);
			return so;
		}
		public static ScriptableObject CreateInstance(string className) { return CreateInstance(EngineCore.FindType(className, typeof(ScriptableObject))); }
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
	}
}
