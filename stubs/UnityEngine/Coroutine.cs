// Stand-in for UnityEngine's yield instructions: YieldInstruction, WaitForSeconds, Coroutine, AsyncOperation.
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour mb;
		internal IEnumerator routine;
		internal string method;
		internal object wait;
		internal float until;
		internal int frame = -1;
		internal bool done;
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}
}
