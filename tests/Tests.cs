/*
 * Exercises the game through Program's host. Each test rebuilds the scene, feeds command lines
 * through Step one frame at a time, and checks texts, colours, positions and flags. The helpers
 * find objects by path, spawn an archer, pass it joystick text and send collisions by instance id.
 * The last test runs a server and a phone as two processes of the same program and polls their
 * printed scenes until each expected state appears.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;
using static Xunit.Assert;
using Object = UnityEngine.Object;

// One class: its tests share the static engine, one at a time.
public class GameTests {
	static T Find<T>(string path) => GameObject.Find(path).GetComponent<T>();
	static string Text(string path) => Find<TextMesh>(path).text;
	static void Steps(params string[] lines) {
		foreach (string line in lines) Program.Step(line);
	}

	[Fact]
	public void JoystickWritesItsSticksMovingRunningAimingAndShooting() {
		Program.Build(false);
		Joystick j = Find<Joystick>("Joystick");
		// From the start point, 100 pixels along y does not set running; 200 along x then does.
		Steps("touch Began 100 240", "touch Moved 100 340");
		False(j.isRunning);
		Steps("touch Moved 300 240");
		Equal("1,0:False:False:", Text("TXT"));
		True(j.isRunning);
		Steps("touch Ended 500 240");
		Equal("0,0:False:False:", Joystick.data);
		False(j.isRunning);
		// These are three frames: both sticks are pressed, then the left lifts while the second
		// touch (id 1 by index) moves, then id 1 is named explicitly as the only touch.
		Steps("touch Began 100 240 Began 600 240", "touch Ended 100 240 Moved 600 240", "touch Moved:1 600 140");
		Equal("0,0:True:False:", Joystick.data);
		Steps("touch Ended:1 600 140");
		Equal("0,0:False:True:", Joystick.data);
		Equal(10, j.force);
		Equal(new Vector2(0, -1), j.arrowDir);
		Steps("");
		False(j.rReleased);
	}

	[Fact]
	public void ScoreboardOpensSlotsInColourAndCounts() {
		Program.Build(true);
		GameManager game = GameManager.instance;
		PlayerUI ui = game.NewPlayer();
		Equal(game.colors[0], Find<SpriteRenderer>("P1/background").color);
		ui.SubArrow();
		ui.AddKill();
		ui.AddKill();
		ui.SubKill();
		Equal("0", Text("P1/nArrows"));
		Equal("1", Text("P1/nKills"));
		for (int i = 0; i < 17; i++) game.NewColor();
		Equal(game.colors[1], game.GetColor());
	}

	[Fact]
	public void BoardSwapsToTheSlotsPastTheEighthEveryThreeSeconds() {
		Program.Build(true);
		for (int i = 0; i < 8; i++) GameManager.instance.NewPlayer();
		UIManager manager = Find<UIManager>("GameManager");
		manager.teste = true;
		Steps("");
		Null(GameObject.Find("P9"));
		// 150 frames of 0.02 seconds make the three seconds after which the board shows the slots
		// past the eighth.
		for (int i = 0; i < 150; i++) Steps("");
		NotNull(GameObject.Find("P9"));
		Null(GameObject.Find("P1"));
		manager.testeUI.nKills = 4;
		manager.testeUI.test = true;
		Steps("");
		Equal("4", Text("P9/nKills"));
	}

	[Fact]
	public void ClickFiresTheTestBowsArrow() {
		Program.Build(true);
		// The null line adds an empty frame after the click, in which the objects the click
		// created run Start.
		Steps("click 400 300", null);
		Equal(new Vector3(40, 0, 0), GameObject.Find("Arrow(Clone)").rigidbody.velocity);
	}

	static PlayerController Archer() {
		Player p = ((GameObject)Object.Instantiate(Find<NetworkManager>("NetworkManager").playerPrefab, new Vector3(), Quaternion.identity)).GetComponent<Player>();
		// Two empty frames let the new player, and anything it spawns, run Start.
		Steps(null, null);
		return Engine.all.Select(g => g.GetComponent<PlayerController>()).Single(c => c != null && c.networkPlayer == p);
	}

	static void Feed(PlayerController archer, string data) {
		// Fills the empty last field of the joystick text with 1.
		archer.networkPlayer.gameObject.SendMessage("ReceiveData", data + "1");
		Steps("");
	}

	static void Hit(GameObject arrow, GameObject other) => Steps("collide " + arrow.GetInstanceID() + " " + other.GetInstanceID());

	/// <summary>
	/// Prefabs are not in Engine.all, so only spawned arrows are returned, oldest first.
	/// </summary>
	static GameObject[] Arrows() => Engine.all.Where(g => g.tag == "Projectile").ToArray();

	[Fact]
	public void ArcherMovesStandsToAimAndShootsItsArrows() {
		Program.Build(true);
		PlayerController archer = Archer();
		Equal("3", Text("P1/nArrows"));
		Feed(archer, "1,0:False:False:");
		Equal(new Vector3(6.1f, 1, 4), archer.transform.position);
		Equal(90, archer.transform.eulerAngles.y, 3);
		Feed(archer, "1,0:True:False:");
		Equal(new Vector3(6.1f, 1, 4), archer.transform.position);
		True(archer.arrow.activeSelf);
		Feed(archer, "0,0:False:True:");
		False(archer.arrow.activeSelf);
		Equal(new Vector3(7.6f, 1, 4), Arrows()[0].transform.position);
		Equal("2", Text("P1/nArrows"));
		Steps(null, null, null);
		Equal(3, Arrows().Length);
		Equal("0", Text("P1/nArrows"));
		// A culture with a decimal comma checks that the joystick text still parses back to the
		// same direction.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		Steps("touch Began 100 240", "touch Moved 160 320");
		Feed(archer, Joystick.data);
		// The drag of (60, 80) pixels has length 100, so 0.8 is its y over its length.
		Equal(0.8f, archer.networkPlayer.dir.y);
	}

	[Fact]
	public void ArrowKillsLandsIsPickedUpAndFallsBackFromTheSky() {
		Program.Build(true);
		PlayerController shooter = Archer(), victim = Archer();
		Feed(shooter, "1,0:False:True:");
		Feed(shooter, "0,0:False:False:");
		GameObject arrow = Arrows()[0];
		// The collide command sends the message without checking positions, so the victim is first
		// placed on the arrow.
		victim.transform.position = arrow.transform.position;
		Hit(arrow, victim.gameObject);
		Equal("1", Text("P1/nKills"));
		Equal(new Vector3(6, 1, 4), victim.transform.position);
		True(Vector3.Distance(arrow.transform.position, victim.transform.position) < 1);
		True(victim.GetComponent<AudioSource>().isPlaying);
		GameObject sky = Arrows()[1];
		Equal(new Vector3(0.04f, 13, 2), sky.transform.position);
		Hit(sky, arrow);
		False(sky.GetComponent<Projectile>().isLethal);
		Hit(sky, GameObject.Find("Ground"));
		Null(sky.rigidbody);
		Hit(sky, victim.gameObject);
		Equal(1, victim.arrowCount - 3);
		DoesNotContain(sky, Engine.all);
		Feed(shooter, "1,0:False:True:");
		// Puts the newest arrow below the ground at y = -6; the next frame should bring it back at
		// y = 13.
		Arrows().Last().transform.position = new Vector3(0, -6, 0);
		Feed(shooter, "0,0:False:False:");
		Equal(13, Arrows().Last().transform.position.y);
	}

	class Peer {
		Process p;
		StringBuilder screen = new StringBuilder();
		public Peer(string role) {
			// Runs this same program as a separate process, with the role as its argument.
			p = Process.Start(new ProcessStartInfo("dotnet", typeof(Program).Assembly.Location + " " + role) { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true });
			p.OutputDataReceived += (s, e) => { lock (screen) screen.AppendLine(e.Data); };
			p.BeginOutputReadLine();
			p.BeginErrorReadLine();
		}
		public void Say(string line) => p.StandardInput.WriteLine(line);
		/// <summary>
		/// Sends show every 200 ms, at most 150 times (30 seconds), and passes done the lines
		/// printed since the last clear.
		/// </summary>
		public void Until(Func<string[], bool> done) {
			for (int i = 0; i < 150; i++) {
				lock (screen) screen.Clear();
				Say("show");
				Thread.Sleep(200);
				lock (screen) if (done(screen.ToString().Split('\n'))) return;
			}
			throw new TimeoutException();
		}
		public void Quit() => p.Kill();
	}

	/// <summary>
	/// Takes the x of each spawned character. For example, '7 Players/Character(Clone) (6.10, 1.00,
	/// 4.00) ...' split on '(' has the coordinates as its third part, giving 6.10.
	/// </summary>
	static float[] Archers(string[] screen) => screen.Where(l => l.Contains(" Players/Character(Clone) (")).Select(l => float.Parse(l.Split('(')[2].Split(',')[0])).ToArray();

	[Fact]
	public void PhoneJoinsTheServerAndDrivesItsArcher() {
		// A fresh folder keeps other registrations out of the host list; both child processes
		// inherit the variable.
		Environment.SetEnvironmentVariable("MASTER_SERVER_FOLDER", Directory.CreateTempSubdirectory().FullName);
		Peer server = new Peer("server"), phone = new Peer("phone");
		try {
			phone.Say("click 50 50");
			phone.Until(s => s[0].StartsWith("[Refresh"));
			server.Say("click 50 50");
			server.Until(s => Archers(s).Length == 1);
			phone.Say("click 50 50");
			phone.Until(s => s.Any(l => l.StartsWith("[GGJ]")));
			phone.Say("click 150 25");
			server.Until(s => Archers(s).Length == 2);
			phone.Say("touch Began 100 240");
			phone.Say("touch Moved 300 240");
			server.Until(s => Archers(s).Any(x => x > 7));
		}
		finally {
			server.Quit();
			phone.Quit();
		}
	}
}
