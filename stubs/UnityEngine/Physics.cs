// Stand-in for the Unity engine: plain physics. Colliders are world boxes (scaled, not rotated); each fixed
// step moves Rigidbodies and sends trigger messages; rays ignore triggers and colliders they start inside.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

[Flags]
public enum CollisionFlags { None = 0, CollidedSides = 1, CollidedAbove = 2, CollidedBelow = 4 }

public struct LayerMask {
	/// <summary>
	/// Layer names come from this fixed list, not from project settings as in Unity; a name that is
	/// not in it gives -1, as in Unity.
	/// </summary>
	static readonly string[] names = {"Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Interactable", "WallCast"};
	int mask;

	public static implicit operator int (LayerMask m) { return m.mask; }
	public static implicit operator LayerMask (int m) { return new LayerMask { mask = m }; }
	public static int NameToLayer (string layerName) { return Array.IndexOf(names, layerName); }
}

public struct Bounds { public Vector3 min, max; }

public struct Ray {
	public Vector3 origin, direction;
	public Ray (Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
}

public struct RaycastHit {
	public Vector3 point;
	public float distance;
	public Collider collider;
	public Transform transform { get { return collider?.transform; } }
}

public class Collider : Component {
	bool isEnabled = true;
	public bool isTrigger;
	public Vector3 center;
	internal virtual Vector3 dims { get { return Vector3.one; } }
	internal bool on { get { return enabled && gameObject.activeInHierarchy; } }

	// Turned off, it leaves its trigger pairs without an exit, and enters them anew when it is back.
	public bool enabled { get { return isEnabled; } set { isEnabled = value; if (!value) Physics.Drop(this); } }
	void OnDisable () { Physics.Drop(this); }

	public Bounds bounds {
		get {
			Vector3 c = transform.TransformPoint(center), e = Vector3.Scale(dims, transform.lossyScale) / 2;
			return new Bounds { min = c - e, max = c + e };
		}
	}

	public Rigidbody attachedRigidbody {
		get {
			Transform t = transform;
			while (t != null && t.GetComponent<Rigidbody>() == null) t = t.parent;
			return t == null ? null : t.GetComponent<Rigidbody>();
		}
	}

	public Vector3 ClosestPointOnBounds (Vector3 p) {
		Bounds b = bounds;
		return new Vector3(Mathf.Clamp(p.x, b.min.x, b.max.x), Mathf.Clamp(p.y, b.min.y, b.max.y), Mathf.Clamp(p.z, b.min.z, b.max.z));
	}

	public bool Raycast (Ray ray, out RaycastHit hit, float maxDistance) {
		float t = Cast(ray.origin, ray.direction);
		hit = t >= 0 && t <= maxDistance ? new RaycastHit { collider = this, distance = t, point = ray.origin + ray.direction * t } : new RaycastHit();
		return hit.collider != null;
	}

	// Distance along d to the box, or -1 when missed or when o is inside.
	float Cast (Vector3 o, Vector3 d) {
		Bounds b = bounds;
		float[] O = {o.x, o.y, o.z}, D = {d.x, d.y, d.z}, lo = {b.min.x, b.min.y, b.min.z}, hi = {b.max.x, b.max.y, b.max.z};
		float near = 0, far = float.MaxValue;
		bool inside = true;
		for (int i = 0; i < 3; i++) {
			inside &= O[i] > lo[i] && O[i] < hi[i];
			if (D[i] == 0) {
				if (O[i] < lo[i] || O[i] > hi[i]) return -1;
				continue;
			}
			float a = (lo[i] - O[i]) / D[i], c = (hi[i] - O[i]) / D[i];
			near = Math.Max(near, Math.Min(a, c));
			far = Math.Min(far, Math.Max(a, c));
		}
		return inside || near > far ? -1 : near;
	}
}

public class BoxCollider : Collider {
	public Vector3 size = Vector3.one;
	internal override Vector3 dims { get { return size; } }
}

public class SphereCollider : Collider {
	public float radius = 0.5f;
	internal override Vector3 dims { get { return Vector3.one * radius * 2; } }
}

public class CapsuleCollider : Collider {
	public float radius = 0.5f, height = 2;
	internal override Vector3 dims { get { return new Vector3(radius * 2, Math.Max(height, radius * 2), radius * 2); } }
}

public class CharacterController : CapsuleCollider {
	public bool isGrounded { get; private set; }
	public CollisionFlags collisionFlags { get; private set; }

