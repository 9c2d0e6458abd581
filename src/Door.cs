/*
 * Controls one door. The player locks or unlocks it through ToggleDoor while door control is
 * exactly 100. The trigger callbacks open it for passing crew, stop them while it is locked, and
 * close it 2 seconds after the last one leaves. The lock state is mirrored to a LockIcon through
 * SetLocked, and lock hits are reported to the crewman's DoorSensor.
 */
using System;
using UnityEngine;

public class Door : MonoBehaviour 
{
	private bool Open;
	public bool Locked;
	public GameObject DoorFrame;
	public LockIcon lockIcon;
	private DateTime LastLockDate;

	public bool isDoorOpen()
	{
		return Open;
	}

	public bool SetLocked
	{
		set{   
			Locked = value;
			lockIcon.ToggleLock(Locked);
		}
	}

	public void SystemDoorStatus(bool open)
	{
		if(!open) {
			CloseDoor();
		}
		SetLocked = open;
	}

	public void ToggleDoor()
	{
		if(MasterBrain.instance.ShipInfo.ShipDoorControl == 100) {
			SetLocked = !Locked;
			audio.Play();
		}
	
	}

	void Update()
	{
		// While control is below 99 the door is forced unlocked every frame, so resetting door
		// control frees blocked crew.
		if(MasterBrain.instance.ShipInfo.ShipDoorControl < 99)
		{
			SetLocked = false;
		}
	}

	public void OpenDoor()
	{
		audio.pitch = UnityEngine.Random.Range(0.95f, 1.05f);
		DoorFrame.animation.PlayQueued("DoorOpen");
		Open = true;
	}

	public void CloseDoor()
	{
		audio.pitch = UnityEngine.Random.Range(0.95f, 1.05f);
		DoorFrame.animation.PlayQueued("DoorClose");
		Open = false;
	}

	void OnTriggerEnter(Collider other)
	{
		CrewMover crewman = other.GetComponent<CrewMover>();
		if(crewman != null)
		{
			if(Locked) {
				crewman.WaitForCommand();
				crewman.Sensor.Door.NotifyDoorIsLocked(this);
			} else {

				crewman.WaitSometime();
				if(!Open) {
					OpenDoor();
				}
				CancelInvoke("CloseDoor");
			}
		}
	}

	void OnTriggerExit(Collider other)
	{
		CrewMover crewman = other.GetComponent<CrewMover>();
		if(crewman != null)
		{
			if(Open) {
				CancelInvoke("CloseDoor");
				Invoke("CloseDoor", 2f);
			}
		}
	}

	/// <summary>
	/// A crewman held by a locked door resumes walking once the door is unlocked while he is still
	/// inside the trigger.
	/// </summary>
	void OnTriggerStay(Collider other)
	{
		CrewMover crewman = other.GetComponent<CrewMover>();
		if(crewman != null)
		{
			if(Locked) {
				crewman.IsLockedDown = true;
			} else if(crewman.IsLockedDown) {
				crewman.TryAgainWalk();
				OpenDoor();
				crewman.IsLockedDown = false;
			}
		}
	}
}
