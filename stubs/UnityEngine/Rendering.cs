// Stand-in for the Unity engine, not the engine: renderers draw nothing, the host prints what they hold.
namespace UnityEngine {
	public class SpriteRenderer : Behaviour {
		public Color color = new Color(1, 1, 1);
	}

	public class ParticleSystem : Component {
	}

	/// <summary>An orthographic camera over a screen of width x height pixels, origin bottom left.</summary>
	public class Camera : Behaviour {
		const float width = 800, height = 600;
		public float orthographicSize = 5;

		public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

		float pixelsPerUnit => height / 2 / orthographicSize;

		public Vector3 WorldToScreenPoint (Vector3 position) {
			Vector3 d = position - transform.position;
			return new Vector3(d.x * pixelsPerUnit + width / 2, d.y * pixelsPerUnit + height / 2, d.z);
		}

		public Vector3 ScreenToWorldPoint (Vector3 position) =>
			transform.position + new Vector3((position.x - width / 2) / pixelsPerUnit, (position.y - height / 2) / pixelsPerUnit, position.z);
	}
}

namespace UnityEngine.UI {
	public class Text : MonoBehaviour {
		public string text = "";
	}
}
