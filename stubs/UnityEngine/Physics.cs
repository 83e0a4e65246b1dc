// Stand-in for the Unity engine's 2D physics, kept plain: bodies move by their velocity, circles and
// unrotated boxes touch, a dynamic body bounces off what it hits, and the contact messages go once per contact.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode2D { Impulse }

	public class Rigidbody2D : Component
	{
		/// <summary>
		/// No gravity or drag acts in this stub, and a body moves only by its velocity. Unity pulls
		/// a dynamic Rigidbody2D down, with a gravity scale of 1 by default.
		/// </summary>
		public Vector2 velocity;
		public float mass = 1f;
		public bool isKinematic;

		/// <summary>An impulse: the force over the mass adds to the velocity at once.</summary>
		public void AddForce(Vector2 force, ForceMode2D mode)
		{
			velocity += force / mass;
		}
	}

	public abstract class Collider2D : Behaviour
	{
		public bool isTrigger;
		internal Vector2 center { get { return transform.position; } }
		/// <summary>The body this collider moves with: on its object or a parent's.</summary>
		public Rigidbody2D attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
					if (t.gameObject.GetComponent<Rigidbody2D>() is Rigidbody2D rb) return rb;
				return null;
			}
		}
		internal bool live { get { return enabled && gameObject.activeInHierarchy; } }
		internal abstract bool Contains(Vector2 point);
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
		internal override bool Contains(Vector2 p) { return (p - center).magnitude <= radius; }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
		internal override bool Contains(Vector2 p) { Vector2 c = center; return Math.Abs(p.x - c.x) <= size.x / 2 && Math.Abs(p.y - c.y) <= size.y / 2; }
	}

	public class Collision2D
	{
		public Collider2D collider { get; internal set; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
	}

	public struct LayerMask
	{
		/// <summary>
		/// Only these built-in names are known, and any other name gives -1. Unity also finds the
		/// layers a project names itself.
		/// </summary>
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
		public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
	}

	public static class Physics2D
	{
		static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();
		static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
		const float Substep = 0.2f;

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
		{
			if (ignore) { ignored.Add((layer1, layer2)); ignored.Add((layer2, layer1)); }
			else { ignored.Remove((layer1, layer2)); ignored.Remove((layer2, layer1)); }
		}

		/// <summary>With a zero direction, the collider at the point.</summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
		{
			// The direction and distance are ignored, and only a collider that holds the origin is
			// hit. It is the first in scene order, not the nearest along a ray. The Ignore Raycast
			// layer is not skipped, though Unity's default mask leaves it out.
			foreach (Collider2D c in Colliders())
				if (c.Contains(origin)) return new RaycastHit2D { collider = c };
			return new RaycastHit2D();
		}

		internal static void Reset() { ignored.Clear(); touching.Clear(); }

		static List<Collider2D> Colliders()
		{
			List<Collider2D> list = new List<Collider2D>();
			foreach (GameObject go in Runtime.objects.ToArray())
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is Collider2D col && col.enabled) list.Add(col);
			return list;
		}

		static bool Dynamic(Collider2D c) { Rigidbody2D rb = c.attachedRigidbody; return rb != null && !rb.isKinematic; }

		internal static void Step(float dt)
		{
			List<Collider2D> all = Colliders();
			HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
			List<(Collider2D, Collider2D, bool)> begun = new List<(Collider2D, Collider2D, bool)>();

			foreach (Rigidbody2D rb in all.Select(c => c.attachedRigidbody).Where(r => r != null && !r.isKinematic).Distinct().ToList())
			{
				List<Collider2D> own = all.Where(c => c.attachedRigidbody == rb).ToList();
				Vector2 move = rb.velocity * dt;
				int steps = Math.Max(1, (int)Math.Ceiling(move.magnitude / Substep));
				for (int s = 0; s < steps; s++)
				{
					rb.transform.position += (Vector3)(rb.velocity * (dt / steps));
					foreach (Collider2D a in own)
						foreach (Collider2D b in all)
							Touch(a, b, now, begun, solve: true);
				}
			}
			foreach (Collider2D a in all)
				if (a.isTrigger)
					foreach (Collider2D b in all) Touch(a, b, now, begun, solve: false);

			touching = now;
			// Only Enter messages are sent. Unlike Unity, no Stay or Exit messages are ever sent
			// when a contact goes on or ends.
			foreach ((Collider2D a, Collider2D b, bool trigger) in begun)
			{
				if (trigger)
				{
					Runtime.SendToObject(a.gameObject, "OnTriggerEnter2D", b);
					Runtime.SendToObject(b.gameObject, "OnTriggerEnter2D", a);
				}
				else
				{
					Runtime.SendToObject(a.gameObject, "OnCollisionEnter2D", new Collision2D { collider = b });
					Runtime.SendToObject(b.gameObject, "OnCollisionEnter2D", new Collision2D { collider = a });
				}
			}
		}

		static void Touch(Collider2D a, Collider2D b, HashSet<(Collider2D, Collider2D)> now, List<(Collider2D, Collider2D, bool)> begun, bool solve)
		{
			if (a == b || !a.live || !b.live) return;
			Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
			if (ra == rb || ignored.Contains((a.gameObject.layer, b.gameObject.layer))) return;
			bool trigger = a.isTrigger || b.isTrigger;
			if (ra == null && rb == null) return;
			// Kinematic and static bodies only meet through triggers.
			if (!trigger && !Dynamic(a) && !Dynamic(b)) return;
			if (!Overlap(a, b, out Vector2 normal, out float depth)) return;
			(Collider2D, Collider2D) key = a.GetHashCode() < b.GetHashCode() ? (a, b) : (b, a);
			if (!now.Add(key)) return;
			if (!touching.Contains(key)) begun.Add((a, b, trigger));
			if (trigger || !solve) return;
			// a is on the dynamic body: push it out and reflect its velocity about the contact normal.
			Rigidbody2D body = a.attachedRigidbody;
			body.transform.position += (Vector3)(normal * depth);
			float vn = Vector2.Dot(body.velocity, normal);
			// The bounce is always fully elastic, with no friction, whatever the material. Unity's
			// default material has zero bounciness, so there a body would not rebound.
			if (vn < 0) body.velocity -= normal * (2 * vn);
		}

		/// <summary>Whether a and b overlap; normal points from b to a, depth is how far a must move out.</summary>
		static bool Overlap(Collider2D a, Collider2D b, out Vector2 normal, out float depth)
		{
			normal = Vector2.zero; depth = 0;
			if (a is CircleCollider2D ca && b is CircleCollider2D cb)
			{
				Vector2 d = ca.center - cb.center;
				float dist = d.magnitude, r = ca.radius + cb.radius;
				if (dist >= r) return false;
				normal = dist > 1e-5f ? d / dist : new Vector2(0, 1);
				depth = r - dist;
				return true;
			}
			if (a is BoxCollider2D && b is CircleCollider2D)
			{
				bool hit = Overlap(b, a, out normal, out depth);
				normal = normal * -1f;
				return hit;
			}
			if (a is CircleCollider2D circle && b is BoxCollider2D box)
			{
				Vector2 c = circle.center, bc = box.center, half = box.size / 2;
				Vector2 closest = new Vector2(Math.Clamp(c.x, bc.x - half.x, bc.x + half.x), Math.Clamp(c.y, bc.y - half.y, bc.y + half.y));
				Vector2 d = c - closest;
				float dist = d.magnitude;
				if (dist > 1e-5f)
				{
					if (dist >= circle.radius) return false;
					normal = d / dist;
					depth = circle.radius - dist;
					return true;
				}
				// The centre is inside the box: leave by the nearest side.
				float dx = half.x - Math.Abs(c.x - bc.x), dy = half.y - Math.Abs(c.y - bc.y);
				if (dx < dy) { normal = new Vector2(Math.Sign(c.x - bc.x) == 0 ? 1 : Math.Sign(c.x - bc.x), 0); depth = dx + circle.radius; }
				else { normal = new Vector2(0, Math.Sign(c.y - bc.y) == 0 ? 1 : Math.Sign(c.y - bc.y)); depth = dy + circle.radius; }
				return true;
			}
			BoxCollider2D ba = (BoxCollider2D)a, bb = (BoxCollider2D)b;
			Vector2 delta = ba.center - bb.center;
			float ox = (ba.size.x + bb.size.x) / 2 - Math.Abs(delta.x), oy = (ba.size.y + bb.size.y) / 2 - Math.Abs(delta.y);
			if (ox <= 0 || oy <= 0) return false;
			if (ox < oy) { normal = new Vector2(delta.x < 0 ? -1 : 1, 0); depth = ox; }
			else { normal = new Vector2(0, delta.y < 0 ? -1 : 1); depth = oy; }
			return true;
		}
	}
}
