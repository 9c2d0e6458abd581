/*
 * Ship state and HUD, ticked once a second. Each tick regrows every subsystem control toward 100,
 * fires a jump every 30 seconds after a first one at 10, updates the labels and progress bars, and
 * shows the win or lose screen. A jump also starts both engines, which kills crew when an engine
 * is overdriven.
 */
using System;
using UnityEngine;

public class ShipInformation : MonoBehaviour
{
	public int StarSystem;
	public DateTime NextJump;
	public float ShipDoorControl = 100;
	public float ShipBigGateControl;
	public float ShipEngineControl;
	public float ShipReaktorControl;
	public float ShipWaschRoomContol;
	public Burst BurstStuff;

	public EngineHazard HazardL;
	public EngineHazard HazardR;

	public UILabel StarDestLabel;
	public UILabel NextJumpLabel;
	public UILabel RemaingCrewCount;

	public UVStars Stars1;
	public UVStars Stars2;

	public UISprite ShipDoorProgressSprite;
	public UISprite ShipBigGateProgressSprite;
	public UISprite ShipEngineProgressSprite;
	public UISprite ShipReaktorProgressSprite;
	public UISprite ShipWaschRoomProgressSprite;

	public GameObject WinScreen;
	public GameObject LoserScreen;

	public AudioClip jump;
	public AudioClip reenter;
	
	// Use this for initialization
	void Start () {
		InvokeRepeating("UpdateShipControl", 1f, 1f);
		NextJump = DateTime.Now.AddSeconds(10f);
	}
	
	public bool UserHaveShipDoorControll()
	{
		return ShipDoorControl == 100;
	}

	void UpdateShipControl()
	{
		if(ShipDoorControl < 100) {
			// Counting from 0, door control at 2.5 per tick reaches exactly 100 in 40 ticks, gate
			// and engine at 0.5 take 200, and reactor at 0.3 takes about 334 and may end just
			// above 100.
			ShipDoorControl += 2.5f;
		}
		if(ShipBigGateControl < 100) {
			ShipBigGateControl += 0.5f;
		}
		if(ShipEngineControl < 100) {
			ShipEngineControl += 0.5f;
		}
		if(ShipReaktorControl < 100) {
			ShipReaktorControl += 0.3f;
		}
		if(ShipWaschRoomContol < 100) {
			ShipWaschRoomContol += 1f;
		}

		if(DateTime.Now > NextJump)
		{
			Stars1.Jump();
			Stars2.Jump();
			audio.PlayOneShot(jump);
			BurstStuff.StartBurst();
			HazardL.StartEngine();
			HazardR.StartEngine();
			StarSystem++;
			// The label shows the jumps left; for example, 20 - 3 = 17.
			StarDestLabel.text = (20-StarSystem).ToString();
			NextJump = DateTime.Now.AddSeconds(30f);
			Invoke("PlayReenterSound", 5);
		}

		TimeSpan JumpSpan = NextJump-DateTime.Now;
		// The label shows minutes and zero-padded seconds; for example, 75.4 seconds left shows
		// 1:15.
		NextJumpLabel.text = JumpSpan.Minutes+":"+JumpSpan.Seconds.ToString("00");

		RemaingCrewCount.text = MasterBrain.instance.CrewMembers.Count.ToString();
		// Each end screen is shown only while the other is hidden, so the first condition met
		// decides the result.
		if(MasterBrain.instance.CrewMembers.Count <= 0 && !LoserScreen.activeSelf) {
			WinScreen.SetActive(true);
		}
		if(StarSystem == 20 && !WinScreen.activeSelf) {
			LoserScreen.SetActive(true);
		}

		// Controls run from 0 to 100 and fill amounts from 0 to 1; for example, 50 fills half the
		// bar.
		ShipDoorProgressSprite.fillAmount = ShipDoorControl*0.01f;
		ShipBigGateProgressSprite.fillAmount = ShipBigGateControl*0.01f;
		ShipEngineProgressSprite.fillAmount = ShipEngineControl*0.01f;
		ShipReaktorProgressSprite.fillAmount = ShipReaktorControl*0.01f;
		ShipWaschRoomProgressSprite.fillAmount = ShipWaschRoomContol*0.01f;
	}

	void PlayReenterSound()
	{
		audio.PlayOneShot(reenter);
	}

	public void ResetShipDoorControl()
	{
		ShipDoorControl = 0;
	}

	public void ResetShipBigGateControl()
	{
		ShipBigGateControl = 0;
	}

	public void ResetShipEngineControl()
	{
		ShipEngineControl = 0;
	}

	public void ResetShipReaktorControl()
	{
		ShipReaktorControl = 0;
	}
}
