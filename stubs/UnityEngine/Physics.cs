// Stand-in for the Unity engine (not Unity): box colliders on layers, ray casts, and rigid bodies
// that fall, take explosion forces and report their first contact with each collider.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public struct LayerMask {
	public int value;
	public static implicit operator int(LayerMask m) => m.value;
	public static implicit operator LayerMask(int v) => new LayerMask { value = v };
}

/// <summary>An axis-aligned box.</summary>
public class Collider : Component {
	public Vector3 center;
	public Vector3 size = Vector3.one;
	/// <summary>
	/// Bounds ignore rotation and scale here, while Unity's BoxCollider turns and scales with its
	/// transform.
	/// </summary>
	internal Vector3 min => transform.position + center - size / 2;
	internal Vector3 max => transform.position + center + size / 2;

	internal bool Overlaps(Collider o)
	{
		for (int i = 0; i < 3; i++)
			if (min[i] > o.max[i] || max[i] < o.min[i])
				return false;
		return true;
	}

	internal Vector3 Closest(Vector3 p) => new Vector3(Math.Clamp(p.x, min.x, max.x), Math.Clamp(p.y, min.y, max.y), Math.Clamp(p.z, min.z, max.z));

	/// <summary>
	/// A ray starting inside a box hits it at distance 0 here; Unity's Raycast skips colliders that
	/// contain the ray's origin.
	/// </summary>
	internal bool Hit(Vector3 o, Vector3 d, out float near, out Vector3 normal)
	{
		near = 0;
		normal = Vector3.zero;
		float far = float.MaxValue;
		for (int i = 0; i < 3; i++)
		{
			if (MathF.Abs(d[i]) < 1e-6f)
			{
				if (o[i] < min[i] || o[i] > max[i])
					return false;
				continue;
			}
			float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
			if (t1 > t2)
				(t1, t2) = (t2, t1);
			if (t1 > near)
			{
				near = t1;
				float s = -MathF.Sign(d[i]);
				normal = new Vector3(i == 0 ? s : 0, i == 1 ? s : 0, i == 2 ? s : 0);
			}
			far = MathF.Min(far, t2);
			if (near > far)
				return false;
		}
		return true;
	}
}

public class BoxCollider : Collider {
}

public struct RaycastHit {
	public Vector3 point, normal;
	public float distance;
	public Collider collider;
}

public struct ContactPoint {
	public Vector3 point;
}

public class Collision {
	public Collider collider;
	public ContactPoint[] contacts;
}

public class Rigidbody : Component {
	public Vector3 velocity;
	public float mass = 1;
	/// <summary>
	/// Never cleared, so each collider gives a body one OnCollisionEnter for good; Unity sends it
	/// again after the two separate and touch anew.
	/// </summary>
	internal HashSet<Collider> entered = new();

	public void AddExplosionForce(float force, Vector3 position, float radius, float upwardsModifier = 0)
	{
		Vector3 away = transform.position - (position - Vector3.up * upwardsModifier);
		if (away.magnitude < radius)
			velocity += away.normalized * (force * (1 - away.magnitude / radius) * Time.deltaTime / mass);
	}
}

public static class Physics {
	public static Vector3 gravity = new Vector3(0, -9.81f, 0);

	public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
	{
		hitInfo = default;
		Vector3 d = direction.normalized;
		foreach (Collider c in Object.FindObjectsOfType<Collider>().Where(c => c.enabled && (layerMask & 1 << c.gameObject.layer) != 0))
		{
			if (c.Hit(origin, d, out float dist, out Vector3 normal) && dist <= maxDistance && (!hitInfo.collider || dist < hitInfo.distance))
				hitInfo = new RaycastHit { point = origin + d * dist, normal = normal, distance = dist, collider = c };
		}
		return hitInfo.collider;
	}

	/// <summary>Bodies fall and land on top of static colliders; OnCollisionEnter goes to all scripts, enabled or not.</summary>
	internal static void Step()
	{
		foreach (Rigidbody b in Object.FindObjectsOfType<Rigidbody>())
		{
			Collider mine = b.GetComponent<Collider>();
			b.velocity += gravity * Time.deltaTime;
			b.transform.position += b.velocity * Time.deltaTime;
			foreach (Collider other in Object.FindObjectsOfType<Collider>().Where(o => mine && o != mine && o.enabled && mine.Overlaps(o)))
			{
				if (!other.GetComponent<Rigidbody>())
				{
					b.transform.position += Vector3.up * (other.max.y - mine.min.y);
					if (b.velocity.y < 0)
						b.velocity = Vector3.zero;
				}
				if (b.entered.Add(other))
				{
					Collision col = new Collision { collider = other, contacts = new[] { new ContactPoint { point = other.Closest(b.transform.position) } } };
					foreach (MonoBehaviour script in b.GetComponents<MonoBehaviour>())
						Engine.Call(script, "OnCollisionEnter", col);
				}
			}
		}
	}
}
