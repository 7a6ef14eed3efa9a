/*
 * Makes an obstacle lethal. When a Player touches it, by trigger or by collision, the player is
 * marked touched and killed, the camera and the Control hierarchy shake, and every Player is sent
 * ThrowPlayer. A non-passable obstacle hit by the Train kills and throws all players, shakes
 * everything and sends Explode to the train. Both callbacks run the same logic through
 * SendMessage.
 */
using UnityEngine;

public class KillOnTrigger : MonoBehaviour {

	public bool passable = true;
	/// <summary>
	/// Shake strength passed to both the camera and the Control hierarchy.
	/// </summary>
	Vector2 shake = new Vector2 (0.7f, 0.7f);

	bool fromPrefab = true;

	void Start () {
		if (!fromPrefab) {
			GameObject clone = (GameObject)Instantiate (Resources.Load(gameObject.name, typeof(GameObject)));
			clone.transform.parent = transform.parent;
			clone.transform.localPosition = transform.localPosition;
			clone.GetComponent<KillOnTrigger> ().fromPrefab = true;
			Destroy (gameObject);
		}
	}

	void OnTriggerEnter2D(Collider2D col )
	{
		// player --> die and slide
		if (col.gameObject.tag == "Player") {
			// Touched must arrive before Die, because Movement.Die reads the touched flag to
			// decide whether to push the train and spawn an explosion.
			col.gameObject.SendMessage ("Touched");
			// true makes Die release the player's slider joint.
			col.gameObject.SendMessage ("Die", true);
			Camera.main.SendMessage ("Shake", shake);
			GameObject.FindGameObjectWithTag ("Control").BroadcastMessage ("Shake", shake);
			GameObject[] players = GameObject.FindGameObjectsWithTag ("Player");
			foreach (GameObject player in players) {
				player.SendMessage ("ThrowPlayer");
			}
		} else if (passable == false) {
			// Passable obstacles ignore the train; only walls react, killing every player without
			// marking any as touched.
			if (col.gameObject.tag == "Train") { // wall
				
				GameObject[] players = GameObject.FindGameObjectsWithTag ("Player");
				foreach (GameObject player in players) {
					player.SendMessage ("Die", true);
					player.SendMessage ("ThrowPlayer");
				}
				Camera.main.SendMessage ("Shake", shake);
				col.gameObject.SendMessage ("Explode");
				GameObject.FindGameObjectWithTag ("Control").BroadcastMessage ("Shake", shake);
			}
		}

		

	}

	/// <summary>
	/// Same handling as the trigger path, for solid colliders.
	/// </summary>
	void OnCollisionEnter2D(Collision2D col) {

		if (col.gameObject.tag == "Player") {
			col.gameObject.SendMessage ("Touched");
			col.gameObject.SendMessage ("Die", true);
			Camera.main.SendMessage ("Shake", shake);
			GameObject.FindGameObjectWithTag ("Control").BroadcastMessage ("Shake", shake);
			GameObject[] players = GameObject.FindGameObjectsWithTag ("Player");
			foreach (GameObject player in players) {
				player.SendMessage ("ThrowPlayer");
			}
		} else if (passable == false) {
			if (col.gameObject.tag == "Train") { // wall
				
				GameObject[] players = GameObject.FindGameObjectsWithTag ("Player");
				foreach (GameObject player in players) {
					player.SendMessage ("Die", true);
					player.SendMessage ("ThrowPlayer");
				}
				Camera.main.SendMessage ("Shake", shake);
				col.gameObject.SendMessage ("Explode");
				GameObject.FindGameObjectWithTag ("Control").BroadcastMessage ("Shake", shake);
			}
		}

	}

}
