// Stand-in for the Unity engine (not Unity): sound, UI, assets, settings and devices as plain state.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine;

public class AudioClip : Object {
}

public class Sprite : Object {
}

public class Font : Object {
}

public class AudioSource : Component {
	public AudioClip clip;
	public float volume = 1;
	public bool isPlaying;

	public void Play()
	{
		isPlaying = true;
		Engine.sounds.Add(clip.name);
	}

	public void PlayOneShot(AudioClip c) => Engine.sounds.Add(c.name);
	public void Stop() => isPlaying = false;
}

public static class AudioListener {
	public static float volume = 1;
}

public class GUITexture : Component {
	public Color color;
	public Rect pixelInset;
}

public class ParticleSystem : Component {
	public float startSize;
}

public class Gyroscope {
	public bool enabled;
}

public static class Input {
	public static Gyroscope gyro = new Gyroscope();
}

public static class Screen {
	/// <summary>
	/// Fixed at 1280 by 720 here; Unity reports the actual screen size.
	/// </summary>
	public static int width => 1280;
	public static int height => 720;
}

public static class Application {
	public static void LoadLevel(int index) => Engine.levelToLoad = index;
}

/// <summary>Kept in the file at path.</summary>
public static class PlayerPrefs {
	public static string path = "PlayerPrefs.txt";
	static string loadedFrom;
	static Dictionary<string, string> prefs;

	static Dictionary<string, string> Prefs
	{
		get
		{
			if (loadedFrom != path)
			{
				loadedFrom = path;
				prefs = File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Split('\t', 2)).ToDictionary(p => p[0], p => p[1]) : new();
			}
			return prefs;
		}
	}

	public static bool HasKey(string key) => Prefs.ContainsKey(key);
	public static int GetInt(string key) => HasKey(key) ? int.Parse(Prefs[key]) : 0;
	public static string GetString(string key) => HasKey(key) ? Prefs[key] : "";
	public static void SetInt(string key, int value) => SetString(key, value.ToString());

	/// <summary>
	/// Writes the file on every set, where Unity keeps changes in memory until Save or quit.
	/// </summary>
	public static void SetString(string key, string value)
	{
		Prefs[key] = value;
		File.WriteAllLines(path, Prefs.Select(p => p.Key + "\t" + p.Value));
	}
}
