/*
 * Debug plotter that collects 2D points and draws them as a line strip over the game view. Enter
 * toggles the plot on. On each switch-on, the points are sorted and normalised into a snapshot,
 * which OnPostRender then draws. Points added later show only after toggling off and on again.
 */
using System;
using System.Collections;
using UnityEngine;

public class VertexSorter : IComparer {
	 public int Compare (object lhs, object rhs) {
		      if (lhs is Vector2 && rhs is Vector2) {
			   Vector2 rhv = (Vector2)rhs;
			   Vector2 lhv = (Vector2)lhs;
			// Comparing rhs against lhs sorts by descending x; non-Vector2 pairs count as equal.
			return rhv.x.CompareTo (lhv.x);
		}
		return 0;
	}
}

public class Plotter : MonoBehaviour {
	ArrayList points;
	Vector2[] copy;

	private float minX = float.PositiveInfinity;
	private float maxX = float.NegativeInfinity;
	private float minY = float.PositiveInfinity;
	private float maxY = float.NegativeInfinity;

	Material lineMaterial;
	bool plot = false;


	static Plotter _instance = null;
	public static Plotter instance {
		get {
			// The first access creates a dedicated camera. Its high depth renders last, a zero
			// culling mask draws no scene objects, and depth-only clearing keeps the image
			// beneath, so the lines overlay everything.
			if (_instance == null) {
				var obj = new GameObject("Plotter");
				var cam = obj.AddComponent(typeof(Camera)) as Camera;

				cam.depth = 100000f;
				cam.cullingMask = 0;
				cam.clearFlags = CameraClearFlags.Depth;
				_instance = obj.AddComponent(typeof(Plotter)) as Plotter;
			}
			return _instance;
		}
	}

	void Awake () {
		lineMaterial = new Material ( "Shader \"Lines/Colored Blended\" {" +
		"SubShader { Pass {   BindChannels { Bind \"Color\",color }" +
		"   Blend SrcAlpha OneMinusSrcAlpha   ZWrite Off Cull Off Fog { Mode Off }} } }" );
		lineMaterial.hideFlags =
			HideFlags.HideAndDontSave;
		lineMaterial.shader.hideFlags =
			HideFlags.HideAndDontSave;
		points = new ArrayList ();
	}

	public void AddPoint (float x, float y) {
		if (x < minX) {
			minX = x;
		}
		if (x > maxX) {
			maxX = x;
		}
		if (y < minY) {
			minY = y;
		}
		if (y > maxY) {
			maxY = y;
		}
		points.Add (new Vector2 (x, y));
	}

	void Update () {
		if (Input.GetKeyDown (KeyCode.Return)) {
			plot = !plot;
			if (plot) {
				points.Sort (new VertexSorter ());
				copy = new Vector2[points.Count];
				for (int i = 0; i < points.Count; i++) {
					Vector2 vector = (Vector2)points [i];
					// Each point is scaled into the 0 to 1 unit square using the running bounds;
					// e.g. x 5 with minX 0 and maxX 10 becomes 0.5.
					copy [i] = new Vector2 ((vector.x - minX) / (maxX - minX), (vector.y - minY) / (maxY - minY));
				}
				Debug.Log("PLOT: min(" + minX + "," + minY + ") max(" + maxX + "," + maxY + ")");
			}
		}
	}

	void OnPostRender () {
		if (plot) {
			lineMaterial.SetPass (0);
			GL.PushMatrix ();
			GL.LoadIdentity ();
			// The projection spans -1 to 2 on both axes, leaving a margin around the unit square
			// holding the data.
			GL.LoadProjectionMatrix (Matrix4x4.Ortho (-1, 2, -1, 2, -2, 2));
			
			GL.Begin (GL.LINES);
			for (int i = 0; i < copy.Length - 1; i++) {
				// Each segment's grey level equals its start point's normalised x.
				GL.Color (new Color (copy [i].x, copy [i].x, copy [i].x, 1));
				GL.Vertex (copy [i]);
				GL.Vertex (copy [i + 1]);
			}
			GL.End ();
			GL.PopMatrix ();
		}
	}
}
