/*
 * A player-triggered reactor burst with a 10-second cooldown that needs reactor control of 100 or
 * more; otherwise a sound plays. A burst kills the crew in ReaktorRoom after 1.5 seconds, stops
 * the particles at 3 seconds and flags the reactor reset.
 */
using System;
using UnityEngine;

public class ReaktorHazard : MonoBehaviour
{
	public GameObject Reaktor;
	public bool IsReaktorOverdrived;
	public Room ReaktorRoom;
	public ParticleSystem Radiation;
	DateTime LastRadiationDate;

	void Start()
	{
		LastRadiationDate = DateTime.Now;
	}

	public void OverdriveReaktor()
	{
		if(LastRadiationDate.AddSeconds(10f) < DateTime.Now) {
			if(MasterBrain.instance.ShipInfo.ShipReaktorControl >= 100) {
				Radiation.Play();
				Invoke("KillCrewInRoom",1.5f);
				Invoke("StopRadiation", 3f);
				// The cooldown restarts only after a successful burst.
				LastRadiationDate = DateTime.Now;
			} else {
			audio.Play();
			}
		} else {
			audio.Play();
		}
	}

	public void StopRadiation()
	{
		Radiation.Stop();
	}
	
	public void KillCrewInRoom()
	{
		CrewMover[] crewmans = MasterBrain.instance.FindCrewMembersInRoom(ReaktorRoom);
		foreach(CrewMover crewman in crewmans)
		{
			crewman.isDead = true;
			crewman.DeadMoveSpeed = 0;
			crewman.DeadMoveTo = crewman.transform.position;
			crewman.SpeechBubble.ShowMessage("nooooo!");
			MasterBrain.instance.ReaktSolver.ResetReaktorModule = true;
		}	
	}
}
