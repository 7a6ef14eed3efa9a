using UnityEngine;
using System;

/// <summary>
/// The track pieces, sorted by the shape of their entries and exits (1x one lane, 2x two adjacent
/// lanes, 3x three lanes, 3ox the top and bottom of three).
/// </summary>
public class PersistentLevel : MonoBehaviour {

	[Serializable]
	public class WorldPresets
	{
		public GameObject[] p1x, p2x, p3x, p3ox;
		public GameObject[] p1x1, p1x2, p1x3, p1x3o;
		public GameObject[] p2x1, p2x2, p2x3, p2x3o;
		public GameObject[] p3x1, p3x2, p3x3, p3x3o;
		public GameObject[] p3ox1, p3ox2, p3ox3, p3ox3o;
	}

	public WorldPresets[] world;
	public WorldPresets mutaters;

	public GameObject s1, s2, s3, s3o;
	public GameObject[] r2x, r3x;
	public GameObject w0intro, w1intro, w2intro;
}
