// Stand-in for the Unity engine, not the engine: top-down bodies and box contacts, no gravity and no collision response.
namespace UnityEngine {
	public enum ForceMode2D { Impulse }

	public class Rigidbody2D : Component {
		public Vector2 velocity;
		public float drag, mass = 1;

		/// <summary>The z angle in degrees; it turns the transform.</summary>
		public float rotation {
			get => transform.worldAngle;
			set => transform.angle += value - rotation;
		}

		public void AddForce (Vector2 force, ForceMode2D mode) {
			velocity += force * (1 / mass);
		}
	}

	public class BoxCollider2D : Behaviour {
		public Vector2 size = new Vector2(1, 1);

		internal bool Touches (BoxCollider2D other) {
			Vector3 d = transform.position - other.transform.position, a = transform.localScale, b = other.transform.localScale;
			return System.Math.Abs(d.x) * 2 < size.x * a.x + other.size.x * b.x && System.Math.Abs(d.y) * 2 < size.y * a.y + other.size.y * b.y;
		}
	}

	public class Collision2D {
		public GameObject gameObject;

		public Transform transform => gameObject.transform;
	}
}
