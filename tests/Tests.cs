using System.Linq;
using UnityEngine;
using Xunit;
using static Xunit.Assert;

// The engine is static: the tests stay in one class, which runs them one at a time.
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
		Steps("touch Began 100 240", "touch Moved 100 340");
		Equal(new Vector2(0, 1), j.dir);
		False(j.isRunning);
		Steps("touch Moved 300 240");
		Equal("1,0:False:False:", Text("TXT"));
		True(j.isRunning);
		Steps("touch Ended 300 240");
		Equal(Vector2.zero, j.dir);
		False(j.isRunning);
		Steps("touch Began 600 240", "touch Moved 600 140");
		Equal("0,0:True:False:", Joystick.data);
		Steps("touch Ended 600 140");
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
		Same(ui, Find<PlayerUI>("UICamera/UI/P1"));
		Equal(game.colors[0], Find<SpriteRenderer>("P1/background").color);
		Equal(game.colors[1], game.NewPlayer().background.color);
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
		Equal("P9", manager.testeUI.name);
		Null(GameObject.Find("P9"));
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
		Steps("click 400 300", null);
		GameObject arrow = GameObject.Find("Arrow(Clone)");
		Equal(new Vector3(40, 0, 0), arrow.rigidbody.velocity);
		Equal(0.8f, arrow.transform.position.x, 3);
	}
}
