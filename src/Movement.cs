/*
 * Drives one of two players riding rails beside the train. Rail triggers queue a nextRail, which
 * FixedUpdate adopts once vertical motion allows. UpdateSlider aims the SliderJoint2D up, down or
 * level from the rail's type, its pass state and this player's control state. A control change
 * over a switchable rail re-aims at once and raises almostMissed for a short while. Die, Touched
 * and ThrowPlayer arrive by message.
 */
using UnityEngine;
using UnityEngine.UI;

public class Movement : MonoBehaviour {


	bool dead;
	GameObject otherPlayer;
	bool touched;

	Logic l;

	//two players
	public bool front;

	// rail related
	public Rail currentRail;
	Rail nextRail;

	//visual
	TrailRenderer trail;


	/// <summary>
	/// Start connects this body to the joint; a null connectedBody, as after Die(true), stops rail
	/// pickup in OnTriggerEnter2D.
	/// </summary>
	public SliderJoint2D slider;

	public float impulsePeriod = 1f;
	bool thrown;

	public GameObject explosion;

	/// <summary>
	/// lastState holds the previous frame's control value, so Update reacts only to changes;
	/// currentDirection is UpdateSlider's last aim: 1 up, -1 down, 0 level.
	/// </summary>
	int lastState;
	int currentDirection;

	/// <summary>
	/// Set on a late rail switch and cleared by FixedUpdate; TrainMaxSpeed skips its stretch check
	/// while either player has it.
	/// </summary>
	public bool almostMissed;
	bool missedReceived;

	/// <summary>
	/// Moving average of velocity, 10% new sample per physics step, used as the throw velocity.
	/// </summary>
	Vector2 meanVel = new Vector2 ();

	bool exploded;

	GameObject child;

	public float maxSpeed = 5f;

	void Start () {
		// find other player
		GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
		// With two players this keeps the other one; with more, the last non-self one found.
		foreach (GameObject player in players)
			if (player != gameObject)
				otherPlayer = player;
		
		l = GameObject.FindGameObjectWithTag ("Logic").GetComponent<Logic>();

		trail = GetComponent<TrailRenderer> ();

		if (slider != null) {
			slider.connectedBody = gameObject.GetComponent<Rigidbody2D> ();
		}

		lastState = front ? Control.frontState : Control.backState;
		GetComponent<ParticleSystem> ().GetComponent<Renderer>().sortingLayerName = "Sparklez";
	}

	void Update () {
		// rotate so it looks good!
		Vector2 vel = GetComponent<Rigidbody2D> ().velocity;
		if (vel.magnitude > 0.2f) {
			// Vector3.Angle is unsigned, so the sign of vel.y picks the direction; e.g. vel (1,-1)
			// gives -45 degrees.
			transform.rotation = Quaternion.Euler (new Vector3 (0, 0,
				(vel.y < 0 ? -1 : 1) * Vector3.Angle (Vector3.right, vel.normalized)
			));
		}
		if (dead)
			return;
		trail.time = -1;

		// if player switches rail belt

		int state = front ? Control.frontState : Control.backState;

		// A return to 0 is ignored, so only pressing 1 or -1 can re-aim the slider.
		if (lastState != state && state != 0) {
			Rail r = currentRail;
			if (r && !r.onePass) {
				// Pressing 1 re-aims unless the slider is already up or the rail is open or down.
				// Pressing -1 re-aims only on up, just_up or three rails when not already down.
				// Either way the player must be between 1.125 before and 0.125 past the rail's x.
				if ((state == 1 && currentDirection != 1 &&
					(r.type != Rail.RailType.open && r.type != Rail.RailType.down) ||
				    (state == -1 && currentDirection != -1 && 
					(r.type == Rail.RailType.up || r.type == Rail.RailType.just_up || r.type == Rail.RailType.three)))
				   && currentRail.transform.position.x - 1.125f < gameObject.transform.position.x
				   && currentRail.transform.position.x + 0.125f > gameObject.transform.position.x) {

					// start particle system rainbow (explorestion)
					GetComponent<ParticleSystem> ().Play ();

					// shake the fuck out of everything!
					GameObject.FindGameObjectWithTag ("Control").BroadcastMessage ("Shake", new Vector2 (0.1f, 0.1f));
					Camera.main.BroadcastMessage ("Shake", new Vector2 (0.1f, 0.1f));

					// play sound!
					GetComponent<AudioSource> ().Play ();

					UpdateSlider (r);
					almostMissed = true;
				}
			}
		}

		// Stored after the check, so a held input triggers at most once per press.
		lastState = state;

	}

