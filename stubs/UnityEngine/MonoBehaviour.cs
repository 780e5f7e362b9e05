// Stand-in for UnityEngine.MonoBehaviour: the base of the game's scripts (coroutines, Invoke, print).
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine) { return EngineCore.StartCoroutine(this, routine, null); }

		public void Invoke(string methodName, float time) { EngineCore.invokes.Add(new EngineCore.Invocation { mb = this, method = methodName, at = Time.time + time }); }
		public void CancelInvoke(string methodName) { EngineCore.invokes.RemoveAll(i => i.mb == this && i.method == methodName); }
		public bool IsInvoking(string methodName) { return EngineCore.invokes.Exists(i => i.mb == this && i.method == methodName); }
	}
}
