/*
 * Drives one crew member: it walks paths from the A* Pathfinding Seeker, pauses at doors and
 * during chats, and plays the dying sequence. Other components steer it by calling WalktoPostion,
 * WaitSometime, WaitForCommand or TryAgainWalk, which change the target or the speed that
 * FixedUpdate uses on each physics step. On arrival it reports its room to the MasterSensor and
 * clears Walking, which MasterBrain reads to hand out the next job. Setting isDead and
 * DeadMoveSpeed from outside switches FixedUpdate to the death branch, which ends in
 * RemoveCrewMember.
 */
using System;
using UnityEngine;
using Pathfinding;

public class CrewMover : MonoBehaviour
{
	public bool isDead = false;
	public bool isDeadAnimationPlayed;
	public bool isOnStoreRestMission = false;
	public float DeadMoveSpeed = 2f;

	public Vector3 DeadMoveTo;
	public MasterBrain Brain;
	public MasterSensor Sensor;

	public Vector3 targetPosition;
	public Room CurrentRoom;

	// Pathfinding
	private Seeker seeker;
	private CharacterController  controller;
	public Path path;
	public float speed = 5f;
	/// <summary>
	/// Start copies speed into this field, so pauses that set speed to 0 can later restore the
	/// configured value.
	/// </summary>
	private float StartSpeed = 5f;
	public float nextWaypointDistance = 1;
	private int currentWaypoint = 0;

	// Timer
	public bool Walking = false;
	public bool Speaking = false;
	public DateTime NextBabbleTime;
	public bool IsLockedDown = false;

	// Speech
	public Bubble SpeechBubble;
	
	public void Start () {
		StartSpeed = speed;
		seeker = GetComponent<Seeker>();
		controller = GetComponent<CharacterController>();
		NextBabbleTime = DateTime.Now;
	}

	public void WalktoPostion(Vector3 pos)
	{
		if( isDead) {
			return;
		}
		Walking = true;
		targetPosition = pos;
		animation.Play("walk");
		speed = StartSpeed;
		// The new path arrives later in OnPathComplete; until then the old path, if there is one,
		// is still followed.
		seeker.StartPath (transform.position,pos, OnPathComplete);
		isOnStoreRestMission = false;
	}

	public void TryAgainWalk()
	{
		if( isDead) {
			return;
		}
		seeker.StartPath (transform.position,targetPosition, OnPathComplete);
		animation.Play("walk");
		speed = StartSpeed;
	}

	public void WaitSometime()
	{
		if( isDead) {
			return;
		}
		animation.Play("idle");
		speed = 0;
		// Pauses for a random 0.2 to 1 second before WalkAgain restores speed; the current path is
		// kept.
		Invoke("WalkAgain",UnityEngine.Random.Range(0.2f,1f));
	}

	public void WaitForCommand()
	{
		if( isDead) {
			return;
		}
		animation.Play("idle");
		speed = 0;
	}

	void WalkAgain()
	{
		if( isDead) {
			return;
		}
		animation.Play("walk");
		speed = StartSpeed;
	}

	public void OnPathComplete (Path p) {
		Debug.Log ("Yay, we got a path back. Did it have an error? "+p.error);
		if (!p.error) {
			path = p;
			//Reset to the start of the path
			currentWaypoint = 0;
		}
	}
	
	public void RemoveCrewMember()
	{
		Destroy(SpeechBubble.gameObject);
		Destroy (gameObject);
	}

	public void FixedUpdate () {
		if (isDead) {
			// A speed of 0 means death in place: perish plays once and the crewman is removed
			// after 4 seconds, and isDeadAnimationPlayed stops this from repeating on each step.
			if(DeadMoveSpeed==0)
			{
				if(!isDeadAnimationPlayed)
				{
					animation.Play("perish");
					audio.Play();
					isDeadAnimationPlayed = true;
					Invoke("RemoveCrewMember", 4f);
				}
				return;
			}
			// Otherwise the body slides toward DeadMoveTo and is removed once it is within 2
			// units.
			if(Vector3.Distance(transform.position, DeadMoveTo)>2)
			{
				if(!isDeadAnimationPlayed)
				{
					audio.Play();
					isDeadAnimationPlayed = true;
					animation.Play("deadgate");
				}
				transform.position = Vector3.MoveTowards(transform.position, DeadMoveTo, Time.fixedDeltaTime*DeadMoveSpeed);
			}
			else
			{
				RemoveCrewMember();
			}
		} else {
			if (path == null) {
				// We have no path to move after yet
				animation.Play("idle");
				return;
			}
			// Past the last waypoint, Walking is cleared and the room is reported only once the
			// body is within 0.5 of the target.
			if (currentWaypoint >= path.vectorPath.Count) {
				if(Vector3.Distance(transform.position, targetPosition)<0.5f){
					if(Walking){
						Sensor.CurrentRoom = CurrentRoom;
						Walking = false;
					}
				}
				animation.Play("idle");
				return;
			}
			//Direction to the next waypoint
			Vector3 dir = (path.vectorPath[currentWaypoint]-transform.position).normalized;
			dir = new Vector3(dir.x,0,dir.z);
			dir *= speed * Time.fixedDeltaTime;

			// Crossing with down turns the facing 90 degrees from the travel direction; for
			// example, moving along +x looks toward -z. Within 0.1 of the waypoint the facing is
			// left unchanged.
			if((path.vectorPath[currentWaypoint]-transform.position).magnitude>0.1f)
				transform.LookAt(transform.position + Vector3.Cross(dir,Vector3.down));

			// Move the rigidbody
			if (speed!=0){
				animation.Play("walk"); }
			controller.SimpleMove(dir);


			// The waypoint advances once the body is within nextWaypointDistance, so with the
			// default of 1 the body turns toward the next point before it reaches the current one.
			if (Vector3.Distance (transform.position,path.vectorPath[currentWaypoint]) < nextWaypointDistance) {
				currentWaypoint++;
			}
		}
	}

	private void OnTriggerEnter(Collider other) {
		 // Chat happens only between two layer-10 objects, while this one is in a room and its
		 // 15-second babble cooldown has passed. If the other is already speaking, this one
		 // answers 3.2 seconds later; in either case it pauses, and ResetSpeedAndTalk resumes
		 // walking after 7 seconds.
		 if (CurrentRoom!=null)
		 if (other.gameObject.layer == 10) 
		 if (gameObject.layer == 10) 
		 if (other.gameObject != gameObject) 
		 if (NextBabbleTime < DateTime.Now) 
		 {
			if (isDead) {
				return;
			}
			CrewMover crewman = other.GetComponent<CrewMover>();
			if(crewman != null)
			{
				if(!crewman.Speaking)
				{
					TeckTalk();
				} else
				{
					Invoke("TeckTalkLater", 3.2f);
					WaitForCommand();
				}
				Invoke("ResetSpeedAndTalk", 7);
				NextBabbleTime = DateTime.Now.AddSeconds(15f);
				WaitForCommand();
			}
		}
	}

	void TeckTalk()
	{
		string message = MasterBrain.instance.BabbleGen.GenerateSentence();
		SpeechBubble.ShowMessage(message);
		Speaking = true;
	}

	void TeckTalkLater()
	{
		string message = MasterBrain.instance.BabbleGen.GenerateSentence();
		SpeechBubble.ShowMessage(message);
	}

	void ResetSpeedAndTalk()
	{
		Speaking = false;
		TryAgainWalk();
	}
}
