// Stands in for the Unity engine's physics (not a copy of it): each collider covers a box in the
// world from its transform's position, scale and rotation; rays and trigger contacts test boxes.
using System;

namespace UnityEngine {
	public abstract class Collider : Component {
		public bool enabled = true;
		public bool isTrigger;

		internal abstract Vector3 Size();

		/// <summary>
		/// Unlike Unity, which tests each collider's own shape, this stub treats every collider,
		/// spheres and capsules included, as the axis-aligned box that encloses its scaled and
		/// rotated size box.
		/// </summary>
		internal void Box(out Vector3 min, out Vector3 max) {
			var t = transform;
			var s = Size();
			Vector3 r = t.rotation * new Vector3(1, 0, 0), u = t.rotation * new Vector3(0, 1, 0), f = t.forward;
			float hx = s.x * t.localScale.x / 2, hy = s.y * t.localScale.y / 2, hz = s.z * t.localScale.z / 2;
			var half = new Vector3(
				Math.Abs(r.x) * hx + Math.Abs(u.x) * hy + Math.Abs(f.x) * hz,
				Math.Abs(r.y) * hx + Math.Abs(u.y) * hy + Math.Abs(f.y) * hz,
				Math.Abs(r.z) * hx + Math.Abs(u.z) * hy + Math.Abs(f.z) * hz);
			min = t.position - half;
			max = t.position + half;
		}

		internal bool Overlaps(Collider other) {
			Box(out var a0, out var a1);
			other.Box(out var b0, out var b1);
			return a0.x < b1.x && b0.x < a1.x && a0.y < b1.y && b0.y < a1.y && a0.z < b1.z && b0.z < a1.z;
		}
	}

	public class BoxCollider : Collider {
		public Vector3 size = new Vector3(1, 1, 1);
		internal override Vector3 Size() { return size; }
	}

	public class SphereCollider : Collider {
		public float radius = 0.5f;
		internal override Vector3 Size() { return new Vector3(2 * radius, 2 * radius, 2 * radius); }
	}

	public class CapsuleCollider : Collider {
		public float radius = 0.5f, height = 2;
		internal override Vector3 Size() { return new Vector3(2 * radius, height, 2 * radius); }
	}

	public struct RaycastHit {
		public Collider collider;
	}

	public static class Physics {
		// The nearest enabled non-trigger collider on the ray, skipping those that hold its origin.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit) {
			hit = new RaycastHit();
			float best = float.MaxValue;
			foreach (var c in Engine.Colliders()) {
				// Triggers are always skipped here, whereas Unity's raycasts hit triggers by
				// default.
				if (c.isTrigger) continue;
				c.Box(out var min, out var max);
				float near = 0, far = float.MaxValue;
				for (int i = 0; i < 3 && near <= far; i++) {
					float o = origin[i], d = direction[i];
					if (Math.Abs(d) < 1e-6f) {
						if (o < min[i] || o > max[i]) far = -1;
						continue;
					}
					float t1 = (min[i] - o) / d, t2 = (max[i] - o) / d;
					near = Math.Max(near, Math.Min(t1, t2));
					far = Math.Min(far, Math.Max(t1, t2));
				}
				bool inside = origin.x >= min.x && origin.x <= max.x && origin.y >= min.y && origin.y <= max.y && origin.z >= min.z && origin.z <= max.z;
				if (!inside && near <= far && near < best) {
					best = near;
					hit.collider = c;
				}
			}
			return hit.collider != null;
		}
	}
}
