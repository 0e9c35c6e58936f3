// Stand-in for the Unity engine, not the engine: script behaviours and their coroutines.
using System.Collections;

namespace UnityEngine {
	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;

		public static void print (object message) {
			System.Console.WriteLine(message);
		}

		/// <summary>Runs the IEnumerator method of that name at once up to its first yield.</summary>
		public void StartCoroutine (string methodName) {
			var routine = new Routine { owner = this, name = methodName, steps = (IEnumerator)Engine.Method(this, methodName).Invoke(this, null) };
			Engine.routines.Add(routine);
			routine.Step();
		}

		/// <summary>Stops every coroutine of that name here, a running one at its next yield.</summary>
		public void StopCoroutine (string methodName) {
			foreach (Routine r in Engine.routines)
				if (r.owner == this && r.name == methodName)
					r.stopped = true;
		}
	}

	public class WaitForSeconds {
		internal float seconds;

		public WaitForSeconds (float seconds) {
			this.seconds = seconds;
		}
	}

	class Routine {
		internal MonoBehaviour owner;
		internal string name;
		internal IEnumerator steps;
		internal bool stopped;
		internal int frame;
		internal double time;

		internal bool due => Engine.frame >= frame && Engine.time >= time - 1e-6;

		/// <summary>Runs to the next yield; an exception ends only this coroutine.</summary>
		internal void Step () {
			bool more;
			try {
				more = steps.MoveNext();
			} catch (System.Exception e) {
				System.Console.WriteLine(e);
				more = false;
			}
			if (!more || stopped) {
				Engine.routines.Remove(this);
				return;
			}
			frame = Engine.frame + 1;
			time = steps.Current is WaitForSeconds w ? Engine.time + w.seconds : 0;
		}
	}
}
