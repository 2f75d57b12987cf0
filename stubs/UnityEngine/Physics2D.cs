// Stand-in for Unity's 2D physics (Physics2D, Rigidbody2D, colliders, joints, collisions): a plain fixed step that
// integrates gravity and forces, moves the transforms, pushes dynamic bodies out of static/kinematic solids along the
// axis of least overlap (axis-aligned boxes, rotation ignored), turns over a body whose supports all lie to one side
// of its centre of mass, breaks joints whose force passes their breakForce, frees what a destroyed joint held, and
// sends the trigger and collision messages. A joined body is kinematic; a force added to it acts once it is freed.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine {
	public enum RigidbodyType2D { Dynamic, Kinematic, Static }

	[Flags]
	public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezePosition = 3, FreezeRotation = 4, FreezeAll = 7 }

	public enum ForceMode2D { Force }

	public class PhysicsMaterial2D : Object {
	}

	public class Rigidbody2D : Component {
		public Vector2 velocity;
		public float angularVelocity;
		public RigidbodyConstraints2D constraints;
		public RigidbodyType2D bodyType;
		public bool useAutoMass;
		float m_Mass = 1f;
		Vector2 force;
		float torque;
		bool hasMovePosition, hasMoveRotation;
		Vector2 movePosition;
		float moveRotation;
		Vector2 lastPosition;
		int lastStep = -10;

		public bool isKinematic {
			get { return bodyType == RigidbodyType2D.Kinematic; }
			set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
		}

		// With useAutoMass: the density × area of the body's solid colliders.
		public float mass {
			get {
				if (!useAutoMass) {
					return m_Mass;
				}
				float m = 0f;
				foreach (Collider2D c in Physics2D.ShapeOf(this)) {
					m += c.density * c.WorldArea();
				}
				return m > 0f ? m : m_Mass;
			}
			set { m_Mass = value; }
		}

		// The mean of the shape's collider centres, each weighted by its density × area.
		public Vector2 worldCenterOfMass {
			get {
				Vector2 sum = Vector2.zero;
				float total = 0f;
				foreach (Collider2D c in Physics2D.ShapeOf(this)) {
					Vector2 min, max;
					c.WorldBox(out min, out max);
					float w = c.density * c.WorldArea();
					sum += (min + max) * 0.5f * w;
					total += w;
				}
				return total > 0f ? sum / total : (Vector2)transform.position;
			}
		}

		// The offset of the centre of mass from the body's position (world axes: shapes ignore rotation).
		public Vector2 centerOfMass {
			get { return worldCenterOfMass - (Vector2)transform.position; }
		}

		public void AddForce(Vector2 f, ForceMode2D mode = ForceMode2D.Force) {
			force += f;
		}

		public void AddForceAtPosition(Vector2 f, Vector2 position, ForceMode2D mode = ForceMode2D.Force) {
			Vector2 r = position - worldCenterOfMass;
			force += f;
			torque += r.x * f.y - r.y * f.x;
		}

		public void MovePosition(Vector2 position) {
			hasMovePosition = true;
			movePosition = position;
		}

		public void MoveRotation(float angle) {
			hasMoveRotation = true;
			moveRotation = angle;
		}

		// About the centre of mass, from each collider's own box and its distance: the same at any rotation.
		internal float Inertia() {
			Vector2 centre = worldCenterOfMass;
			float sum = 0f, total = 0f;
			foreach (Collider2D c in Physics2D.ShapeOf(this)) {
				Vector2 min, max, lmin, lmax;
				c.WorldBox(out min, out max);
				c.LocalBox(out lmin, out lmax);
				Vector2 s = c.Scale(), size = new Vector2((lmax.x - lmin.x) * s.x, (lmax.y - lmin.y) * s.y);
				float w = c.density * c.WorldArea();
				sum += w * ((size.x * size.x + size.y * size.y) / 12f + ((min + max) * 0.5f - centre).sqrMagnitude);
				total += w;
			}
			return Mathf.Max(total > 0f ? mass * sum / total : mass / 6f, 0.0001f);
		}

		internal bool IsDynamic { get { return bodyType == RigidbodyType2D.Dynamic; } }

		// Kinematic: apply MovePosition/MoveRotation; returns how far it moved since the last step.
		internal Vector2 StepKinematic(int step) {
			Transform t = transform;
			if (hasMovePosition) {
				t.position = new Vector3(movePosition.x, movePosition.y, t.position.z);
				hasMovePosition = false;
			}
			if (hasMoveRotation) {
				Vector3 e = t.eulerAngles;
				t.rotation = Quaternion.Euler(e.x, e.y, moveRotation);
				hasMoveRotation = false;
			}
			return lastStep == step - 1 ? (Vector2)t.position - lastPosition : Vector2.zero;
		}

		internal void StepDynamic(float dt) {
			velocity += (Physics2D.gravity + force / mass) * dt;
			angularVelocity += torque / Inertia() * Mathf.Rad2Deg * dt;
			force = Vector2.zero;
			torque = 0f;
			if ((constraints & RigidbodyConstraints2D.FreezePositionX) != 0) velocity.x = 0f;
			if ((constraints & RigidbodyConstraints2D.FreezePositionY) != 0) velocity.y = 0f;
			if ((constraints & RigidbodyConstraints2D.FreezeRotation) != 0) angularVelocity = 0f;
			Transform t = transform;
			Vector3 p = t.position;
			t.position = new Vector3(p.x + velocity.x * dt, p.y + velocity.y * dt, p.z);
			if (angularVelocity != 0f) {
				Vector3 e = t.eulerAngles;
				t.rotation = Quaternion.Euler(e.x, e.y, e.z + angularVelocity * dt);
			}
		}

		// End of step: a kinematic body's velocity is what it moved (with its parents) this step.
		internal void EndStep(int step, float dt) {
			Vector2 p = transform.position;
			if (!IsDynamic) {
				velocity = lastStep == step - 1 ? (p - lastPosition) / dt : Vector2.zero;
			}
			lastPosition = p;
			lastStep = step;
		}
	}

	public abstract class Collider2D : Behaviour {
		public bool isTrigger;
		public Vector2 offset;
		public float density = 1f;
		public PhysicsMaterial2D sharedMaterial;

		// The first Rigidbody2D on this object or up its parents.
		public Rigidbody2D attachedRigidbody {
			get {
				for (Transform t = transform; t != null; t = t.parent) {
					Rigidbody2D rb = t.GetComponent<Rigidbody2D>();
					if (rb != null) return rb;
				}
				return null;
			}
		}

		// The box in the collider's own (unscaled, unrotated) space.
		internal abstract void LocalBox(out Vector2 min, out Vector2 max);
		internal abstract float LocalArea();

		internal Vector2 Scale() { return transform.lossyScale; }

		internal float WorldArea() {
			Vector2 s = Scale();
			return LocalArea() * Mathf.Abs(s.x * s.y);
		}

		internal virtual void WorldBox(out Vector2 min, out Vector2 max) {
			Vector2 lmin, lmax;
			LocalBox(out lmin, out lmax);
			Vector2 s = Scale();
			Vector2 c = (lmin + lmax) * 0.5f;
			Vector3 centre = transform.position + transform.rotation * new Vector3(c.x * s.x, c.y * s.y, 0f);
			Vector2 half = new Vector2(Mathf.Abs((lmax.x - lmin.x) * s.x), Mathf.Abs((lmax.y - lmin.y) * s.y)) * 0.5f;
			min = (Vector2)centre - half;
			max = (Vector2)centre + half;
		}
	}

	public class BoxCollider2D : Collider2D {
		public Vector2 size = Vector2.one;

		internal override void LocalBox(out Vector2 min, out Vector2 max) {
			min = offset - size * 0.5f;
			max = offset + size * 0.5f;
		}

		internal override float LocalArea() { return size.x * size.y; }
	}

	public class CircleCollider2D : Collider2D {
		public float radius = 0.5f;

		internal override void LocalBox(out Vector2 min, out Vector2 max) {
			min = offset - new Vector2(radius, radius);
			max = offset + new Vector2(radius, radius);
		}

		internal override float LocalArea() { return Mathf.PI * radius * radius; }

		// A circle scales by the larger of the two axes.
		internal override void WorldBox(out Vector2 min, out Vector2 max) {
			Vector2 s = Scale();
			float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
			Vector3 centre = transform.position + transform.rotation * new Vector3(offset.x * s.x, offset.y * s.y, 0f);
			min = new Vector2(centre.x - r, centre.y - r);
			max = new Vector2(centre.x + r, centre.y + r);
		}
	}

	public class PolygonCollider2D : Collider2D {
		public Vector2[] points = new Vector2[0];

		internal override void LocalBox(out Vector2 min, out Vector2 max) {
			min = max = offset;
			if (points == null || points.Length == 0) return;
			min = max = points[0] + offset;
			foreach (Vector2 p in points) {
				min = Physics2D.Min(min, p + offset);
				max = Physics2D.Max(max, p + offset);
			}
		}

		internal override float LocalArea() {
			float a = 0f;
			for (int i = 0; points != null && i < points.Length; i++) {
				Vector2 p = points[i], q = points[(i + 1) % points.Length];
				a += p.x * q.y - q.x * p.y;
			}
			return Mathf.Abs(a) * 0.5f;
		}
	}

	public abstract class Joint2D : Behaviour {
		public Rigidbody2D connectedBody;
		public float breakForce = float.PositiveInfinity;

		// Destroyed (broken, or by the game): what it held moves on its own.
		void OnDestroy() {
			if (connectedBody != null) connectedBody.bodyType = RigidbodyType2D.Dynamic;
		}
	}

	public struct JointAngleLimits2D {
		public float min;
		public float max;
	}

	public class HingeJoint2D : Joint2D {
		public JointAngleLimits2D limits;
	}

	public class FixedJoint2D : Joint2D {
	}

	// Sent to the receiving collider's object: gameObject is the other side's.
	public class Collision2D {
		public GameObject gameObject;
		public Vector2 relativeVelocity;
	}

	public static class Physics2D {
		const float Touch = 0.01f;
		internal static readonly Vector2 gravity = new Vector2(0f, -9.81f);

		class Pair {
			public Collider2D a, b;
			public bool trigger;

			public override bool Equals(object o) {
				Pair p = o as Pair;
				return p != null && ((ReferenceEquals(a, p.a) && ReferenceEquals(b, p.b)) || (ReferenceEquals(a, p.b) && ReferenceEquals(b, p.a)));
			}

			public override int GetHashCode() { return RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b); }
		}

		class Shape {
			public Collider2D c;
			public Rigidbody2D dynamicOwner, body;
			public Vector2 min, max;

			public void Refresh() { c.WorldBox(out min, out max); }

			public bool Solid { get { return dynamicOwner == null && !c.isTrigger; } }
		}

		static HashSet<Pair> contacts = new HashSet<Pair>();
		static int step;

		public static void ResetStandIn() {
			contacts.Clear();
			step = 0;
		}

		// A collider belongs to the first dynamic body up its parents; else (static or kinematic) to the first body.
		static void Owners(Collider2D c, out Rigidbody2D dynamicOwner, out Rigidbody2D body) {
			dynamicOwner = body = null;
			for (Transform t = c.transform; t != null; t = t.parent) {
				Rigidbody2D rb = t.GetComponent<Rigidbody2D>();
				if (rb == null) continue;
				if (rb.IsDynamic) {
					dynamicOwner = body = rb;
					return;
				}
				if (body == null) body = rb;
			}
		}

		static bool Live(Component c) {
			return c != null && c.gameObject.activeInHierarchy && (!(c is Behaviour) || ((Behaviour)c).enabled);
		}

		// The enabled solid colliders that make up a dynamic body's shape.
		internal static List<Collider2D> ShapeOf(Rigidbody2D rb) {
			List<Collider2D> list = new List<Collider2D>();
			foreach (Collider2D c in rb.GetComponentsInChildren<Collider2D>()) {
				Rigidbody2D owner, body;
				Owners(c, out owner, out body);
				if (!c.isTrigger && c.enabled && owner == rb) list.Add(c);
			}
			return list;
		}

		internal static Vector2 Min(Vector2 a, Vector2 b) { return new Vector2(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y)); }
		internal static Vector2 Max(Vector2 a, Vector2 b) { return new Vector2(Mathf.Max(a.x, b.x), Mathf.Max(a.y, b.y)); }

		static bool Overlap(Shape s, Shape o, float margin) {
			return s.min.x < o.max.x + margin && o.min.x < s.max.x + margin && s.min.y < o.max.y + margin && o.min.y < s.max.y + margin;
		}

		// The shortest move that takes s out of o: along the axis of least overlap.
		static Vector2 Separation(Shape s, Shape o) {
			float left = s.max.x - o.min.x, right = o.max.x - s.min.x, down = s.max.y - o.min.y, up = o.max.y - s.min.y;
			float x = left < right ? -left : right, y = down < up ? -down : up;
			return Mathf.Abs(x) < Mathf.Abs(y) ? new Vector2(x, 0f) : new Vector2(0f, y);
		}

		public static void Simulate(float dt) {
			step++;
			List<Rigidbody2D> bodies = new List<Rigidbody2D>();
			List<Shape> shapes = new List<Shape>();
			foreach (GameObject go in Engine.SceneObjects) {
				if (!go.activeInHierarchy) continue;
				bodies.AddRange(go.GetComponents<Rigidbody2D>());
				foreach (Collider2D c in go.GetComponents<Collider2D>()) {
					if (!c.enabled) continue;
					Shape s = new Shape { c = c };
					Owners(c, out s.dynamicOwner, out s.body);
					shapes.Add(s);
				}
			}

			Dictionary<Rigidbody2D, Vector2> carried = new Dictionary<Rigidbody2D, Vector2>();
			foreach (Rigidbody2D rb in bodies) {
				if (rb.bodyType == RigidbodyType2D.Kinematic) carried[rb] = rb.StepKinematic(step);
			}
			Dictionary<Rigidbody2D, Vector2> hitVelocity = new Dictionary<Rigidbody2D, Vector2>();
			foreach (Rigidbody2D rb in bodies) {
				if (rb.IsDynamic) {
					rb.StepDynamic(dt);
					hitVelocity[rb] = rb.velocity;
				}
			}
			foreach (Shape s in shapes) s.Refresh();

			foreach (Rigidbody2D rb in bodies) {
				if (!rb.IsDynamic) continue;
				List<Shape> own = shapes.FindAll(s => s.dynamicOwner == rb && !s.c.isTrigger);
				PushOut(rb, own, shapes, carried);
				// The force the contacts put through the body: what they took from its velocity, over the step.
				float force = rb.mass * (hitVelocity[rb] - rb.velocity).magnitude / dt;
				foreach (Joint2D joint in rb.GetComponents<Joint2D>()) {
					if (Live(joint) && force > joint.breakForce) Object.Destroy(joint);
				}
				Settle(rb, own, shapes, dt);
			}
			foreach (Shape s in shapes) s.Refresh();
			foreach (Rigidbody2D rb in bodies) rb.EndStep(step, dt);

			// Pairs touching now: a body on at least one side (a dynamic one for solid contacts), not the same body.
			HashSet<Pair> now = new HashSet<Pair>();
			List<Pair> entered = new List<Pair>(), stayed = new List<Pair>(), exited = new List<Pair>();
			for (int i = 0; i < shapes.Count; i++) {
				for (int j = i + 1; j < shapes.Count; j++) {
					Shape a = shapes[i], b = shapes[j];
					if (a.body == null && b.body == null) continue;
					if (a.body != null && a.body == b.body) continue;
					bool trigger = a.c.isTrigger || b.c.isTrigger;
					if (!trigger && a.dynamicOwner == null && b.dynamicOwner == null) continue;
					if (!Overlap(a, b, Touch)) continue;
					Pair p = new Pair { a = a.c, b = b.c, trigger = trigger };
					now.Add(p);
					(contacts.Contains(p) ? stayed : entered).Add(p);
				}
			}
			foreach (Pair p in contacts) {
				if (!now.Contains(p)) exited.Add(p);
			}
			contacts = now;

			foreach (Pair p in entered) Send(p, "Enter", hitVelocity);
			foreach (Pair p in stayed) Send(p, "Stay", hitVelocity);
			foreach (Pair p in exited) Send(p, "Exit", hitVelocity);
		}

		// Moves a dynamic body out of the static and kinematic solids it overlaps, deepest first, and takes away its
		// velocity into them. A kinematic solid it is pushed up from carries it along by what that moved this step.
		static void PushOut(Rigidbody2D rb, List<Shape> own, List<Shape> shapes, Dictionary<Rigidbody2D, Vector2> carried) {
			for (int pass = 0; pass < 8; pass++) {
				Vector2 push = Vector2.zero;
				Rigidbody2D under = null;
				foreach (Shape s in own) {
					foreach (Shape o in shapes) {
						if (!o.Solid || !Overlap(s, o, -0.00001f)) continue;
						Vector2 move = Separation(s, o);
						if (move.sqrMagnitude > push.sqrMagnitude) {
							push = move;
							under = move.y > 0f ? o.body : null;
						}
					}
				}
				if (push == Vector2.zero) return;
				if (pass == 0 && under != null && carried.ContainsKey(under)) push += carried[under];
				Vector3 p = rb.transform.position;
				rb.transform.position = new Vector3(p.x + push.x, p.y + push.y, p.z);
				if (push.x * rb.velocity.x < 0f) rb.velocity = new Vector2(0f, rb.velocity.y);
				if (push.y * rb.velocity.y < 0f) rb.velocity = new Vector2(rb.velocity.x, 0f);
				foreach (Shape s in own) s.Refresh();
			}
		}

		// A body standing on solids rests while its centre of mass lies between its supports; with all of them to
		// one side it turns over that way, as gravity's torque about the nearest support turns it.
		static void Settle(Rigidbody2D rb, List<Shape> own, List<Shape> shapes, float dt) {
			float from = float.PositiveInfinity, to = float.NegativeInfinity, ground = 0f;
			foreach (Shape s in own) {
				foreach (Shape o in shapes) {
					if (!o.Solid || Mathf.Abs(s.min.y - o.max.y) > Touch || s.min.x >= o.max.x || o.min.x >= s.max.x) continue;
					from = Mathf.Min(from, Mathf.Max(s.min.x, o.min.x));
					to = Mathf.Max(to, Mathf.Min(s.max.x, o.max.x));
					ground = o.max.y;
				}
			}
			if (from > to) return;
			Vector2 centre = rb.worldCenterOfMass;
			if ((rb.constraints & RigidbodyConstraints2D.FreezeRotation) != 0 || (centre.x >= from && centre.x <= to)) {
				rb.angularVelocity = 0f;
				return;
			}
			Vector2 arm = centre - new Vector2(centre.x > to ? to : from, ground);
			// Spin that would drive the support into the solid is taken away.
			if (rb.angularVelocity * arm.x > 0f) rb.angularVelocity = 0f;
			float inertia = rb.Inertia() + rb.mass * arm.sqrMagnitude;
			rb.angularVelocity += arm.x * rb.mass * gravity.y / inertia * Mathf.Rad2Deg * dt;
		}

		static void Send(Pair p, string phase, Dictionary<Rigidbody2D, Vector2> hitVelocity) {
			SendTo(p.a, p.b, p.trigger, phase, hitVelocity);
			SendTo(p.b, p.a, p.trigger, phase, hitVelocity);
		}

		static void SendTo(Collider2D me, Collider2D other, bool trigger, string phase, Dictionary<Rigidbody2D, Vector2> hitVelocity) {
			if (!Live(me) || other == null) return;
			if (trigger) {
				me.gameObject.SendMessage("OnTrigger" + phase + "2D", other, SendMessageOptions.DontRequireReceiver);
				return;
			}
			Rigidbody2D dummy, myBody, otherBody;
			Owners(me, out dummy, out myBody);
			Owners(other, out dummy, out otherBody);
			Collision2D coll = new Collision2D { gameObject = other.gameObject, relativeVelocity = Vel(otherBody, hitVelocity) - Vel(myBody, hitVelocity) };
			me.gameObject.SendMessage("OnCollision" + phase + "2D", coll, SendMessageOptions.DontRequireReceiver);
		}

		static Vector2 Vel(Rigidbody2D rb, Dictionary<Rigidbody2D, Vector2> hitVelocity) {
			if (rb == null) return Vector2.zero;
			return hitVelocity.ContainsKey(rb) ? hitVelocity[rb] : rb.velocity;
		}
	}
}
