// Stand-in for the Unity engine API (coroutines): Coroutine handles and the yield instructions the game uses
// (null, WaitForSeconds, AsyncOperation, WWW as a CustomYieldInstruction), stepped by StandInPlayer's frame loop.
using System;
using System.Collections;

namespace UnityEngine {
	public class YieldInstruction {
	}

	public sealed class WaitForSeconds : YieldInstruction {
		internal readonly float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}

	public abstract class CustomYieldInstruction : IEnumerator {
		public abstract bool keepWaiting { get; }

		public object Current {
			get { return null; }
		}

		public bool MoveNext() {
			return keepWaiting;
		}

		public void Reset() {
		}
	}

	public sealed class Coroutine : YieldInstruction {
		internal CoroutineRunner runner;
		internal string methodName;
	}

	public class AsyncOperation : YieldInstruction {
		internal bool done;

		public bool isDone {
			get { return done; }
		}

		public float progress { get; internal set; }

		public bool allowSceneActivation { get; set; } = true;
	}

	/// <summary>One running coroutine: steps its enumerator whenever what it last yielded is over.</summary>
	internal sealed class CoroutineRunner {
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal readonly Coroutine handle;
		internal bool finished;
		private object waitingFor;
		private float resumeTime;
		private int yieldedFrame;

		public CoroutineRunner(MonoBehaviour owner, IEnumerator routine) {
			this.owner = owner;
			this.routine = routine;
			handle = new Coroutine { runner = this };
		}

		public bool Ready {
			get {
				if (finished || Time.frameCount <= yieldedFrame)
					return false;
				switch (waitingFor) {
					case WaitForSeconds _:
						return Time.time >= resumeTime;
					case CustomYieldInstruction custom:
						return !custom.keepWaiting;
					case AsyncOperation operation:
						return operation.isDone;
					case Coroutine other:
						return other.runner.finished;
					// Any other yielded value, a plain IEnumerator included, only waits one frame
					// in this stub and is never run, while Unity runs a yielded IEnumerator as a
					// nested coroutine and waits for it to end.
					default:
						return true;
				}
			}
		}

		public void Step() {
			bool more;
			try {
				more = routine.MoveNext();
			} catch (Exception e) {
				Debug.LogException(e);
				more = false;
			}
			if (!more) {
				Stop();
				return;
			}
			waitingFor = routine.Current;
			yieldedFrame = Time.frameCount;
			if (waitingFor is WaitForSeconds wait)
				resumeTime = Time.time + wait.seconds;
		}

		public void Stop() {
			finished = true;
			owner.coroutines.Remove(this);
		}
	}
}
