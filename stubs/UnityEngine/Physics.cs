// Engine stand-in: cameras and a plain 2D physics in the x-y plane (overlap of circles and boxes,
// enter messages once per contact, and ray casts from a camera ray).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 1f;
		public bool orthographic = true;
		public float depth;
		public int cullingMask = -1;
		public Color backgroundColor;
		/// <summary>
		/// This returns the first Camera found, whatever its tag, unlike Unity, which returns only
		/// an enabled camera tagged MainCamera.
		/// </summary>
		public static Camera main { get { return Object.FindObjectOfType<Camera>(); } }

		/// <summary>World units per screen pixel: the orthographic size spans half the screen height.</summary>
		float Unit { get { return orthographicSize * 2f / Screen.height; } }
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * Unit, c.y + (p.y - Screen.height / 2f) * Unit, c.z + p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) / Unit + Screen.width / 2f, (p.y - c.y) / Unit + Screen.height / 2f, p.z - c.z);
		}
		/// <summary>
		/// The ray always points along +z from the mapped point, even when orthographic is false,
		/// unlike Unity, which fans out perspective rays from the camera.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), Vector3.forward); }
	}

	public class Collider : Behaviour
	{
		public bool isTrigger;
		public Vector3 center;
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
		internal virtual Vector3 Extents { get { return Vector3.zero; } }
		internal virtual bool Round { get { return false; } }
		internal Vector3 WorldCenter { get { return transform.TransformPoint(center); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		internal override Vector3 Extents
		{
			get { Vector3 s = transform.lossyScale; return new Vector3(Mathf.Abs(size.x * s.x) / 2f, Mathf.Abs(size.y * s.y) / 2f, 0); }
		}
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		internal override bool Round { get { return true; } }
		internal override Vector3 Extents
		{
			get { Vector3 s = transform.lossyScale; float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)); return new Vector3(r, r, 0); }
		}
	}

	public class Rigidbody : Component
	{
		public bool isKinematic;
		public bool useGravity = true;
		public Vector3 velocity;
		public bool detectCollisions = true;
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
		public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
	}

	public static class Physics
	{
		static HashSet<long> contacts = new HashSet<long>();
		static readonly Dictionary<Rigidbody, Vector3> lastPositions = new Dictionary<Rigidbody, Vector3>();

		static List<Collider> Active()
		{
			return Object.FindObjectsOfType<Collider>().Where(c => c.enabled).ToList();
		}

		static bool Contains(Collider c, Vector3 p)
		{
			Vector3 d = p - c.WorldCenter, e = c.Extents;
			if (c.Round) return d.x * d.x + d.y * d.y <= e.x * e.x;
			return Mathf.Abs(d.x) <= e.x && Mathf.Abs(d.y) <= e.y;
		}

		static bool Overlap(Collider a, Collider b)
		{
			Vector3 d = b.WorldCenter - a.WorldCenter, ea = a.Extents, eb = b.Extents;
			if (a.Round && b.Round) return d.x * d.x + d.y * d.y < (ea.x + eb.x) * (ea.x + eb.x);
			if (a.Round || b.Round)
			{
				Collider circle = a.Round ? a : b, box = a.Round ? b : a;
				Vector3 c = circle.WorldCenter, bc = box.WorldCenter, be = box.Extents;
				float nx = Mathf.Clamp(c.x, bc.x - be.x, bc.x + be.x) - c.x, ny = Mathf.Clamp(c.y, bc.y - be.y, bc.y + be.y) - c.y;
				return nx * nx + ny * ny < circle.Extents.x * circle.Extents.x;
			}
			return Mathf.Abs(d.x) < ea.x + eb.x && Mathf.Abs(d.y) < ea.y + eb.y;
		}

		static long Key(Collider a, Collider b) { int x = Mathf.Min(a.id, b.id), y = Mathf.Max(a.id, b.id); return ((long)x << 32) | (uint)y; }

		/// <summary>Each frame: a moving body's collider that now overlaps another collider sends the enter message to both, once.</summary>
		internal static void Step()
		{
			List<Collider> all = Active();
			HashSet<long> now = new HashSet<long>();
			foreach (Collider a in all)
			{
				Rigidbody body = a.attachedRigidbody;
				if (body == null || !body.detectCollisions) continue;
				Vector3 p = body.transform.position, last;
				bool moved = !lastPositions.TryGetValue(body, out last) || last != p;
				lastPositions[body] = p;
				if (!moved) continue;
				foreach (Collider b in all)
				{
					if (b == a || b.attachedRigidbody == body || !Overlap(a, b)) continue;
					long key = Key(a, b);
					now.Add(key);
					if (contacts.Contains(key) || a.destroyed || b.destroyed) continue;
					if (a.isTrigger || b.isTrigger)
					{
						a.gameObject.SendMessage("OnTriggerEnter", b, SendMessageOptions.DontRequireReceiver);
						b.gameObject.SendMessage("OnTriggerEnter", a, SendMessageOptions.DontRequireReceiver);
					}
					else
					{
						a.gameObject.SendMessage("OnCollisionEnter", new Collision { collider = b }, SendMessageOptions.DontRequireReceiver);
						b.gameObject.SendMessage("OnCollisionEnter", new Collision { collider = a }, SendMessageOptions.DontRequireReceiver);
					}
				}
			}
			foreach (long key in contacts) if (!now.Contains(key) && StillTouching(key, all)) now.Add(key);
			contacts = now;
			foreach (Rigidbody r in lastPositions.Keys.Where(r => r.destroyed).ToList()) lastPositions.Remove(r);
		}

		static bool StillTouching(long key, List<Collider> all)
		{
			Collider a = all.FirstOrDefault(c => c.id == (int)(key >> 32)), b = all.FirstOrDefault(c => c.id == (int)(uint)key);
			return a != null && b != null && Overlap(a, b);
		}

		/// <summary>The front collider (nearest along the ray) under the ray's point in the x-y plane.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = Mathf.Infinity, int layerMask = -1)
		{
			hit = new RaycastHit();
			Collider best = null;
			float bestDistance = 0;
			foreach (Collider c in Active())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0 || !Contains(c, ray.origin)) continue;
				float d = c.WorldCenter.z - ray.origin.z;
				if (d > maxDistance) continue;
				if (best == null || d < bestDistance) { best = c; bestDistance = d; }
			}
			if (best == null) return false;
			hit = new RaycastHit { collider = best, distance = bestDistance, point = new Vector3(ray.origin.x, ray.origin.y, best.WorldCenter.z) };
			return true;
		}
		public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = -1) { RaycastHit h; return Raycast(ray, out h, maxDistance, layerMask); }

		internal static void Reset() { contacts.Clear(); lastPositions.Clear(); }
	}
}
