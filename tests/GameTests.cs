/*
 * Tests that drive the Unity game in steps, one scene at a time. Each test loads a level through
 * Load or LoadMainHeld, then moves time forward by calling Host.Step in loops sized by
 * Time.deltaTime. It reads the outcome through MasterBrain.instance and objects found by name.
 * Instead of waiting for events, tests set timers such as NextJump or Sensor.NextUpdate to
 * DateTime.Now, or set ship control values, so the game acts on the next steps. Brain and Ship
 * only make sense after a level has been loaded.
 */
using System;
using System.Threading;
using UnityEngine;
using Xunit;

// The tests share the one game world, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
	/// <summary>
	/// The expression body reads MasterBrain.instance on every access, so after a reload it gives
	/// whatever instance the new level set.
	/// </summary>
	static MasterBrain Brain => MasterBrain.instance;
	static ShipInformation Ship => Brain.ShipInfo;

	/// <summary>
	/// Scenes.Register runs before LoadLevel, and one Host.Step follows it, so the loaded objects
	/// have run once before a test inspects them.
	/// </summary>
	static void Load(string level)
	{
		Scenes.Register();
		Application.LoadLevel(level);
		Host.Step();
	}

	/// <summary>
	/// Loads Main with every crew member held back from new jobs and chats, so that a test moves
	/// only whom it means to.
	/// </summary>
	static void LoadMainHeld()
	{
		Load("Main");
		foreach (CrewMover c in Brain.CrewMembers) {
			// DateTime.MaxValue means the sensor update and the next babble never come due. A test
			// wakes one member by setting its time to DateTime.Now.
			c.Sensor.NextUpdate = DateTime.MaxValue;
			c.NextBabbleTime = DateTime.MaxValue;
		}
	}

	static void Run(float seconds)
	{
		// The step count is seconds divided by deltaTime, rounded with Math.Round, which rounds
		// halves to even. With a deltaTime of 0.02, Run(1.1f) takes 55 steps. The bound is
		// recomputed on each pass.
		for (int i = 0; i < Math.Round(seconds / Time.deltaTime); i++) Host.Step();
	}

	static bool RunUntil(Func<bool> done, float seconds)
	{
		// Stops as soon as done holds, or after about seconds/deltaTime steps. done is checked
		// once more on return, so a condition met on the last step still counts.
		for (int i = 0; i < seconds / Time.deltaTime && !done(); i++) Host.Step();
		return done();
	}

	/// <summary>
	/// GameObject.Find returns null for an unknown name, so a misspelt name ends in a
	/// NullReferenceException here rather than a failed assertion.
	/// </summary>
	static T Find<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();

	[Fact]
	public void MenuStartLoadsMainAndKeepsTheMusic()
	{
		Load("Menu");
		// A missing Start Button shows the scene changed. Music surviving the load while Brain
		// appears shows the switch to Main.
		GameObject.Find("Start Button").SendMessage("GoToGame");
		Assert.Null(GameObject.Find("Start Button"));
		Assert.NotNull(GameObject.Find("Music"));
		Assert.NotNull(GameObject.Find("Brain"));
	}

	[Fact]
	public void ShipClockJumpsRechargesAndDecidesTheEnd()
	{
		LoadMainHeld();
		Material stars = Ship.Stars1.renderer.material;
		// Setting NextJump to now makes the jump due on the next step. The assertions after it pin
		// the labels and control values one second later.
		Ship.NextJump = DateTime.Now;
		Run(1.1f);
		Assert.Equal("19", Ship.StarDestLabel.text);
		Assert.Equal("0:29", Ship.NextJumpLabel.text);
		Assert.Equal(0.5f, Ship.ShipBigGateControl);
		Assert.Equal(0.3f, Ship.ShipReaktorControl, 4);
		Assert.Equal(0.005f, Ship.ShipBigGateProgressSprite.fillAmount, 4);
		Run(1.5f);
		// The material is taken before the jump, so the same instance shows fast tiling during the
		// burst and slow tiling once it ends.
		Assert.Equal(Ship.Stars1.fastTiling, stars.GetTextureScale("_MainTex").x);
		Assert.True(Ship.BurstStuff.BurstL.activeSelf);
		Run(5);
		Assert.Equal(Ship.Stars1.slowTiling, stars.GetTextureScale("_MainTex").x);
		Assert.False(Ship.BurstStuff.BurstL.activeSelf);

		// Star system 19 with crew alive: the test expects the next jump to show the loser screen.
		Ship.StarSystem = 19;
		Ship.NextJump = DateTime.Now;
		Run(1);
		Assert.True(Ship.LoserScreen.activeSelf);
		Assert.False(Ship.WinScreen.activeSelf);

		// The reload restores all crew. With every member removed, the win screen appears, and a
		// later jump at system 19 must not bring up the loser screen.
		LoadMainHeld();
		foreach (CrewMover c in Brain.CrewMembers) c.RemoveCrewMember();
		Run(2.1f);
		Assert.True(Ship.WinScreen.activeSelf);
		Ship.StarSystem = 19;
		Ship.NextJump = DateTime.Now;
		Run(1);
		Assert.False(Ship.LoserScreen.activeSelf);
	}

	[Fact]
	public void IdleCrewIsSentToARoomAndArrives()
	{
		LoadMainHeld();
		CrewMover walker = Find<CrewMover>("Anna"), dead = Find<CrewMover>("Ben");
		// Only Anna and Ben get a due sensor update. Ben is marked dead with zero dead move speed,
		// so he must not start walking.
		walker.Sensor.NextUpdate = dead.Sensor.NextUpdate = DateTime.Now;
		dead.isDead = true;
		dead.DeadMoveSpeed = 0;
		Run(1.1f);
		// The sensor reschedules itself into the future once it has run.
		Assert.True(walker.Sensor.NextUpdate > DateTime.Now);
		Assert.False(dead.Walking);
		Vector3 target = walker.targetPosition;
		Assert.Contains(Brain.Rooms, r => r.transform.position == target);
		Assert.True(RunUntil(() => !walker.Walking, 30));
		Assert.Equal(target, walker.CurrentRoom.transform.position);
		Assert.Same(walker.CurrentRoom, walker.Sensor.CurrentRoom);
	}

	[Fact]
	public void CrewMeetingInARoomChatThenWalkOn()
	{
		LoadMainHeld();
		CrewMover a = Find<CrewMover>("Anna"), b = Find<CrewMover>("Ben");
		a.NextBabbleTime = b.NextBabbleTime = DateTime.Now;
		// Ben is first placed 1.2 units away and then 0.5 units, with a step at each distance. The
		// chat must have started after the second step.
		b.transform.position = a.transform.position + new Vector3(1.2f, 0);
		Host.Step();
		b.transform.position = a.transform.position + new Vector3(0.5f, 0);
		Host.Step();
		Assert.NotEqual(a.Speaking, b.Speaking);
		CrewMover first = a.Speaking ? a : b, second = a.Speaking ? b : a;
		Assert.NotEmpty(first.SpeechBubble.Label.text);
		// A leftover '#' would mean a template placeholder was not replaced.
		Assert.DoesNotContain("#", first.SpeechBubble.Label.text);
		Assert.Empty(second.SpeechBubble.Label.text);
		Assert.Equal(0f, a.speed);
		Assert.Equal(0f, b.speed);
		Run(3.3f);
		Assert.NotEmpty(second.SpeechBubble.Label.text);
		Run(4);
		Assert.False(first.Speaking);
		Assert.Equal(100f, a.speed);
		Assert.Equal(100f, b.speed);

		// Each run has one verb and a template with a single placeholder, and empty lists for the
		// rest. The expected forms cover y to ied (carry to carried), a final e (store to stored),
		// and a plain ed (vent to vented).
		foreach (var (verb, past) in new[] { ("carry", "carried"), ("store", "stored"), ("vent", "vented") }) {
			BabbleGenerator babble = new GameObject("Babble").AddComponent<BabbleGenerator>();
			babble.Templates = new TextAsset("#PAST_TENSE_VERB#");
			babble.TechObjA = babble.TechObjB = babble.Adjectives = new TextAsset("");
			babble.Verbs = new TextAsset(verb);
			// The step gives the new component a frame before GenerateSentence is called.
			Host.Step();
			Assert.Equal(past, babble.GenerateSentence());
		}
	}

	[Fact]
	public void LockedDoorStopsTheCrewUntilTheyResetTheDoorSystem()
	{
		LoadMainHeld();
		Door door = Find<Door>("Door 3");
		UIPanel lockPanel = door.lockIcon.GetComponent<UIPanel>();
		door.ToggleDoor();
		Assert.True(door.Locked);
		Assert.True(lockPanel.enabled);
		door.ToggleDoor();
		Run(0.5f);
		Assert.False(door.Locked);
		Assert.False(lockPanel.enabled);
		// At 99.5 the toggle is refused. At 100 it locks Door 3 again, and Door 7 is locked as
		// well.
		Ship.ShipDoorControl = 99.5f;
		door.ToggleDoor();
		Assert.False(door.Locked);
		Ship.ShipDoorControl = 100;
		door.ToggleDoor();
		Door other = Find<Door>("Door 7");
		other.ToggleDoor();

		CrewMover cleo = Find<CrewMover>("Cleo");
		cleo.WalktoPostion(GameObject.Find("BigGateStore").transform.position);
		Assert.True(RunUntil(() => cleo.SpeechBubble.Label.text == "Computer, open that door!", 5));
		Assert.Equal(0f, cleo.speed);
		// While she resets the door module, Cleo is in no room, so CurrentRoom is null.
		Assert.True(RunUntil(() => Brain.Door.ResetDoorModule, 11));
		Assert.Null(cleo.CurrentRoom);
		Assert.True(RunUntil(() => Ship.ShipDoorControl == 0, 15));
		Assert.Equal("I'm resetting the door system.", cleo.SpeechBubble.Label.text);
		// One more step is needed before both doors read as unlocked.
		Host.Step();
		Assert.False(door.Locked);
		Assert.False(other.Locked);
	}

	[Fact]
	public void BigGateBlowsOutTheCrewInTheGateRoom()
	{
		LoadMainHeld();
		BigGate gate = Find<BigGate>("Big Gate");
		Door gateDoor = Find<Door>("Door 8");
		CrewMover finn = Find<CrewMover>("Finn"), anna = Find<CrewMover>("Anna");
		// At 99 the gate ignores the toggle: no animation runs and Door 8 stays open.
		Ship.ShipBigGateControl = 99;
		gate.ToggleBigGate();
		Assert.False(gate.animation.isPlaying);
		Assert.False(gateDoor.Locked);

		Ship.ShipBigGateControl = 100;
		gate.ToggleBigGate();
		Assert.True(gateDoor.Locked);
		Run(2.1f);
		Assert.True(finn.isDead);
		// The dead crew member is pushed to 10 units right of the gate room.
		Assert.Equal(gate.BigGateRoom.transform.position.x + 10, finn.DeadMoveTo.x);
		Assert.True(gate.particleSystem.isPlaying);
		Assert.True(Brain.BGateSolver.ResetBitGateModule);
		Run(5);
		// Unity's overloaded == treats a destroyed object as null, while the C# reference itself
		// is still set, so Assert.Null would not pass here.
		Assert.True(finn == null);
		Assert.DoesNotContain(finn, Brain.CrewMembers);
		Assert.True(gate.animation.IsPlaying("GateClose"));
		Run(2);
		Assert.False(gate.particleSystem.isPlaying);

		// Waking Anna's sensor sends her to reset the gate from the store room. The reset ends
		// with gate control back at 0.
		anna.Sensor.NextUpdate = DateTime.Now;
		Run(1);
		Assert.True(anna.isOnStoreRestMission);
		Assert.True(RunUntil(() => !Brain.BGateSolver.ResetBitGateModule, 15));
		Assert.Equal(0, Ship.ShipBigGateControl);
		Assert.Equal("BigGateStore", anna.CurrentRoom.name);
	}

	[Fact]
	public void OverdrivenEngineKillsTheCrewInItsRoomOnTheNextRun()
	{
		LoadMainHeld();
		EngineHazard engine = Find<EngineHazard>("Engine L");
		CrewMover emma = Find<CrewMover>("Emma");
		// Without full engine control the overdrive toggle does nothing. While the engine runs
		// after a jump, the toggle is refused again.
		engine.ToggleOverDriveEngine();
		Assert.False(engine.IsEngineOverdrived);
		Ship.ShipEngineControl = 100;
		Ship.NextJump = DateTime.Now;
		Run(1.1f);
		Assert.True(engine.EngineRunning);
		engine.ToggleOverDriveEngine();
		Assert.False(engine.IsEngineOverdrived);
		Run(5);
		Assert.False(engine.EngineRunning);
		Assert.False(emma.isDead);

		// Overdrive is only accepted once the engine has stopped. It kills on the next jump and
		// clears after the reset.
		engine.ToggleOverDriveEngine();
		Assert.True(engine.IsEngineOverdrived);
		Ship.NextJump = DateTime.Now;
		Run(3.1f);
		Assert.True(emma.isDead);
		Assert.True(Brain.EnginHazSolver.ResetEningeModule);
		Run(3.5f);
		Assert.False(engine.IsEngineOverdrived);
	}

	[Fact]
	public void ReaktorRadiationKillsTheCrewInItsRoomOnceInTenSeconds()
	{
		LoadMainHeld();
		ReaktorHazard reaktor = Find<ReaktorHazard>("Reaktor");
		CrewMover dave = Find<CrewMover>("Dave");
		Ship.ShipReaktorControl = 100;
		// The reactor times its releases in real time, from its start on.
		Thread.Sleep(10100);
		reaktor.OverdriveReaktor();
		Assert.True(reaktor.Radiation.isPlaying);
		Run(1.6f);
		Assert.True(dave.isDead);
		Assert.True(Brain.ReaktSolver.ResetReaktorModule);
		Run(1.5f);
		// After the kill, a second call finds the radiation no longer playing.
		reaktor.OverdriveReaktor();
		Assert.False(reaktor.Radiation.isPlaying);
	}

	[Fact]
	public void WashroomFloodsOnlyWhenFullAndShut()
	{
		LoadMainHeld();
		WashRoom wash = Find<WashRoom>("Washroom Tank");
		Door door = Find<Door>("Door 1");
		CrewMover ben = Find<CrewMover>("Ben"), anna = Find<CrewMover>("Anna");
		// With the washroom's trigger over the bridge's, Anna enters the washroom before she leaves the bridge.
		GameObject room = GameObject.Find("Washroom");
		room.GetComponent<Collider>().size = new Vector3(8, 2, 3);
		anna.WalktoPostion(room.transform.position);
		Assert.True(RunUntil(() => !anna.Walking, 10));
		// The flood needs both full washroom control and a shut door. Open at 100, then shut at
		// 99, neither starts WaterUp.
		Ship.ShipWaschRoomContol = 100;
		door.OpenDoor();
		wash.FillRoomWithWater();
		door.CloseDoor();
		Ship.ShipWaschRoomContol = 99;
		wash.FillRoomWithWater();
		Assert.False(wash.Water.animation.IsPlaying("WaterUp"));

		Ship.ShipWaschRoomContol = 100;
		wash.FillRoomWithWater();
		Assert.True(wash.Water.animation.IsPlaying("WaterUp"));
		Assert.True(door.Locked);
		Run(2.1f);
		Assert.True(ben.isDead);
		Assert.True(anna.isDead);
		Run(3);
		Assert.False(door.Locked);
		Assert.True(ben.transform.position.y < 0);
		Run(2);
		// After the flood the washroom control settles in a band, not at an exact value.
		Assert.InRange(Ship.ShipWaschRoomContol, 9.5f, 12);
	}

	[Fact]
	public void MarkersStandOverTheirTargetsAndTheViewportFitsItsCorners()
	{
		LoadMainHeld();
		// Layer 12 is the layer the GUI camera is looked up by.
		Camera world = Camera.main, gui = NGUITools.FindCameraForLayer(12);
		Bubble bubble = Find<Bubble>("Anna says");
		LockIcon icon = Find<LockIcon>("Lock 3");
		SubsystemIcon subsystem = Find<SubsystemIcon>("Gate Control");
		foreach (var (marker, target, lift) in new (Component, GameObject, float)[] {
			(bubble, bubble.FollowTarget, 0.1f), (icon, icon.FollowTarget, 0.15f), (subsystem, subsystem.FollowTarget, subsystem.HeightOffset) }) {
			// Each marker, lowered by its lift and projected through the GUI camera, must land
			// within 1e-3 pixels of its target as projected by the world camera. The lifts are 0.1
			// for the bubble, 0.15 for the lock, and HeightOffset for the subsystem icon.
			Vector3 seen = gui.WorldToScreenPoint(marker.transform.position - new Vector3(0, lift));
			Assert.True(Vector3.Distance(world.WorldToScreenPoint(target.transform.position), seen) < 1e-3f, marker.name);
		}

		Screen.width = 1000;
		Screen.height = 500;
		UIViewport viewport = Find<UIViewport>("Viewport Camera");
		// Corners at (100,400) and (300,100) on a 1000x500 screen give x 100/1000 = 0.1, y 100/500
		// = 0.2, width 200/1000 = 0.2 and height 300/500 = 0.6. The orthographic size scales by
		// that 0.6.
		viewport.topLeft.position = world.ScreenToWorldPoint(new Vector3(100, 400));
		viewport.bottomRight.position = world.ScreenToWorldPoint(new Vector3(300, 100));
		Host.Step();
		Camera view = viewport.camera;
		Assert.Equal(0.1f, view.rect.x, 4);
		Assert.Equal(0.2f, view.rect.y, 4);
		Assert.Equal(0.2f, view.rect.width, 4);
		Assert.Equal(0.6f, view.rect.height, 4);
		Assert.Equal(0.6f * viewport.fullSize, view.orthographicSize, 4);
	}

	[Fact]
	public void ExhaustTextureScrollsAndWraps()
	{
		LoadMainHeld();
		UVAnimation exhaust = Find<UVAnimation>("Exhaust");
		// At speed 2 from 0.5, 0.2 s gives 0.9. A further 0.1 s gives 1.1, which wraps to 0.1,
		// checked to 3 decimals.
		exhaust.offset = 0.5f;
		exhaust.scrollSpeed = 2;
		Run(0.2f);
		Assert.Equal(0.9f, exhaust.renderer.material.GetTextureOffset("_MainTex").y, 3);
		Run(0.1f);
		Assert.Equal(0.1f, exhaust.renderer.material.GetTextureOffset("_MainTex").y, 3);
	}
}
