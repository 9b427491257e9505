/*
 * Records a mouse drag as evenly spaced world points that Doge follows, and mirrors them into the
 * LineRenderer. Releasing after a drag finishes the path and messages Doge to run. Pressing again
 * clears the old path before a new one is drawn.
 */
using UnityEngine;
using System.Collections.Generic;

public class InputHandler : MonoBehaviour {
	private bool mouse0Down = false;
	private bool finished = false;

	private Vector3 lastPathPoint = new Vector3(0,0,0);
	public List<Vector3> pathPoints = new List<Vector3>();

	public float maxPathDistance = 75.0f;
	public float segmentSize = 0.75f;

	// Use this for initialization
	void Start () {
		pathPoints.Clear();

		GetComponent<LineRenderer>().SetVertexCount(0);
	}
	
	void Reset() {
		pathPoints.Clear();
		
		GetComponent<LineRenderer>().SetVertexCount(0);
		
		finished = false;
	}
	
	// Update is called once per frame
	void Update () {
		mouse0Down |= Input.GetMouseButton(0);

		if( Input.GetMouseButtonUp(0) ) {
			if( mouse0Down ) {
				finished = true;

				GameObject doge = GameObject.Find("Doge");

				doge.SendMessage("StartRunning");
			}

			mouse0Down = false;
		}

		if( mouse0Down && finished ) {
			Reset();
		}

		if( mouse0Down && !finished ) {
			Vector3 mousePos3d = Camera.main.ScreenToWorldPoint(Input.mousePosition);

			mousePos3d.z = 0;

			if( pathPoints.Count == 0 ) {
				lastPathPoint = mousePos3d;
				pathPoints.Add( lastPathPoint );
			}

			Vector3 vectorFromLast = mousePos3d - lastPathPoint;

			float toMove = vectorFromLast.magnitude;
			Vector3 direction = vectorFromLast.normalized;

			// Points advance toward the cursor in segmentSize steps, and leftover distance under
			// one step waits for later frames. Growth stops once length reaches maxPathDistance:
			// 0.75 × 100 segments = 75, so at most 101 points.
			while( toMove >= segmentSize && segmentSize * (pathPoints.Count-1) < maxPathDistance ) {
				lastPathPoint += direction * segmentSize;

				pathPoints.Add(lastPathPoint);

				toMove -= segmentSize;
			}

			LineRenderer r = GetComponent<LineRenderer>();

			// Each point fills two consecutive vertices, so the vertex count is doubled.
			r.SetVertexCount(pathPoints.Count*2);

			for( int i = 0; i < pathPoints.Count; ++i ) {
				r.SetPosition( i*2, pathPoints[i] );
				r.SetPosition( i*2+1, pathPoints[i] );
			}
		}
	}
}
