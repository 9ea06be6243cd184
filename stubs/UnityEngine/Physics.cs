// Stand-in for Unity's physics: Rigidbody (velocity and gravity integrated each fixed step), Collider and its
// Box/Sphere/Capsule kinds (world bounds as boxes), Collision, ContactPoint, and the trigger/collision messages
// sent when the bounds of two colliders, at least one with a rigidbody (for a collision, one not kinematic), begin,
// keep or stop overlapping. Bodies do not bounce off each other.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

		// The mass is 1: Impulse changes the velocity at once, other modes as a force over one fixed step.
		public void AddForce(Vector3 force) { velocity = velocity + force * Time.fixedDeltaTime; }
		public void AddForce(Vector3 force, ForceMode mode) { velocity = velocity + (mode == ForceMode.Impulse ? force : force * Time.fixedDeltaTime); }
		public void AddTorque(Vector3 torque, ForceMode mode) { angularVelocity = angularVelocity + (mode == ForceMode.Impulse ? torque : torque * Time.fixedDeltaTime); }

		internal void Integrate(float dt)
		{
			if (isKinematic) return;
			if (useGravity) velocity = velocity + new Vector3(0f, -9.81f, 0f) * dt;
			position = position + velocity * dt;
			float speed = angularVelocity.magnitude;
			if (speed > 0f) rotation = Quaternion.AngleAxis(speed * dt * Mathf.Rad2Deg, angularVelocity * (1f / speed)) * rotation;
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		internal Rigidbody attachedRigidbody
		{
			get
			{
				// the components that are there (a blank placeholder's GetComponent would add one)
				for (var t = transform; t != null; t = t.parent) { var rb = t.gameObject.components.OfType<Rigidbody>().FirstOrDefault(c => !c.destroyed); if (rb != null) return rb; }
				return null;
			}
		}

		// Half size in local units, around the local center.
		internal virtual Vector3 localCenter { get { return Vector3.zero; } }
		internal virtual Vector3 localExtents { get { return new Vector3(0.5f, 0.5f, 0.5f); } }

		internal void WorldBounds(out Vector3 min, out Vector3 max)
		{
			Vector3 c = transform.TransformPoint(localCenter), s = transform.lossyScale, e = localExtents;
			e = new Vector3(Math.Abs(e.x * s.x), Math.Abs(e.y * s.y), Math.Abs(e.z * s.z));
			min = c - e;
			max = c + e;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		internal override Vector3 localCenter { get { return center; } }
		internal override Vector3 localExtents { get { return size * 0.5f; } }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		internal override Vector3 localCenter { get { return center; } }
		/// <summary>
		/// Collision tests use the box around this sphere, so two spheres can meet at their box
		/// corners without touching, unlike Unity, which tests the sphere shape itself.
		/// </summary>
		internal override Vector3 localExtents { get { return new Vector3(radius, radius, radius); } }
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		internal override Vector3 localCenter { get { return center; } }
		/// <summary>
		/// Always a box stretched along local y, whatever way the capsule should point; Unity's
		/// capsule has a direction setting and rounded ends.
		/// </summary>
		internal override Vector3 localExtents { get { return new Vector3(radius, Math.Max(radius, height * 0.5f), radius); } }
	}

	public struct ContactPoint
	{
		public Vector3 point { get; internal set; }
		public Collider thisCollider { get; internal set; }
		public Collider otherCollider { get; internal set; }
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public ContactPoint[] contacts { get; internal set; }
	}

	internal static class Physics
	{
		static Dictionary<long, Collider[]> touching = new Dictionary<long, Collider[]>();

		internal static void Reset() { touching.Clear(); }

		internal static void Step(float dt)
		{
			var live = Engine.objects.Where(g => !g.destroyed && g.activeInHierarchy).ToArray();
			foreach (var g in live) foreach (var rb in g.components.OfType<Rigidbody>().ToArray()) rb.Integrate(dt);

			var colliders = live.SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled && !c.destroyed).ToArray();
			var bounds = colliders.Select(c => { c.WorldBounds(out var mn, out var mx); return new[] { mn, mx }; }).ToArray();
			var now = new Dictionary<long, Collider[]>();
			for (int i = 0; i < colliders.Length; i++)
				for (int j = i + 1; j < colliders.Length; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
					if ((ra == null && rb == null) || ra == rb || !Overlap(bounds[i], bounds[j])) continue;
					// colliders meet (not triggers) only when one of them moves by physics (not kinematic)
					if (!a.isTrigger && !b.isTrigger && (ra == null || ra.isKinematic) && (rb == null || rb.isKinematic)) continue;
					now[Key(a, b)] = new[] { a, b };
				}
			foreach (var kv in now) Notify(kv.Value, touching.ContainsKey(kv.Key) ? "Stay" : "Enter");
			foreach (var kv in touching) if (!now.ContainsKey(kv.Key) && kv.Value[0] && kv.Value[1]) Notify(kv.Value, "Exit");
			touching = now;
		}

		static long Key(Collider a, Collider b) { return ((long)a.GetInstanceID() << 32) | (uint)b.GetInstanceID(); }

		static bool Overlap(Vector3[] a, Vector3[] b)
		{
			return a[0].x < b[1].x && b[0].x < a[1].x && a[0].y < b[1].y && b[0].y < a[1].y && a[0].z < b[1].z && b[0].z < a[1].z;
		}

		static void Notify(Collider[] pair, string phase)
		{
			Collider a = pair[0], b = pair[1];
			if (a.isTrigger || b.isTrigger)
			{
				Engine.Send(a.gameObject, "OnTrigger" + phase, b, SendMessageOptions.DontRequireReceiver);
				if (b) Engine.Send(b.gameObject, "OnTrigger" + phase, a, SendMessageOptions.DontRequireReceiver);
				return;
			}
			Engine.Send(a.gameObject, "OnCollision" + phase, MakeCollision(a, b), SendMessageOptions.DontRequireReceiver);
			if (b) Engine.Send(b.gameObject, "OnCollision" + phase, MakeCollision(b, a), SendMessageOptions.DontRequireReceiver);
		}

		static Collision MakeCollision(Collider self, Collider other)
		{
			// The one contact point is the other object's transform position, not a point on the
			// touching surfaces as in Unity, and no normal or impulse is given.
			return new Collision { collider = other, contacts = new[] { new ContactPoint { point = other.transform.position, thisCollider = self, otherCollider = other } } };
		}
	}
}
