/*
 * Steers the dog along the points drawn into InputHandler, slowing near the end, and schedules the
 * next level after it leaves a fence. StartRunning, sent by InputHandler on mouse release, resets
 * the waypoint index and enables following. Update reads the shared pathPoints list each frame,
 * and QuadrapedMovement's clearingFence flag stops following. Leaving a fence while not following
 * starts a timer, after which UIStrip is messaged to load the next level. Touching a sheep starts
 * a looping bark, and the loop ends when that sheep leaves.
 */
using UnityEngine;

public class Doge : MonoBehaviour {
	public float maxSpeed = 1;
	public bool followingPath = false;
	public float minDistToWaypoint = 0.5f;
	public float timeToNextLevel = 2;
	public AudioClip sheepChaseBark;

	int currentPointToReach = 1;
	int decayPoints = 4;
	bool transitionStarted = false;
	float startTime = 0;

	void GoToNextLevel() {
		transitionStarted = true;
		startTime = Time.time;
	}
	
	void Start () {

	}
	
	void StartRunning() {
		currentPointToReach = 0;

		followingPath = true;
	}

	bool IsFence( string stringName ) {
		if( stringName == "Fence1" || stringName == "Fence2" || stringName == "Fence3" ) {
			return true;
		}

		return false;
	}

	void OnTriggerEnter2D(Collider2D other) {
		if (other.name == "Sheep" && followingPath && !transitionStarted && !GetComponent<AudioSource>().isPlaying && other.GetComponent<SheepBrain>().alive) {
			GetComponent<AudioSource>().clip = sheepChaseBark;
			GetComponent<AudioSource>().loop = true;
			GetComponent<AudioSource>().Play();
		}
	}

	void OnTriggerExit2D(Collider2D other) {
		if( IsFence( other.name ) && !followingPath ) {
			GoToNextLevel();
		}
		else if( other.name == "Sheep" ) {
			GetComponent<AudioSource>().loop = false;
		}
	}

	void Update () {
		if( this.GetComponent<QuadrapedMovement>().clearingFence ) {
			followingPath = false;
		}

		if( followingPath ) {
			GameObject mainPath = GameObject.Find("Path");

			InputHandler handler = mainPath.GetComponent<InputHandler>();

			int remainingPoints = handler.pathPoints.Count - currentPointToReach;

			if( remainingPoints > 0 ) {
				Vector3 waypoint3d = handler.pathPoints[currentPointToReach];
				Vector2 waypoint2d = new Vector2( waypoint3d.x, waypoint3d.y);
				Vector2 vectorToWaypoint = waypoint2d - rigidbody2D.position;

				// Slows the dog over the last decayPoints waypoints: with 4 and 2 points left,
				// speed is scaled by 0.5, and at 4 or more it stays capped at 1.
				float decayMultiple = (float)remainingPoints / decayPoints;

				if( decayMultiple > 1 ) {
					decayMultiple = 1;
				}

				rigidbody2D.velocity = (vectorToWaypoint.normalized * maxSpeed * decayMultiple);

				// The waypoint counts as reached within minDistToWaypoint, so the dog never has to
				// land exactly on a point.
				if( vectorToWaypoint.magnitude < minDistToWaypoint ) {
					currentPointToReach += 1;
				}
			}
			else {
				followingPath = false;
				rigidbody2D.angularVelocity = 0;
				rigidbody2D.velocity = new Vector2(0,0);
			}
		}

		if(transitionStarted && Time.time - startTime > timeToNextLevel) {
			GameObject ui = GameObject.Find("UIStrip");

			ui.SendMessage("NextLevelProc");
		}
	}
}
