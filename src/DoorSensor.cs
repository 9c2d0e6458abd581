/*
 * Counts how often one crewman has found a locked door and passes that count to DoorSolver; after
 * a spoken request it checks the door again 5 seconds later.
 */
using UnityEngine;

public class DoorSensor : MonoBehaviour {

	public int suspicion = 0;
	public int lockCount = 0;
	Door CurrentDoor;
	CrewMover crewman;

	void Start () {
		crewman = transform.parent.GetComponent<CrewMover>();
	}

	public void NotifyDoorIsLocked(Door curDoor)
	{
		CurrentDoor = curDoor;
		// The count is passed before the increment, so the first report sends 0.
		MasterBrain.instance.Door.CrewCallDoorLocked(crewman, lockCount);
		lockCount++;
	}

	public void OpenDoorAgain(string message)
	{
		crewman.SpeechBubble.ShowMessage(message);
		Invoke("CheckDoorAgain", 5);
	}
	
	public void CheckDoorAgain()
	{
		if(CurrentDoor.Locked) {
			NotifyDoorIsLocked(CurrentDoor);
		} else {
			CurrentDoor.OpenDoor();
			crewman.TryAgainWalk();
		}
	}
}
