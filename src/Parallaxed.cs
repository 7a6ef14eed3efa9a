/*
 * On start, reparents the object to layer parallax<level>, giving it its parent's position
 * expressed in parallax0's local space.
 */
using UnityEngine;

public class Parallaxed : MonoBehaviour {

	public int level;

	// Use this for intialization
	void Start () {
		Vector3 childNewLocalpos = GameObject.Find("parallax0").transform.worldToLocalMatrix * transform.parent.position;
		transform.parent = GameObject.Find("parallax"+level).transform;
		transform.localPosition = childNewLocalpos;
	}
	
}
