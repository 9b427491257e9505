using UnityEngine;

public class EventServer : MonoBehaviour {
	/// <summary>
	/// This is invoked by name. If no object is named "Doge", Find returns null and SendMessage
	/// throws.
	/// </summary>
	void StartDog() {
		GameObject doge = GameObject.Find( "Doge" );

		doge.SendMessage( "StartRunning" );
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
