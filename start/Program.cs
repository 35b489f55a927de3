// The start program: builds the game's scene on the Unity stand-in and plays the host's part, one line of standard input a frame.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using UnityEngine;

/// <summary>
/// Builds the game's scene and drives it one frame per loop from text commands. A background thread
/// queues standard input, and Main takes at most one line per frame without waiting, so frames keep
/// running between commands. Step turns a line into that frame's touches, click, collision message
/// or printout of the scene, and then advances the engine. Build clears the scene first, so Build
/// and Step can also be called directly, over and over.
/// </summary>
public static class Program {
	public static void Main(string[] args) {
		Build(args.FirstOrDefault() == "server");
		BlockingCollection<string> lines = new BlockingCollection<string>();
		new Thread(() => {
			// CompleteAdding at the end of input lets the loop below finish once the queue is
			// empty.
			for (string s; (s = Console.ReadLine()) != null; ) lines.Add(s);
			lines.CompleteAdding();
		}) { IsBackground = true }.Start();
		while (!lines.IsCompleted) {
			// With nothing queued, line stays null and an empty frame runs.
			lines.TryTake(out string line);
			if (line == "quit") break;
			Step(line);
			Thread.Sleep(20);
		}
	}

	public static void Build(bool server) {
		Engine.all.Clear();
		new GameObject("Main Camera").AddComponent<Camera>();
		new GameObject("TXT").AddComponent<TextMesh>();
		Joystick joystick = new GameObject("Joystick").AddComponent<Joystick>();
		joystick.right = Stick("right");
		joystick.left = Stick("left");
		GameObject ui = Child(new GameObject("UICamera"), "UI");
		for (int i = 1; i <= 16; i++) {
			GameObject slot = Child(ui, "P" + i);
			slot.SetActive(false);
			PlayerUI p = slot.AddComponent<PlayerUI>();
			p.arrowsText = Child(slot, "nArrows").AddComponent<TextMesh>();
			p.killsText = Child(slot, "nKills").AddComponent<TextMesh>();
			p.background = Child(slot, "background").AddComponent<SpriteRenderer>();
		}
		GameObject manager = new GameObject("GameManager");
		GameManager game = manager.AddComponent<GameManager>();
		// For example, i = 5 gives (5/15, 1/3, 1).
		for (int i = 0; i < 16; i++) game.colors[i] = new Color(i / 15f, i % 4 / 3f, i % 2);
		manager.AddComponent<UIManager>();
		new GameObject("NetworkPlayers");
		new GameObject("Players");
		new GameObject("Ground").tag = "Ground";

		GameObject arrow = new GameObject("Arrow") { tag = "Projectile" };
		arrow.AddComponent<Rigidbody>();
		arrow.AddComponent<Projectile>();
		GameObject character = new GameObject("Character") { tag = "Player" };
		character.AddComponent<Rigidbody>();
		character.AddComponent<AudioSource>();
		character.AddComponent<PlayerController>().projectilePrefab = arrow;
		GameObject bowArrow = Child(Child(character, "bow"), "arrow");
		bowArrow.SetActive(false);
		foreach (GameObject part in new[] { bowArrow, Child(character, "body"), Child(character, "arm"), Child(character, "leg") }) part.AddComponent<MeshRenderer>();
		GameObject player = new GameObject("Player");
		player.AddComponent<NetworkView>();
		player.AddComponent<Player>().player = character;
		// Takes the prefabs and their children out of the live scene, so they get no frames; the
		// network spawns them by these names.
		foreach (GameObject prefab in new[] { arrow, character, player }) Engine.Prefab(prefab);

		NetworkManager network = new GameObject("NetworkManager").AddComponent<NetworkManager>();
		network.playerPrefab = player;
		network.isServer = server;
		new GameObject("Bow").AddComponent<ArrowController>().arrowPrefab = arrow;
	}

	static GameObject Child(GameObject parent, string name) {
		GameObject c = new GameObject(name);
		c.transform.parent = parent.transform;
		return c;
	}

	static GameObject Stick(string name) {
		GameObject s = new GameObject(name);
		Child(s, "Analog");
		Child(s, "Bound");
		return s;
	}

	public static void Step(string line) {
		// The added space leaves an empty last entry, so a touch line of n triples splits into 3n
		// + 2 parts and p.Length / 3 gives n.
		string[] p = (line + " ").Split(' ');
		// Input lasts one frame only.
		Input.touches = new Touch[0];
		Input.click = null;
		try {
			// Without ':id', a touch's finger id is its index; for example, 'Moved:1' keeps id 1
			// when it is the only touch.
			if (p[0] == "touch") Input.touches = Enumerable.Range(0, p.Length / 3).Select(i => new Touch { phase = Enum.Parse<TouchPhase>(p[3 * i + 1].Split(':')[0]), fingerId = int.Parse((p[3 * i + 1] + ":" + i).Split(':')[1]), position = new Vector2(float.Parse(p[3 * i + 2]), float.Parse(p[3 * i + 3])) }).ToArray();
			if (p[0] == "click") Input.click = new Vector2(float.Parse(p[1]), float.Parse(p[2]));
			if (p[0] == "collide") Find(p[1]).SendMessage("OnCollisionEnter", new Collision { transform = Find(p[2]).transform });
			if (p[0] == "show") {
				GUI.drawn.ForEach(Console.WriteLine);
				// The buttons listed are those drawn by the previous frame's OnGUI, since this
				// frame has not run yet.
				foreach (GameObject g in Engine.all.Where(g => g.activeInHierarchy)) Console.WriteLine(g.GetInstanceID() + " " + g.path + " " + g.transform.position + " " + (g.GetComponent<TextMesh>()?.text ?? g.GetComponent<SpriteRenderer>()?.color.ToString() ?? g.GetComponent<MeshRenderer>()?.material.color.ToString()));
				Console.WriteLine("--");
			}
		}
		catch (Exception e) { Console.Error.WriteLine(e.Message); }
		// Runs even after a failed command.
		Engine.Frame();
	}

	/// <summary>
	/// First throws on an unknown id, and Step reports that on standard error.
	/// </summary>
	static GameObject Find(string id) => Engine.all.First(g => g.GetInstanceID() == int.Parse(id));
}
