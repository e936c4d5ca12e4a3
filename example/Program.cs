// The start: does the engine's part for the game's scripts (levels, input, frames) and prints what the screen shows.
using System;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

static class Program
{
	static TextWriter screen;
	static string lastShown = "";
	static int hits, shots;
	static float lastAmmo;

	static void Main()
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		screen = Console.Out;
		Console.SetOut(new ExceptionsOnly());   // the scripts' own log lines stay quiet; exceptions go to stderr
		Levels.RegisterAll();
		Application.LoadLevel(Levels.BootName);
		EngineHost.Step();

		// Boot screen: wait for "TAP TO START", then click.
		Run(300, () => Levels.Loader.textDescription.Text == "TAP TO START");
		Say("click");
		Click();
		Run(10, () => Application.loadedLevelName == Levels.GarageName);

		// Garage: tap the level node where the map camera shows it, then confirm.
		Step(5);
		Vector3 at = Levels.NodeScreenPosition();
		Say("tap level node at " + at.x.ToString("F0") + "," + at.y.ToString("F0"));
		Input.SetMousePosition(at);
		Click();
		Say("mission type " + GUIControllerGarage.GameType + ", confirm");
		Levels.ConfirmButton.Click();
		Run(300, () => Application.loadedLevelName == Levels.MissionName);

		// Mission: drive at the nearest beetle and fire when it is ahead, until the end screen or 90 s.
		lastAmmo = -1;
		for (int frame = 0; frame < 90 * 30; frame++)
		{
			Drive();
			EngineHost.Step();
			Track();
			if (frame % 30 == 29) ShowMission(frame / 30 + 1);
			if (Levels.Game != null && Levels.Game.btn_EndConfirm.gameObject.activeSelf)
			{
				ShowMission(frame / 30 + 1);
				Say("end screen: " + Levels.Game.text_EndTitle.Text + ", pay" + Levels.Game.text_AmountOfPoints.Text);
				return;
			}
		}
		Say("frame limit reached");
	}

	static void Drive()
	{
		Transform body = PlayerOsiris.transform;
		Transform target = Nearest(body);
		float turn = 0, move = 0.3f;
		bool fire = false;
		if (body != null && target != null)
		{
			Vector3 to = target.position - body.position;
			to.y = 0;
			float angle = Vector3.Angle(body.forward, to) * Mathf.Sign(Vector3.Dot(body.right, to));
			turn = Mathf.Clamp(angle / 20f, -1f, 1f);
			move = to.magnitude > 40 ? 0.6f : to.magnitude < 15 ? -0.3f : 0f;
			fire = Mathf.Abs(angle) < 6 && to.magnitude < 120;
		}
		Input.SetAxis("Move Vertical", move);
		Input.SetAxis("Look Horizontal", turn);
		Input.SetButton("Fire", fire);
	}

	static Transform Nearest(Transform from)
	{
		if (from == null || SpawnEvent.Me == null) return null;
		Transform best = null;
		foreach (Transform t in SpawnEvent.Me.EnemyListBeetle)
			if (t != null && (best == null || (t.position - from.position).sqrMagnitude < (best.position - from.position).sqrMagnitude)) best = t;
		return best;
	}

	static void Track()
	{
		if (GameController.PlayerAmmo < lastAmmo)
		{
			shots += (int)(lastAmmo - GameController.PlayerAmmo);
			if (GameController.HitEnemy) hits++;
		}
		lastAmmo = GameController.PlayerAmmo;
	}

	static void ShowMission(int second)
	{
		GameController g = Levels.Game;
		if (g == null) return;
		Say(string.Format("{0,3}s banner '{1}' | fuel {2:F2} armour {3:F2} ammo {4} heat {5:F2} | {6} | beetles {7} killed {8} | shots {9}, hits {10}",
			second, g.Text_Warning.Text, g.Hover_Slider_Fuel.Value, g.Hover_Slider_Armor.Value, g.Hover_Text_Ammo.Text,
			g.Hover_Slider_Overheat.Value, g.text_KillCountHover.Text, SpawnEvent.Me.EnemyListBeetle.Count, SpawnEvent.EnemiesKilled, shots, hits)
			+ (g.PanelManager.CurrentPanel != null && g.PanelManager.CurrentPanel.name == "End Panel"
				? string.Format(" | end '{0}' gems{1} {2} pay{3}", g.text_EndTitle.Text, g.text_Gems.Text, g.text_EnemiesKilled.Text, g.text_AmountOfPoints.Text) : ""));
	}

	// Runs frames until done() or the limit, printing the level's texts and sliders when they change (once a second at most).
	static void Run(int limit, Func<bool> done)
	{
		for (int i = 0; i < limit && !done(); i++)
		{
			EngineHost.Step();
			if (i % 10 == 0 || done()) Show();
		}
		Show();
	}

	static void Step(int n)
	{
		for (int i = 0; i < n; i++) EngineHost.Step();
	}

	static void Show()
	{
		if (Application.loadedLevelName == Levels.MissionName) return;   // the mission has its own line
		var sb = new StringBuilder("[" + Application.loadedLevelName + "]");
		foreach (SpriteText t in UnityEngine.Object.FindObjectsOfType<SpriteText>())
			if (t.Text != "" && (t.transform.parent == null || t.transform.parent.GetComponent<UISlider>() == null)) sb.Append(" \"" + t.Text + "\"");
		foreach (UISlider s in UnityEngine.Object.FindObjectsOfType<UISlider>())
			sb.Append(" " + s.name + "=" + s.Value.ToString("F2"));
		if (sb.ToString() != lastShown) Say(lastShown = sb.ToString());
	}

	static void Click()
	{
		Input.SetMouseButton(0, true);
		EngineHost.Step();
		Input.SetMouseButton(0, false);
		EngineHost.Step();
	}

	static void Say(string line)
	{
		screen.WriteLine(string.Format("{0,6:F2}s  {1}", Time.time, line));
	}

	// The scripts print a lot through Debug.Log; only exceptions (the message bus logs them there) are passed on.
	sealed class ExceptionsOnly : TextWriter
	{
		public override Encoding Encoding { get { return Encoding.UTF8; } }
		public override void WriteLine(string value) { if (value != null && value.Contains("Exception")) Console.Error.WriteLine(value); }
		public override void WriteLine(object value) { WriteLine(value == null ? null : value.ToString()); }
	}
}
