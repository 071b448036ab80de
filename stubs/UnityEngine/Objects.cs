// Stand-in for the Unity engine (not Unity): objects, components, transforms, coroutines and the
// frame loop that a host program (example/) drives through Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object {
	internal bool dead;
	public virtual string name { get; set; }

	/// <summary>A destroyed object tests false, as in Unity.</summary>
	public static implicit operator bool(Object o) => o is not null && !o.dead;

	/// <summary>Copies the hierarchy: new components, public fields copied.</summary>
	public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
	{
		GameObject copy = Engine.Copy((GameObject)original, null);
		copy.transform.position = position;
		copy.transform.rotation = rotation;
		copy.SetActive(true);
		return copy;
	}

	public static void Destroy(Object obj, float t = 0) => Engine.destroys.Add((obj, Time.time + t));

	public static T[] FindObjectsOfType<T>() => GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
}

public class GameObject : Object {
	internal static List<GameObject> all = new();
	internal List<Component> components = new();
	public int layer;
	public Transform transform { get; }
	public bool activeSelf { get; private set; } = true;
	public bool activeInHierarchy => activeSelf && (!transform.parent || transform.parent.gameObject.activeInHierarchy);

	public GameObject(string name)
	{
		this.name = name;
		transform = new Transform { owner = this };
		components.Add(transform);
		all.Add(this);
	}

	/// <summary>
	/// Only sets the flag and may run Awake; unlike Unity, no OnEnable or OnDisable is called.
	/// </summary>
	public void SetActive(bool value)
	{
		activeSelf = value;
		Engine.Wake(this);
	}

	public T AddComponent<T>() where T : Component, new()
	{
		T c = new T { owner = this };
		components.Add(c);
		Engine.Wake(this);
		return c;
	}

	public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
	public T[] GetComponents<T>() => components.OfType<T>().ToArray();

	/// <summary>
	/// Matches the whole name only; Unity's Find also accepts a path such as "mech/Target".
	/// </summary>
	public static GameObject Find(string name) => all.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
}

public class Component : Object {
	public bool enabled = true;
	internal bool awoken, started;
	internal GameObject owner;
	public GameObject gameObject => owner;
	public Transform transform => owner.transform;
	public override string name { get => owner.name; set => owner.name = value; }
	public T GetComponent<T>() => owner.GetComponent<T>();
	public T[] GetComponents<T>() => owner.GetComponents<T>();
	public T[] GetComponentsInChildren<T>() => GetComponents<T>().Concat(transform.children.SelectMany(c => c.GetComponentsInChildren<T>())).ToArray();
}

public class Transform : Component, IEnumerable {
	public Vector3 localPosition;
	public Quaternion localRotation = Quaternion.identity;
	/// <summary>
	/// Stored but never used by position or colliders here, unlike Unity, where a parent's scale
	/// scales its children's positions.
	/// </summary>
	public Vector3 localScale = Vector3.one;
	private Transform parentTransform;
	internal List<Transform> children = new();

	internal void Attach(Transform p)
	{
		parentTransform?.children.Remove(this);
		parentTransform = p;
		p?.children.Add(this);
	}

	/// <summary>Setting the parent keeps the world pose.</summary>
	public Transform parent
	{
		get => parentTransform;
		set { Vector3 p = position; Quaternion r = rotation; Attach(value); position = p; rotation = r; }
	}

	public Vector3 position
	{
		get => parent ? parent.position + parent.rotation * localPosition : localPosition;
		set => localPosition = parent ? Quaternion.Inverse(parent.rotation) * (value - parent.position) : value;
	}

	public Quaternion rotation
	{
		get => parent ? parent.rotation * localRotation : localRotation;
		set => localRotation = parent ? Quaternion.Inverse(parent.rotation) * value : value;
	}

	public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }

	public void Translate(Vector3 v) => position += rotation * v;
	public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);
	public void LookAt(Vector3 point) => rotation = Quaternion.LookRotation(point - position);

	public void RotateAround(Vector3 point, Vector3 axis, float angle)
	{
		Quaternion q = Quaternion.AngleAxis(angle, axis);
		position = point + q * (position - point);
		rotation = q * rotation;
	}

	/// <summary>By name or path, inactive ones too.</summary>
	public Transform FindChild(string path)
	{
		Transform t = this;
		foreach (string n in path.Split('/'))
			t = t?.children.FirstOrDefault(c => c.name == n);
		return t;
	}

	public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
}

