/*
 * Per-crewman timers: ReadyForNewJob turns true after NextUpdate, and SetUpdateTimer also stamps
 * LastUpdate, which MasterBrain's 60-second stuck check reads.
 */
using System;
using UnityEngine;

public class MasterSensor : MonoBehaviour {

	public DoorSensor Door;
	public DateTime LastUpdate;
	public DateTime NextUpdate;
	public Room CurrentRoom;

	// Use this for initialization
	void Start () {
		NextUpdate = DateTime.Now;
		LastUpdate = DateTime.Now;
	}
	
	public void SetUpdateTimer(DateTime NextUpdateIn)
	{
		NextUpdate = NextUpdateIn;
		LastUpdate = DateTime.Now;
	}
	
	public bool ReadyForNewJob()
	{
		return DateTime.Now > NextUpdate;
	}
}
