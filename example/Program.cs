// The start program. It does Unity's part and no more: it builds scene 0 (the menu) and scene 1
// (the level) from code, with blank art (named sprites, fonts and clips), runs frames, reads typed
// commands and prints what a player would see and hear.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Command keeps no references between calls and finds planes, the menu and buttons again by type
/// or name each time, since an object found once can be destroyed or replaced by the next frame.
/// </summary>
public static class Program {

	/// <summary>
	/// Menu() splits this on single spaces and makes one row object per name, so no name may
	/// contain a space; the same name is what "press" takes to pick that row.
	/// </summary>
	public const string Languages = "English Spanish French German Italian Arabic Portuguese Farsi Chinese Japanese Korean Vietnamese Turkish Hindi Thai Russian Swahili Romanian Malaysian Greek Indonesian Polish Dutch Belarusian Danish Hungarian Latvian Lithuanian Norwegian Slovak Slovenian Ukrainian Swedish Bulgarian Czech Croatian Finnish Estonian";

	public static void Main()
	{
		// Makes float.TryParse in "wait" accept a dot and the 0.00 formats in Show print one,
		// whatever the machine's locale.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Load();
		for (string line; (line = Console.ReadLine()) != null;)
			Command(line);
	}

	public static void Load()
	{
		// Index order matters: a game call to Application.LoadLevel(1) reaches Level through
		// scenes[1] at the end of a frame.
		Engine.scenes = new Action[] { Menu, Level };
		Engine.LoadLevel(0);
		Engine.Frame();
	}

	public static void Command(string line)
	{
		// The added space makes Split always return two parts: "show" gives "show" and "", "wait
		// 1.5" gives "wait" and "1.5 ", whose trailing space float.TryParse accepts.
		string[] words = (line.Trim() + " ").Split(' ', 2);
		// OrderBy runs lazily, so with no active Plane the mech is never looked up and plane is
		// null; otherwise the plane nearest the active "mech" object is taken.
		Plane plane = Object.FindObjectsOfType<Plane>().OrderBy(p => Vector3.Distance(p.transform.position, GameObject.Find("mech").transform.position)).FirstOrDefault();
		// Branches are tried in order: "wait" without a number, and "hit" or "rocket" while plane
		// is null, fall through to the last branch, and a blank line prints nothing; "wait" runs
		// round(seconds / 0.02) frames, so "wait 1" gives 50 and "wait 0.01" gives 0, as 0.5
		// rounds to even.
		if (words[0] == "press")
			Press(words[1].Trim());
		else if (words[0] == "wait" && float.TryParse(words[1], out float seconds))
			for (int frame = 0; frame < Math.Round(seconds / Time.deltaTime); frame++)
				Engine.Frame();
		else if (words[0] is "hit" or "rocket" && plane)
		{
			if (words[0] == "hit")
				plane.GotHit();
			else
				plane.HitByRocket();
			Engine.Frame();
		}
		else if (words[0] == "show")
			Show();
		else if (words[0] != "")
			Console.WriteLine(words[0] is "hit" or "rocket" ? "there is no plane" : "unknown command: " + line);
	}

	/// <summary>A tap, as the menu's buttons are wired.</summary>
	static void Press(string name)
	{
		Menu menu = Object.FindObjectsOfType<Menu>().FirstOrDefault();
		GameObject button = GameObject.Find(name);
		// Only language rows have a child named "name" with a Text; for Play, Audio, Controls and
		// Language, FindChild gives null and row stays null.
		Text row = button ? button.transform.FindChild("name")?.GetComponent<Text>() : null;
		if (menu && row)
		{
			menu.LanguageDown(row);
			menu.LanguagePressed(row);
		}
		else if (menu && button && name is "Play" or "Audio" or "Controls" or "Language")
		{
			if (name != "Language")
				menu.ButtonDown(button.GetComponent<Text>());
			// GetMethod with only a name finds public methods, so "Audio" invokes a public
			// AudioClicked with no arguments; "Language" skips ButtonDown above because that
			// object has an Image and no Text.
			typeof(Menu).GetMethod(name + "Clicked").Invoke(menu, null);
		}
		else
			Console.WriteLine("no button " + name + " to press");
	}

	static string Path(Transform t) => t.parent ? Path(t.parent) + "/" + t.name : t.name;

	static Transform Root(Transform t) => t.parent ? Root(t.parent) : t;

	static string Name(Color c) => c.Equals(Color.yellow) ? "yellow" : c.Equals(Color.black) ? "black" : "white";

