/*
 * Drives a gate through opening and closing animations, allowed only while the ship's gate control
 * value is at least 100. Open and Close act only from the settled closed or open states, and
 * OpenFinished and CloseFinished complete each transition. Once open, crew inside the gate room
 * are killed. The gate then closes itself after five seconds, or sooner if control drops below
 * 100.
 */
using UnityEngine;

public class BigGate : MonoBehaviour {
    public Door RoomDoor;
	enum GateState { open, closed, opening, closing }
    public Room BigGateRoom;
    public GameObject OnOpenedTarget;
    public string OnOpenedFunction;
    public AudioClip AirSound;
    public AudioClip ErrorSound;
    public GameObject OnClosedTarget;
    public string OnClosedFunction;

	private GateState state = GateState.closed;
	
	// Use this for initialization
	void Start () {
        InvokeRepeating("CheckControll", 1f, 1f);
	}

    /// <summary>
    /// Polled once per second; only a fully open gate is closed here, so a gate that is opening or
    /// closing is left alone.
    /// </summary>
    private void CheckControll()
    {
        if (MasterBrain.instance.ShipInfo.ShipBigGateControl < 100f && state == GateState.open)
        {
            RoomDoor.SystemDoorStatus(false);
            Close();
        }
    }

    public void ToggleBigGate()
    {
        // With control at or above 100, a gate still opening or closing ignores the toggle; below
        // 100, only the error sound plays.
        if (MasterBrain.instance.ShipInfo.ShipBigGateControl >= 100f)
        {
            if (state == GateState.open)
            {
                RoomDoor.SystemDoorStatus(false);
                Close();
                
            }
            else if (state == GateState.closed)
            {
                RoomDoor.SystemDoorStatus(true);
                Open();
            }
        }
        else
        {
            this.audio.PlayOneShot(ErrorSound);
        }
    }
	
	public void Open()
	{
		if (state == GateState.closed)
		{
			this.audio.Play();
            animation.Play("GateOpen");
		
			state = GateState.opening;
		}
	}
	
	public void Close()
	{
		if (state == GateState.open)
		{
			this.audio.Play();
            animation.Play("GateClose");
            state = GateState.closing;
            RoomDoor.SystemDoorStatus(false);
		}
	}
	
	public void OpenFinished()
	{
        this.audio.PlayOneShot(AirSound);

        CrewMover[] deadCrew = MasterBrain.instance.FindCrewMembersInRoom(BigGateRoom);
        foreach (CrewMover crewMember in deadCrew)
        {
            // Each crew member found in the room is marked dead and given a target ten units along
            // x from where it stands.
            crewMember.isDead = true;
            crewMember.DeadMoveTo = crewMember.transform.position;
            crewMember.DeadMoveTo.x = crewMember.DeadMoveTo.x + 10f;
            crewMember.SpeechBubble.ShowMessage("Aaaaargh!");
            MasterBrain.instance.BGateSolver.ResetBitGateModule = true;
        }

		state = GateState.open;
		
		// Close does nothing unless the state is still open, so this timed close has no effect if
		// the gate is already closing.
		Invoke("Close", 5);
        gameObject.particleSystem.Play();
		// The callback is sent only when a target and a non-empty function name are both set, and
		// a missing receiver is not treated as an error.
		if (OnOpenedTarget != null && OnOpenedFunction != null && OnOpenedFunction.Length > 0)
		{
			OnOpenedTarget.SendMessage(OnOpenedFunction, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public void CloseFinished()
	{
		state = GateState.closed;
        gameObject.particleSystem.Stop();
		if (OnClosedTarget != null && OnClosedFunction != null && OnClosedFunction.Length > 0)
		{
			OnClosedTarget.SendMessage(OnClosedFunction, SendMessageOptions.DontRequireReceiver);
		}
	}
}
