// The host's part, as Unity would do it: registers the scene builders, opens "menu", and turns each
// typed line into frames, taps, stick moves and button presses (README lists the commands).
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	/// <summary>
	/// File that PlayerPrefs is opened on before the first scene loads; the "prefs" command prints
	/// its raw text back.
	/// </summary>
	public const string PrefsFile = "prefs.txt";

	public static void Main()
	{
		PlayerPrefs.Open(PrefsFile);
		Start();
		string line;
		// ReadLine gives null at the end of input, which ends the session.
		while ((line = Console.ReadLine()) != null)
		{
			// When input is piped, the command is echoed so the transcript shows each command just
			// above its output.
			if (Console.IsInputRedirected) Console.WriteLine("> " + line);
			// A bad command does not end the loop: a missing word, a number that will not parse,
			// or no match in First throws, and only the message is printed.
			try { Command(line); }
			catch (Exception e) { Console.WriteLine("cannot do that: " + e.Message); }
		}
	}

	public static void Start()
	{
		Scenes.Register();
		Application.LoadLevel("menu");
		// One frame runs so that the menu's scripts get their Start call before the first command.
		Engine.Frame();
	}

	public static void Command(string line)
	{
		string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return;
		// rest is everything after the first word, trimmed, so a name with spaces survives: "click
		// Button 3" gives rest "Button 3". scene is kept to spot a scene change at the end.
		string rest = line.Trim().Substring(w[0].Length).Trim(), scene = Engine.scene;
		switch (w[0])
		{
			case "call":
				// N is read only when a third word is present; it makes Call look for a
				// one-parameter method instead of one with none.
				Call(w[1], w.Length > 2 ? int.Parse(w[2]) : (int?)null);
				Engine.Frame();
				break;
			case "click":
				// Invokes the button's listeners directly, skipping any hit test; it throws if no
				// active object of that name has a Button.
				Engine.objects.First(g => g.activeInHierarchy && g.name == rest && g.GetComponent<Button>() != null).GetComponent<Button>().onClick.Invoke();
				Engine.Frame();
				break;
			case "key":
				// Enum.Parse throws on an unknown key name. Engine clears the pressed key at the
				// end of the frame, so it is seen for exactly one frame.
				Engine.PressKey(Enum.Parse<KeyCode>(rest));
				Engine.Frame();
				break;
			case "hold":
				// Held for whole frames: Run rounds seconds/0.02, so "hold fire 0.5" keeps the
				// zone down for 25 frames.
				Zone(w[1]).Press(true);
				Engine.Run(float.Parse(w[2]));
				Zone(w[1]).Press(false);
				break;
			case "tap":
				// Press marks the press for the next frame number, so JustUniPressed is true
				// during this single Frame only.
				Zone(w[1]).Press(true);
				Engine.Frame();
				Zone(w[1]).Press(false);
				break;
			case "stick":
				// Only stick 0 exists; it is set, held for S seconds, then recentred to 0, 0.
				TouchStick stick = Controller().GetStick(0);
				stick.Move(float.Parse(w[1]), float.Parse(w[2]));
				Engine.Run(float.Parse(w[3]));
				stick.Move(0, 0);
				break;
			case "wait":
				Engine.Run(float.Parse(w[1]));
				break;
			case "show":
				Show();
				break;
			case "prefs":
				if (File.Exists(PrefsFile)) Console.Write(File.ReadAllText(PrefsFile));
				break;
			default:
				Console.WriteLine("commands: call METHOD [N], click NAME, key NAME, hold ZONE S, tap ZONE, stick X Y S, wait S, show, prefs");
				break;
		}
		// A new scene starts before anyone can touch it.
		if (Engine.scene != scene) Engine.Frame();
	}

	static TouchController Controller() { return GameObject.Find("ControlFreak").GetComponent<TouchController>(); }

	static TouchZone Zone(string name)
	{
		// The names jump, switch and fire map to CNController's constants; any other word must be
		// a number. GetZone indexes a five-slot array, so an id outside 0 to 4 throws.
		int id = name == "jump" ? CNController.ZONE_JUMP : name == "switch" ? CNController.ZONE_SWITCH : name == "fire" ? CNController.ZONE_FIRE : int.Parse(name);
		return Controller().GetZone(id);
	}

	/// <summary>A scene button: the first active script with a public METHOD taking N, if given.</summary>
	static void Call(string method, int? n)
	{
		// ToList takes a snapshot, so objects that the invoked method creates or removes cannot
		// disturb this loop.
		foreach (MonoBehaviour mb in Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<MonoBehaviour>()).ToList())
		{
			MethodInfo m = mb.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
				.FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (n == null ? 0 : 1));
			if (m == null) continue;
			m.Invoke(mb, n == null ? null : new object[] { n.Value });
			return;
		}
		Console.WriteLine("no active script has " + method);
	}

	/// <summary>The active children, with theirs in brackets, to the given depth.</summary>
	static string Shown(Transform t, int depth)
	{
		// The depth limits the nesting. With 3 from the Canvas, for example, the output reads "Hub
		// (TextLevel, Money (Text))", and grandchildren of Money would be dropped.
		return string.Join(", ", Enumerable.Range(0, t.childCount).Select(t.GetChild).Where(c => c.gameObject.activeSelf)
			.Select(c => c.name + (depth > 1 && c.childCount > 0 ? " (" + Shown(c, depth - 1) + ")" : "")));
	}

	/// <summary>
	/// Builds the full path from the root, for example "Canvas/Hub/Money/Text".
	/// </summary>
	static string Path(Transform t) { return t.parent == null ? t.name : Path(t.parent) + "/" + t.name; }

	static void Show()
	{
		Console.WriteLine("scene: " + Engine.scene);
		// Lists the Texts in the order their objects were made.
		foreach (GameObject go in Engine.objects.Where(g => g.activeInHierarchy && g.GetComponent<Text>() != null))
			Console.WriteLine(Path(go.transform) + ": " + go.GetComponent<Text>().text);
		GameObject canvas = GameObject.Find("Canvas");
		if (canvas != null)
			Console.WriteLine("on screen: " + Shown(canvas.transform, 3));
		GameObject player = GameObject.FindWithTag("Player");
		if (player == null) return;
		// Only level scenes have a Player, so the menu and the shop screens stop after the
		// on-screen list.
		Console.WriteLine("player: " + player.transform.position + ", holding slot " + WeaponManager.currentIndexWeapon);
		foreach (GameObject e in GameObject.FindGameObjectsWithTag("Enemy"))
			Console.WriteLine("enemy " + e.name + " at " + e.transform.position + ", hp " + e.GetComponent<EnemyDamage>().health);
		// GUI.draws holds what OnGUI drew during the last frame, because Frame clears it before
		// each OnGUI pass.
		foreach (GUI.Draw d in GUI.draws)
			Console.WriteLine("radar: " + d.texture.name + " " + d.rect + (d.turn != 0 ? " turned " + d.turn.ToString("F0") : ""));
	}
}
