// Stand-in for UnityEngine (Unity 4): plain physics - box colliders, raycasts, overlap tests, trigger and
// collision messages, rigidbodies that move by their velocity. There is no collision response.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct LayerMask
	{
		// The project's layers (see LayerNames.cs) after Unity's built-in ones; a fixed table.
		static readonly string[] names = {
			"Default", "TransparentFX", "Ignore Raycast", "", "Water", "", "", "",
			"Dungeon", "Planet", "Player", "Enemies", "NPCS", "JumpSpots", "InteractiveObjects", "PushableObjects",
			"PushableObjectsLimits", "Auto3DTargets", "Triggers", "Map", "Weapons", "PickedUpObjects", "WallCollisionHelpers", "Walls",
			"PlayerWeapon", "CollisionTraps", "Footsteps", "Corpses", "NGUI", "DebugLayer", "", "" };

		public int value;

		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int intVal) { return new LayerMask { value = intVal }; }
		public static int NameToLayer(string layerName) { return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(names, layerName); }
		public static string LayerToName(int layer) { return layer >= 0 && layer < 32 ? names[layer] : ""; }
	}

	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32,
		FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
	}

	public struct RaycastHit
	{
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public float distance { get; internal set; }
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
	}

	public struct ContactPoint
	{
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public Collider thisCollider { get; internal set; }
		public Collider otherCollider { get; internal set; }
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
		public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
		public ContactPoint[] contacts { get; internal set; }
		public Vector3 relativeVelocity { get; internal set; }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		/// <summary>The collider's box in its own space; subclasses give it from their shape.</summary>
		internal virtual Bounds LocalBox { get { return new Bounds(Vector3.zero, Vector3.one); } }

		/// <summary>The world-space axis-aligned box around the collider.</summary>
		public Bounds bounds
		{
			get {
				Bounds local = LocalBox;
				Vector3 e = local.extents;
				Bounds world = new Bounds(transform.TransformPoint(local.center), Vector3.zero);
				for (int i = 0; i < 8; i++)
					world.Encapsulate(transform.TransformPoint(local.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
				return world;
			}
		}

		public Rigidbody attachedRigidbody
		{
			get {
				for (Transform t = transform; t != null; t = t.parent) {
					Rigidbody rb = (Rigidbody) t.gameObject.GetComponent(typeof(Rigidbody));
					if (rb) return rb;
				}
				return null;
			}
		}

		internal bool Live { get { return !isDestroyed && enabled && gameObject.activeInHierarchy; } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;
		internal override Bounds LocalBox { get { return new Bounds(center, size); } }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		/// <summary>
		/// Spheres, capsules and meshes are all tested as their box in raycasts and sweeps here,
		/// unlike Unity, which tests each collider's true shape.
		/// </summary>
		internal override Bounds LocalBox { get { return new Bounds(center, Vector3.one * radius * 2.0f); } }
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		public float height = 2.0f;
		public int direction = 1;

		internal override Bounds LocalBox
		{
			get {
				Vector3 size = Vector3.one * radius * 2.0f;
				size[direction] = Math.Max(height, radius * 2.0f);
				return new Bounds(center, size);
			}
		}
	}

	/// <summary>A mesh collider without a mesh: a unit box around its object.</summary>
	public class MeshCollider : Collider
	{
		public bool convex;
	}

	public class Rigidbody : Component
	{
		internal Vector3 force;

		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float mass = 1.0f;
		public float drag;
		public float angularDrag = 0.05f;
		public bool isKinematic;
		public bool useGravity = true;
		public bool freezeRotation;
		public RigidbodyConstraints constraints;

		public void AddForce(Vector3 force) { this.force += force; }
		public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z)); }

		public bool IsSleeping() { return velocity.sqrMagnitude < 0.005f && angularVelocity.sqrMagnitude < 0.005f && force == Vector3.zero; }

		/// <summary>Sweeps the body's colliders along a direction; true when a solid collider lies within the distance.</summary>
		public bool SweepTest(Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity)
		{
			hitInfo = new RaycastHit();
			Collider[] own = gameObject.GetComponentsInChildren<Collider>();
			bool found = false;
			foreach (Collider mine in own.Where(c => c.Live)) {
				Bounds b = mine.bounds;
				foreach (Collider other in Physics.Colliders()) {
					if (other.isTrigger || own.Contains(other) || Physics.Ignored(mine.gameObject.layer, other.gameObject.layer)) continue;
					Bounds grown = other.bounds;
					grown.Expand(b.size);
					if (Physics.RayBox(new Ray(b.center, direction), grown, distance, out float d, out Vector3 n)
						&& (!found || d < hitInfo.distance)) {
						found = true;
						hitInfo = new RaycastHit { collider = other, distance = d, normal = n, point = b.center + direction.normalized * d };
					}
				}
			}
			return found;
		}

		internal void Integrate(float dt)
		{
			// No gravity is ever applied here, though useGravity defaults to true; Unity
			// accelerates each non-kinematic body with useGravity by Physics.gravity every physics
			// step.
			if (isKinematic) { force = Vector3.zero; return; }
			velocity += force / mass * dt;
			force = Vector3.zero;
			if (drag > 0.0f) velocity *= Math.Max(0.0f, 1.0f - drag * dt);
			if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) velocity.x = 0.0f;
			if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) velocity.y = 0.0f;
			if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) velocity.z = 0.0f;
			transform.position += velocity * dt;
			// Only freezeRotation stops rotation here: the FreezeRotation flags of constraints and
			// angularDrag are ignored, whereas Unity honours both.
			if (!freezeRotation && angularVelocity != Vector3.zero)
				transform.rotation = Quaternion.Euler(angularVelocity * Mathf.Rad2Deg * dt) * transform.rotation;
		}
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		public static Vector3 gravity = new Vector3(0.0f, -9.81f, 0.0f);

		static readonly bool[,] ignored = new bool[32, 32];
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
		{
			ignored[layer1, layer2] = ignore;
			ignored[layer2, layer1] = ignore;
		}

		public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return ignored[layer1, layer2]; }

		internal static bool Ignored(int a, int b) { return a >= 0 && b >= 0 && ignored[a, b]; }

		internal static IEnumerable<Collider> Colliders() { return Object.FindObjectsOfType(typeof(Collider)).Cast<Collider>().Where(c => c.Live); }

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(new Ray(origin, direction), out RaycastHit hit, distance, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, distance, layerMask);
		}

		public static bool Raycast(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(ray, out RaycastHit hit, distance, layerMask);
		}

		/// <summary>The nearest collider box on the layers of the mask that the ray enters within the distance.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (Collider c in Colliders()) {
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				if (RayBox(ray, c.bounds, distance, out float d, out Vector3 n) && (!found || d < hitInfo.distance)) {
					found = true;
					hitInfo = new RaycastHit { collider = c, distance = d, normal = n, point = ray.GetPoint(d) };
				}
			}
			return found;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1)
		{
			return Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0
				&& (c.bounds.ClosestPoint(position) - position).sqrMagnitude <= radius * radius).ToArray();
		}

		/// <summary>Slab test: the distance at which the ray enters the box (a ray starting inside misses it).</summary>
		internal static bool RayBox(Ray ray, Bounds box, float maxDistance, out float distance, out Vector3 normal)
		{
			distance = 0.0f;
			normal = Vector3.zero;
			float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
			Vector3 dir = ray.direction.normalized, min = box.min, max = box.max;
			for (int axis = 0; axis < 3; axis++) {
				float o = ray.origin[axis], d = dir[axis];
				if (Math.Abs(d) < 1e-8f) {
					if (o < min[axis] || o > max[axis]) return false;
					continue;
				}
				float t1 = (min[axis] - o) / d, t2 = (max[axis] - o) / d;
				Vector3 n = Vector3.zero;
				n[axis] = d > 0 ? -1.0f : 1.0f;
				if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
				if (t1 > tMin) { tMin = t1; normal = n; }
				tMax = Math.Min(tMax, t2);
			}
			if (tMin > tMax || tMin < 0.0f || tMin > maxDistance) return false;
			distance = tMin;
			return true;
		}

		/// <summary>Moves the rigidbodies, then sends trigger and collision messages for the pairs that overlap.</summary>
		internal static void Step(float dt)
		{
			foreach (Rigidbody rb in Object.FindObjectsOfType(typeof(Rigidbody)).Cast<Rigidbody>()) rb.Integrate(dt);
			Collider[] all = Colliders().ToArray();
			Bounds[] boxes = all.Select(c => c.bounds).ToArray();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < all.Length; i++)
				for (int j = i + 1; j < all.Length; j++) {
					Collider a = all[i], b = all[j];
					Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
					if ((!ra && !rb) || ra == rb || Ignored(a.gameObject.layer, b.gameObject.layer) || !boxes[i].Intersects(boxes[j])) continue;
					now.Add((a, b));
					// A solid pair gets OnCollision messages even when all its rigidbodies are
					// kinematic, unlike Unity, which sends them only when the pair holds a
					// non-kinematic body.
					bool trigger = a.isTrigger || b.isTrigger;
					string phase = touching.Contains((a, b)) ? "Stay" : "Enter";
					if (trigger) { Notify(a, "OnTrigger" + phase, b); Notify(b, "OnTrigger" + phase, a); }
					else { Notify(a, "OnCollision" + phase, Contact(a, b, boxes[j], boxes[i])); Notify(b, "OnCollision" + phase, Contact(b, a, boxes[i], boxes[j])); }
				}
			foreach ((Collider a, Collider b) in touching)
				if (!now.Contains((a, b)) && a.Live && b.Live) {
					if (a.isTrigger || b.isTrigger) { Notify(a, "OnTriggerExit", b); Notify(b, "OnTriggerExit", a); }
					else { Notify(a, "OnCollisionExit", new Collision { collider = b, contacts = new ContactPoint[0] }); Notify(b, "OnCollisionExit", new Collision { collider = a, contacts = new ContactPoint[0] }); }
				}
			touching = now;
		}

		static void Notify(Collider c, string message, object arg)
		{
			Host.SendToScripts(c.gameObject, message, arg);
			Rigidbody rb = c.attachedRigidbody;
			if (rb && rb.gameObject != c.gameObject) Host.SendToScripts(rb.gameObject, message, arg);
		}

		/// <summary>The collision as seen by `self`: one contact at the middle of the overlap, its normal along the
		/// axis of least penetration, pointing from the other collider toward this one.</summary>
		static Collision Contact(Collider self, Collider other, Bounds otherBox, Bounds selfBox)
		{
			Vector3 min = Vector3.Max(selfBox.min, otherBox.min), max = Vector3.Min(selfBox.max, otherBox.max);
			Vector3 overlap = max - min, normal = Vector3.zero;
			int axis = overlap.x <= overlap.y && overlap.x <= overlap.z ? 0 : overlap.y <= overlap.z ? 1 : 2;
			normal[axis] = selfBox.center[axis] >= otherBox.center[axis] ? 1.0f : -1.0f;
			Rigidbody rs = self.attachedRigidbody, ro = other.attachedRigidbody;
			return new Collision {
				collider = other,
				contacts = new[] { new ContactPoint { point = (min + max) * 0.5f, normal = normal, thisCollider = self, otherCollider = other } },
				relativeVelocity = (rs ? rs.velocity : Vector3.zero) - (ro ? ro.velocity : Vector3.zero)
			};
		}

		internal static void Reset()
		{
			Array.Clear(ignored, 0, ignored.Length);
			touching.Clear();
			gravity = new Vector3(0.0f, -9.81f, 0.0f);
		}
	}
}
