// Stand-in for part of the Unity engine: plain physics, the character controller and navigation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		internal const float step = 0.02f;
		// Pairs touching at the last step, with whether they are a trigger pair.
		internal static Dictionary<KeyValuePair<Collider, Collider>, bool> touching = new Dictionary<KeyValuePair<Collider, Collider>, bool>();

		// Enabled colliders on active objects whose layer is in the mask.
		static List<Collider> Colliders(int layerMask)
		{
			List<Collider> all = new List<Collider>();
			foreach (GameObject go in Engine.Scene())
			{
				foreach (Component c in go.components)
				{
					if (c is Collider col && col.enabled && (layerMask & (1 << go.layer)) != 0)
					{
						all.Add(col);
					}
				}
			}
			return all;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			// Every layer is searched here, Ignore Raycast included, whereas Unity's overloads
			// without a mask leave that layer out.
			return Cast(ray.origin, ray.direction, 0f, out hitInfo, float.PositiveInfinity, -1);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			return Cast(ray.origin, ray.direction, 0f, out hitInfo, distance, -1);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
		{
			return Cast(origin, direction, 0f, out hitInfo, float.PositiveInfinity, -1);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance)
		{
			return Cast(origin, direction, 0f, out hitInfo, distance, -1);
		}

		public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float distance, int layerMask)
		{
			return Cast(ray.origin, ray.direction, radius, out hitInfo, distance, layerMask);
		}

		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			return Cast(origin, direction, radius, out hitInfo, distance, layerMask);
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
		{
			return Cast(start, end - start, 0f, out hitInfo, (end - start).magnitude, layerMask);
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			return OverlapSphere(position, radius, -1);
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			return Colliders(layerMask).FindAll(c => c.Distance(position) <= radius).ToArray();
		}

		// Sphere tracing; a collider is hit only where the sweep moves into it, not where it starts
		// inside or only grazes it. A mover's sweep sees only solid colliders that are not its own.
		internal static bool Cast(Vector3 origin, Vector3 direction, float radius, out RaycastHit hitInfo, float distance, int layerMask, Collider mover = null)
		{
			hitInfo = new RaycastHit();
			Vector3 dir = direction.normalized;
			float best = float.PositiveInfinity;
			foreach (Collider c in Colliders(layerMask))
			{
				if (c.Distance(origin) - radius <= (mover != null ? -1e-3f : 0f) || (mover != null && (c.isTrigger || c.gameObject == mover.gameObject)))
				{
					continue;
				}
				float t = 0f;
				for (int i = 0; i < 2000 && t <= distance && t < best; i++)
				{
					Vector3 p = origin + dir * t;
					float d = c.Distance(p) - radius;
					if (d < 1e-4f)
					{
						Vector3 normal = c.Normal(p);
						if (Vector3.Dot(normal, dir) > -1e-3f)
						{
							break;
						}
						best = t;
						hitInfo.collider = c;
						hitInfo.distance = t;
						hitInfo.normal = normal;
						hitInfo.point = p - normal * (d + radius);
						break;
					}
					if (d > 1e5f)
					{
						break;
					}
					t += d;
				}
			}
			return hitInfo.collider != null;
		}

		// How far a overlaps b, along the normal pointing from b to a; negative when apart.
		internal static float Overlap(Collider a, Collider b, out Vector3 normal)
		{
			if (a is BoxCollider boxA && b is BoxCollider boxB)
			{
				Vector3 gap = a.transform.position - b.transform.position;
				float[] depth = {
					(boxA.size.x + boxB.size.x) / 2f - Math.Abs(gap.x),
					(boxA.size.y + boxB.size.y) / 2f - Math.Abs(gap.y),
					(boxA.size.z + boxB.size.z) / 2f - Math.Abs(gap.z) };
				int axis = depth[0] < depth[1] ? (depth[0] < depth[2] ? 0 : 2) : (depth[1] < depth[2] ? 1 : 2);
				normal = axis == 0 ? new Vector3(Mathf.Sign(gap.x), 0f, 0f) : axis == 1 ? new Vector3(0f, Mathf.Sign(gap.y), 0f) : new Vector3(0f, 0f, Mathf.Sign(gap.z));
				return Math.Min(depth[0], Math.Min(depth[1], depth[2]));
			}
			if (a is BoxCollider)
			{
				float d = Overlap(b, a, out normal);
				normal = -normal;
				return d;
			}
			Vector3 centre = a.transform.position;
			normal = b.Normal(centre);
			return a.Radius() - b.Distance(centre);
		}

		// Moves the collider's object out of every solid collider it overlaps; returns those it touched.
		internal static List<KeyValuePair<Collider, Vector3>> PushOut(Collider self, float tolerance)
		{
			List<KeyValuePair<Collider, Vector3>> hits = new List<KeyValuePair<Collider, Vector3>>();
			foreach (Collider other in Colliders(-1))
			{
				if (other.isTrigger || self.isTrigger || other.gameObject == self.gameObject)
				{
					continue;
				}
				Vector3 normal;
				float depth = Overlap(self, other, out normal);
				if (depth > -tolerance)
				{
					if (depth > 0f)
					{
						self.transform.position += normal * depth;
					}
					hits.Add(new KeyValuePair<Collider, Vector3>(other, normal));
				}
			}
			return hits;
		}

		// One fixed step: bodies move, are pushed out, and contacts send their messages.
		internal static void Simulate()
		{
			foreach (GameObject go in Engine.Scene())
			{
				Rigidbody body = go.GetComponent<Rigidbody>();
				if (body == null || body.isKinematic)
				{
					continue;
				}
				body.velocity += body.force / body.mass * step;
				body.force = Vector3.zero;
				if (body.useGravity)
				{
					body.velocity += gravity * step;
				}
				body.velocity *= Math.Max(0f, 1f - body.drag * step);
				Collider own = go.GetComponent<Collider>();
				if (own != null && own.enabled)
				{
					// Resting contacts stop the motion into them; a body that arrives keeps its
					// velocity for the step it lands in, and is only put back out of the collider.
					foreach (KeyValuePair<Collider, Vector3> hit in PushOut(own, 0.01f))
					{
						float into = Vector3.Dot(body.velocity, hit.Value);
						if (into < 0f)
						{
							body.velocity -= hit.Value * into;
						}
					}
				}
				go.transform.position += body.velocity * step;
				if (own != null && own.enabled)
				{
					PushOut(own, 0f);
				}
			}
			List<Collider> all = Colliders(-1);
			Dictionary<KeyValuePair<Collider, Collider>, bool> now = new Dictionary<KeyValuePair<Collider, Collider>, bool>();
			for (int i = 0; i < all.Count; i++)
			{
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider a = all[i];
					Collider b = all[j];
					Vector3 normal;
					if (a.gameObject == b.gameObject || !(a.Moves() || b.Moves()) || Overlap(a, b, out normal) <= -0.01f)
					{
						continue;
					}
					KeyValuePair<Collider, Collider> pair = new KeyValuePair<Collider, Collider>(a, b);
					now[pair] = a.isTrigger || b.isTrigger;
				}
			}
			Dictionary<KeyValuePair<Collider, Collider>, bool> before = touching;
			touching = now;
			foreach (KeyValuePair<KeyValuePair<Collider, Collider>, bool> contact in now)
			{
				Collider a = contact.Key.Key;
				Collider b = contact.Key.Value;
				bool isNew = !before.ContainsKey(contact.Key);
				// This stub sends only OnTriggerEnter, OnTriggerStay and OnCollisionEnter, whereas
				// Unity also sends OnTriggerExit when a trigger contact ends, and OnCollisionStay
				// and OnCollisionExit while a collision lasts and when it ends.
				if (contact.Value)
				{
					if (isNew)
					{
						Tell(a, b, "OnTriggerEnter", b);
						Tell(b, a, "OnTriggerEnter", a);
					}
					Tell(a, b, "OnTriggerStay", b);
					Tell(b, a, "OnTriggerStay", a);
				}
				else if (isNew)
				{
					Tell(a, b, "OnCollisionEnter", new Collision { collider = b });
					Tell(b, a, "OnCollisionEnter", new Collision { collider = a });
				}
			}
		}

		static void Tell(Collider to, Collider other, string message, object value)
		{
			if (to && other && to.enabled && other.enabled)
			{
				Engine.Deliver(to.gameObject, message, value, true);
			}
		}
	}

	public abstract class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		// The Rigidbody on this object or the nearest parent.
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody body = t.GetComponent<Rigidbody>();
					if (body)
					{
						return body;
					}
				}
				return null;
			}
		}

		// A pair makes contact only when one side has a Rigidbody or is a CharacterController.
		internal bool Moves()
		{
			return this is CharacterController || attachedRigidbody != null;
		}

		// Signed distance from the surface, negative inside.
		internal abstract float Distance(Vector3 p);

		// Outward direction from the nearest surface point to p.
		internal abstract Vector3 Normal(Vector3 p);

		internal virtual float Radius()
		{
			return 0f;
		}
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;

		internal override float Distance(Vector3 p)
		{
			// The collider's center and the transform's scale are ignored here, whereas Unity
			// offsets the sphere by center and scales its radius with the transform.
			return (p - transform.position).magnitude - radius;
		}

		internal override Vector3 Normal(Vector3 p)
		{
			Vector3 n = (p - transform.position).normalized;
			return n.magnitude > 0f ? n : Vector3.up;
		}

		internal override float Radius()
		{
			return radius;
		}
	}

	// Axis aligned: rotation and scale are ignored.
	public class BoxCollider : Collider
	{
		public Vector3 size = new Vector3(1f, 1f, 1f);

		Vector3 Excess(Vector3 p)
		{
			Vector3 d = p - transform.position;
			return new Vector3(Math.Abs(d.x) - size.x / 2f, Math.Abs(d.y) - size.y / 2f, Math.Abs(d.z) - size.z / 2f);
		}

		internal override float Distance(Vector3 p)
		{
			Vector3 q = Excess(p);
			Vector3 outside = new Vector3(Math.Max(q.x, 0f), Math.Max(q.y, 0f), Math.Max(q.z, 0f));
			return outside.magnitude + Math.Min(Math.Max(q.x, Math.Max(q.y, q.z)), 0f);
		}

		internal override Vector3 Normal(Vector3 p)
		{
			Vector3 q = Excess(p);
			Vector3 d = p - transform.position;
			if (q.x > 0f || q.y > 0f || q.z > 0f)
			{
				Vector3 n = new Vector3(q.x > 0f ? q.x * Mathf.Sign(d.x) : 0f, q.y > 0f ? q.y * Mathf.Sign(d.y) : 0f, q.z > 0f ? q.z * Mathf.Sign(d.z) : 0f);
				return n / n.magnitude;
			}
			if (q.x >= q.y && q.x >= q.z)
			{
				return new Vector3(Mathf.Sign(d.x), 0f, 0f);
			}
			return q.y >= q.z ? new Vector3(0f, Mathf.Sign(d.y), 0f) : new Vector3(0f, 0f, Mathf.Sign(d.z));
		}
	}

	// A sphere of its radius around the transform.
	public class CharacterController : SphereCollider
	{
		/// <summary>
		/// This stub never reads slopeLimit, whereas Unity stops the controller from climbing
		/// slopes steeper than it.
		/// </summary>
		public float slopeLimit = 45f;
		bool grounded;

		public bool isGrounded
		{
			get { return grounded; }
		}

		// Sweeps along the motion, sliding along what it meets, then is pushed out of solid
		// colliders; it is grounded when standing on one.
		public void Move(Vector3 motion)
		{
			// Move returns nothing in this stub, whereas Unity's Move returns the CollisionFlags
			// telling which sides were hit.
			Vector3 left = motion;
			for (int i = 0; i < 3 && left.magnitude > 1e-6f; i++)
			{
				RaycastHit hit;
				if (!Physics.Cast(transform.position, left, radius, out hit, left.magnitude, -1, this))
				{
					transform.position += left;
					break;
				}
				transform.position += left.normalized * hit.distance;
				left -= left.normalized * hit.distance;
				left -= hit.normal * Vector3.Dot(left, hit.normal);
			}
			grounded = false;
			foreach (KeyValuePair<Collider, Vector3> hit in Physics.PushOut(this, 0.01f))
			{
				if (hit.Value.y > 0.7f)
				{
					grounded = true;
				}
				Engine.Deliver(gameObject, "OnControllerColliderHit", new ControllerColliderHit { collider = hit.Key, moveDirection = motion.normalized }, true);
			}
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		/// <summary>
		/// This stub stores angularVelocity but never turns the body by it, unlike Unity, which
		/// rotates a body by its angular velocity each step.
		/// </summary>
		public Vector3 angularVelocity;
		public float drag;
		public float mass = 1f;
		public bool useGravity = true;
		public bool isKinematic;
		internal Vector3 force;

		// Taken into the velocity at the next physics step.
		public void AddForce(Vector3 force)
		{
			this.force += force;
		}
	}

	public class Collision
	{
		public Collider collider;

		public Transform transform
		{
			get { return collider.transform; }
		}
	}

	public class ControllerColliderHit
	{
		public Collider collider;
		public Vector3 moveDirection;

		public GameObject gameObject
		{
			get { return collider.gameObject; }
		}
	}

	// Walks the transform in a straight line to its destination, keeping its height.
	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;
		public float angularSpeed = 120f;
		public bool updatePosition = true;
		public bool updateRotation = true;
		Vector3 destination;
		bool walking;
		Vector3 lastMove;

		public Vector3 velocity
		{
			get { return lastMove; }
		}

		public void SetDestination(Vector3 target)
		{
			destination = target;
			walking = true;
		}

		public void Stop()
		{
			walking = false;
		}

		internal override void Changed()
		{
			walking = false;
		}

		internal void Walk(float dt)
		{
			lastMove = Vector3.zero;
			if (!enabled || !walking || dt <= 0f)
			{
				return;
			}
			Vector3 to = destination - transform.position;
			to.y = 0f;
			float length = to.magnitude;
			// The agent is at full speed from its first step and stops exactly on the destination,
			// with no acceleration or stopping distance, unlike Unity's agent.
			Vector3 move = length <= speed * dt ? to : to.normalized * speed * dt;
			walking = length > speed * dt;
			lastMove = move / dt;
			if (updatePosition)
			{
				transform.position += move;
			}
			if (updateRotation && length > 1e-4f)
			{
				Vector3 facing = transform.forward;
				facing.y = 0f;
				transform.rotation = Quaternion.LookRotation(Vector3.RotateTowards(facing, to, angularSpeed * dt * Mathf.Deg2Rad, 0f));
			}
		}
	}
}
