/*
 * Draws three 80-pixel image buttons stacked down the left of the screen that reload the current
 * scene, load previousLevel, or load nextLevel.
 */
using UnityEngine;

public class ButtonStack : MonoBehaviour {
	public Texture2D playTexture;
	public Texture2D resetTexture;
	public Texture2D rewindTexture;
	public Texture2D fastforwardTexture;
	public string previousLevel;
	public string nextLevel;

	/// <summary>
	/// Doge also calls this by name through SendMessage once its level transition delay has passed,
	/// in addition to the fast-forward button.
	/// </summary>
	void NextLevelProc() {
		Application.LoadLevel(nextLevel);
	}

	void OnGUI() {
		if( GUI.Button(new Rect(10, 10, 80, 80), resetTexture ) ) {
			Application.LoadLevel(Application.loadedLevel);
		}

		if( GUI.Button(new Rect(10, 90, 80, 80), rewindTexture ) ) {
			Application.LoadLevel(previousLevel);
		}

		if( GUI.Button(new Rect(10, 170, 80, 80), fastforwardTexture ) ) {
			NextLevelProc();
		}
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
