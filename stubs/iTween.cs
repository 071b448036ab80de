// Replacement for the iTween store asset, written from this project's calls: Hash, FadeTo and
// MoveBy, each run as a component added to its target, on the engine's frames.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {

	/// <summary>
	/// iTween itself defines many more ease types than these three, and a missing easetype there
	/// means easeOutExpo, while this stub leaves progress linear.
	/// </summary>
	public enum EaseType { linear, easeInQuad, easeInOutQuad }

	private Hashtable args;
	private bool fade;
	private float from;
	private float elapsed;
	private float moved;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable hash = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			hash[args[i]] = args[i + 1];
		return hash;
	}

	public static void FadeTo(GameObject target, Hashtable args) => Launch(target, args, true);

	public static void MoveBy(GameObject target, Hashtable args) => Launch(target, args, false);

	private static void Launch(GameObject target, Hashtable args, bool fade)
	{
		foreach (iTween running in target.GetComponents<iTween>())
			if (running.fade == fade)
				running.enabled = false;
		iTween tween = target.AddComponent<iTween>();
		tween.args = args;
		tween.fade = fade;
		if (fade)
			tween.from = target.GetComponent<GUITexture>().color.a;
	}

	private float Get(string key) => args.ContainsKey(key) ? Convert.ToSingle(args[key]) : 0;

	void Update ()
	{
		elapsed += Time.deltaTime;
		float p = elapsed / Get("time");
		if ("pingPong".Equals(args["loopType"]))
			p = 1 - Math.Abs(1 - p % 2);
		else if (p >= 1)
		{
			p = 1;
			enabled = false;
		}
		switch (args["easetype"])
		{
			case EaseType.easeInQuad: p = p * p; break;
			case EaseType.easeInOutQuad: p = p < 0.5f ? 2 * p * p : 1 - 2 * (1 - p) * (1 - p); break;
		}
		if (fade)
		{
			GetComponent<GUITexture>().color.a = from + (Get("alpha") - from) * p;
		}
		else
		{
			transform.Translate(Vector3.up * (Get("y") * p - moved));
			moved = Get("y") * p;
		}
	}
}
