using UnityEngine;

public class Room : MonoBehaviour
{	
	/// <summary>
	/// Assigns the room on entry and clears it on exit, unless another room was entered meanwhile.
	/// </summary>
	private void OnTriggerEnter(Collider other) {
		CrewMover man = other.GetComponent<CrewMover>();
		if(man != null) {
			man.CurrentRoom = this;
		}
	}
	
	private void OnTriggerExit(Collider other) {
		CrewMover man = other.GetComponent<CrewMover>();
		if(man != null && man.CurrentRoom == this) {
			man.CurrentRoom = null;
		}
	}
}