	/// <summary>Each active object, alike ones of one hierarchy counted together, then what was heard.</summary>
	static void Show()
	{
		// The key is the path, plus the root when that root has children: lone roots of one name
		// share a line with a count such as " x3", while each cloned hierarchy keeps its own
		// lines. Only active objects are listed, so inactive prefabs never show, and each line
		// prints the first member's position and components.
		foreach (IGrouping<(string, Transform), Transform> alike in Object.FindObjectsOfType<Transform>().GroupBy(t => (Path(t), Root(t).children.Count > 0 ? Root(t) : null)))
		{
			string line = alike.Key.Item1 + (alike.Count() > 1 ? " x" + alike.Count() : "") + " " + alike.First().position;
			foreach (Component c in alike.First().GetComponents<Component>())
				line += c switch {
					Text t => $" text \"{t.text}\" font {t.font?.name} size {t.fontSize} {Name(t.color)}",
					Image i => $" sprite \"{i.sprite?.name}\" {Name(i.color)}",
					GUITexture g => $" overlay alpha {g.color.a:0.00}",
					ParticleSystem p => $" particle size {p.startSize:0.00}",
					AudioSource a when a.isPlaying => $" sound {a.clip.name} volume {a.volume:0.00}",
					_ => ""
				};
			Console.WriteLine(line);
		}
		// Engine.sounds holds one clip name per Play or PlayOneShot call, so counts read like
		// "shot x2"; clearing it below limits each report to what was heard since the previous
		// show.
		Console.WriteLine("heard: " + string.Join(", ", Engine.sounds.GroupBy(s => s).Select(s => s.Key + " x" + s.Count())) + $"; volume {AudioListener.volume:0.00}");
		Engine.sounds.Clear();
	}

	/// <summary>
	/// parent is set while the object is still at the origin and localPosition afterwards, so x, y
	/// and z are relative to parent.
	/// </summary>
	static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
	{
		GameObject g = new GameObject(name);
		g.transform.parent = parent;
		g.transform.localPosition = new Vector3(x, y, z);
		return g;
	}

	/// <summary>A template, kept inactive: out of the scene.</summary>
	static GameObject Prefab(string name)
	{
		// Inactive roots are skipped by Find, FindObjectsOfType and Frame, and Wake holds back
		// their Awake; Instantiate activates each copy.
		GameObject g = Make(name);
		g.SetActive(false);
		return g;
	}

	static T Asset<T>(string name) where T : Object, new() => new T { name = name };

	static void Box(GameObject g, Vector3 center, Vector3 size)
	{
		BoxCollider box = g.AddComponent<BoxCollider>();
		box.center = center;
		box.size = size;
	}

	static GameObject Particles(string name)
	{
		GameObject g = Prefab(name);
		g.AddComponent<ParticleSystem>();
		return g;
	}

	static void Menu()
	{
		Make("BugIcon").AddComponent<Image>().sprite = Asset<Sprite>("bug");
		foreach (string name in new[] { "BugCounter", "Play", "Controls", "Audio" })
			Make(name).AddComponent<Text>();
		Sprite ticked = Asset<Sprite>("ticked");
		Make("AudioTick").AddComponent<Image>().sprite = ticked;
		Make("Language").AddComponent<Image>();
		Transform canvas = Make("LanguagesCanvas").transform;
		foreach (string name in Languages.Split(' '))
		{
			GameObject row = Make(name, canvas);
			row.AddComponent<Image>().sprite = Asset<Sprite>("flag " + name);
			Make("name", row.transform).AddComponent<Text>();
		}
		Make("screen").AddComponent<GUITexture>().color = Color.black;
		Make("Camera").AddComponent<GoogleMobileAdsDemoScript>();
		Transform mainbase = Make("mainbase", Make("mech").AddComponent<MenuMech>().transform).transform;
		Make("rotater", mainbase);
		mainbase.localRotation = Quaternion.Euler(-90, 0, 0);
		// While loading is set, AddComponent runs no Awake, so the fields assigned below are in
		// place before Menu's Awake and Start.
		Menu menu = Make("Menu").AddComponent<Menu>();
		menu.ticked = ticked;
		menu.unticked = Asset<Sprite>("unticked");
		menu.normal = Asset<Font>("normal");
		menu.hindi = Asset<Font>("hindi");
		menu.thai = Asset<Font>("thai");
		menu.other = Asset<Font>("other");
	}

