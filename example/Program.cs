// The start: does the engine's part for the scripts of src/. It builds the scene in code, runs frames
// and hands on collisions, triggers, key presses and messages typed on standard input, one a line.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;

public static class Scene {
	/// <summary>
	/// Seconds per frame; every Engine.Step from this host uses it, so "wait 1" runs 50 frames.
	/// </summary>
	public const float Frame = 0.02f;

	/// <summary>
	/// Positions are world positions, and setting the parent afterwards does not move the object,
	/// so a child keeps the coordinates given here.
	/// </summary>
	static GameObject Make(string name, float x = 0, float y = 0, float z = 0, GameObject parent = null) {
		GameObject go = new GameObject(name);
		go.transform.position = new Vector3(x, y, z);
		if (parent != null) go.transform.parent = parent.transform;
		return go;
	}

	/// <summary>
	/// A visible object at x 0 with a renderer, used for score squares, titles and end-screen parts
	/// whose material or shown state the scripts change.
	/// </summary>
	static GameObject Shown(string name, Material material, float y = 0) {
		GameObject go = Make(name, 0, y);
		go.AddComponent<MeshRenderer>().material = material;
		return go;
	}

	// Sets the fields named after the given objects, as the inspector does.
	static void Wire(object script, params GameObject[] objects) {
		// Each object's name must equal a public field of the script's type: the square "p1score1"
		// goes into the field p1score1. The same GameObject can be wired into several scripts.
		foreach (GameObject go in objects) script.GetType().GetField(go.name).SetValue(script, go);
	}

	/// <summary>
	/// Makes a parent named name holding one child named "fx"; the child's particle system lasts 1
	/// second and onlyDeactivate is handed to its auto-destruct script. Every child gets the same
	/// name "fx", so Find("fx") returns the one under the first Effect call, "fx group".
	/// </summary>
	static void Effect(string name, bool onlyDeactivate) {
		GameObject fx = Make("fx", 0, 0, 0, Make(name));
		fx.transform.parent.gameObject.AddComponent<CFX_AutodestructWhenNoChildren>();
		fx.AddComponent<ParticleSystem>().duration = 1;
		fx.AddComponent<CFX_AutoDestructShuriken>().OnlyDeactivate = onlyDeactivate;
	}

	// The scene as the engine would load it, then its first frame, where every script starts.
	public static void Build() {
		// AddComponent runs Awake and OnEnable at once, before the fields below are assigned, so
		// scripts can rely on their wired fields only from Start, which runs in the Engine.Step at
		// the end. Tests read materials by these names.
		Material p1Mat = new Material { name = "p1" }, p2Mat = new Material { name = "p2" }, white = new Material { name = "white" };
		Camera mainCam = Make("Main Camera").AddComponent<Camera>();
		mainCam.gameObject.AddComponent<shake>();
		// Start positions. After a restart, the tests expect the players back here with y raised
		// by 0.5.
		GameObject p1 = Make("P1", -4.74f, 0.57f, 1.56f), p2 = Make("P2", 3.48f, -0.56f, -7.21f);
		p1.AddComponent<collide>();
		p1.AddComponent<ThirdPersonUserControl>();
		p2.AddComponent<collide>();
		p2.AddComponent<ThirdPersonUserControl1>();
		GameObject tiles = Make("tiles"), pit = Make("death pit"), end = Make("end screen", -6);
		AudioSource drop = Make("drop").AddComponent<AudioSource>(), rise = Make("rise").AddComponent<AudioSource>();
		// Three tiles, tile1 to tile3, at x 2, 4 and 6 and y -2.39. Each is a child of tiles and
		// shares the same sounds, camera, players and pit.
		for (int i = 1; i <= 3; i++) {
			Fall fall = Make("tile" + i, 2 * i, -2.39f, 0, tiles).AddComponent<Fall>();
			fall.drop = drop;
			fall.riseUp = rise;
			fall.mainCam = mainCam;
			fall.p1 = p1;
			fall.p2 = p2;
			fall.fallRef = pit;
		}

		// Six white squares shared by death and WinController: both get the same objects, so a
		// material set by one is seen by the other.
		GameObject[] squares = new[] { "p1score1", "p1score2", "p1score3", "p2score1", "p2score2", "p2score3" }.Select(n => Shown(n, white)).ToArray();
		death d = pit.AddComponent<death>();
		Wire(d, squares);
		d.p1 = p1;
		d.p2 = p2;
		d.p1Mat = p1Mat;
		d.p2Mat = p2Mat;
		d.playerWinSound = Make("point").AddComponent<AudioSource>();
		d.p1ScoreTitle = Shown("polySurface3", p1Mat);
		d.p2ScoreTitle = Shown("polySurface2", p2Mat);
		d.winner = end;
		d.camcam = mainCam.gameObject;
		d.fallRef = tiles;

		WinController win = end.AddComponent<WinController>();
		win.p1Mat = p1Mat;
		win.p2Mat = p2Mat;
		win.whiteMat = white;
		Wire(win, squares);
		Wire(win, Shown("ethan", white), Shown("winMsg", white), Shown("winMsgPrompt", white));
		Wire(win, new[] { "Count3", "Count2", "Count1", "count_go" }.Select(n => Make(n, 0, -5)).ToArray());
		win.deathPit = pit;
		win.Player1 = p1;
		win.Player2 = p2;
		win.fallRef = tiles;

		splash water = Make("water").AddComponent<splash>();
		water.splashSrc = water.gameObject.AddComponent<AudioSource>();
		water.splashClip = new[] { "splash1", "splash2", "splash3" }.Select(n => new AudioClip { name = n }).ToArray();
		Make("logo").AddComponent<jiggle>();
		GameObject arrow = Make("arrow");
		arrow.transform.eulerAngles = new Vector3(10, 20, 30);
		arrow.AddComponent<noRotate>();

		GameObject spinner = Make("spinner");
		spinner.AddComponent<CFX2_AutoRotate>();
		Effect("fx group", false);
		Effect("fx pooled", true);
		GameObject burst = Make("burst");
		Make("spark1", 0, 0, 0, burst).AddComponent<ParticleSystem>();
		Make("spark2", 0, 0, 0, burst).AddComponent<ParticleSystem>();
		burst.AddComponent<CFX_ShurikenThreadFix>();
		Make("debris").AddComponent<CFX_Demo_RandomDir>();
		GameObject fxCam = Make("FX Camera", 0, 0, -10);
		fxCam.AddComponent<Camera>();
		fxCam.AddComponent<CFX_Demo_RotateCamera>().rotationCenter = spinner.transform;
		CFX_InspectorHelp help = Make("help").AddComponent<CFX_InspectorHelp>();
		help.Locked = true;
		help.Title = "Effects";
		help.HelpText = "Unlock editing to change the effects.";
		// No Start has run before this step, so the first command a host or test gives begins at
		// frame 2.
		Engine.Step(Frame);
	}
}

