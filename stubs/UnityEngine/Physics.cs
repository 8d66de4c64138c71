// Stand-in for the Unity engine's physics: rigidbodies moved by their velocity and slowed by drag,
// sphere colliders, trigger and collision messages, raycasts and overlap tests. There is no
// collision response.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force, VelocityChange }

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float drag;

		/// <summary>
		/// ForceMode.Force adds force times deltaTime to velocity at once, as if the mass were 1;
		/// Unity divides by the body's mass and applies the force in the next physics step.
		/// </summary>
		public void AddForce(Vector3 force, ForceMode mode)
		{
			velocity += mode == ForceMode.VelocityChange ? force : force * Time.deltaTime;
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		internal virtual float Radius { get { return 0f; } }

		/// <summary>The rigidbody on this object or its nearest parent that has one.</summary>
		internal Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
					if (t.GetComponent<Rigidbody>() != null)
						return t.GetComponent<Rigidbody>();
				return null;
			}
		}
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		internal override float Radius { get { return radius; } }
	}

	/// <summary>
	/// Every test in Physics treats this as a sphere of its radius, with no height; in Unity a
	/// capsule also spans its height along an axis.
	/// </summary>
	public class CapsuleCollider : Collider
	{
		public float radius = 0.5f;
		internal override float Radius { get { return radius; } }
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public struct RaycastHit
	{
		public Collider collider;
		public float distance;
	}

	public static class Physics
	{
		static HashSet<KeyValuePair<Collider, Collider>> contacts = new HashSet<KeyValuePair<Collider, Collider>>();
		static readonly HashSet<KeyValuePair<Collider, Collider>> ignored = new HashSet<KeyValuePair<Collider, Collider>>();

		static List<Collider> Colliders()
		{
			List<Collider> list = new List<Collider>();
			foreach (Collider c in World.All<Collider>())
				if (c.enabled)
					list.Add(c);
			return list;
		}

		public static void IgnoreCollision(Collider a, Collider b)
		{
			ignored.Add(new KeyValuePair<Collider, Collider>(a, b));
			ignored.Add(new KeyValuePair<Collider, Collider>(b, a));
		}

		/// <summary>The nearest collider that the ray enters, on the layers of the mask.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask)
		{
			hit = new RaycastHit { distance = float.PositiveInfinity };
			Vector3 d = direction.normalized;
			if (d == Vector3.zero)
				return false;
			foreach (Collider c in Colliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0)
					continue;
				Vector3 m = origin - c.transform.position;
				float b = Vector3.Dot(m, d), inside = Vector3.Dot(m, m) - c.Radius * c.Radius, disc = b * b - inside;
				if (inside <= 0 || disc < 0)
					continue;
				float t = -b - Mathf.Sqrt(disc);
				if (t >= 0 && t <= maxDistance && t < hit.distance)
					hit = new RaycastHit { collider = c, distance = t };
			}
			return hit.collider != null;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit)
		{
			return Raycast(origin, direction, out hit, Mathf.Infinity, ~(1 << 2));
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			return Colliders().FindAll(c => Vector3.Distance(position, c.transform.position) <= radius + c.Radius).ToArray();
		}

		/// <summary>Moves the rigidbodies, then sends trigger and collision messages for new, lasting and ended overlaps.</summary>
		internal static void Step()
		{
			float dt = Time.deltaTime;
			foreach (Rigidbody body in World.All<Rigidbody>())
			{
				body.transform.position += body.velocity * dt;
				body.velocity *= Mathf.Max(0f, 1f - body.drag * dt);
			}
			List<Collider> colliders = Colliders();
			List<Rigidbody> bodies = colliders.ConvertAll(c => c.attachedRigidbody);
			HashSet<KeyValuePair<Collider, Collider>> now = new HashSet<KeyValuePair<Collider, Collider>>();
			List<Action> messages = new List<Action>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					Rigidbody ra = bodies[i], rb = bodies[j];
					KeyValuePair<Collider, Collider> pair = new KeyValuePair<Collider, Collider>(a, b);
					if ((ra == null && rb == null) || ra == rb || ignored.Contains(pair)
						|| Vector3.Distance(a.transform.position, b.transform.position) > a.Radius + b.Radius)
						continue;
					now.Add(pair);
					bool touching = contacts.Contains(pair) || contacts.Contains(new KeyValuePair<Collider, Collider>(b, a));
					// Solid pairs get only OnCollisionEnter, and OnCollisionStay and
					// OnCollisionExit are never sent, where Unity sends both; trigger pairs do get
					// stay and exit.
					if (a.isTrigger || b.isTrigger)
						messages.Add(Both(a, b, touching ? "OnTriggerStay" : "OnTriggerEnter", false));
					else if (!touching)
						messages.Add(Both(a, b, "OnCollisionEnter", true));
				}
			foreach (KeyValuePair<Collider, Collider> pair in contacts)
				if ((pair.Key.isTrigger || pair.Value.isTrigger) && !now.Contains(pair) && colliders.Contains(pair.Key) && colliders.Contains(pair.Value))
					messages.Add(Both(pair.Key, pair.Value, "OnTriggerExit", false));
			contacts = now;
			foreach (Action message in messages)
				message();
		}

		static Action Both(Collider a, Collider b, string message, bool collision)
		{
			return () =>
			{
				World.Send(a.gameObject, message, collision ? new Collision { collider = b } : (object)b, false, true);
				World.Send(b.gameObject, message, collision ? new Collision { collider = a } : (object)a, false, true);
			};
		}
	}
}
