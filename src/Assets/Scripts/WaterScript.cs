/*
 * A sheep-tagged collider spawns a splash animation, destroyed after 0.55 seconds, and plays the
 * long splash. A dog-tagged collider plays the short splash only when this source is not already
 * playing.
 */
using UnityEngine;

public class WaterScript : MonoBehaviour {
	public GameObject SplashAnimationObject;
	public AudioClip shortSplash;
	public AudioClip longSplash;
	
	void OnCollisionEnter2D(Collision2D other) {
		Debug.Log ("Thinking about ways to drown a sheep");
		if (other.gameObject.tag == "Sheep") {
			Debug.Log ("Attempting to drown a sheep");
			GameObject splash = Instantiate (SplashAnimationObject, other.gameObject.transform.position, Quaternion.identity) as GameObject;
			Destroy(splash, 0.55f);
			GetComponent<AudioSource>().PlayOneShot(longSplash);
		}
		
		if (other.gameObject.tag == "Dog" && !GetComponent<AudioSource>().isPlaying) {
			GetComponent<AudioSource>().loop = false;
			GetComponent<AudioSource>().clip = shortSplash;
			
			GetComponent<AudioSource>().Play();
		}
	}
}
