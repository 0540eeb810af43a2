// Stand-in for the Unity engine (UnityEngine): plain physics, written from the game's calls. Box, sphere and capsule
// colliders (and CharacterController) in world space from their transforms; rays and overlap spheres against them;
// trigger enter/exit and collision enter between them; rigidbodies integrate velocity and gravity in FixedUpdate.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Ray
	{
		public Vector3 origin;
		Vector3 dir;

		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; dir = direction.normalized; }

		public Vector3 direction { get { return dir; } set { dir = value.normalized; } }
		public Vector3 GetPoint(float d) { return origin + dir * d; }
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public Vector3 normal;
		public float distance;

		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public Rigidbody rigidbody { get { return collider == null ? null : collider.GetComponent<Rigidbody>(); } }
	}

	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask m) { return m.value; }
		public static implicit operator LayerMask(int v) { LayerMask m; m.value = v; return m; }
	}

	public class Collision
	{
		public Collider collider;
		public Vector3 relativeVelocity;
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
		public Rigidbody rigidbody { get { return collider.GetComponent<Rigidbody>(); } }
	}

	public class ControllerColliderHit
	{
		public Collider collider;
		public CharacterController controller;
		public Vector3 point;
		public Vector3 normal;
		public Vector3 moveDirection;
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
	}

	public abstract class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		/// <summary>
		/// Only a Rigidbody on the collider's own object counts in this stub, while Unity also
		/// finds one on a parent object.
		/// </summary>
		public Rigidbody attachedRigidbody { get { return GetComponent<Rigidbody>(); } }

		internal bool Live { get { return enabled && !destroyed && gameObject.activeInHierarchy; } }

		// A collider is a segment with a radius (sphere, capsule) or an oriented box.
		internal virtual bool IsBox { get { return false; } }
		internal virtual void Segment(out Vector3 a, out Vector3 b, out float r) { a = b = transform.position; r = 0; }
		internal virtual void Box(out Vector3 center, out Quaternion rot, out Vector3 half) { center = transform.position; rot = transform.rotation; half = Vector3.zero; }

		internal Vector3 ClosestPoint(Vector3 p)
		{
			if (IsBox)
			{
				Vector3 c, h;
				Quaternion q;
				Box(out c, out q, out h);
				Vector3 l = Quaternion.Inverse(q) * (p - c);
				l = new Vector3(Mathf.Clamp(l.x, -h.x, h.x), Mathf.Clamp(l.y, -h.y, h.y), Mathf.Clamp(l.z, -h.z, h.z));
				return c + q * l;
			}
			Vector3 a, b;
			float r;
			Segment(out a, out b, out r);
			Vector3 s = Geometry.ClosestOnSegment(a, b, p);
			Vector3 d = p - s;
			return d.magnitude <= r ? p : s + d.normalized * r;
		}

		internal Bounds WorldBounds()
		{
			if (IsBox)
			{
				Vector3 c, h;
				Quaternion q;
				Box(out c, out q, out h);
				Vector3 e = Vector3.zero;
				foreach (Vector3 axis in new[] { q * new Vector3(h.x, 0, 0), q * new Vector3(0, h.y, 0), q * new Vector3(0, 0, h.z) })
				{
					e += new Vector3(Mathf.Abs(axis.x), Mathf.Abs(axis.y), Mathf.Abs(axis.z));
				}
				return new Bounds(c - e, c + e);
			}
			Vector3 a, b;
			float r;
			Segment(out a, out b, out r);
			Vector3 rr = new Vector3(r, r, r);
			return new Bounds(Vector3.Min(a, b) - rr, Vector3.Max(a, b) + rr);
		}

		internal bool Raycast(Ray ray, float maxDistance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			float t;
			Vector3 n;
			if (IsBox)
			{
				Vector3 c, h;
				Quaternion q;
				Box(out c, out q, out h);
				Quaternion iq = Quaternion.Inverse(q);
				if (!Geometry.RayBox(iq * (ray.origin - c), iq * ray.direction, h, out t, out n)) return false;
				n = q * n;
			}
			else
			{
				Vector3 a, b;
				float r;
				Segment(out a, out b, out r);
				if (!Geometry.RayCapsule(ray.origin, ray.direction, a, b, r, out t, out n)) return false;
			}
			if (t > maxDistance) return false;
			hit.collider = this;
			hit.distance = t;
			hit.point = ray.GetPoint(t);
			hit.normal = n;
			return true;
		}

		// how far, and along which direction, this collider must move to leave other (false when apart)
		internal bool Penetration(Collider other, out Vector3 push)
		{
			push = Vector3.zero;
			if (!IsBox)
			{
				Vector3 a, b;
				float r;
				Segment(out a, out b, out r);
				Vector3 best = a, onOther = other.ClosestPoint(a);
				float bestD = (best - onOther).magnitude;
				for (int i = 1; i <= 8; i++)
				{
					Vector3 p = Vector3.Lerp(a, b, i / 8f), o = other.ClosestPoint(p);
					float d = (p - o).magnitude;
					if (d < bestD) { best = p; onOther = o; bestD = d; }
				}
				if (bestD >= r) return false;
				Vector3 dir = bestD > 1e-5f ? (best - onOther) / bestD : Vector3.up;
				push = dir * (r - bestD);
				return true;
			}
			// For a box, both colliders are reduced to world-aligned bounds and the push is the
			// smallest of the six face overlaps, so rotated boxes and round shapes meet sooner and
			// part along coarser directions than with Unity's exact contact tests.
			Bounds mine = WorldBounds(), theirs = other.WorldBounds();
			if (!mine.Intersects(theirs)) return false;
			float[] over = {
				theirs.max.x - mine.min.x, mine.max.x - theirs.min.x,
				theirs.max.y - mine.min.y, mine.max.y - theirs.min.y,
				theirs.max.z - mine.min.z, mine.max.z - theirs.min.z };
			Vector3[] dirs = { Vector3.right, Vector3.left, Vector3.up, Vector3.down, Vector3.forward, Vector3.back };
			int k = 0;
			for (int i = 1; i < 6; i++) if (over[i] < over[k]) k = i;
			push = dirs[k] * over[k];
			return true;
		}

		internal bool Overlaps(Collider other)
		{
			Vector3 push;
			if (!IsBox) return Penetration(other, out push);
			if (!other.IsBox) return other.Penetration(this, out push);
			return WorldBounds().Intersects(other.WorldBounds());
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal override bool IsBox { get { return true; } }

		internal override void Box(out Vector3 c, out Quaternion rot, out Vector3 half)
		{
			c = transform.TransformPoint(center);
			rot = transform.rotation;
			Vector3 s = transform.lossyScale;
			half = new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z)) * 0.5f;
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;

		internal override void Segment(out Vector3 a, out Vector3 b, out float r)
		{
			a = b = transform.TransformPoint(center);
			Vector3 s = transform.lossyScale;
			r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
		}
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		public float height = 2;
		public int direction = 1;

		internal override void Segment(out Vector3 a, out Vector3 b, out float r)
		{
			Geometry.Capsule(transform, center, radius, height, direction, out a, out b, out r);
		}
	}

	public class CharacterController : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		public float height = 2;
		bool grounded;

		public bool isGrounded { get { return grounded; } }

		internal override void Segment(out Vector3 a, out Vector3 b, out float r)
		{
			Geometry.Capsule(transform, center, radius, height, 1, out a, out b, out r);
		}

		// Moves by motion, then out of the solid colliders it runs into, telling OnControllerColliderHit of each.
		public void Move(Vector3 motion)
		{
			transform.position += motion;
			grounded = false;
			foreach (Collider other in Physics.Solids())
			{
				if (other.transform.IsChildOf(transform) || Physics.Ignored(this, other)) continue;
				Vector3 push;
				if (!Penetration(other, out push)) continue;
				transform.position += push;
				if (push.y > 0 && push.y >= Mathf.Abs(push.x) && push.y >= Mathf.Abs(push.z)) grounded = true;
				ControllerColliderHit hit = new ControllerColliderHit();
				hit.collider = other;
				hit.controller = this;
				hit.point = other.ClosestPoint(transform.position);
				hit.normal = push.normalized;
				hit.moveDirection = motion.normalized;
				SendMessage("OnControllerColliderHit", hit, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public class Rigidbody : Component
	{
		public Vector3 velocity = Vector3.zero;
		public Vector3 angularVelocity = Vector3.zero;
		public bool useGravity = true;
		public bool isKinematic;
		public float mass = 1;
		Vector3 force = Vector3.zero;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }

		public void AddForce(Vector3 f) { AddForce(f, ForceMode.Force); }

		public void AddForce(Vector3 f, ForceMode mode)
		{
			if (isKinematic) return;
			switch (mode)
			{
			case ForceMode.Force: force += f / mass; break;
			case ForceMode.Acceleration: force += f; break;
			case ForceMode.Impulse: velocity += f / mass; break;
			case ForceMode.VelocityChange: velocity += f; break;
			}
		}

		// an impulse away from the explosion, weaker with distance, none beyond radius
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
		{
			Vector3 d = position - explosionPosition;
			float dist = d.magnitude;
			if (explosionRadius > 0 && dist > explosionRadius) return;
			float falloff = explosionRadius > 0 ? 1 - dist / explosionRadius : 1;
			AddForce((dist > 1e-5f ? d / dist : Vector3.up) * explosionForce * falloff * Time.fixedDeltaTime, ForceMode.Impulse);
		}

		/// <summary>
		/// No drag or angular drag is applied in this stub, so the angular velocity never shrinks,
		/// whereas Unity's Rigidbody has an angular drag of 0.05 by default.
		/// </summary>
		internal void Integrate(float dt)
		{
			if (isKinematic) { force = Vector3.zero; return; }
			if (useGravity) velocity += Physics.gravity * dt;
			velocity += force * dt;
			force = Vector3.zero;
			transform.position += velocity * dt;
			if (angularVelocity.sqrMagnitude > 1e-10f)
			{
				transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
			}
		}
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		static readonly HashSet<long> ignored = new HashSet<long>();
		static HashSet<long> touching = new HashSet<long>();
		static HashSet<long> triggering = new HashSet<long>();
		static readonly Dictionary<Collider, int> ids = new Dictionary<Collider, int>();
		internal static readonly List<Collider> colliders = new List<Collider>();
		static readonly HashSet<int> ignoredLayers = new HashSet<int>();

		internal static void Reset()
		{
			colliders.Clear();
			ignoredLayers.Clear();
			gravity = new Vector3(0, -9.81f, 0);
			ignored.Clear();
			touching.Clear();
			triggering.Clear();
			ids.Clear();
		}

		static int Id(Collider c)
		{
			int id;
			if (!ids.TryGetValue(c, out id)) ids[c] = id = ids.Count + 1;
			return id;
		}

		static long Pair(Collider a, Collider b)
		{
			long x = Id(a), y = Id(b);
			return x < y ? (x << 32) | y : (y << 32) | x;
		}

		public static void IgnoreCollision(Collider a, Collider b) { IgnoreCollision(a, b, true); }

		public static void IgnoreCollision(Collider a, Collider b, bool ignore)
		{
			if (ignore) ignored.Add(Pair(a, b));
			else ignored.Remove(Pair(a, b));
		}

		// the project's layer collision matrix
		public static void IgnoreLayerCollision(int layer1, int layer2)
		{
			ignoredLayers.Add(Mathf.Min(layer1, layer2) * 32 + Mathf.Max(layer1, layer2));
		}

		internal static bool Ignored(Collider a, Collider b)
		{
			int la = a.gameObject.layer, lb = b.gameObject.layer;
			return ignored.Contains(Pair(a, b)) || ignoredLayers.Contains(Mathf.Min(la, lb) * 32 + Mathf.Max(la, lb));
		}

		internal static List<Collider> All()
		{
			colliders.RemoveAll(c => c.destroyed);
			return colliders.FindAll(c => c.Live);
		}

		// what a controller runs into: the solid colliders but the controllers
		internal static List<Collider> Solids()
		{
			return All().FindAll(c => !c.isTrigger && !(c is CharacterController));
		}

		public static RaycastHit[] RaycastAll(Ray ray, float distance)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in All())
			{
				RaycastHit h;
				if (c.gameObject.layer != 2 && c.Raycast(ray, distance, out h)) hits.Add(h);
			}
			return hits.ToArray();
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance)
		{
			return RaycastAll(new Ray(origin, direction), distance);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance)
		{
			hit = new RaycastHit();
			bool found = false;
			foreach (RaycastHit h in RaycastAll(origin, direction, distance))
			{
				if (!found || h.distance < hit.distance) { hit = h; found = true; }
			}
			return found;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			List<Collider> list = new List<Collider>();
			foreach (Collider c in All())
			{
				if ((c.ClosestPoint(position) - position).magnitude <= radius) list.Add(c);
			}
			return list.ToArray();
		}

		static bool Moves(Collider c) { return c is CharacterController || c.GetComponent<Rigidbody>() != null; }

		static bool Dynamic(Collider c)
		{
			Rigidbody rb = c.GetComponent<Rigidbody>();
			return rb != null && !rb.isKinematic;
		}

		// One fixed step: rigidbodies move and leave the solids they hit; then trigger and collision messages.
		internal static void Step(float dt)
		{
			foreach (Rigidbody rb in EngineLoop.FindAll<Rigidbody>()) rb.Integrate(dt);
			List<Collider> all = All();
			Bounds[] bounds = all.ConvertAll(c => c.WorldBounds()).ToArray();
			bool[] moves = all.ConvertAll(Moves).ToArray();
			HashSet<long> nowTouching = new HashSet<long>(), nowTriggering = new HashSet<long>();
			for (int i = 0; i < all.Count; i++)
			{
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider a = all[i], b = all[j];
					if (!moves[i] && !moves[j] || !bounds[i].Intersects(bounds[j]) || a.transform.IsChildOf(b.transform) || b.transform.IsChildOf(a.transform)) continue;
					if (!a.Live || !b.Live || Ignored(a, b) || !a.Overlaps(b)) continue;
					long key = Pair(a, b);
					if (a.isTrigger || b.isTrigger)
					{
						nowTriggering.Add(key);
						if (!triggering.Contains(key))
						{
							a.SendMessage("OnTriggerEnter", b, SendMessageOptions.DontRequireReceiver);
							b.SendMessage("OnTriggerEnter", a, SendMessageOptions.DontRequireReceiver);
						}
						continue;
					}
					if (!Dynamic(a) && !Dynamic(b)) continue;
					nowTouching.Add(key);
					Rigidbody ra = a.GetComponent<Rigidbody>(), rbb = b.GetComponent<Rigidbody>();
					// a moving body leaves what does not move
					Collider body = Dynamic(a) ? a : b, solid = body == a ? b : a;
					Vector3 push;
					// Only a dynamic body meeting a non-dynamic collider is pushed out, so two
					// non-kinematic rigidbodies stay overlapped without either moving, unlike
					// Unity, which separates both.
					if (!Dynamic(solid) && body.Penetration(solid, out push))
					{
						Rigidbody r = body.GetComponent<Rigidbody>();
						r.transform.position += push;
						Vector3 n = push.normalized;
						float into = Vector3.Dot(r.velocity, n);
						if (into < 0 && touching.Contains(key)) r.velocity -= n * into;
					}
					if (!touching.Contains(key))
					{
						Vector3 va = ra == null ? Vector3.zero : ra.velocity, vb = rbb == null ? Vector3.zero : rbb.velocity;
						Collision ca = new Collision(), cb = new Collision();
						ca.collider = b;
						ca.relativeVelocity = va - vb;
						cb.collider = a;
						cb.relativeVelocity = vb - va;
						a.SendMessage("OnCollisionEnter", ca, SendMessageOptions.DontRequireReceiver);
						b.SendMessage("OnCollisionEnter", cb, SendMessageOptions.DontRequireReceiver);
					}
				}
			}
			foreach (long key in triggering)
			{
				if (nowTriggering.Contains(key)) continue;
				Collider a = null, b = null;
				foreach (KeyValuePair<Collider, int> kv in ids)
				{
					if (kv.Value == (int)(key >> 32)) a = kv.Key;
					if (kv.Value == (int)(key & 0xffffffff)) b = kv.Key;
				}
				if (a && b && a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy)
				{
					a.SendMessage("OnTriggerExit", b, SendMessageOptions.DontRequireReceiver);
					b.SendMessage("OnTriggerExit", a, SendMessageOptions.DontRequireReceiver);
				}
			}
			touching = nowTouching;
			triggering = nowTriggering;
		}
	}

	public struct Bounds
	{
		public Vector3 min, max;
		public Bounds(Vector3 min, Vector3 max) { this.min = min; this.max = max; }
		public Vector3 center { get { return (min + max) * 0.5f; } }

		public bool Intersects(Bounds o)
		{
			return min.x <= o.max.x && max.x >= o.min.x && min.y <= o.max.y && max.y >= o.min.y && min.z <= o.max.z && max.z >= o.min.z;
		}
	}

	static class Geometry
	{
		internal static void Capsule(Transform t, Vector3 center, float radius, float height, int direction, out Vector3 a, out Vector3 b, out float r)
		{
			Vector3 s = t.lossyScale;
			float axisScale = Mathf.Abs(s[direction]);
			float other = Mathf.Max(Mathf.Abs(s[(direction + 1) % 3]), Mathf.Abs(s[(direction + 2) % 3]));
			r = radius * other;
			float half = Mathf.Max(0, height * axisScale * 0.5f - r);
			Vector3 axis = Vector3.zero;
			axis[direction] = 1;
			Vector3 c = t.TransformPoint(center);
			Vector3 d = t.rotation * axis * half;
			a = c - d;
			b = c + d;
		}

		internal static Vector3 ClosestOnSegment(Vector3 a, Vector3 b, Vector3 p)
		{
			Vector3 ab = b - a;
			float l = ab.sqrMagnitude;
			if (l < 1e-10f) return a;
			return a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / l);
		}

		// slab test in the box's own space; a ray from inside does not see the box, as in Unity
		internal static bool RayBox(Vector3 o, Vector3 d, Vector3 h, out float t, out Vector3 n)
		{
			float tmin = 0, tmax = float.MaxValue;
			n = Vector3.zero;
			Vector3 nmin = Vector3.zero;
			t = 0;
			if (Mathf.Abs(o.x) <= h.x && Mathf.Abs(o.y) <= h.y && Mathf.Abs(o.z) <= h.z) return false;
			for (int i = 0; i < 3; i++)
			{
				if (Mathf.Abs(d[i]) < 1e-8f)
				{
					if (o[i] < -h[i] || o[i] > h[i]) { t = 0; return false; }
					continue;
				}
				float t1 = (-h[i] - o[i]) / d[i], t2 = (h[i] - o[i]) / d[i];
				Vector3 axis = Vector3.zero;
				axis[i] = -Mathf.Sign(d[i]);
				if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
				if (t1 > tmin) { tmin = t1; nmin = axis; }
				if (t2 < tmax) tmax = t2;
				if (tmin > tmax) { t = 0; return false; }
			}
			t = tmin;
			n = nmin;
			return true;
		}

		internal static bool RaySphere(Vector3 o, Vector3 d, Vector3 c, float r, out float t)
		{
			Vector3 m = o - c;
			float b = Vector3.Dot(m, d), cc = Vector3.Dot(m, m) - r * r;
			t = 0;
			if (cc <= 0) return false;
			float disc = b * b - cc;
			if (b > 0 || disc < 0) return false;
			t = -b - Mathf.Sqrt(disc);
			return true;
		}

		internal static bool RayCapsule(Vector3 o, Vector3 d, Vector3 a, Vector3 b, float r, out float t, out Vector3 n)
		{
			bool found = false;
			t = float.MaxValue;
			n = Vector3.zero;
			if ((o - ClosestOnSegment(a, b, o)).magnitude <= r) return false;
			float ts;
			if (RaySphere(o, d, a, r, out ts) && ts < t) { t = ts; found = true; }
			if (RaySphere(o, d, b, r, out ts) && ts < t) { t = ts; found = true; }
			Vector3 axis = b - a;
			float len = axis.magnitude;
			if (len > 1e-6f)
			{
				axis /= len;
				Vector3 m = o - a;
				Vector3 dp = d - axis * Vector3.Dot(d, axis), mp = m - axis * Vector3.Dot(m, axis);
				float qa = Vector3.Dot(dp, dp), qb = 2 * Vector3.Dot(dp, mp), qc = Vector3.Dot(mp, mp) - r * r;
				float disc = qb * qb - 4 * qa * qc;
				if (qa > 1e-10f && disc >= 0)
				{
					float tc = Mathf.Max(0, (-qb - Mathf.Sqrt(disc)) / (2 * qa));
					float along = Vector3.Dot(m + d * tc, axis);
					if (along >= 0 && along <= len && tc < t && (-qb + Mathf.Sqrt(disc)) >= 0) { t = tc; found = true; }
				}
			}
			if (!found) return false;
			Vector3 p = o + d * t;
			n = (p - ClosestOnSegment(a, b, p)).normalized;
			return true;
		}
	}
}
