/*
 * Slows this 2D rigidbody from its starting velocity to rest, linearly over 1.5 seconds of physics
 * time.
 */
using UnityEngine;

public class DebugDie : MonoBehaviour {

	Rigidbody2D rb;
	Vector2 vel = new Vector2();
	float time;

	void Start () {
		rb = GetComponent<Rigidbody2D> ();
		vel = rb.velocity;
	}
	
	void FixedUpdate () {
		time += Time.fixedDeltaTime;
		rb.velocity = Vector2.Lerp (vel, Vector2.zero, Mathf.Min (1.0f, time / 1.5f));
	}
}
