// Stand-in for Unity's coroutines and yield instructions, stepped by the UnityHost player loop.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float mSeconds;
		public WaitForSeconds(float seconds) { mSeconds = seconds; }
	}
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}
	public class WaitUntil : CustomYieldInstruction
	{
		readonly System.Func<bool> mPred;
		public WaitUntil(System.Func<bool> pred) { mPred = pred; }
		public override bool keepWaiting { get { return !mPred(); } }
	}
	public class WaitWhile : CustomYieldInstruction
	{
		readonly System.Func<bool> mPred;
		public WaitWhile(System.Func<bool> pred) { mPred = pred; }
		public override bool keepWaiting { get { return mPred(); } }
	}
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		/// <summary>
		/// progress here is only 0 until isDone is set and 1 after, unlike Unity, which reports
		/// partial progress while an operation runs.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
		public bool allowSceneActivation { get; set; } = true;
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal enum WAIT { NEXT_FRAME, SECONDS, END_OF_FRAME, FIXED, COROUTINE, ASYNC }
		internal readonly MonoBehaviour mOwner;
		internal readonly IEnumerator mRoot;
		internal string mMethodName;
		readonly Stack<IEnumerator> mStack = new Stack<IEnumerator>();
		internal WAIT mWait;
		internal float mUntil;
		internal Coroutine mWaitCo;
		internal AsyncOperation mWaitOp;
		internal bool mDone;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			mOwner = owner;
			mRoot = routine;
			mStack.Push(routine);
		}

		internal void Stop()
		{
			mDone = true;
			mOwner.mCoroutines.Remove(this);
		}

		internal bool IsReady(WAIT phase)
		{
			if (mDone)
				return false;
			switch (mWait)
			{
				case WAIT.NEXT_FRAME: return phase == WAIT.NEXT_FRAME;
				case WAIT.SECONDS: return phase == WAIT.NEXT_FRAME && Time.time >= mUntil;
				case WAIT.COROUTINE: return phase == WAIT.NEXT_FRAME && mWaitCo.mDone;
				case WAIT.ASYNC: return phase == WAIT.NEXT_FRAME && mWaitOp.isDone;
				default: return phase == mWait;
			}
		}

		// Runs the routine until its next yield; an exception is logged and ends the routine, as in Unity.
		internal void Step()
		{
			while (!mDone)
			{
				IEnumerator top = mStack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (System.Exception e)
				{
					Stop();
					Debug.LogException(e);
					return;
				}
				if (!more)
				{
					mStack.Pop();
					if (mStack.Count == 0)
					{
						Stop();
						return;
					}
					continue;
				}
				object y = top.Current;
				switch (y)
				{
					case null: mWait = WAIT.NEXT_FRAME; return;
					case WaitForSeconds w: mWait = WAIT.SECONDS; mUntil = Time.time + w.mSeconds; return;
					case WaitForEndOfFrame _: mWait = WAIT.END_OF_FRAME; return;
					case WaitForFixedUpdate _: mWait = WAIT.FIXED; return;
					case Coroutine c: mWait = WAIT.COROUTINE; mWaitCo = c; return;
					case AsyncOperation op: mWait = WAIT.ASYNC; mWaitOp = op; return;
					case IEnumerator nested: mStack.Push(nested); continue;
					default: mWait = WAIT.NEXT_FRAME; return;
				}
			}
		}
	}
}
