// The scenes "Menu" and "Main", built in code with the values a scene file would hold.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Register must run before Application.LoadLevel. Each builder makes every object anew on each
/// load, after LoadLevel has destroyed the previous top-level objects.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Rooms in a row along x, 5 apart; door N stands in the corridor between rooms N-1 and N.
	/// </summary>
	public static readonly string[] RoomNames = { "Washroom", "Bridge", "FloorTerminal", "BigGateStore", "EngineStore", "ReaktorStore", "ReaktorRoom", "EngineRoom", "GateRoom" };
	/// <summary>
	/// Sets the starting crew count label, and startRooms in MainScene needs an entry for each
	/// name.
	/// </summary>
	public static readonly string[] CrewNames = { "Anna", "Ben", "Cleo", "Dave", "Emma", "Finn" };
	/// <summary>
	/// Interface objects go on GuiLayer, which only the GUI camera's mask includes.
	/// </summary>
	const int GuiLayer = 12, CrewLayer = 10;

	public static void Register()
	{
		Host.Levels["Menu"] = MenuScene;
		Host.Levels["Main"] = MainScene;
	}

	static void MenuScene()
	{
		Obj("Start Button", Vector3.zero).AddComponent<LoadGame>();
		GameObject music = Obj("Music", Vector3.zero);
		music.AddComponent<MainMusic>();
		Audio(music, "theme").Play();
	}

	static void MainScene()
	{
		// Rooms run from x 0 to 40, so x 20 is their middle. With size 12 on the 1000 by 500
		// screen, the view reaches 24 either side (x -4 to 44), which takes in the gate at 42.
		Camera world = Obj("Main Camera", new Vector3(20, 0, -10)).AddComponent<Camera>();
		world.gameObject.tag = "MainCamera";
		world.orthographicSize = 12;
		// The world camera takes every layer but GuiLayer, and the viewport camera takes only
		// layer 0. A camera lookup by GuiLayer therefore finds only the GUI camera.
		world.cullingMask = ~(1 << GuiLayer);
		Camera gui = Obj("GUI Camera", Vector3.zero, layer: GuiLayer).AddComponent<Camera>();
		gui.orthographicSize = 1;
		gui.cullingMask = 1 << GuiLayer;
		GameObject view = Obj("Viewport Camera", new Vector3(40, 0, -10));
		view.AddComponent<Camera>().cullingMask = 1;
		UIViewport viewport = view.AddComponent<UIViewport>();
		viewport.topLeft = Obj("Viewport Top Left", new Vector3(30, 8)).transform;
		viewport.bottomRight = Obj("Viewport Bottom Right", new Vector3(40, 2)).transform;

		GameObject astar = Obj("A*", Vector3.zero);
		astar.AddComponent<AstarPath>();
		astar.AddComponent<AutoUpdatePath>();

		var rooms = new GameObject[RoomNames.Length];
		// One door fewer than rooms: doors[i - 1] is Door i, and the washroom at index 0 has no
		// door on its left.
		var doors = new Door[rooms.Length - 1];
		for (int i = 0; i < rooms.Length; i++) {
			rooms[i] = Obj(RoomNames[i], new Vector3(5 * i, 0));
			rooms[i].AddComponent<Room>();
			Box(rooms[i], new Vector3(3, 2, 3));
			if (i == 0) continue;
			// Midway between rooms i-1 and i, e.g. Door 1 at x 2.5. Its 0.5-wide box spans 2.25 to
			// 2.75 and misses both 3-wide room boxes, which end at 1.5 and start at 3.5.
			GameObject d = Obj("Door " + i, new Vector3(5 * i - 2.5f, 0));
			Box(d, new Vector3(0.5f, 2, 3));
			Audio(d, "door");
			Door door = doors[i - 1] = d.AddComponent<Door>();
			door.DoorFrame = Obj("DoorFrame", d.transform.position, d);
			Anim(door.DoorFrame, ("DoorOpen", 0.5f, null), ("DoorClose", 0.5f, null));
			door.lockIcon = Lock("Lock " + i, d);
		}

		GameObject gateObj = Obj("Big Gate", new Vector3(42, 0));
		// Each clip's event fires at its end and goes to every component on the gate object,
		// including the BigGate added below.
		Anim(gateObj, ("GateOpen", 2, "OpenFinished"), ("GateClose", 2, "CloseFinished"));
		gateObj.AddComponent<ParticleSystem>();
		Audio(gateObj, "gate");
		BigGate gate = gateObj.AddComponent<BigGate>();
		// Door 8, between the EngineRoom at x 35 and the GateRoom at x 40.
		gate.RoomDoor = doors[7];
		gate.BigGateRoom = rooms[8].GetComponent<Room>();
		gate.AirSound = new AudioClip("air");
		gate.ErrorSound = new AudioClip("error");

		// Both engines sit in the EngineRoom, one unit either side on z. Only the left one gets
		// the exhaust.
		EngineHazard engineL = Engine("L", rooms[7], -1), engineR = Engine("R", rooms[7], 1);
		GameObject exhaust = Obj("Exhaust", engineL.transform.position, engineL.gameObject);
		exhaust.AddComponent<Renderer>();
		exhaust.AddComponent<UVAnimation>();

		GameObject reaktorObj = Obj("Reaktor", rooms[6].transform.position);
		Audio(reaktorObj, "fail");
		ReaktorHazard reaktor = reaktorObj.AddComponent<ReaktorHazard>();
		reaktor.Reaktor = reaktorObj;
		reaktor.Radiation = Obj("Radiation", reaktorObj.transform.position, reaktorObj).AddComponent<ParticleSystem>();
		reaktor.ReaktorRoom = rooms[6].GetComponent<Room>();

		GameObject tank = Obj("Washroom Tank", rooms[0].transform.position);
		Audio(tank, "water");
		WashRoom wash = tank.AddComponent<WashRoom>();
		wash.Water = Obj("Water", tank.transform.position, tank);
		Anim(wash.Water, ("WaterUp", 2, null), ("WaterDown", 2, null));
		wash.WaschRoomRoom = rooms[0].GetComponent<Room>();
		// Door 1, the washroom's only door.
		wash.WaschRoomDoor = doors[0];
		wash.ErrorClip = new AudioClip("error");

		GameObject shipObj = Obj("Ship", Vector3.zero);
		// A source with no clip of its own; the jump and reenter clips are handed to the ship
		// separately.
		Audio(shipObj, null);
		ShipInformation ship = shipObj.AddComponent<ShipInformation>();
		ship.jump = new AudioClip("jump");
		ship.reenter = new AudioClip("reenter");
		// Starting texts, which Program's status line prints until the ship's code changes them.
		ship.StarDestLabel = Label("Jumps Left", "20");
		ship.NextJumpLabel = Label("Next Jump", "0:10");
		ship.RemaingCrewCount = Label("Crew Count", CrewNames.Length.ToString());
		ship.ShipDoorProgressSprite = Progress("Door Control", rooms[2]);
		ship.ShipBigGateProgressSprite = Progress("Gate Control", gateObj);
		ship.ShipEngineProgressSprite = Progress("Engine Control", rooms[7]);
		ship.ShipReaktorProgressSprite = Progress("Reaktor Control", reaktorObj);
		ship.ShipWaschRoomProgressSprite = Progress("Washroom Control", tank);
		ship.Stars1 = Stars("Stars Near");
		ship.Stars2 = Stars("Stars Far");
		GameObject burst = Obj("Burst", Vector3.zero);
		// ShowBursts and HideBursts arrive at each clip's end on this object, where the Burst
		// component is added next.
		Anim(burst, ("BurstStart", 0.5f, "ShowBursts"), ("BurstEnd", 0.5f, "HideBursts"));
		ship.BurstStuff = burst.AddComponent<Burst>();
		ship.BurstStuff.BurstL = Hidden("BurstL", burst);
		ship.BurstStuff.BurstR = Hidden("BurstR", burst);
		ship.HazardL = engineL;
		ship.HazardR = engineR;
		// Created inactive and top-level; Program announces each one once it is active.
		ship.WinScreen = Hidden("WinScreen", null);
		ship.LoserScreen = Hidden("LoserScreen", null);

		GameObject brainObj = Obj("Brain", Vector3.zero);
		MasterBrain brain = brainObj.AddComponent<MasterBrain>();
		brain.Door = brainObj.AddComponent<DoorSolver>();
		brain.BGateSolver = brainObj.AddComponent<BigGateSolver>();
		brain.EnginHazSolver = brainObj.AddComponent<EngineSolver>();
		brain.ReaktSolver = brainObj.AddComponent<ReaktorSolver>();
		BabbleGenerator babble = brain.BabbleGen = brainObj.AddComponent<BabbleGenerator>();
		babble.Templates = Text("Templates");
		babble.TechObjA = Text("TechObjA");
		babble.TechObjB = Text("TechObjB");
		babble.Verbs = Text("Verbs");
		babble.Adjectives = Text("Adjectives");
		brain.ShipInfo = ship;
		brain.Rooms = rooms;
		// The named positions are the room objects themselves, from the Bridge at rooms[1] through
		// the ReaktorStore at rooms[5].
		brain.BridgePos = rooms[1];
		brain.FloorTerminal = rooms[2];
		brain.BigGateStorePos = rooms[3];
		brain.EngineStorePos = rooms[4];
		brain.ReaktorStorePos = rooms[5];
		brain.CrewMembers = new List<CrewMover>();
		// Start room index per crew member: Anna on the Bridge, Ben in the Washroom, Cleo at the
		// FloorTerminal, Dave in the ReaktorRoom, Emma in the EngineRoom and Finn in the GateRoom.
		int[] startRooms = { 1, 0, 2, 6, 7, 8 };
		for (int i = 0; i < CrewNames.Length; i++)
			brain.CrewMembers.Add(Crew(CrewNames[i], rooms[startRooms[i]].transform.position));
	}

	static CrewMover Crew(string name, Vector3 position)
	{
		GameObject g = Obj(name, position, layer: CrewLayer);
		// The controller is a 0.5-wide non-trigger, so room trigger boxes pair with it. The wider
		// trigger box on the same object never pairs with it.
		g.AddComponent<CharacterController>().size = new Vector3(0.5f, 2, 0.5f);
		Box(g, new Vector3(1.5f, 2, 1.5f));
		g.AddComponent<Seeker>();
		Audio(g, "scream");
		Anim(g, ("walk", 1, null), ("idle", 1, null), ("perish", 2, null), ("deadgate", 2, null));
		CrewMover crew = g.AddComponent<CrewMover>();
		crew.speed = 100;
		crew.nextWaypointDistance = 0.2f;
		crew.Sensor = g.AddComponent<MasterSensor>();
		crew.Sensor.Door = Obj("Door Sensor", position, g).AddComponent<DoorSensor>();
		// A separate top-level object on GuiLayer, so Program prints its lines as "Anna says:
		// ...".
		GameObject bubble = Obj(name + " says", position, layer: GuiLayer);
		crew.SpeechBubble = bubble.AddComponent<Bubble>();
		crew.SpeechBubble.FollowTarget = g;
		crew.SpeechBubble.Label = bubble.AddComponent<UILabel>();
		Tweeners(bubble, null);
		return crew;
	}

	static EngineHazard Engine(string side, GameObject room, float z)
	{
		// Offset on z from the room's centre. The side gives the name that Program's engine
		// command finds, Engine L or Engine R.
		GameObject g = Obj("Engine " + side, room.transform.position + new Vector3(0, 0, z));
		g.AddComponent<ParticleSystem>();
		Audio(g, "fail");
		EngineHazard engine = g.AddComponent<EngineHazard>();
		engine.Engine = Obj("Engine Body", g.transform.position, g);
		Anim(engine.Engine, ("run", 5, null));
		engine.Icon = Lock("Overdrive " + side, g);
		engine.EngineRoom = room.GetComponent<Room>();
		return engine;
	}

	static GameObject Obj(string name, Vector3 position, GameObject parent = null, int layer = 0)
	{
		// Layer 0 by default, the only layer the viewport camera sees.
		var g = new GameObject(name) { layer = layer };
		g.transform.position = position;
		// A null parent leaves the object top-level, so LoadLevel destroys it directly. A child
		// goes with its parent.
		g.transform.parent = parent?.transform;
		return g;
	}

	static GameObject Hidden(string name, GameObject parent)
	{
		GameObject g = Obj(name, Vector3.zero, parent);
		// Find and FindObjectsOfType skip an inactive object and its children until it is
		// activated.
		g.SetActive(false);
		return g;
	}

	static void Box(GameObject g, Vector3 size)
	{
		Collider box = g.AddComponent<Collider>();
		// Size is the full extent: overlap compares half the summed sizes, so two 1-wide boxes
		// touch when their centres are under 1 apart.
		box.size = size;
		// Always a trigger, so it pairs only with non-trigger colliders such as a crew member's
		// controller.
		box.isTrigger = true;
	}

	static AudioSource Audio(GameObject g, string clip)
	{
		AudioSource audio = g.AddComponent<AudioSource>();
		audio.clip = clip == null ? null : new AudioClip(clip);
		return audio;
	}

	static void Anim(GameObject g, params (string name, float length, string endEvent)[] clips)
	{
		Animation animation = g.AddComponent<Animation>();
		// Each clip gets at most one event, at its end time: ("GateOpen", 2, "OpenFinished")
		// becomes the event (2, "OpenFinished"). The first clip added is the one a bare Play
		// starts.
		foreach (var clip in clips)
			animation.AddClip(clip.name, clip.length, clip.endEvent == null ? new (float, string)[0] : new[] { (clip.length, clip.endEvent) });
	}

	static void Tweeners(GameObject g, string callWhenFinished)
	{
		// Two tweeners, disabled until played. Only the second carries callWhenFinished, so just
		// one of the pair sends it.
		for (int i = 0; i < 2; i++) {
			UITweener tween = g.AddComponent<UITweener>();
			tween.duration = 0.3f;
			tween.enabled = false;
			tween.eventReceiver = g;
			tween.callWhenFinished = i == 1 ? callWhenFinished : null;
		}
	}

	static LockIcon Lock(string name, GameObject target)
	{
		GameObject g = Obj(name, Vector3.zero, layer: GuiLayer);
		g.AddComponent<UIPanel>().enabled = false;
		// FinishedHide goes to this object, where the LockIcon is added next.
		Tweeners(g, "FinishedHide");
		LockIcon icon = g.AddComponent<LockIcon>();
		icon.FollowTarget = target;
		return icon;
	}

	static UILabel Label(string name, string text)
	{
		UILabel label = Obj(name, Vector3.zero, layer: GuiLayer).AddComponent<UILabel>();
		label.text = text;
		return label;
	}

	static UISprite Progress(string name, GameObject subsystem)
	{
		GameObject g = Obj(name, Vector3.zero, layer: GuiLayer);
		SubsystemIcon icon = g.AddComponent<SubsystemIcon>();
		icon.FollowTarget = subsystem;
		return icon.Progress = g.AddComponent<UISprite>();
	}

	static UVStars Stars(string name)
	{
		// Centred over the rooms at x 20, behind them at z 10.
		GameObject g = Obj(name, new Vector3(20, 0, 10));
		g.AddComponent<Renderer>();
		return g.AddComponent<UVStars>();
	}

	/// <summary>
	/// Reads Babble/name.txt beside the executable; a missing file throws while the scene is built.
	/// </summary>
	static TextAsset Text(string name) =>
		new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Babble", name + ".txt")));
}
