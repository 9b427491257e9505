using UnityEngine;

public class EventServer : MonoBehaviour {
	void StartDog() {
		GameObject devObj = GameObject.Find( "Doge" );

		devObj.SendMessage( "StartRunning" );
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
