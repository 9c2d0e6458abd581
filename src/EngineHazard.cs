/*
 * An engine that runs for 5 seconds at each jump started by ShipInformation. The player may arm
 * overdrive only while the engine is stopped and engine control is 100 or more. An armed run uses
 * heavier particles and kills the crew in EngineRoom after 2 seconds, and StopEngine disarms it.
 */
using UnityEngine;

public class EngineHazard : MonoBehaviour
{
	public GameObject Engine;
	public bool EngineRunning;
	public bool IsEngineOverdrived;
	public LockIcon Icon;
	public Room EngineRoom;
	
	public void ToggleOverDriveEngine()
	{
		if(!EngineRunning) {
			if(MasterBrain.instance.ShipInfo.ShipEngineControl >= 100) {
				IsEngineOverdrived = !IsEngineOverdrived;
				Icon.ToggleLock(IsEngineOverdrived);
			} else {
				audio.Play();
			}
		}
	}

	public void StartEngine()
	{
		if(IsEngineOverdrived) {
			particleSystem.emissionRate = 1000;
			Invoke("KillCrewInRoom",2);
		} else {
			particleSystem.emissionRate = 100;
		}
		EngineRunning = true;
		Engine.animation.Play();
		particleSystem.Play();
		Invoke("StopEngine",5);
	}

	public void KillCrewInRoom()
	{
		CrewMover[] crewmans = MasterBrain.instance.FindCrewMembersInRoom(EngineRoom);
		foreach(CrewMover crewman in crewmans)
		{
			crewman.isDead = true;
			crewman.DeadMoveSpeed = 0;
			crewman.DeadMoveTo = crewman.transform.position;
			crewman.SpeechBubble.ShowMessage("Upps!");
			// The flag is set inside the loop, so a reset is requested only when someone died.
			MasterBrain.instance.EnginHazSolver.ResetEningeModule = true;
		}	
	}
	
	public void StopEngine()
	{
		IsEngineOverdrived = false;
		Icon.ToggleLock(IsEngineOverdrived);
		EngineRunning = false;
		Engine.animation.Stop();
		particleSystem.Stop();
	}
}
