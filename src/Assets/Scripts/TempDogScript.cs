using UnityEngine;

public class TempDogScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// This force is applied once at start, not every frame.
		rigidbody2D.AddForce( new Vector2( 420, 0 ) );
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
