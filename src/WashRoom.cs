/*
 * Floods the wash room only when the shared ship tank is at 100 or more and the door is closed.
 * Otherwise it plays an error sound. Once flooded, crew inside die after 2 seconds and the water
 * drains after 5 seconds. The tank also loses 0.5 per tick until it is at 10 or less.
 */
using UnityEngine;

public class WashRoom : MonoBehaviour
{		
	public GameObject Water;
	public bool IsWaterFull;
	public Room WaschRoomRoom;
	public Door WaschRoomDoor;
	public AudioClip ErrorClip;

	public void FillRoomWithWater(){
		if(MasterBrain.instance.ShipInfo.ShipWaschRoomContol >= 100 && !WaschRoomDoor.isDoorOpen()){
			Water.animation.Play("WaterUp");
			Invoke("KillCrewInRoom", 2f);
			Invoke("DownWater",5f);
			// Starting at 100, this takes 180 ticks, about 5.4 seconds, to reach 10.
			InvokeRepeating("EmptyWaterTank", 0.05f, 0.03f);
			WaschRoomDoor.SystemDoorStatus(true);
			audio.Play();
		}else{
			audio.PlayOneShot(ErrorClip);
		}
	}

	void DownWater(){
		Water.animation.Play("WaterDown");
		WaschRoomDoor.SystemDoorStatus(false);
		audio.Play();
	}

	void EmptyWaterTank(){
		MasterBrain.instance.ShipInfo.ShipWaschRoomContol -= 0.5f;
		if(MasterBrain.instance.ShipInfo.ShipWaschRoomContol <= 10f)
		{
			CancelInvoke("EmptyWaterTank");
		}
	}

	public void KillCrewInRoom(){
		CrewMover[] CrewMemberInRoom = MasterBrain.instance.FindCrewMembersInRoom(WaschRoomRoom);
		foreach (CrewMover Crew in CrewMemberInRoom) {
			Crew.isDead = true;
			Crew.DeadMoveSpeed = 0.2f;
			Crew.DeadMoveTo = Crew.transform.position;
			// The target is 5 units below where the crew member died.
			Crew.DeadMoveTo.y -= 5;
			Crew.SpeechBubble.ShowMessage("*gurgle*");
		}
	}

}
