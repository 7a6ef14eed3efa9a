/*
 * Detaches from the parent on start and then tracks it each frame, mapping its position from
 * parallax0 space into layer parallax<level>. It copies only the parent's z rotation.
 */
using UnityEngine;

public class ParallaxedFollower : MonoBehaviour {

	public int level;
	Transform ground;
	Transform toFollow;
	Transform layer;

	// Use this for initialization
	void Start () {
		toFollow = transform.parent;
		if (toFollow != null){
			transform.parent = null;
			transform.position = toFollow.position;
		}
		ground = GameObject.Find("parallax0").transform;
		layer = GameObject.Find("parallax"+level).transform;
	}
	
	// Update is called once per frame
	void Update () {
		if (toFollow != null){
			// Moves the parent's point into parallax0 space and then into the layer's space,
			// offset by the layer's position.
			Vector3 childNewPos = layer.localToWorldMatrix * (ground.worldToLocalMatrix * toFollow.position);
			childNewPos += layer.position;
			transform.position = childNewPos;
			Vector3 eul = toFollow.rotation.eulerAngles;
			eul.x = 0; eul.y = 0;
			transform.rotation = Quaternion.Euler(eul);
		}
	}
}
