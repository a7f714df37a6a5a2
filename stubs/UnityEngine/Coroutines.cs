// Stand-in for the Unity engine (UnityEngine): headless; not the engine itself. Coroutine and the yield instructions.
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	/// <summary>A running coroutine; yielding it waits until it has finished.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal string m_MethodName;
		internal bool m_Done;
		// What the routine last yielded, the frame it did so, and (for WaitForSeconds) the time to go on at.
		internal object m_Wait;
		internal int m_YieldFrame;
		internal float m_ResumeTime;
		// The coroutine that yielded this one and goes on as soon as this one ends.
		internal Coroutine m_Waiter;

		internal Coroutine() { }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;

		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	/// <summary>Yielding one waits, frame by frame, until keepWaiting is false.</summary>
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current { get { return null; } }

		public bool MoveNext() { return keepWaiting; }

		public void Reset() { }
	}

	/// <summary>A scene load: done at the end of the frame it was asked in.</summary>
	public class AsyncOperation : YieldInstruction
	{
		internal bool m_IsDone;

		public bool isDone { get { return m_IsDone; } }

		public float progress { get { return m_IsDone ? 1f : 0f; } }
	}
}
