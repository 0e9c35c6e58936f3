// Stand-in for the Unity engine, not the engine: the frame loop, level loading and input, driven by the host.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	/// <summary>Host side: the level builders and the call that runs one frame.</summary>
	public static class Engine {
		public static System.Action[] levels;
		public static int frame;
		public static double time;
		internal static List<GameObject> roots = new List<GameObject>();
		internal static List<Routine> routines = new List<Routine>();
		internal static List<GameObject> doomed = new List<GameObject>();
		internal static int pendingLevel = -1;
		static HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();
		static Dictionary<(System.Type, string), MethodInfo> messages = new Dictionary<(System.Type, string), MethodInfo>();

		/// <summary>Empties the scene and the clock, for a new game in the same process.</summary>
		public static void Reset () {
			roots.Clear();
			routines.Clear();
			doomed.Clear();
			touching.Clear();
			pendingLevel = -1;
			frame = 0;
			time = 0;
			Input.axes.Clear();
			Input.pressedFrame = -1;
			Input.mousePosition = new Vector3();
		}

		/// <summary>Takes an object out of the scene: it is never updated and only Instantiate copies it into the scene.</summary>
		public static void Prefab (GameObject gameObject) {
			roots.Remove(gameObject);
		}

		/// <summary>One frame: Start, physics and contacts, Update, due coroutines, then destroys and a pending level load.</summary>
		public static void Step (float deltaTime) {
			frame++;
			time += deltaTime;
			Time.deltaTime = deltaTime;
			List<GameObject> scene = Scene();
			List<MonoBehaviour> behaviours = scene.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
			foreach (MonoBehaviour b in behaviours.Where(b => !b.started && b.enabled)) {
				b.started = true;
				Send(b, "Start");
			}
			foreach (Rigidbody2D body in scene.SelectMany(g => g.components.OfType<Rigidbody2D>())) {
				body.transform.position += (Vector3)(body.velocity * deltaTime);
				body.velocity = body.velocity * (1 / (1 + body.drag * deltaTime));
			}
			Contacts(scene.SelectMany(g => g.components.OfType<BoxCollider2D>()).ToList());
			foreach (MonoBehaviour b in behaviours.Where(b => b.started && b.enabled))
				Send(b, "Update");
			foreach (Routine r in routines.ToArray())
				if (r.stopped || r.owner.gameObject.dead)
					routines.Remove(r);
				else if (r.due)
					r.Step();
			foreach (GameObject g in doomed)
				Kill(g);
			doomed.Clear();
			if (pendingLevel >= 0)
				Load();
		}

		static void Contacts (List<BoxCollider2D> colliders) {
			var now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++) {
					BoxCollider2D a = colliders[i], b = colliders[j];
					if (!a.enabled || !b.enabled || !a.Touches(b))
						continue;
					now.Add((a, b));
					if (touching.Contains((a, b)))
						continue;
					foreach (var (self, other) in new[] { (a, b), (b, a) })
						foreach (MonoBehaviour m in self.gameObject.components.OfType<MonoBehaviour>().ToList())
							Send(m, "OnCollisionEnter2D", new Collision2D { gameObject = other.gameObject });
				}
			touching = now;
		}

		static void Load () {
			int level = pendingLevel;
			pendingLevel = -1;
			foreach (GameObject g in roots.Where(g => !g.kept).ToList())
				Kill(g);
			levels[level]();
			foreach (GameObject g in roots.ToList())
				Awake(g);
		}

		static void Kill (GameObject g) {
			if (g.dead)
				return;
			g.transform.parent = null;
			roots.Remove(g);
			foreach (GameObject c in Tree(g, new List<GameObject>(), true))
				c.dead = true;
		}

		internal static void Awake (GameObject root) {
			foreach (MonoBehaviour b in Tree(root, new List<GameObject>()).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
				if (!b.awoken) {
					b.awoken = true;
					Send(b, "Awake");
				}
		}

		/// <summary>The active objects of the scene, parents before children.</summary>
		internal static List<GameObject> Scene () {
			var list = new List<GameObject>();
			foreach (GameObject g in roots.ToArray())
				Tree(g, list);
			return list;
		}

		static List<GameObject> Tree (GameObject g, List<GameObject> list, bool inactiveToo = false) {
			if (g.activeSelf || inactiveToo) {
				list.Add(g);
				foreach (Transform child in g.transform.children)
					Tree(child.gameObject, list, inactiveToo);
			}
			return list;
		}

		/// <summary>The script's method of that name, any access, or null.</summary>
		internal static MethodInfo Method (MonoBehaviour b, string name) {
			if (!messages.TryGetValue((b.GetType(), name), out MethodInfo m))
				messages[(b.GetType(), name)] = m = b.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return m;
		}

		/// <summary>Calls the message if the script has it; an exception ends only this call.</summary>
		static void Send (MonoBehaviour b, string message, params object[] args) {
			try {
				Method(b, message)?.Invoke(b, args);
			} catch (TargetInvocationException e) {
				System.Console.WriteLine(e.InnerException);
			}
		}
	}

	public static class Input {
		internal static Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static int pressedFrame = -1;

		/// <summary>Host side: the mouse in screen pixels.</summary>
		public static Vector3 mousePosition;

		public static float GetAxis (string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0;

		public static bool GetMouseButtonDown (int button) => button == 0 && pressedFrame == Engine.frame;

		/// <summary>Host side.</summary>
		public static void SetAxis (string axisName, float value) {
			axes[axisName] = value;
		}

		/// <summary>Host side: presses the button in the next frame.</summary>
		public static void Click () {
			pressedFrame = Engine.frame + 1;
		}
	}

	public static class Application {
		public static void LoadLevel (int index) {
			Engine.pendingLevel = index;
		}
	}
}
