/*
 * Makes a four-legged body move only along its facing, turn toward its velocity, play footsteps by
 * distance, and jump fences. Each Update keeps only the velocity component along transform.up and
 * sets angular velocity toward the velocity heading. Entering a fence trigger while facing within
 * maxFenceClearAngle of the fence's up axis switches to the jump sprite, plays a random clearing
 * sound and sets clearingFence, which Doge reads to stop following. While inside, forward speed is
 * held at minFenceClearSpeed or more. Exiting restores the walking sprite.
 */
using UnityEngine;

public class QuadrapedMovement : MonoBehaviour {
	public float minFenceClearSpeed = 5;
	public float maxFenceClearAngle = 30;
	public AudioClip footStep0;
	public AudioClip footStep1;
	public AudioClip footStep2;
	public AudioClip footStep3;
	public float distancePerFootstep = 30;
	public float maxTurnSpeed = 560;
	public bool clearingFence = false;
	public Sprite walkingSprite;
	public Sprite jumpingSprite;
	public AudioClip fenceClearNoise0;
	public AudioClip fenceClearNoise1;
	public AudioClip fenceClearNoise2;
	public AudioClip fenceClearNoise3;
	public AudioClip fenceClearNoise4;
	public AudioClip fenceClearNoise5;


	float distanceAccum = 0;
	Vector2 lastKnownPosition;

	bool IsFence( string stringName ) {
		if( stringName == "Fence1" || stringName == "Fence2" || stringName == "Fence3" ) {
			return true;
		}
		
		return false;
	}

	// Use this for initialization
	void Start () {
		lastKnownPosition = rigidbody2D.position;
	}
	
	// Update is called once per frame
	void Update () {
		Vector2 fullVelocity = rigidbody2D.velocity;
		Vector2 dirVec = rigidbody2D.transform.up;

		float velAlongDir = Vector2.Dot( fullVelocity, dirVec );

		Vector2 projectedVelocity = dirVec * velAlongDir;

		// Velocity heading relative to the body's up axis, in degrees. Atan2 measures from +x,
		// minus 90 shifts to up, and minus rotation makes it relative. For example, velocity
		// straight left (180°) at rotation 0 gives 90, and the loops below wrap any result into
		// −180..180.
		float angleFromUp = Mathf.Atan2(rigidbody2D.velocity.y, rigidbody2D.velocity.x) * 180 / Mathf.PI - 90 - rigidbody2D.rotation;

		while( angleFromUp > 180 ) {
			angleFromUp -= 360;
		}
		while( angleFromUp < -180 ) {
			angleFromUp += 360;
		}

		rigidbody2D.velocity = projectedVelocity;

		// Offsets beyond ±18° (0.1 × 180) snap to full maxTurnSpeed, and smaller ones turn
		// proportionally: 9° gives 0.05 × 560 = 28.
		float percentTurnRight = angleFromUp / 180;

		if( percentTurnRight > 0.1 ) {
			percentTurnRight = 1;
		}
		if( percentTurnRight < -0.1 ) {
			percentTurnRight = -1;
		}

		rigidbody2D.angularVelocity = percentTurnRight * maxTurnSpeed;

		// Near-zero velocity gives an unreliable Atan2 heading, so turning is suppressed.
		if( fullVelocity.magnitude < 0.02f ) {
			rigidbody2D.angularVelocity = 0;
		}

		float distanceDiff = (rigidbody2D.position - lastKnownPosition).magnitude;

		distanceAccum += distanceDiff;
		lastKnownPosition = rigidbody2D.position;

		// The counter resets to zero instead of keeping the overshoot, so each step needs a full
		// distancePerFootstep of new travel.
		if( distanceAccum >= distancePerFootstep ) {
			distanceAccum = 0;

			int randChoice = Random.Range( 0, 4 );

			switch( randChoice ) {
			case 0: GetComponent<AudioSource>().PlayOneShot( footStep0 ); break;
			case 1: GetComponent<AudioSource>().PlayOneShot( footStep1 ); break;
			case 2: GetComponent<AudioSource>().PlayOneShot( footStep2 ); break;
			case 3: GetComponent<AudioSource>().PlayOneShot( footStep3 ); break;
			}
		}
	}

	void OnTriggerEnter2D(Collider2D other) {
		if( IsFence( other.name ) ) {
			// The absolute value lets a dog facing opposite the fence's up axis count as aligned,
			// so either side can jump.
			float cosAngle = Mathf.Abs( Vector2.Dot( rigidbody2D.transform.up, other.rigidbody2D.transform.up ) );

			float angleInRad = Mathf.Acos( cosAngle );

			float angle = angleInRad * 180 / Mathf.PI;

			if( angle < maxFenceClearAngle ) {
				GetComponent<SpriteRenderer>().sprite = jumpingSprite;

				int randClear = Random.Range(0,6);

				switch( randClear ) {
				case 0: GetComponent<AudioSource>().PlayOneShot(fenceClearNoise0); break;
				case 1: GetComponent<AudioSource>().PlayOneShot(fenceClearNoise1); break;
				case 2: GetComponent<AudioSource>().PlayOneShot(fenceClearNoise2); break;
				case 3: GetComponent<AudioSource>().PlayOneShot(fenceClearNoise3); break;
				case 4: GetComponent<AudioSource>().PlayOneShot(fenceClearNoise4); break;
				case 5: GetComponent<AudioSource>().PlayOneShot(fenceClearNoise5); break;
				}

				clearingFence = true;
			}
		}
	}

	void OnTriggerExit2D(Collider2D other) {
		if( IsFence( other.name ) ) {
			GetComponent<SpriteRenderer>().sprite = walkingSprite;
			clearingFence = false;
		}
	}

	void OnTriggerStay2D(Collider2D other) {
		if( IsFence( other.name ) && clearingFence ) {
			float forwardSpeed = Vector2.Dot( rigidbody2D.transform.up, rigidbody2D.velocity );

			rigidbody2D.velocity = rigidbody2D.transform.up * Mathf.Max( minFenceClearSpeed, forwardSpeed );
		}
	}
}
