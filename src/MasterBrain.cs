/*
 * Central crew scheduler, published as the static instance that doors, hazards and solvers call
 * into. Once a second it drops destroyed crew, lets idle crew standing in a store room reset a
 * flagged subsystem, sends at most one idle crewman toward a flagged store, and then gives the
 * remaining idle, ready crew a random room. A reset drops the matching ShipInformation control to
 * 0, which blocks the player's door, engine or reactor actions until the control regrows.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class MasterBrain : MonoBehaviour
{
	public static MasterBrain instance;
	
	public BabbleGenerator BabbleGen;
	public ShipInformation ShipInfo;
	public List<CrewMover> CrewMembers;
	public GameObject[] Rooms;
	public GameObject BridgePos;
	public GameObject FloorTerminal;
	public GameObject BigGateStorePos;
	public GameObject EngineStorePos;
	public GameObject ReaktorStorePos;
	public DoorSolver Door;
	public BigGateSolver BGateSolver;
	public EngineSolver EnginHazSolver;
	public ReaktorSolver ReaktSolver;

	// Use this for initialization
	void Start () {
		Debug.Log("Master Brain Online");
		InvokeRepeating("UpdateCrewMember", 1f, 1f );
		// instance is assigned only here, so the components that use MasterBrain.instance depend
		// on this Start having run.
		instance = this;
	}

	void UpdateCrewMember()
	{
		// In Unity, destroyed crew compare equal to null. They are collected first because
		// removing from a list inside its own foreach throws.
		List<CrewMover> RemoveList = new List<CrewMover>();
		foreach(CrewMover mover in CrewMembers)
		{
			if(mover == null)
			{
				RemoveList.Add(mover);
			}
		}
		foreach(CrewMover mover in RemoveList)
		{
			CrewMembers.Remove(mover);
		}
		
		// Store resets and dispatch run before wandering; a dispatched crewman is already Walking
		// and is therefore skipped below.
		UpdateResetStoreModules();
		SendCrewToResetJob();

		foreach(CrewMover mover in CrewMembers)
		{
			if(mover != null)
			{
				if(!mover.Walking)
				{
					if( mover.Sensor.ReadyForNewJob() && !mover.isDead)
					{
						Vector3 pos = NewRoomPos();
						// Integer Random.Range excludes its maximum, so the next job comes after 5
						// to 24 seconds.
						mover.Sensor.SetUpdateTimer(DateTime.Now.AddSeconds(UnityEngine.Random.Range(5,25)));
						mover.WalktoPostion(pos);
					}
				} else
				{
					// If the mover is stuck, move it to somewhere new
					if(mover.Sensor.LastUpdate.AddSeconds(60) < DateTime.Now)
					{
						// A walk counts as stuck if its timer has not been refreshed for 60
						// seconds; DoorSolver also refreshes LastUpdate, which holds this off.
						Vector3 pos = NewRoomPos();
						mover.Sensor.SetUpdateTimer(DateTime.Now.AddSeconds(UnityEngine.Random.Range(5,15)));
						mover.WalktoPostion(pos);
					}
				}
			}
		}
	}

	void UpdateResetStoreModules()
	{
		foreach(CrewMover crewmove in CrewMembers)
		{
			if(crewmove.Walking == false)
			{
				if(crewmove.CurrentRoom != null) {
					// Store rooms are matched by GameObject name; the crewman must be standing
					// still in that room and the module flag must be set.
					if(crewmove.CurrentRoom.name == "FloorTerminal") {
						if(Door.ResetDoorModule) {
							crewmove.SpeechBubble.ShowMessage("I'm resetting the door system.");
							crewmove.Sensor.SetUpdateTimer(DateTime.Now.AddSeconds(UnityEngine.Random.Range(3,5)));
							// The reset sets the control to 0 and clears the flag, so each request
							// causes one reset.
							ShipInfo.ResetShipDoorControl();
							Door.ResetDoorModule = false;
						}
					} else if(crewmove.CurrentRoom.name == "BigGateStore") {
						if(BGateSolver.ResetBitGateModule) {
							crewmove.SpeechBubble.ShowMessage("I'm resetting the Gate system.");
							crewmove.Sensor.SetUpdateTimer(DateTime.Now.AddSeconds(UnityEngine.Random.Range(3,5)));
							ShipInfo.ResetShipBigGateControl();
							BGateSolver.ResetBitGateModule = false;
						}
					} else if(crewmove.CurrentRoom.name == "EngineStore") {
						if(EnginHazSolver.ResetEningeModule) {
							crewmove.SpeechBubble.ShowMessage("I'm resetting the engine system.");
							crewmove.Sensor.SetUpdateTimer(DateTime.Now.AddSeconds(UnityEngine.Random.Range(3,5)));
							ShipInfo.ResetShipEngineControl();
							EnginHazSolver.ResetEningeModule = false;
						} 
					} else if(crewmove.CurrentRoom.name == "ReaktorStore") {
						if(ReaktSolver.ResetReaktorModule) {
							crewmove.SpeechBubble.ShowMessage("I'm resetting the reaktor system.");
							crewmove.Sensor.SetUpdateTimer(DateTime.Now.AddSeconds(UnityEngine.Random.Range(3,5)));
							ShipInfo.ResetShipReaktorControl();
							ReaktSolver.ResetReaktorModule = false;
						} 
					}
				}
			}
		}
	}

	void SendCrewToResetJob()
	{
		int numbercrew = 0;
		foreach(CrewMover crewmove in CrewMembers)
		{
			if(crewmove.isOnStoreRestMission){
				numbercrew++;
			}
		}

		// At most two crew may be on store missions; isOnStoreRestMission is cleared only when
		// WalktoPostion starts a new walk. With one crewman on a mission, 1 < 2 lets one more go.
		if(numbercrew < 2) {
			foreach(CrewMover crewmove in CrewMembers)
			{
				if(!crewmove.Walking)
				{
					if( crewmove.Sensor.ReadyForNewJob() && !crewmove.isDead) {
						// Stores are checked in order: gate, then engine, then reactor. The break
						// ends the whole loop, so at most one crewman is sent per tick.
						if(BGateSolver.ResetBitGateModule) {
							Vector3 pos = BigGateStorePos.transform.position;
							crewmove.Sensor.SetUpdateTimer(DateTime.Now.AddSeconds(UnityEngine.Random.Range(5,25)));
							crewmove.WalktoPostion(pos);
							crewmove.isOnStoreRestMission = true;
							break;
						}
						if(EnginHazSolver.ResetEningeModule) {
							Vector3 pos = EngineStorePos.transform.position;
							crewmove.Sensor.SetUpdateTimer(DateTime.Now.AddSeconds(UnityEngine.Random.Range(5,25)));
							crewmove.WalktoPostion(pos);
							crewmove.isOnStoreRestMission = true;
							break;
						}
						if(ReaktSolver.ResetReaktorModule) {
							Vector3 pos = ReaktorStorePos.transform.position;
							crewmove.Sensor.SetUpdateTimer(DateTime.Now.AddSeconds(UnityEngine.Random.Range(5,25)));
							crewmove.WalktoPostion(pos);
							crewmove.isOnStoreRestMission = true;
							break;
						}
					}
				}
			}
		}
	}
	

	public Vector3 NewRoomPos()
	{
		// The integer range excludes Rooms.Length, so every index is valid; an empty Rooms array
		// fails here.
		return Rooms[UnityEngine.Random.Range(0,Rooms.Length)].transform.position;
	}
	
	public Vector3 BridgeRoomPos()
	{
		return BridgePos.transform.position;
	}

	public Vector3 FloorTerminalPos()
	{
		return FloorTerminal.transform.position;
	}

	public CrewMover[] FindCrewMembersInRoom(Room room)
	{
		List<CrewMover> result = new List<CrewMover>();
		foreach(CrewMover crewman in CrewMembers)
		{
			// This is a reference comparison; a null room matches every crewman who is outside any
			// room.
			if(crewman.CurrentRoom == room) {
				result.Add(crewman);
			}
		}
		return result.ToArray();
	}
}
