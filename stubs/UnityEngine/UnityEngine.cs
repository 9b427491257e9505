// A stand-in for the Unity engine (Unity 4 API): not Unity, only the members that the scripts, the host and the tests call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public struct Vector2 {
		public float x, y;
		public Vector2( float x, float y ) { this.x = x; this.y = y; }
		public float magnitude { get { return (float)Math.Sqrt( x * x + y * y ); } }
		public Vector2 normalized { get { return magnitude > 0 ? this * (1 / magnitude) : this; } }
		public static float Dot( Vector2 a, Vector2 b ) { return a.x * b.x + a.y * b.y; }
		public static Vector2 operator +( Vector2 a, Vector2 b ) { return new Vector2( a.x + b.x, a.y + b.y ); }
		public static Vector2 operator -( Vector2 a, Vector2 b ) { return new Vector2( a.x - b.x, a.y - b.y ); }
		public static Vector2 operator *( Vector2 a, float d ) { return new Vector2( a.x * d, a.y * d ); }
		public static implicit operator Vector2( Vector3 v ) { return new Vector2( v.x, v.y ); }
		public static implicit operator Vector3( Vector2 v ) { return new Vector3( v.x, v.y, 0 ); }
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3( float x, float y, float z ) { this.x = x; this.y = y; this.z = z; }
		public float magnitude { get { return (float)Math.Sqrt( x * x + y * y + z * z ); } }
		public Vector3 normalized { get { return magnitude > 0 ? this * (1 / magnitude) : this; } }
		public static Vector3 operator +( Vector3 a, Vector3 b ) { return new Vector3( a.x + b.x, a.y + b.y, a.z + b.z ); }
		public static Vector3 operator -( Vector3 a, Vector3 b ) { return new Vector3( a.x - b.x, a.y - b.y, a.z - b.z ); }
		public static Vector3 operator *( Vector3 a, float d ) { return new Vector3( a.x * d, a.y * d, a.z * d ); }
	}

	public struct Quaternion {
		public static Quaternion identity;
	}

	public struct Rect {
		public float x, y, width, height;
		public Rect( float x, float y, float width, float height ) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public static class Mathf {
		public const float PI = (float)Math.PI;
		public static float Abs( float f ) { return Math.Abs( f ); }
		public static float Acos( float f ) { return (float)Math.Acos( f ); }
		public static float Atan2( float y, float x ) { return (float)Math.Atan2( y, x ); }
		public static float Max( float a, float b ) { return Math.Max( a, b ); }
		public static float Clamp( float value, float min, float max ) { return Math.Clamp( value, min, max ); }
	}

	public static class Random {
		public static int Range( int min, int max ) { return System.Random.Shared.Next( min, max ); }
	}

	public static class Time {
		/// <summary>
		/// A plain field that the host advances each frame; Unity's Time.time is read-only.
		/// </summary>
		public static float time;
		public static float fixedDeltaTime = 0.02f;
	}

	public static class Debug {
		public static void Log( object message ) { Console.WriteLine( message ); }
	}

	public class Object {
		public virtual string name { get; set; }

		public static Object Instantiate( Object original, Vector3 position, Quaternion rotation ) {
			// Only an empty object with the clone's name and position: no components are copied
			// and rotation is ignored, whereas Unity copies the whole object.
			GameObject copy = new GameObject( original.name + "(Clone)" );
			copy.transform.position = position;
			return copy;
		}

		public static void Destroy( Object obj, float t ) {
			((GameObject)obj).destroyTime = Time.time + t;
		}
	}

	public class GameObject : Object {
		// the scene's objects; the host takes out those whose destroyTime has come
		public static List<GameObject> scene = new List<GameObject>();
		public string tag;
		public Transform transform;
		public float destroyTime = float.MaxValue;
		List<Component> components = new List<Component>();

		public GameObject( string name ) {
			this.name = name;
			transform = AddComponent<Transform>();
			scene.Add( this );
		}

		public T AddComponent<T>() where T : Component, new() {
			T component = new T();
			component.gameObject = this;
			components.Add( component );
			return component;
		}

		public T GetComponent<T>() where T : Component {
			return components.OfType<T>().FirstOrDefault();
		}

		public T[] GetComponents<T>() where T : Component {
			return components.OfType<T>().ToArray();
		}

		public static GameObject Find( string name ) {
			return scene.Find( o => o.name == name );
		}

		// calls methodName, whatever its access, on every script of the object, as Unity does
		public void SendMessage( string methodName, object value = null ) {
			foreach( Component c in components.ToArray() ) {
				MethodInfo m = c.GetType().GetMethod( methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic );
				if( m != null ) {
					m.Invoke( c, m.GetParameters().Length == 0 ? null : new object[] { value } );
				}
			}
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public override string name { get { return gameObject.name; } }
		public Transform transform { get { return gameObject.transform; } }
		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
	}

	public class MonoBehaviour : Component { }

	public class Transform : Component {
		public Vector3 position;
		public Vector3 localScale = new Vector3( 1, 1, 1 );
		public Vector3 eulerAngles;
		// turned counter-clockwise by eulerAngles.z degrees, as in Unity
		public Vector3 up { get { float a = eulerAngles.z * Mathf.PI / 180; return new Vector3( -(float)Math.Sin( a ), (float)Math.Cos( a ), 0 ); } }
	}

	public class Rigidbody2D : Component {
		public Vector2 velocity;
		public float angularVelocity;
		public float drag;
		public Vector2 position { get { return transform.position; } set { transform.position = value; } }
		public float rotation { get { return transform.eulerAngles.z; } set { transform.eulerAngles.z = value; } }

		// ForceMode2D.Force on a mass of 1
		public void AddForce( Vector2 force ) {
			velocity += force * Time.fixedDeltaTime;
		}

		public void Sleep() {
			velocity = new Vector2( 0, 0 );
			angularVelocity = 0;
		}
	}

	public class Collider2D : Component {
		public bool isTrigger;
	}

	public class CircleCollider2D : Collider2D {
		public float radius = 0.5f;
	}

	public class Collision2D {
		public Collider2D collider;
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public static class Physics2D {
		static HashSet<(CircleCollider2D, CircleCollider2D)> touching = new HashSet<(CircleCollider2D, CircleCollider2D)>();

		// moves the bodies, then messages the circles that overlap; no collision response
		public static void Simulate( float step ) {
			List<CircleCollider2D> circles = new List<CircleCollider2D>();
			foreach( GameObject o in GameObject.scene ) {
				Rigidbody2D body = o.GetComponent<Rigidbody2D>();
				if( body != null ) {
					body.velocity = body.velocity * (1 / (1 + step * body.drag));
					body.position += body.velocity * step;
					body.rotation += body.angularVelocity * step;
				}
				circles.AddRange( o.GetComponents<CircleCollider2D>() );
			}
			HashSet<(CircleCollider2D, CircleCollider2D)> now = new HashSet<(CircleCollider2D, CircleCollider2D)>();
			for( int i = 0; i < circles.Count; ++i ) {
				for( int j = i + 1; j < circles.Count; ++j ) {
					CircleCollider2D a = circles[i], b = circles[j];
					// as in Box2D, a trigger doesn't see another trigger
					if( a.gameObject != b.gameObject && !(a.isTrigger && b.isTrigger) && (a.transform.position - b.transform.position).magnitude < a.radius + b.radius ) {
						now.Add( (a, b) );
						if( a.isTrigger || b.isTrigger ) {
							Send( a, b, touching.Contains( (a, b) ) ? "OnTriggerStay2D" : "OnTriggerEnter2D" );
						}
						else if( !touching.Contains( (a, b) ) ) {
							Send( a, b, "OnCollisionEnter2D" );
						}
					}
				}
			}
			foreach( (CircleCollider2D a, CircleCollider2D b) in touching ) {
				if( !now.Contains( (a, b) ) && (a.isTrigger || b.isTrigger) ) {
					Send( a, b, "OnTriggerExit2D" );
				}
			}
			touching = now;
		}

		static void Send( Collider2D a, Collider2D b, string message ) {
			bool collision = message == "OnCollisionEnter2D";
			a.gameObject.SendMessage( message, collision ? new Collision2D { collider = b } : b );
			b.gameObject.SendMessage( message, collision ? new Collision2D { collider = a } : a );
		}
	}

	public static class Input {
		public static Vector3 mousePosition;
		static bool button, lastButton;

		// set by the host each frame: the left button, and the mouse in screen pixels
		public static void SetMouse( bool down, Vector3 position ) {
			lastButton = button;
			button = down;
			mousePosition = position;
		}

		/// <summary>
		/// The index is ignored, so every button reports the left one, unlike Unity.
		/// </summary>
		public static bool GetMouseButton( int b ) { return button; }
		public static bool GetMouseButtonDown( int b ) { return button && !lastButton; }
		public static bool GetMouseButtonUp( int b ) { return !button && lastButton; }
	}

	public static class Screen {
		public static int width = 800, height = 600;
	}

	public class Camera : Component {
		public static Camera main;
		public float orthographicSize = 5;

		public Vector3 ScreenToWorldPoint( Vector3 p ) {
			float unitsPerPixel = 2 * orthographicSize / Screen.height;
			// Rotation and p.z are ignored and the point keeps the camera's depth; Unity places it
			// p.z in front of the camera.
			return transform.position + new Vector3( p.x - Screen.width / 2f, p.y - Screen.height / 2f, 0 ) * unitsPerPixel;
		}
	}

	public class Texture2D : Object { }

	public class Sprite : Object { }

	public class AudioClip : Object {
		public float length;
	}

	public static class GUI {
		// true on the frame that the left button goes down inside position; GUI space has y down from the screen's top
		public static bool Button( Rect position, Texture2D image ) {
			float x = Input.mousePosition.x, y = Screen.height - Input.mousePosition.y;
			return Input.GetMouseButtonDown( 0 ) && x >= position.x && x < position.x + position.width && y >= position.y && y < position.y + position.height;
		}
	}

	public static class Application {
		public static string[] levels;
		public static int loadedLevel;
		// the level asked for, which the host loads after the frame
		public static string levelToLoad;

		public static void LoadLevel( string name ) { levelToLoad = name; }
		public static void LoadLevel( int index ) { levelToLoad = levels[index]; }
	}

	public class LineRenderer : Component {
		public Vector3[] positions = new Vector3[0];
		public void SetVertexCount( int count ) { Array.Resize( ref positions, count ); }
		public void SetPosition( int index, Vector3 position ) { positions[index] = position; }
	}

	public class SpriteRenderer : Component {
		public Sprite sprite;
	}

	// there is no speaker here: each play writes a line naming the object and the clip
	public class AudioSource : Component {
		public AudioClip clip;
		public bool loop;
		float endTime;
		public bool isPlaying { get { return loop || Time.time < endTime; } }

		public void Play() {
			endTime = Time.time + clip.length;
			Console.WriteLine( name + " plays " + clip.name );
		}

		public void PlayOneShot( AudioClip oneShot ) {
			Console.WriteLine( name + " plays " + oneShot.name );
		}
	}
}