public static class Program {
	public static void Main() {
		Scene.Build();
		// Reads commands until end of input. Each trimmed line runs at once, and only wait and key
		// move time on.
		for (string line; (line = Console.ReadLine()) != null; ) Run(line.Trim());
	}

	/// <summary>
	/// First match in creation order. Destroyed objects stay in Engine.objects with destroyed set,
	/// so they are still found.
	/// </summary>
	public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name);

	public static void Run(string line) {
		// Splits off the command word only: "enter P1 / death pit" gives "enter" and "P1 / death
		// pit".
		string[] words = line.Split(' ', 2);
		string command = words[0], rest = words.Length > 1 ? words[1] : "";
		// Rounds to whole frames: "wait 1.3" runs 65 frames of 0.02 s, and "wait 0.005" runs none.
		// A wait whose number fails to parse falls through and is reported as an unknown command.
		if (command == "wait" && float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) {
			for (int i = (int)Math.Round(seconds / Scene.Frame); i > 0; i--) Engine.Step(Scene.Frame);
			return;
		}
		// The key is seen by exactly one frame, since Step clears the pressed keys when it ends.
		if (command == "key" && rest != "") {
			Engine.Press(rest);
			Engine.Step(Scene.Frame);
			return;
		}
		// Names are parted by " / " with spaces, so names such as "death pit" can hold single
		// spaces.
		string[] names = rest.Split(" / ");
		string other = names.Length > 1 ? names[1] : "";
		GameObject a = Find(names[0]), b = Find(other);
		bool pair = command is "enter" or "stay" or "exit" or "trigger";
		// Unknown words are reported before any object is looked at. Show, send and menu need only
		// the first object; the four pair commands need both.
		if (!pair && command is not ("show" or "send" or "menu")) {
			Console.WriteLine("unknown command: " + line);
		} else if (a == null || pair && b == null) {
			Console.WriteLine("no such object: " + (a == null ? names[0] : other));
		} else if (command == "show") {
			Show(a);
		} else if (command == "send") {
			// Here the text after " / " is a method name, called with no argument on every script
			// of a.
			a.SendMessage(other);
		} else if (command == "menu") {
			// Calls every method, private ones too, whose ContextMenu item equals the text after "
			// / ", on each script of a.
			foreach (MonoBehaviour script in a.GetComponents<MonoBehaviour>())
				foreach (MethodInfo m in script.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (m.GetCustomAttribute<ContextMenu>()?.menuItem == other) m.Invoke(script, null);
		} else if (command == "trigger") {
			// Each side hears of the other: a gets a Collider for b, and b one for a.
			a.SendMessage("OnTriggerEnter", new Collider { gameObject = b });
			b.SendMessage("OnTriggerEnter", new Collider { gameObject = a });
		} else {
			// enter, stay and exit become OnCollisionEnter, OnCollisionStay and OnCollisionExit,
			// sent to both objects with the other as the collision's object.
			string message = "OnCollision" + char.ToUpper(command[0]) + command.Substring(1);
			a.SendMessage(message, new Collision { gameObject = b });
			b.SendMessage(message, new Collision { gameObject = a });
		}
	}

	/// <summary>
	/// Prints one line of state; a destroyed object prints only "gone".
	/// </summary>
	static void Show(GameObject go) {
		if (go.destroyed) {
			Console.WriteLine(go.name + ": gone");
			return;
		}
		Transform t = go.transform;
		string text = go.name + ": active=" + go.activeSelf + " pos=" + t.position + " rot=" + t.eulerAngles + " scale=" + t.localScale;
		Renderer renderer = go.GetComponent<Renderer>();
		if (renderer != null) text += " material=" + renderer.material?.name + " shown=" + renderer.enabled;
		ParticleSystem ps = go.GetComponent<ParticleSystem>();
		if (ps != null) text += " alive=" + ps.IsAlive(true) + " emission=" + ps.enableEmission;
		foreach (MonoBehaviour script in go.GetComponents<MonoBehaviour>()) {
			string type = script.GetType().Name;
			// Lists only public number, bool, char and string fields declared by the script's own
			// class, statics included. enabled is inherited, so it is added below, and only when
			// false.
			foreach (FieldInfo f in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly))
				if (f.FieldType.IsPrimitive || f.FieldType == typeof(string))
					text += " " + type + "." + f.Name + "=" + Convert.ToString(f.GetValue(script), CultureInfo.InvariantCulture);
			if (!script.enabled) text += " " + type + ".enabled=False";
		}
		Console.WriteLine(text);
	}
}
