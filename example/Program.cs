// The text host: loads "Menu", then takes the player's clicks as typed commands and runs the game
// in real time.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;

const string Help = "commands: start | door N (1-8) | gate | engine L | engine R | reaktor | wash | wait S | quit";
// Last label text printed for each bubble. A bubble is printed only when its text differs, and an
// empty label counts as already said.
var said = new Dictionary<Bubble, string>();
// Screens already reported, so each win or loser screen is announced once, even while it stays
// active.
var shown = new HashSet<GameObject>();

// Levels must be registered first; LoadLevel only logs an error for a name it does not know.
Scenes.Register();
Application.LoadLevel("Menu");
// One frame lets the menu's behaviours run Start before the first command.
Host.Step();
Console.WriteLine(Help);
for (string line; (line = Console.ReadLine()) != null;) {
	string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
	if (w.Length == 0) continue;
	// A missing argument is empty, so a bare "door" looks for "Door " and reports it absent.
	string arg = w.Length > 1 ? w[1] : "";
	(string target, string message) = w[0] switch {
		"start" => ("Start Button", "GoToGame"),
		"door" => ("Door " + arg, "ToggleDoor"),
		"gate" => ("Big Gate", "ToggleBigGate"),
		"engine" => ("Engine " + arg.ToUpperInvariant(), "ToggleOverDriveEngine"),
		"reaktor" => ("Reaktor", "OverdriveReaktor"),
		"wash" => ("Washroom Tank", "FillRoomWithWater"),
		_ => (null, null)
	};
	if (w[0] == "quit") break;
	// The invariant culture reads "0.5" the same under any locale. An unreadable number falls
	// through to the help text.
	if (w[0] == "wait" && float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) Wait(seconds);
	else if (target == null) Console.WriteLine(Help);
	else if (GameObject.Find(target) is GameObject g) {
		// A click is taken within a frame, as Unity reads input, so the frame runs on after it.
		g.SendMessage(message);
		Host.Step();
	}
	else Console.WriteLine("There is no " + target + " here.");
}

// Runs frames paced to real time, printing what the screen shows.
void Wait(float seconds)
{
	var clock = Stopwatch.StartNew();
	// The epsilon keeps float rounding from dropping the last frame: wait 1 at 0.02 s a frame runs
	// 50 frames. Zero or negative waits run none.
	for (int frame = 1; frame * Time.deltaTime <= seconds + 1e-4f; frame++) {
		// Sleeps until this frame's real-time deadline. When behind, Math.Max keeps the argument
		// at zero, because Sleep blocks forever on -1 and throws on other negatives.
		Thread.Sleep(Math.Max(0, (int)(frame * Time.deltaTime * 1000 - clock.ElapsedMilliseconds)));
		Host.Step();
		foreach (Bubble b in UnityEngine.Object.FindObjectsOfType<Bubble>())
			if (said.GetValueOrDefault(b, "") != b.Label.text) Console.WriteLine(b.name + ": " + (said[b] = b.Label.text));
		ShipInformation ship = UnityEngine.Object.FindObjectOfType<ShipInformation>();
		if (ship == null) continue;
		foreach (GameObject screen in new[] { ship.WinScreen, ship.LoserScreen })
			if (screen.activeSelf && shown.Add(screen)) Console.WriteLine(screen.name + " is shown");
		// Every 50 frames is one second at 0.02 s a frame. The count restarts with each Wait, so
		// shorter waits print no status.
		if (frame % 50 == 0) Status(ship);
	}
}

void Status(ShipInformation ship)
{
	string Fill(UISprite s) => (s.fillAmount * 100).ToString("0") + "%";
	// Destroyed crew compare equal to null under the engine's equality, so they drop out with the
	// dead.
	IEnumerable<string> crew = MasterBrain.instance.CrewMembers.Where(c => c != null && !c.isDead)
		.Select(c => c.name + "@" + (c.CurrentRoom == null ? "corridor" : c.CurrentRoom.name));
	Console.WriteLine($"jumps left {ship.StarDestLabel.text} | next jump {ship.NextJumpLabel.text} | crew {ship.RemaingCrewCount.text}"
		+ $" | door {Fill(ship.ShipDoorProgressSprite)} gate {Fill(ship.ShipBigGateProgressSprite)} engine {Fill(ship.ShipEngineProgressSprite)}"
		+ $" reaktor {Fill(ship.ShipReaktorProgressSprite)} wash {Fill(ship.ShipWaschRoomProgressSprite)} | {string.Join(" ", crew)}");
}
