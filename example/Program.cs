// Unity's host part: makes each level's objects from the real scripts with placeholder art and sounds, runs the frames,
// feeds the mouse from the command line and loads the levels asked for.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class Host {
	static HashSet<GameObject> started = new HashSet<GameObject>();

	/// <summary>
	/// Rebuilds the scene from nothing: the pending request is dropped so Frame doesn't load again,
	/// and started is emptied so every new object gets Start on the next Frame.
	/// </summary>
	public static void Load( string level ) {
		Console.WriteLine( "loading level " + level );
		Application.levels = new[] { "Title", "Level1", "Level2", "Level3" };
		Application.loadedLevel = Array.IndexOf( Application.levels, level );
		Application.levelToLoad = null;
		GameObject.scene.Clear();
		started.Clear();
		if( level == "Title" ) {
			GameObject title = new GameObject( "Title" );
			title.AddComponent<SpriteRenderer>().sprite = new Sprite { name = "title" };
			// The title level stops here, with no camera, path or buttons; its script is pointed
			// at Level1.
			Add<TitleScreen>( title ).levelToLoad = Application.levels[1];
			return;
		}
		// every field level's layout; the camera shows x -6.67 to 6.67, y -5 to 5
		Camera.main = new GameObject( "Main Camera" ).AddComponent<Camera>();
		GameObject path = new GameObject( "Path" );
		path.AddComponent<LineRenderer>();
		path.AddComponent<InputHandler>();
		ButtonStack buttons = Add<ButtonStack>( new GameObject( "UIStrip" ) );
		// For Level1 (index 1) this is Title; for Level3, (3 + 1) % 4 wraps next back to Title.
		buttons.previousLevel = Application.levels[Application.loadedLevel - 1];
		buttons.nextLevel = Application.levels[(Application.loadedLevel + 1) % Application.levels.Length];
		GameObject dog = Body( "Doge", "Dog", -5, 0, -90, 0.5f, false );
		Add<Doge>( dog ).maxSpeed = 4;
		Walker( dog );
		// x, y and the way a sheep faces
		foreach( Vector3 at in new[] { new Vector3( -1, 1.5f, -90 ), new Vector3( -1.5f, 0, -90 ), new Vector3( 0, -3.7f, -90 ) } ) {
			GameObject sheep = Body( "Sheep", "Sheep", at.x, at.y, at.z, 0.4f, false );
			// A second, trigger circle of radius 3 over the 0.4 body circle; since the stub's
			// triggers ignore triggers, it only reports solid circles in reach.
			Circle( sheep, 3, true );
			Walker( sheep );
			Add<SheepBrain>( sheep );
		}
		// A trigger circle of radius 1 with no script, tagged Untagged so State leaves it out.
		Body( "Fence1", "Untagged", 5, 0, -90, 1, true );
		WaterScript pond = Add<WaterScript>( Body( "Pond1", "Untagged", 3.5f, -3.7f, 0, 1.2f, false ) );
		pond.SplashAnimationObject = new GameObject( "Splash" );
		// Out of the scene, it is never started, updated or drawn; it is only the original for
		// copies named "Splash(Clone)".
		GameObject.scene.Remove( pond.SplashAnimationObject );
		Add<EventServer>( new GameObject( "EventServer" ) );
	}

	/// <summary>
	/// Drag 2 becomes a factor of 1 / 1.04 on the velocity each 0.02 s step in Physics2D.
	/// </summary>
	static GameObject Body( string name, string tag, float x, float y, float rotation, float radius, bool trigger ) {
		GameObject o = new GameObject( name );
		o.tag = tag;
		Rigidbody2D body = o.AddComponent<Rigidbody2D>();
		body.position = new Vector2( x, y );
		body.rotation = rotation;
		body.drag = 2;
		Circle( o, radius, trigger );
		o.AddComponent<AudioSource>();
		o.AddComponent<SpriteRenderer>().sprite = new Sprite { name = name };
		return o;
	}

	static void Walker( GameObject o ) {
		QuadrapedMovement legs = Add<QuadrapedMovement>( o );
		legs.distancePerFootstep = 2;
		// Add has filled walkingSprite with a placeholder named "walkingSprite", and that name
		// then shows in State.
		o.GetComponent<SpriteRenderer>().sprite = legs.walkingSprite;
	}

	static void Circle( GameObject o, float radius, bool trigger ) {
		CircleCollider2D circle = o.AddComponent<CircleCollider2D>();
		circle.radius = radius;
		circle.isTrigger = trigger;
	}

	// a script with a placeholder, named after the field, in each of its clips, sprites and textures
	static T Add<T>( GameObject o ) where T : MonoBehaviour, new() {
		T script = o.AddComponent<T>();
		// GetFields gives only public fields; GameObject fields stay unset so the host can wire
		// them, as for the pond's splash.
		foreach( FieldInfo f in typeof( T ).GetFields() ) {
			if( f.FieldType != typeof( GameObject ) && typeof( UnityEngine.Object ).IsAssignableFrom( f.FieldType ) ) {
				UnityEngine.Object art = (UnityEngine.Object)Activator.CreateInstance( f.FieldType );
				art.name = f.Name;
				if( art is AudioClip clip ) {
					// One second, so after Play the stub's isPlaying stays true for 1 s.
					clip.length = 1;
				}
				f.SetValue( script, art );
			}
		}
		return script;
	}

	static void Frame( bool button, Vector3 mouse ) {
		Input.SetMouse( button, mouse );
		// ToArray copies the list, so objects made by scripts mid-frame don't break the loop; they
		// get Start, then Update, from the next frame on.
		foreach( GameObject o in GameObject.scene.ToArray() ) {
			if( started.Add( o ) ) {
				o.SendMessage( "Start" );
			}
		}
		// All Updates run before any OnGUI, then physics, the clock, removal of expired objects
		// and last any level load, so the scene is only cleared between frames.
		foreach( string message in new[] { "Update", "OnGUI" } ) {
			foreach( GameObject o in GameObject.scene.ToArray() ) {
				o.SendMessage( message );
			}
		}
		Physics2D.Simulate( Time.fixedDeltaTime );
		Time.time += Time.fixedDeltaTime;
		GameObject.scene.RemoveAll( o => o.destroyTime <= Time.time );
		if( Application.levelToLoad != null ) {
			Load( Application.levelToLoad );
		}
	}

	// "X,Y" clicks; "X,Y/X,Y/..." presses at the first point, drags through the others and releases at the last
	public static void Gesture( string gesture ) {
		string[] points = gesture.Split( '/' );
		// One frame more than points: "100,300/400,300" gives down at (100,300), down at
		// (400,300), then up at (400,300); a lone "X,Y" is press then release.
		for( int i = 0; i <= points.Length; ++i ) {
			string[] p = points[Math.Min( i, points.Length - 1 )].Split( ',' );
			Frame( i < points.Length, new Vector3( float.Parse( p[0] ), float.Parse( p[1] ), 0 ) );
		}
	}

	public static void Run( float seconds ) {
		// 0.5 s is about 25 frames, with the button up and the mouse where the last gesture left
		// it.
		for( float t = 0; t < seconds; t += Time.fixedDeltaTime ) {
			Frame( false, Input.mousePosition );
		}
	}

	static string State() {
		string state = "level " + Application.levels[Application.loadedLevel];
		// The title level gives "level Title; Title title at (0.0, 0.0)", as its tag is null, not
		// "Untagged".
		foreach( GameObject o in GameObject.scene ) {
			if( o.name == "Path" ) {
				state += ", path " + o.GetComponent<InputHandler>().pathPoints.Count + " points";
			}
			else if( o.GetComponent<SpriteRenderer>() != null && o.tag != "Untagged" ) {
				Vector3 at = o.transform.position;
				bool drowned = o.GetComponent<SheepBrain>() != null && !o.GetComponent<SheepBrain>().alive;
				state += string.Format( "; {0} {1} at ({2:0.0}, {3:0.0}){4}", o.name, o.GetComponent<SpriteRenderer>().sprite.name, at.x, at.y, drowned ? " drowned" : "" );
			}
		}
		return state;
	}

	static void Main( string[] args ) {
		if( args.Length == 0 ) {
			// Two clicks at the world origin, then a drag from x -5 through 0 and 5 to 6.
			args = new[] { "400,300", "400,300", "100,300/400,300/700,300/760,300" };
		}
		Load( "Title" );
		foreach( string gesture in args ) {
			Console.WriteLine( "gesture " + gesture );
			Gesture( gesture );
			string last = "";
			// Up to 12 half-second runs, 6 s in all; last starts empty per gesture, so the first
			// state always prints and later ones only on change.
			for( int i = 0; i < 12; ++i ) {
				Run( 0.5f );
				if( State() != last ) {
					Console.WriteLine( last = State() );
				}
			}
		}
	}
}
