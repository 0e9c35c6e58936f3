// Stand-in for the Unity engine, not the engine: objects, components and the transform hierarchy.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public virtual string name { get; set; }

		internal virtual bool destroyed => false;

		static bool IsNull (Object o) => ReferenceEquals(o, null) || o.destroyed;

		public static bool operator == (Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
		public static bool operator != (Object a, Object b) => !(a == b);
		public static implicit operator bool (Object o) => !IsNull(o);

		/// <summary>Copies a GameObject with its children; references into the original's hierarchy point at the copy.</summary>
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			// The rotation argument is never read, and a component original fails this cast. Unity
			// applies the rotation and also clones from components.
			GameObject copy = Copy((GameObject)original, null, map);
			copy.name += "(Clone)";
			copy.transform.position = position;
			foreach (Component c in map.Values.OfType<Component>())
				for (var t = c.GetType(); t != null; t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
						object v = f.GetValue(c);
						if (v is Object o && map.TryGetValue(o, out object m))
							f.SetValue(c, m);
						else if (v is Object[] a) {
							var n = (Object[])a.Clone();
							for (int i = 0; i < n.Length; i++)
								if (n[i] is { } e && map.TryGetValue(e, out object me))
									n[i] = (Object)me;
							f.SetValue(c, n);
						}
					}
			Engine.Awake(copy);
			return copy;
		}

		static GameObject Copy (GameObject source, Transform parent, Dictionary<object, object> map) {
			var g = new GameObject(source.name) { tag = source.tag, activeSelf = source.activeSelf };
			g.transform.parent = parent;
			g.transform.localPosition = source.transform.localPosition;
			g.transform.angle = source.transform.angle;
			g.transform.localScale = source.transform.localScale;
			map[source] = g;
			map[source.transform] = g.transform;
			foreach (Component c in source.components.Where(c => c is not Transform)) {
				var k = (Component)c.MemberwiseClone();
				if (k is MonoBehaviour b)
					b.awoken = b.started = false;
				g.components.Add(k);
				map[c] = k;
			}
			foreach (Transform child in source.transform.children)
				Copy(child.gameObject, g.transform, map);
			return g;
		}

		/// <summary>Destroys a GameObject and its children at the end of the frame.</summary>
		public static void Destroy (Object obj) {
			// A component fails this cast, where Unity would destroy just that component.
			Engine.doomed.Add((GameObject)obj);
		}

		public static void DontDestroyOnLoad (Object target) {
			Transform t = ((target as Component)?.gameObject ?? (GameObject)target).transform;
			// A child object marks its root as kept, unlike Unity, which leaves non-root objects
			// to be destroyed and logs a warning.
			while (t.parent != null)
				t = t.parent;
			t.gameObject.kept = true;
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public Transform transform;
		public bool activeSelf = true;
		internal bool dead, kept;
		internal List<Component> components = new List<Component>();

		internal override bool destroyed => dead;

		/// <summary>Host side: a new object is a root of the scene until it is given a parent.</summary>
		public GameObject (string name) {
			this.name = name;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			Engine.roots.Add(this);
		}

		public T AddComponent<T> () where T : Component, new() {
			// No Awake runs here, unlike Unity, which calls it at once on a script added to an
			// active object.
			var c = new T { gameObject = this };
			components.Add(c);
			return c;
		}

		public T GetComponent<T> () where T : Component => components.OfType<T>().FirstOrDefault();

		public void SetActive (bool value) {
			activeSelf = value;
		}

		public static GameObject FindGameObjectWithTag (string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();

		/// <summary>
		/// An undefined tag gives an empty array here, unlike Unity, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag (string tag) => Engine.Scene().Where(g => g.tag == tag).ToArray();
	}

	public class Component : Object {
		public GameObject gameObject;

		internal override bool destroyed => gameObject.dead;

		public override string name { get => gameObject.name; set => gameObject.name = value; }

		public Transform transform => gameObject.transform;

		public T GetComponent<T> () where T : Component => gameObject.GetComponent<T>();
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	/// <summary>Position and z angle are kept local to the parent; the world values follow the parent.</summary>
	public class Transform : Component {
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		internal float angle;
		internal List<Transform> children = new List<Transform>();
		Transform parentTransform;

		internal float worldAngle => parentTransform == null ? angle : parentTransform.worldAngle + angle;

		/// <summary>Host side: keeps the local position.</summary>
		public Transform parent {
			get => parentTransform;
			set {
				if (parentTransform == null) Engine.roots.Remove(gameObject); else parentTransform.children.Remove(this);
				parentTransform = value;
				if (value == null) Engine.roots.Add(gameObject); else value.children.Add(this);
			}
		}

		public Vector3 position {
			get => parentTransform == null ? localPosition : parentTransform.position + Turn(localPosition, parentTransform.worldAngle);
			set => localPosition = parentTransform == null ? value : Turn(value - parentTransform.position, -parentTransform.worldAngle);
		}

		public Vector3 right => Turn(new Vector3(1, 0, 0), worldAngle);

		static Vector3 Turn (Vector3 v, float degrees) {
			float r = degrees / Mathf.Rad2Deg, c = System.MathF.Cos(r), s = System.MathF.Sin(r);
			return new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
		}
	}
}