public class MonoBehaviour : Component {
	public void StartCoroutine(IEnumerator routine)
	{
		Engine.Routine r = new Engine.Routine { owner = this, routine = routine };
		Engine.routines.Add(r);
		r.Step();
	}

	public void StartCoroutine(string method) => StartCoroutine((IEnumerator)Engine.Call(this, method));
}

public class WaitForSeconds {
	internal float seconds;
	public WaitForSeconds(float seconds) { this.seconds = seconds; }
}

public static class Time {
	/// <summary>
	/// Fixed at 0.02 seconds here, so every frame advances time by the same step; Unity's deltaTime
	/// varies from frame to frame.
	/// </summary>
	public static float deltaTime => 0.02f;
	public static float time { get; internal set; }
}

/// <summary>The host's side: scenes, frames and what was heard.</summary>
public static class Engine {
	public static Action[] scenes;
	public static List<string> sounds = new();
	internal static int? levelToLoad;
	internal static bool loading;
	internal static List<(Object obj, float at)> destroys = new();
	internal static List<Routine> routines = new();

	internal class Routine {
		public MonoBehaviour owner;
		public IEnumerator routine;
		public float at;

		public void Step()
		{
			if (routine.MoveNext())
				at = Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0);
			else
				routines.Remove(this);
		}
	}

	internal static object Call(Component c, string method, params object[] args) =>
		c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);

	/// <summary>Awake, once, for active objects; held back while a scene is built.</summary>
	internal static void Wake(GameObject g)
	{
		if (loading || !g.activeInHierarchy)
			return;
		foreach (Component c in g.components.ToList().Where(c => !c.awoken))
		{
			c.awoken = true;
			Call(c, "Awake");
		}
		foreach (Transform t in g.transform)
			Wake(t.gameObject);
	}

	internal static GameObject Copy(GameObject original, Transform parent)
	{
		GameObject g = new GameObject(parent ? original.name : original.name + "(Clone)") { layer = original.layer };
		g.transform.Attach(parent);
		g.SetActive(parent && original.activeSelf);
		foreach (Component c in original.components)
		{
			Component n = c is Transform ? g.transform : (Component)Activator.CreateInstance(c.GetType());
			foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
				f.SetValue(n, f.GetValue(c));
			n.owner = g;
			if (n != g.transform)
				g.components.Add(n);
		}
		foreach (Transform t in original.transform)
			Copy(t.gameObject, g.transform);
		return g;
	}

	static void Kill(GameObject g)
	{
		g.dead = true;
		GameObject.all.Remove(g);
		g.components.ForEach(c => c.dead = true);
		foreach (Transform t in g.transform)
			Kill(t.gameObject);
	}

	public static void LoadLevel(int n)
	{
		GameObject.all.ToList().ForEach(Kill);
		routines.Clear();
		destroys.Clear();
		loading = true;
		scenes[n]();
		loading = false;
		GameObject.all.Where(g => !g.transform.parent).ToList().ForEach(Wake);
	}

	static bool Runs(MonoBehaviour b) => b && b.enabled && b.gameObject.activeInHierarchy;

	public static void Frame()
	{
		Time.time += Time.deltaTime;
		// Coroutines resume before Start and Update here; Unity resumes yield-null and
		// WaitForSeconds coroutines after all Update calls.
		foreach (Routine r in routines.ToList())
		{
			if (!r.owner || !r.owner.gameObject.activeInHierarchy)
				routines.Remove(r);
			else if (r.at <= Time.time)
				r.Step();
		}
		MonoBehaviour[] live = Object.FindObjectsOfType<MonoBehaviour>();
		foreach (MonoBehaviour b in live.Where(b => Runs(b) && !b.started))
		{
			b.started = true;
			Call(b, "Start");
		}
		foreach (MonoBehaviour b in live.Where(b => Runs(b) && b.started))
			Call(b, "Update");
		// Physics runs after Update here, while Unity steps physics before Update, in its
		// FixedUpdate phase.
		Physics.Step();
		foreach ((Object obj, float at) d in destroys.Where(d => d.at <= Time.time).ToList())
		{
			destroys.Remove(d);
			if (d.obj is GameObject g && g)
			{
				g.transform.Attach(null);
				Kill(g);
			}
		}
		if (levelToLoad is int n)
		{
			levelToLoad = null;
			LoadLevel(n);
		}
	}
}
