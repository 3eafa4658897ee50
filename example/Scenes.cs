// The two scenes built in code from blank placeholders, as their scene files would hold them, and the player's taps.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds each scene the way Engine.Load asks for it, through a parameterless builder, then turns
/// typed commands into player input and the active objects into text. Do and Screen look up the
/// GameController by tag each time, so they follow whichever scene is loaded and skip the game-only
/// parts in the menu.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Also printed, with no frame run, for an empty or unknown command.
	/// </summary>
	public const string Help = "commands: start, menu, left S, right S, wait S, shoot, skip, name TEXT";

	/// <summary>
	/// Must run before the first Engine.Step after Application.LoadLevel, since Engine.Load calls
	/// the builder stored under the scene name; registering again just replaces the same two
	/// entries.
	/// </summary>
	public static void Register()
	{
		Engine.RegisterScene("menuScene", Menu);
		Engine.RegisterScene("gameScene", Game);
	}

	/// <summary>
	/// Each new GameObject joins Engine's scene list at once; the position is local to parent, in
	/// the x-z plane, with y kept at 0.
	/// </summary>
	static GameObject Make(string name, Transform parent = null, float x = 0, float z = 0, string tag = "Untagged")
	{
		var o = new GameObject(name) { tag = tag };
		o.transform.SetParent(parent);
		o.transform.localPosition = new Vector3(x, 0, z);
		return o;
	}

	static Text Label(string name, Transform parent = null, string text = "")
	{
		var t = Make(name, parent).AddComponent<Text>();
		t.text = text;
		return t;
	}

	/// <summary>
	/// A cube collider of edge size; Engine.Physics reports a pair only if at least one side is a
	/// trigger, so the UFO's solid box still meets the trigger shots.
	/// </summary>
	static void Box(GameObject o, float size, bool trigger)
	{
		var b = o.AddComponent<BoxCollider>();
		b.size = new Vector3(size, size, size);
		b.isTrigger = trigger;
	}

	// A shot: a root with two children, child 0 moving and hitting under the tag.
	static GameObject Shot(string tag)
	{
		// Only the head carries the tag, Rigidbody and trigger box; the root is merely named after
		// the tag. Engine.Prefab takes root and both children out of the scene, so the shot exists
		// only as a template for Instantiate.
		var root = Make(tag);
		var head = Make("head", root.transform, tag: tag);
		head.AddComponent<Rigidbody>();
		Box(head, 1, true);
		Make("trail", root.transform).AddComponent<MeshRenderer>();
		return Engine.Prefab(root);
	}

	static GameObject Alien(string name, bool animatorOnChild)
	{
		// The scull prefab puts its Animator on a child named body; the other two keep it on the
		// root.
		var a = Make(name);
		(animatorOnChild ? Make("body", a.transform) : a).AddComponent<Animator>();
		return Engine.Prefab(a);
	}

	// The score table: name, score and level of rows 0 to 2.
	static void Table(Transform parent)
	{
		string[] cols = { "name", "score", "level" };
		// Labels are named column plus row number, so row 0, column 1 gives score1; each scoreMenu
		// gets its column in NSL and its row in LAY, both 0 to 2.
		for (int lay = 0; lay < 3; lay++)
			for (int nsl = 0; nsl < 3; nsl++)
			{
				var m = Label(cols[nsl] + (lay + 1), parent).gameObject.AddComponent<scoreMenu>();
				m.NSL = nsl;
				m.LAY = lay;
			}
	}

	static void Menu()
	{
		// A new skybox Material on each load; the Menu object's loadLevel is what the start
		// command looks for.
		RenderSettings.skybox = new Material();
		Make("Menu").AddComponent<loadLevel>();
		Make("Sky").AddComponent<rotateSkybox>();
		Table(null);
	}

	static void Game()
	{
		// The same array goes to GameController, so skyboxes[0] is the skybox the level starts
		// with.
		var sky = new[] { new Material(), new Material(), new Material() };
		RenderSettings.skybox = sky[0];
		var boom = Make("boom");
		boom.AddComponent<boomTime>();
		// boom leaves the scene but stays referenced as the explosion template by the wave, the
		// asteroids, the UFO and GameController.
		Engine.Prefab(boom);

		var ship = Make("Player");
		ship.AddComponent<Rigidbody>();
		Box(ship, 2, true);
		ship.AddComponent<playerDamage>();
		// Tagged so Camera.main finds it; the Camera component itself is added when GameController
		// is wired below, before any frame runs.
		var cam = Make("Main Camera", tag: "MainCamera");
		cam.AddComponent<CameraHandler>().playerT = ship.transform;

		var wave = Make("Horde", z: 60, tag: "EnemyController");
		wave.AddComponent<Rigidbody>();
		var ec = wave.AddComponent<EnemyController>();
		ec.alien = Alien("alien", false);
		ec.ghost = Alien("ghost", false);
		ec.scull = Alien("scull", true);
		ec.alienController = new RuntimeAnimatorController();
		ec.ghostController = new RuntimeAnimatorController();
		ec.scullController = new RuntimeAnimatorController();
		ec.bullet = Shot("bulletE");
		ec.esplosione = boom;

		var meteors = new Asteroide[4];
		for (int i = 0; i < 4; i++)
		{
			// Rocks at x -24, -12, 12 and 24 on the line z 25, between the ship at z 0 and the
			// wave at z 60.
			var a = Make("Asteroid" + (i + 1), x: new[] { -24, -12, 12, 24 }[i], z: 25, tag: "Meteor");
			meteors[i] = a.AddComponent<Asteroide>();
			meteors[i].boom = boom;
			a.AddComponent<rotate>();
			a.AddComponent<Rigidbody>();
			Box(a, 1, true);
			a.AddComponent<MeshRenderer>();
			Make("rock", a.transform).AddComponent<MeshRenderer>();
		}

		var u = Make("UFO", x: 40, z: 60);
		u.AddComponent<ufo>().esplosione = boom;
		u.AddComponent<MeshRenderer>();
		u.AddComponent<AudioSource>();
		// A solid box of edge 3, met by shots only because their heads are triggers.
		Box(u, 3, false);
		u.AddComponent<Rigidbody>();

		for (int i = 1; i <= 3; i++)
		{
			var l = Make("life" + i);
			l.AddComponent<Image>();
			// life1 to life3 get val 1 to 3; Screen lists each one whose Image is enabled.
			l.AddComponent<vitaVisibile>().val = i;
		}
		Make("Sky").AddComponent<rotateSkybox>();

		var panel = Make("levelPanel");
		Label("levelLabel", panel.transform, "LEVEL");
		Label("levelNumber", panel.transform);
		// MenuButton sits inside scoreTable, and GameObject.Find sees only active objects, so the
		// menu command does nothing while the table is hidden.
		var canvas = Make("scoreTable");
		Table(canvas.transform);
		Make("MenuButton", canvas.transform).AddComponent<loadLevel>();
		var insert = Make("insertName");
		var field = Make("NameField", insert.transform).AddComponent<InputField>();
		// Hiding the parent makes NameField inactive in hierarchy too, so the name command finds
		// nothing until insertName is shown.
		insert.SetActive(false);

		// Every field is set during the build, before the Step that first calls Start.
		var gc = Make("GameController", tag: "GameController").AddComponent<GameController>();
		gc.maxLife = 3;
		gc.skyboxes = sky;
		gc.player = ship;
		gc.enemy = ec;
		gc.score = Label("scoreLabel", null, "SCORE");
		gc.pointsText = Label("points");
		gc.levelText = Label("level");
		gc.canvas = canvas;
		gc.camera = cam.AddComponent<Camera>();
		gc.bulletP = Shot("bulletP");
		gc.esplosione = boom;
		gc.joy = Make("Joystick").AddComponent<Joystick>();
		gc.fiammaL = Make("fiammaL", ship.transform);
		gc.fiammaR = Make("fiammaR", ship.transform);
		gc.levelPanel = panel;
		gc.meteors = meteors;
		gc.bonusScoreObj = Make("doublePoints");
		gc.bonusShootObj = Make("doubleShot");
		gc.bonusScoreObj.SetActive(false);
		gc.bonusShootObj.SetActive(false);
		gc.insertName = insert;
		gc.inpField = field;
	}

	// One typed command, as the player's tap, drag or wait.
	public static void Do(string line)
	{
		// At most two parts, the command and the rest of the line, so a name keeps inner spaces; a
		// blank line gives no parts and falls to the default case.
		var w = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
		// Seconds read with invariant culture; a missing or unreadable number gives 0, so wait
		// alone runs no frame.
		float s = w.Length > 1 && float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : 0;
		// Null in the menu scene, where shoot and skip then only advance a frame.
		var gc = GameObject.FindWithTag("GameController")?.GetComponent<GameController>();
		switch (w.FirstOrDefault())
		{
			case "start": GameObject.Find("Menu")?.GetComponent<loadLevel>().StartGame(); break;
			case "menu": GameObject.Find("MenuButton")?.GetComponent<loadLevel>().EndGame(); break;
			// Returns before the closing Step: wait 2.1 runs exactly Math.Round(2.1 / 0.02) = 105
			// frames.
			case "wait": Engine.Run(s); return;
			case "shoot": gc?.Shoot(); break;
			case "skip": gc?.HardShift(); break;
			case "left":
			case "right":
				var joy = GameObject.Find("Joystick")?.GetComponent<Joystick>();
				// The drag point is 50 units left or right of the joystick, so Joystick.deltaX is
				// -50 or 50 for s seconds of frames, then the release sets it back to 0.
				joy?.OnDrag(new PointerEventData { position = new Vector2(joy.transform.position.x + (w[0] == "left" ? -50 : 50), 0) });
				Engine.Run(s);
				joy?.OnPointerUp(new PointerEventData());
				return;
			case "name":
				var f = GameObject.Find("NameField");
				if (!f) break;
				// The whole rest of the line, or an empty string, becomes the field's text before
				// SaveName is called.
				f.GetComponent<InputField>().text = w.Length > 1 ? w[1] : "";
				gc.SaveName();
				break;
			default: Console.WriteLine(Help); return;
		}
		// Every other command advances one frame, so its effect, such as a scene asked for through
		// Application.LoadLevel, shows in the next Screen.
		Engine.Step();
	}

	// What the screen shows, as text.
	public static string Screen()
	{
		var shown = Engine.Active().ToList();
		// Only enabled Text components on active objects, each as name=text in scene order.
		var texts = shown.Select(o => o.GetComponent<Text>()).Where(t => t != null && t.enabled).Select(t => t.name + "=" + t.text);
		var s = FormattableString.Invariant($"[{Engine.sceneName} t={Time.time:F2}s] ") + string.Join(" ", texts);
		var gc = GameObject.FindWithTag("GameController")?.GetComponent<GameController>();
		// In the menu scene only the header and the labels are returned.
		if (gc == null) return s;
		string[] marks = { "levelPanel", "scoreTable", "insertName", "doublePoints", "doubleShot" };
		var lives = shown.Where(o => o.GetComponent<Image>() is Image i && i.enabled && o.name.StartsWith("life"));
		// The UFO object stays active while hidden, so it counts as shown only while its
		// MeshRenderer is enabled.
		var ufo = shown.Where(o => o.name == "UFO" && o.GetComponent<MeshRenderer>().enabled);
		// Marked panels come first in scene order, then lives, then the UFO, as in shown: life1
		// life2; positions print with one decimal in invariant culture.
		return s + "\n  shown: " + string.Join(" ", shown.Select(o => o.name).Where(marks.Contains).Concat(lives.Concat(ufo).Select(o => o.name)))
			+ FormattableString.Invariant($"\n  ship x={gc.player.transform.position.x:F1}  aliens left={gc.enemy.remaning}  wave at {gc.enemy.transform.position}");
	}
}
