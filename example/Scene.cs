// The engine's part of a Unity scene: builds its objects, runs frames, turns typed commands into
// touches, buttons and tilt.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Scene {
	public const float Step = 1f / 60f;
	public MainController main;
	public DirtGenerator dirt;
	public GameObject car, brush, prefab;
	public EllipsoidParticleEmitter water;
	public AudioSource sound;
	public Scrollbar bar;
	public MoreGames moreGames;
	public SimpleRotation model;

	// The camera orbits 2 units from the car's centre, outside its 1 x 0.6 x 1.6 box.
	public static Scene Build() {
		// Invariant culture makes float.TryParse in Command and the F2 formatting in Status always
		// use a dot as the decimal mark, whatever the machine's settings are.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		// Reset clears PlayerLoop.objects, so objects from an earlier Build stop receiving frames
		// and spots are counted only for this scene.
		PlayerLoop.Reset();
		Scene s = new Scene();
		// The MainCamera tag is what Camera.main searches for, so the Camera added next is the one
		// the scripts find.
		GameObject camera = new GameObject { tag = "MainCamera" };
		camera.transform.position = new Vector3(0f, 0f, -2f);
		camera.AddComponent<Camera>();
		s.sound = camera.AddComponent<AudioSource>();
		s.main = camera.AddComponent<MainController>();
		s.dirt = camera.AddComponent<DirtGenerator>();
		s.car = new GameObject { tag = "car", layer = 8 };
		s.car.AddComponent<BoxCollider>().size = new Vector3(1f, 0.6f, 1.6f);
		s.main.goModel = s.car.transform;
		s.main.goScreen = new[] { new GameObject(), new GameObject(), new GameObject(), new GameObject() };
		s.brush = new GameObject();
		s.dirt.brush = s.brush.transform;
		// The prefab keeps the dirt tag and stays in PlayerLoop.objects, which is why Spots has to
		// exclude it by reference.
		s.prefab = new GameObject { tag = "dirt" };
		s.dirt.dirtPref = new[] { s.prefab };
		s.water = new GameObject().AddComponent<EllipsoidParticleEmitter>();
		s.water.transform.parent = new GameObject().transform;
		s.dirt.water = new[] { s.water };
		s.dirt.slClean = s.bar = new GameObject().AddComponent<Scrollbar>();
		s.moreGames = new GameObject().AddComponent<MoreGames>();
		s.moreGames.account = "Example Studio";
		s.model = new GameObject().AddComponent<SimpleRotation>();
		s.model.speed = 2f;
		return s;
	}

	/// <summary>
	/// Counts every object tagged dirt, whether it is active or not, other than the prefab itself.
	/// </summary>
	public GameObject[] Spots() => PlayerLoop.objects.Where(g => g.tag == "dirt" && g != prefab).ToArray();

	public void Run(float seconds) {
		// Starting half a step in makes the loop run seconds / Step frames rounded to the nearest
		// whole number, so float drift neither adds nor drops a frame. For example, 0.5 s gives 30
		// frames. Any value of Step / 2 or less runs none.
		for (float t = Step / 2f; t < seconds; t += Step)
			PlayerLoop.Frame(Step);
	}

	static string On(bool value) => value ? "on" : "off";

	public string Status() => $"screen {main.screenN} | spots {Spots().Length} | clean {bar.value:F2} | brush {On(brush.activeSelf)} | water {On(water.emit)}"
		+ $" | sound {On(sound.isPlaying)} | distance {main.distance:F2} | camera {main.transform.position} | model {model.transform.rotation}";

	// Carries out one command and runs a frame; an unknown command or a bad number changes nothing.
	public void Command(string line) {
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// Each word after the first becomes a number, or NaN when it does not parse.
		float[] n = words.Skip(1).Select(w => float.TryParse(w, out float v) ? v : float.NaN).ToArray();
		// The case key is the command word and the count of its numbers, so "touch 300 180"
		// becomes "touch 2". A NaN, an infinity or an empty line gives "", which falls to default.
		switch (words.Length > 0 && n.All(float.IsFinite) ? words[0] + " " + n.Length : "") {
			// The guard rejects fractions such as 1.5. Whole numbers with no screen, such as 7 or
			// -1, still reach SetScreen.
			case "screen 1" when n[0] == (int)n[0]: main.SetScreen((int)n[0]); break;
			case "zoom 1": main.StartZoom(n[0]); break;
			case "stopzoom 0": main.StopZoom(); break;
			case "tilt 1": SensorHelper.rotation = Quaternion.AngleAxis(n[0], Vector3.up); break;
			// The touch stays held through every later frame until release, at the given pixel.
			case "touch 2": Input.held = true; Input.mousePosition = new Vector3(n[0], n[1], 0f); break;
			case "release 0": Input.held = false; break;
			// The key counts as down for one frame only, because Frame resets keyDown at its end.
			case "back 0": Input.keyDown = KeyCode.Escape; break;
			case "exit 0": main.BtnExit_Click(); break;
			case "moregames 0": moreGames.MoreGames_Show(); break;
			// One step is taken off because a frame follows the switch. For example, "wait 1" runs
			// 59 frames here plus 1 below, and "wait 0" runs only the one below.
			case "wait 1": Run(n[0] - Step); break;
			// The return skips the frame and the status line, so the scene is left unchanged.
			default: Console.WriteLine("unknown command or bad number: " + line); return;
		}
		PlayerLoop.Frame(Step);
		Console.WriteLine(Status());
	}

	static void Main() {
		Scene scene = Build();
		// This first frame sends Awake, Start and the first Update to every behaviour before any
		// command is read.
		PlayerLoop.Frame(Step);
		Console.WriteLine(scene.Status());
		string line;
		// The loop ends when a command leads to Application.Quit or when input runs out.
		while (!Application.quitCalled && (line = Console.ReadLine()) != null)
			scene.Command(line);
	}
}
