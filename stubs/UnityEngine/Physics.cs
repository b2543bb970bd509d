// Stand-in for the Unity engine (UnityEngine): plain physics. Bodies move by their velocity and
// slow by their drag; rays test box colliders. There is no collision detection: the host fills
// a Collision and delivers it with SendMessage("OnCollisionEnter", collision).
using System;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;

		// A velocity change away from the point, fading to 0 at the radius: the force acts for
		// one physics step.
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
		{
			Vector3 away = transform.position - explosionPosition;
			float d = away.magnitude;
			if (d >= explosionRadius) return;
			velocity += away.normalized * (explosionForce * (1f - d / explosionRadius) / mass * Time.fixedDeltaTime);
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
	}

	// An axis-aligned box at the object's position, size times lossyScale.
	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
	}

	public class WheelCollider : Collider
	{
	}

	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;

		public Transform transform
		{
			get { return collider != null ? collider.transform : null; }
		}
	}

	public struct ContactPoint
	{
		public Vector3 point;
		public Vector3 normal;
		public Collider thisCollider;
		public Collider otherCollider;
	}

	public class Collision
	{
		public ContactPoint[] contacts = new ContactPoint[0];
		public Vector3 relativeVelocity;
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);

		public static bool Raycast(Ray ray, float distance)
		{
			RaycastHit hit;
			return Cast(ray.origin, ray.direction, distance, DefaultRaycastLayers, out hit);
		}

		public static bool Raycast(Ray ray, float distance, int layerMask)
		{
			RaycastHit hit;
			return Cast(ray.origin, ray.direction, distance, layerMask, out hit);
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
		{
			Vector3 d = end - start;
			return Cast(start, d.normalized, d.magnitude, layerMask, out hitInfo);
		}

		// Nearest hit first; a ray that starts inside a box does not hit it.
		static bool Cast(Vector3 origin, Vector3 dir, float distance, int layerMask, out RaycastHit hit)
		{
			hit = new RaycastHit();
			bool any = false;
			float best = distance;
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
				BoxCollider box = go.GetComponent<BoxCollider>();
				if (box == null || !box.enabled) continue;
				Vector3 half = Vector3.Scale(box.size, go.transform.lossyScale) * 0.5f;
				Vector3 c = go.transform.position;
				float t;
				if (Enter(origin, dir, c - Abs(half), c + Abs(half), out t) && t <= best)
				{
					best = t;
					any = true;
					hit.point = origin + dir * t;
					hit.distance = t;
					hit.collider = box;
				}
			}
			return any;
		}

		static Vector3 Abs(Vector3 v)
		{
			return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z));
		}

		// Slab test; false when the origin is inside the box or the box is behind.
		static bool Enter(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float t)
		{
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			bool through = Slab(o.x, d.x, min.x, max.x, ref tmin, ref tmax) && Slab(o.y, d.y, min.y, max.y, ref tmin, ref tmax) && Slab(o.z, d.z, min.z, max.z, ref tmin, ref tmax);
			t = tmin;
			return through && tmin <= tmax && tmin > 0f;
		}

		// Narrows the ray's span to the part between the box's faces on one axis.
		static bool Slab(float o, float d, float min, float max, ref float tmin, ref float tmax)
		{
			if (Math.Abs(d) < 1e-9f) return o >= min && o <= max;
			float t1 = (min - o) / d, t2 = (max - o) / d;
			tmin = Math.Max(tmin, Math.Min(t1, t2));
			tmax = Math.Min(tmax, Math.Max(t1, t2));
			return true;
		}
	}
}
