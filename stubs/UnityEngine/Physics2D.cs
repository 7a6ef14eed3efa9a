// Stand-in for the Unity engine (not Unity's code): a plain kinematic 2D physics step with bodies,
// hinge and slider joints, and box overlaps for trigger and collision messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float drag, angularDrag = 0.05f, gravityScale = 1;

		/// <summary>Mass 1: velocity grows by force times the step; no torque.</summary>
		public void AddForceAtPosition(Vector2 force, Vector2 position) => velocity += force * Time.fixedDeltaTime;
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		/// <summary>A box in world units centred on the object's position.</summary>
		public Vector2 size = Vector2.one;

		public Rigidbody2D attachedRigidbody
		{
			get
			{
				for (var t = transform; t is object; t = t.p)
				{
					var b = t.go.GetComponent<Rigidbody2D>();
					if (b is object) return b;
				}
				return null;
			}
		}
	}

	public class Collision2D
	{
		public Collision2D(Collider2D other) => collider = other;
		/// <summary>The other collider.</summary>
		public Collider2D collider { get; }
		public GameObject gameObject => collider.gameObject;
	}

	public class Joint2D : Behaviour
	{
		public Rigidbody2D connectedBody;
	}

	public class HingeJoint2D : Joint2D
	{
		/// <summary>Offset of the connected body from this joint's body.</summary>
		public Vector2 anchor;
	}

	public struct JointTranslationLimits2D
	{
		public float min, max;
	}

	public class SliderJoint2D : Joint2D
	{
		/// <summary>A world point the line goes through, at angle degrees; limits bound the distance along it.</summary>
		public Vector2 anchor;
		public float angle;
		public JointTranslationLimits2D limits;
	}

	static class Sim
	{
		static HashSet<long> touching = new HashSet<long>();

		internal static void Reset() => touching.Clear();

		static bool Live(Component c) => !c.destroyed && c.go.scene && c.go.activeInHierarchy;

		static Rigidbody2D Own(Joint2D j)
		{
			var b = j.GetComponent<Rigidbody2D>();
			return b is object && Live(b) ? b : null;
		}

		static void Place(Rigidbody2D b, float x, float y)
		{
			var t = b.transform;
			t.position = new Vector3(x, y, t.position.z);
		}

		internal static void Step(float h)
		{
			var bodies = Engine.bodies.Where(Live).ToList();
			var joints = Engine.joints.Where(j => Live(j) && j.enabled && j.connectedBody is object && Live(j.connectedBody)).ToList();
			// Bodies on a hinge are placed by it; a body on a slider alone moves, then goes onto the slider's line.
			var held = new HashSet<Rigidbody2D>(joints.OfType<HingeJoint2D>().Select(j => j.connectedBody), ReferenceEqualityComparer.Instance);
			var before = new Dictionary<Rigidbody2D, Vector3>(ReferenceEqualityComparer.Instance);
			foreach (var b in bodies)
			{
				before[b] = b.transform.position;
				if (held.Contains(b)) continue;
				b.velocity *= Math.Max(0, 1 - b.drag * h);
				b.transform.position += (Vector3)(b.velocity * h);
			}
			var moved = new HashSet<Rigidbody2D>(joints.Select(j => j.connectedBody), ReferenceEqualityComparer.Instance);
			foreach (var j in joints.OfType<HingeJoint2D>())
			{
				var a = Own(j);
				if (a is null) continue;
				Vector3 p = a.transform.position;
				Place(j.connectedBody, p.x + j.anchor.x, p.y + j.anchor.y);
			}
			foreach (var s in joints.OfType<SliderJoint2D>())
			{
				Vector3 p = s.connectedBody.transform.position;
				double a = s.angle * Math.PI / 180, c = Math.Cos(a), n = Math.Sin(a);
				double d = Math.Abs(c) > 1e-6 ? (p.x - s.anchor.x) / c : (p.y - s.anchor.y) / n;
				d = Math.Min(Math.Max(d, s.limits.min), s.limits.max);
				Place(s.connectedBody, (float)(s.anchor.x + d * c), (float)(s.anchor.y + d * n));
			}
			// A body holding hinges sits at the mean height of the bodies it holds.
			foreach (var g in joints.OfType<HingeJoint2D>().Where(j => Own(j) is object).GroupBy(Own, ReferenceEqualityComparer.Instance))
			{
				var a = (Rigidbody2D)g.Key;
				Place(a, a.transform.position.x, g.Average(j => j.connectedBody.transform.position.y - j.anchor.y));
				moved.Add(a);
			}
			foreach (var b in moved)
				if (before.TryGetValue(b, out var p0)) b.velocity = (Vector2)((b.transform.position - p0) / h);
			Contacts();
		}

		static void Contacts()
		{
			var cols = new List<(Collider2D c, Rigidbody2D body, Transform root, Vector3 at)>();
			foreach (var c in Engine.colliders)
				if (Live(c) && c.enabled)
				{
					var root = c.transform;
					while (root.p is object) root = root.p;
					cols.Add((c, c.attachedRigidbody, root, c.transform.position));
				}
			var now = new HashSet<long>();
			var enters = new List<(Collider2D, Collider2D)>();
			foreach (var a in cols)
			{
				if (a.body is null) continue;
				foreach (var b in cols)
				{
					// Colliders of one body or one hierarchy never touch each other.
					if (ReferenceEquals(a.body, b.body) || ReferenceEquals(a.root, b.root)) continue;
					long key = a.c.id < b.c.id ? ((long)a.c.id << 32) | (uint)b.c.id : ((long)b.c.id << 32) | (uint)a.c.id;
					if (now.Contains(key)) continue;
					if (Math.Abs(a.at.x - b.at.x) * 2 < a.c.size.x + b.c.size.x && Math.Abs(a.at.y - b.at.y) * 2 < a.c.size.y + b.c.size.y)
					{
						now.Add(key);
						if (!touching.Contains(key)) enters.Add((a.c, b.c));
					}
				}
			}
			touching = now;
			foreach (var (a, b) in enters)
			{
				bool trigger = a.isTrigger || b.isTrigger;
				if (a) Engine.Send(a.gameObject, trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", trigger ? b : (object)new Collision2D(b));
				if (b) Engine.Send(b.gameObject, trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", trigger ? a : (object)new Collision2D(a));
			}
		}
	}
}
