// Stand-in for Unity: a little physics. Colliders are axis-aligned boxes; a rigidbody that is not
// kinematic falls under gravity and comes to rest on the colliders under it, not its own.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public struct RaycastHit {
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider;
	}

	public class Collider : Component {
		public Vector3 size = Vector3.one;

		internal Vector3 Min { get { return transform.position - size * 0.5f; } }
		internal Vector3 Max { get { return transform.position + size * 0.5f; } }
	}

	public enum ForceMode { Impulse }

	[System.Flags]
	public enum RigidbodyConstraints {
		FreezePositionY = 4,
		FreezeRotation = 112,
		FreezeAll = 126
	}

	public class Rigidbody : Component {
		public float mass = 1;
		public bool isKinematic;
		public RigidbodyConstraints constraints;
		internal Vector3 velocity;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		/// <summary>
		/// The position is set at once here, whereas Unity moves a rigidbody given MovePosition
		/// during the next physics step.
		/// </summary>
		public void MovePosition(Vector3 position) { transform.position = position; }

		public void AddForce(Vector3 force, ForceMode mode) {
			if (!isKinematic) velocity += force / mass;
		}
	}

	public static class Physics {
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);

		static IEnumerable<Collider> Colliders() { return Object.FindObjectsOfType<Collider>(); }

		/// <summary>
		/// Unlike Unity, whose Raycast and RaycastAll without a layer mask skip the Ignore Raycast
		/// layer, this stub tests every collider whatever its layer.
		/// </summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) {
			return RaycastAll(origin, direction, maxDistance).Length > 0;
		}

		// a ray that starts inside a collider does not hit it
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance) {
			direction.Normalize();
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in Colliders()) {
				Vector3 min = c.Min, max = c.Max;
				float enter = float.MinValue, exit = float.MaxValue;
				int axis = 0;
				bool inside = true, miss = false;
				for (int i = 0; i < 3; i++) {
					float o = Get(origin, i), d = Get(direction, i), lo = Get(min, i), hi = Get(max, i);
					inside &= o > lo && o < hi;
					if (d == 0) {
						miss |= o < lo || o > hi;
						continue;
					}
					float t1 = (lo - o) / d, t2 = (hi - o) / d;
					if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
					if (t1 > enter) { enter = t1; axis = i; }
					if (t2 < exit) exit = t2;
				}
				if (inside || miss || enter > exit || exit <= 0 || enter > maxDistance) continue;
				float dist = Mathf.Clamp(enter, 0, maxDistance);
				Vector3 normal = Vector3.zero;
				normal = Set(normal, axis, Get(direction, axis) > 0 ? -1 : 1);
				hits.Add(new RaycastHit { point = origin + direction * dist, normal = normal, distance = dist, collider = c });
			}
			return hits.ToArray();
		}

		// the colliders on those layers that the sphere touches
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) {
			return Colliders().Where(c => (layerMask & 1 << c.gameObject.layer) != 0 && Closest(c, position) <= radius).ToArray();
		}

		static float Closest(Collider c, Vector3 p) {
			Vector3 min = c.Min, max = c.Max, q = p;
			for (int i = 0; i < 3; i++) q = Set(q, i, Mathf.Clamp(Get(p, i), Get(min, i), Get(max, i)));
			return Vector3.Distance(p, q);
		}

		static float Get(Vector3 v, int i) { return i == 0 ? v.x : i == 1 ? v.y : v.z; }
		static Vector3 Set(Vector3 v, int i, float f) { if (i == 0) v.x = f; else if (i == 1) v.y = f; else v.z = f; return v; }

		internal static void Step(float dt) {
			foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>()) {
				if (body.isKinematic) continue;
				// Freezing Y only withholds gravity here, so a vertical velocity from AddForce
				// still moves the body; Unity keeps a Y-frozen body at its height.
				if ((body.constraints & RigidbodyConstraints.FreezePositionY) == 0) body.velocity += gravity * dt;
				Vector3 from = body.position, to = from + body.velocity * dt;
				if (body.velocity.y <= 0) {
					foreach (Collider c in Colliders()) {
						if (c.transform.root == body.transform.root) continue;
						Vector3 min = c.Min, max = c.Max;
						if (to.x < min.x || to.x > max.x || to.z < min.z || to.z > max.z || max.y > from.y + 0.001f || max.y < to.y) continue;
						to.y = max.y;
						body.velocity = Vector3.zero;
					}
				}
				body.position = to;
			}
		}
	}
}
