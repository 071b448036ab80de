/*
 * Tests that drive the game as text commands through Program.Command and single Engine.Frame
 * steps, then read the results from scene objects, PlayerPrefs, AudioListener.volume and console
 * output. Every test begins with Start, which points PlayerPrefs at a new temporary file and calls
 * Program.Load, so each test begins from empty saved settings. Level tests also load scene 1 and
 * let six seconds pass before asserting. Parallel runs are turned off because culture,
 * PlayerPrefs, AudioListener and Console.Out are static and shared by all tests.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The jobs of ../shared/JOBS.md, driven as the start program drives them.</summary>
public class GameTests {

	static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

	/// <summary>
	/// Returns the Play label's text, font name and size, plus the Language flag sprite's name, as
	/// one tuple, so a single Assert.Equal checks the whole localized look.
	/// </summary>
	static (string, string, int, string) Play() => (Find<Text>("Play").text, Find<Text>("Play").font.name, Find<Text>("Play").fontSize, Find<Image>("Language").sprite?.name);

	static T[] All<T>() => UnityEngine.Object.FindObjectsOfType<T>();

	/// <summary>
	/// Matches whole names, so spawned copies must be looked up with their "(Clone)" suffix.
	/// </summary>
	static Transform[] Named(string name) => All<Transform>().Where(t => t.name == name).ToArray();

	/// <summary>
	/// Runs the commands in the given order, so "wait 6", "rocket" waits first and then fires.
	/// </summary>
	static void Run(params string[] commands) => Array.ForEach(commands, Program.Command);

	/// <summary>A first run in that system language; with level, scene 1 and its planes in place.</summary>
	static void Start(string culture = "de-DE", bool level = false, int audioOn = 1)
	{
		// The culture is set before Load because a first run takes its language from
		// CurrentUICulture; the French test expects "fr" from "fr-FR".
		CultureInfo.CurrentUICulture = new CultureInfo(culture);
		PlayerPrefs.path = Path.GetTempFileName();
		Program.Load();
		// AudioOn is written after Load so it overrides whatever Load saved, and the volume is
		// reset because an earlier test can leave it at 0.
		PlayerPrefs.SetInt("AudioOn", audioOn);
		AudioListener.volume = 1;
		if (level)
		{
			Engine.LoadLevel(1);
			// High health keeps the mech alive through long waits, and the hit test reads damage
			// as 1000 minus the number of holes.
			Find<Player>("mech").health = 1000;
			Run("wait 6");
		}
	}

	static Transform RocketUntil(string wreck)
	{
		// Fires a rocket every six seconds until a wreck with that name exists, then returns its
		// jet, whose children are the debris parts; the loop only ends once such a wreck appears.
		while (Named(wreck).Length == 0)
			Run("wait 6", "rocket");
		return Named(wreck)[0].FindChild("jet");
	}

	[Fact]
	public void MenuStartSavesDefaultsAndSystemLanguageFadesInAndShowsTheHighScoreOnceSaved()
	{
		Start("fr-FR");
		// An int joined to a string: "1fr" means GyroscopeOn is 1 and language is "fr".
		Assert.Equal("1fr", PlayerPrefs.GetInt("GyroscopeOn") + PlayerPrefs.GetString("language"));
		Assert.Equal(("Jouer", "other", 77, "flag French"), Play());
		Assert.Null(GameObject.Find("BugCounter"));
		Run("wait 3");
		// Three seconds in, the fade-in has finished, so the screen's alpha is 0 to two decimal
		// places.
		Assert.Equal(0, Find<GUITexture>("screen").color.a, 2);
		PlayerPrefs.SetInt("HighScore", 7);
		// The high score is checked only after a second Load, once the score has been saved.
		Program.Load();
		Assert.Equal("7", Find<Text>("BugCounter").text);
	}

	[Fact]
	public void LanguagePanelBlocksOtherPressesAndSetsThePickedLanguage()
	{
		Start("xx");
		// The Audio press comes while the language panel is open, and AudioOn staying 1 shows the
		// panel blocked it.
		Run("press Language", "wait 2", "press Audio");
		Assert.Equal(1, PlayerPrefs.GetInt("AudioOn"));
		Assert.Equal("\uFBFD\uFEB3\uFEAD\uFE8E\uFED3", GameObject.Find("Farsi").transform.FindChild("name").GetComponent<Text>().text);
		Run("press Swedish");
		Assert.Equal(1f, AudioListener.volume);
		Assert.Equal(("Spela", "other", 77, "flag Swedish"), Play());
		Assert.Null(GameObject.Find("LanguagesCanvas"));
		Run("press Language", "press Arabic");
		Assert.Equal(("\uFE90\uFECC\uFEDF", "normal", 112, "flag Arabic"), Play());
	}

	[Fact]
	public void AudioToggleFlipsTheSettingTickAndVolume()
	{
		Start();
		Run("press Audio");
		Assert.Equal((0, "unticked", 0f, Color.black), (PlayerPrefs.GetInt("AudioOn"), Find<Image>("AudioTick").sprite.name, AudioListener.volume, Find<Text>("Audio").color));
		Run("press Audio");
		Assert.Equal((1, "ticked", 1f), (PlayerPrefs.GetInt("AudioOn"), Find<Image>("AudioTick").sprite.name, AudioListener.volume));
	}

	[Fact]
	public void ControlsToggleSaysGyroscopeOrJoystickInTheLanguage()
	{
		Start("pl-PL");
		Run("press Controls");
		Assert.Equal((0, "Dżojstik"), (PlayerPrefs.GetInt("GyroscopeOn"), Find<Text>("Controls").text));
		Run("press Controls");
		Assert.Equal("Żyroskop", Find<Text>("Controls").text);
	}

	[Fact]
	public void PlayFadesOutIgnoresPressesThenLoadsTheLevelAndShowsTheAd()
	{
		Start();
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		// Play is pressed after the fade-in; 1.5 s later the screen and the volume are part way
		// through fading, and the Audio press is ignored.
		Run("wait 3", "press Play", "wait 1.5", "press Audio");
		Assert.InRange(Find<GUITexture>("screen").color.a, 0.1f, 0.9f);
		Assert.InRange(AudioListener.volume, 0.01f, 0.5f);
		Assert.Equal(1, PlayerPrefs.GetInt("AudioOn"));
		// 1.6 s more, 3.1 s after Play, the Game object must exist.
		Run("wait 1.6");
		Assert.NotNull(GameObject.Find("Game"));
		Assert.Contains("interstitial ad was shown", output.ToString());
	}

	[Fact]
	public void MenuMechSwaysBetweenItsLimits()
	{
		Start();
		Transform turret = GameObject.Find("mainbase").transform, rotater = GameObject.Find("rotater").transform;
		float[] yaw = new float[3000], pitch = new float[3000];
		// Engine.Frame runs in the loop's increment, after the read, so sample 0 is the starting
		// pose.
		for (int f = 0; f < 3000; f++, Engine.Frame())
			(yaw[f], pitch[f]) = (turret.localRotation.y, rotater.localRotation.x);
		// These are quaternion components, not degrees: y stays within ±0.12 and x reaches −0.55.
		Assert.Equal((-0.12, 0.12, -0.55), (Math.Round(yaw.Min(), 2), Math.Round(yaw.Max(), 2), Math.Round(pitch.Min(), 2)));
		Assert.True(pitch[^1] > -0.5f);
	}

	[Fact]
	public void LevelRestoresVolumeAndPlanesOrbitFlippingAtTheBand()
	{
		Start(level: true, audioOn: 0);
		Assert.Equal(0f, AudioListener.volume);
		// The plane whose orbit radius is 60; its distance from (0, 0, 200) must stay between 60
		// and 62.5.
		Transform east = All<Plane>().Single(p => p.position.radius == 60).transform;
		// Starts above every expected z, so after 2000 frames it holds the lowest z reached, which
		// must be 180 to 210.
		float lowest = 300;
		for (int f = 0; f < 2000; f++, Engine.Frame())
			lowest = Math.Min(lowest, east.position.z);
		Assert.InRange(Vector3.Distance(east.position, new Vector3(0, 0, 200)), 60f, 62.5f);
		Assert.True(east.FindChild("jet/thrusters/Thruster1").gameObject.activeSelf);
		Assert.InRange(lowest, 180f, 210f);
	}

	[Fact]
	public void PlanesFireBurstsThatHitTheMech()
	{
		Start(level: true);
		Transform[] holes = Named("metalHole(Clone)");
		Assert.All(holes, h => Assert.Equal("mech", h.parent.name));
		Assert.All(All<ParticleSystem>(), p => Assert.InRange(p.startSize, 0.5f, 1.5f));
		// Each hole counts as one lost health point.
		Assert.Equal(1000 - holes.Length, Find<Player>("mech").health);
		Assert.NotEmpty(Named("bullet(Clone)"));
		Assert.Contains("shot", Engine.sounds);
	}

	[Fact]
	public void LastHealthPointFinishesTheGameAndPlanesStopFiring()
	{
		Start(level: true);
		Find<Player>("mech").health = 1;
		Run("wait 0.5");
		Assert.All(All<Plane>(), p => Assert.True(p.quieten));
		int holes = Named("metalHole(Clone)").Length;
		Run("wait 2");
		// After the mech's last point, two more seconds add no holes and leave no bullets.
		Assert.Equal(holes, Named("metalHole(Clone)").Length);
		Assert.Empty(Named("bullet(Clone)"));
	}

	[Fact]
	public void PlaneGoesDownAfterTwentyHitsOrOneRocketAndTheGameSendsAnother()
	{
		Start(level: true);
		for (int h = 0; h < 20; h++)
			Run("hit");
		// Twenty hits bring one plane down: two planes exist and the high score becomes 1.
		Assert.Equal((2, 1), (All<Plane>().Length, PlayerPrefs.GetInt("HighScore")));
		Assert.Contains(All<Plane>(), p => Vector3.Distance(p.transform.position, p.position.transform.position) < 2);
		RocketUntil("destroyedWhole(Clone)");
		Vector3 cam = GameObject.Find("Cam").transform.position;
		Run("wait 0.1");
		// The camera has moved within 0.1 s of the wreck appearing.
		Assert.NotEqual(cam, GameObject.Find("Cam").transform.position);
		Run("wait 10");
		Assert.Empty(Named("destroyedWhole(Clone)"));
	}

	[Fact]
	public void WreckFallsAndLeavesDirtAndThrownDebris()
	{
		Start(level: true);
		RocketUntil("goingdown(Clone)");
		// Steps single frames until the falling wreck is replaced by the destroyed one.
		while (Named("destroyed(Clone)").Length == 0)
			Engine.Frame();
		Assert.Empty(Named("goingdown(Clone)"));
		Assert.Contains(All<ParticleSystem>(), p => p.startSize == 20);
		Transform[] parts = Named("destroyed(Clone)")[0].FindChild("jet").Cast<Transform>().ToArray();
		Vector3[] before = parts.Select(p => p.position).ToArray();
		Run("wait 0.3");
		Assert.NotEqual(new Vector3(0, 9, 195), GameObject.Find("Cam").transform.position);
		Assert.All(parts, p => Assert.False(p.GetComponent<PlanePart>().enabled));
		// Each part is compared with its own earlier position through its index in parts, and must
		// have moved more than 2 units in 0.3 s.
		Assert.All(parts, p => Assert.True(Vector3.Distance(p.position, before[Array.IndexOf(parts, p)]) > 2));
	}

	[Fact]
	public void DebrisPartPlaysItsSoundAndLeavesDirtOnItsFirstTouchOfTerrain()
	{
		Start(level: true);
		Transform jet = RocketUntil("destroyedWhole(Clone)");
		Run("wait 3");
		foreach (Transform part in jet)
		{
			Assert.True(part.GetComponent<AudioSource>().isPlaying);
			// Exactly one size-5 particle system lies within 1 unit of each part, with that part's
			// sound playing.
			Assert.Single(All<ParticleSystem>(), p => p.startSize == 5 && Vector3.Distance(p.transform.position, part.position) < 1);
		}
	}
}