	// Translates; landing on a solid collider from above stops it on top.
	public CollisionFlags Move (Vector3 motion) {
		// Walls and ceilings never stop the move, so it never slides and never reports
		// CollidedSides or CollidedAbove, unlike Unity's controller, which sweeps the capsule and
		// collides on every side.
		transform.position += motion;
		float lift = Physics.Land(this, motion.y);
		transform.position += Vector3.up * lift;
		isGrounded = lift > 0;
		return collisionFlags = isGrounded ? CollisionFlags.CollidedBelow : CollisionFlags.None;
	}
}

public class Rigidbody : Component {
	public Vector3 velocity;
	public float mass = 1, drag;

	public void AddForce (Vector3 force) { velocity += force / mass * Time.fixedDeltaTime; }
}

public static class Physics {
	public static Vector3 gravity = new Vector3(0, -9.81f, 0);
	static HashSet<(Collider, Collider)> pairs = new HashSet<(Collider, Collider)>();

	internal static void Drop (Collider c) { pairs.RemoveWhere(p => p.Item1 == c || p.Item2 == c); }

	static List<Collider> All () { return Object.FindObjectsOfType<Collider>().Where(c => c.enabled).ToList(); }

	public static bool Raycast (Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance = float.PositiveInfinity, int layerMask = -5) {
		hit = new RaycastHit();
		foreach (Collider c in All().Where(c => !c.isTrigger && (layerMask & 1 << c.gameObject.layer) != 0)) {
			if (c.Raycast(new Ray(origin, direction), out RaycastHit h, maxDistance) && (hit.collider == null || h.distance < hit.distance)) hit = h;
		}
		return hit.collider != null;
	}
	public static bool Raycast (Ray ray, out RaycastHit hit, float maxDistance, int layerMask) { return Raycast(ray.origin, ray.direction, out hit, maxDistance, layerMask); }
	public static bool Linecast (Vector3 start, Vector3 end, out RaycastHit hit, int layerMask) { return Raycast(start, end - start, out hit, (end - start).magnitude, layerMask); }

	// How far the body must rise to stand on a solid collider whose top it passed in a move of dy.
	internal static float Land (Collider body, float dy) {
		Bounds b = body.bounds;
		float lift = 0;
		foreach (Collider s in All().Where(s => !s.isTrigger && s.transform.root != body.transform.root)) {
			Bounds o = s.bounds;
			if (b.min.x < o.max.x && b.max.x > o.min.x && b.min.z < o.max.z && b.max.z > o.min.z && b.min.y < o.max.y && b.min.y - dy >= o.max.y - 0.01f)
				lift = Math.Max(lift, o.max.y - b.min.y);
		}
		return lift;
	}

	internal static void Step (float dt) {
		foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>()) {
			rb.velocity += gravity * dt;
			rb.velocity *= Mathf.Clamp01(1 - rb.drag * dt);
			rb.transform.position += rb.velocity * dt;
			float lift = rb.GetComponentsInChildren<Collider>().Where(c => c.on && !c.isTrigger).Select(c => Land(c, rb.velocity.y * dt)).DefaultIfEmpty(0).Max();
			if (lift > 0) {
				rb.transform.position += Vector3.up * lift;
				rb.velocity.y = 0;
			}
		}
		List<(Collider c, Bounds b)> all = All().Select(c => (c, c.bounds)).ToList();
		HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
		for (int i = 0; i < all.Count; i++) {
			for (int j = i + 1; j < all.Count; j++) {
				Bounds a = all[i].b, b = all[j].b;
				// Sends trigger messages for any overlapping pair that holds a trigger, with or
				// without a Rigidbody, unlike Unity, which needs a Rigidbody on one of the two.
				if ((all[i].c.isTrigger || all[j].c.isTrigger) && all[i].c.gameObject != all[j].c.gameObject
					&& a.min.x < b.max.x && a.max.x > b.min.x && a.min.y < b.max.y && a.max.y > b.min.y && a.min.z < b.max.z && a.max.z > b.min.z)
					now.Add((all[i].c, all[j].c));
			}
		}
		foreach ((Collider, Collider) p in now.ToList()) {
			if (p.Item1.on && p.Item2.on) Send(p, pairs.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter");
			else now.Remove(p);
		}
		foreach ((Collider, Collider) p in pairs.Except(now)) Send(p, "OnTriggerExit");
		pairs = now;
	}

	// To each collider's object, and to its Rigidbody's object when that is another one.
	static void Send ((Collider, Collider) p, string message) {
		foreach ((Collider self, Collider other) in new[] {p, (p.Item2, p.Item1)}) {
			Rigidbody rb = self.attachedRigidbody;
			foreach (GameObject g in new[] {self.gameObject, rb?.gameObject}.Distinct()) {
				if (g != null && g.activeInHierarchy) foreach (Component c in g.components.ToList()) Host.Call(c, message, other);
			}
		}
	}
}
}
