/*
 * Drives a sheep's reactions to the dog, to other sheep and to water. While the dog overlaps its
 * trigger, it is pushed away. While another sheep overlaps, it is pulled toward a point ahead of
 * that sheep. Bumping a sheep plays a random bleat. Hitting water marks it dead, sleeps its body
 * and scales it to zero, after which trigger reactions stop and Doge no longer barks at it.
 */
using UnityEngine;

public class SheepBrain : MonoBehaviour {
	public float minDistanceFromDog = 1;
	public float maxDistanceFromDog = 3;
	public float minSpeedToFlock = 1.5f;
	public float sheepAttractStrength = 1.5f;
	public float distanceAheadTarget = 5;
	public float sheepTargetVelPercent = 0.95f;
	public bool alive = true;
	public AudioClip bleats0;
	public AudioClip bleats1;
	public AudioClip bleats2;
	public AudioClip bleats3;

	void PlayRandomBleats() {
		if (!GetComponent<AudioSource>().isPlaying) {
			int chosenBleats = Random.Range (0, 4);
		
			switch (chosenBleats) {
			case 0: GetComponent<AudioSource>().clip = bleats0; break;
			case 1: GetComponent<AudioSource>().clip = bleats1; break;
			case 2: GetComponent<AudioSource>().clip = bleats2; break;
			case 3: GetComponent<AudioSource>().clip = bleats3; break;
			}

			GetComponent<AudioSource>().loop = false;
			GetComponent<AudioSource>().Play ();
		}
	}

	void SheepDrown() {
		alive = false;
		rigidbody2D.Sleep();
		transform.localScale = new Vector3(0,0,0);
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerStay2D(Collider2D other) {
		if( !alive ) {
			return;
		}

		if( other.name == "Doge" ) {
			Vector2 vectorFromDog = rigidbody2D.position - other.rigidbody2D.position;
			float distance = vectorFromDog.magnitude;
			// Maps distance into 0..1 between the min and max. With the defaults 1 and 3, a dog 2
			// units away gives 0.5, so the new velocity blends half the dog's velocity with half
			// the sheep's own.
			float mixValue = (Mathf.Clamp( distance, minDistanceFromDog, maxDistanceFromDog ) - minDistanceFromDog) / (maxDistanceFromDog - minDistanceFromDog);

			float sheepVel = Vector2.Dot( vectorFromDog.normalized, rigidbody2D.velocity );
			float dogVel = Vector2.Dot( vectorFromDog.normalized, other.rigidbody2D.velocity );

			// Boosts only while the sheep is not already moving away from the dog faster than the
			// dog by minSpeedToFlock.
			if( sheepVel < dogVel + minSpeedToFlock ) {
				rigidbody2D.velocity = vectorFromDog.normalized * minSpeedToFlock + other.rigidbody2D.velocity * (1-mixValue) + rigidbody2D.velocity * mixValue;
			}
		}
		else if( other.name == "Sheep" ) {
			Vector2 aheadOfOther = other.rigidbody2D.position;

			aheadOfOther.x += (other.rigidbody2D.transform.up * distanceAheadTarget).x;
			aheadOfOther.y += (other.rigidbody2D.transform.up * distanceAheadTarget).y;

			Vector2 directionToAttract = aheadOfOther - rigidbody2D.position;

			float otherFacingSpeed = Vector2.Dot( other.rigidbody2D.velocity, other.rigidbody2D.transform.up );
			float meFacingSpeed = Vector2.Dot( rigidbody2D.velocity, other.rigidbody2D.transform.up );

			// Pulls only while the other sheep moves forward faster than minSpeedToFlock and this
			// one lags below sheepTargetVelPercent of that speed along the same direction.
			if( otherFacingSpeed > minSpeedToFlock && meFacingSpeed < otherFacingSpeed*sheepTargetVelPercent ) {
				rigidbody2D.AddForce( directionToAttract.normalized * sheepAttractStrength );
			}
		}
	}

	void OnCollisionEnter2D(Collision2D coll) {
		if (coll.collider.name == "Sheep") {
			PlayRandomBleats();
		}

		if( coll.collider.name == "Water" || coll.collider.name == "Pond1" || coll.collider.name == "Pond2" ) {
			SheepDrown();
		}
	}
}
