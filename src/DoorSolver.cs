/*
 * Decides how a crewman reacts to a locked door: on the first two reports he asks the computer
 * aloud, and on later ones, if he is outside any room, the door reset is flagged and he is sent to
 * the floor terminal.
 */
using System;
using UnityEngine;

public class DoorSolver : MonoBehaviour
{
	public bool ResetDoorModule = false;

	public void CrewCallDoorLocked(CrewMover crew, int LockCount)
	{
		if(LockCount < 2) {
			crew.Sensor.Door.OpenDoorAgain("Computer, open that door!");
			crew.Sensor.LastUpdate = DateTime.Now;
		} else {
			if(crew.CurrentRoom == null) {
				ResetDoorModule = true;
				crew.WalktoPostion(MasterBrain.instance.FloorTerminalPos());
			}
		}
	}
}