	/// <summary>The mech near z 200 and two spawn points, so that the orbits cross the z 215/210 band.</summary>
	static void Level()
	{
		// Layer 8 is the bit that plane.playerMask (1 << 8, that is 256) selects, so ray casts
		// with that mask can hit only this box, as the level's other colliders stay on layer 0.
		GameObject mech = Make("mech", null, 0, 0, 200);
		mech.layer = 8;
		mech.AddComponent<Player>();
		Box(mech, new Vector3(0, 5, 0), new Vector3(6, 10, 6));
		Make("Target", mech.transform, 0, 6, 0);
		Make("Cam", null, 0, 9, 195).AddComponent<WHCameraRandomShaker>();
		// The box spans y -10 to 0 and has no Rigidbody, so Physics.Step treats it as ground and
		// lifts falling unit boxes until their bottoms rest at y 0.
		Box(Make("Terrain"), new Vector3(0, -5, 0), new Vector3(2000, 10, 2000));
		Position south = Make("Position1", null, 0, 30, 60).AddComponent<Position>();
		south.radius = 40;
		Position east = Make("Position2", null, 150, 25, 300).AddComponent<Position>();
		east.radius = 60;
		Game game = Make("Game").AddComponent<Game>();
		game.positions = new[] { south, east };
		game.plane = Aircraft();
	}

	static void Thrusters(Transform jet)
	{
		Transform thrusters = Make("thrusters", jet).transform;
		Make("Thruster1", thrusters, -2, 0, 0);
		Make("Thruster2", thrusters, 2, 0, 0);
	}

	/// <summary>A jet whose children are the parts.</summary>
	static GameObject Debris(string name, GameObject dirt)
	{
		GameObject debris = Prefab(name);
		Transform jet = Make("jet", debris.transform).transform;
		for (int i = 0; i < 4; i++)
		{
			// i * 3 - 4.5 puts the four parts at x -4.5, -1.5, 1.5 and 4.5.
			GameObject part = Make("part" + (i + 1), jet, i * 3 - 4.5f, 0, 0);
			PlanePart script = part.AddComponent<PlanePart>();
			script.dirtImpact = dirt;
			script.maxSize = 5;
			part.AddComponent<Rigidbody>();
			part.AddComponent<AudioSource>().clip = Asset<AudioClip>("crash");
			Box(part, Vector3.zero, Vector3.one);
		}
		return debris;
	}

	static GameObject Aircraft()
	{
		GameObject aircraft = Prefab("plane");
		Plane plane = aircraft.AddComponent<Plane>();
		foreach (string clip in new[] { "engine", "hit", "shot" })
			aircraft.AddComponent<AudioSource>().clip = Asset<AudioClip>(clip);
		// GetComponent returns the first source, engine, as the sources were added in the order
		// engine, hit, shot; setting isPlaying directly, not through Play, shows it in Show but
		// adds nothing to the heard list.
		aircraft.GetComponent<AudioSource>().isPlaying = true;
		Transform jet = Make("jet", aircraft.transform).transform;
		for (int d = 1; d <= 2; d++)
		{
			Make(d == 1 ? "BarrelL" : "BarrelR", jet, d * 3 - 4.5f, -0.5f, 1);
			Transform direction = Make("bulletDirection" + d, jet, d * 3 - 4.5f, -0.5f, 3).transform;
			Make("muzzleflash", direction);
			Make("muzzlelight", direction);
		}
		Thrusters(jet);
		plane.playerMask = 1 << 8;
		plane.bullet = Prefab("bullet");
		plane.bullet.AddComponent<Bullet>();
		plane.metalHole = Prefab("metalHole");
		plane.metalImpact = Particles("metalImpact");
		plane.explosionWhole = Particles("explosionWhole");
		plane.explosionGoingDown = Particles("explosionGoingDown");
		GameObject dirt = Particles("dirtImpact");
		plane.destroyedWhole = Debris("destroyedWhole", dirt);
		plane.goingdown = Prefab("goingdown");
		PlaneGoingDown wreck = plane.goingdown.AddComponent<PlaneGoingDown>();
		Thrusters(Make("jet", plane.goingdown.transform).transform);
		wreck.exposionUpwards = Particles("exposionUpwards");
		wreck.dirtImpact = dirt;
		wreck.destroyed = Debris("destroyed", dirt);
		// Frame runs Start only for enabled behaviours, and Copy copies the public enabled field,
		// so clones of destroyed throw no parts until something enables this component.
		wreck.destroyed.AddComponent<ExplosiveForce2>().enabled = false;
		return aircraft;
	}
}
