using UnityEngine;

public class TitleScreen : MonoBehaviour {
	bool clicked = false;
	public Sprite tutorial;
	public string levelToLoad;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// The first click shows the tutorial sprite. Every later click loads levelToLoad.
		if( Input.GetMouseButtonDown(0) ) {
			if( !clicked ) {
				clicked = true;

				GetComponent<SpriteRenderer>().sprite = tutorial;
			}
			else {
				Application.LoadLevel(levelToLoad);
			}
		}
	}
}