	void FixedUpdate() {

		meanVel = meanVel * 0.9f + GetComponent<Rigidbody2D> ().velocity * 0.1f;
		if (nextRail && nextRail != currentRail) {
			// The queued rail is adopted when moving up with the rail below, moving down with it
			// above, or when vertical speed is under 0.1.
			if ((GetComponent<Rigidbody2D>().velocity.y > 0.1f &&
			                nextRail.transform.position.y < transform.position.y) ||
			    (GetComponent<Rigidbody2D>().velocity.y < -0.1f && nextRail.transform.position.y > transform.position.y) ||
			    Mathf.Abs(GetComponent<Rigidbody2D>().velocity.y) < 0.1f) {
				SetRail (nextRail);
			} 

		}

		// Two-step handshake: the first physics step after a late switch marks it received and the
		// next clears both flags, so almostMissed lasts into a second FixedUpdate.
		if (almostMissed && !missedReceived) {
			missedReceived = true;
		} else if (almostMissed && missedReceived) {
			missedReceived = almostMissed = false;
		}
	}

	// called when fell into torch
	void Touched() {
		touched = true;
	}

	public void Die(bool disjoint) {
		dead = true;

		// Expects a Train-tagged object with a Rigidbody2D; its drag is raised along with this
		// player's so both coast to rest.
		Rigidbody2D tB = GameObject.FindGameObjectWithTag ("Train").GetComponent<Rigidbody2D> ();

		GetComponent<Rigidbody2D> ().drag = 2;
		GetComponent<Rigidbody2D> ().angularDrag = 1.5f;
		tB.drag = 2;
		tB.angularDrag = 1.5f;

		// train-player disjointed :(
		if (disjoint && slider) {
			slider.connectedBody = null;
		}
      
		currentRail = null;
		if (touched) {
			// The push is ten times this player's speed; e.g. speed 3 gives a backward force of 30
			// with a vertical part of up to 7.5.
			float mag = GetComponent<Rigidbody2D> ().velocity.magnitude * 10f;
			GetComponent<Rigidbody2D> ().velocity = Vector2.zero;
			float dirY;
			// When the players are more than 0.5 apart vertically, which one is higher, together
			// with front, fixes the push's vertical sign; otherwise it is random.
			if (Mathf.Abs(otherPlayer.transform.position.y - transform.position.y) > 0.5) {
				if (otherPlayer.transform.position.y > transform.position.y) {
					dirY = (front ? -1 : 1) * (mag / 4f);
				} else {
					dirY = (front ? 1 : -1) * (mag / 4f);
				}
			} else {
				dirY = Random.Range (-mag / 4f, mag / 4f);
			}
			// Applied at this player's position, so it can also spin the train.
			tB.AddForceAtPosition (new Vector2 (-mag, dirY),
				new Vector2(transform.position.x, transform.position.y)
			);
		}

		trail.time = 5;
		trail.enabled = true;

		// Die reaches both players, and this guard keeps Lose from running a second time.
		if (l.GetState () != Logic.GameState.Lost)
			l.Lose ();

		// exploded limits a player to one explosion however often Die is called.
		if (!exploded && touched) {
			Instantiate (explosion, transform.position, Quaternion.identity);
			exploded = true;
		}
	}

	public void ThrowPlayer () {
		// Needs a child, a mode below 2 and no earlier throw; the child is detached, shown and
		// given meanVel plus a random vertical jitter of up to 1.
		if (transform.childCount > 0 && l.GetMode () < 2 && !thrown) {
			child = transform.GetChild (0).gameObject;
			child.transform.parent = null;
			child.SetActive (true);

			if (front && l.GetMode () == 1) {
				// In mode 1 the front player's child starts from the train's position instead.
				child.transform.position = GameObject.FindGameObjectWithTag ("Train").transform.position;
			}

			Vector2 tempVel = meanVel;
			tempVel.y += Random.Range (-1f, 1f);


			child.GetComponent<Rigidbody2D> ().velocity = tempVel;
			thrown = true;
		}
	}

