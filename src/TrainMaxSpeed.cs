/*
 * Keeps the train moving at a speed scaled by Logic and picks its model and sound by game mode.
 * While playing, it breaks the train apart through Disjoint on either of two checks. One is a
 * hinge stretch over 0.3, unless a player has almostMissed. The other is l.b moving past l.f in x.
 * Moving backward sends Die and ThrowPlayer to every player.
 */
using UnityEngine;

public class TrainMaxSpeed : MonoBehaviour {

    public float maxSpeed = 6;
	float speed;

	Logic l;

    HingeJoint2D[] joints;

	public GameObject[] trains;

	public GameObject explosion;

	public AudioClip[] trainSounds;
	AudioSource aS;

	Movement m1;
	Movement m2;

	bool exploded;
	 
	void Awake () {

		speed = maxSpeed;
		// check mode -- set corresponding train
		l = GameObject.FindGameObjectWithTag ("Logic").GetComponent<Logic> ();
		int mode = l.GetMode ();

		for (int i = 0; i < trains.Length; i++) {
			// Only the train whose index equals the mode stays active, so trains needs an entry
			// for each mode.
			trains [i].SetActive (mode == i);
		}

		// go to the right from the beginning
		GetComponent<Rigidbody2D> ().velocity = new Vector3 (speed, 0);

        joints = gameObject.GetComponents<HingeJoint2D>();

		aS = GetComponent<AudioSource> ();
		// trainSounds is indexed by mode as well; mode 2 gets its clip but no playback.
		aS.clip = trainSounds [mode]; // wagons vs engine
		if (mode != 2)
			aS.Play ();


		GameObject[] players = GameObject.FindGameObjectsWithTag ("Player");
		foreach (GameObject player in players) {
			// The first Player found fills m1 and any later one m2; FixedUpdate reads both.
			if (!m1) m1 = player.GetComponent<Movement> ();
			else m2 = player.GetComponent<Movement>();
		}

	}

	void Update () {
            

		if (GetComponent<Rigidbody2D> ().velocity.x < -0.1) { // lol going back :o
			GameObject[] players = GameObject.FindGameObjectsWithTag ("Player");
			foreach (GameObject player in players) {
				player.SendMessage ("Die", false);
				player.SendMessage ("ThrowPlayer");
			}
		}

		if (l.GetState () == Logic.GameState.Lost && aS.isPlaying) {
			aS.Stop ();
		}
	}

	void FixedUpdate () {

		speed = maxSpeed * l.GetSpeedFactor ();

		if (l.GetState () == Logic.GameState.Playing) {
			// Stretch is the distance between the hinges' connected bodies minus the distance
			// between their anchors; e.g. bodies 2.5 apart with anchors 2 apart gives 0.5, which
			// disjoints.
			float distance = (joints [0].connectedBody.transform.position - joints [1].connectedBody.transform.position).magnitude;
			float anchorDistance = (joints [0].anchor - joints [1].anchor).magnitude;
			float relativeDistance = distance - anchorDistance;
			if (relativeDistance > 0.3f && !m1.almostMissed && !m2.almostMissed) { // HAW HAW satisfactions
				Disjoint ();
			} else if (l.b.transform.position.x > l.f.transform.position.x) { // LOL HISTORY
				Disjoint ();
			} else {
				// Direction is kept, but the magnitude is reset each physics step to speed.
				GetComponent<Rigidbody2D> ().velocity = GetComponent<Rigidbody2D> ().velocity.normalized * speed;
			}
		} else if (l.GetState() != Logic.GameState.Lost) {
			GetComponent<Rigidbody2D> ().velocity = GetComponent<Rigidbody2D> ().velocity.normalized * speed;
		}
	}

	/// <summary>
	/// Die(false) leaves each player's slider joint connected, unlike a wall hit.
	/// </summary>
	public void Disjoint() {
		joints [0].enabled = false;
		joints [1].enabled = false;
		if (l.f != null && l.b != null) {
			foreach (BoggieRendering child in GetComponentsInChildren<BoggieRendering>()) {
				child.transform.parent = (child.front ? l.f : l.b).transform;
				child.transform.localPosition = Vector3.zero;
			}
			l.f.SendMessage ("Die", false);
			l.b.SendMessage ("Die", false);
			l.f.SendMessage ("ThrowPlayer");
			l.b.SendMessage ("ThrowPlayer");
		}
		aS.Stop ();
		Explode ();
	}

	public void Explode() {
		// The guard keeps repeated Disjoint or Explode calls to a single explosion.
		if (!exploded) {
			Instantiate (explosion, transform.position, Quaternion.identity);
			exploded = true;
		}
	}
}
