// Stand-in for Unity's physics (UnityEngine), plain: a collider is an axis-aligned box around its
// object; raycasts and sphere overlaps test those boxes; each step moves rigidbodies by their
// velocity, lands falling bodies on static colliders and sends the collision messages.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct LayerMask
	{
		public int value;
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider.transform; } }
		public Rigidbody rigidbody { get { return collider.GetComponent<Rigidbody>(); } }
	}

	public class Collision
	{
		public GameObject gameObject { get; internal set; }
	}

	public abstract class Collider : Component
	{
		internal abstract Vector3 HalfSize { get; }
		internal Vector3 Min { get { return transform.position - HalfSize; } }
		internal Vector3 Max { get { return transform.position + HalfSize; } }
	}

	/// <summary>Its box: radius, height, radius.</summary>
	public class CapsuleCollider : Collider
	{
		public float radius = 0.5f;
		public float height = 2f;
		internal override Vector3 HalfSize { get { return new Vector3(radius, height / 2, radius); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		internal override Vector3 HalfSize { get { return size / 2; } }
	}

	public class Rigidbody : Component
	{
		public float mass = 1f;
		public Vector3 velocity;
		public bool useGravity = true;
		public bool freezeRotation;

		/// <summary>Velocity gains force / mass over one fixed step.</summary>
		public void AddForce(Vector3 force) { velocity += force / mass * 0.02f; }
		/// <summary>
		/// The position is ignored, so no turning force is added, unlike Unity, which also applies
		/// torque about the centre of mass.
		/// </summary>
		public void AddForceAtPosition(Vector3 force, Vector3 position) { AddForce(force); }
	}

	public static class Physics
	{
		const float Touching = 1e-3f;
		static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();
		static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

		static float Axis(Vector3 v, int i) { return i == 0 ? v.x : i == 1 ? v.y : v.z; }

		/// <summary>The nearest box on the mask's layers that the ray enters within the distance;
		/// a box holding the origin is not hit.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask = ~4)
		{
			hitInfo = new RaycastHit();
			Vector3 d = direction.normalized;
			bool found = false;
			foreach (Collider c in Engine.Live<Collider>().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0))
			{
				float near = 0, far = maxDistance;
				int axis = -1;
				for (int i = 0; i < 3 && near <= far; i++)
				{
					float o = Axis(origin, i), di = Axis(d, i), lo = Axis(c.Min, i), hi = Axis(c.Max, i);
					if (System.Math.Abs(di) < 1e-8f)
					{
						if (o < lo || o > hi) near = far + 1;
						continue;
					}
					float t1 = (lo - o) / di, t2 = (hi - o) / di;
					if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
					if (t1 > near) { near = t1; axis = i; }
					if (t2 < far) far = t2;
				}
				if (axis < 0 || near > far || (found && near >= hitInfo.distance)) continue;
				found = true;
				float sign = Axis(d, axis) > 0 ? -1 : 1;
				hitInfo = new RaycastHit
				{
					point = origin + d * near, distance = near, collider = c,
					normal = new Vector3(axis == 0 ? sign : 0, axis == 1 ? sign : 0, axis == 2 ? sign : 0)
				};
			}
			return found;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			return Engine.Live<Collider>().Where(c =>
			{
				Vector3 lo = c.Min, hi = c.Max;
				Vector3 p = new Vector3(System.Math.Clamp(position.x, lo.x, hi.x), System.Math.Clamp(position.y, lo.y, hi.y), System.Math.Clamp(position.z, lo.z, hi.z));
				return Vector3.Distance(p, position) <= radius;
			}).ToArray();
		}

		public static void IgnoreCollision(Collider a, Collider b)
		{
			ignored.Add((a, b));
			ignored.Add((b, a));
		}

		static bool Touch(Collider a, Collider b)
		{
			for (int i = 0; i < 3; i++)
				if (Axis(a.Min, i) > Axis(b.Max, i) + Touching || Axis(b.Min, i) > Axis(a.Max, i) + Touching) return false;
			return true;
		}

		internal static void Step(float dt)
		{
			List<Collider> all = Engine.Live<Collider>();
			foreach (Rigidbody rb in Engine.Live<Rigidbody>())
			{
				if (rb.useGravity) rb.velocity += new Vector3(0, -9.81f * dt, 0);
				Collider own = rb.GetComponent<Collider>();
				float bottom = own == null ? 0 : own.Min.y;
				rb.transform.position += rb.velocity * dt;
				if (own == null || rb.velocity.y > 0) continue;
				foreach (Collider c in all)
				{
					if (c.GetComponent<Rigidbody>() != null || ignored.Contains((own, c))) continue;
					float top = c.Max.y;
					if (top <= bottom + Touching && top >= own.Min.y && Touch(own, c))
					{
						rb.transform.position += new Vector3(0, top - own.Min.y, 0);
						rb.velocity = Vector3.zero;
					}
				}
			}
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider a = all[i], b = all[j];
					if (a.gameObject == b.gameObject || ignored.Contains((a, b)) || !Touch(a, b)) continue;
					if (a.GetComponent<Rigidbody>() == null && b.GetComponent<Rigidbody>() == null) continue;
					now.Add((a, b));
					string message = contacts.Contains((a, b)) ? "OnCollisionStay" : "OnCollisionEnter";
					Engine.Send(a.gameObject, message, new Collision { gameObject = b.gameObject });
					Engine.Send(b.gameObject, message, new Collision { gameObject = a.gameObject });
				}
			// A pair that stops touching is dropped with no message, whereas Unity would send
			// OnCollisionExit.
			contacts = now;
		}
	}
}