	public void SetRail(Rail r) {
		// Re-setting the same rail is ignored, so a onePass rail's state is not flipped twice.
		if (r != currentRail) {
			UpdateSlider (r);
			currentRail = r;
			nextRail = null;
		}
	}

	void OnTriggerEnter2D(Collider2D col) {

		
        // Only rails on this player's layer, ahead of it and within 1 unit vertically, can be
        // queued, and only while attached.
        if (slider != null && slider.connectedBody != null && col.gameObject.layer == gameObject.layer &&
            col.gameObject.transform.position.x > transform.position.x) {

			if (Mathf.Abs (col.gameObject.transform.position.y - transform.position.y) < 1f) {
				Rail r = nextRail;
                nextRail = col.gameObject.GetComponent<Rail>();
				// The previous candidate is kept if the new one has no Rail, repeats it or is
				// farther away, so the nearest rail ahead wins.
				if (!nextRail || nextRail == r ||
					(r && Vector3.Distance(nextRail.gameObject.transform.position, transform.position) >
					Vector3.Distance(r.gameObject.transform.position, transform.position)))
					nextRail = r;
			}

				
				
        }
	}

	void UpdateSlider(Rail r) {

		int state = front ? Control.frontState : Control.backState;

		// Up aim covers just_up rails, onePass rails with passState 1, non-onePass up or three
		// rails with control 1, and open rails with control 1 or with no input and passState 1;
		// anchor 0.3 ahead and 0.5 above, travel -1.5 to 3.3.
		if (r.type == Rail.RailType.just_up || (r.onePass && r.passState == 1) ||
			    (!r.onePass && ((r.type == Rail.RailType.three || r.type == Rail.RailType.up) && state == 1) ||
					r.type == Rail.RailType.open && (state == 1 || (state == 0 && r.passState == 1)))) {
			slider.angle = 25;
			slider.anchor = new Vector2 (r.transform.position.x + 0.3f, r.transform.position.y + 0.5f);
			JointTranslationLimits2D tempLimit = slider.limits;
			tempLimit.max = 3.3f;
			tempLimit.min = -1.5f;
			slider.limits = tempLimit;
			currentDirection = 1;
		} else if (r.type == Rail.RailType.just_down || (r.onePass && r.passState == -1) ||
			(!r.onePass && ((r.type == Rail.RailType.three || r.type == Rail.RailType.down) && state == -1) ||
				r.type == Rail.RailType.open && (state == -1 || (state == 0 && r.passState == -1)))) {
			slider.angle = -25;
			slider.anchor = new Vector2 (r.transform.position.x + 0.3f, r.transform.position.y - 0.5f);
			JointTranslationLimits2D tempLimit = slider.limits;
			tempLimit.max = 3.3f;
			tempLimit.min = -1.5f;
			slider.limits = tempLimit;
			currentDirection = -1;
		} else {
			// Anything else slides level through the rail's centre over a wider ±7.5 range.
			slider.anchor = new Vector2 (r.transform.position.x, r.transform.position.y);
			JointTranslationLimits2D tempLimit = slider.limits;
			tempLimit.max = 7.5f;
			tempLimit.min = -7.5f;
			slider.limits = tempLimit;
			slider.angle = 0;
			currentDirection = 0;
		}

		if (r.onePass) {
			// A onePass rail flips after use. passState 1 becomes 0 on an up rail, else -1. -1
			// becomes 0 on a down rail, else 1. Any other value becomes 1 on an up rail, else -1.
			int newState = r.passState == 1 ? (r.type == Rail.RailType.up ? 0 : -1) :
					(r.passState == -1 ? (r.type == Rail.RailType.down ? 0 : 1) :
						(r.type == Rail.RailType.up ? 1 : -1));
			r.SetState (newState);
			// The switch sound plays only in the Playing state.
			if (l.GetState () == Logic.GameState.Playing) {
				l.PlayChangeRailSound ();
			}
		}
	}
}
